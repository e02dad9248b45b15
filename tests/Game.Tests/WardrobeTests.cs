/*
 * Checks that the pet can try on, buy and wear wardrobe items in five categories. MainScene builds
 * the popups, an inventory with one-sprite arrays, the wardrobe and the level. Each category gets
 * the seven items of the items table. Open shows the panel and a category, NextAsset and
 * PreviousAsset step through its items, and Worn reads what the pet has on. Buying goes through
 * ShowBuyDialog and the popup's yes button. The tests then check coins, gems and the PlayerPrefs
 * keys, and that choices survive Restart, starting from the 500 coins and 20 gems the expected
 * values imply.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WardrobeTests : GameTest
{
    // Each category holds these seven items: level required, coin price, gem price, gem price to buy before the level.
    static readonly int[,] items =
    {
        { 0, 0, 0, 0 }, { 1, 100, 0, 0 }, { 1, 100, 5, 0 }, { 1, 600, 0, 0 }, { 1, 0, 30, 0 }, { 3, 0, 10, 15 }, { 5, 0, 10, 30 },
    };

    LevelManagerScript level;
    AssetManagerScript wardrobe;

    /// <summary>The loader, then the main scene with the wardrobe and the shop pop-ups; every Start has run.</summary>
    void MainScene()
    {
        Load();
        Make<Camera>("Main Camera").gameObject.AddComponent<Animator>();
        Make<NativeADControl>();
        MakeAudio();
        PopUpManagerScript popups = Make<PopUpManagerScript>();
        popups.adaptLookShopPopup = Popup();
        popups.notificationPopup = Popup();
        popups.levleNotHightEnoughPopup = Popup();

        // The inventory is created inactive so that every Sprite array is filled before it is
        // activated.
        InventoryManager inventory = Make<InventoryManager>(active: false);
        // Each Sprite[] field gets one sprite named after the field.
        foreach (FieldInfo field in typeof(InventoryManager).GetFields())
            if (field.FieldType == typeof(Sprite[])) field.SetValue(inventory, new[] { new Sprite { name = field.Name } });
        inventory.gameObject.SetActive(true);

        // The wardrobe is also built inactive, so its item lists and per-item displays exist
        // before it is activated.
        wardrobe = Make<AssetManagerScript>(active: false);
        wardrobe.clothesAssets = Items("clothes", null);
        wardrobe.furAssets = Items("fur", null);
        wardrobe.eyesAssets = Items("eyes", null);
        wardrobe.hatsAssets = Items("hat", wardrobe.hatPositions);
        wardrobe.glassesAssets = Items("glasses", wardrobe.glassesPositions);
        // Adds one holder, name text, price text, level text, currency image and lock per table
        // row, seven of each. Each price text also gets its own parent object.
        for (int i = 0; i < items.GetLength(0); i++)
        {
            Add(ref wardrobe.assetHolders, new GameObject("Holder" + i));
            Add(ref wardrobe.assetNameDisplays, new GameObject("Name" + i).AddComponent<Text>());
            Add(ref wardrobe.assetPriceDisplays, new GameObject("Price" + i).AddComponent<Text>());
            wardrobe.assetPriceDisplays[i].transform.SetParent(new GameObject("PriceHolder" + i).transform);
            Add(ref wardrobe.reqLvltDisplays, new GameObject("Level" + i).AddComponent<Text>());
            Add(ref wardrobe.currencyDisplays, new GameObject("Currency" + i).AddComponent<Image>());
            Add(ref wardrobe.assetLocks, new GameObject("Lock" + i));
        }
        wardrobe.gameObject.SetActive(true);

        level = MakeLevel();
        level.sceneManagaerRef.AddComponent<AudioRecorderScript>();
        level.roomButtons = new[] { new GameObject("LivingroomButton").AddComponent<Button>() };
        level.timeInerval = 60f;
        level.gameObject.SetActive(true);
        Frames(1);
    }

    /// <summary>A texture per item, or a model per item with its fitting place under positions.</summary>
    static List<TextureAsset> Items(string category, Transform positions)
    {
        var list = new List<TextureAsset>();
        for (int i = 0; i < items.GetLength(0); i++)
        {
            var item = new TextureAsset { Name = category + " " + i, lvlRequired = items[i, 0], price = items[i, 1], gems = items[i, 2], altPrice = items[i, 3] };
            // Texture categories get a texture named after the item. Hats and glasses get a model
            // plus a "Place i" child at x = i under their positions transform.
            if (positions == null) item.texture = new Texture2D { name = item.Name };
            else
            {
                item.model = new GameObject(item.Name);
                var place = new GameObject("Place" + i);
                place.transform.SetParent(positions);
                place.transform.localPosition = new Vector3(i, 0, 0);
            }
            list.Add(item);
        }
        return list;
    }

    void Open(string category)
    {
        wardrobe.ShowAdaptAssetPanel();
        if (category == "clothes") wardrobe.AdaptClothes();
        if (category == "fur") wardrobe.AdaptFur();
        if (category == "eyes") wardrobe.AdaptEyes();
        if (category == "hat") wardrobe.AdaptHats();
        if (category == "glasses") wardrobe.AdaptGlasses();
    }

    /// <summary>What the pet wears from the category: the texture on its material or the model on its head.</summary>
    string Worn(string category)
    {
        if (category == "clothes") return wardrobe.suitMat.mainTexture.name;
        // Fur counts as worn only when the eye cap shows the same texture as the fur material.
        if (category == "fur") return wardrobe.eyeCap.mainTexture == wardrobe.furMat.mainTexture ? wardrobe.furMat.mainTexture.name : "eye cap differs";
        if (category == "eyes") return wardrobe.eyesMat.mainTexture.name;
        Transform parent = category == "hat" ? wardrobe.hatModelParent : wardrobe.glassesModelParent;
        // Takes the newest child. For hat item 1 the place is at x = 1 and the clone is named "hat
        // 1", giving "1 hat 1".
        Transform model = parent.GetChild(parent.childCount - 1);
        return model.localPosition.x + " " + model.name.Replace("(Clone)", "");
    }

    static PopupReferences Shown(GameObject popup) { return popup.GetComponent<PopupReferences>(); }

    [Theory]
    [InlineData("clothes", "clothes 1")]
    [InlineData("fur", "fur 1")]
    [InlineData("eyes", "eyes 1")]
    [InlineData("hat", "1 hat 1")]
    [InlineData("glasses", "1 glasses 1")]
    public void PetTriesOnBuysAndWearsAnItemAfterARestart(string category, string worn)
    {
        MainScene();
        Open(category);
        wardrobe.NextAsset();
        Assert.Equal(worn, Worn(category));
        // Item 1 costs 100 coins, so its price display reads "100".
        Assert.Equal("100", wardrobe.assetPriceDisplays[1].text);

        wardrobe.ShowBuyDialog();
        Click(Shown(PopUpManagerScript.Instance.newAdaptLookShopPopup).yesButton);
        // Buying costs 500 − 100 = 400 coins.
        Assert.Equal("400", level.coinDisplay.text);
        wardrobe.ShowBuyDialog();
        wardrobe.CloseAdaptAssetsMenu();
        wardrobe.GoBackToLivingroo();

        // After Restart, the scene is rebuilt, so the item still being worn and the 400 coins can
        // only come from saved state.
        Restart();
        MainScene();
        Assert.Equal(worn, Worn(category));
        Assert.Equal("400", level.coinDisplay.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GlassesStillInTheHandAreReplacedAndTheHatStays()
    {
        MainScene();
        Open("hat");
        // Opening glasses after hats and stepping once leaves one glasses model in the hand.
        Open("glasses");
        wardrobe.NextAsset();
        Frames(1);
        Assert.Equal(1, wardrobe.hand.childCount);
        Open("hat");
        Open("glasses");
        Frames(1);

        // Opening both categories again must replace those glasses, not add a second pair, and
        // must keep exactly one hat.
        Assert.Equal(1, wardrobe.hatModelParent.childCount);
        Assert.Equal(1, wardrobe.hand.childCount + wardrobe.glassesModelParent.childCount);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Item 1 costs 100 coins, giving 400. Item 2 is charged only its 5 gems, leaving 15 gems and
    /// 500 coins. Item 3's 600 coins and item 4's 30 gems are more than the starting balance, so
    /// they show the named shortfall.
    /// </summary>
    [Theory]
    [InlineData(1, 400, 20, null)]
    [InlineData(2, 500, 15, null)]
    [InlineData(3, 500, 20, "coins")]
    [InlineData(4, 500, 20, "gems")]
    public void ItemsCostCoinsOrGemsAndAShortfallBuysNothing(int item, int coins, int gems, string missing)
    {
        MainScene();
        Open("clothes");
        for (int i = 0; i < item; i++) wardrobe.NextAsset();
        wardrobe.ShowBuyDialog();
        if (missing == null) Click(Shown(PopUpManagerScript.Instance.newAdaptLookShopPopup).yesButton);
        else Assert.Equal("Sorry, you dont have enought " + missing + " to buy this item!", Shown(PopUpManagerScript.Instance.newNotificationPopup).firstText.text);

        Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
        Assert.Equal(gems, PlayerPrefs.GetInt("gems"));
        // A "clothes N" key marks the item as owned and is written only when the purchase goes
        // through.
        Assert.Equal(missing == null, PlayerPrefs.HasKey("clothes " + item));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LockedItemsWaitForTheirLevelOrAreBoughtEarlyWithGemsAndStayOwned()
    {
        MainScene();
        Open("clothes");
        // Going back from item 0 wraps to item 6, whose level of 5 keeps it locked, and then to
        // item 5.
        wardrobe.PreviousAsset();
        Assert.True(wardrobe.assetLocks[6].activeSelf);
        wardrobe.PreviousAsset();
        Assert.True(wardrobe.assetLocks[5].activeSelf);
        wardrobe.ShowBuyDialog();
        PopupReferences early = Shown(PopUpManagerScript.Instance.newlevleNotHightEnoughPopup);
        // The early-buy popup shows the item name, the required level 3 and the early gem price of
        // 15.
        Assert.Equal(new[] { "clothes 5", "3", "15" }, new[] { early.firstText.text, early.secondText.text, early.thirdText.text });
        Click(early.yesButton);
        // 20 − 15 = 5 gems, and item 5 is unlocked.
        Assert.Equal(5, PlayerPrefs.GetInt("gems"));
        Assert.False(wardrobe.assetLocks[5].activeSelf);

        wardrobe.NextAsset();
        wardrobe.ShowBuyDialog();
        // Item 6's early price of 30 is more than the 5 gems left. A shortfall notice shows after
        // a frame, and no key is saved.
        Click(Shown(PopUpManagerScript.Instance.newlevleNotHightEnoughPopup).yesButton);
        Frames(1);
        Assert.Equal("Sorry, you dont have enought gems to buy this item!", Shown(PopUpManagerScript.Instance.newNotificationPopup).firstText.text);
        Assert.False(PlayerPrefs.HasKey("clothes 6"));

        Restart();
        MainScene();
        Open("clothes");
        // Five steps from item 0 reach item 5, which stays unlocked after the restart. Opening its
        // buy dialog charges nothing more, and the chosen index 5 is stored under the suit
        // material's name.
        for (int i = 0; i < 5; i++) wardrobe.NextAsset();
        Assert.False(wardrobe.assetLocks[5].activeSelf);
        wardrobe.ShowBuyDialog();
        Assert.Equal(5, PlayerPrefs.GetInt("gems"));
        Assert.Equal(5, PlayerPrefs.GetInt(wardrobe.suitMat.name));
        Assert.Empty(Host.Errors);
    }
}
