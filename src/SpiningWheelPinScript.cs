/*
 * Plays the spin sound when this pin leaves a collider named differently from the one it last
 * left.
 */
using UnityEngine;

public class SpiningWheelPinScript : MonoBehaviour {

    private string collName;

    private void OnCollisionExit2D(Collision2D coll) {
        if (collName != coll.collider.name) {
            collName = coll.collider.name;
            AudioManager.Instance.PlaySpinSound();
        }
    }

}
