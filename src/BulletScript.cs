/*
 * Moves a pooled bullet up 0.8 units each frame while the shooter runs, and deactivates it when it
 * touches the Edge collider.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
    private Vector3 speed;

    void OnEnable()
    {
        speed = new Vector3(0, 0.8f, 0);
    }
    
    void Update()
    {
        if(SpaceShooterScript.gameOn){
            transform.position += speed;
        }
    }


    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.name == "Edge")
        {
            gameObject.SetActive(false);
        }
    }
}
