/*
 * Runs the mini-game picker scene. On load it resets the time scale and starts the rope animators
 * one at a time, half a second apart, and only after that makes the game buttons clickable. A pick
 * through LoadScene(int) stores the game's name in a static field, plays that button's press
 * animation, locks every button and advances a static pick counter that can show an interstitial
 * ad. It then loads the chosen scene one second later. The Load*Game methods jump straight to a
 * fixed scene index, with no delay, no counter and no analytics event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MiniGameSceneScript : MonoBehaviour {

    public Animator[] ropeAnimators;
    public static int miniGamesLoads;
    static bool appAlreadyStarted;
    /// <summary>
    /// LoadScene indexes this array by position: element 0 for scene 11, element 1 for scene 4, and
    /// so on up to element 11 for scene 17, so the order here must match and at least twelve
    /// entries are needed.
    /// </summary>
    public Animator[] buttons;

    int _sceneId;
    /// <summary>
    /// StickHeroScript.Replay reads this for its analytics event, so it holds whichever game was
    /// picked last, even after the scene changes.
    /// </summary>
    public static string miniGameName;

    /// <summary>
    /// Counts taps on LoadCubeJump. Awake sets it back to zero each time this scene loads.
    /// </summary>
    int tapCount;

    void Awake()
    {
        if (!Application.isEditor)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
        Time.timeScale = 1;

        for (int i = 0; i < ropeAnimators.Length; i++)
        {
            ropeAnimators[i].enabled = false;
        }

        // appAlreadyStarted is static, so miniGamesLoads is set to -1 only on the first load of
        // this scene and keeps counting picks across later visits.
        if (!appAlreadyStarted)
        {
            miniGamesLoads = -1;
        }
        appAlreadyStarted = true;

        tapCount = 0;
    }

    /// <summary>
    /// Runs as a coroutine. It also waits after the last animator, so with three rope animators the
    /// buttons unlock after 1.5 seconds, and with none they unlock at once.
    /// </summary>
    IEnumerator Start()
    {
        for (int i = 0; i < ropeAnimators.Length; i++)
        {
            ropeAnimators[i].enabled = true;
            yield return new WaitForSeconds(0.5f);
        }

        for(int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<Button>().interactable = true;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AudioManager.Instance.PlayClickSound();
            LoadMainScene();
        }
    }

    public void LoadScene(int sceneID)
    {
        // Stored so that the parameterless LoadScene, invoked one second later, knows which scene
        // to open.
        _sceneId = sceneID;

        // An ID not in this list plays no button animation and leaves miniGameName at its previous
        // value, but the delayed load still opens that scene.
        if (sceneID == 11)
        {
            miniGameName = "DropTheBall";
            buttons[0].Play("Pressed");
        }
        else if (sceneID == 4)
        {
            miniGameName = "Pong";
            buttons[1].Play("Pressed");
        }
        else if (sceneID == 5)
        {
            miniGameName = "SpaceDefender";
            buttons[2].Play("Pressed");
        }
        else if (sceneID == 7)
        {
            miniGameName = "SnakeVBlock";
            buttons[3].Play("Pressed");
        }
        else if (sceneID == 8)
        {
            miniGameName = "Football";
            buttons[4].Play("Pressed");
        }
        else if(sceneID == 9)
        {
            miniGameName = "Stack";
            buttons[5].Play("Pressed");
        }
        else if (sceneID == 10)
        {
            miniGameName = "FoodSort";
            buttons[6].Play("Pressed");
        }
        else if (sceneID == 12)
        {
            miniGameName = "StickHero";
            buttons[7].Play("Pressed");
        }
        else if (sceneID == 13)
        {
            miniGameName = "ChillySki";
            buttons[8].Play("Pressed");
        }
        else if (sceneID == 15)
        {
            miniGameName = "BallJump";
            buttons[9].Play("Pressed");
        }
        else if (sceneID == 16)
        {
            miniGameName = "BallShoot";
            buttons[10].Play("Pressed");
        }
        else if (sceneID == 17)
        {
            miniGameName = "CubeEscape";
            buttons[11].Play("Pressed");
        }

        // Locking every button stops a second pick from queuing another delayed load during the
        // one-second wait.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<Button>().interactable = false;
        }

        AudioManager.Instance.PlayClickSound();

        miniGamesLoads++;
        // Starting from -1, the interstitial shows on the 4th pick, then on every 3rd after it.
        if (miniGamesLoads == 3)
        {
            miniGamesLoads = 0;
            AdManager.ShowInterstitial();
        }

        // The one-second delay leaves time for the Pressed animation and the click sound before
        // the scene changes.
        Invoke("LoadScene", 1);
        AdManager.FlurryStackedEvent("MiniGameStarted", miniGameName);
    }

    void LoadScene()
    {
        SceneManager.LoadScene(_sceneId);
    }

    public void LoadMainScene()
    {
        AudioManager.Instance.PlayClickSound();
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// These direct loaders switch scenes at once. They skip the button lock, the interstitial
    /// counter and the MiniGameStarted event.
    /// </summary>
    public void LoadEatingMiniGame()
    {
        SceneManager.LoadScene(3);
        AudioManager.Instance.PlayClickSound();
    }

    public void LoadPongGame()
    {
        SceneManager.LoadScene(4);
        AudioManager.Instance.PlayClickSound();
    }

    public void LoadSpaceShooterGame()
    {
        SceneManager.LoadScene(5);
        AudioManager.Instance.PlayClickSound();
    }

    public void LoadSnakeVsBlockGame()
    {
        SceneManager.LoadScene(7);
        AudioManager.Instance.PlayClickSound();
    }

    public void LoadFootballGame()
    {
        SceneManager.LoadScene(8);
        AudioManager.Instance.PlayClickSound();
    }

    public void LoadStackGame()
    {
        SceneManager.LoadScene(9);
        AudioManager.Instance.PlayClickSound();
    }

    public void LoadFoodSort()
    {
        SceneManager.LoadScene(10);
        AudioManager.Instance.PlayClickSound();
    }

    public void DropTheBall()
    {
        SceneManager.LoadScene(11);
        AudioManager.Instance.PlayClickSound();
    }

    public void LoadStickHero()
    {
        SceneManager.LoadScene(12);
        AudioManager.Instance.PlayClickSound();
    }

    public void LoadChillySki()
    {
        SceneManager.LoadScene(13);
        AudioManager.Instance.PlayClickSound();
    }

    /// <summary>
    /// Scene 18 opens on the 20th tap within one visit to this scene, because Awake resets the
    /// count.
    /// </summary>
    public void LoadCubeJump()
    {
        tapCount++;
        if(tapCount >= 20)
        {
            SceneManager.LoadScene(18);
        }
    }
}
