/*
 * Runs the space shooter mode as a singleton, covering menus, audio, pointer movement of the ship,
 * pooled bullet and meteor spawning, score and lives, and the end of a run. Static fields such as
 * gameOn, the meteor speed range and the explosion pool are read and changed by MeteorScript and
 * BulletScript, and Start fills them before any spawning. StartGame begins two InvokeRepeating
 * spawn loops that GameOver cancels. The first death offers a rewarded-video second chance, and
 * only the final GameOver pays score and diamonds into CoinAndLevelManager and saves them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SpaceShooterScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, and other scripts reach this component through it.
    /// </summary>
    public static SpaceShooterScript Instance;

    public AudioSource effectsAsrc;

    public AudioSource musicAsrc;
    public AudioClip clickSound;
    public AudioClip menuInSound;
    public AudioClip shootingSound;
    public AudioClip rockHit;
    public AudioClip rockDestroyed;
    public AudioClip diamondWon;
    public AudioClip lifeLost;
    public AudioClip gameOverSound;

    public Sprite diamondSprite;

    private float bgOffset;
    public Material bgMat;
    public static bool gameOn;

    public GameObject playerDeath;
    public GameObject[] meteorExplosionParticles;
    /// <summary>
    /// Next slot in the explosion ring, advanced and wrapped by MeteorScript.
    /// </summary>
    public static int particleCounter;
    public static GameObject[] staticMeteorExplosions;

    public Transform[] bullets;
    public Transform meteorParent;
    public GameObject[] meteors;
    public Sprite[] meteorSprites;
    public static Sprite[] staticMeteorSprites;

    public static float playerLeftClampX;
    public static float playerRightClampX;

    /// <summary>
    /// Both are negative downward speeds in units per frame, with meteorMaxSpeed as the faster end.
    /// </summary>
    public static float meteorMinSpeed;
    public static float meteorMaxSpeed;

    public Text livesDisplay;
    public static int lives;

    public GameObject mainMenu;
    public GameObject gameMenu;
    public GameObject exitMenu;

    public static int score;
    public Text scoreDisplay;
    public static int diamonds;
    public Text diamondsDisplay;

    [Header("GameOver")]
    public GameObject gameOverMenu;
    public Text gameOverCoindDispay;
    public Text gameOverDiamondDispay;

    [Header("SecondChance")]
    public GameObject secondChanceMenu;
    public Image secondChanceFill;
    private bool usedSecondChance;

    private Vector3 defaultPos;
    private int numberOfReplays;

    private Vector3 startPos;
    private bool mouseDown;
    private int bulletCounter;

    void Awake()
    {
        Instance = this;

        // A stored 0, which is also what GetInt returns for a key never set, means the sound is
        // on.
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

    public void PlayRockHit()
    {
        effectsAsrc.PlayOneShot(rockHit);
    }

    public void PlayRockDestroyed()
    {
        effectsAsrc.PlayOneShot(rockDestroyed);
    }

    // Use this for initialization
    void Start ()
    {
        defaultPos = transform.position;
        mainMenu.SetActive(true);
        gameMenu.SetActive(false);
        gameOverMenu.SetActive(false);
        exitMenu.SetActive(false);
        meteorMinSpeed = -0.2f;
        meteorMaxSpeed = -0.3f;
        staticMeteorSprites = meteorSprites;
        staticMeteorExplosions = meteorExplosionParticles;

        // Ship bounds are the screen edges in world units, pulled in by 2 on each side; meteors
        // spawn up to 1 unit beyond them.
        playerLeftClampX = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 0)).x + 2f;
        playerRightClampX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2f, 0)).x - 2f;

        bgMat.mainTextureOffset = Vector2.zero;

        bulletCounter = 0;
        lives = 3;
        livesDisplay.text = "3";
        diamonds = 0;
        diamondsDisplay.text = "0";
        score = 0;
        scoreDisplay.text = "0";
        gameOn = false;
        mouseDown = false;
        playerDeath.SetActive(false);

        // Starts at -1 so the first StartGame brings it to 0. The interstitial then shows on the
        // fourth start and on every third start after that.
        numberOfReplays = -1;
    }
	
	public void StartGame()
    {
        mainMenu.SetActive(false);
        gameMenu.SetActive(true);
        gameOverMenu.SetActive(false);
        secondChanceMenu.SetActive(false);
        exitMenu.SetActive(false);
        // Each run restarts the meteor speed range, undoing the speed-up from kills.
        meteorMinSpeed = -0.1f;
        meteorMaxSpeed = -0.15f;
        clickedContinue = false;
        usedSecondChance = false;
        lives = 3;
        livesDisplay.text = "3";
        meteorCounter = 0;
        bulletCounter = 0;
        gameOn = true;
        mouseDown = false;
        playerDeath.SetActive(false);
        transform.position = defaultPos;

        diamonds = 0;
        diamondsDisplay.text = "0";
        score = 0;
        scoreDisplay.text = "0";

        numberOfReplays++;
        if (numberOfReplays == 3)
        {
            numberOfReplays = 0;
            AdManager.ShowInterstitial();
        }

        // Bullets are offered every 0.2 s and meteors every 1 s until GameOver cancels these
        // loops. Both follow Time.timeScale, so pausing halts them.
        InvokeRepeating("SpawnBullet", 0.2f, 0.2f);
        InvokeRepeating("SpawnMeteor", 1f, 1f);
    }

    public void ResumeGame()
    {
        exitMenu.SetActive(false);

        // Resuming from an exit menu opened over the game-over screen must not restart play.
        if (!gameOverMenu.activeSelf)
        {
            gameOn = true;
        }

        Time.timeScale = 1;
    }

    private Vector2?[] oldTouchPositionsM = {
 null,
 null};

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (mainMenu.activeSelf)
            {
                GoHome();
            }
            else if (gameMenu.activeSelf && !exitMenu.activeSelf)
            {
                // A timeScale of 0 stops the spawn loops, and clearing gameOn stops movement,
                // until ResumeGame.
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

            // Every Escape press plays the click sound, whichever menu it acted on.
            PlayClickSound();
        }

        if (gameOn)
        {
            // The background scrolls 0.1 texture units per second.
            bgOffset += Time.deltaTime * 0.1f;
            bgMat.mainTextureOffset = new Vector2(bgOffset, 0);

            if (Input.GetMouseButtonDown(0))
            {
                oldTouchPositionsM[0] = null;
                    mouseDown = true;
            }
            else if (Input.GetMouseButton(0))
            {
                if (oldTouchPositionsM[0] == null )
                {
                    oldTouchPositionsM[0] = Input.mousePosition;
                    oldTouchPositionsM[1] = null;
                }

                var cam = Camera.main;
                // Pointer movement since the last frame becomes world units at 2 *
                // orthographicSize / pixelHeight per pixel. Size 5 on a 1000 px screen gives 0.01
                // per pixel, so a 100 px drag moves the ship 1 unit.
                transform.position -= transform.TransformDirection((Vector3)((oldTouchPositionsM[0] - (Vector2)Input.mousePosition) * cam.orthographicSize
                                                                  / cam.pixelHeight * 2));
                // Keeps the ship within the side bounds and between y -8.5 and -3.
                transform.position = new Vector2(Mathf.Clamp(transform.position.x, playerLeftClampX, playerRightClampX), Mathf.Clamp(transform.position.y, -8.5f, -3f));
                oldTouchPositionsM[0] = Input.mousePosition;
            }
            else if(Input.GetMouseButtonUp(0))
            {
                mouseDown = false;
                oldTouchPositionsM[0] = null;
            }
        }
	}

    private void SpawnBullet()
    {
        // Firing happens only while the pointer is held; Update sets and clears mouseDown.
        if (mouseDown)
        {
            // Bullets form a fixed pool reused in order, and the counter wraps to 0 after the last
            // entry.
            if (bulletCounter == bullets.Length)
                bulletCounter = 0;

            bullets[bulletCounter].position = transform.position;
            bullets[bulletCounter].gameObject.SetActive(true);
            bulletCounter++;

            effectsAsrc.PlayOneShot(shootingSound);
        }
    }

    int meteorCounter;
    private void SpawnMeteor()
    {
        if (meteorCounter == meteors.Length)
            meteorCounter = 0;

        // Spawn x is random across the ship's range widened by 1 unit on each side, at the height
        // of meteorParent.
        meteors[meteorCounter].transform.position = new Vector2(Random.Range(playerLeftClampX-1f, playerRightClampX+1f), meteorParent.position.y);
        meteors[meteorCounter].SetActive(true);
        meteorCounter++;
    }

    private void GameOver()
    {
        AdManager.CheckIfVideoAvailable();
        effectsAsrc.PlayOneShot(gameOverSound);
        gameOn = false;
        playerDeath.transform.position = transform.position;
        playerDeath.SetActive(true);

        // All pooled meteors, bullets and explosions are switched off and the diamond flag freed
        // before spawning is cancelled.
        for (int i = 0; i < meteors.Length; i++)
            meteors[i].SetActive(false);
        MeteorScript.hasDiamondActive = false;

        for (int i = 0; i < bullets.Length; i++)
            bullets[i].gameObject.SetActive(false);

        for (int i = 0; i < meteorExplosionParticles.Length; i++)
            meteorExplosionParticles[i].SetActive(false);

        CancelInvoke("SpawnBullet");
        CancelInvoke("SpawnMeteor");

        // The first death takes the else branch. usedSecondChance is set before the next GameOver
        // call, so that call pays out and shows the game-over menu; a revived run also has it set.
        if (usedSecondChance)
        {
            CoinAndLevelManager.totalCoins += score;
            CoinAndLevelManager.totalGems += diamonds;

            gameOverCoindDispay.text = score.ToString();
            gameOverDiamondDispay.text = diamonds.ToString();

            mainMenu.SetActive(false);
            gameMenu.SetActive(false);
            exitMenu.SetActive(false);
            gameOverMenu.SetActive(true);

            StartCoroutine(WindDelaySound());
            
            // Finishing a run raises the shared happiness level by 0.1, kept within 0 to 1, before
            // coins and gems are saved.
            S_HappinesManager.currentHappinesLevel += 0.1f;
            S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
            S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);
            CoinAndLevelManager.SaveCoinsAndGems();
        }
        else
        {
            StartCoroutine(ActivateSecondChance());
        }
    }

    bool clickedContinue;
    /// <summary>
    /// With a rewarded video available, the offer lasts 3 s and its fill drains from 1 to 0,
    /// reading 0.5 with 1.5 s left. If Continue sets clickedContinue, the loop ends and the outcome
    /// is left to FinishWatching.
    /// </summary>
    IEnumerator ActivateSecondChance()
    {
        if (AdManager.isVideoAvailable)
        {
            secondChanceMenu.SetActive(true);
            clickedContinue = false;
            float timer = 3f;
            secondChanceFill.fillAmount = 1f;

            while (timer > 0 && !clickedContinue)
            {
                timer -= Time.deltaTime;
                secondChanceFill.fillAmount = timer * (1f / 3f);
                yield return null;
            }

            if (!clickedContinue)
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

    public void Continue()
    {
        clickedContinue = true;
        secondChanceMenu.SetActive(false);
        AdManager.ShowRewardVideo();

        // FinishWatching checks the video result 1 s later in scaled time.
        Invoke("FinishWatching", 1f);
    }

    void FinishWatching()
    {
        // A finished video resumes play from the current position with 3 lives and restarted spawn
        // loops, and the next death ends the run.
        if (AdManager.didFinishWatchingVideo)
        {
            clickedContinue = true;
            usedSecondChance = true;
            StopCoroutine(ActivateSecondChance());
            exitMenu.SetActive(false);
            playerDeath.SetActive(false);
            lives = 3;
            livesDisplay.text = "3";
            gameOn = true;

            InvokeRepeating("SpawnBullet", 0.2f, 0.2f);
            InvokeRepeating("SpawnMeteor", 1f, 1f);

            AdManager.FlurryStackedEvent("WatchedVideo","SpaceShooter");
        }
        else
        {
            // Otherwise the run ends normally and a notice is shown.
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

    public void AddOneScore()
    {
        score++;
        scoreDisplay.text = score.ToString();
    }

    public void AddOneDiamond()
    {
        diamonds++;
        diamondsDisplay.text = diamonds.ToString();

        effectsAsrc.PlayOneShot(diamondWon);
    }


    /// <summary>
    /// Reaching 0 lives calls GameOver, which on the first death opens the second-chance offer.
    /// </summary>
    public void RemoveOneLife()
    {
        lives--;
        livesDisplay.text = lives.ToString();

        effectsAsrc.PlayOneShot(lifeLost);

        if (lives <= 0)
        {
            GameOver();
        }
    }

    /// <summary>
    /// Restarts through StartGame, so a replay also counts toward the interstitial cycle, then logs
    /// an analytics event with the current mini-game name.
    /// </summary>
    public void Replay()
    {
        StartGame();
        AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);
    }
}
