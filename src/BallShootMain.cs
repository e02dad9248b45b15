/*
 * Runs a vertical cannon-hopping round in which two cannons take turns firing one ball upward
 * while this object follows the ball and recycles wall pairs. The ball's collision script decides
 * each outcome and calls back through the static Instance to score, swap cannons, move walls or
 * end the game. Shared static state (gameOn, currentActiveCannon, score, nextBotColl, replay)
 * links it to the other scripts. Awake sets up audio and menus, Start lays out walls and cannons,
 * and StartGame turns play on 0.1 s later. GameOver pays out coins and gems and can offer a
 * rewarded video that pays once more.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BallShootMain : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the ball script reaches this object only through it.
    /// </summary>
    public static BallShootMain Instance;

    public AudioSource effectsAsrc;
    public AudioSource musicAsrc;
    public AudioClip clickSound;
    public AudioClip menuInSound;
    public AudioClip gameOverSound;
    public AudioClip fireSound;
    public AudioClip pointMadeSound;
    public AudioClip collisionSound;

    public GameObject ball;
    public Transform[] leftWalls;
    public Transform[] rightWalls;
    public GameObject cannon0;
    public GameObject cannon1;

    /// <summary>
    /// The cannon that currently aims and fires; CannonballScript compares its name with the
    /// collider hit to tell a point from a loss.
    /// </summary>
    public static GameObject currentActiveCannon;
    private float leftX;
    private float rightX;

    private Vector3 defaultCannonRot;
    /// <summary>
    /// Becomes true only in StartGameDelayed; the ball script clears it when a round ends.
    /// </summary>
    public static bool gameOn;
    /// <summary>
    /// Holds "BotColl1" while cannon0 is active and "BotColl0" while cannon1 is, matching the
    /// bottom collider that should catch the ball next.
    /// </summary>
    public static string nextBotColl;

    public Text scoreDisplay;

    public GameObject startMenu;
    public GameObject gameMenu;
    public GameObject exitMenu;

    public static int score;
    /// <summary>
    /// Static, so it survives the scene reload in Replay; Start reads it to skip the start menu.
    /// </summary>
    private static bool replay;

    [Header("GameOver")]
    public GameObject gameOverMenu;
    public Text gameOverCoindDispay;
    public Text gameOverDiamondDispay;

    /// <summary>
    /// nextWallIndex is the lowest wall pair, previousWallIndex the highest, and flagPosY the
    /// rounded height this object must exceed before the next recycle.
    /// </summary>
    private int nextWallIndex;
    private int previousWallIndex;
    private int flagPosY;

    private float newY;
    private int diamonds;

    public GameObject watchVideoButton;
    public GameObject watchVideoText;

    void Awake()
    {
        Instance = this;
        gameOn = false;
        cannon0.GetComponent<CannonScript>().DeactivateDots();
		cannon1.GetComponent<CannonScript>().DeactivateDots();
        currentActiveCannon = cannon0;
        defaultCannonRot = cannon0.transform.eulerAngles;
        nextBotColl = "BotColl1";

        // A value of 0 means on, and a missing key also reads 0, so music and effects default to
        // on.
        if (PlayerPrefs.GetInt("musicOn") == 0)
            musicAsrc.Play();
        else
            musicAsrc.Stop();

        if (PlayerPrefs.GetInt("effectsOn") == 0)
        {
            StartCoroutine(WindDelaySound());
            effectsAsrc.mute = false;
        }
        else
        {
            effectsAsrc.mute = true;
        }

        startMenu.SetActive(true);
        gameMenu.SetActive(false);
		exitMenu.SetActive(false);
        exitMenu.SetActive(false);
        score = 0;
        scoreDisplay.text = "0";
    }

    void Start()
    {
        // World x of the left and right screen edges at mid-height; walls sit on these lines and
        // cannon x ranges are derived from them.
        leftX = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 0)).x;
        rightX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2f, 0)).x;

        // Five wall pairs stacked 10 units apart, from y -10 up to y 30.
        leftWalls[0].position = new Vector2(leftX, -10f);
        rightWalls[0].position = new Vector2(rightX, -10f);

        leftWalls[1].position = new Vector2(leftX, 0f);
        rightWalls[1].position = new Vector2(rightX, 0f);

        leftWalls[2].position = new Vector2(leftX, 10f);
        rightWalls[2].position = new Vector2(rightX, 10f);

        leftWalls[3].position = new Vector2(leftX, 20f);
        rightWalls[3].position = new Vector2(rightX, 20f);

        leftWalls[4].position = new Vector2(leftX, 30f);
        rightWalls[4].position = new Vector2(rightX, 30f);

        nextWallIndex = 0;
        previousWallIndex = 4;

        flagPosY = 10;

        cannon0.transform.position = new Vector3(-1.5f, -2f);
        // cannon1 starts on the right half, with x between 1 and rightX - 1.5 and y between -3 and
        // 4.5.
        cannon1.transform.position = new Vector2(Random.Range(1f, (rightX - 1.5f)), Random.Range(-3f, 4.5f));

        cannon0.GetComponent<CannonScript>().enabled = true;
        cannon1.GetComponent<CannonScript>().enabled = false;
        // Set by Replay before the reload, so a replayed round skips the start menu.
        if (replay)
            StartGame();
    }

    public void StartGame()
    {
        replay = false;
        startMenu.SetActive(false);
        gameMenu.SetActive(true);
        exitMenu.SetActive(false);
        exitMenu.SetActive(false);
        // The method is named by string, so renaming StartGameDelayed silently breaks this call.
        Invoke("StartGameDelayed", 0.1f);

    }

    private void StartGameDelayed()
    {
        gameOn = true;
    }

    /// <summary>
    /// Swaps the active cannon, then moves the cannon just left 1 to 4 units above the new active
    /// one on its own side, resets its rotation and enables only the active cannon's script; e.g.
    /// with cannon0 at y -2, cannon1 lands between y -1 and 2.
    /// </summary>
    public void RepositionNextCannon()
    {
        if (currentActiveCannon == cannon1)
        {
            currentActiveCannon = cannon0;
            cannon1.transform.position = new Vector2(Random.Range(1f, (rightX - 1.6f)), (cannon0.transform.position.y + Random.Range(1f, 4f)));
            cannon0.GetComponent<CannonScript>().enabled = true;
            cannon1.GetComponent<CannonScript>().enabled = false;
            cannon1.transform.eulerAngles = defaultCannonRot;
            nextBotColl = "BotColl1";
        }
        else
        {
            currentActiveCannon = cannon1;
            cannon0.transform.position = new Vector2(Random.Range((leftX + 1.6f), -1f), (cannon1.transform.position.y + Random.Range(1f, 4f)));
            cannon0.GetComponent<CannonScript>().enabled = false;
            cannon1.GetComponent<CannonScript>().enabled = true;
            cannon0.transform.eulerAngles = defaultCannonRot;
            nextBotColl = "BotColl0";
        }
    }

    void Update()
    {
        // Follows the ball only upward: the lerp factor is deltaTime, so at 60 fps it closes about
        // 1/60 of the gap per frame, and it stops rising once it is 4 or more units above the
        // active cannon.
        if (ball.transform.position.y > transform.position.y)
        {
            newY = Mathf.Lerp(transform.position.y, ball.transform.position.y, 1f * Time.deltaTime);

            if (transform.position.y - 4 < currentActiveCannon.transform.position.y)
                transform.position = new Vector3(0, newY, -10f);
        }

        // The branch order matters: the start menu leaves, an open game menu pauses with timeScale
        // 0, an open exit menu resumes, and only then does the game-over menu open the exit menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (startMenu.activeSelf)
                GoHome();
            else if (gameMenu.activeSelf && !exitMenu.activeSelf)
            {
                Time.timeScale = 0;
                exitMenu.SetActive(true);
            }
            else if (exitMenu.activeSelf)
                ResumeGame();
            else if (gameOverMenu.activeSelf)
                exitMenu.SetActive(true);

            effectsAsrc.PlayOneShot(clickSound);
        }
    }

    /// <summary>
    /// Called on each point; e.g. at the start, with flagPosY 10 and a rounded y of 11, pair 0
    /// moves from -10 to 40, flagPosY becomes 20 and pair 1 becomes the lowest; each call moves at
    /// most one pair.
    /// </summary>
    public void CheckForWallReposition()
    {
        if (Mathf.RoundToInt(transform.position.y) > flagPosY)
        {
            leftWalls[nextWallIndex].transform.position = new Vector2(leftWalls[nextWallIndex].transform.position.x, (leftWalls[previousWallIndex].transform.position.y + 10f));
            rightWalls[nextWallIndex].transform.position = new Vector2(rightWalls[nextWallIndex].transform.position.x, (rightWalls[previousWallIndex].transform.position.y + 10f));
            flagPosY += 10;
            nextWallIndex++;
            if (nextWallIndex > 4)
                nextWallIndex = 0;

            // previousWallIndex is always the index just before nextWallIndex, wrapping 0 to 4.
            if (nextWallIndex == 0)
                previousWallIndex = 4;

            else if (nextWallIndex == 1)
                previousWallIndex = 0;

            else if (nextWallIndex == 2)
                previousWallIndex = 1;

            else if (nextWallIndex == 3)
                previousWallIndex = 2;

			else if (nextWallIndex == 4)
                previousWallIndex = 3;
        }     
    }

    /// <summary>
    /// Restores the time scale set to 0 when the exit menu was opened by Escape.
    /// </summary>
    public void ResumeGame()
    {
        exitMenu.SetActive(false);
        Time.timeScale = 1;
    }

    public void GoHome()
    {
        replay = false;
        AdManager.ShowInterstitial();
        SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
    }

    /// <summary>
    /// Diamonds are score / 10 rounded down, e.g. 27 coins give 2 diamonds, and both are added to
    /// the saved totals; happiness rises by 0.1 and is held within 0 to 1.
    /// </summary>
    public void GameOver()
    {
        AdManager.CheckIfVideoAvailable();
        startMenu.SetActive(false);
        gameMenu.SetActive(false);
        gameOverMenu.SetActive(true);
        exitMenu.SetActive(false);

        gameOverCoindDispay.text = score.ToString();
        diamonds = Mathf.FloorToInt(score * 0.1f);
        gameOverDiamondDispay.text = diamonds.ToString();
        CoinAndLevelManager.totalCoins += score;
        CoinAndLevelManager.totalGems += diamonds;

        effectsAsrc.PlayOneShot(gameOverSound);

        StartCoroutine(WindDelaySound());

        // The video button shows only when something was earned and an ad is reported available.
        if (score > 0 && AdManager.isVideoAvailable)
        {
            watchVideoButton.SetActive(true);
            watchVideoText.SetActive(true);
        }
        else
        {
            watchVideoButton.SetActive(false);
            watchVideoText.SetActive(false);
        }
        S_HappinesManager.currentHappinesLevel += 0.1f;
        S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
        S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);
        CoinAndLevelManager.SaveCoinsAndGems();
    }

    /// <summary>
    /// The result is checked 0.5 s later; cancelling first keeps repeated taps from stacking
    /// pending checks.
    /// </summary>
    public void WatchVideo()
    {
        AdManager.ShowRewardVideo();
        CancelInvoke("DelayAddForWatchVideo");
        Invoke("DelayAddForWatchVideo", 0.5f);
    }

    /// <summary>
    /// On success the same score and diamonds are added to the totals again and the shown values
    /// doubled, e.g. 27 becomes 54; in both cases the button is hidden so the reward is offered
    /// once.
    /// </summary>
    private void DelayAddForWatchVideo()
    {
        if (AdManager.didFinishWatchingVideo)
        {
            watchVideoButton.SetActive(false);
            watchVideoText.SetActive(false);
            CoinAndLevelManager.totalCoins += score;
            CoinAndLevelManager.totalGems += diamonds;
            score = score * 2;
            diamonds = diamonds * 2;
            gameOverCoindDispay.text = score.ToString();
            gameOverDiamondDispay.text = diamonds.ToString();
            CoinAndLevelManager.SaveCoinsAndGems();
        }
        else
        {
            watchVideoButton.SetActive(false);
            watchVideoText.SetActive(false);
            PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
    }

    /// <summary>
    /// Plays the menu sound 0.2 s after start, used at launch and at game over.
    /// </summary>
    IEnumerator WindDelaySound()
    {
        yield return new WaitForSeconds(0.2f);
        effectsAsrc.PlayOneShot(menuInSound);
    }

    public void PlayClickSound()
    {
        effectsAsrc.PlayOneShot(clickSound);
    }

    /// <summary>
    /// The static flag is set before the load so the reloaded scene's Start begins play at once.
    /// </summary>
    public void Replay()
    {
        replay = true;
        SceneManager.LoadScene(16);
        AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);
    }

    public void PlayShotSound()
    {
        effectsAsrc.PlayOneShot(fireSound);
    }

    public void PlayCollisionSound()
    {
        effectsAsrc.PlayOneShot(collisionSound);
    }

    public void PlayPointWonSound()
    {
        effectsAsrc.PlayOneShot(pointMadeSound);
    }
}
