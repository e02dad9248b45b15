using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests : GameTest
{
    [Fact]
    public void Explore()
    {
        LevelManagerScript level = StartScene();
        Seconds(10);
        foreach (var e in Host.Errors) Console.WriteLine("ERR " + e);
        Console.WriteLine(level.hungerDisplay.fillAmount + " " + level.hungerPercent.text);
        Assert.Empty(Host.Errors);
    }

    /// <summary>Scene 1 as its file holds it: the data loaded, camera, sound, ads, popups, wardrobe, kitchen and the level manager.</summary>
    LevelManagerScript StartScene()
    {
        JsonParserScript loader = Make<JsonParserScript>(active: false);
        loader.imageFill = null;
        loader.gameObject.SetActive(true);
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        AudioManager audio = Make<AudioManager>(active: false);
        for (int i = 0; i < 3; i++) Child<AudioSource>(audio.transform);
        audio.gameObject.SetActive(true);
        Make<NativeADControl>();
        PopUpManagerScript popups = Make<PopUpManagerScript>();
        MakeWardrobe();

        LevelManagerScript level = Make<LevelManagerScript>(active: false);
        level.managerPrefab = popups.gameObject;
        level.kitchenMenu = MakeKitchen().gameObject;
        Host.Fill(level.sceneManagaerRef.AddComponent<AudioRecorderScript>());
        level.character.AddComponent<Animator>();
        level.character.AddComponent<BooAnimatorScript>();
        level.sleepButton.gameObject.AddComponent<Image>();
        level.activateSpinButton.AddComponent<Animator>();
        level.activateSpinButton.AddComponent<Button>();
        Child<Image>(level.activateSpinButton.transform);
        for (int i = 0; i < 5; i++) Add(ref level.roomButtons, Child<Button>(level.canvas));
        for (int i = 0; i < 2; i++) Add(ref level.wcButtons, Child<Button>(level.canvas));
        level.sleepButton.onClick.AddListener(level.BedroomLightSwitch);
        foreach (GameObject hidden in new[] { level.IAPDiamonds, level.exitMenu, level.darknessObj, level.mixerMenu })
            hidden.SetActive(false);
        level.livingRoomScale = level.kitchenScale = level.toaletScale = level.bedroomScale = 1f;
        level.initialHappinesValue = level.initialHungerValue = level.initialWcValue = level.initialSleepValue = 1f;
        level.hungerDeclarationRatePerMin = level.wcDeclarationRatePerMin = level.sleepDeclarationRatePerMin = 60f;
        level.happinesDeclarationRatePerMin = 30f;
        level.sleepIncreasePerMin = 300f;
        level.timeInerval = 1f;
        level.levelUpPopupPrefab = MakeLevelUpPopup().gameObject;
        level.gameObject.SetActive(true);
        Frames(1);
        return level;
    }

    static void MakeWardrobe()
    {
        AssetManagerScript wardrobe = Make<AssetManagerScript>(active: false);
        foreach (var list in new[] { wardrobe.clothesAssets, wardrobe.furAssets, wardrobe.eyesAssets })
            list.Add(new TextureAsset { Name = "Basic" });
        wardrobe.hatsAssets.Add(new TextureAsset { Name = "No hat", model = new GameObject("hat") });
        wardrobe.glassesAssets.Add(new TextureAsset { Name = "No glasses", model = new GameObject("glasses") });
        Child<Transform>(wardrobe.hatPositions);
        Child<Transform>(wardrobe.glassesPositions);
        wardrobe.gameObject.SetActive(true);
    }

    static KitchenShopScript MakeKitchen()
    {
        KitchenShopScript kitchen = Make<KitchenShopScript>();
        for (int i = 0; i < 4; i++)
        {
            Transform plate = Child<Image>(kitchen.plateHolderLayoutGroup.transform).transform;
            Child<Image>(plate);
            Child<Text>(Child<Image>(plate).transform);
        }
        return kitchen;
    }

    static LevelUpPopupScript MakeLevelUpPopup()
    {
        LevelUpPopupScript popup = Make<LevelUpPopupScript>(active: false);
        popup.gameObject.AddComponent<RectTransform>();
        for (int i = 0; i < 6; i++)
        {
            Add(ref popup.itemButtons, Child<Button>(popup.transform));
            Add(ref popup.itemNameDisplays, Child<Text>(popup.transform));
        }
        popup.gameObject.SetActive(true);
        return popup;
    }

    static T Child<T>(Transform parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
