/*
 * Runs the slide-up bottom menu that holds the pet and settings panels, and stores the pet name,
 * sound, notification and language choices in PlayerPrefs. Start restores each toggle from its
 * saved key and records where the menu rests. ShowSettingsMenu and CloseSettingsMenu only set the
 * static moveMenu flag. Update then slides the menu at 1000 units per second toward the raised or
 * resting position and, on arrival, flips isMenuUp and shows or hides the close controls. Closing
 * removes one layer at a time: first the rename panel, then the language menu, then the menu
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SettingsMenuScript : MonoBehaviour
{
    public RectTransform bottomMenu;
    public GameObject changePetNamePanel;
    public GameObject closeBg;
    public GameObject closeButton;
    public Text petNameDisplay;
    public InputField inputFieldText;
    public Text levelDisplay;

    /// <summary>
    /// These flags are static, so every instance shares them and each Start resets them; moveMenu
    /// being true means a slide is in progress.
    /// </summary>
    public static bool isMenuUp;
    public static bool moveMenu;
    Vector2 bottomMenuUpPos;
    Vector2 bottomMenuStartPos;
    public Image petIcon;
    public Image settingsIcon;
    public GameObject petPanel;
    public GameObject settingsPanel;

    public GameObject sceneCloseButton;

    [Header("SettingsMenu")]
    public GameObject musicToggle;
    public GameObject effectsToggle;
    public GameObject notificationToggle;

    [Header("Translation")]
    public GameObject languageMenu;


    void Start()
    {
        // Falls back to a built-in default name when no name has been saved.
        if (PlayerPrefs.HasKey("PetName")) petNameDisplay.text = PlayerPrefs.GetString("PetName");
        else petNameDisplay.text = "Jerry";
        levelDisplay.text = CoinAndLevelManager.currentLevel.level.ToString();
        bottomMenuStartPos = bottomMenu.anchoredPosition;
        bottomMenuUpPos = new Vector2(0, -250);
        moveMenu = false;
        isMenuUp = false;
        closeBg.SetActive(false);
        closeButton.SetActive(false);

        // musicOn and effectsOn store 0 for on and 1 for off, so a missing key, which reads as 0,
        // shows the toggle as on.
        if (PlayerPrefs.GetInt("musicOn") == 0) musicToggle.SetActive(true);
        else musicToggle.SetActive(false);

        if (PlayerPrefs.GetInt("effectsOn") == 0) effectsToggle.SetActive(true);
        else effectsToggle.SetActive(false);

        // Notifications count as on only when the stored string is exactly "true", so a missing
        // key shows them as off.
        if (PlayerPrefs.GetString("FloatNotif") == "true") notificationToggle.SetActive(true);
        else notificationToggle.SetActive(false);

        languageMenu.SetActive(false);

        PlayerPrefs.Save();
    }

    void Update()
    {
        if (moveMenu)
        {
            // The direction follows isMenuUp: a raised menu slides back down and a lowered one
            // slides up.
            if (isMenuUp)
            {
                bottomMenu.anchoredPosition = Vector2.MoveTowards(bottomMenu.anchoredPosition, bottomMenuStartPos, 1000 * Time.deltaTime);
                // Arrival is judged on y alone. Lowering the menu also restores both icon colors
                // and the scene close button.
                if (bottomMenu.anchoredPosition.y <= bottomMenuStartPos.y)
                {
                    isMenuUp = false;
                    moveMenu = false;
                    petIcon.color = Color.white;
                    settingsIcon.color = Color.white;
                    sceneCloseButton.SetActive(true);
                }
            }
            else
            {
                bottomMenu.anchoredPosition = Vector2.MoveTowards(bottomMenu.anchoredPosition, bottomMenuUpPos, 1000 * Time.deltaTime);
                if (bottomMenu.anchoredPosition.y >= bottomMenuUpPos.y)
                {
                    isMenuUp = true;
                    moveMenu = false;
                    closeBg.SetActive(true);
                    closeButton.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Ignored while a slide is running, and if the menu is already up only the panel and the icon
    /// highlight change. isPet picks the pet panel; otherwise the settings panel is shown.
    /// </summary>
    public void ShowSettingsMenu(bool isPet)
    {
        if (moveMenu) return;
        if (!isMenuUp) moveMenu = true;
        if (isPet)
        {
            petIcon.color = Color.grey;
            settingsIcon.color = Color.white;
            petPanel.SetActive(true);
            settingsPanel.SetActive(false);
        }
        else
        {
            petIcon.color = Color.white;
            settingsIcon.color = Color.grey;
            petPanel.SetActive(false);
            settingsPanel.SetActive(true);
        }
        sceneCloseButton.SetActive(false);
    }

    public void CloseSettingsMenu()
    {
        if (changePetNamePanel.activeSelf)
        {
            Debug.Log(changePetNamePanel.activeSelf);
            changePetNamePanel.SetActive(false);
        }
        else if (languageMenu.activeSelf)
        {
            CloseLanguageMenu();
        }
        else
        {
            // Only a raised menu that is at rest starts sliding down, and the saved preferences
            // are written out on close.
            if (moveMenu) return;
            if (isMenuUp) moveMenu = true;
            closeBg.SetActive(false);
            closeButton.SetActive(false);

            PlayerPrefs.Save();
        }
    }

    public void ChangePetName()
    {
        // Hides the separate text line that touch-screen keyboards show above their keys.
        TouchScreenKeyboard.hideInput = true;
        changePetNamePanel.SetActive(true);
        inputFieldText.text = petNameDisplay.text;
    }

    public void SetNewPetName()
    {
        PlayerPrefs.SetString("PetName", inputFieldText.text);
        petNameDisplay.text = inputFieldText.text;
        PlayerPrefs.Save();
        changePetNamePanel.SetActive(false);
    }

    public void ChangeMusicState()
    {
        AudioManager.Instance.PlayToggleSound();

        // The toggle object's active state is the current setting. A tap inverts it, tells
        // AudioManager and saves 0 for on or 1 for off.
        if (!musicToggle.activeSelf)
        {
            AudioManager.Instance.EnableMusic(true);
            PlayerPrefs.SetInt("musicOn", 0);
            musicToggle.SetActive(true);
            Debug.Log("Music is on");
        }
        else
        {
            AudioManager.Instance.EnableMusic(false);
            PlayerPrefs.SetInt("musicOn", 1);
            musicToggle.SetActive(false);
            Debug.Log("Music is off");
        }
    }

    public void ChangeEffectsState()
    {
        AudioManager.Instance.PlayToggleSound();

        if (!effectsToggle.activeSelf)
        {
            AudioManager.Instance.EnableEffects(true);
            PlayerPrefs.SetInt("effectsOn", 0);
            effectsToggle.SetActive(true);
            Debug.Log("effects are on");
        }
        else
        {
            AudioManager.Instance.EnableEffects(false);
            PlayerPrefs.SetInt("effectsOn", 1);
            effectsToggle.SetActive(false);
            Debug.Log("effects are off");
        }
    }

    /// <summary>
    /// Only stores the flag and flips the toggle; no other code is told of the change here.
    /// </summary>
    public void ChangeNotificationState()
    {
        AudioManager.Instance.PlayToggleSound();

        if (!notificationToggle.activeSelf)
        {
            PlayerPrefs.SetString("FloatNotif", "true");
            notificationToggle.SetActive(true);
            Debug.Log("notifications are on");
        }
        else
        {
            PlayerPrefs.SetString("FloatNotif", "false");
            notificationToggle.SetActive(false);
            Debug.Log("notifications are off");
        }
    }

    public void PlayClickAudio()
    {
        AudioManager.Instance.PlayClickSound();
    }

    /// <summary>
    /// Loads the tutorial by the build index taken from the ScenesIndexes enum.
    /// </summary>
    public void ShowTutorial()
    {
        SceneManager.LoadScene((int)ScenesIndexes.Tutorial);
    }

    public void ShowLanguageMenu()
    {
        languageMenu.SetActive(true);
        petPanel.SetActive(false);
        settingsPanel.SetActive(false);
        changePetNamePanel.SetActive(false);
        PlayClickAudio();
    }

    /// <summary>
    /// Always reopens the settings panel rather than the pet panel.
    /// </summary>
    public void CloseLanguageMenu()
    {
        languageMenu.SetActive(false);
        petPanel.SetActive(false);
        settingsPanel.SetActive(true);
        changePetNamePanel.SetActive(false);
        PlayClickAudio();
    }

    public void ChangeLanguage(string lngId)
    {
        // A language id such as "en" becomes the key "local_en", which is saved and then passed to
        // TextManager.
        string newLng = "local_" + lngId;

        PlayerPrefs.SetString("UsedLanguage", newLng);
        PlayerPrefs.Save();
        TextManager.SetLanguage(newLng);

        // Cancelling first means that repeated taps within 0.2 seconds close the menu only once,
        // 0.2 seconds after the last tap.
        CancelInvoke("CloseLanguageMenu");
        Invoke("CloseLanguageMenu", 0.2f);
    }

    public void OpenFacebookPage()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("https://sites.google.com/site/examplestudio/home/privacy-policy");
    }

    public void RateApp()
    {
        // Does nothing in the editor. On a device it calls the Java method Rate on Unity's current
        // Android activity with one empty-string argument, then records rated = 1.
        if (!Application.isEditor)
        {
            using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject playerActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    playerActivity.Call("Rate", new object[] { "" });
                    PlayerPrefs.SetInt("rated", 1);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    public void OpenMoreGames()
    {
        AdManager.MoreGames();
    }

    public void ShareApp()
    {
        // Uses the same Android bridge as RateApp but calls Share, and nothing is stored.
        if (!Application.isEditor)
        {
            using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject playerActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    playerActivity.Call("Share", new object[] { "" });
                }
            }
        }
    }

}
