/*
 * Runs a paddle mini-game in which the paddle on this object is dragged sideways by touch or
 * mouse, balls drop from a spawner near the top of the screen, and each paddle hit scores a point.
 * Start fits the walls, paddle and spawner to the screen edges and shows the start menu. StartGame
 * resets the counters and spawns the first ball, and later hits add more balls. GameOver runs in
 * two passes: the first offers a timed rewarded-video second chance, and the next pays out coins
 * and gems and saves them. The static flag gameOn gates drag input and ball spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PongMiniGameScript : MonoBehaviour
{
    //SOUND STUFF
    public AudioSource effectsAsrc;
    public AudioSource musicAsrc;
    public AudioClip clickSound;
    public AudioClip menuInSound;
    public AudioClip gameOverSound;
    public AudioClip collisionSound;
    public AudioClip lifeLostSound;

    //LEVEL STUFF VARIABLES
    public Transform leftWall, rightWall, topWall;
    public Rigidbody2D playerRB;
    /// <summary>
    /// Paddle height, fixed in Start; every drag frame forces y back to this, so the paddle only
    /// moves sideways.
    /// </summary>
    private float maxY;
    /// <summary>
    /// Horizontal limits for both the paddle and ball spawn x, set 2 units inside the side walls in
    /// Start.
    /// </summary>
    public static float playerLeftClampX, playerRightClampX;

    //GAME STUFF VARIABLES;
    public Transform ballSpawner;
    public Transform[] balls;
    /// <summary>
    /// Read in Start before the paddle is moved to its screen-based spot, so it holds the paddle's
    /// scene position; DeactivateAllBalls moves the paddle back here.
    /// </summary>
    Vector3 defaultPlayerPos;
    public Sprite[] ballSprites;
    /// <summary>
    /// Set true by StartGame and FinishWatching, and false by DeactivateAllBalls and GameOver;
    /// while false, drag input and SpawnBall do nothing.
    /// </summary>
    public static bool gameOn;

    public GameObject startMenu, gameMenu, exitMenu;
    public Text score, lifes;

    [Header("SecondChance")]
    public GameObject secondChanceMenu;
    public Image secondChanceFill;
    /// <summary>
    /// Decides which branch GameOver takes: false offers the second chance, true pays out.
    /// </summary>
    bool usedSecondChance;
    [Header("GameOver")]
    public GameObject gameOverMenu;
    public Text gameOverDiamondDispay;
    public Text gameOverCoindDispay;

    int numberOfReplays;
    bool clickedContinue;

    void Start()
    {
        playerRB = GetComponent<Rigidbody2D>();
        gameOn = false;
        defaultPlayerPos = transform.position;
        //SET LEVEL OBJECTS POSITIONS
        leftWall.position = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 0));
        leftWall.position = new Vector3(leftWall.position.x, leftWall.position.y, 0f);
        rightWall.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2f, 0));
        rightWall.position = new Vector3(rightWall.position.x, rightWall.position.y, 0f);
        topWall.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height, 0));
        // The top wall is centered on x = 0; only its height comes from the screen.
        topWall.position = new Vector3(0, topWall.position.y, 0f);
        transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 5f, 0));
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        ballSpawner.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height, 0));
        // The spawner sits one world unit below the top edge of the screen.
        ballSpawner.position = new Vector3(ballSpawner.position.x, ballSpawner.position.y - 1f, 0f);
        maxY = transform.position.y;
        // For example, walls at x = -5 and 5 give paddle limits of -3 and 3.
        playerLeftClampX = leftWall.position.x + 2f;
        playerRightClampX = rightWall.position.x - 2f;
        startMenu.SetActive(true);
        gameOverMenu.SetActive(false);
        gameMenu.SetActive(false);
        exitMenu.SetActive(false);

        // A stored 0 means on, and GetInt returns 0 for a key that was never saved, so music and
        // effects default to on.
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
            effectsAsrc.mute = true;

        // Starting at -1 makes the first StartGame bring this to 0, so the interstitial fires on
        // the 4th game and then on every 3rd game after it.
        numberOfReplays = -1;

    }


    /// <summary>
    /// WaitForSeconds uses scaled time, so this delay stalls while timeScale is 0.
    /// </summary>
    private IEnumerator WindDelaySound()
    {
        yield return new WaitForSeconds(0.2f);
        effectsAsrc.PlayOneShot(menuInSound);
    }
    public void PlayClickSound()
    {
        effectsAsrc.PlayOneShot(clickSound);
    }
    public void PlayLifeLostSound()
    {
        effectsAsrc.PlayOneShot(lifeLostSound);
    }

    /// <summary>
    /// Slot 0 holds the last pointer position in screen pixels, or null until the first held frame
    /// of a drag.
    /// </summary>
    Vector2?[] oldTouchPositionsM = {
            null,
            null
        };

    void Update()
    {
        // Checks run in order: on the start menu Escape leaves the scene, during play it pauses
        // and opens the exit menu, with the exit menu open it resumes, and over the game-over
        // screen it opens the exit menu without pausing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (startMenu.activeSelf)
                GoHome();
            else if (gameMenu.activeSelf && !exitMenu.activeSelf && !gameOverMenu.activeSelf)
            {
                Time.timeScale = 0f;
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
        { //mobile input
            if (Input.GetMouseButtonDown(0))
            {
                // Clearing on a fresh press stops the paddle from jumping by the distance since
                // the previous drag ended.
                oldTouchPositionsM[0] = null;
            }
            else if (Input.GetMouseButton(0))
            {
                // On the first held frame, the position is recorded so that this frame's move is
                // zero.
                if (oldTouchPositionsM[0] == null)
                {
                    oldTouchPositionsM[0] = (Vector2)Input.mousePosition;
                    oldTouchPositionsM[1] = null;
                }
                // The pixel delta times orthographicSize * 2 / pixelHeight gives world units; for
                // example, size 5 on a 1000-pixel-high view is 0.01 units per pixel, so a
                // 100-pixel drag moves the paddle 1 unit the same way.
                transform.position -= transform.TransformDirection((Vector3)((oldTouchPositionsM[0] - (Vector2)Input.mousePosition) * Camera.main.orthographicSize / Camera.main.pixelHeight * 2f));
                transform.position = new Vector2(Mathf.Clamp(transform.position.x, playerLeftClampX, playerRightClampX), maxY);
                playerRB.MovePosition(transform.position);
                oldTouchPositionsM[0] = (Vector2)Input.mousePosition;
            } else if(Input.GetMouseButtonDown(0)){
                oldTouchPositionsM[0] = null;
            }
        }
    }

    public void ResumeGame()
    {
        exitMenu.SetActive(false);
        // Restores the time scale that Escape set to 0.
        Time.timeScale = 1f;
    }


    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Ball")
        {
            numberOfHits++;
            totalScore++;
            score.text = totalScore.ToString();
            effectsAsrc.PlayOneShot(collisionSound);
            // Integer division scales the threshold with the number of live balls; with 2 active
            // balls, 16 hits since the last reset add a ball. A ball spawns here only while at
            // most 2 are active, so this path never pushes the count past 3.
            if (numberOfHits / numberOfActiveBalls >= 8)
            {
                numberOfHits = 0;
                numberOfBalls++;
                if (numberOfActiveBalls <= 2) 
                    SpawnBall();
            }
        }

    }

    int numberOfHits;
    int numberOfBalls;
    int totalScore;
    /// <summary>
    /// Incremented by SpawnBall and reset to 0 by StartGame; it divides the hit count above.
    /// </summary>
    public static int numberOfActiveBalls;
    public static int numberOfLifes;

    /// <summary>
    /// Next slot in the balls pool; it wraps to 0 after the last slot, so balls are reused
    /// round-robin.
    /// </summary>
    int ballIdex;

    public void SpawnBall()
    {
        if (gameOn)
        {
            // Reuses a pooled ball at a random x across the paddle range and at the spawner's
            // height, pushes it down with an impulse of 5 plus up to 1.5 sideways, and gives it a
            // random sprite.
            balls[ballIdex].gameObject.SetActive(true);
            balls[ballIdex].position = new Vector2(Random.Range(playerLeftClampX, playerRightClampX), ballSpawner.position.y);
            balls[ballIdex].GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-1.5f, 1.5f), -5), ForceMode2D.Impulse);
            balls[ballIdex].GetComponent<SpriteRenderer>().sprite = ballSprites[Random.Range(0, ballSprites.Length)];
            numberOfBalls++;
            ballIdex++;
            numberOfActiveBalls++;
            if (ballIdex == balls.Length)
                ballIdex = 0;
        }

    }

    public void DeactivateAllBalls()
    {
        gameOn = false;
        for (int i = 0; i < balls.Length; i++)
            balls[i].gameObject.SetActive(false);
        transform.position = defaultPlayerPos;
    }

    /// <summary>
    /// Resets lives, score, counters and usedSecondChance, and spawns the first ball.
    /// </summary>
    public void StartGame()
    {


        gameOn = true;
        numberOfLifes = 3;
        numberOfHits = 0;
        numberOfBalls = 0;
        totalScore = 0;
        numberOfActiveBalls = 0;
        usedSecondChance = false;
        startMenu.SetActive(false);
        gameOverMenu.SetActive(false);
        gameMenu.SetActive(true);
        exitMenu.SetActive(false);
        secondChanceMenu.SetActive(false);
        lifes.text = "3";
        score.text = "0";
        numberOfReplays++;
        if (numberOfReplays == 3)
        {
            numberOfReplays = 0;
            AdManager.ShowInterstitial();
        }
        SpawnBall();
    }

    public void GoHome()
    {
        SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
    }
    public void GameOver()
    {
        // Requests the availability check before ActivateSecondChance reads isVideoAvailable.
        AdManager.CheckIfVideoAvailable();
        DeactivateAllBalls();
        effectsAsrc.PlayOneShot(gameOverSound);
        gameOn = false;
        if (!usedSecondChance)
            StartCoroutine(ActivateSecondChance());
        else
        {
            gameOverMenu.SetActive(true);
            exitMenu.SetActive(false);
            gameOverCoindDispay.text = totalScore.ToString();
            // One gem for each full 10 points, so 37 points give 3 gems, and the full score is
            // added as coins.
            int gemsToAdd = Mathf.FloorToInt(totalScore * .1f);
            gameOverDiamondDispay.text = gemsToAdd.ToString();
            CoinAndLevelManager.totalCoins += totalScore;
            CoinAndLevelManager.totalGems += gemsToAdd;
            secondChanceMenu.SetActive(false);
            StartCoroutine(WindDelaySound());
            // Each paid-out round raises happiness by 0.1, clamped to the range 0 to 1.
            S_HappinesManager.currentHappinesLevel += 0.1f;
            S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
            S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);
            CoinAndLevelManager.SaveCoinsAndGems();
        }
    }


    private IEnumerator ActivateSecondChance()
    {
        if (AdManager.isVideoAvailable)
        {
            secondChanceMenu.SetActive(true);
            exitMenu.SetActive(false);
            clickedContinue = false;
            // Counts down 3 seconds while the fill drops from 1 to 0; the loop runs the full time
            // even if Continue is pressed.
            float timer = 3f;
            secondChanceFill.fillAmount = 1f;
            while (timer > 0f)
            {
                timer -= Time.deltaTime;
                secondChanceFill.fillAmount = timer * 1 / 3f;
                yield return null;
            }
            // If Continue was not pressed, the chance is marked as spent and GameOver runs again,
            // this time taking the payout branch.
            if (!clickedContinue)
            {
                usedSecondChance = true;
                GameOver();
            }
        }
        else
        {
            // With no video to offer, GameOver goes straight to the payout.
            usedSecondChance = true;
            GameOver();
        }
    }

    public void Continue()
    {
        clickedContinue = true;
        secondChanceMenu.SetActive(false);
        AdManager.ShowRewardVideo();
        // The result is checked 1 second later, and Invoke uses scaled time.
        Invoke("FinishWatching", 1f);
    }

    void FinishWatching()
    {
        // On success the round resumes with 3 lives and two new balls; gameOn must be true before
        // SpawnBall, or SpawnBall does nothing.
        if (AdManager.didFinishWatchingVideo)
        {
            usedSecondChance = true;
            clickedContinue = true;
            numberOfLifes = 3;
            lifes.text = "3";
            secondChanceMenu.SetActive(false);
            gameOn = true;
            SpawnBall();
            SpawnBall();
            AdManager.FlurryStackedEvent("WatchedVideo", "Pong");
        }
        else
        {
            // usedSecondChance is set first so that GameOver pays out instead of offering another
            // chance.
            usedSecondChance = true;
            GameOver();
            PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
    }

    public void Replay()
    {
        StartGame();
        AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);
    }


}
