/*
 * Runs a one-tap climbing minigame. It places three pairs of side walls at the screen edges and
 * moves them upward as the ball climbs. It counts taps to pace the camera and obstacle checks,
 * keeps one obstacle ahead of the ball, scores each pass, and pays coins and gems at game over.
 * BallJumpPlayer reads the static gameOn flag and sideForceMultiplier that this class changes, and
 * calls back PlayWallHitSound and GameOver through Instance. The static replay flag outlives the
 * scene reload, so Replay starts a round without the start menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BallJumpMain : MonoBehaviour {

    /// <summary>
    /// Set in Awake; BallJumpPlayer reaches the exit menu, the wall sound and GameOver through it,
    /// so the last instance to wake is the one used.
    /// </summary>
    public static BallJumpMain Instance;

    public AudioSource effectsAsrc, musicAsrc;
    public AudioClip clickSound, tapSound, wallHitSound, menuInSound, gameOverSound;

    public GameObject[] obstacles;

    public Text scoreDisplay;

    public Transform player;

    public GameObject startMenu, gameMenu, exitMenu;

    /// <summary>
    /// Three wall pieces per side, 20 units apart; indexes 0–2 are cycled so the lowest pair jumps
    /// above the highest as the ball climbs.
    /// </summary>
    public Transform[] leftWalls, rightWalls;

    float leftX, rightX;

    /// <summary>
    /// nextWallIndex is the lowest pair, the one moved next; previousWallIndex is the highest,
    /// always one step behind next in the cycle 0,1,2.
    /// </summary>
    int nextWallIndex, previousWallIndex;

    /// <summary>
    /// Rounded ball height that triggers the next wall move; StartGame sets it to 30 and each move
    /// raises it by 20.
    /// </summary>
    int flagPosY;

    public static bool gameOn;

    private Vector2 leftForce, rightForce;

    public Transform firstObstacle;
    Transform currentObstacle;

    private void Awake()
    {
        // timeScale is global and kept across scene loads, so a scene left while paused by the
        // exit menu would otherwise reopen frozen.
        Time.timeScale = 1;

        Instance = this;
        // World x of the screen's left and right edges at mid-height, so the walls sit on the
        // visible edges at any screen width.
        leftX = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 0)).x;
        rightX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2f, 0)).x;

        leftWalls[0].position = new Vector2(leftX, 0);
        rightWalls[0].position = new Vector2(rightX, 0);

        leftWalls[1].position = new Vector2(leftX, 20);
        rightWalls[1].position = new Vector2(rightX, 20);

        leftWalls[2].position = new Vector2(leftX, 40);
        rightWalls[2].position = new Vector2(rightX, 40);

        nextWallIndex = 0;
        previousWallIndex = 2;

        // An aspect between 0.73 and 0.77 (about 3:4) keeps obstacles at full size; every other
        // aspect shrinks them to 75%.
        if (Camera.main.aspect > 0.73f && Camera.main.aspect < 0.77f)
            obstacleScale = new Vector3(1, 1, 1);
        else obstacleScale = new Vector3(0.75f, 0.75f, 0.75f);

        // GetInt returns 0 for a missing key, so music and effects stay on until a nonzero value
        // is stored.
        if (PlayerPrefs.GetInt("musicOn") == 0)
        {
            musicAsrc.Play();
        }
        else
        {
            musicAsrc.Stop();
        }

        if (PlayerPrefs.GetInt("effectsOn") == 0)
        {
            StartCoroutine(WindDelaySound());
            effectsAsrc.mute = false;
        }
        else
        {
            effectsAsrc.mute = true;
        }

        // Saved here so StartGame can put the ball and camera back at the start of each round.
        playerStartPos = player.position;

        startMenu.SetActive(true);
        gameOn = false;

        camStartPos = transform.position;
    }

    Vector2 playerStartPos;

    Vector3 camStartPos;

    [Header("GameOver")]
    public GameObject gameOverMenu;
    public Text gameOverCoindDispay;
    public Text gameOverDiamondDispay;

    /// <summary>
    /// Static so it outlives the reload done by Replay; Start reads it to begin a round at once.
    /// </summary>
    public static bool replay;

    static Vector3 obstacleScale;

    void Start () {
        if (replay)
        {
            StartGame();
        }
	}

    int score;
    int diamonds;
    bool moveCam;
    float targetY;
    /// <summary>
    /// Counts taps; the climb checks below run only on every third tap, after which it resets to 0.
    /// </summary>
    int clickCtrl;
    GameObject goToDestroy;

    /// <summary>
    /// Restores score, walls, flag height, first obstacle and positions to the layout Awake builds,
    /// so it serves both the first round and replays. It relies on leftX, rightX and the start
    /// positions saved in Awake.
    /// </summary>
    public void StartGame()
    {
        gameOn = true;
        score = 0;
        scoreDisplay.text = "0";
        diamonds = 0;
        targetY = 0;

        player.GetComponent<BallJumpPlayer>().StartGame();

        startMenu.SetActive(false);
        gameMenu.SetActive(true);

        gameOverMenu.SetActive(false);

        leftWalls[0].position = new Vector2(leftX, 0);
        rightWalls[0].position = new Vector2(rightX, 0);

        leftWalls[1].position = new Vector2(leftX, 20);
        rightWalls[1].position = new Vector2(rightX, 20);

        leftWalls[2].position = new Vector2(leftX, 40);
        rightWalls[2].position = new Vector2(rightX, 40);

        nextWallIndex = 0;
        previousWallIndex = 2;

        flagPosY = 30;

        currentObstacle = firstObstacle;

        player.position = playerStartPos;

        transform.position = camStartPos;
    }

    void Update () {
        // Escape acts by screen: from the start menu it leaves, during play it pauses and opens
        // the exit menu, with the exit menu open it resumes, and after game over it opens the exit
        // menu.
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
            {
                ResumeGame();
            }
            else if (gameOverMenu.activeSelf)
            {
                exitMenu.SetActive(true);
            }

            effectsAsrc.PlayOneShot(clickSound);

        }

        if (gameOn)
        {

            if (Input.GetMouseButtonDown(0))
            {
                clickCtrl++;
                effectsAsrc.PlayOneShot(tapSound);
                if (clickCtrl == 3)
                {
                    clickCtrl = 0;
                    // The camera only moves up: it aims 3 units above the ball, and only once the
                    // ball has passed the last aim point.
                    if (player.position.y > targetY)
                    {
                        targetY = player.position.y + 3;
                        moveCam = true;
                        // Example: walls at 0, 20 and 40 with the flag at 30; once the ball rounds
                        // above 30, pair 0 moves to 40+20=60, the flag becomes 50, next becomes 1
                        // and previous 0.
                        if (Mathf.RoundToInt(player.position.y) > flagPosY)
                        {
                            leftWalls[nextWallIndex].transform.position = new Vector2(leftWalls[nextWallIndex].transform.position.x, leftWalls[previousWallIndex].transform.position.y + 20);
                            rightWalls[nextWallIndex].transform.position = new Vector2(rightWalls[nextWallIndex].transform.position.x, rightWalls[previousWallIndex].transform.position.y + 20);
                            flagPosY += 20;
                            nextWallIndex++;
                            if (nextWallIndex > 2)
                            {
                                nextWallIndex = 0;
                            }
                            if (nextWallIndex == 0)
                            {
                                previousWallIndex = 2;
                            }
                            else if (nextWallIndex == 1)
                            {
                                previousWallIndex = 0;
                            }
                            else if (nextWallIndex == 2)
                            {
                                previousWallIndex = 1;
                            }
                        }

                        if (currentObstacle != null)
                        {
                            // A pass counts once the ball is more than 5 units above the
                            // obstacle's rounded centre. Each pass scores 1 and adds 0.25 to the
                            // tap force, so 4 passes raise it from 5 to 6.
                            if (player.transform.position.y > Mathf.RoundToInt(currentObstacle.position.y + 5))
                            {
                                // The new obstacle appears 10 units above the camera, ahead of the
                                // ball.
                                float spawnY = transform.position.y + 10;
                                goToDestroy = currentObstacle.gameObject;

                                BallJumpPlayer.sideForceMultiplier += 0.25f;
                                score++;
                                scoreDisplay.text = score.ToString();
                                // The passed obstacle is destroyed 1 second later, through the
                                // goToDestroy field.
                                Invoke("DestroyObstacleDelayed", 1);

                                GameObject temp = Instantiate(obstacles[Random.Range(0, obstacles.Length)]);

                                currentObstacle = temp.transform;
                                currentObstacle.position = new Vector2(0, spawnY);
                                currentObstacle.localScale = obstacleScale;
                            }
                        }
                    }
                }
            }

            if (moveCam)
            {
                // Moves at 5 units per second with x held at 0 and z at -10; MoveTowards lands
                // exactly on targetY, so the equality check ends the move.
                transform.position = new Vector3(0, Mathf.MoveTowards(transform.position.y, targetY, 5 * Time.deltaTime), -10);
                if (transform.position.y == targetY)
                {
                    moveCam = false;
                }
            }
        }

    }

    public void PlayWallHitSound()
    {
        effectsAsrc.PlayOneShot(wallHitSound);
    }

    void DestroyObstacleDelayed()
    {
        Destroy(goToDestroy);
    }

    public void ResumeGame()
    {
        exitMenu.SetActive(false);
        Time.timeScale = 1;
    }

    public void GoHome()
    {
        AdManager.ShowInterstitial();
        replay = false;
        SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
    }

    public void Replay()
    {
        replay = true;
        // Reloads by build index; replay is set first so Start begins the new round at once.
        SceneManager.LoadScene(15);
        AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);
    }

    public void PlayClickSound()
    {
        effectsAsrc.PlayOneShot(clickSound);
    }

    public void GameOver()
    {
        replay = false;
        AdManager.CheckIfVideoAvailable();

        startMenu.SetActive(false);
        gameMenu.SetActive(false);
        gameOverMenu.SetActive(true);
        exitMenu.SetActive(false);

        gameOverCoindDispay.text = score.ToString();
        // One gem per ten coins, rounded down: a score of 27 gives 2.
        diamonds = Mathf.FloorToInt(score * 0.1f);
        gameOverDiamondDispay.text = diamonds.ToString();

        CoinAndLevelManager.totalCoins += score;
        CoinAndLevelManager.totalGems += diamonds;

        effectsAsrc.PlayOneShot(gameOverSound);
        StartCoroutine(WindDelaySound());

        // The doubling offer shows only when there is a score to double and an ad reports ready.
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

        // Each finished round adds 0.1 happiness, clamped to 0..1 before it is applied.
        S_HappinesManager.currentHappinesLevel += 0.1f;
        S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
        S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);

        CoinAndLevelManager.SaveCoinsAndGems();
    }


    public GameObject watchVideoButton, watchVideoText;

    public void WatchVideo()
    {
        AdManager.ShowRewardVideo();
        // Cancelling first keeps repeated presses from scheduling more than one payout check.
        CancelInvoke("DelayAddForWatchVideo");
        Invoke("DelayAddForWatchVideo", 0.5f);
    }

    void DelayAddForWatchVideo()
    {
        // Coins and gems already paid in GameOver are paid once more, and the shown values are
        // doubled to match. Example: score 12 with 1 gem pays 12 and 1 again and shows 24 and 2.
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

    IEnumerator WindDelaySound()
    {
        yield return new WaitForSeconds(0.2f);
        effectsAsrc.PlayOneShot(menuInSound);
    }
}
