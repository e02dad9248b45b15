/*
 * Keeps each segment exactly SnakeControl.offset from its previous sibling, pulled along the line
 * between them.
 */
using UnityEngine;

public class FollowParent : MonoBehaviour
{
    public Transform leader;

    void Start()
    {
        leader = transform.parent.GetChild(transform.GetSiblingIndex() - 1);
    }

    void Update()
    {
        Vector3 direction = transform.position - leader.position;
        transform.position = leader.position + direction.normalized * SnakeControl.offset;
    }
}
