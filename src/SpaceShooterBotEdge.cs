/*
 * Deactivates anything entering this trigger and, if it shows the diamond sprite, frees the
 * single-diamond flag.
 */
using UnityEngine;

public class SpaceShooterBotEdge : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D coll)
    {
        coll.gameObject.SetActive(false);
        if(coll.GetComponent<SpriteRenderer>().sprite == SpaceShooterScript.Instance.diamondSprite){
            MeteorScript.hasDiamondActive = false;
        }
    }
}
