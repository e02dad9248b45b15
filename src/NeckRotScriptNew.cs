/*
 * Each late frame aims this object at the static target, which all instances share, rolls the
 * result 180 degrees about z and eases toward it by RotationSpeed; with no target, after
 * ResetStartRot, it eases back to the rotation GetStartRot saved.
 */
using UnityEngine;

public class NeckRotScriptNew : MonoBehaviour {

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
                // At hunger 0.95 or above the target's x and y are negated before aiming, so the
                // aim goes to its mirror point through the origin in the xy plane.
                _direction = (new Vector3(-target.transform.position.x, -target.transform.position.y, target.transform.position.z) - transform.position).normalized;
            } else {
                _direction = (target.transform.position - transform.position).normalized;
            }
            _lookRotation = Quaternion.LookRotation(_direction);
            _lookRotation.eulerAngles = _lookRotation.eulerAngles + new Vector3(0, 0, 180);
            transform.rotation = Quaternion.Slerp(transform.rotation, _lookRotation, Time.deltaTime * RotationSpeed);
        }else if (goToStartRot) {
            transform.rotation = Quaternion.Slerp(transform.rotation, startRot, Time.deltaTime * 50);

            if (transform.rotation == startRot) {
                goToStartRot = false;
            }
        }
    }
}
