/*
 * Handles the stick tip's trigger contacts, matching the other object by name. Landing on "Bonus",
 * "Platform" or "PlatformEnd" while alive marks the drop as survived and scores, and a bonus is
 * worth 2 points. Touching "Player" before any survival ends the round. The tip deactivates itself
 * after every trigger, so each activation scores or kills at most once.
 */
using UnityEngine;

public class StickTipScript : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.name == "Bonus" && !StickHeroScript.isDead)
        {
            StickHeroScript.isSurvival = true;
            StickHeroScript.Instance.AddOneScore();
            StickHeroScript.Instance.AddOneScore();
            StickHeroScript.Instance.PlayBonusPoint();
            StickHeroScript.Instance.ActivateBonusEffect(coll.transform.position);
        }
        else if (coll.name == "Platform" && !StickHeroScript.isDead)
        {
            StickHeroScript.isSurvival = true;
            StickHeroScript.Instance.AddOneScore();
        }
        else if (coll.name == "PlatformEnd" && !StickHeroScript.isDead)
        {
            StickHeroScript.isSurvival = true;
            StickHeroScript.Instance.AddOneScore();
        }
        else
        {
            // Gravity scale 2 makes the player fall, and GameOver shows the end menu 1.5 seconds
            // later.
            if (coll.name == "Player" && !StickHeroScript.isSurvival)
            {
                StickHeroScript.movePlayer = false;
                StickHeroScript.moveCam = false;
                StickHeroScript.isDead = true;
                StickHeroScript.playerRB.gravityScale = 2;
                StickHeroScript.Instance.GameOver();
            }
        }

        gameObject.SetActive(false);
    }
}
