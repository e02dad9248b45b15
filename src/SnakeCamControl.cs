/*
 * Drives the snake-and-blocks mini-game from the camera object: every frame the camera follows the
 * snake head, and waves of numbered blocks and collectible items are placed above it from fixed
 * object pools. Start sizes five columns to the screen width and shows the main menu. StartGame
 * resets the score, restarts the SnakeControl on the head and places the first wave. GameOver runs
 * in two passes: the first offers a timed rewarded-video second chance, and the next adds score as
 * coins and diamonds as gems and saves them. Instance, gameOn, score and diamonds are static, so
 * they can be reached without a reference to this object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class SnakeCamControl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static SnakeCamControl Instance;
    public AudioSource effectsAsrc;
    public AudioSource musicAsrc;
    public AudioClip clickSound;
    public AudioClip menuInSound;
    public AudioClip gameOverSound;
    public AudioClip diamondWonSound;
    public AudioClip ballCollectedSound;
    public AudioClip obstacleHitSound;
    public AudioClip pointWon;

    public Sprite collectableSprite;
    public Sprite diamondSprite;
    public Transform snakeHead;
    public Gradient blockColors;
    public Text lifesDisplay;
    /// <summary>
    /// Static copy of lifesDisplay, assigned in Start and in StartGame.
    /// </summary>
    public static Text s_lifesDisplay;
    /// <summary>
    /// Centers of the five columns, filled in Start; index i is the column for child i of a block
    /// group and for eatable i, so a group has at most five children and eatables needs at least
    /// five entries.
    /// </summary>
    float[] blockXPositions;
    /// <summary>
    /// Heights above the camera where items can appear; one is picked at random for each item.
    /// </summary>
    float[] eatableYoffsets = { 5, 7.5f, 10f, 12.5f };
    /// <summary>
    /// Uniform scale that makes blockSprite exactly one column wide.
    /// </summary>
    float blockScale;
    public Sprite blockSprite;
    public Transform[] blocksGroups;
    public Transform[] eatables;
    public GameObject mainMenu, gameMenu, exitMenu;
    public static int score;
    public Text scoreDisplay;
    public static int diamonds;
    public Text diamondsDisplay;
    bool alrdyStarted;
    public static bool gameOn;
    [Header("GameOver")]
    public GameObject gameOverMenu;
    public Text gameOverCoindDispay;
    public Text gameOverDiamondDispay;
    [Header("SecondChance")]
    public GameObject secondChanceMenu;
    public Image secondChanceFill;
    bool usedSecondChance;

    int numberOfReplays;
    bool clickedContinue;

    void Awake()
    {
        Instance = this;
        // A stored 0 means on, and GetInt returns 0 for a missing key, so sound defaults to on.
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
    }
    private IEnumerator WindDelaySound()
    {
        yield return new WaitForSeconds(0.2f);
        effectsAsrc.PlayOneShot(menuInSound);
    }
    public void PlayClickSound()
    {
        effectsAsrc.PlayOneShot(clickSound);
    }
    public void PlayLivesCollected()
    {
        effectsAsrc.PlayOneShot(ballCollectedSound);
    }
    public void PlayObstacleHit()
    {
        effectsAsrc.PlayOneShot(obstacleHitSound);
    }
    public void ObstaclePassed()
    {
        effectsAsrc.PlayOneShot(pointWon);
    }
    void Start()
    {
        // columnWidth is one fifth of the visible world width, so five blocks fill a row. For
        // example, a 10-unit-wide view gives 2-unit columns at -4, -2, 0, 2, 4.
        float columnWidth = Mathf.Abs(Camera.main.ScreenToWorldPoint(new Vector3(0f, Screen.height / 2f, 0f)).x - Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2f, 0f)).x) / 5f;
        // The sprite's world width is rect.width / pixelsPerUnit, so this ratio times columnWidth
        // fits it to one column; for example, a 100-pixel sprite at 100 pixels per unit is 1 unit
        // wide, so a 2-unit column needs a scale of 2.
        blockScale = blockSprite.pixelsPerUnit / blockSprite.rect.width * columnWidth;
        blockXPositions = new float[] { -columnWidth * 2f, -columnWidth, 0f, columnWidth, columnWidth * 2f };

        // Every pooled group and item stays hidden until a game starts.
        for (int i = 0; i < blocksGroups.Length; i++)
        {
            blocksGroups[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < eatables.Length; i++)
        {
            eatables[i].gameObject.SetActive(false);
        }
        score = 0;
        scoreDisplay.text = "0";
        diamonds = 0;
        diamondsDisplay.text = "0";
        blockCtrl = 0;
        called = false;
        s_lifesDisplay = lifesDisplay;
        mainMenu.SetActive(true);
        gameMenu.SetActive(false);
        gameOverMenu.SetActive(false);
        gameOn = false;
        // Starting at -1 makes the first StartGame bring this to 0, so the interstitial shows on
        // the 4th game and then on every 3rd game after it.
        numberOfReplays = -1;
    }

    public void StartGame()
    {
        for (int i = 0; i < blocksGroups.Length; i++)
        {
            blocksGroups[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < eatables.Length; i++)
        {
            eatables[i].gameObject.SetActive(false);
        }
        score = 0;
        scoreDisplay.text = "0";
        diamonds = 0;
        diamondsDisplay.text = "0";
        blockCtrl = 0;
        called = false;
        s_lifesDisplay = lifesDisplay;
        mainMenu.SetActive(false);
        gameMenu.SetActive(true);
        secondChanceMenu.gameObject.SetActive(false);
        gameOverMenu.SetActive(false);
        gameOn = true;

        clickedContinue = false;
        usedSecondChance = false;
        snakeHead.gameObject.SetActive(true);
        // The head's own StartGame runs on every new game.
        snakeHead.GetComponent<SnakeControl>().StartGame();

        numberOfReplays++;
        if (numberOfReplays == 3)
        {
            numberOfReplays = 0;
            AdManager.ShowInterstitial();
        }

        PositionBlockGroup();
    }

    /// <summary>
    /// Index of the next pooled block group; it wraps to 0 after the last group.
    /// </summary>
    int blockCtrl;
    /// <summary>
    /// PositionBlockGroup places a wave only while this is false; SetCalledToFalse sets it false 1
    /// second after each wave.
    /// </summary>
    bool called;
    public void PositionBlockGroup()
    {
        if (!called)
        {
            blocksGroups[blockCtrl].gameObject.SetActive(true);
            // The camera sits 1.5 units above the head, so a new row appears 16.5 units above the
            // head, centered on x = 0.
            blocksGroups[blockCtrl].position = new Vector3(0, transform.position.y + 15, 0);
            for (int i = 0; i < blocksGroups[blockCtrl].childCount; i++)
            {
                Transform block = blocksGroups[blockCtrl].GetChild(i);
                block.gameObject.SetActive(true);
                // Child i goes into column i, scaled to the column width, with its collider
                // enabled again and a random color taken from the gradient.
                block.localPosition = new Vector3(blockXPositions[i], 0f, 0f);
                block.localScale = new Vector3(blockScale, blockScale, 1f);
                block.GetComponent<SpriteRenderer>().sprite = blockSprite;
                block.GetComponent<SpriteRenderer>().color = blockColors.Evaluate(Random.Range(0f, 1f));
                block.GetComponent<BoxCollider2D>().enabled = true;
                // Integer Random.Range excludes its upper bound, so values run from 1 to 19; the
                // same text goes on the child label and on the block's name.
                var blockValue = Random.Range(1, 20).ToString();
                block.GetChild(0).GetComponent<TextMesh>().text = blockValue;
                block.name = blockValue;

            }
            blockCtrl++;
            if (blockCtrl == blocksGroups.Length)
                blockCtrl = 0;
            // Invoke uses scaled time, so this reset waits while the game is paused.
            Invoke("SetCalledToFalse", 1f);

            // Every wave of blocks also places a new set of items.
            GenerateEatables();
        }

    }

    /// <summary>
    /// Places 2 to 5 items, one per column, each at a random offset. Each item's name is set to a
    /// value from 1 to 4, or to "Diamond" for a diamond.
    /// </summary>
    public void GenerateEatables()
    {
        // Integer Random.Range excludes its upper bound, giving 2 to 5 items, each placed in the
        // column that matches its index.
        int totalNr = Random.Range(2, 6);
        for (int i = 0; i < totalNr; i++)
        {
            eatables[i].transform.position = new Vector2(blockXPositions[i], transform.position.y + eatableYoffsets[Random.Range(0, eatableYoffsets.Length)]);
            // Each item has a 5% chance to be a diamond; otherwise it becomes a regular item.
            if (Random.Range(0, 100) < 5)
            {
                eatables[i].GetComponent<SpriteRenderer>().sprite = diamondSprite;
                eatables[i].name = "Diamond";
            }
            else
            {
                eatables[i].GetComponent<SpriteRenderer>().sprite = collectableSprite;
                eatables[i].name = Random.Range(1, 5).ToString();
            }
            eatables[i].gameObject.SetActive(true);
        }
        // A further 20% roll then turns the first item into a diamond, whatever its own roll gave.
        if (Random.Range(0, 100) < 20)
        {
            eatables[0].GetComponent<SpriteRenderer>().sprite = diamondSprite;
            eatables[0].name = "Diamond";
        }
    }

    public void GameOver()
    {
        // Requests the availability check before ActivateSecondChance reads isVideoAvailable.
        AdManager.CheckIfVideoAvailable();
        effectsAsrc.PlayOneShot(gameOverSound);
        // The first call in a round opens the second-chance offer; once usedSecondChance is true,
        // the call pays out instead.
        if (!usedSecondChance)
            StartCoroutine(ActivateSecondChance());
        else
        {
            mainMenu.SetActive(false);
            gameMenu.SetActive(false);
            gameOverMenu.SetActive(true);
            gameOverCoindDispay.text = score.ToString();
            gameOverDiamondDispay.text = diamonds.ToString();
            // Score and diamonds are added to the saved totals one for one.
            CoinAndLevelManager.totalCoins += score;
            CoinAndLevelManager.totalGems += diamonds;
            StartCoroutine(WindDelaySound());
            gameOn = false;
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
            clickedContinue = false;
            float timer = 3f;
            secondChanceFill.fillAmount = 1f;
            // Play stops while the offer is on screen.
            gameOn = false;
            // Counts down 3 seconds while the fill drops from 1 to 0, ending early once Continue
            // sets clickedContinue.
            while (timer > 0f && !clickedContinue)
            {
                timer -= Time.deltaTime;
                secondChanceFill.fillAmount = timer * 1 / 3f;
                yield return null;
            }
            // On timeout without a Continue press, the chance is marked as used and GameOver runs
            // again for the payout.
            if (!clickedContinue)
            {
                usedSecondChance = true;
                GameOver();
            }
        }
        else
        {
            // With no video to offer, GameOver pays out at once.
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
        if (AdManager.didFinishWatchingVideo)
        {
            // On success the field is cleared and the head restarted, and called is forced to
            // false so PositionBlockGroup places a fresh wave at once.
            for (int i = 0; i < blocksGroups.Length; i++)
            {
                blocksGroups[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < eatables.Length; i++)
            {
                eatables[i].gameObject.SetActive(false);
            }
            clickedContinue = true;
            usedSecondChance = true;
            StopCoroutine(ActivateSecondChance());
            secondChanceMenu.SetActive(false);
            snakeHead.GetComponent<SnakeControl>().StartGame();
            called = false;
            PositionBlockGroup();
            gameOn = true;
            AdManager.FlurryStackedEvent("WatchedVideo", "SnakeVblock");
        }
        else
        {
            // usedSecondChance is set before GameOver so that it pays out rather than offering the
            // chance again.
            usedSecondChance = true;
            GameOver();
            PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
    }

    public void AddOneScore()
    {
        score++;
        scoreDisplay.text = score.ToString();
    }
    public void AddOneGem()
    {
        // Along with the count and its display, every gem also plays the diamond sound.
        diamonds++;
        diamondsDisplay.text = diamonds.ToString();
        effectsAsrc.PlayOneShot(diamondWonSound);
    }

    void SetCalledToFalse()
    {
        called = false;
    }


    void Update()
    {
        // Checks run in order: on the main menu Escape returns to the mini-game list, during play
        // it pauses and opens the exit menu, with the exit menu open it resumes, and on the
        // game-over screen it opens the exit menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (mainMenu.activeSelf)
                LoadScene((int)ScenesIndexes.MINIGAMES);
            else if (gameMenu.activeSelf && !exitMenu.activeSelf)
            {
                Time.timeScale = 0f;
                exitMenu.SetActive(true);
                gameOn = false;
            }
            else if (exitMenu.activeSelf)
            {
                ResumeGame();
            }
            else if(gameOverMenu.activeSelf){
                exitMenu.SetActive(true);
            }
            PlayClickSound();
        }
        // The camera follows the head vertically, staying 1.5 units above it and keeping its own x
        // and z.
        transform.position = new Vector3(transform.position.x, snakeHead.position.y + 1.5f, transform.position.z);
    }

    public void ResumeGame()
    {
        exitMenu.SetActive(false);
        // Escape set gameOn to false, so play resumes here only if the round has not ended.
        if (!gameOverMenu.activeSelf)
            gameOn = true;
        Time.timeScale = 1f;
    }

    public void LoadScene(int index)
    {
        // Only returning to the mini-game menu shows an interstitial.
        if (index == (int)ScenesIndexes.MINIGAMES)
        {
            AdManager.ShowInterstitial();
        }
        SceneManager.LoadScene(index);
    }

    public void Replay()
    {
        StartGame();
        AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);
    }
}
