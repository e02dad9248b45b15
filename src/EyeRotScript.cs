/*
 * Each late frame turns this object to face away from the static target, which all instances
 * share, easing by RotationSpeed; with no target, after ResetStartRot, it eases back to the
 * rotation GetStartRot saved.
 */
using UnityEngine;

public class EyeRotScript : MonoBehaviour {

    public static Transform target;
    public float RotationSpeed;
    Quaternion _lookRotation;
    Vector3 _direction;
    Quaternion startRot;
    bool goToStartRot;

    public void GetStartRot() {
        startRot = transform.rotation;
    }

    public void ResetStartRot() {
        goToStartRot = true;
    }

    void LateUpdate() {
        if (target != null) {
            if (S_HungerManager.currentHungerLevel >= 0.95) {
                _direction = (new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z) - transform.position).normalized;
            } else {
                _direction = (target.transform.position - transform.position).normalized;
            }
            _lookRotation = Quaternion.LookRotation(-_direction);
            transform.rotation = Quaternion.Slerp(transform.rotation, _lookRotation, Time.deltaTime * RotationSpeed);
        } else if (goToStartRot) {
            // Slerp clamps its factor to 1, so at 50 times deltaTime the return completes in one
            // step once a frame lasts 0.02 s or more.
            transform.rotation = Quaternion.Slerp(transform.rotation, startRot, Time.deltaTime * 50);

            if (transform.rotation == startRot) {
                goToStartRot = false;
            }
        }
    }
}
