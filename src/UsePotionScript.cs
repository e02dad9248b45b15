/*
 * Sets up a potion purchase panel each time it is enabled. If a reward video is available, only
 * the ad button shows; otherwise only the gems button shows, and the static useGems records which.
 * The listeners are then rebuilt from LevelManagerScript.potionToUseId, which picks the potion
 * and, for ids 0, 2 and 3, the gem price label. For those ids, the ad path shows the video and
 * checks 0.5 s later whether it finished before giving the potion or showing an error popup. Each
 * of the three buttons ends by playing the reverse animation, which destroys the panel 1 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UsePotionScript : MonoBehaviour {

    public Button closeMenu;

    public Button buyWithAd;

    public Button buyWithGems;

    /// <summary>
    /// Static and rewritten on every enable: true when the gems button is the one shown.
    /// </summary>
    public static bool useGems;

    /// <summary>
    /// Static prices written to the gems button's label for ids 3, 0 and 2. Id 1 leaves the label
    /// unchanged.
    /// </summary>
    public static int happinesPotionPrice = 3;
    public static int hungerPotionPrice = 6;
    public static int sleepPotionPrice = 5;

    private void OnEnable() {
        // RemoveAllListeners clears only listeners added in code, so earlier enables of this panel
        // do not stack duplicate handlers.
        closeMenu.onClick.RemoveAllListeners();
        closeMenu.onClick.AddListener(() => PlayAnimReverse());
        closeMenu.onClick.AddListener(() => LevelManagerScript.Instance.PlayClickSound());

        if (AdManager.isVideoAvailable) {
            buyWithAd.gameObject.SetActive(true);
            buyWithGems.gameObject.SetActive(false);

            useGems = false;
        } else {
            buyWithAd.gameObject.SetActive(false);
            buyWithGems.gameObject.SetActive(true);

            useGems = true;
        }

        buyWithAd.onClick.RemoveAllListeners();
        buyWithAd.onClick.AddListener(() => LevelManagerScript.Instance.PlayClickSound());

        buyWithGems.onClick.RemoveAllListeners();
        buyWithGems.onClick.AddListener(() => LevelManagerScript.Instance.PlayClickSound());

        // Id 0 is hunger, 1 is MAX, 2 is sleep and 3 is happiness.
        if (LevelManagerScript.potionToUseId == 0) {
            // With no video, the ad button is hidden, so only the gems listener below matters.
            if (AdManager.isVideoAvailable) {
                buyWithAd.onClick.AddListener(() => AdManager.ShowRewardVideo());
                buyWithAd.onClick.AddListener(() => HugnerDelayed());

            }
            buyWithGems.onClick.AddListener(() => LevelManagerScript.Instance.DrinkHungerPotion());
            buyWithGems.transform.GetChild(0).GetComponent<Text>().text = hungerPotionPrice.ToString();
            
        } else if (LevelManagerScript.potionToUseId == 1) {
            // For id 1, both buttons give the MAX potion at once, with no video shown and no price
            // label set.
            buyWithAd.onClick.AddListener(() => LevelManagerScript.Instance.DrinkMAXPotion());
            buyWithGems.onClick.AddListener(() => LevelManagerScript.Instance.DrinkMAXPotion());

        } else if (LevelManagerScript.potionToUseId == 2) {
            
            if (AdManager.isVideoAvailable) {
                buyWithAd.onClick.AddListener(() => AdManager.ShowRewardVideo());
                buyWithAd.onClick.AddListener(() => SleepDelayed());

            }
            buyWithGems.onClick.AddListener(() => LevelManagerScript.Instance.DrinkSleepPotion());
            buyWithGems.transform.GetChild(0).GetComponent<Text>().text = sleepPotionPrice.ToString();
        } else if (LevelManagerScript.potionToUseId == 3) {

            if (AdManager.isVideoAvailable) {
                buyWithAd.onClick.AddListener(() => AdManager.ShowRewardVideo());
                buyWithAd.onClick.AddListener(() => HappinessDelayed());

            }
            buyWithGems.onClick.AddListener(() => LevelManagerScript.Instance.DrinkHappinessPotion());
            buyWithGems.transform.GetChild(0).GetComponent<Text>().text = happinesPotionPrice.ToString();
        }

        // Added last so the close animation and the 1 s destroy run after the purchase
        // listeners.
        buyWithAd.onClick.AddListener(() => PlayAnimReverse());
        buyWithGems.onClick.AddListener(() => PlayAnimReverse());
    }

    /// <summary>
    /// The 0.5 s wait comes after ShowRewardVideo, and then didFinishWatchingVideo decides whether
    /// the potion is given.
    /// </summary>
    void HappinessDelayed() {
        Invoke("DrinkHappiness", 0.5f);
    }

    /// <summary>
    /// Gives the happiness potion only if the video finished; otherwise it shows a non-blocking
    /// error popup.
    /// </summary>
    void DrinkHappiness() {
        if (AdManager.didFinishWatchingVideo) {
            LevelManagerScript.Instance.DrinkHappinessPotion();
        } else {
            PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
    }

    void HugnerDelayed() {
        Invoke("DrinkHunger", 0.5f);
    }

    /// <summary>
    /// Same check as DrinkHappiness, for the hunger potion.
    /// </summary>
    void DrinkHunger() {
        if (AdManager.didFinishWatchingVideo) {
            LevelManagerScript.Instance.DrinkHungerPotion();
        } else {
            PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
    }

    void SleepDelayed() {
        Invoke("DrinkSleep", 0.5f);
    }

    /// <summary>
    /// Same check as DrinkHappiness, for the sleep potion.
    /// </summary>
    void DrinkSleep() {
        if (AdManager.didFinishWatchingVideo) {
            LevelManagerScript.Instance.DrinkSleepPotion();
        } else {
            PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
    }

    void PlayAnimReverse() {
        GetComponent<Animator>().Play("potionPanelAnimReverse" ,0, 0);
        // Destroys the panel after 1 s, once the 0.5 s delayed reward checks pending on this
        // object have fired; they would be lost with it.
        Destroy(gameObject, 1f);

    }

    IEnumerator Delay() {
        yield return new WaitForSeconds(0.5f);

    }

    void DestroyMenu() {
        Destroy(gameObject);
    }

}
