/*
 * Runs the stacking minigame: menus, audio, block spawning, colours, camera rise, scoring and
 * rewards, all reachable by blocks through the static Instance set in Awake. StartGame clears the
 * previous stack and seeds the first block 0.5 s later. Each GenerateCube call instantiates a
 * block as a child of the previous one, starts it at one of four markers, and colours it through
 * RandomizeColor, which also advances the shared gradient position, slide speed and draw order.
 * Blocks call back into the sound methods, AddOneScore, GenerateCube and GameOver. GameOver turns
 * the score into coins plus a tenth as gems, and a finished reward video credits both a second
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StackMain : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so blocks can use it from their own Start onward.
    /// </summary>
    public static StackMain Instance;

    public AudioSource effectsAsrc;
    public AudioSource musicAsrc;

    public AudioClip clickSound;
    public AudioClip menuInSound;
    public AudioClip stackFallen;
    public AudioClip stackInPlace;
    public AudioClip rightInCenter;
    public AudioClip gameOverSound;

    public Material cubeMat;
    public GameObject cube;

    public Gradient cubeGradient;
    Color cubeColor;

    public Transform cubePositions;
    public Transform leftUp;
    public Transform leftDown;
    public Transform rightUp;
    public Transform rightDown;

    public GameObject cubeFalloffPrefab;

    public GameObject startMenu;
    public GameObject gameMenu;
    public GameObject exitMenu;

    Vector3 camStartPos;
    /// <summary>
    /// Static so that every CubeScript reads the current slide speed; reset to 5 each game and
    /// raised on each colouring up to a maximum of 15.
    /// </summary>
    public static float cubeSpeed;
    public static int score;
    public Text scoreDisplay;

    [Header("GameOver")]
    public GameObject gameOverMenu;
    public Text gameOverCoindDispay;
    public Text gameOverDiamondDispay;

    /// <summary>
    /// Starts at -1 so the first StartGame brings it to 0; an interstitial then shows on the fourth
    /// call and on every third call after that.
    /// </summary>
    int numberOfReplays;
    /// <summary>
    /// Seconds of camera rise since the last block spawned; Update stops the rise once it passes 1.
    /// </summary>
    float timer;

    public Transform cubesParent;
    public GameObject cubePrefab;
    /// <summary>
    /// Position on cubeGradient in [0, 1), nudged forward on each colouring and wrapped back to 0.
    /// </summary>
    float startColorValue;
    Color leftColor, topColor, rightColor;
    /// <summary>
    /// Counts RandomizeColor calls in the current game; it drives sorting orders and gates the
    /// camera rise.
    /// </summary>
    int cubeCtrl;
 
    public static Vector3 yOffset;
    /// <summary>
    /// The most recent block, which becomes the parent of the next one. Unity's == null is true
    /// once the object is destroyed, so after StartGame clears the stack the next block restarts on
    /// cubesParent.
    /// </summary>
    GameObject newCube;
    Transform prevCube;

    int diamonds;

    public GameObject watchVideoButton;
    public GameObject watchVideoText;
    private void Awake()
    {
        Instance = this;
        // PlayerPrefs.GetInt returns 0 for a missing key, so music and effects are on until a
        // setting stores a non-zero value.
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
    public void PlayStackInPlace()
    {
        effectsAsrc.PlayOneShot(stackInPlace);
    }
    public void StackFallen()
    {
        effectsAsrc.PlayOneShot(stackFallen);
    }
    public void StackInCenter()
    {
        effectsAsrc.PlayOneShot(rightInCenter);
    }

    void Start()
    {
        startColorValue = Random.Range(0f, 1f);
        cubeCtrl = 0;
        // Each RandomizeColor call increments cubeCtrl, so it is 2 after these two calls.
        RandomizeColor(cube);
        RandomizeColor(cubesParent.gameObject);
        startMenu.SetActive(true);
        gameMenu.SetActive(false);
        gameOverMenu.SetActive(false);
        exitMenu.SetActive(false);

        // Stored so StartGame can undo the rise that Update applies during a game.
        camStartPos = transform.position;

        score = 0;
        scoreDisplay.text = "0";

        numberOfReplays = -1;
    }
    public void StartGame()
    {
        cubeCtrl = 0;
        cubeSpeed = 5;
        startMenu.SetActive(false);
        gameMenu.SetActive(true);
        gameOverMenu.SetActive(false);
        exitMenu.SetActive(false);

        // The start markers are moved back under the root before the old stack is destroyed;
        // otherwise they would be destroyed along with the block they were parented to. Making
        // them the first sibling keeps them at index 0, so index 1 is the oldest block of the last
        // game.
        cubePositions.SetParent(cubesParent);
        cubePositions.SetAsFirstSibling();
        cubePositions.localPosition = Vector3.zero;
        
        Debug.Log(cubesParent.name);
        score = 0;
        scoreDisplay.text = "0";
        //DestroyStack
        try
        {
            Debug.Log(cubesParent.GetChild(0).name);
            // Blocks are nested, each under the previous one, so destroying the first removes the
            // whole stack. Deactivating it first hides it at once, because Destroy only takes
            // effect at the end of the frame. In the first game there is no child 1, so GetChild
            // throws and the catch logs it.
            cubesParent.GetChild(1).gameObject.SetActive(false);
            Destroy(cubesParent.GetChild(1).gameObject);
        }
        
        catch(System.Exception e)
        {
            Debug.Log(e);
        }
        
        transform.position = camStartPos;


        startColorValue = Random.Range(0f, 1f);
        numberOfReplays++;
        if (numberOfReplays == 3)
        {
            numberOfReplays = 0;
            AdManager.ShowInterstitial();
        }

        // By the time this fires 0.5 s later, the deferred Destroy has run and newCube reads as
        // null.
        Invoke("GenerateCubeDelayed", 0.5f);
    }
    void GenerateCubeDelayed()
    {
        RandomizeColor(cube);
        RandomizeColor(cubesParent.gameObject);
        GenerateCube();
    }
   
    // Update is called once per frame
    void Update()
    {
        // cubeCtrl reaches 7 on a game's fifth block, because the two recolours in
        // GenerateCubeDelayed count first. From then on, each new block lifts the view by about
        // one unit over one second.
        if (cubeCtrl > 6)
        {
            if (timer <= 1)
            {
                timer += Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, transform.position + Vector3.up, Time.deltaTime);
            }
        }
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Branch order matters: the in-game check excludes an open exit menu, so a second
            // Escape resumes rather than pausing again. Over the game-over screen the exit menu
            // opens without pausing time.
            if (startMenu.activeSelf)
            {
                GoHome();
            }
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
            // Plays on every Escape press, whichever branch ran.
            PlayClickSound();
        }
    }
    public void ResumeGame()
    {
        exitMenu.SetActive(false);
        Time.timeScale = 1;
    }


    /// <summary>
    /// Colours a block's left, top and right faces by writing per-vertex colours at fixed indices
    /// (0-3, 4/5/8/9, 16-19) as shades of the current gradient colour, and stores the shades for
    /// GenerateCube to pass on. It also has side effects every block relies on: cubeCtrl++ raises
    /// the sorting order so newer blocks draw later, and the slide speed ramps up.
    /// </summary>
    public void RandomizeColor(GameObject _cube)
    {
        Mesh cubeMesh;
        Vector3[] vertices;
        Color[] colors;
        //Left Side
        cubeMesh = _cube.GetComponent<MeshFilter>().mesh;
        vertices = cubeMesh.vertices;

        cubeCtrl++;

        _cube.GetComponent<MeshRenderer>().material = cubeMat;
        _cube.GetComponent<MeshRenderer>().sortingOrder = cubeCtrl + 1; 

        colors = new Color[vertices.Length];

        // The gradient position advances by a tenth of the frame time and wraps to 0 at 1.
        startColorValue += Time.deltaTime / 10;

        // Speed grows by five times the frame time per call and is kept within [5, 15]. At a 0.02
        // s frame that is +0.1 per block, so it takes about 100 blocks to reach 15.
        cubeSpeed += Time.deltaTime * 5;
        cubeSpeed = Mathf.Clamp(cubeSpeed, 5, 15);

        if (startColorValue >= 1)
        {
            startColorValue = 0;
        }

        cubeColor = cubeGradient.Evaluate(startColorValue);


        //Left color
        Color faceColor = cubeColor * 0.85f * (1 - cubeColor.grayscale);
        // Color * float scales alpha too, so alpha is reset to 1. Brighter colours get darker
        // factors: with a grayscale of 0.4, left uses 0.51, top 0.75 and right 0.6 of the gradient
        // colour.
        faceColor.a = 1;
        leftColor = faceColor;

        colors[0] = faceColor;
        colors[1] = faceColor;
        colors[2] = faceColor;
        colors[3] = faceColor;
        //top color
        faceColor = cubeColor *1.25f * (1 - cubeColor.grayscale);
        faceColor.a = 1;
        topColor = faceColor;

        colors[4] = faceColor;
        colors[5] = faceColor;
        colors[8] = faceColor;
        colors[9] = faceColor;
        //rightColor
        faceColor = cubeColor  * (1 - cubeColor.grayscale);
        faceColor.a = 1;
        rightColor = faceColor;

        colors[16] = faceColor;
        colors[17] = faceColor;
        colors[18] = faceColor;
        colors[19] = faceColor;

        cubeMesh.colors = colors;
    }
    public void GenerateCube()
    {
        // Restarts the one-second camera rise in Update for this block.
        timer = 0;
        if (newCube == null)
        {
            prevCube = cubesParent;
        }
        else
        {
            prevCube = newCube.transform;

        }
        newCube = Instantiate(cubePrefab);
        // Parenting to the previous block makes every local coordinate in CubeScript relative to
        // the block below, which its overlap and trim maths depend on. The markers move with it so
        // they sit one unit above that block.
        newCube.transform.SetParent(prevCube);
        cubePositions.SetParent(prevCube);
        cubePositions.localPosition = Vector3.up;

        newCube.transform.localScale = Vector3.one;

        // Matching the world rotation gives the block an identity local rotation.
        newCube.transform.rotation = prevCube.rotation;

        yOffset = new Vector3(0, cubeCtrl, 0);

        // The int overload of Random.Range excludes the upper bound, so the pick is one of the
        // markers 0 to 3.
        int _targetDir = Random.Range(0, 4);

        Transform _target = null;
        if (_targetDir == 0)
        {
            newCube.transform.localPosition = new Vector3(leftUp.transform.localPosition.x, 1, leftUp.transform.localPosition.z);
            _target = leftUp;
        }
        else if (_targetDir == 1)
        {
            newCube.transform.localPosition = new Vector3(leftDown.transform.localPosition.x, 1, leftDown.transform.localPosition.z);
            _target = leftDown;
        }
        else if (_targetDir == 2)
        {
            newCube.transform.localPosition = new Vector3(rightUp.transform.localPosition.x, 1, rightUp.transform.localPosition.z);
            _target = rightUp;
        }
        else if (_targetDir == 3)
        {
            newCube.transform.localPosition = new Vector3(rightDown.localPosition.x, 1, rightDown.transform.localPosition.z);
            _target = rightDown;
        }
        // Each marker needs two children, which are the endpoints the block slides between.
        newCube.GetComponent<CubeScript>().firstTarget = _target.GetChild(0);
        newCube.GetComponent<CubeScript>().secondTarget = _target.GetChild(1);

        RandomizeColor(newCube);

        // Copied after RandomizeColor so the block gets the colours just painted on it, which it
        // reuses for any falloff.
        newCube.GetComponent<CubeScript>().leftColor = leftColor;
        newCube.GetComponent<CubeScript>().topColor = topColor;
        newCube.GetComponent<CubeScript>().rightColor = rightColor;
    }

    public void GameOver()
    {
        AdManager.CheckIfVideoAvailable();
        startMenu.SetActive(false);
        gameMenu.SetActive(false);
        gameOverMenu.SetActive(true);
        exitMenu.SetActive(false);

        gameOverCoindDispay.text = score.ToString();

        // A tenth of the score, rounded down: a score of 37 gives 3 gems.
        diamonds = Mathf.FloorToInt(score * 0.1f);
        gameOverDiamondDispay.text = diamonds.ToString();

        CoinAndLevelManager.totalCoins += score;
        CoinAndLevelManager.totalGems += diamonds;

        effectsAsrc.PlayOneShot(gameOverSound);
        StartCoroutine(WindDelaySound());

        // The reward offer appears only when there is a non-zero score to double.
        if ((score > 0) && (AdManager.isVideoAvailable))
        {
            watchVideoButton.SetActive(true);
            watchVideoText.SetActive(true);
        }
        else
        {
            watchVideoButton.SetActive(false);
            watchVideoText.SetActive(false);
        }

        //Give 10% playfullnes bonus
        S_HappinesManager.currentHappinesLevel += 0.1f;
        S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
        S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);


        CoinAndLevelManager.SaveCoinsAndGems();
    }
    public void WatchVideo()
    {
        AdManager.ShowRewardVideo();
        // Cancelling first leaves at most one pending result check if the button is pressed again.
        CancelInvoke("DelayAddForWatchVideo");
        Invoke("DelayAddForWatchVideo", .5f);
    }

    void DelayAddForWatchVideo()
    {
        if (AdManager.didFinishWatchingVideo)
        {
            watchVideoButton.SetActive(false);
            watchVideoText.SetActive(false);

            // Totals are credited a second time before the shown values are doubled: a score of 20
            // with 2 gems adds another 20 and 2 here, then shows 40 and 4, which matches what was
            // credited overall.
            CoinAndLevelManager.totalCoins += score;
            CoinAndLevelManager.totalGems += diamonds;
            score *= 2;
            diamonds*=2;

            gameOverCoindDispay.text = score.ToString();
            gameOverDiamondDispay.text = diamonds.ToString();

            CoinAndLevelManager.SaveCoinsAndGems();
            AdManager.FlurryStackedEvent("WatchedVideo", "Stack");
        }
        else
        {
            watchVideoButton.SetActive(false);
            watchVideoText.SetActive(false);

            PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
    }

    public void AddOneScore()
    {
        score++;
        scoreDisplay.text = score.ToString();
    }

    public void GoHome()
    {
        AdManager.ShowInterstitial();
        UnityEngine.SceneManagement.SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
    }
    public void Replay()
    {
        // Replay goes through StartGame, so it also counts toward the interstitial cadence.
        StartGame();
        AdManager.FlurryStackedEvent("MiniGameReplay",MiniGameSceneScript.miniGameName);
    }
}
