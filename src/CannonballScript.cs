/*
 * Decides the result of each ball contact from GameObject names, so those names must match
 * exactly. Every contact plays the collision sound. Landing on the bottom collider of the cannon
 * that fired, or touching "Death", ends the round and hides the ball 0.75 s later. Landing on the
 * other cannon's collider scores one point, recycles walls, swaps the active cannon and hides the
 * ball at once.
 */
using UnityEngine;

public class CannonballScript : MonoBehaviour
{

    void OnCollisionEnter2D(Collision2D coll)
    {
        BallShootMain.Instance.PlayCollisionSound();

        // BotColl0 pairs with Cannon0 and BotColl1 with Cannon1; a hit on the active cannon's own
        // collider means the ball fell back onto the cannon that fired it.
        if (coll.collider.name == "BotColl0")
        {
            if (BallShootMain.currentActiveCannon.name == "Cannon0")
            {
                BallShootMain.gameOn = false;
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                GetComponent<CircleCollider2D>().enabled = false;
                CannonScript.isBallThrown = false;

                // Named by string, so renaming DeactivateGameObject breaks the delayed hide.
                Invoke("DeactivateGameObject", 0.75f);

                BallShootMain.Instance.GameOver();
            }
            else
            {
                // A successful landing: walls are checked before the cannon swap, and the score
                // rises by exactly one per landing.
                BallShootMain.Instance.CheckForWallReposition();
                BallShootMain.score = BallShootMain.score + 1;
                BallShootMain.Instance.scoreDisplay.text = BallShootMain.score.ToString();
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                BallShootMain.Instance.RepositionNextCannon();
                GetComponent<CircleCollider2D>().enabled = false;
                // The ball is hidden at once and the flag is reset so the next shot can start.
                gameObject.SetActive(false);
                CannonScript.isBallThrown = false;
                BallShootMain.Instance.PlayPointWonSound();
            }
        }

        else if (coll.collider.name == "BotColl1")
        {
            if (BallShootMain.currentActiveCannon.name == "Cannon1")
            {
                BallShootMain.gameOn = false;
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                GetComponent<CircleCollider2D>().enabled = false;
                CannonScript.isBallThrown = false;

                Invoke("DeactivateGameObject", 0.75f);

                BallShootMain.Instance.GameOver();
            }
            else
            {
                BallShootMain.Instance.CheckForWallReposition();
                BallShootMain.score = BallShootMain.score + 1;
                BallShootMain.Instance.scoreDisplay.text = BallShootMain.score.ToString();
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                BallShootMain.Instance.RepositionNextCannon();
                GetComponent<CircleCollider2D>().enabled = false;
                gameObject.SetActive(false);
                CannonScript.isBallThrown = false;
                BallShootMain.Instance.PlayPointWonSound();
            }
        }

        else if (coll.collider.name == "Death")
        {
            // Any contact with a collider named Death ends the round, whichever cannon is active.
            BallShootMain.Instance.GameOver();
            BallShootMain.gameOn = false;
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<CircleCollider2D>().enabled = false;
            CannonScript.isBallThrown = false;

            Invoke("DeactivateGameObject", 0.75f);
        }
    }

    private void DeactivateGameObject()
    {
        gameObject.SetActive(false);
    }
}
