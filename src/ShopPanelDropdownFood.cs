/*
 * Drops this object along a quadratic Bezier curve toward its parent's origin. Once its y falls
 * below 0.25, it turns the parent's Image white and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPanelDropdownFood : MonoBehaviour
{
    Vector3 midPosition;
    public Vector3 finalPosition;
    bool gotToFinish;
    float time;

    void Start()
    {
        midPosition = new Vector3(0, transform.localPosition.y, 0);
    }

    void Update()
    {
        if (!gotToFinish)
        {
            time += Time.deltaTime;
            // p0 is the current position, so the curve is rebuilt every frame; because t counts
            // elapsed seconds, the object reaches the origin within one second.
            transform.localPosition = GetPoint(transform.localPosition, midPosition, Vector3.zero, time);
            if (transform.localPosition.y < 0.25f)
            {
                gotToFinish = true;
                transform.parent.GetComponent<Image>().color = Color.white;
                Destroy(this.gameObject);
            }
        }
    }

    //a point on the quadratic bezier curve, 1 unit (t) along
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        t = Mathf.Clamp01(t);
        float u = 1 - t;
        return u * u * p0 + 2 * u * t * p1 + t * t * p2;
    }
}
