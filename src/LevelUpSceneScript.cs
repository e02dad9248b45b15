/*
 * Plays the level-up map. On wake the camera starts high above the character and slides down to
 * it. It then either moves the character along a curve to the next level spot and unloads the
 * scene, or, when bruteforceOpen is set, lets the player drag the map up and down. Update gives
 * the character move priority, then the camera slide, then dragging. Static references to the
 * canvas, camera and settings canvas let ShowSpecificLevelBonuses hide them while a level popup
 * shows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelUpSceneScript : MonoBehaviour {

    public RectTransform cloudHolder;
    public static GameObject s_canvas, s_camera, s_settings;
    public RectTransform[] levelUpPositions;
    public RectTransform character;
    public RectTransform canvas;
    public RectTransform cameraPos;
    bool moveCamera;
    int index;
    public RectTransform[] cloudParents;
    public static bool bruteforceOpen;
    public GameObject closeButton;
    public RectTransform scrollParent;
    public GameObject settingsCanvas;

    public RectTransform bottomMenu;

    private Vector2?[] oldTouchPositionsM = {
		null, null
    };

    public RectTransform target;
    public static bool scrollCamera;

    float time;
    bool moveChar;
    Vector3 currentPos;
    Vector3 targetPos;
    Vector3 betweenPos;
    Vector3 startPos;

    private void OnEnable () {
        scrollCamera = false;
    }

    private void Awake()
    {
        s_settings = settingsCanvas;
        // The close button and bottom menu offsets are set for three aspect bands; other aspects
        // keep their layout positions.
        if(Camera.main.aspect>0.73f && Camera.main.aspect < 0.77f)
        {
            closeButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(350, 500, 500);
            bottomMenu.anchoredPosition = new Vector3(0, -900, 0);
        }
        else if(Camera.main.aspect>0.55f && Camera.main.aspect < 0.575f)
        {
            closeButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(300, 550, 500);
            bottomMenu.anchoredPosition = new Vector3(0, -970, 0);
        }
        else if(Camera.main.aspect>0.61f && Camera.main.aspect<0.635f)
        {
            closeButton.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(300, 550, 500);
            bottomMenu.anchoredPosition = new Vector3(0, -940, 0);
        }

        s_canvas = canvas.gameObject;
        s_camera = cameraPos.gameObject;
        // Normally the character starts on the previous level's spot so it can move to the current
        // one; with bruteforceOpen it starts on the current level.
        if (!bruteforceOpen)
        {
            index = CoinAndLevelManager.currentLevel.level - 1;
            closeButton.SetActive(false);
        }
        else
        {
            index = CoinAndLevelManager.currentLevel.level;
            closeButton.SetActive(true);
        }
        // In either branch, the close button stays hidden until the camera finishes its slide.
        closeButton.SetActive(false);

        character.SetParent(levelUpPositions[index]);

        character.anchoredPosition = Vector3.zero;
        character.rotation = levelUpPositions[index].rotation;

        // Spots 1 through the current level show as unlocked: white, with their Lock child hidden.
        for (int i = 1; i <= CoinAndLevelManager.currentLevel.level; i++)
        {
            levelUpPositions[i].GetComponent<Image>().color = Color.white;
            levelUpPositions[i].Find("Lock").gameObject.SetActive(false);
        }

        cameraPos.SetParent(canvas);
        // The camera starts 4000 units up the map and slides down in Update.
        cameraPos.anchoredPosition = new Vector2(0, 4000);
        cameraPos.anchoredPosition3D = new Vector3(cameraPos.anchoredPosition.x, cameraPos.anchoredPosition.y, -50);
        cameraPos.eulerAngles = Vector3.zero;

        // Parenting to the character and then back to the canvas keeps the world position, so
        // target lands on the character's spot in canvas space for the camera to aim at.
        target.SetParent(character);
        target.anchoredPosition = Vector2.zero;
        target.SetParent(canvas);

        moveCamera = true;
        moveChar = false;
        settingsCanvas.SetActive(false);
    }

    public void NextLevel()
    {
        // The curve starts at the character's position relative to the new spot, ends at that
        // spot's origin, and bends through a point 100 units above it.
        character.SetParent(levelUpPositions[index + 1]);
        currentPos = character.anchoredPosition;
        targetPos = Vector3.zero;

        betweenPos = new Vector3(0, targetPos.y + 100, targetPos.z);

        moveChar = true;
        time = 0;
    }

    void Update()
    {
        if (moveChar)
        {
            // Time grows by 0.5 per second, so the move takes 2 seconds; GetPoint clamps t at 1,
            // which lands exactly on the target and ends the move.
            time += Time.deltaTime*0.5f;
            character.anchoredPosition = GetPoint(currentPos, betweenPos, targetPos, time);
            if(Mathf.Abs(character.anchoredPosition.x - targetPos.x)<0.1f)
            {
                if (Mathf.Abs(character.anchoredPosition.y - targetPos.y) < 0.1)
                {
                    moveChar = false;
                    character.anchoredPosition = Vector3.zero;
                    character.rotation = levelUpPositions[index + 1].rotation;
                    Invoke("UnloadThisScene", 1);
                }
            }
        }
        else if (moveCamera)
        {
            Vector2 temp = Vector2.MoveTowards(cameraPos.anchoredPosition, target.anchoredPosition, 3500 * Time.deltaTime);
            cameraPos.anchoredPosition3D = new Vector3(cameraPos.anchoredPosition.x, temp.y, cameraPos.anchoredPosition3D.z);

            // The slide stops within 5 units of the target, or once the camera is at height 65 or
            // below.
            if (Mathf.Abs(cameraPos.anchoredPosition.y - target.anchoredPosition.y) < 5 || cameraPos.anchoredPosition.y<=65)
            {
                moveCamera = false;
                Vector3 pos = cameraPos.position;
                cameraPos.SetParent(canvas);
                cameraPos.position = pos;
                cameraPos.anchoredPosition3D = new Vector3(cameraPos.anchoredPosition.x, cameraPos.anchoredPosition.y, -50);
                closeButton.SetActive(true);
                settingsCanvas.SetActive(true);

                if (!bruteforceOpen)
                    NextLevel();
                else
                    scrollCamera = true;
            }
        }

        else if(scrollCamera && !SettingsMenuScript.isMenuUp && !SettingsMenuScript.moveMenu)
        {
            // On press, the last position is cleared. The first held frame records the pointer, so
            // the first delta is zero. Later frames move the camera opposite to the pointer.
            if (Input.GetMouseButtonDown(0))
            {
                oldTouchPositionsM[0] = null;
            }
            else if (Input.GetMouseButton(0))
            {
                if (oldTouchPositionsM[0] == null)
                {
                    oldTouchPositionsM[0] = Input.mousePosition;
                    oldTouchPositionsM[1] = null;
                }
                // Surface moving
                cameraPos.anchoredPosition3D = cameraPos.anchoredPosition3D + transform.TransformDirection((Vector2)oldTouchPositionsM[0] - (Vector2)Input.mousePosition);
                // Holds the camera at x 0 and z -50, with y kept between -80 and 2190.
                cameraPos.anchoredPosition3D = new Vector3(0, Mathf.Clamp(cameraPos.anchoredPosition3D.y, -80, 2190), -50);
                oldTouchPositionsM[0] = Input.mousePosition;

            }
            // Touch ended
            else if (Input.GetMouseButtonUp(0))
            {
                oldTouchPositionsM[0] = null;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // While the settings menu is moving, Escape only plays a click; when the menu is up,
            // Escape closes it.
            if (SettingsMenuScript.moveMenu)
            {
                Debug.Log("1");
                AudioManager.Instance.PlayClickSound();
                return;
            }
            if (SettingsMenuScript.isMenuUp)
            {
                Debug.Log("2");
                AudioManager.Instance.PlayClickSound();
                settingsCanvas.GetComponent<SettingsMenuScript>().CloseSettingsMenu();
            }
        }
    }

    /// <summary>
    /// Quadratic Bézier from p0 to p2, bent toward p1, with t clamped to 0..1. Example: p0
    /// (0,-200), p1 (0,100), p2 (0,0) at t 0.5 gives 0.25·-200 + 0.5·100 + 0 = 0.
    /// </summary>
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        t = Mathf.Clamp01(t);
        float oneMinusT = 1f - t;
        return
        oneMinusT * oneMinusT * p0 +
        2f * oneMinusT * t * p1 +
        t * t * p2;
    }

    /// <summary>
    /// Hides the settings, map canvas and camera before opening the popup for level id.
    /// </summary>
    public void ShowSpecificLevelBonuses(int id)
    {
        s_settings.SetActive(false);
        canvas.gameObject.SetActive(false);
        s_camera.SetActive(false);
        LevelManagerScript._StaticLVLPOPUP(id);
        AudioManager.Instance.PlayClickSound();
    }

    public void CloseThisScene()
    {
        AudioManager.Instance.PlayClickSound();
        LevelManagerScript.CloseLevelUP();
        bruteforceOpen = false;
    }

    /// <summary>
    /// Runs one second after the character arrives: unloads scene build index 6, clears
    /// bruteforceOpen and opens the popup with id 0.
    /// </summary>
    void UnloadThisScene()
    {
        SceneManager.UnloadSceneAsync(6);
        bruteforceOpen = false;
        LevelManagerScript._StaticLVLPOPUP(0);
    }
}
