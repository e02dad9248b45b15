/*
 * Tests for buying food in the kitchen shop, feeding the pet by dragging food, making meals in the
 * mixer and buying room decorations, run in a hand-built main scene. Every test sets PlayerPrefs
 * first and then calls StartGame. StartGame runs the loader, creates the scene objects, fills the
 * component fields the scripts read, and stores the level manager, shop, mixer, inventory and
 * popup manager in fields. Tests then drive the scripts through their public methods and pointer
 * handlers and let time pass with Frames and Seconds. They check displays, PlayerPrefs keys and
 * popups. Restart followed by a second StartGame shows what survives through PlayerPrefs alone.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The kitchen food shop, feeding, the mixer and room decoration, in the main scene as the loader
/// leaves it: the level manager runs its own Awake and Start, so coins, gems, level and needs come
/// from its managers and PlayerPrefs.
/// </summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// Reassigned by every StartGame, so after Restart these fields point at the newly built
    /// objects.
    /// </summary>
    LevelManagerScript level;
    KitchenShopScript kitchen;
    MixerMenuScript mixer;
    InventoryManager inventory;
    PopUpManagerScript popups;
    /// <summary>
    /// Inactive holder created in StartGame. Prefab parents each popup template under it, so the
    /// templates never run as live scene objects.
    /// </summary>
    Transform prefabs;

    [Fact]
    public void KitchenShopSellsFoodForCoinsAndGemsOntoThePlates()
    {
        // A fresh save: the expected 490 coins and 17 gems are 500 less the Apple's 10 coins, and
        // 20 less the Melon's 3 gems.
        StartGame();
        OpenShop();

        kitchen.ShowDeserts();
        // The Cake needs level 15. At the starting level, the lock and the required level are
        // shown instead of the cart.
        Assert.True(kitchen.Lock.activeSelf);
        Assert.Equal("15", kitchen.reqLevelDisplay.text);
        Assert.False(kitchen.cart.activeSelf);
        kitchen.CloseSpecificCategoryDisplay();

        kitchen.ShowFruits();
        Assert.False(kitchen.Lock.activeSelf);
        // Each price slot holds amount text as child 0 and a currency image as child 1. The Melon
        // costs gems only, so it shows the diamond sprite.
        Assert.Equal("10", kitchen.priceDisplays[0].GetChild(0).GetComponent<Text>().text);
        Assert.Same(kitchen.diamondSprite, kitchen.priceDisplays[1].GetChild(1).GetComponent<Image>().sprite);
        kitchen.BuyFood(0);
        kitchen.BuyFood(1);
        // The second basket slot starts clear right after the purchase and is expected to be white
        // 40 frames later.
        Assert.Equal(Color.clear, kitchen.basketItemDisplays[1].color);
        Frames(40);
        Assert.Equal(Color.white, kitchen.basketItemDisplays[1].color);
        Assert.Equal(("490", "17"), (kitchen.coinDisplay.text, kitchen.gemDisplay.text));
        kitchen.CloseSpecificCategoryDisplay();
        // Closed twice, once for the fruit category and once for the shop menu opened by OpenShop.
        kitchen.CloseSpecificCategoryDisplay();

        // Plates fill in purchase order. The names are those NamedSprite gave each food's icon.
        Assert.Equal(new[] { "Apple", "Melon" }, PlateIcons(2));
        Assert.Equal("1", PlateCount(0));
        // Owned counts are saved under the category name plus the item index, so the Melon (index
        // 1) is "Fruits1".
        Assert.Equal((490, 17, 1), (PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("Fruits1")));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DraggingFoodToThePetsMouthFeedsIt()
    {
        // Two Apples saved beforehand so that plate 0 still holds one after the pet eats.
        PlayerPrefs.SetInt("Fruits0", 2);
        StartGame();
        level.GoToKitchen();
        Frames(1);

        DragFood(0, kitchen.petMouth.position);
        Seconds(4);

        // Compared to three decimals. Hunger starts at initialHungerValue 0.5 from StartGame, and
        // the Apple was built with restores 20.
        Assert.Equal(0.7f, level.hungerDisplay.fillAmount, 3);
        Assert.Equal("20/100", level.xpDisplay.text);
        Assert.Equal("1", PlateCount(0));
        Assert.Equal(1, PlayerPrefs.GetInt("Fruits0"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThePetsEyesFollowADraggedFoodAndLookBackWhereTheyWere()
    {
        PlayerPrefs.SetInt("Fruits0", 2);
        StartGame();
        level.GoToKitchen();
        // Raised so the eye turns visibly within the ten drag frames below.
        level.leftEye.RotationSpeed = 10f;
        Frames(1);

        EatableFoodScript food = kitchen.plates[0].GetChild(0).GetComponent<EatableFoodScript>();
        // (2, -2, 0) is away from petMouth at (0, 2, 0). The pointer event and Input.mousePosition
        // carry the same screen point.
        var pointer = new PointerEventData { position = Camera.main.WorldToScreenPoint(new Vector3(2f, -2f, 0f)) };
        Input.mousePosition = pointer.position;
        food.OnBeginDrag(pointer);
        for (int i = 0; i < 10; i++) { food.OnDrag(pointer); Frames(1); }
        Assert.True(level.leftEye.transform.rotation != Quaternion.identity);
        food.OnEndDrag(pointer);
        Seconds(1);

        // Checked for exact identity, one second after the drag ends.
        Assert.True(level.leftEye.transform.rotation == Quaternion.identity);
    }

    [Fact]
    public void APotionFromTheKitchenLevelsUpOnceAndCarriesTheRest()
    {
        // Level 2 with xp 197. Plate 0 holds the only potion BuildKitchen defines. The test
        // expects level 3, "33/300" and 610 coins, which is 110 more than the saved 500.
        SavedGame(2, 500, 20);
        PlayerPrefs.SetInt("xp", 197);
        PlayerPrefs.SetFloat("lastHappinesLevel", 0.64f);
        PlayerPrefs.SetInt("Potions0", 1);
        StartGame();
        level.GoToKitchen();
        Frames(1);

        DragFood(0, kitchen.petMouth.position);
        Seconds(25);

        Assert.Equal("3", level.levelDisplay.text);
        Assert.Equal("33/300", level.xpDisplay.text);
        Assert.Equal((3, 33, 610), (PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("xp"), PlayerPrefs.GetInt("coins")));
    }

    [Fact]
    public void MixerMakesAMealFromItsIngredients()
    {
        StartGame();
        level.GoToKitchen();
        kitchen.mixerMenu.SetActive(true);

        // A 700-pixel swipe to the left. With screens set to 3, the snap positions are 0, 0.5 and
        // 1, so one screen's move gives 0.5.
        Input.mousePosition = new Vector3(900f, 500f);
        mixer.scrollSnap.OnBeginDrag(new PointerEventData());
        Input.mousePosition = new Vector3(200f, 500f);
        mixer.scrollSnap.OnEndDrag(new PointerEventData());
        Frames(20);
        Assert.Equal(0.5f, mixer.scrollSnap.GetComponent<ScrollRect>().horizontalNormalizedPosition);

        // The Salad's three ingredients, with 1.2 seconds after each so the mixer's steps can run
        // before the next tap.
        foreach (string ingredient in new[] { "Tomato", "Lettuce", "Cucumber" })
        {
            mixer.CheckIfHasIngredient(ingredient);
            Seconds(1.2f);
        }

        Assert.True(mixer.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("MealDoneAnim"));
        // 500 less mealTotalPrices[0], the Salad's 50.
        Assert.Equal(450, PlayerPrefs.GetInt("coins"));
        mixer.CloseMixerMenu();
        Assert.Equal(new[] { "Salad" }, PlateIcons(1));
        Assert.Equal("1", PlateCount(0));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnIngredientTappedTwiceCountsOnceTowardsTheMeal()
    {
        StartGame();
        level.GoToKitchen();
        kitchen.mixerMenu.SetActive(true);

        // The repeated Tomato must not count toward the meal. After two distinct ingredients no
        // coins are taken and no meal is saved, and the Cucumber completes it.
        foreach (string ingredient in new[] { "Tomato", "Tomato", "Lettuce" })
        {
            mixer.CheckIfHasIngredient(ingredient);
            Seconds(1.2f);
        }
        Assert.Equal((500, 0), (PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("MixerFood0")));
        mixer.CheckIfHasIngredient("Cucumber");
        Seconds(1.2f);
        Assert.Equal((450, 1), (PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("MixerFood0")));
    }

    [Fact]
    public void MealArrowsTurnOneMealAtATime()
    {
        StartGame();
        level.GoToKitchen();
        kitchen.mixerMenu.SetActive(true);

        // Only two meals exist. Going back from the Salad brings the Soup to the holder's first
        // child, and going forward returns the Salad.
        mixer.PreviousMeal();
        Assert.Equal("Soup", mixer.mealHolder.GetChild(0).name);
        mixer.NextMeal();
        Assert.Equal("Salad", mixer.mealHolder.GetChild(0).name);
    }

    [Fact]
    public void BoughtBedroomDecorationIsBackAfterARestart()
    {
        // Level 7 clears item 1's required level 6 but not item 2's 16.
        SavedGame(playerLevel: 7, coins: 500, gems: 20);
        StartGame();
        level.GoToBedroom();
        inventory.ShowAdaptLookMenu();
        inventory.ManageBedroom_WallAsset();

        Assert.Equal(new[] { "Small Poster", "Star Stickers", "Dream Catcher", "Night Sky Painting" }, Texts(inventory.itemNames));
        // Item 3 is priced 16 in gems, as its currency image shows below.
        Assert.Equal(new[] { "0", "300", "800", "16" }, Texts(inventory.itemPrices));
        Assert.Equal(new[] { "0", "6", "16", "26" }, Texts(inventory.reqLevelDisplays));
        Assert.Same(inventory.gemSprite, inventory.currencyDisplays[3].sprite);
        inventory.NextItem();
        Assert.False(inventory.locks[1].activeSelf);
        // The first ShowBuyDialog opens the purchase popup and Yes pays 300 coins. The second call
        // applies the sprite, whose name comes from the reflection fill in BuildInventory (field
        // name plus index 1).
        inventory.ShowBuyDialog();
        Click(popups.newAdaptLookShopPopup.GetComponent<PopupReferences>().yesButton);
        inventory.ShowBuyDialog();
        Assert.Equal("bedroom_wallAssets1", inventory.bedroom_wallAsset.sprite.name);

        // Only PlayerPrefs carries over: the rebuilt scene must show the bought sprite and 500 −
        // 300 = 200 coins.
        Restart();
        StartGame();
        Assert.Equal("bedroom_wallAssets1", inventory.bedroom_wallAsset.sprite.name);
        Assert.Equal("200", level.coinDisplay.text);
        inventory.ManageBedroom_WallAsset();
        Assert.True(inventory.currentlyUsed.activeSelf);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Level 14 is one below the Desserts' 15 and stays locked, while level 15 opens them. The
    /// default arm sends Vegetables to ShowVegetables.
    /// </summary>
    [Theory]
    [InlineData("Desserts", 14, "15")]
    [InlineData("Desserts", 15, null)]
    [InlineData("FastFood", 8, "9")]
    [InlineData("Meals", 18, "19")]
    [InlineData("Drinks", 26, "27")]
    [InlineData("Vegetables", 1, null)]
    public void FoodCategoriesAreLockedBelowTheirLevel(string category, int playerLevel, string requiredLevel)
    {
        SavedGame(playerLevel, coins: 500, gems: 20);
        StartGame();
        OpenShop();
        Action open = category switch
        {
            "Desserts" => kitchen.ShowDeserts,
            "FastFood" => kitchen.ShowFastFood,
            "Meals" => kitchen.ShowMeals,
            "Drinks" => kitchen.ShowDrinks,
            _ => kitchen.ShowVegetables,
        };
        open();

        // The lock and the cart are expected to be exclusive: exactly one of them is shown.
        Assert.Equal(requiredLevel != null, kitchen.Lock.activeSelf);
        Assert.Equal(requiredLevel == null, kitchen.cart.activeSelf);
        if (requiredLevel != null) Assert.Equal(requiredLevel, kitchen.reqLevelDisplay.text);
    }

    /// <summary>
    /// Item 0 is the Apple (10 coins) and item 1 the Melon (3 gems). Both failing rows have less
    /// than the price (5 coins, 2 gems) and expect balances unchanged and nothing owned.
    /// </summary>
    [Theory]
    [InlineData(0, 500, 20, 490, 20, null)]
    [InlineData(1, 500, 20, 500, 17, null)]
    [InlineData(0, 5, 20, 5, 20, "Sorry, you dont have enought coins to buy this item!")]
    [InlineData(1, 500, 2, 500, 2, "Sorry, you dont have enought gems to buy this item!")]
    public void FoodCostsItsCoinOrGemPrice(int item, int coins, int gems, int coinsLeft, int gemsLeft, string notice)
    {
        SavedGame(1, coins, gems);
        StartGame();
        OpenShop();
        kitchen.ShowFruits();
        kitchen.BuyFood(item);
        kitchen.CloseSpecificCategoryDisplay();

        Assert.Equal((coinsLeft, gemsLeft), (PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("gems")));
        Assert.Equal(notice == null ? 1 : 0, PlayerPrefs.GetInt("Fruits" + item));
        // The null-conditional gives null when no notification popup was made, matching the rows
        // with a null notice.
        Assert.Equal(notice, popups.newNotificationPopup?.GetComponent<PopupReferences>().firstText.text);
        if (notice == null) return;
        Assert.Contains(AudioManager.Instance.itemLockedSound, AudioManager.Instance.effectsAsrc.oneShots);
        Click(popups.newNotificationPopup.GetComponent<PopupReferences>().okButton);
        // Closing the notice opens the diamond store only after a gem shortfall.
        Assert.Equal(item == 1, level.IAPDiamonds.activeSelf);
    }

    [Theory]
    [InlineData(true, 1, null)]
    [InlineData(false, 0, "Something went wrong while you were watching video")]
    public void VideoFoodIsGivenForAWatchedVideo(bool watched, int owned, string notice)
    {
        StartGame();
        AdManager ads = Make<AdManager>();
        OpenShop();
        kitchen.ShowFruits();
        // The Cherry was built with price −1 and 2 gems, and its slot shows "2".
        Assert.Equal("2", kitchen.priceDisplays[2].GetChild(0).GetComponent<Text>().text);
        kitchen.CloseSpecificCategoryDisplay();

        // After this call the Cherry's video button replaces its price display.
        ads.IzAS_statusRewardVideo();
        kitchen.ShowFruits();
        Assert.True(kitchen.watchVideoButtons[2].activeSelf);
        Assert.False(kitchen.priceDisplays[2].gameObject.activeSelf);
        kitchen.WatchVideoToUnlock(2);
        // AndroidJavaObject.Calls records the names passed to Java calls, so the request is seen
        // without a device.
        Assert.Contains("ShowRewardVide0", AndroidJavaObject.Calls);
        if (watched) ads.IzAS_OdgledaoVideo();
        Seconds(1.1f);
        kitchen.CloseSpecificCategoryDisplay();

        // The Cherry is owned only when the watched-video callback ran. Coins and gems are
        // untouched either way.
        Assert.Equal(owned, PlayerPrefs.GetInt("Fruits2"));
        Assert.Equal((500, 20), (PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("gems")));
        Assert.Equal(notice, popups.newNotificationPopup?.GetComponent<PopupReferences>().firstText.text);
    }

    [Fact]
    public void OwnedFoodCountsAreKeptAcrossARestart()
    {
        // Two Salads are saved. The Apple bought here lands on plate 0 and the Salads on plate 1,
        // of which one is then eaten.
        PlayerPrefs.SetInt("MixerFood0", 2);
        StartGame();
        OpenShop();
        kitchen.ShowFruits();
        kitchen.BuyFood(0);
        kitchen.CloseSpecificCategoryDisplay();
        kitchen.CloseSpecificCategoryDisplay();
        Frames(1);
        DragFood(1, kitchen.petMouth.position);
        Seconds(2);

        Restart();
        StartGame();
        level.GoToKitchen();
        // After the restart, both counts and the 490 coins are read back from PlayerPrefs.
        Assert.Equal(new[] { "Apple", "Salad" }, PlateIcons(2));
        Assert.Equal(("1", "1"), (PlateCount(0), PlateCount(1)));
        Assert.Equal("490", level.coinDisplay.text);
    }

    [Theory]
    [InlineData(0.96f, true)]
    [InlineData(0.5f, false)]
    public void FoodGoesBackToThePlateWhenThePetIsFullOrItMissesTheMouth(float hunger, bool dropAtMouth)
    {
        // One row is nearly full and drops at the mouth, and the other is half full and drops away
        // from it. Both expect the food back at its plate with no hunger, count or xp change.
        PlayerPrefs.SetInt("Fruits0", 2);
        PlayerPrefs.SetFloat("lastHungerLevel", hunger);
        StartGame();
        level.GoToKitchen();
        Frames(1);

        DragFood(0, dropAtMouth ? kitchen.petMouth.position : new Vector3(2f, -2f, 0f));
        Seconds(2);

        Assert.Equal(hunger, level.hungerDisplay.fillAmount, 3);
        Assert.Equal("2", PlateCount(0));
        Assert.Equal(Vector3.zero, kitchen.plates[0].GetChild(0).localPosition);
        // xp is static on CoinAndLevelManager, so it is read without an instance.
        Assert.Equal(0, CoinAndLevelManager.xp);
    }

    [Fact]
    public void MixerRefusesAMealThePlayerCannotPayFor()
    {
        // 30 coins is less than the Salad's 50.
        SavedGame(1, coins: 30, gems: 20);
        StartGame();
        level.GoToKitchen();
        kitchen.mixerMenu.SetActive(true);

        foreach (string ingredient in new[] { "Tomato", "Lettuce", "Cucumber" })
        {
            mixer.CheckIfHasIngredient(ingredient);
            Seconds(1.2f);
        }
        // An extra half second so the refusal popup exists before it is read.
        Seconds(0.5f);

        Assert.Equal("Sorry, you dont have enought coins to make this item!", popups.newNotificationPopup.GetComponent<PopupReferences>().firstText.text);
        Assert.Equal((30, 0), (PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("MixerFood0")));
        // Both meals stay shown, and nothing is saved under MixerFood0.
        Assert.True(mixer.meals[0].activeSelf && mixer.meals[1].activeSelf);
    }

    [Theory]
    [InlineData(20, 8, true)]
    [InlineData(5, 5, false)]
    public void LockedDecorationIsOfferedEarlyForGems(int gems, int gemsLeft, bool unlocked)
    {
        // Level 1 is below item 1's level 6. The early offer costs 12 gems, so 20 leaves 8, while
        // 5 is too few and is left unchanged.
        SavedGame(1, coins: 500, gems: gems);
        StartGame();
        inventory.ShowAdaptLookMenu();
        inventory.ManageBedroom_WallAsset();
        inventory.NextItem();
        Assert.True(inventory.locks[1].activeSelf);

        inventory.ShowBuyDialog();
        PopupReferences offer = popups.newlevleNotHightEnoughPopup.GetComponent<PopupReferences>();
        // The offer popup shows the item name, its required level and its gem price.
        Assert.Equal(("Star Stickers", "6", "12"), (offer.firstText.text, offer.secondText.text, offer.thirdText.text));
        Assert.Same(popups.diamondSprite, offer.currencyDisplay.sprite);
        Click(offer.yesButton);
        Frames(1);

        Assert.Equal((500, gemsLeft), (PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("gems")));
        Assert.Equal(unlocked, inventory.clickToUse.activeSelf);
        Assert.Equal(!unlocked, inventory.locks[1].activeSelf);
        Assert.Equal(!unlocked, popups.newNotificationPopup != null);
        if (unlocked) return;
        Click(popups.newNotificationPopup.GetComponent<PopupReferences>().okButton);
        Assert.True(level.IAPDiamonds.activeSelf);
    }

    /// <summary>
    /// Level 26 clears every item. Item 3 costs 16 gems (20 leaves 4, 10 is too few). Item 2 costs
    /// 800 coins, more than 500.
    /// </summary>
    [Theory]
    [InlineData(3, 20, 500, 4, null)]
    [InlineData(3, 10, 500, 10, "Sorry, you dont have enought gems to buy this item!")]
    [InlineData(2, 20, 500, 20, "Sorry, you dont have enought coins to buy this item!")]
    public void DecorationCostsItsCoinOrGemPrice(int item, int gems, int coinsLeft, int gemsLeft, string notice)
    {
        SavedGame(26, coins: 500, gems: gems);
        StartGame();
        inventory.ShowAdaptLookMenu();
        inventory.ManageBedroom_WallAsset();
        for (int i = 0; i < item; i++) inventory.NextItem();

        inventory.ShowBuyDialog();
        // When a notice is expected, ShowBuyDialog raises it directly, so there is no purchase
        // popup to confirm.
        if (notice == null) Click(popups.newAdaptLookShopPopup.GetComponent<PopupReferences>().yesButton);

        Assert.Equal((coinsLeft, gemsLeft), (PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("gems")));
        Assert.Equal(notice == null, inventory.clickToUse.activeSelf);
        Assert.Equal(notice, popups.newNotificationPopup?.GetComponent<PopupReferences>().firstText.text);
    }

    [Fact]
    public void ClosingACoinNoticeAfterACoinPurchaseLeavesTheGemStoreShut()
    {
        // Item 1 takes 300 of the 500 coins. The 200 left are short of item 2's 800, so the coin
        // notice appears, and its OK must not open IAPDiamonds.
        SavedGame(26, coins: 500, gems: 20);
        StartGame();
        inventory.ShowAdaptLookMenu();
        inventory.ManageBedroom_WallAsset();
        inventory.NextItem();
        inventory.ShowBuyDialog();
        Click(popups.newAdaptLookShopPopup.GetComponent<PopupReferences>().yesButton);
        inventory.NextItem();
        inventory.ShowBuyDialog();
        Click(popups.newNotificationPopup.GetComponent<PopupReferences>().okButton);

        Assert.Equal(200, PlayerPrefs.GetInt("coins"));
        Assert.False(level.IAPDiamonds.activeSelf);
    }

    /// <summary>A game saved at an earlier start, with its level, coins and gems.</summary>
    static void SavedGame(int playerLevel, int coins, int gems)
    {
        // Stores the current time as the DateTime.ToBinary value written as a string.
        PlayerPrefs.SetString("lastStart", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetInt("level", playerLevel);
        PlayerPrefs.SetInt("coins", coins);
        PlayerPrefs.SetInt("gems", gems);
    }

    /// <summary>
    /// The loader parses the data and loads scene 1; then the scene's objects are built and its
    /// first frame runs (the level manager enters the living room).
    /// </summary>
    void StartGame()
    {
        // The loop waits at most 30 frames for scene 1 and goes on even if it never becomes
        // active.
        Make<JsonParserScript>();
        for (int i = 0; i < 30 && SceneManager.GetActiveScene().buildIndex != 1; i++) Frames(1);
        prefabs = new GameObject("prefabs").transform;
        prefabs.gameObject.SetActive(false);
        // Camera.main finds cameras by the "MainCamera" tag, and DragFood converts world points
        // through it.
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        MakeAudio();
        popups = Make<PopUpManagerScript>();
        // Templates for the popups the tests later read through newNotificationPopup and similar
        // fields.
        popups.notificationPopup = Prefab<PopupReferences>();
        popups.adaptLookShopPopup = Prefab<PopupReferences>();
        popups.levleNotHightEnoughPopup = Prefab<PopupReferences>();
        Make<NativeADControl>();

        level = MakeLevel();
        // Hunger starts at 0.5, the base for the feeding expectations, and the timer interval is
        // 1.
        level.initialHungerValue = 0.5f;
        level.timeInerval = 1f;
        level.IAPDiamonds.SetActive(false);
        level.sceneManagaerRef.AddComponent<AudioRecorderScript>();
        for (int i = 0; i < 4; i++) Add(ref level.roomButtons, Child(level.transform, "room" + i).AddComponent<Button>());
        for (int i = 0; i < 2; i++) Child(level.currencyDisplaysHolder.transform, "currency" + i).AddComponent<RectTransform>();
        // Activated only after its fields are filled, so its Awake and Start see the finished
        // setup.
        level.gameObject.SetActive(true);

        kitchen = BuildKitchen();
        level.kitchenMenu = kitchen.gameObject;
        mixer = BuildMixer();
        kitchen.mixerMenu = level.mixerMenu = mixer.gameObject;
        inventory = BuildInventory();
        Frames(1);
    }

    void OpenShop()
    {
        level.GoToKitchen();
        kitchen.ShowKitchenShopMenu();
    }

    KitchenShopScript BuildKitchen()
    {
        // Built inactive and activated at the end, after every list and display it reads is in
        // place.
        KitchenShopScript shop = Make<KitchenShopScript>(active: false);
        shop.kitchen = shop.gameObject;
        shop.fruits.AddRange(new[] { FoodItem("Apple", 10, 0, 20), FoodItem("Melon", 0, 3, 30), FoodItem("Cherry", -1, 2, 10) });
        shop.deserts.Add(FoodItem("Cake", 40, 0, 25));
        shop.mixerFood.AddRange(new[] { FoodItem("Salad", 0, 0, 15), FoodItem("Soup", 0, 0, 15) });
        shop.potions.Add(FoodItem("Happiness Potion", 0, 5, 0));
        // Three price slots, each with amount, currency and restores children in that order, plus
        // a video button per slot.
        for (int i = 0; i < 3; i++)
        {
            Transform price = Child(shop.transform, "price" + i).transform;
            Child(price, "amount").AddComponent<Text>();
            Child(price, "currency").AddComponent<Image>();
            Child(price, "restores").AddComponent<Text>();
            Add(ref shop.priceDisplays, price);
            Add(ref shop.watchVideoButtons, Child(shop.transform, "video" + i));
        }
        // Fifteen food displays, all placed at y = 3.
        for (int i = 0; i < 15; i++)
        {
            Image item = Add(ref shop.itemDisplays, Child(shop.foodDisplayMenu.transform, "item" + i).AddComponent<Image>());
            item.transform.position = new Vector3(0f, 3f, 0f);
        }
        for (int i = 0; i < 4; i++) Add(ref shop.basketItemDisplays, Child(shop.cart.transform, "basket" + i).AddComponent<Image>());
        shop.itemBoughtPrefab = Prefab<ShopPanelDropdownFood>();
        shop.itemBoughtPrefab.AddComponent<Image>();
        // Four plates. Child 0 is the draggable icon, and child 1 is the count holder whose text
        // child PlateCount reads.
        for (int i = 0; i < 4; i++)
        {
            Transform plate = Child(shop.plateHolderLayoutGroup.transform, "plate" + i).AddComponent<RectTransform>();
            GameObject icon = Child(plate, "icon");
            icon.AddComponent<Image>();
            icon.AddComponent<EatableFoodScript>();
            Child(Child(plate, "count").transform, "text").AddComponent<Text>();
        }
        Child(shop.eyeLookTarget, "neck target");
        // The drop target for feeding.
        shop.petMouth.position = new Vector3(0f, 2f, 0f);
        shop.gameObject.SetActive(true);
        return shop;
    }

    MixerMenuScript BuildMixer()
    {
        MixerMenuScript menu = Make<MixerMenuScript>(active: false);
        menu.gameObject.AddComponent<Animator>();
        menu.resetButton.AddComponent<Animator>();
        menu.scrollSnap.gameObject.AddComponent<ScrollRect>();
        // Three screens give the snap steps of 0.5 checked in the mixer test.
        menu.scrollSnap.screens = 3;
        menu.movingObject.gameObject.AddComponent<Image>();
        menu.mixerPos.anchoredPosition = new Vector2(0f, 200f);
        // Index 0 prices the Salad and index 1 the Soup, matching the meal order below.
        menu.mealTotalPrices = new[] { 50, 60 };
        menu.doneMealsSprites = new[] { new Sprite(), new Sprite() };
        Add(ref menu.meals, Meal(menu.mealHolder, "Salad", "Tomato", "Lettuce", "Cucumber"));
        Add(ref menu.meals, Meal(menu.mealHolder, "Soup", "Tomato", "Carrot", "Onion"));
        foreach (string ingredient in new[] { "Tomato", "Lettuce", "Cucumber", "Carrot", "Onion" })
        {
            // Five ingredient buttons, all at y = 500.
            RectTransform button = Add(ref menu.ingredientsPositions, Child(menu.transform, ingredient + "Button").AddComponent<RectTransform>());
            button.gameObject.AddComponent<Image>();
            button.position = new Vector3(0f, 500f, 0f);
        }
        return menu;
    }

    /// <summary>A meal of three ingredients (each with its tick) and four more parts: seven children.</summary>
    static GameObject Meal(Transform holder, string name, params string[] ingredients)
    {
        // Children run in order: ingredients first, then picture, name, price and frame.
        GameObject meal = Child(holder, name);
        foreach (string ingredient in ingredients) Child(Child(meal.transform, ingredient).transform, "tick");
        foreach (string part in new[] { "picture", "name", "price", "frame" }) Child(meal.transform, part);
        return meal;
    }

    InventoryManager BuildInventory()
    {
        InventoryManager manager = Make<InventoryManager>();
        // Reflection fills each public Sprite[] field with four sprites named after the field plus
        // an index 0 to 3. That is how sprite names such as "bedroom_wallAssets1" arise.
        foreach (FieldInfo field in typeof(InventoryManager).GetFields())
            if (field.FieldType == typeof(Sprite[]))
                field.SetValue(manager, new[] { NamedSprite(field.Name + 0), NamedSprite(field.Name + 1), NamedSprite(field.Name + 2), NamedSprite(field.Name + 3) });
        // Four item slots with name, price, level, currency and lock displays. Texts reads them in
        // this order.
        for (int i = 0; i < 4; i++)
        {
            Add(ref manager.itemDisplays, Child(manager.itemHolder, "item" + i));
            Add(ref manager.itemNames, Child(manager.itemHolder, "name" + i).AddComponent<Text>());
            Add(ref manager.itemPrices, Child(Child(manager.itemHolder, "price" + i).transform, "amount").AddComponent<Text>());
            Add(ref manager.reqLevelDisplays, Child(manager.itemHolder, "level" + i).AddComponent<Text>());
            Add(ref manager.currencyDisplays, Child(manager.itemHolder, "currency" + i).AddComponent<Image>());
            Add(ref manager.locks, Child(manager.itemHolder, "lock" + i));
        }
        return manager;
    }

    static Food FoodItem(string name, int price, int gems, int restores)
    {
        // The icon is named after the food, so PlateIcons can compare names.
        return new Food { Name = name, price = price, gems = gems, restores = restores, icon = NamedSprite(name) };
    }

    static Sprite NamedSprite(string name) { return new Sprite { name = name }; }

    /// <summary>A prefab: kept under an inactive holder, outside the running scene.</summary>
    GameObject Prefab<T>() where T : Component
    {
        // Given a RectTransform and placed under the inactive holder.
        T prefab = Make<T>();
        prefab.gameObject.AddComponent<RectTransform>();
        prefab.transform.SetParent(prefabs);
        return prefab.gameObject;
    }

    void DragFood(int plate, Vector3 dropAt)
    {
        // Begins, drags once and ends at the same point, so the drop point alone decides the
        // outcome.
        EatableFoodScript food = kitchen.plates[plate].GetChild(0).GetComponent<EatableFoodScript>();
        var pointer = new PointerEventData { position = Camera.main.WorldToScreenPoint(dropAt) };
        Input.mousePosition = pointer.position;
        food.OnBeginDrag(pointer);
        food.OnDrag(pointer);
        food.OnEndDrag(pointer);
    }

    static string[] Texts(Text[] texts) { return Array.ConvertAll(texts, text => text.text); }

    /// <summary>
    /// Child 1 of a plate is the count holder, and its child 0 carries the text.
    /// </summary>
    string PlateCount(int plate) { return kitchen.plates[plate].GetChild(1).GetChild(0).GetComponent<Text>().text; }

    string[] PlateIcons(int count)
    {
        var names = new string[count];
        // Reads the first count plates in order and fails if a plate's icon has no sprite.
        for (int i = 0; i < count; i++) names[i] = kitchen.plates[i].GetChild(0).GetComponent<Image>().sprite.name;
        return names;
    }
}
