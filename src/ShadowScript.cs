/*
 * Keeps a shadow sprite at its starting height under refLeg, following the leg in x and z with
 * fixed offsets, and dims its color as the leg rises.
 */
using UnityEngine;

public class ShadowScript : MonoBehaviour
{
    public Transform refLeg;
    float Ypos;
    float xOffset;
    float zOffset;

    SpriteRenderer rend;
    Color initColor;
    float initYDistance;

    void Start()
    {
        Ypos = transform.position.y;
        xOffset = transform.position.x - refLeg.position.x;
        zOffset = transform.position.z - refLeg.position.z;
        rend = GetComponent<SpriteRenderer>();
        initYDistance = Mathf.Abs(transform.position.y - refLeg.position.y);
        initColor = rend.color;
    }

    void Update()
    {
        transform.position = new Vector3(refLeg.position.x + xOffset, Ypos, refLeg.position.z + zOffset);
        // The factor is the starting gap over the current gap, plus 0.2, clamped to 0..1. A gap
        // that doubles from 1 to 2 gives 0.7.
        rend.color = initColor * Mathf.Clamp01((initYDistance / Mathf.Abs(transform.position.y - refLeg.position.y)) + 0.2f);
    }
}
