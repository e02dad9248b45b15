/*
 * Handles the player's trigger contacts by collider name: a diamond is counted and hidden, a wall
 * or "Death" collider ends the run through GameOver, and a tree adds a point and spawns a bonus
 * effect at the tree.
 */
using UnityEngine;

public class ChillySkiPlayer : MonoBehaviour
{
    ChillySkiMain mainScript;
    public GameObject bonusPrefab;

    public static GameObject goToDeactivateOnContinue;

    // Start is called before the first frame update
    void Start()
    {
        // The main script is found on the main camera, so that camera must carry ChillySkiMain.
        mainScript = Camera.main.GetComponent<ChillySkiMain>();
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.name=="Diamond")
        {
            ChillySkiMain.AddOneDiamond();
            mainScript.PlayDiamondWon();
            coll.gameObject.SetActive(false);
        }
        else if(coll.name=="LeftWall" || coll.name=="RightWall" || coll.name == "Death")
        {
            mainScript.PlayCollisionSound();
            mainScript.GameOver();
        }
        else if (coll.name == "Border")
        {
            mainScript.score++;
            mainScript.PlayBonusPoint();
            mainScript.RefreshScoreDisplay();

            GameObject go = Instantiate(bonusPrefab);
            go.transform.position = coll.transform.position;
        }
    }
}
