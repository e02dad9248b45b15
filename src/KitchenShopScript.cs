/*
 * Runs a pet kitchen and its shop. Category buttons point importedFood at one of the Food lists,
 * DisplayCategorieItems lays out that shelf and its prices, and BuyFood charges coins or gems (or
 * nothing after a finished reward video) and drops an icon into a basket slot while raising the
 * item's itemsOwned. Owned counts persist in PlayerPrefs through SaveBoughtFood and LoadOwnedFood,
 * keyed by category prefix and list index. UpdatePlateDisplays gathers every owned item into the
 * static ownedFood list and shows up to three of them on plates, which NextPlate and PreviousPlate
 * rotate through the AnimatePlate coroutine. EatFood consumes one item by its ownedFood index,
 * raises hunger or drinks a potion, then saves and rebuilds the plates. UpdatePlateDisplays must
 * run before the plate buttons or EatFood, since it allocates displayedItemOnPos and fills
 * ownedFood.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using LitJson;

public class KitchenShopScript : MonoBehaviour
{
    /// <summary>
    /// Singleton reference assigned in Awake; if several instances exist, the last one to wake is
    /// the one stored here.
    /// </summary>
    public static KitchenShopScript Instance;

    public Sprite coinSprite, diamondSprite;

    public GameObject kitchen, shopPanel,categories,foodDisplayMenu, potionsMenu;
    /// <summary>
    /// Indexed by position in the selected list: watchVideoButtons[i] and priceDisplays[i] belong
    /// to importedFood[i], so both arrays need at least as many entries as the longest category.
    /// </summary>
    public GameObject[] watchVideoButtons;
    /// <summary>
    /// Each price display expects child 0 to be the amount Text, child 1 the currency Image and
    /// child 2 the restore-percentage Text.
    /// </summary>
    public Transform[] priceDisplays;
    /// <summary>
    /// Five shelf icons per item: importedFood[i] owns itemDisplays[i*5] through
    /// itemDisplays[i*5+4], so item 2 uses slots 10 to 14.
    /// </summary>
    public Image[] itemDisplays;
    /// <summary>
    /// Refers to the selected category list itself, so itemsOwned changes made through it land on
    /// the same Food objects that SaveBoughtFood and UpdatePlateDisplays read.
    /// </summary>
    List<Food> importedFood;
    public List<Food> deserts, drinks, fruits, fastFood, meals, vegetables,potions, mixerFood;
    public Image[] potionDisplays;

    [Header("Eating")]
    public GameObject cart;
    /// <summary>
    /// Index of the basket slot that receives the next bought icon; BuyFood wraps it to 0 once it
    /// reaches basketItemDisplays.Length.
    /// </summary>
    int itemsInBasket;
    public Image[] basketItemDisplays;
    public HorizontalLayoutGroup plateHolderLayoutGroup;
    public List<Transform> plates;
    public Button nextButton, prevButton;
    public RectTransform petMouth;
    /// <summary>
    /// Static copy of petMouth, set in Awake, so other scripts can reach it without going through
    /// the instance.
    /// </summary>
    public static RectTransform s_petMouth;

    [Header("Lock")]
    public GameObject Lock;
    public Text reqLevelDisplay;
    /// <summary>
    /// Set by each Show category method and compared with the player's level in
    /// DisplayCategorieItems; ShowPotions leaves it unchanged.
    /// </summary>
    static int requiredLevelToUse;

    public Text categoryName;
    public GameObject itemBoughtPrefab;
    GameObject newItemBoughtPrefab;
    /// <summary>
    /// Created once in Awake and reused for every per-frame yield in AnimatePlate and
    /// IncreaseHunger.
    /// </summary>
    static WaitForEndOfFrame oneFrame;

    public Transform eyeLookTarget;
    public GameObject plusButton, mixerMenu;
    public Text coinDisplay, gemDisplay;
    /// <summary>
    /// watchedVideo is true only during the BuyFood call made from AddFood, which lets that
    /// purchase skip payment.
    /// </summary>
    bool canBuy,watchedVideo;
    /// <summary>
    /// Per-item count of shelf icons already bought for items with useMultipleInShop; the switch in
    /// BuyFood handles item indices 0 through 8. Every screen change resets them to zero.
    /// </summary>
    int id0ctrl, id1ctrl, id2ctrl, id3ctrl, id4ctrl, id5ctrl, id6ctrl, id7ctrl, id8ctrl;

    /// <summary>
    /// Rebuilt from scratch by UpdatePlateDisplays; its indices are the plate names that
    /// IncreaseHunger looks up.
    /// </summary>
    public static List<Food> ownedFood;

    /// <summary>
    /// Loads saved counts first, so the inspector-assigned category lists must already be populated
    /// when the component wakes.
    /// </summary>
    void Awake()
    {
        Instance = this;
        LoadOwnedFood();
        s_petMouth = petMouth;
        oneFrame = new WaitForEndOfFrame();
    }

    /// <summary>
    /// Entry point for the kitchen: ShowKitchen clears the shop state, then UpdatePlateDisplays
    /// refills the plates from the current ownership counts.
    /// </summary>
    public void ShowKitchenWindow()
    {
        ShowKitchen();
        UpdatePlateDisplays();
    }

    /// <summary>
    /// Lays out the selected category; callers must set importedFood and requiredLevelToUse before
    /// calling it.
    /// </summary>
    void DisplayCategorieItems()
    {
        categories.SetActive(false);

        id0ctrl = 0;
        id1ctrl = 0;
        id2ctrl = 0;
        id3ctrl = 0;
        id4ctrl = 0;
        id5ctrl = 0;
        id6ctrl = 0;
        id7ctrl = 0;
        id8ctrl = 0;

        cart.SetActive(true);
        LevelManagerScript.Instance.currencyDisplaysHolder.SetActive(false);
        UpdateCurrencyDisplay();

        Lock.SetActive(false);

        canBuy = true;
        // Price rules per item: price -1 marks a video item, shown as a video button when an ad is
        // ready and otherwise as its gem price. A nonzero gem price takes display priority over
        // coins, and when both are zero the price is hidden. Example: price 50 with gems 0 shows
        // the coin sprite and 50.
        for (int i = 0; i < importedFood.Count; i++)
        {
            priceDisplays[i].gameObject.SetActive(true);
            watchVideoButtons[i].SetActive(false);
            // The restore value is shown as a percentage label, so restores 20 reads +20%.
            priceDisplays[i].GetChild(2).GetComponent<Text>().text = "+" + importedFood[i].restores.ToString() + "%";
            if (importedFood[i].price == -1)//watch video item
            {
                if (AdManager.isVideoAvailable)
                {
                    priceDisplays[i].gameObject.SetActive(false);
                    watchVideoButtons[i].SetActive(true);
                }
                else
                {
                    priceDisplays[i].gameObject.SetActive(true);
                    watchVideoButtons[i].SetActive(false);
                    priceDisplays[i].GetChild(1).GetComponent<Image>().sprite = diamondSprite;
                    priceDisplays[i].GetChild(0).GetComponent<Text>().text = importedFood[i].gems.ToString();
                }
            }
            else
            {
                if (importedFood[i].gems != 0)
                {
                    priceDisplays[i].GetChild(1).GetComponent<Image>().sprite = diamondSprite;
                    priceDisplays[i].GetChild(0).GetComponent<Text>().text = importedFood[i].gems.ToString();
                }
                else if (importedFood[i].price != 0)
                {
                    priceDisplays[i].GetChild(1).GetComponent<Image>().sprite = coinSprite;
                    priceDisplays[i].GetChild(0).GetComponent<Text>().text = importedFood[i].price.ToString();
                }
                else
                {
                    priceDisplays[i].gameObject.SetActive(false);
                    watchVideoButtons[i].SetActive(false);
                }
            }
            
            // Multi items fill all five shelf icons so BuyFood can take one per purchase. Single
            // items show only the fourth slot, i*5+3, which BuyFood also uses as the icon's start
            // position.
            if (importedFood[i].useMultipleInShop)
            {
                itemDisplays[(i * 5)].sprite = importedFood[i].icon;
                itemDisplays[(i * 5)].gameObject.SetActive(true);

                itemDisplays[(i * 5) + 1].sprite = importedFood[i].icon;
                itemDisplays[(i * 5) + 1].gameObject.SetActive(true);

                itemDisplays[(i * 5) + 2].sprite = importedFood[i].icon;
                itemDisplays[(i * 5) + 2].gameObject.SetActive(true);

                itemDisplays[(i * 5) + 3].sprite = importedFood[i].icon;
                itemDisplays[(i * 5) + 3].gameObject.SetActive(true);

                itemDisplays[(i * 5) + 4].sprite = importedFood[i].icon;
                itemDisplays[(i * 5) + 4].gameObject.SetActive(true);
            }
            else
            {
                itemDisplays[(i * 5)].gameObject.SetActive(false);
                itemDisplays[(i * 5) + 1].gameObject.SetActive(false);
                itemDisplays[(i * 5) + 2].gameObject.SetActive(false);

                itemDisplays[(i * 5) + 3].sprite = importedFood[i].icon;
                itemDisplays[(i * 5) + 3].gameObject.SetActive(true);

                itemDisplays[(i * 5) + 4].gameObject.SetActive(false);
            }

        }
        foodDisplayMenu.SetActive(true);
        // The shelf is laid out even when locked; the Lock overlay covers it and hiding the cart
        // keeps the basket out of view. Example: desserts need level 15, so at level 12 the lock
        // shows 15.
        if (requiredLevelToUse > CoinAndLevelManager.currentLevel.level)
        {
            Lock.SetActive(true);
            reqLevelDisplay.text = requiredLevelToUse.ToString();
            cart.SetActive(false);
        }        
    }

    /// <summary>
    /// Resets the whole shop view to the category list inside the kitchen, with all shelf, price
    /// and video slots hidden and the basket emptied.
    /// </summary>
    void ShowKitchen()
    {
        for (int i = 0; i < itemDisplays.Length; i++) { itemDisplays[i].gameObject.SetActive(false); }
        for (int i = 0; i < priceDisplays.Length; i++) { priceDisplays[i].gameObject.SetActive(false); watchVideoButtons[i].SetActive(false); }
        for (int i = 0; i < basketItemDisplays.Length; i++) { basketItemDisplays[i].color = Color.clear; }

        id0ctrl = 0;
        id1ctrl = 0;
        id2ctrl = 0;
        id3ctrl = 0;
        id4ctrl = 0;
        id5ctrl = 0;
        id6ctrl = 0;
        id7ctrl = 0;
        id8ctrl = 0;

        cart.SetActive(false);

        kitchen.SetActive(true);
        shopPanel.SetActive(false);
        categories.SetActive(true);
        foodDisplayMenu.SetActive(false);
        potionsMenu.SetActive(false);
        // Lets NextPlate and PreviousPlate run again after the screen change.
        canClick = true;

        itemsInBasket = 0;
    }

    /// <summary>
    /// Opens the shop panel at its category list, hiding the banner ad, the main currency displays
    /// and the pet character while the shop is open.
    /// </summary>
    public void ShowKitchenShopMenu()//back from specitic food to shop menu
    {
        AdManager.HideBanner();
        LevelManagerScript.Instance.currencyDisplaysHolder.SetActive(false);

        LevelManagerScript.audioRecorderScript.ClickButtonStop();

        shopPanel.SetActive(true);
        categories.SetActive(true);
        foodDisplayMenu.SetActive(false);
        potionsMenu.SetActive(false);
        canClick = true;

        for (int i = 0; i < basketItemDisplays.Length; i++) { basketItemDisplays[i].color = Color.clear; }

        LevelManagerScript.Instance.character.SetActive(false);
        
        itemsInBasket = 0;
    }

    /// <summary>
    /// Acts as a back button with two levels. From an item view (categories hidden) it returns to
    /// the category list; from the category list it leaves the shop and restores the plates,
    /// character, currency bar and banner. Both paths save owned counts.
    /// </summary>
    public void CloseSpecificCategoryDisplay()
    {
        id0ctrl = 0;
        id1ctrl = 0;
        id2ctrl = 0;
        id3ctrl = 0;
        id4ctrl = 0;
        id5ctrl = 0;
        id6ctrl = 0;
        id7ctrl = 0;
        id8ctrl = 0;
        itemsInBasket = 0;

        cart.SetActive(false);

        // categories is inactive only while a category's items are shown, since
        // DisplayCategorieItems and ShowPotions hide it.
        if (categories.activeSelf==false)
        {
            shopPanel.SetActive(true);
            categories.SetActive(true);
            foodDisplayMenu.SetActive(false);
            potionsMenu.SetActive(false);

            SaveBoughtFood();

            cart.SetActive(false);

            for (int i = 0; i < itemDisplays.Length; i++) { itemDisplays[i].gameObject.SetActive(false); }
            for (int i = 0; i < priceDisplays.Length; i++) { priceDisplays[i].gameObject.SetActive(false); watchVideoButtons[i].SetActive(false); }
        }
        else
        {
            foodDisplayMenu.SetActive(false);
            categories.SetActive(true);
            shopPanel.SetActive(false);
            LevelManagerScript.Instance.currencyDisplaysHolder.SetActive(true);
            SaveBoughtFood();
            UpdatePlateDisplays();
            LevelManagerScript.Instance.character.SetActive(true);
            AdManager.ShowBanner();
        }

        // Each basket slot may hold bought-item icons as its children; a wrapped basket puts
        // several in one slot.
        for (int i = 0; i < basketItemDisplays.Length; i++)
        {
            try
            {
                basketItemDisplays[i].color = Color.clear;
                // Destroy is deferred to the end of the frame, so enumerating the children while
                // destroying them still visits each one.
                foreach (Transform icon in basketItemDisplays[i].transform) Destroy(icon.gameObject);
            }
            catch
            {

            }
        }

        Lock.SetActive(false);
        canClick = true;

    }

    /// <summary>
    /// Each category method sets the title, from TextManager when a language is set or the English
    /// literal otherwise, then selects the list and its unlock level. Desserts unlock at level 15.
    /// </summary>
    public void ShowDeserts()
    {
        if (TextManager.setLng == true)
        {
            categoryName.text = TextManager.GetText("DESSERTS");
        }
        else
        {
            categoryName.text = "DESSERTS";
        }
        importedFood = deserts;
        requiredLevelToUse = 15;

        categories.SetActive(false);
        potionsMenu.SetActive(false);
        
        DisplayCategorieItems();
    }

    public void ShowDrinks()
    {
        if (TextManager.setLng == true)
        {
            categoryName.text = TextManager.GetText("DRINKS");
        }
        else
        {
            categoryName.text = "DRINKS";
        }
        importedFood = drinks;
        requiredLevelToUse = 27;

        categories.SetActive(false);
        potionsMenu.SetActive(false);
        
        DisplayCategorieItems();
    }

    public void ShowFastFood()
    {
        if (TextManager.setLng == true)
        {
            categoryName.text = TextManager.GetText("FAST FOOD");
        }
        else
        {
            categoryName.text = "FAST FOOD";
        }
        importedFood = fastFood;
        requiredLevelToUse = 9;

        categories.SetActive(false);
        potionsMenu.SetActive(false);
        
        DisplayCategorieItems();
    }

    public void ShowFruits()
    {
        if (TextManager.setLng == true)
        {
            categoryName.text = TextManager.GetText("FRUITS");
        }
        else
        {
            categoryName.text = "FRUITS";
        }
        importedFood = fruits;
        // With a required level of 0, the lock check in DisplayCategorieItems passes for any
        // current level of 0 or more.
        requiredLevelToUse = 0;

        categories.SetActive(false);
        potionsMenu.SetActive(false);
        
        DisplayCategorieItems();
    }

    public void ShowMeals()
    {
        if (TextManager.setLng == true)
        {
            categoryName.text = TextManager.GetText("MEALS");
        }
        else
        {
            categoryName.text = "MEALS";
        }
        importedFood = meals;
        requiredLevelToUse = 19;

        categories.SetActive(false);
        potionsMenu.SetActive(false);
        
        DisplayCategorieItems();
    }

    public void ShowVegetables()
    {
        if (TextManager.setLng == true)
        {
            categoryName.text = TextManager.GetText("VEGETABLES");
        }
        else
        {
            categoryName.text = "VEGETABLES";
        }
        importedFood = vegetables;
        requiredLevelToUse = 0;

        categories.SetActive(false);
        potionsMenu.SetActive(false);
        
        DisplayCategorieItems();
    }

    /// <summary>
    /// Potions use their own potionsMenu instead of DisplayCategorieItems: there is no shelf layout
    /// and no level lock, and the id counters are left as they are. BuyFood recognises this list by
    /// reference and starts the icon at potionDisplays[id].
    /// </summary>
    public void ShowPotions()
    {
        importedFood = potions;

        categories.SetActive(false);
        potionsMenu.SetActive(true);
        cart.SetActive(true);
        LevelManagerScript.Instance.currencyDisplaysHolder.SetActive(false);

        canBuy = true;
        UpdateCurrencyDisplay();
    }

    /// <summary>
    /// Mirrors the main coin and gem texts into the shop's own displays; BuyFood calls it after
    /// LevelManagerScript.UpdateGemAndCoinDisplays has refreshed them.
    /// </summary>
    public void UpdateCurrencyDisplay()
    {
        coinDisplay.text = LevelManagerScript.s_coinDisplay.text;
        gemDisplay.text = LevelManagerScript.s_gemDisplay.text;
    }

    /// <summary>
    /// Charges for importedFood[id] and moves one icon into the basket. Coins are checked first,
    /// and gems are charged only when price is 0 or less, so a video item with price -1 bought
    /// without a video costs its gems. An item with no positive price in either currency returns
    /// without being added unless watchedVideo is set. Example: 100 coins and a price of 30 leaves
    /// 70.
    /// </summary>
    public void BuyFood(int id)
    {
        Debug.Log("buying food");
        if (watchedVideo == false)
        {
            if (importedFood[id].price > 0)
            {
                if (CoinAndLevelManager.totalCoins < importedFood[id].price)
                {
                    PopUpManagerScript.Instance.ShowNotificationPopup("Sorry, you dont have enought coins to buy this item!", false);
                    AudioManager.Instance.PlayItemLockedtSound();
                    return;
                }
                else
                {
                    CoinAndLevelManager.totalCoins -= importedFood[id].price;
                    AudioManager.Instance.PlayItemBoughtSound();
                    LevelManagerScript.UpdateGemAndCoinDisplays(0, 0);
                }
            }
            else if (importedFood[id].gems > 0)
            {
                if (CoinAndLevelManager.totalGems < importedFood[id].gems)
                {
                    PopUpManagerScript.Instance.ShowNotificationPopup("Sorry, you dont have enought gems to buy this item!", true);
                    AudioManager.Instance.PlayItemLockedtSound();
                    return;
                }
                else
                {
                    CoinAndLevelManager.totalGems -= importedFood[id].gems;
                    AudioManager.Instance.PlayItemBoughtSound();
                    LevelManagerScript.UpdateGemAndCoinDisplays(0, 0);
                }
            }
            else
            {
                return;
            }
        }
        

        UpdateCurrencyDisplay();

        Vector3 itemPosition=Vector3.zero;

        // Once every basket slot has received an icon, counting wraps to the first slot and later
        // icons are added as further children of earlier slots.
        if (itemsInBasket == basketItemDisplays.Length)
        {
            itemsInBasket = 0;
        }

        canBuy = true;
        if (canBuy)
        {
            // For multi items, the next unbought shelf icon is hidden and the flying icon starts
            // at its position. Example: id 2 with id2ctrl 0 uses slot 10; after the fifth
            // purchase, slots 10 to 14 are hidden along with the price and video button.
            if (importedFood[id].useMultipleInShop)
            {
                switch (id)
                {
                    case 0:
                        itemDisplays[id * 5 + id0ctrl].gameObject.SetActive(false);
                        itemPosition = itemDisplays[id * 5 + id0ctrl].transform.position;
                        id0ctrl++;
                        if (id0ctrl == 5) { priceDisplays[id].gameObject.SetActive(false); watchVideoButtons[id].SetActive(false); }
                        break;

                    case 1:
                        itemDisplays[id * 5 + id1ctrl].gameObject.SetActive(false);
                        itemPosition = itemDisplays[id * 5 + id1ctrl].transform.position;
                        id1ctrl++;
                        if (id1ctrl == 5) { priceDisplays[id].gameObject.SetActive(false); watchVideoButtons[id].SetActive(false); }
                        break;

                    case 2:
                        itemDisplays[id * 5 + id2ctrl].gameObject.SetActive(false);
                        itemPosition = itemDisplays[id * 5 + id2ctrl].transform.position;
                        id2ctrl++;
                        if (id2ctrl == 5) { priceDisplays[id].gameObject.SetActive(false); watchVideoButtons[id].SetActive(false); }
                        break;

                    case 3:
                        itemDisplays[id * 5 + id3ctrl].gameObject.SetActive(false);
                        itemPosition = itemDisplays[id * 5 + id3ctrl].transform.position;
                        id3ctrl++;
                        if (id3ctrl == 5) { priceDisplays[id].gameObject.SetActive(false); watchVideoButtons[id].SetActive(false); }
                        break;

                    case 4:
                        itemDisplays[id * 5 + id4ctrl].gameObject.SetActive(false);
                        itemPosition = itemDisplays[id * 5 + id4ctrl].transform.position;
                        id4ctrl++;
                        if (id4ctrl == 5) { priceDisplays[id].gameObject.SetActive(false); watchVideoButtons[id].SetActive(false); }
                        break;

                    case 5:
                        itemDisplays[id * 5 + id5ctrl].gameObject.SetActive(false);
                        itemPosition = itemDisplays[id * 5 + id5ctrl].transform.position;
                        id5ctrl++;
                        if (id5ctrl == 5) { priceDisplays[id].gameObject.SetActive(false); watchVideoButtons[id].SetActive(false); }
                        break;

                    case 6:
                        itemDisplays[id * 5 + id6ctrl].gameObject.SetActive(false);
                        itemPosition = itemDisplays[id * 5 + id6ctrl].transform.position;
                        id6ctrl++;
                        if (id6ctrl == 5) { priceDisplays[id].gameObject.SetActive(false); watchVideoButtons[id].SetActive(false); }
                        break;

                    case 7:
                        itemDisplays[id * 5 + id7ctrl].gameObject.SetActive(false);
                        itemPosition = itemDisplays[id * 5 + id7ctrl].transform.position;
                        id7ctrl++;
                        if (id7ctrl == 5) { priceDisplays[id].gameObject.SetActive(false); watchVideoButtons[id].SetActive(false); }
                        break;

                    case 8:
                        itemDisplays[id * 5 + id8ctrl].gameObject.SetActive(false);
                        itemPosition = itemDisplays[id * 5 + id8ctrl].transform.position;
                        id8ctrl++;
                        if (id8ctrl == 5) { priceDisplays[id].gameObject.SetActive(false); watchVideoButtons[id].SetActive(false); }
                        break;
                }

                // Parenting to the current basket slot is what lets CloseSpecificCategoryDisplay
                // later find and destroy the icon.
                newItemBoughtPrefab = Instantiate(itemBoughtPrefab);
                newItemBoughtPrefab.transform.SetParent(basketItemDisplays[itemsInBasket].transform);
                newItemBoughtPrefab.transform.position = itemPosition;
                newItemBoughtPrefab.transform.localScale = Vector3.one;
                newItemBoughtPrefab.GetComponent<Image>().sprite = importedFood[id].icon;
            }
            else
            {
                newItemBoughtPrefab = Instantiate(itemBoughtPrefab);
                newItemBoughtPrefab.transform.SetParent(basketItemDisplays[itemsInBasket].transform);
                // This is a reference comparison, so only the potions list itself takes positions
                // from potionDisplays.
                if (importedFood != potions)
                {
                    newItemBoughtPrefab.transform.position = itemDisplays[id * 5 + 3].transform.position;
                }
                else
                {
                    newItemBoughtPrefab.transform.position = potionDisplays[id].transform.position;
                }                
                newItemBoughtPrefab.transform.localScale = Vector3.one;
                newItemBoughtPrefab.GetComponent<Image>().sprite = importedFood[id].icon;
            }
            canBuy = false;

            // Ownership rises in memory only here; it reaches PlayerPrefs when SaveBoughtFood runs
            // on leaving the category or after eating.
            basketItemDisplays[itemsInBasket].sprite = importedFood[id].icon;
            itemsInBasket++;
            importedFood[id].itemsOwned++;
        }             
    }

    /// <summary>
    /// Keys are the category prefix plus the list index, for example "Meals3". Reordering a list or
    /// renaming a prefix shifts saved counts onto other items.
    /// </summary>
    void SaveBoughtFood()
    {
        // Desserts use the singular prefix Desert, and LoadOwnedFood reads them back with the same
        // spelling.
        for (int i = 0; i < deserts.Count; i++)
        {
            PlayerPrefs.SetInt("Desert" + i, deserts[i].itemsOwned);
        }

        for (int i = 0; i < drinks.Count; i++)
        {
            PlayerPrefs.SetInt("Drinks" + i, drinks[i].itemsOwned);
        }

        for (int i = 0; i < fruits.Count; i++)
        {
            PlayerPrefs.SetInt("Fruits" + i, fruits[i].itemsOwned);
        }

        for (int i = 0; i < fastFood.Count; i++)
        {
            PlayerPrefs.SetInt("FastFood" + i, fastFood[i].itemsOwned);
        }

        for (int i = 0; i < meals.Count; i++)
        {
            PlayerPrefs.SetInt("Meals" + i, meals[i].itemsOwned);
        }

        for (int i = 0; i < vegetables.Count; i++)
        {
            PlayerPrefs.SetInt("Vegetables" + i, vegetables[i].itemsOwned);
        }

        for (int i = 0; i < potions.Count; i++)
        {
            PlayerPrefs.SetInt("Potions" + i, potions[i].itemsOwned);
        }

        for (int i = 0; i < mixerFood.Count; i++)
        {
            PlayerPrefs.SetInt("MixerFood" + i, mixerFood[i].itemsOwned);
        }

        // Flushes all the keys written above to persistent storage in one call.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Restores each item's itemsOwned from the keys SaveBoughtFood writes; PlayerPrefs.GetInt
    /// returns 0 for a missing key, so items that were never saved start at zero.
    /// </summary>
    public void LoadOwnedFood()
    {
        for (int i = 0; i < deserts.Count; i++)
        {
            deserts[i].itemsOwned = PlayerPrefs.GetInt("Desert" + i);
        }

        for (int i = 0; i < drinks.Count; i++)
        {
            drinks[i].itemsOwned = PlayerPrefs.GetInt("Drinks" + i);
        }

        for (int i = 0; i < fruits.Count; i++)
        {
            fruits[i].itemsOwned = PlayerPrefs.GetInt("Fruits" + i);
        }

        for (int i = 0; i < fastFood.Count; i++)
        {
            fastFood[i].itemsOwned = PlayerPrefs.GetInt("FastFood" + i);
        }

        for (int i = 0; i < meals.Count; i++)
        {
            meals[i].itemsOwned = PlayerPrefs.GetInt("Meals" + i);
        }

        for (int i = 0; i < vegetables.Count; i++)
        {
            vegetables[i].itemsOwned = PlayerPrefs.GetInt("Vegetables" + i);
        }

        for (int i = 0; i < potions.Count; i++)
        {
            potions[i].itemsOwned = PlayerPrefs.GetInt("Potions" + i);
        }

        for (int i = 0; i < mixerFood.Count; i++)
        {
            mixerFood[i].itemsOwned = PlayerPrefs.GetInt("MixerFood" + i);
        }
    }

    /// <summary>
    /// Rebuilds ownedFood from every category in a fixed order, desserts through mixer food,
    /// keeping items with a count above zero, then resets the carousel to show the first three.
    /// </summary>
    public void UpdatePlateDisplays()
    {
        EatableFoodScript.canDrag = true;

        ownedFood = new List<Food>();
        displayedItemOnPos = new int[3];
        for (int i = 0; i < deserts.Count; i++)
        {
            if (deserts[i].itemsOwned > 0)
            {
                ownedFood.Add(deserts[i]);
            }
        }

        for (int i = 0; i < drinks.Count; i++)
        {
            if (drinks[i].itemsOwned > 0)
            {
                ownedFood.Add(drinks[i]);
            }
        }

        for (int i = 0; i < fruits.Count; i++)
        {
            if (fruits[i].itemsOwned > 0)
            {
                ownedFood.Add(fruits[i]);
            }
        }

        for (int i = 0; i < fastFood.Count; i++)
        {
            if (fastFood[i].itemsOwned > 0)
            {
                ownedFood.Add(fastFood[i]);
            }
        }

        for (int i = 0; i < meals.Count; i++)
        {
            if (meals[i].itemsOwned > 0)
            {
                ownedFood.Add(meals[i]);
            }
        }

        for (int i = 0; i < vegetables.Count; i++)
        {
            if (vegetables[i].itemsOwned > 0)
            {
                ownedFood.Add(vegetables[i]);
            }
        }

        for (int i = 0; i < potions.Count; i++)
        {
            if (potions[i].itemsOwned > 0)
            {
                ownedFood.Add(potions[i]);
            }
        }
        
        for (int i = 0; i < mixerFood.Count; i++)
        {
            if (mixerFood[i].itemsOwned > 0)
            {
                ownedFood.Add(mixerFood[i]);
            }
        }

        // Plates are re-read from the layout group's children on each call, because AnimatePlate
        // reorders the siblings.
        plates.Clear();
        for (int i = 0; i < plateHolderLayoutGroup.transform.childCount; i++)
        {
            plates.Add(plateHolderLayoutGroup.transform.GetChild(i));
        }

        // Child 0 of each plate is the food icon, and child 1 holds the count Text as its own
        // child 0.
        for (int i = 0; i < plates.Count; i++)
        {
            plates[i].gameObject.SetActive(true);
            plates[i].GetChild(0).gameObject.SetActive(false);
            plates[i].GetChild(0).GetComponent<RectTransform>().localScale = Vector3.one;
            plates[i].GetChild(1).gameObject.SetActive(false);
            plates[i].GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty;
        }
        // The layout needs at least four plates: three visible ones and a hidden spare that
        // NextPlate and PreviousPlate slide in.
        plates[3].gameObject.SetActive(false);
        plateHolderLayoutGroup.childAlignment = TextAnchor.MiddleLeft;

        if (ownedFood.Count == 0)
        {
            plusButton.SetActive(true);
        }
        else
        {
            plusButton.SetActive(false);
        }
        // Plates are named by ownedFood index, such as "0", "1" and "2", so IncreaseHunger can
        // find the plate for an index with Transform.Find. With fewer than three owned items, the
        // remaining plates stay empty and displayedItemOnPos keeps zeros.
        for (int i = 0; i < ownedFood.Count; i++)
        {
            if (i < 3)
            {
                displayedItemOnPos[i] = i;
                plates[i].name = i.ToString();
                plates[i].GetChild(0).name = i.ToString();
                plates[i].GetChild(0).GetComponent<Image>().sprite = ownedFood[i].icon;
                plates[i].GetChild(0).gameObject.SetActive(true);
                plates[i].GetChild(1).GetChild(0).GetComponent<Text>().text = ownedFood[i].itemsOwned.ToString();
                plates[i].GetChild(1).gameObject.SetActive(true);
                plates[i].GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
                plates[i].gameObject.SetActive(true);
            }
        }

        // Scrolling is enabled only when there are more owned items than the three plates can
        // show.
        if (ownedFood.Count > 3)
        {
            nextButton.interactable = true;
            prevButton.interactable = true;
        }
        else
        {
            nextButton.interactable = false;
            prevButton.interactable = false;
        }
    }

    /// <summary>
    /// Scrolls one item back: the rightmost active plate leaves and the spare enters on the left
    /// showing the new left item. Example with five owned items: positions 0,1,2 become 4,0,1 and
    /// the entering plate shows item 4.
    /// </summary>
    public void PreviousPlate()
    {
        if (canClick == true)
        {
            canClick = false;
            plateHolderLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
            // Searching from the end finds the rightmost visible plate; the loop stops before
            // index 0.
            for (int i = plateHolderLayoutGroup.transform.childCount - 1; i > 0; i--)
            {
                if (plateHolderLayoutGroup.transform.GetChild(i).gameObject.activeSelf == true)
                {
                    plateTransformToMoveOut = plateHolderLayoutGroup.transform.GetChild(i).GetComponent<RectTransform>();
                    break;
                }
            }

            // The first inactive child is the spare plate, hidden either by UpdatePlateDisplays or
            // by the previous animation.
            for (int i = 0; i < plateHolderLayoutGroup.transform.childCount; i++)//use for to make sure is 3nd in queue
            {
                if (plateHolderLayoutGroup.transform.GetChild(i).gameObject.activeSelf == false)
                {
                    plateTransformToMoveIn = plateHolderLayoutGroup.transform.GetChild(i).GetComponent<RectTransform>();
                    break;
                }
            }
            displayedItemOnPos[0] = ClampAndModifDisplayedItemsValues(displayedItemOnPos[0], ownedFood.Count, false); //left
            displayedItemOnPos[1] = ClampAndModifDisplayedItemsValues(displayedItemOnPos[1], ownedFood.Count, false);//center
            displayedItemOnPos[2] = ClampAndModifDisplayedItemsValues(displayedItemOnPos[2], ownedFood.Count, false);//right
            StartCoroutine(AnimatePlate(plateTransformToMoveOut, plateTransformToMoveIn, true, displayedItemOnPos[0]));
        }
    }

    RectTransform plateTransformToMoveOut, plateTransformToMoveIn;
    /// <summary>
    /// Cleared while a plate animation runs and set again at its end, so clicks during the
    /// animation are ignored.
    /// </summary>
    bool canClick;

    /// <summary>
    /// Scrolls one item forward: the leftmost active plate leaves and the spare enters on the right
    /// showing the new right item. Example with five owned items: 0,1,2 becomes 1,2,3 and the
    /// entering plate shows item 3.
    /// </summary>
    public void NextPlate()
    {
        if (canClick == true)
        {
            canClick = false;
            plateHolderLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
            for (int i = 0; i < plateHolderLayoutGroup.transform.childCount; i++)
            {
                if (plateHolderLayoutGroup.transform.GetChild(i).gameObject.activeSelf == true)
                {
                    plateTransformToMoveOut = plateHolderLayoutGroup.transform.GetChild(i).GetComponent<RectTransform>();
                    break;
                }
            }

            for (int i = 0; i < plateHolderLayoutGroup.transform.childCount; i++)//use for to make sure is 3nd in queue
            {
                if (plateHolderLayoutGroup.transform.GetChild(i).gameObject.activeSelf == false)
                {
                    plateTransformToMoveIn = plateHolderLayoutGroup.transform.GetChild(i).GetComponent<RectTransform>();
                    break;
                }
            }

            displayedItemOnPos[0] = ClampAndModifDisplayedItemsValues(displayedItemOnPos[0], ownedFood.Count, true);
            displayedItemOnPos[1] = ClampAndModifDisplayedItemsValues(displayedItemOnPos[1], ownedFood.Count, true);
            displayedItemOnPos[2] = ClampAndModifDisplayedItemsValues(displayedItemOnPos[2], ownedFood.Count, true);
            StartCoroutine(AnimatePlate(plateTransformToMoveOut, plateTransformToMoveIn, false, displayedItemOnPos[2]));
        }
    }

    /// <summary>
    /// The next flag decides where the entering plate goes: true puts it first among the siblings,
    /// false puts it last. Content swaps happen at once, while widths change over several frames.
    /// </summary>
    IEnumerator AnimatePlate(RectTransform plateOut, RectTransform plateIn, bool next, int nextIndex)
    {
        float scaleMinus = 150, scalePlus = 0;

        plateIn.gameObject.SetActive(true);
        plateIn.GetChild(0).gameObject.SetActive(true);
        plateIn.GetChild(1).gameObject.SetActive(true);

        plateOut.GetChild(0).gameObject.SetActive(false);
        plateOut.GetChild(1).gameObject.SetActive(false);

        if (next)
        {
            plateIn.SetSiblingIndex(0);
        }
        else
        {
            plateIn.SetSiblingIndex(plateHolderLayoutGroup.transform.childCount - 1);
        }

        // Renaming keeps the plate name equal to the ownedFood index it shows, which
        // IncreaseHunger relies on.
        plateIn.name = nextIndex.ToString();
        plateIn.GetChild(0).name = nextIndex.ToString();
        plateIn.GetChild(0).GetComponent<Image>().sprite = ownedFood[nextIndex].icon;
        plateIn.GetChild(1).GetChild(0).GetComponent<Text>().text = ownedFood[nextIndex].itemsOwned.ToString();

        // The loop runs six frames: the leaving plate narrows 125, 100, 75, 50, 25, 0 while the
        // entering one widens from 20 up to 120.
        while (scaleMinus > 0)
        {
            scaleMinus -= 25f;
            plateOut.sizeDelta = new Vector2(scaleMinus, 120);

            scalePlus += 20f;
            plateIn.sizeDelta = new Vector2(scalePlus, 120);

            yield return oneFrame;
        }
        // Final sizes are set explicitly, and the leaving plate is hidden so it becomes the spare
        // for the next scroll.
        plateOut.sizeDelta = Vector2.zero;
        plateOut.gameObject.SetActive(false);
        plateIn.sizeDelta = new Vector2(120, 120);
        canClick = true;
    }

    /// <summary>
    /// Steps x by one and wraps it inside 0 to max-1. Example with max 5: 4 forward gives 0, and 0
    /// back gives 4. Only one wrap is applied, so x must start in range.
    /// </summary>
    public int ClampAndModifDisplayedItemsValues(int x, int max, bool inc)
    {
        if (inc)
        {
            x++;
        }
        else
        {
            x--;
        }
        if (x == -1)
        {
            x = max - 1;
        }
        else if (x == max)
        {
            x = 0;
        }
        return x;
    }

    /// <summary>
    /// Mixer food is saved here as soon as one is added, without waiting for SaveBoughtFood.
    /// </summary>
    public void AddMixerFoodToOwnedFoodList(int index)
    {
        // Only the mixer keys are rewritten here; the plates pick up the item on the next
        // UpdatePlateDisplays.
        mixerFood[index].itemsOwned++;
        Debug.Log(mixerFood[index].Name);
        for (int i = 0; i < mixerFood.Count; i++)
        {
            PlayerPrefs.SetInt("MixerFood" + i, mixerFood[i].itemsOwned);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// index is a position in ownedFood, the same number used as the plate name.
    /// </summary>
    public void EatFood(int index)
    {
        StartCoroutine(IncreaseHunger(index));
    }

    /// <summary>
    /// Remembers the item, starts the reward video and checks the outcome one second later through
    /// AddFood; the string passed to Invoke must match that method's name.
    /// </summary>
    public void WatchVideoToUnlock(int id)
    {
        tmpFoodId = id;
        AdManager.ShowRewardVideo();
        Invoke("AddFood", 1f);
    }

    int tmpFoodId;
    /// <summary>
    /// When the video finished, watchedVideo makes BuyFood skip payment for tmpFoodId; the flag is
    /// cleared afterwards whatever the outcome.
    /// </summary>
    void AddFood()
    {
        if (AdManager.didFinishWatchingVideo)
        {
            watchedVideo = true;
            BuyFood(tmpFoodId);
            AdManager.FlurryStackedEvent("WatchedVideo", "FoodShelf");
        }
        else
        {
            PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
        watchedVideo = false;
    }

    /// <summary>
    /// Item indices shown on the left, centre and right plates; allocated by UpdatePlateDisplays
    /// and shifted by NextPlate and PreviousPlate.
    /// </summary>
    int[] displayedItemOnPos;
    /// <summary>
    /// Consumes one of ownedFood[index]. The count drops before any effect and the plate named by
    /// the index is looked up. Then either a potion effect or the gradual hunger refill is applied,
    /// followed by XP equal to restores, a save and a plate rebuild.
    /// </summary>
    IEnumerator IncreaseHunger(int index)
    {        
        ownedFood[index].itemsOwned -= 1;

        int ctrl = 0;
        // The hunger percentage is shown for potions too, and it is hidden again once the effect
        // has run.
        LevelManagerScript.Instance.hungerPercent.gameObject.SetActive(true);

        RectTransform t = plateHolderLayoutGroup.transform.Find(index.ToString()).GetComponent<RectTransform>();

        // Potions are picked by exact name; a name ending in Potion that matches none of the four
        // still uses up the item without any effect.
        if (ownedFood[index].Name.EndsWith("Potion"))
        {
            if (ownedFood[index].Name == "Hunger Potion")
            {
                LevelManagerScript.Instance.DrinkHungerPotionFromKitchen();
            }
            else if (ownedFood[index].Name == "Max Potion")
            {
                LevelManagerScript.Instance.DrinkMAXPotion();
            }
            else if (ownedFood[index].Name == "Energy Potion")
            {
                LevelManagerScript.Instance.DrinkSleepPotionFromKitchen();
            }
            else if (ownedFood[index].Name == "Happiness Potion")
            {
                LevelManagerScript.Instance.DrinkHappinessPotionFromKitchen();
            }
        }
        else
        {
            // The loop runs restores times, adding 0.01 per frame and clamping to 1. Example:
            // restores 20 from 0.5 gives 0.7 after 20 frames.
            while (ctrl < ownedFood[index].restores)
            {
                ctrl++;
                S_HungerManager.currentHungerLevel += 0.01f;
                S_HungerManager.currentHungerLevel = Mathf.Clamp01(S_HungerManager.currentHungerLevel);
                LevelManagerScript.Instance.hungerDisplay.fillAmount = S_HungerManager.currentHungerLevel;
                LevelManagerScript.Instance.hungerPercent.text = Mathf.CeilToInt(S_HungerManager.currentHungerLevel*100).ToString()+"%";

                yield return oneFrame;
            }
        }

        t.GetChild(1).GetChild(0).GetComponent<Text>().text = ownedFood[index].itemsOwned.ToString();
        t.GetChild(0).localScale = Vector3.one;

        // XP rises by the item's restores value for potions as well as for food.
        LevelManagerScript.Instance.XpChange(ownedFood[index].restores);

        // The removal is followed by a full rebuild, which also leaves out items with a zero count
        // and sends the carousel back to the first three items.
        if (ownedFood[index].itemsOwned == 0)
        {
            ownedFood.RemoveAt(index);
        }
        UpdatePlateDisplays();
        SaveBoughtFood();

        LevelManagerScript.Instance.hungerPercent.gameObject.SetActive(false);

        yield return new WaitForSeconds(1);
        EatableFoodScript.canDrag = true;
        yield return new WaitForSeconds(0.25f);
    }
}
