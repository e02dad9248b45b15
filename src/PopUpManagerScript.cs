/*
 * Builds the game's popups by cloning prefabs under the level canvas and wiring their buttons
 * through PopupReferences; Instance is set in Awake. Each popup kind keeps its current clone in
 * one field, which its close method destroys. Purchase popups store itemPrice and useGems at show
 * time, and confirming deducts that amount from coins or gems, then unlocks through
 * InventoryManager or AssetManagerScript depending on whose price display is active. The balloon
 * popup starts a rewarded video and opens the spin menu a second later if the video finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopUpManagerScript : MonoBehaviour {

    public static PopUpManagerScript Instance;
    public Sprite coinSprite;
    public Sprite diamondSprite;
    public GameObject adaptLookShopPopup;
    [HideInInspector]
    public GameObject newAdaptLookShopPopup;
    public GameObject notificationPopup;
    [HideInInspector]
    public GameObject newNotificationPopup;
    public GameObject levleNotHightEnoughPopup;
    [HideInInspector]
    public GameObject newlevleNotHightEnoughPopup;

    [HideInInspector]
    public Transform canvasParent;
    public GameObject baloonPopupPrefab;
    [HideInInspector]
    public GameObject newBaloonPopup;

    /// <summary>
    /// Price and currency stored by the last Show call and read when a yes button is pressed, so a
    /// later Show overwrites them for any popup still open.
    /// </summary>
    int itemPrice;
    int foodId;
    bool useGems;
    /// <summary>
    /// Read when a notification closes, so it applies to the most recently shown notification.
    /// </summary>
    bool openIAP;
    void Awake() {
        Instance = this;
    }


    public void ShowAdaptLookShopPopup(string itemName, string price, bool _useGems = false) {
        canvasParent = LevelManagerScript.Instance.canvas.transform;
        // int.Parse throws a FormatException unless price is a plain integer string; the same
        // string is shown as text.
        itemPrice = int.Parse(price);
        Debug.Log(itemPrice);
        useGems = _useGems;
        newAdaptLookShopPopup = Instantiate(adaptLookShopPopup, Vector3.zero, Quaternion.identity, canvasParent);
        newAdaptLookShopPopup.GetComponent<RectTransform>().localScale = Vector3.one;
        // Zero offsetMin and offsetMax put the clone's edges on its anchor points.
        newAdaptLookShopPopup.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        newAdaptLookShopPopup.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        newAdaptLookShopPopup.transform.localPosition = Vector3.zero;
        var references = newAdaptLookShopPopup.GetComponent<PopupReferences>();
        references.firstText.text = itemName;
        references.secondText.text = price;
        // RemoveAllListeners clears only listeners added in code, so any set in the prefab's
        // inspector still fire alongside these.
        references.noButton.onClick.RemoveAllListeners();
        references.yesButton.onClick.RemoveAllListeners();
        references.noButton.onClick.AddListener(() => { CloseAdaptLookShopPopup(); });
        // With gems, the yes button goes to the inventory when its price display is active, else
        // to assets only if theirs is, and with neither active it gets no listener; with coins it
        // falls back to assets unconditionally.
        if (useGems) {
            references.currencyDisplay.sprite = diamondSprite;
            if (InventoryManager.Instance.priceDisplayHolder.activeSelf) {
                references.yesButton.onClick.AddListener(() => { BuyThisItem(); });
            }else if (AssetManagerScript.Instance.assetPriceDisplayHolder.activeSelf) {
                references.yesButton.onClick.AddListener(() => { BuyThisAsset(); });
            }
        } else {
            references.currencyDisplay.sprite = coinSprite;
            if (InventoryManager.Instance.priceDisplayHolder.activeSelf) {
                references.yesButton.onClick.AddListener(() => { BuyThisItem(); });
            } else {
                references.yesButton.onClick.AddListener(() => { BuyThisAsset(); });
            }
        }
    }
    void CloseAdaptLookShopPopup() {
        LevelManagerScript.Instance.PlayClickSound();
        Destroy(newAdaptLookShopPopup.gameObject);
    }

    /// <summary>
    /// Confirms an inventory purchase: the stored price comes off coins or gems per useGems, then
    /// InventoryManager unlocks the item and the popup closes.
    /// </summary>
    void BuyThisItem() {
        if (!useGems) {
            CoinAndLevelManager.totalCoins -= itemPrice;
        }else {
            CoinAndLevelManager.totalGems -= itemPrice;
        }
        LevelManagerScript.UpdateGemAndCoinDisplays(0, 0);
        InventoryManager.Instance.BuyAndUnlockItem();
        CloseAdaptLookShopPopup();
    }

    /// <summary>
    /// Same steps as BuyThisItem, but unlocks through AssetManagerScript.
    /// </summary>
    void BuyThisAsset() {
        if (!useGems) {
            CoinAndLevelManager.totalCoins -= itemPrice;
        } else {
            CoinAndLevelManager.totalGems -= itemPrice;
        }
        LevelManagerScript.UpdateGemAndCoinDisplays(0, 0);
        AssetManagerScript.Instance.BuyAndUnlockItem();
        CloseAdaptLookShopPopup();
    }

    public void ShowNotificationPopup(string message, bool _openIAP = false) {
        openIAP = _openIAP;
        // Falls back to a scene object named Canvas when the level canvas reference is null;
        // GameObject.Find returns only active objects.
        if (LevelManagerScript.Instance.canvas != null) {
            canvasParent = LevelManagerScript.Instance.canvas.transform;
        } else {
            canvasParent = GameObject.Find("Canvas").transform;
        }
        // Only the latest notification is kept in newNotificationPopup, so if two are open,
        // closing either destroys the newer one.
        newNotificationPopup = Instantiate(notificationPopup, Vector3.zero, Quaternion.identity, canvasParent);
        newNotificationPopup.GetComponent<RectTransform>().localScale = Vector3.one;
        newNotificationPopup.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        newNotificationPopup.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        newNotificationPopup.transform.localPosition = Vector3.zero;
        var references = newNotificationPopup.GetComponent<PopupReferences>();
        references.firstText.text = message;
        references.okButton.onClick.RemoveAllListeners();
        references.okButton.onClick.AddListener(() => { CloseNotificationPoup(); });    
    }

    void CloseNotificationPoup() {
        LevelManagerScript.Instance.PlayClickSound();
        // Only a notice shown with openIAP, such as a gem shortage, opens the gem store.
        if(openIAP) {
            LevelManagerScript.Instance.IAPDiamonds.SetActive(true);
            LevelManagerScript.Instance.character.SetActive(false);
        }
        Destroy(newNotificationPopup.gameObject);
    }

    /// <summary>
    /// Shows an item above the player's level with the option to buy it early; price and currency
    /// are stored for BuyItemEarly.
    /// </summary>
    public void ShowLevelNotHighEnoughToBuy(string itemName, string levelRequired, int price, bool _useGems = false) {
        useGems = _useGems;
        canvasParent = LevelManagerScript.Instance.canvas.transform;
        newlevleNotHightEnoughPopup = Instantiate(levleNotHightEnoughPopup, Vector3.zero, Quaternion.identity, canvasParent);
        newlevleNotHightEnoughPopup.GetComponent<RectTransform>().localScale = Vector3.one;
        newlevleNotHightEnoughPopup.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        newlevleNotHightEnoughPopup.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        newlevleNotHightEnoughPopup.transform.localPosition = Vector3.zero;
        itemPrice = price;
        var references = newlevleNotHightEnoughPopup.GetComponent<PopupReferences>();
        references.firstText.text = itemName;
        references.secondText.text = levelRequired;
        references.thirdText.text = price.ToString();
        if (!useGems) {
            references.currencyDisplay.sprite = coinSprite;
        }else {
            references.currencyDisplay.sprite = diamondSprite;
        }

        references.closeButton.onClick.RemoveAllListeners();
        references.closeButton.onClick.AddListener(() => { CloseLevelNotHighEnoughPopup(); });

        references.yesButton.onClick.RemoveAllListeners();
        references.yesButton.onClick.AddListener(() => { BuyItemEarly(); });
    }

    public void BuyItemEarly() {
        if (!useGems) {
            // The balance is compared first: with itemPrice 500 and 300 coins nothing is deducted
            // and DelayPopUp runs instead.
            if(CoinAndLevelManager.totalCoins >= itemPrice) {
                CoinAndLevelManager.totalCoins -= itemPrice;
                LevelManagerScript.UpdateGemAndCoinDisplays(0, 0);
                if (InventoryManager.Instance.priceDisplayHolder.activeSelf) {
                    InventoryManager.Instance.BuyAndUnlockItem();
                }else {
                    AssetManagerScript.Instance.BuyAndUnlockItem();
                }
            }else {
                // Returns without closing here; DelayPopUp closes this popup after showing the
                // shortage notice.
                StartCoroutine(DelayPopUp());
                return;
            }
        }else {
            if (CoinAndLevelManager.totalGems >= itemPrice) {
                CoinAndLevelManager.totalGems -= itemPrice;
                LevelManagerScript.UpdateGemAndCoinDisplays(0, 0);
                if (InventoryManager.Instance.priceDisplayHolder.activeSelf) {
                    InventoryManager.Instance.BuyAndUnlockItem();
                } else {
                    AssetManagerScript.Instance.BuyAndUnlockItem();
                }
            } else {
                StartCoroutine(DelayPopUp());
                return;
            }
        }
        CloseLevelNotHighEnoughPopup();
    }
    /// <summary>
    /// Creates the shortage notice, waits until the frame's end, then destroys the level popup, so
    /// both exist for that frame.
    /// </summary>
    IEnumerator DelayPopUp() {
        if (useGems) {
            ShowNotificationPopup("Sorry, you dont have enought gems to buy this item!", true);
        }else {
            ShowNotificationPopup("Sorry, you dont have enought coins to buy this item!");
        }
        yield return new WaitForEndOfFrame();
        CloseLevelNotHighEnoughPopup();
    }
    void CloseLevelNotHighEnoughPopup() {
        LevelManagerScript.Instance.PlayClickSound();
        Destroy(newlevleNotHightEnoughPopup.gameObject);
    }
    /// <summary>
    /// Offers a rewarded video that leads to the spin menu; closing restores the character,
    /// accepting hides it until the result is known.
    /// </summary>
    public void ShowBaloonPopup() {
        canvasParent = LevelManagerScript.Instance.canvas.transform;
        newBaloonPopup = Instantiate(baloonPopupPrefab, Vector3.zero, Quaternion.identity, canvasParent);
        newBaloonPopup.GetComponent<RectTransform>().localScale = Vector3.one;
        newBaloonPopup.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        newBaloonPopup.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        newBaloonPopup.transform.localPosition = Vector3.zero;
        var references = newBaloonPopup.GetComponent<PopupReferences>();
        references.closeButton.onClick.RemoveAllListeners();
        references.closeButton.onClick.AddListener(() => { CloseBaloonPopup(); });

        references.yesButton.onClick.RemoveAllListeners();
        references.yesButton.onClick.AddListener(() => { WatchVideoAndEnableSpin(); });
    }
    void CloseBaloonPopup() {
        LevelManagerScript.Instance.PlayClickSound();
        LevelManagerScript.Instance.character.SetActive(true);
        Destroy(newBaloonPopup.gameObject);
    }
    void WatchVideoAndEnableSpin() {
        LevelManagerScript.Instance.PlayClickSound();
        LevelManagerScript.Instance.character.SetActive(false);
        Destroy(newBaloonPopup.gameObject);
        AdManager.ShowRewardVideo();
        // Invoke looks the method up by name and fires after one second; the finished flag is read
        // only at that moment.
        Invoke("ShowSpinAfterVideo", 1f);
    }
    void ShowSpinAfterVideo() {
        // On success the spin menu opens and a WatchedVideo event is logged; otherwise the
        // character returns and a failure notice is shown.
        if (AdManager.didFinishWatchingVideo) {
            LevelManagerScript.Instance.ShowSpinMenu();
            AdManager.FlurryStackedEvent("WatchedVideo", "BaloonVideo");
        } else {
            LevelManagerScript.Instance.character.SetActive(true);
            Destroy(newBaloonPopup.gameObject);
            Instance.ShowNotificationPopup("Something went wrong while you were watching video");
        }
    }
}
