/*
 * Tests the main scene's menus by building scene 1 by hand once the real loader has parsed the
 * data. StartMainScene runs Load until build index 1 is active, then creates the camera, sound,
 * ads, a kitchen with four potions, prefabs held under an inactive holder, and the level manager,
 * and runs one frame. Tests call the menus' public methods or simulate presses and messages,
 * advance engine time, and check texts, fill amounts, saved PlayerPrefs and an empty error log.
 * Restart saves PlayerPrefs and resets statics and engine, so a following StartMainScene behaves
 * as a later start of the game.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main pet scene's menus: toilet and shower, potions, the spin wheel and the balloon, settings,
/// exit and rate prompts, and the language of the kitchen shop.
/// </summary>
public class MainSceneMenusTests : GameTest
{
    /// <summary>
    /// These references are reassigned on every StartMainScene, so after a Restart they point at
    /// the newly built scene.
    /// </summary>
    LevelManagerScript level;
    AudioManager audio;
    AdManager adManager;
    KitchenShopScript kitchen;
    SettingsMenuScript settings;
    ShowerRoomScript shower;
    UsePotionScript potionPanel;
    PopupReferences notice, balloonPopup;
    Camera cam;
    Transform prefabs;

    [Fact]
    public void ToiletAndShowerRaiseHygieneAndTheWashPaysBonusCoins()
    {
        StartMainScene(hygiene: 0.31f);

        // Starting hygiene is 0.31. The toilet brings it to 0.6 within five seconds and shows the
        // pet again.
        level.UseWC();
        Seconds(5);
        Assert.Equal("60%", level.wcPercent.text);
        Assert.True(level.character.activeSelf);
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("lastWcLevel"), 3);

        level.GoToShowerRoom();
        // bodyFoamPrefab is built with one FoamPiece. Once the shower has placed the body foam,
        // GetChild(0).GetChild(0) reaches that piece.
        GameObject foam = shower.bodyFoamParent.GetChild(0).GetChild(0).gameObject;
        // Rub the sponge over the pet, then drag the shower head so the water hits the foam.
        Press(shower.sponge.position);
        // The trigger is delivered by message with the sponge's own collider, so the sponge counts
        // as touching the foam without any physics step.
        foam.SendMessage("OnTriggerEnter", shower.sponge.GetComponent<BoxCollider>());
        Release();
        Seconds(1);
        Press(shower.movingShowerPart.position);
        // Dragging the pointer 50 pixels while the shower head is held turns the water effect on
        // within two frames.
        Input.mousePosition += new Vector3(50, 0, 0);
        Frames(2);
        Assert.True(shower.waterEffect.activeSelf);
        // Two particle hits on the foam raise hygiene from 60% to 61%.
        foam.SendMessage("OnParticleCollision", shower.waterEffect);
        foam.SendMessage("OnParticleCollision", shower.waterEffect);
        Assert.Equal("61%", level.wcPercent.text);
        Release();
        Seconds(5);

        // After the wash finishes, hygiene is saved as 0.6065 and the bonus coins bring coins to
        // 505, both on screen and in PlayerPrefs.
        Assert.Equal(0.6065f, PlayerPrefs.GetFloat("lastWcLevel"), 4);
        Assert.Equal("505", level.coinDisplay.text);
        Assert.Equal(505, PlayerPrefs.GetInt("coins"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PotionsFillANeedForGemsOrAWatchedVideo()
    {
        // Needs of 0.45 are low enough for the happiness potion button to show.
        StartMainScene(happiness: 0.45f, hunger: 0.45f);
        Assert.True(level.happinesPotionButton.activeSelf);

        // Panel index 3 fills happiness, following the index-to-bar mapping used further down. Its
        // price text reads 3, so gems drop to 17 after paying.
        level.ShowUsePotionPanel(3);
        Assert.Equal("3", potionPanel.buyWithGems.transform.GetChild(0).GetComponent<Text>().text);
        Click(potionPanel.buyWithGems);
        Seconds(2);
        Assert.Equal(1f, level.happinesDisplay.fillAmount);
        Assert.False(level.happinesPotionButton.activeSelf);
        Assert.Equal("17", level.gemDisplay.text);
        Assert.Equal(17, PlayerPrefs.GetInt("gems"));

        // With a reward video ready, panel 0 hides its gem button. The ad button goes through the
        // video and only fills hunger after the completion callback, with the gem count unchanged.
        adManager.IzAS_statusRewardVideo();
        level.ShowUsePotionPanel(0);
        Assert.False(potionPanel.buyWithGems.gameObject.activeSelf);
        Click(potionPanel.buyWithAd);
        Assert.Contains("ShowRewardVide0", AndroidJavaObject.Calls);
        adManager.IzAS_OdgledaoVideo();
        Seconds(2);
        Assert.Equal(1f, level.hungerDisplay.fillAmount);
        Assert.Equal(17, PlayerPrefs.GetInt("gems"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(16, 60f, 2)]
    [InlineData(0, 270f, 3)]
    public void DailySpinPaysThePotionItLandsOnAndStartsTheTenHourCountdown(int seed, float angle, int potion)
    {
        StartMainScene();
        Button spinButton = level.activateSpinButton.GetComponent<Button>();
        Assert.True(spinButton.interactable);

        // With these seeds the wheel stops on slot 2, the hunger potion, or on the odd slot 9, the happiness potion.
        UnityEngine.Random.InitState(seed);
        // Seconds(17) covers the whole spin. The wheel's three curves, built in BuildSpinMenu, run
        // straight from 0 to 1.
        level.ShowSpinMenu();
        SpinWheel wheel = level.newSpinMenu.GetComponent<SpinWheel>();
        wheel.StartSpinning();
        Seconds(17);
        Assert.Equal(angle, wheel.transform.eulerAngles.z, 1);
        Assert.True(wheel.potionWons.gameObject.activeSelf);
        // The prize is stored in two places: the PlayerPrefs key Potions plus its index, and the
        // item count of the kitchen potion at that index.
        Assert.Equal(1, PlayerPrefs.GetInt("Potions" + potion));
        Assert.Equal(1, kitchen.potions[potion].itemsOwned);

        wheel.Claim();
        Seconds(1);
        // Claim destroys the spin menu. Unity's overloaded == makes a destroyed object compare
        // equal to null.
        Assert.True(level.newSpinMenu == null);
        Assert.False(spinButton.interactable);
        // One second of engine time has passed since the claim, so the ten-hour countdown shows
        // 09:59:59.
        Assert.Equal("09:59:59", level.spinTimer.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SettingsRenameThePetSwitchSoundsAndNotificationsAndOpenTheTutorial()
    {
        StartMainScene();
        settings.ShowSettingsMenu(false);
        settings.ChangePetName();
        // Until renamed, the input field shows the pet's name Jerry.
        Assert.Equal("Jerry", settings.inputFieldText.text);
        settings.inputFieldText.text = "Boo";
        settings.SetNewPetName();
        // One toggle of each mutes music and effects but stores 1 in musicOn and effectsOn. In
        // these prefs, 1 marks a switched-off sound. FloatNotif keeps the notification choice as
        // the text false.
        settings.ChangeMusicState();
        settings.ChangeEffectsState();
        settings.ChangeNotificationState();

        Assert.Equal("Boo", settings.petNameDisplay.text);
        Assert.True(Source(0).mute);
        Assert.True(Source(1).mute);
        Assert.False(settings.notificationToggle.activeSelf);
        Assert.Equal("Boo", PlayerPrefs.GetString("PetName"));
        Assert.Equal(1, PlayerPrefs.GetInt("musicOn"));
        Assert.Equal(1, PlayerPrefs.GetInt("effectsOn"));
        Assert.Equal("false", PlayerPrefs.GetString("FloatNotif"));

        settings.ShowTutorial();
        Assert.Equal((int)ScenesIndexes.Tutorial, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BackShowsTheExitMenuAndTheThirdStartAsksForARating()
    {
        // Three starts in a row, each after a Restart except the first. The rate prompt appears on
        // the third.
        for (int start = 1; start <= 3; start++)
        {
            if (start > 1) Restart();
            StartMainScene();
        }
        Assert.True(level.rateMenu.activeSelf);

        // Each Escape takes one step: the first closes the rate prompt, the second opens the exit
        // menu and hides the pet, the third closes it and shows the pet again.
        Escape();
        Assert.False(level.rateMenu.activeSelf);
        Assert.False(level.exitMenu.activeSelf);
        Escape();
        Assert.True(level.exitMenu.activeSelf);
        Assert.False(level.character.activeSelf);
        Escape();
        Assert.False(level.exitMenu.activeSelf);
        Assert.True(level.character.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChosenLanguageNamesTheShopCategoriesAndHoldsAfterARestart()
    {
        StartMainScene();
        // The half second after switching to German comes before the shop is opened. After a
        // Restart the drinks category is still German, so the choice is saved.
        settings.ChangeLanguage("de");
        Seconds(0.5f);
        kitchen.ShowKitchenShopMenu();
        kitchen.ShowFruits();
        Assert.Equal("OBST", kitchen.categoryName.text);

        Restart();
        StartMainScene();
        kitchen.ShowKitchenShopMenu();
        kitchen.ShowDrinks();
        Assert.Equal("GETRÄNKE", kitchen.categoryName.text);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Potion 0 costs 6 gems and potion 3 costs 3. Exactly the price buys the potion, fills its bar
    /// and leaves 0 gems. One gem short leaves bar and gems unchanged and shows the notice.
    /// </summary>
    [Theory]
    [InlineData(0, 6, true)]
    [InlineData(0, 5, false)]
    [InlineData(3, 2, false)]
    public void PotionForGemsNeedsItsWholePrice(int potion, int gems, bool bought)
    {
        // A lastStart of now means no time away is charged on this start. Bars other than hygiene
        // start at 0.2, so a full bar can only come from the purchase.
        ReturningPlayer(gems);
        StartMainScene(0.2f, 0.2f, 1f, 0.2f);

        level.ShowUsePotionPanel(potion);
        Click(potionPanel.buyWithGems);
        Seconds(1);

        // Index 0 fills hunger, 2 fills sleep and any other index fills happiness.
        Image bar = potion == 0 ? level.hungerDisplay : potion == 2 ? level.sleepDisplay : level.happinesDisplay;
        Assert.Equal(bought ? 1f : 0.2f, bar.fillAmount, 3);
        Assert.Equal(bought ? 0 : gems, PlayerPrefs.GetInt("gems"));
        Assert.Equal(bought ? "" : "You dont have enogh gems to buy this item!", notice.firstText.text);
    }

    /// <summary>
    /// First case: 9.5 hours minus 0.5 s ago plus 1.5 s played is 9.5 h + 1 s, leaving 30 min − 1
    /// s, shown as 00:29:59. Second case: 10 h − 1.5 s ago plus 3.5 s played passes the ten hours,
    /// so the spin is due.
    /// </summary>
    [Theory]
    [InlineData(9.5 * 3600 - 0.5, 1.5f, false, "00:29:59")]
    [InlineData(10 * 3600 - 1.5, 3.5f, true, null)]
    [InlineData(10 * 3600 + 60, 1.5f, true, null)]
    public void SpinComesBackTenHoursAfterTheLastSpin(double secondsAgo, float played, bool due, string timer)
    {
        // The spin time is stored as the DateTime's binary form written as text, the same form
        // ReturningPlayer uses for lastStart.
        PlayerPrefs.SetString("lastSpinTime", DateTime.Now.AddSeconds(-secondsAgo).ToBinary().ToString());
        StartMainScene();
        Seconds(played);

        Assert.Equal(due, level.activateSpinButton.GetComponent<Button>().interactable);
        Assert.Equal(!due, level.spinTimer.gameObject.activeSelf);
        if (!due) Assert.Equal(timer, level.spinTimer.text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BalloonLeadsToASpinOnlyAfterAWatchedVideo(bool watched)
    {
        StartMainScene();
        // A ready reward video makes the balloon appear within a second. The press is placed at
        // its world position converted by the camera.
        adManager.IzAS_statusRewardVideo();
        Seconds(1);
        Assert.True(level.baloon.activeSelf);
        Press(level.baloon.transform.position);
        Release();
        Seconds(2);
        Click(balloonPopup.yesButton);
        // Only the video-completion callback opens the spin menu. Without it, the notice reports
        // the failed video and no menu is created.
        if (watched) adManager.IzAS_OdgledaoVideo();
        Seconds(1.5f);

        Assert.Equal(watched, level.newSpinMenu != null);
        Assert.Equal(watched ? "" : "Something went wrong while you were watching video", notice.firstText.text);
        if (!watched) return;
        // A balloon spin leaves the daily countdown alone.
        level.newSpinMenu.GetComponent<SpinWheel>().Close();
        // Closing a spin won from the balloon must not write lastSpinTime, so the daily countdown
        // is left alone.
        Assert.False(PlayerPrefs.HasKey("lastSpinTime"));
        Assert.True(level.character.activeSelf);
    }

    [Fact]
    public void RatePromptComesBackEveryThirdStartUntilRated()
    {
        // Nine starts. The prompt is declined on the third start and shows again on the sixth.
        // Rating there stops it, so start nine has none.
        var prompted = new List<int>();
        for (int start = 1; start <= 9; start++)
        {
            if (start > 1) Restart();
            StartMainScene();
            if (!level.rateMenu.activeSelf) continue;
            prompted.Add(start);
            if (start == 3) level.DontRate();
            else level.RateApp();
        }
        Assert.Equal(new[] { 3, 6 }, prompted);
    }

    [Fact]
    public void SavedSettingsHoldOnTheNextStartAndSwitchBackOn()
    {
        // All three switches are turned off and the game restarted. They must still be off after
        // the restart, and one more toggle of each turns them back on, which stores 0 and true.
        StartMainScene();
        settings.ChangeMusicState();
        settings.ChangeEffectsState();
        settings.ChangeNotificationState();
        Restart();
        StartMainScene();

        Assert.True(Source(0).mute);
        Assert.True(Source(1).mute);
        Assert.False(settings.musicToggle.activeSelf);
        Assert.False(settings.notificationToggle.activeSelf);

        settings.ChangeMusicState();
        settings.ChangeEffectsState();
        settings.ChangeNotificationState();
        Assert.False(Source(0).mute);
        Assert.False(Source(1).mute);
        Assert.Equal(0, PlayerPrefs.GetInt("musicOn"));
        Assert.Equal("true", PlayerPrefs.GetString("FloatNotif"));
    }

    /// <summary>
    /// Switching away from German to English or to French both give the English category name.
    /// </summary>
    [Theory]
    [InlineData("en")]
    [InlineData("fr")]
    public void ShopShowsEnglishAgainAfterSwitchingAwayFromGerman(string language)
    {
        StartMainScene();
        settings.ChangeLanguage("de");
        settings.ChangeLanguage(language);
        kitchen.ShowKitchenShopMenu();
        kitchen.ShowFruits();
        Assert.Equal("FRUITS", kitchen.categoryName.text);
    }

    /// <summary>
    /// Runs the loader until it opens scene 1, then builds what scene 1 holds for these menus and
    /// runs its first frame. Needs start at the given values on a first start.
    /// </summary>
    void StartMainScene(float happiness = 1f, float hunger = 1f, float hygiene = 1f, float sleep = 1f)
    {
        // Load runs the real loader until scene 1 is active. Everything after it is built into
        // that scene.
        Load();

        // The prefab holder stays inactive, so prefabs under it are not started until the game
        // instantiates copies.
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        cam = Child<Camera>(null, "Main Camera");
        cam.tag = "MainCamera";
        // The camera sits at z −10 so Press can convert world positions on the z = 0 plane to
        // screen points.
        cam.transform.position = new Vector3(0, 0, -10);
        audio = MakeAudio();
        adManager = Make<AdManager>();
        Make<NativeADControl>();

        // The kitchen stays inactive until its four potions are added in order. Indices 0 to 3 are
        // then the ones the spin and potion tests use.
        kitchen = Make<KitchenShopScript>(active: false);
        foreach (string potion in new[] { "Max Potion", "Energy Potion", "Hunger Potion", "Happiness Potion" })
            kitchen.potions.Add(new Food { Name = potion });
        kitchen.gameObject.SetActive(true);

        level = MakeLevel();
        level.sceneManagaerRef.AddComponent<AudioRecorderScript>();
        level.exitMenu.SetActive(false);
        level.IAPDiamonds.SetActive(false);
        level.kitchenMenu = kitchen.gameObject;
        // With timeInerval at 1, the level manager's timed updates come once per engine second.
        level.timeInerval = 1f;
        level.wcIncreasePerMin = 6f;
        level.initialHappinesValue = happiness;
        level.initialHungerValue = hunger;
        level.initialWcValue = hygiene;
        level.initialSleepValue = sleep;
        // Five room buttons and two toilet buttons are given to the level manager as top-level
        // objects.
        for (int i = 0; i < 5; i++) Add(ref level.roomButtons, Child<Button>(null, "Room" + i));
        for (int i = 0; i < 2; i++) Add(ref level.wcButtons, Child<Button>(null, "WC" + i));
        level.baloon.name = "Baloon";
        level.baloon.AddComponent<BoxCollider>();
        level.baloon.AddComponent<Animator>();
        level.baloon.transform.position = new Vector3(-2, 3, 0);
        level.usingToaletPrefab = Prefab<Animator>("UsingToilet").gameObject;
        BuildPopups();
        BuildPotionPanel();
        BuildSpinMenu();
        BuildShower();
        level.gameObject.SetActive(true);

        // One look for every room part the wardrobe restores at its start.
        InventoryManager inventory = Make<InventoryManager>(active: false);
        // Every public Sprite[] field of the wardrobe gets a single sprite, so each room part has
        // one look to restore.
        foreach (FieldInfo field in typeof(InventoryManager).GetFields())
            if (field.FieldType == typeof(Sprite[])) field.SetValue(inventory, new[] { new Sprite() });
        inventory.gameObject.SetActive(true);
        settings = Make<SettingsMenuScript>();
        Frames(1);
    }

    void BuildPopups()
    {
        // The popup manager prefab carries the notification and balloon popups. Tests read notice
        // and balloonPopup to check texts and press buttons.
        PopUpManagerScript manager = Prefab<PopUpManagerScript>("Managers");
        notice = Prefab<PopupReferences>("Notification");
        balloonPopup = Prefab<PopupReferences>("BalloonPopup");
        manager.notificationPopup = notice.gameObject;
        manager.baloonPopupPrefab = balloonPopup.gameObject;
        level.managerPrefab = manager.gameObject;
    }

    void BuildPotionPanel()
    {
        potionPanel = Prefab<UsePotionScript>("PotionPanel");
        potionPanel.gameObject.AddComponent<Animator>();
        // The gem button needs a Text child, because the test reads its price from the button's
        // first child.
        Child<Text>(potionPanel.buyWithGems.transform, "Price");
        level.potionMenuPrefab = potionPanel.gameObject;
    }

    void BuildSpinMenu()
    {
        SpinWheel wheel = Prefab<SpinWheel>("SpinMenu");
        // The wheel gets twelve prize slots, numbered 0 to 11.
        for (int i = 0; i < 12; i++) wheel.prize.Add(i);
        for (int i = 0; i < 3; i++) wheel.animationCurves.Add(new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        wheel.itemWonBg.AddComponent<RectTransform>();
        Child<Image>(wheel.itemWonBg.transform, "Shine");
        Child<Image>(wheel.itemWonBg.transform, "Rays");
        wheel.wheelHolder.AddComponent<RectTransform>();
        Child<Image>(wheel.potionWons, "Potion");
        level.spinMenuPrefab = wheel.gameObject;
    }

    void BuildShower()
    {
        // The shower room is made inactive. The level manager receives it as showerRoomHolder and
        // shows it when the player enters.
        shower = Make<ShowerRoomScript>("ShowerRoom", false);
        shower.gameObject.AddComponent<AudioSource>();
        PlaceCollider(shower.sponge, "Sponge", new Vector3(2, -3, 0));
        PlaceCollider(shower.movingShowerPart, "Pipe", new Vector3(0, 4, 0));
        shower.headFoamPrefab = FoamPrefab(0);
        shower.bodyFoamPrefab = FoamPrefab(1);
        Transform menu = level.showerRoomMenu.transform;
        // Seven bonus-coin objects go under the shower menu. The first two are plain
        // RectTransforms. The other five start inactive and carry ShowerRoomBonusCoins.
        for (int i = 0; i < 7; i++)
        {
            GameObject coin = new GameObject("BonusCoin" + i, typeof(RectTransform));
            coin.transform.SetParent(menu);
            if (i < 2) continue;
            coin.SetActive(false);
            coin.AddComponent<ShowerRoomBonusCoins>();
        }
        ((RectTransform)menu.GetChild(1)).anchoredPosition = new Vector2(0, 400);
        level.showerRoomHolder = shower.gameObject;
    }

    void PlaceCollider(Transform part, string name, Vector3 position)
    {
        part.name = name;
        part.gameObject.AddComponent<BoxCollider>();
        part.SetParent(shower.transform);
        part.position = position;
    }

    GameObject FoamPrefab(int pieces)
    {
        // The head foam prefab has no pieces and the body foam has one, which is the piece the
        // shower test rubs and washes.
        ParticleSystem foam = Prefab<ParticleSystem>("Foam");
        for (int i = 0; i < pieces; i++)
        {
            GameObject piece = new GameObject("FoamPiece", typeof(MeshRenderer), typeof(BoxCollider));
            piece.transform.SetParent(foam.transform);
            piece.AddComponent<FoamScript>();
        }
        return foam.gameObject;
    }

    /// <summary>A prefab: active itself, kept asleep under an inactive holder as the scene's assets are.</summary>
    T Prefab<T>(string name) where T : Component
    {
        // A RectTransform is added at creation, so UI prefabs have one before the script is
        // attached.
        GameObject prefab = new GameObject(name, typeof(RectTransform));
        prefab.transform.SetParent(prefabs);
        T script = prefab.AddComponent<T>();
        Host.Fill(script);
        return script;
    }

    /// <summary>A player returning with the given gems, level 1.</summary>
    static void ReturningPlayer(int gems)
    {
        PlayerPrefs.SetString("lastStart", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetInt("level", 1);
        PlayerPrefs.SetInt("gems", gems);
    }

    /// <summary>
    /// Source index 0 is music and 1 is effects, in the order MakeAudio creates them.
    /// </summary>
    AudioSource Source(int index) { return audio.transform.GetChild(index).GetComponent<AudioSource>(); }

    void Press(Vector3 world)
    {
        // The world point goes through the test camera to a screen point, then the pointer is held
        // down for one frame.
        Input.mousePosition = cam.WorldToScreenPoint(world);
        Input.SetMouseButton(0, true);
        Frames(1);
    }
}
