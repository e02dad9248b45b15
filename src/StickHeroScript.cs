/*
 * Runs one Stick Hero round: hold to grow a stick, release to drop it, then the player walks
 * across while the next platform slides in. FixedUpdate works as a state machine over rotateStick,
 * movePlayer and isDead, moving through growing, falling to -90 degrees, walking and, on death,
 * falling on to -180. Static fields let StickTipScript report the outcome of each drop by setting
 * isSurvival or isDead, which GenerateNextPlatform and CheckIfAlive then read. StartGame fills the
 * static stick and player references that RepositionStick uses. GameOver ends the round, and
 * GameOverDelayed banks the score through CoinAndLevelManager.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StickHeroScript : MonoBehaviour
{

    /// <summary>
    /// Awake sets this to the latest instance, so StickTipScript can call the scoring and game-over
    /// methods.
    /// </summary>
    public static StickHeroScript Instance;

    public AudioSource effectsAsrc, musicAsrc;

    public AudioClip clickSound;
    public AudioClip stickFalling, stickFallen, diamondWon, bonusPoint, gameOver;

    public Transform[] platforms;
    public Transform stick, player;
    public static Rigidbody2D playerRB;
    Vector3 camStartPos;
    Vector3 playerStartPos;
    public static Animator playerAnimator;
    bool gameOn;
    /// <summary>
    /// Range for the random gap added to the previous platform's local x, used for the first target
    /// platform and every later one.
    /// </summary>
    public float minXplatformDistance, maxXplatformDistance;
    public float platformYpos;
    /// <summary>
    /// Range for a new platform's random x scale. The starting platform instead always gets 200.
    /// </summary>
    public float minPlatformScale, maxPlatformScale;
    public Transform collectableDiamond;
    /// <summary>
    /// Static copy made in Awake so that the static RepositionStick can hide the diamond.
    /// </summary>
    private static Transform s_collectableDiamond;

    public GameObject startMenu, gameMenu, exitMenu;

    public static int score;
    public Text scoreDisplay;
    public static int diamonds;
    public Text diamondDisplay;

    [Header("GameOver")]
    public GameObject gameOverMenu;
    public Text gameOverCoindDispay;
    public Text gameOverDiamondDispay;

    public Transform bonus;

    /// <summary>
    /// Start sets this to -1, so the first StartGame counts as 0. The interstitial then shows on
    /// the fourth start and on every third start after that.
    /// </summary>
    int numberOfReplays;

    /// <summary>
    /// Index of the platform most recently made the target. GenerateNextPlatform advances it and
    /// wraps it to 0.
    /// </summary>
    int platformCtrl;
    private static float stickSize;
    private static float startStickSize;
    private static bool rotateStick;
    /// <summary>
    /// Stick angle around Z, in degrees. It is reset to 0 on release and falls by 125 per second,
    /// so the stick takes 0.72 s to reach -90 and, after a death, another 0.72 s to reach -180.
    /// </summary>
    float rotCtrl;
    public static bool movePlayer;
    /// <summary>
    /// Cleared on each new press and set by StickTipScript when the tip lands on a platform or
    /// bonus. It decides whether the next platform spawns and whether the camera follows.
    /// </summary>
    public static bool isSurvival;
    public static bool isDead;
    bool stickInDeadPos;
    /// <summary>
    /// Index of the platform whose child 1 is hidden on the next release. It advances and wraps on
    /// its own, separately from platformCtrl.
    /// </summary>
    int activePlatformId;
    bool playerRotated;
    bool incStick;

    Transform _nextPlatform, _prevPlatform;

    private static Transform s_stick;
    private static Transform s_player;

    public static bool moveCam;
    /// <summary>
    /// Horizontal distance from this object to the player, captured in Start and kept constant
    /// while it follows the player.
    /// </summary>
    float playerCamXoffset;

    public GameObject watchVideoButton;
    public GameObject watchVideoText;

    void Awake()
    {
        Instance = this;

        _prevPlatform = platforms[0];
        _nextPlatform = platforms[1];

        // PlayerPrefs.GetInt returns 0 for a missing key, so music and effects are on until some
        // setting stores a nonzero value.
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

        s_collectableDiamond = collectableDiamond;
    }

    IEnumerator WindDelaySound()
    {
        yield return new WaitForSeconds(0.2f);
        effectsAsrc.PlayOneShot(stickFalling);
    }

    public void PlayClickSound()
    {
        effectsAsrc.PlayOneShot(clickSound);
    }

    public void PlayBonusPoint()
    {
        effectsAsrc.PlayOneShot(bonusPoint);
    }

    // Use this for initialization
    void Start()
    {
        playerRB = player.GetComponent<Rigidbody2D>();
        playerRB.gravityScale = 0;
        camStartPos = transform.position;
        playerStartPos = player.position;
        startStickSize = stick.localScale.y;
        rotateStick = false;
        isSurvival = false;
        isDead = false;
        movePlayer = false;
        playerCamXoffset = transform.position.x - player.position.x;

        playerAnimator = player.GetComponent<Animator>();
        playerAnimator.enabled = false;

        startMenu.SetActive(true);
        gameMenu.SetActive(false);
        gameOverMenu.SetActive(false);
        exitMenu.SetActive(false);

        score = 0;
        diamonds = 0;
        scoreDisplay.text = "0";
        diamondDisplay.text = "0";

        numberOfReplays = -1;
    }

    public void StartGame()
    {
        startMenu.SetActive(false);
        gameMenu.SetActive(true);
        gameOverMenu.SetActive(false);
        exitMenu.SetActive(false);

        // RepositionStick reads these static copies, so it must not run before the first
        // StartGame.
        s_stick = stick;
        s_player = player;

        playerRB.gravityScale = 0;
        transform.position = camStartPos;
        player.position = playerStartPos;
        stickInDeadPos = false;
        rotateStick = false;
        isSurvival = false;
        isDead = false;
        movePlayer = false;
        stickSize = 0;
        activePlatformId = 0;
        playerRotated = false;
        player.eulerAngles = Vector3.zero;
        moveCam = false;

        score = 0;
        diamonds = 0;
        scoreDisplay.text = "0";
        diamondDisplay.text = "0";

        // gameOn starts false and GameOverDelayed sets it false again, so FixedUpdate ignores any
        // press in this half second, including the one on the start or replay button.
        Invoke("StartGameDelayed", 0.5f);

        playerAnimator.enabled = false;

        InitStartingPlatforms();

        RepositionStick();

        numberOfReplays++;
        if (numberOfReplays == 3)
        {
            numberOfReplays = 0;
            AdManager.ShowInterstitial();
        }
    }

    void StartGameDelayed()
    {
        gameOn = true;
    }

    /// <summary>
    /// Hides every platform and then shows only the first two: platform 0 at local x -3 with scale
    /// 200, and platform 1 at -3 plus a random gap. Setting platformCtrl to 1 makes the next
    /// generated platform index 2, or 0 when the array has only two entries.
    /// </summary>
    void InitStartingPlatforms()
    {
        for (int i = 0; i < platforms.Length; i++)
        {
            platforms[i].gameObject.SetActive(false);
        }
        _prevPlatform = platforms[0];

        stick.localScale = new Vector3(stick.localScale.x, startStickSize, stick.localScale.z);
        stick.eulerAngles = Vector3.zero;

        platforms[0].gameObject.SetActive(true);
        platforms[0].localPosition = new Vector3(-3.0f, platformYpos, 0.0f);
        platforms[0].localScale = new Vector3(200, platforms[0].localScale.y, platforms[0].localScale.z);

        _nextPlatform = platforms[1];

        platforms[1].gameObject.SetActive(true);
        platforms[1].localScale = new Vector3(UnityEngine.Random.Range(minPlatformScale, maxPlatformScale), platforms[1].localScale.y, platforms[1].localScale.z);
        platforms[1].localPosition = new Vector3(platforms[0].localPosition.x + UnityEngine.Random.Range(minXplatformDistance, maxXplatformDistance), platformYpos, 0.0f);
        platforms[1].GetChild(1).gameObject.SetActive(true);
        platformCtrl = 1;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (startMenu.activeSelf)
            {
                GoHome();
            }
            else if (gameMenu.activeSelf && !exitMenu.activeSelf)
            {
                // With timeScale at 0, FixedUpdate, deltaTime-driven movement and Invoke delays
                // all stop until ResumeGame sets it back to 1.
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

        if (gameOn && movePlayer && !isDead)
        {
            // A tap while walking flips the player upside down (180° about X) and back again;
            // LateUpdate forces it upright whenever it overlaps a platform. A tap on the open exit
            // menu flips nothing.
            if (Input.GetMouseButtonDown(0) && !exitMenu.activeSelf)
            {
                if (!playerRotated)
                {
                    player.eulerAngles = new Vector3(180, 0, 0);
                    playerRotated = true;
                }
                else
                {
                    playerRotated = false;
                    player.eulerAngles = Vector3.zero;
                }
            }

            // Moves the player right at 3 units per second through its Rigidbody2D.
            playerRB.MovePosition((Vector2)player.transform.position + Vector2.right * (Time.deltaTime * 3.0f));

            if (moveCam)
            {
                transform.position = new Vector3(player.position.x + playerCamXoffset, transform.position.y, transform.position.z);
            }

            stickSize = startStickSize;
        }
    }

    void FixedUpdate()
    {
        if (gameOn)
        {
            // Idle state. A press starts a growth and holding grows the stick's y scale by 400 per
            // second; here Time.deltaTime is the fixed step, so at 0.02 s that is 8 per step. A
            // release drops the stick only if it grew past its base size.
            if (!rotateStick && !movePlayer && !isDead)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    stickSize = startStickSize;
                    isSurvival = false;
                    incStick = true;
                }
                else if (Input.GetMouseButton(0) && incStick)
                {
                    collectableDiamond.gameObject.SetActive(false);
                    stickSize += Time.deltaTime * 400;
                    stick.localScale = new Vector3(stick.localScale.x, stickSize, stick.localScale.z);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // A release with no growth leaves incStick true, so holding again keeps
                    // growing the stick without a new press.
                    if (stick.localScale.y > startStickSize)
                    {
                        rotateStick = true;
                        rotCtrl = 0;
                        // Hides child 1 of the current platform, then moves activePlatformId on
                        // and wraps it to 0 after the last platform.
                        platforms[activePlatformId].GetChild(1).gameObject.SetActive(false);
                        activePlatformId++;
                        stick.GetChild(0).gameObject.SetActive(true);

                        if (activePlatformId == platforms.Length)
                        {
                            activePlatformId = 0;
                        }
                        effectsAsrc.PlayOneShot(stickFalling);
                        incStick = false;
                    }
                }
            }
            else if (rotateStick && !movePlayer && !isDead)
            {
                rotCtrl -= Time.deltaTime * 125.0f;
                stick.eulerAngles = new Vector3(0, 0, rotCtrl);

                // Once the angle passes -90 the stick snaps flat and walking begins. Range(0, 100)
                // returns 0 to 99, so about 10 in 100 drops show the diamond.
                if (rotCtrl < -90.0f)
                {
                    stick.eulerAngles = new Vector3(0, 0, -90.0f);
                    rotateStick = false;
                    movePlayer = true;
                    playerAnimator.enabled = true;
                    StickHeroPlayerScript.gotToTip = false;
                    stickInDeadPos = false;

                    if (UnityEngine.Random.Range(0, 100) < 10)
                    {
                        collectableDiamond.gameObject.SetActive(true);
                    }

                    // Cancelling first replaces any pending spawn from an earlier drop instead of
                    // running two. The spawn only moves a platform if isSurvival is set by then.
                    CancelInvoke("GenerateNextPlatform");
                    Invoke("GenerateNextPlatform", 1);
                    StartCoroutine(CheckIfAlive());
                }
            }
            else if (isDead && !stickInDeadPos)
            {
                rotCtrl -= Time.deltaTime * 125.0f;
                stick.eulerAngles = new Vector3(0, 0, rotCtrl);

                if (rotCtrl < -180.0f)
                {
                    stickInDeadPos = true;
                    stick.eulerAngles = new Vector3(0, 0, -180.0f);
                }
            }
        }
    }

    public void ResumeGame()
    {
        exitMenu.SetActive(false);
        Time.timeScale = 1;
    }

    void LateUpdate()
    {
        if (gameOn)
        {
            // Compares sprite renderer bounds, not colliders, against the current pair of
            // platforms. MoveInNextPlatform updates that pair each time a platform spawns.
            if (player.GetComponent<SpriteRenderer>().bounds.Intersects(_prevPlatform.GetComponent<SpriteRenderer>().bounds) || player.GetComponent<SpriteRenderer>().bounds.Intersects(_nextPlatform.GetComponent<SpriteRenderer>().bounds))
            {
                player.eulerAngles = Vector3.zero;
            }
        }
    }

    public void GenerateNextPlatform()
    {
        // When isSurvival is false, no platform is advanced or moved.
        if (isSurvival)
        {
            Transform prevPlatform = platforms[platformCtrl];
            platformCtrl++;

            if (platformCtrl == platforms.Length)
            {
                platformCtrl = 0;
            }

            StartCoroutine(MoveInNextPlatform(platforms[platformCtrl], prevPlatform));
        }
    }

    /// <summary>
    /// Places the next platform 7 units to the right of the previous one, then slides it left at 5
    /// units per second until its local x equals the previous local x plus a random gap. For
    /// example, a previous x of 2 and a gap of 3 stop it at 5.
    /// </summary>
    IEnumerator MoveInNextPlatform(Transform nextPlatform, Transform previousPlatform)
    {
        _nextPlatform = nextPlatform;
        _prevPlatform = previousPlatform;

        nextPlatform.gameObject.SetActive(true);
        nextPlatform.GetChild(1).gameObject.SetActive(true);
        // Every platform copies its y and z scale from platforms[1].
        nextPlatform.localScale = new Vector3(UnityEngine.Random.Range(minPlatformScale, maxPlatformScale), platforms[1].localScale.y, platforms[1].localScale.z);
        nextPlatform.position = previousPlatform.position + Vector3.right * 7.0f;

        Vector3 nextPlatformFinalPos = new Vector3(previousPlatform.localPosition.x + UnityEngine.Random.Range(minXplatformDistance, maxXplatformDistance), nextPlatform.localPosition.y, nextPlatform.localPosition.z);

        // Puts the diamond halfway between the target x and the previous platform's x, at a height
        // of -1.75.
        collectableDiamond.localPosition = new Vector2((nextPlatformFinalPos.x + previousPlatform.position.x) * 0.5f, -1.75f);
        collectableDiamond.localRotation = Quaternion.identity;

        // MoveTowards never passes its target, so the loop ends exactly at the final x. If the
        // platform already starts at or left of the target, the loop is skipped and the platform
        // stays where it was placed.
        while (nextPlatform.localPosition.x > nextPlatformFinalPos.x)
        {
            nextPlatform.localPosition = Vector3.MoveTowards(nextPlatform.localPosition, nextPlatformFinalPos, 5 * Time.deltaTime);
            yield return null;
        }
    }

    public void AddOneDiamond()
    {
        diamonds += 1;
        diamondDisplay.text = diamonds.ToString();
        effectsAsrc.PlayOneShot(diamondWon);
    }

    public void AddOneScore()
    {
        score += 1;
        scoreDisplay.text = score.ToString();
    }

    /// <summary>
    /// Static so that other scripts can reset the stick without holding a reference. It puts the
    /// stick 0.25 units right of the player, restores its base length, stands it upright and hides
    /// the diamond.
    /// </summary>
    public static void RepositionStick()
    {
        StickHeroPlayerScript.gotToTip = false;
        s_collectableDiamond.gameObject.SetActive(false);
        s_stick.position = (Vector2)s_player.position + Vector2.right * 0.25f;
        s_stick.localScale = new Vector3(s_stick.localScale.x, startStickSize, s_stick.localScale.z);
        s_stick.eulerAngles = Vector3.zero;
    }

    IEnumerator CheckIfAlive()
    {
        // Waiting until the end of the frame gives the stick tip's trigger callback from this
        // frame's physics step a chance to set isSurvival before it is read.
        yield return new WaitForEndOfFrame();
        if (!isSurvival)
        {
            moveCam = false;
        }
        else
        {
            moveCam = true;
            effectsAsrc.PlayOneShot(stickFallen);
        }
    }

    public void GameOver()
    {
        // Starts the video availability check now; GameOverDelayed reads
        // AdManager.isVideoAvailable 1.5 seconds later.
        AdManager.CheckIfVideoAvailable();
        effectsAsrc.PlayOneShot(gameOver);
        Invoke("GameOverDelayed", 1.5f);
    }

    void GameOverDelayed()
    {
        playerRB.gravityScale = 0;
        playerRB.velocity = Vector2.zero;

        gameOn = false;

        startMenu.SetActive(false);
        gameMenu.SetActive(false);
        gameOverMenu.SetActive(true);
        exitMenu.SetActive(false);

        gameOverCoindDispay.text = score.ToString();
        gameOverDiamondDispay.text = diamonds.ToString();

        // Score and diamonds are banked straight away, before any reward video.
        CoinAndLevelManager.totalCoins += score;
        CoinAndLevelManager.totalGems += diamonds;

        StartCoroutine(WindDelaySound());

        // A round that scored zero never offers the doubling video.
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

        // Happiness rises by 0.1 for each finished round and is clamped to 0..1, so 0.95 becomes
        // 1.0.
        S_HappinesManager.currentHappinesLevel += 0.1f;
        S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
        S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);

        CoinAndLevelManager.SaveCoinsAndGems();
    }

    public void WatchVideo()
    {
        AdManager.ShowRewardVideo();
        CancelInvoke("DelayAddForWatchVideo");
        Invoke("DelayAddForWatchVideo", 0.5f);
    }

    /// <summary>
    /// Runs 0.5 seconds after the video request. With a score of 7, game over already banked 7, and
    /// this adds 7 more, so the round banks 14 in total and the display shows the doubled 14.
    /// </summary>
    void DelayAddForWatchVideo()
    {
        if (AdManager.didFinishWatchingVideo)
        {
            watchVideoButton.SetActive(false);
            watchVideoText.SetActive(false);

            CoinAndLevelManager.totalCoins += score;
            CoinAndLevelManager.totalGems += diamonds;

            score *= 2;
            diamonds *= 2;
            gameOverCoindDispay.text = score.ToString();
            gameOverDiamondDispay.text = diamonds.ToString();

            CoinAndLevelManager.SaveCoinsAndGems();

            AdManager.FlurryStackedEvent("WatchedVideo", "StickHero");
        }
        else
        {
            watchVideoButton.SetActive(false);
            watchVideoText.SetActive(false);
            PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
    }

    public void GoHome()
    {
        // An interstitial shows on every trip home, apart from the replay counter.
        AdManager.ShowInterstitial();
        SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
    }

    public void ActivateBonusEffect(Vector3 _pos)
    {
        StartCoroutine(_ActivateBonusEffect(_pos));
    }

    /// <summary>
    /// Grows the effect from scale 0.2 to 0.5 at 0.5 per second, which takes 0.6 seconds. It also
    /// moves toward a point 1 unit above the hit at 1 unit per second, so it rises about 0.6 before
    /// it is hidden.
    /// </summary>
    IEnumerator _ActivateBonusEffect(Vector3 pos)
    {
        bonus.transform.position = pos;
        bonus.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        bonus.gameObject.SetActive(true);

        Vector3 targetS = new Vector3(0.5f, 0.5f, 0.5f);
        Vector3 targetP = bonus.transform.position + new Vector3(0, 1, 0);

        while (bonus.transform.localScale.x < 0.5f)
        {
            bonus.transform.localScale = Vector3.MoveTowards(bonus.localScale, targetS, 0.5f * Time.deltaTime);
            bonus.transform.position = Vector3.MoveTowards(bonus.position, targetP, 1.0f * Time.deltaTime);
            yield return null;
        }

        yield return new WaitForEndOfFrame();
        bonus.gameObject.SetActive(false);
    }

    /// <summary>
    /// Goes through StartGame, so a replay also advances the interstitial counter.
    /// </summary>
    public void Replay()
    {
        StartGame();
        AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);
    }
}
