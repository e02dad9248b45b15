/*
 * Runs an endless skiing mini-game. Awake fits the walls to the screen edges, scatters 300 trees
 * and 15 diamonds under the background transform, and shows the main menu. StartGame resets the
 * camera and player, pushes the player sideways in a random direction and starts a once-per-second
 * score tick. Each tap in Update reverses the push while the camera follows the player's height.
 * GameOver first offers a timed second chance backed by a reward video; the next call shows the
 * game-over menu and adds the score and diamonds to the saved totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChillySkiMain : MonoBehaviour
{
    public AudioSource effectsAsrc;
    public AudioSource musicAsrc;
    public AudioClip clickSound;
    public AudioClip menuInSound;
    public AudioClip gameOverSound;
    public AudioClip bonusPoint;
    public AudioClip diamondWon;
    public AudioClip collisionSound;

    public Transform leftWall;
    public Transform rightWall;

    public GameObject mainMenu;
    public GameObject gameMenu;
    public GameObject exitMenu;

    public Rigidbody2D playerRB;

    /// <summary>
    /// Vertical gap from the camera to the player, taken once in Awake; Update keeps it fixed so
    /// the camera follows the player down.
    /// </summary>
    float yOffset;
    public Transform bg;

    public GameObject obstaclePrefab;
    public GameObject diamondPrefab;

    float leftX;
    float rightX;

    /// <summary>
    /// True only between Awake and the first StartGame, so the first run keeps Awake's layout and
    /// later runs reshuffle it.
    /// </summary>
    bool inited;

    public Text scoreDisplay;
    public int score;

    /// <summary>
    /// Static so the player script can call AddOneDiamond without a reference; reset to zero in
    /// Awake and in StartGame.
    /// </summary>
    public static int diamonds;
    public Text diamondDisplay;
    public static Text s_diamodDisplay;

    Vector3 camStartPos;
    Vector3 playerStartPos;

    public Sprite[] pineSprites;

    SpriteRenderer playerRend;

    [Header("SecondChance")]
    public GameObject secondChanceMenu;
    public Image secondChanceFill;
    bool usedSecondChance;
    Coroutine secondChance;

    [Header("GameOver")]
    public GameObject gameOverMenu;
    public Text gameOverDiamondDispay;
    public Text gameOverCoindDispay;

    //Ads
    int numberOfReplays;

    /// <summary>
    /// Direction of the last sideways push; each tap flips it.
    /// </summary>
    bool addedRight;

    public static bool gameOn;

    GameObject tmp;

    private void Awake()
    {


        // Screen edges at mid-height become world x values, so the walls sit on the visible edges
        // for any aspect ratio.
        leftX = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 0)).x;
        leftWall.position = new Vector3(leftX, leftWall.position.y, 0);
        rightX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2f, 0)).x;
        rightWall.position = new Vector3(rightX, rightWall.position.y, 0);

        playerRend = playerRB.GetComponent<SpriteRenderer>();

        gameOn = false;
        mainMenu.SetActive(true);
        gameMenu.SetActive(false);
        gameOverMenu.SetActive(false);
        secondChanceMenu.SetActive(false);
        exitMenu.SetActive(false);

        yOffset = transform.position.y - playerRB.transform.position.y;

        float bottomY = -500;

        // The 0.7 inset keeps spawned objects clear of the walls.
        float leftBound = leftX + 0.7f;
        float rightBound = rightX - 0.7f;

        for (int i = 0; i < 300; i++)
        {
            tmp = Instantiate(obstaclePrefab);
            tmp.transform.SetParent(bg);
            // The player script matches on this exact name to award a bonus point, so renaming it
            // breaks scoring.
            tmp.name = "Border";
            tmp.transform.position = new Vector2(UnityEngine.Random.Range(leftBound, rightBound), UnityEngine.Random.Range(0, bottomY));
            tmp.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = pineSprites[UnityEngine.Random.Range(0, pineSprites.Length)];
        }

        for (int i = 0; i < 15; i++)
        {
            tmp = Instantiate(diamondPrefab);
            tmp.transform.SetParent(bg);
            // Also matched by name in the player script.
            tmp.name = "Diamond";
            tmp.transform.position = new Vector2(UnityEngine.Random.Range(leftBound, rightBound), UnityEngine.Random.Range(0, bottomY));
        }

        inited = true;
        // Zero gravity keeps the player still on the menu until StartGame sets it to 0.075.
        playerRB.gravityScale = 0;
        camStartPos = transform.position;
        playerStartPos = playerRB.transform.position;

        s_diamodDisplay = diamondDisplay;
        diamonds = 0;
        s_diamodDisplay.text = "0";

        // A stored 0, which is also what GetInt returns for a missing key, means the setting is
        // on.
        if (PlayerPrefs.GetInt("musicOn") == 0)
        {
            musicAsrc.Play();
        }
        else musicAsrc.Stop();

        if (PlayerPrefs.GetInt("effectsOn") == 0)
        {
            StartCoroutine(WindDelaySound());
            effectsAsrc.mute = false;
        }
        else
        {
            effectsAsrc.mute = true;
        }

        // Starts at -1, so StartGame counts it up to 0, 1, 2, 3; the fourth start shows an
        // interstitial and resets it, and after that every third start does.
        numberOfReplays = -1;
    }

    IEnumerator WindDelaySound()
    {
        yield return new WaitForSeconds(0.2f);
        effectsAsrc.PlayOneShot(menuInSound);
    }

    public void PlayClickSound()
    {
        effectsAsrc.PlayOneShot(clickSound);
    }

    public void PlayBonusPoint()
    {
        effectsAsrc.PlayOneShot(bonusPoint);
    }

    public void PlayDiamondWon()
    {
        effectsAsrc.PlayOneShot(diamondWon);
    }
    public void PlayCollisionSound()
    {
        effectsAsrc.PlayOneShot(collisionSound);
    }

    private void Update()
    {
        // Escape leaves from the main menu, pauses a running game with the exit menu, resumes from
        // the exit menu, or opens the exit menu over game over; the click plays in each case.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (mainMenu.activeSelf) GoHome();
            else if (gameMenu.gameObject.activeSelf && !exitMenu.activeSelf)
            {
                Time.timeScale = 0;
                gameOn = false;
                exitMenu.SetActive(true);
            }
            else if (exitMenu.activeSelf)
            {
                ResumeGame();
            }
            else if (gameOverMenu.activeSelf)
            {
                exitMenu.SetActive(true);
            }
            PlayClickSound();
        }

        if (gameOn)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (addedRight)
                {
                    // Zeroing x velocity first makes every tap a clean 2-unit reversal instead of
                    // adding to the previous push.
                    playerRB.velocity = new Vector2(0, playerRB.velocity.y);
                    playerRB.AddForce(Vector2.left * 2f, ForceMode2D.Impulse);
                    addedRight = false;
                    playerRend.flipX = false;

                }
                else
                {
                    playerRB.velocity = new Vector2(0, playerRB.velocity.y);
                    playerRB.AddForce(Vector2.right * 2f, ForceMode2D.Impulse);
                    addedRight = true;
                    playerRend.flipX = true;
                }
            }

            transform.position = new Vector3(transform.position.x,
                playerRB.transform.position.y + yOffset,
                transform.position.z);
        }
    }

    public void ResumeGame()
    {
        exitMenu.SetActive(false);
        // Stays false when resuming over the game-over or second-chance menu, so taps cannot steer
        // a dead player.
        gameOn = !gameOverMenu.activeSelf && !secondChanceMenu.activeSelf;
        Time.timeScale = 1;
    }

    public void RefreshScoreDisplay()
    {
        scoreDisplay.text = score.ToString();
    }

    void AddOneScore()
    {
        score++;
        scoreDisplay.text = score.ToString();
    }

    public void GameOver()
    {
        AdManager.CheckIfVideoAvailable();

        effectsAsrc.PlayOneShot(gameOverSound);
        // The first death in a run goes to the second-chance countdown; that coroutine later calls
        // GameOver again with usedSecondChance set to reach the final branch.
        if (!usedSecondChance) secondChance = StartCoroutine(ActivateSecondChance());
        else
        {
            StartCoroutine(WindDelaySound());

            secondChanceMenu.SetActive(false);
            playerRB.velocity = Vector2.zero;
            playerRB.gravityScale = 0;

            mainMenu.SetActive(false);
            gameMenu.SetActive(false);
            exitMenu.SetActive(false);
            gameOverMenu.SetActive(true);

            gameOverCoindDispay.text = score.ToString();
            gameOverDiamondDispay.text = diamonds.ToString();

            // Run results go into the shared totals and are saved at the end of this branch.
            CoinAndLevelManager.totalCoins += score;
            CoinAndLevelManager.totalGems += diamonds;
            gameOn = false;
            // Each finished run raises happiness by 0.1, clamped to the 0–1 range.
            S_HappinesManager.currentHappinesLevel += 0.1f;
            S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
            S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);

            CoinAndLevelManager.SaveCoinsAndGems();
        }
        // A trail time of 0 hides the trail; StartGame and FinishWatching set it back to 2.5.
        playerRB.GetComponent<TrailRenderer>().time = 0;
    }

    IEnumerator ActivateSecondChance()
    {
        // With no video available the run ends at once through the else branch.
        if(AdManager.isVideoAvailable)
        {
            secondChanceMenu.SetActive(true);
            exitMenu.SetActive(false);

            clickedContinue = false;
            float timer = 3;
            secondChanceFill.fillAmount = 1;

            // Stops the score tick so points do not build up while the offer is shown.
            CancelInvoke("AddOneScore");
            gameOn = false;
            // Saved so a successful continue can restore the player's speed.
            playerVelocityOnDeath = playerRB.velocity;
            playerRB.velocity = Vector2.zero;
            playerRB.gravityScale = 0;

            while (timer > 0)
            {
                timer -= Time.deltaTime;
                // The fill drains from 1 to 0 over the 3 seconds; for example, 1.5 seconds left
                // gives a fill of 0.5.
                secondChanceFill.fillAmount = timer * 0.333333f;
                yield return null;
            }
            // clickedContinue is set by a Continue tap, whose video FinishWatching checks. Without
            // it, timing out ends the run through GameOver.
            if(!clickedContinue)
            {
                usedSecondChance = true;
                GameOver();
            }
        }

        else
        {
            usedSecondChance = true;
            GameOver();
        }
    }

    /// <summary>
    /// The flag keeps the countdown from ending the run, and FinishWatching checks the video result
    /// one second later.
    /// </summary>
    public void Continue()
    {
        clickedContinue = true;
        secondChanceMenu.SetActive(false);
        AdManager.ShowRewardVideo();
        Invoke("FinishWatching", 1f);
    }

    bool clickedContinue;
    /// <summary>
    /// On success the run restarts from the start positions with the saved velocity, keeping score
    /// and diamonds, and the used flag makes the next death final; otherwise the run ends and a
    /// popup explains why.
    /// </summary>
    void FinishWatching()
    {
        if (AdManager.didFinishWatchingVideo)
        {
            clickedContinue = true;
            usedSecondChance = true;
            // Stops the countdown so it cannot call GameOver after the player has continued.
            StopCoroutine(secondChance);
            secondChanceMenu.SetActive(false);

            transform.position = camStartPos;
            playerRB.transform.position = playerStartPos;
            gameOn = true;
            playerRB.gravityScale = 0.075f;
            playerRB.velocity = playerVelocityOnDeath;
            playerRB.GetComponent<TrailRenderer>().time = 2.5f;
            InvokeRepeating("AddOneScore", 1, 1);
            AdManager.FlurryStackedEvent("WatchedVideo", "ChillySki");
        }
        else
        {
            usedSecondChance = true;
            GameOver();
            PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
    }


    public void GoHome()
    {
        AdManager.ShowInterstitial();
        SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
    }

    /// <summary>
    /// Static, and it writes to the display stored in s_diamodDisplay during Awake, so Awake must
    /// run first.
    /// </summary>
    public static void AddOneDiamond()
    {
        diamonds++;
        s_diamodDisplay.text = diamonds.ToString();
    }

    Vector2 playerVelocityOnDeath;

    public void Replay()
    {
        AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);
        StartGame();
    }

    /// <summary>
    /// Resets position, score, diamonds, menus and the second-chance flag for a fresh run.
    /// </summary>
    public void StartGame()
    {
        transform.position = camStartPos;
        playerRB.transform.position = playerStartPos;
        gameOn = true;
        playerRB.gravityScale = 0.075f;
        score = 0;
        scoreDisplay.text = "0";

        diamonds = 0;
        s_diamodDisplay.text = "0";

        // Range with int arguments excludes the maximum, so this is a 50/50 choice between right
        // and left.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            addedRight = true;
            playerRB.AddForce(Vector2.right * 2f, ForceMode2D.Impulse);
            playerRend.flipX=true;
        }
        else
        {
            addedRight = false;
            playerRB.AddForce(Vector2.left * 2f, ForceMode2D.Impulse);
            playerRend.flipX = false;
        }

        if (!inited)
        {
            float bottomY = -500;

            float leftBound = leftX + 0.7f;
            float rightBound = rightX - 0.7f;
            // Moves every child of the background, diamonds included, to a new random spot inside
            // the same bounds used in Awake.
            for (int i = 0; i < bg.childCount; i++)
            {
                bg.GetChild(i).position = new Vector2(UnityEngine.Random.Range(leftBound, rightBound), UnityEngine.Random.Range(0, bottomY));
            }
        }
        inited = false;

        mainMenu.SetActive(false);
        gameMenu.SetActive(true);
        gameOverMenu.SetActive(false);
        secondChanceMenu.SetActive(false);
        exitMenu.SetActive(false);

        usedSecondChance = false;

        playerRB.GetComponent<TrailRenderer>().time = 2.5f;

        numberOfReplays++;
        if(numberOfReplays==3)
        {
            numberOfReplays = 0;
            AdManager.ShowInterstitial();
        }
        // Cancelling first stops repeated starts from stacking score ticks; the first point comes
        // one second after the start.
        CancelInvoke("AddOneScore");
        InvokeRepeating("AddOneScore", 1, 1);
    }
}
