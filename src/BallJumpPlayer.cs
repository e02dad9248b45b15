/*
 * Moves the ball: each tap pushes it diagonally toward its current side and sets a fixed upward
 * speed, a wall hit flips the side, and touching an obstacle ends the round through BallJumpMain.
 */
using UnityEngine;

public class BallJumpPlayer : MonoBehaviour {
    
    private Rigidbody2D thisRb;

    Vector2 leftForce, rightForce;

    bool goRight;
    /// <summary>
    /// Static; Awake resets it to 5 and BallJumpMain adds 0.25 for each obstacle passed.
    /// </summary>
    public static float sideForceMultiplier;

	void Awake ()
    {
        leftForce = (Vector2.up + (Vector2.left * 0.2f));
        rightForce = (Vector2.up + (Vector2.right * 0.2f));
        thisRb = GetComponent<Rigidbody2D>();
        // Gravity stays off until StartGame, so the ball hangs still behind the start menu.
        thisRb.gravityScale = 0;
        goRight = true;
        sideForceMultiplier = 5f;
	}

    public void StartGame()
    {
        thisRb.gravityScale = 1.5f;
    }

    void Update()
    {

        if (BallJumpMain.gameOn)
        {
            if (Input.GetMouseButtonDown(0) && !BallJumpMain.Instance.exitMenu.activeSelf)
            {
                if (goRight)
                {
                    thisRb.AddForce(rightForce * sideForceMultiplier, ForceMode2D.Impulse);
                }
                else
                {
                    thisRb.AddForce(leftForce * sideForceMultiplier, ForceMode2D.Impulse);
                }

                // The vertical speed is overwritten after the impulse, so every tap rises at 7.5
                // whatever the fall speed; only the sideways part of the impulse remains.
                thisRb.velocity = new Vector2(thisRb.velocity.x, 7.5f);
            }
        }
    }

    public void OnCollisionEnter2D(Collision2D coll)
    {
        // Colliders whose names start with "Obs" end the round; any other contact counts as a
        // wall.
        if (coll.collider.name.StartsWith("Obs"))
        {
            Debug.Log("game over");
            BallJumpMain.gameOn = false;
            thisRb.gravityScale = 0;
            thisRb.velocity = Vector2.zero;
            thisRb.angularVelocity = 0;
            GetComponent<CircleCollider2D>().enabled = false;
            BallJumpMain.Instance.GameOver();
        }
        else
        {
            if (goRight)
            {
                // Pushes the ball back with three times the base force, then flips the tap
                // direction.
                thisRb.AddForce(leftForce * 3, ForceMode2D.Impulse);
            }
            else
            {
                thisRb.AddForce(rightForce * 3, ForceMode2D.Impulse);
            }

            goRight = !goRight;
            BallJumpMain.Instance.PlayWallHitSound();
        }
    }
}
