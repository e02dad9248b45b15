/*
 * Handles the Stick Hero player's 2D trigger contacts, branching on the other collider's name and
 * acting through StickHeroScript's static state.
 */
using UnityEngine;

public class StickHeroPlayerScript : MonoBehaviour
{
    public static bool gotToTip = false;
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.name == "Tip")
        {
        }
        else if(coll.name == "PlatformEnd")
        {
                // Only survival mode halts the player at a platform's end and resets the stick.
                if (StickHeroScript.isSurvival)
                {
                    StickHeroScript.movePlayer = false;
                    StickHeroScript.moveCam = false;
                    StickHeroScript.playerAnimator.enabled = false;
                    StickHeroScript.RepositionStick();
                }  
        }
        else if(coll.name == "Platform")
        {
            // Touching a platform while rotated means the player has fallen, so they die and drop
            // with a gravity scale of 2. The rotation is zeroed in either case.
            if(transform.eulerAngles != Vector3.zero)
            {
                StickHeroScript.movePlayer = false;
                StickHeroScript.moveCam = false;
                StickHeroScript.isDead = true;
                StickHeroScript.playerRB.gravityScale = 2;
                StickHeroScript.Instance.GameOver();
            }
            transform.eulerAngles = Vector3.zero;
        }
        else if(coll.name == "Diamond")
        {
            StickHeroScript.Instance.AddOneDiamond();
            // Deactivating the diamond keeps it from being counted twice.
            coll.gameObject.SetActive(false);
        }
    }
}
