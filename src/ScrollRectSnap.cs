/*
 * Snaps a horizontal ScrollRect to evenly spaced pages. Init fetches the ScrollRect, builds the
 * page points in normalized scroll space and sets targetH. Update then moves
 * horizontalNormalizedPosition toward targetH until it arrives. The start and end of a drag choose
 * the next, previous or same page, and stepping past either end wraps around while shifting the
 * content by a fraction of its width. LerpH starts false, so Update does nothing until Init runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    [Tooltip("how many screens or pages are there within the content (steps)")]
    public int screens = 1;
    [Tooltip("Snap horizontally")]
    public bool snapInH = true;
    [Tooltip("Snap vertically")]
    public bool snapInV = true;
    float[] points;
    [Tooltip("How quickly the GUI snaps to each panel")]
    public float snapSpeed; //how quickly the GUI snaps to each panel
    public float inertiaCutoffMagnitude;

    float stepSize;
    ScrollRect scroll;

    bool LerpH;
    float targetH;

    bool LerpV;
    float targetV;

    int dragStartNearest;

    /// <summary>
    /// x is the index of the page to settle on and must be below points.Length.
    /// </summary>
    public void Init(int x = 0)
    {
        scroll = gameObject.GetComponent<ScrollRect>();
        scroll.inertia = true;
        LerpH = true;

        if (screens > 0)
        {
            points = new float[screens];
            //first panel: 0, last panel: 1. Just what The ScrollRect Uses.
            stepSize = screens > 1 ? 1.0f / (screens - 1) : 0f;
            for (int i = 0; i < screens; i++)
            {
                points[i] = i * stepSize;
            }
        }
        else
        {
            points = new float[1];
            points[0] = 0;
        }
        dragStartNearest = FindNearest(scroll.horizontalNormalizedPosition, points);
        // At 2 normalized units per second, a full sweep from 0 to 1 takes half a second.
        snapSpeed = 2;
        targetH = points[x];
    }

    void Update()
    {
        if (LerpH)
        {
            scroll.horizontalNormalizedPosition = Mathf.MoveTowards(scroll.horizontalNormalizedPosition, targetH, snapSpeed * Time.deltaTime);
            // Clearing LerpH stops Update from writing the position, which leaves drags and
            // inertia free to move it.
            if (Mathf.Approximately(scroll.horizontalNormalizedPosition, targetH))
            {
                LerpH = false;
            }
        }
    }

    /// <summary>
    /// Use these functions for a page-turning-GUI, ie where clicking a certain "page"
    /// will cause the GUI to adjust and set that page to the center of the display
    /// </summary>

    public void MoveToPrevious()
    {
        dragStartNearest = FindNearest(scroll.horizontalNormalizedPosition, points);
        int nearestPoint = FindNearest(scroll.horizontalNormalizedPosition, points);
        nearestPoint = dragStartNearest - 1; //move to previous screen (page)
        if (nearestPoint == -1)
        {
            // Stepping back from the first page wraps to the last one and shifts the content left
            // by half its width before the slide starts.
            nearestPoint = points.Length - 1;
            scroll.content.anchoredPosition = new Vector2(-scroll.content.sizeDelta.x * 0.5f, scroll.content.anchoredPosition.y);
        }
        else if (nearestPoint == points.Length)
        {
            nearestPoint = 0;
            scroll.content.anchoredPosition = new Vector2(scroll.content.sizeDelta.x * 0.5f, scroll.content.anchoredPosition.y);
        }

        targetH = points[nearestPoint];
        LerpH = true;
    }

    public void MoveToNext()
    {
        dragStartNearest = FindNearest(scroll.horizontalNormalizedPosition, points);
        int nearestPoint = FindNearest(scroll.horizontalNormalizedPosition, points);
        nearestPoint = dragStartNearest + 1; //move to next screen (page)
        if (nearestPoint == -1)
        {
            nearestPoint = points.Length - 1;
            scroll.content.anchoredPosition = new Vector2(-scroll.content.sizeDelta.x * 0.7f, scroll.content.anchoredPosition.y);
        }
        else if (nearestPoint == points.Length)
        {
            // Stepping forward from the last page wraps to the first one and shifts the content
            // right by 0.7 of its width.
            nearestPoint = 0;
            scroll.content.anchoredPosition = new Vector2(scroll.content.sizeDelta.x * 0.7f, scroll.content.anchoredPosition.y);
        }
        targetH = points[nearestPoint];
        LerpH = true;
    }

    public void SnapBackToSame()
    {
        dragStartNearest = FindNearest(scroll.horizontalNormalizedPosition, points);
        int nearestPoint = FindNearest(scroll.horizontalNormalizedPosition, points);
        targetH = points[nearestPoint];
        LerpH = true;
    }

    /// <summary>
    /// Linear scan in which the strict comparison keeps the first index on ties. For f = 0.6 and
    /// points 0, 0.25, 0.5, 0.75 and 1, the result is index 2, at distance 0.1.
    /// </summary>
    int FindNearest(float f, float[] array)
    {
        float distance = Mathf.Infinity;
        int output = 0;
        for (int index = 0; index < array.Length; index++)
        {
            if (Mathf.Abs(array[index] - f) < distance)
            {
                distance = Mathf.Abs(array[index] - f);
                output = index;
            }
        }
        return output;
    }


    Vector2 startPos;
    Vector2 endPos;
    public void OnBeginDrag(PointerEventData data)
    {
        // Reads the mouse position through Camera.main in world units rather than using the event
        // data.
        startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public void OnEndDrag(PointerEventData data)
    {
        endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A move of more than 0.5 world units counts as a swipe. A leftward swipe goes to the next
        // page and a rightward one to the previous page, while a swipe with no horizontal change
        // calls neither.
        if ((startPos - endPos).magnitude > 0.5f)
        {
            if (endPos.x < startPos.x)
            {
                MoveToNext();
            }
            else if (endPos.x > startPos.x)
            {
                MoveToPrevious();
            }
        }
        else
        {
            SnapBackToSame();
        }
        startPos = Vector2.zero;
        endPos = Vector2.zero;
    }
}
