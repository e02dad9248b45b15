/*
 * Spins the obstacle's first child around the z axis at 50 degrees per second.
 */
using UnityEngine;

public class ObstacleScript : MonoBehaviour {

    private Transform bgTransform;
    private float rotationSpeed;

    void Start () {
        bgTransform = transform.GetChild(0);
        rotationSpeed = 50;
    }

	void Update () {
        bgTransform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
    }
}
