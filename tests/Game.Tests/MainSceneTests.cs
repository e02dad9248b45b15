/*
 * Tests the pet's main scene: needs falling each second and over time away, xp and level-ups
 * through the level map, taps and petting, room changes, and sleep under the bedroom lamp.
 * StartScene builds scene 1 by hand. Its loader has no progress bar, so it parses the data but
 * opens no scene over this one. Decline rates of tens of percent per minute make a few seconds
 * show in the percentages. A Restart between two StartScene calls gives a later start with
 * PlayerPrefs kept, which is how time away, sleep across a restart and mini-game results are
 * checked.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests : GameTest
{
    /// <summary>
    /// Screen points for a tap on the head and on the stomach. AddBody sets the Head collider 2
    /// units above the pet.
    /// </summary>
    static readonly Vector3 head = new Vector3(540, 1344), stomach = new Vector3(540, 960);

    [Fact]
    public void NeedsFallEverySecondShowInPercentAndKeepFallingWhileAway()
    {
        // Ten one-second ticks are one sixth of a minute. At 57, 33, 45 and 63 per minute the
        // needs fall to 90.5, 94.5, 92.5 and 89.5, shown as 91%, 95%, 93% and 90%.
        LevelManagerScript level = StartScene();
        Seconds(10.5f);
        level.GoToKitchen();
        Assert.Equal(new[] { "91%", "95%", "93%", "90%" }, Percents(level));

        DateTime saved = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("lastStart")));
        // Moving lastStart back a minute charges one more minute of each rate on the next start.
        // For example, hunger goes from 90.5 to 33.5 (34%) and sleep from 89.5 to 26.5 (27%), so
        // only sleep stays at or above its 25% threshold.
        PlayerPrefs.SetString("lastStart", saved.AddMinutes(-1).ToBinary().ToString());
        Restart();
        level = StartScene();

        Assert.Equal(new[] { "34%", "62%", "48%", "27%" }, Percents(level));
        Assert.True(level.hungerPotionButton.activeSelf);
        Assert.False(level.sleepPotionButton.activeSelf);
        Assert.True(LevelManagerScript.characterAnimator.GetBool("isHungry"));
        Assert.False(LevelManagerScript.characterAnimator.GetBool("isSleepy"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void XpFillsTheBarThenTheLevelUpPaysTheBonusWalksTheMapAndShowsTheUnlockedItems()
    {
        LevelUpSceneScript map = null;
        // The level map scene is build index 6. Its contents are built as soon as it loads, and
        // map keeps them for the checks.
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.buildIndex == 6) map = MakeLevelMap(); };
        LevelManagerScript level = StartScene();

        // 150 xp fills the first 100 for level 2. The remaining 50 count toward the 200 of the
        // next level. The level-up adds 100 coins (500 to 600) and one gem (20 to 21).
        level.XpChange(150);
        Seconds(5); // the bar fills a tenth a second
        Assert.Equal("51/100", level.xpDisplay.text);
        Seconds(5.5f);
        Assert.Equal("2", level.levelDisplay.text);
        Assert.Equal("600", level.coinDisplay.text);
        Assert.Equal(new[] { 2, 600, 21 }, new[] { PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("gems") });
        // The map scrolls down to the pet, which walks to the next step, arcing less than 100 above it.
        for (int i = 0; i < 90; i++)
        {
            Frames(1);
            // The arc check applies only once the pet has moved under step 2.
            if (map != null && map.character.parent == map.levelUpPositions[2]) Assert.InRange(map.character.anchoredPosition.y, -301f, 100f);
        }
        Assert.Same(map.levelUpPositions[2], map.character.parent);
        Assert.Equal(Vector2.zero, map.character.anchoredPosition);
        Seconds(1.5f);

        // Once the walk ends the map is destroyed, and the level-up popup lists the two unlocked
        // items with its third item button hidden.
        Assert.True(map == null);
        LevelUpPopupScript popup = LevelManagerScript.newLevelUpPopup.GetComponent<LevelUpPopupScript>();
        Assert.Equal(new[] { "2", "100", "1" }, new[] { popup.newLevelDisplay.text, popup.coinBonusDisplay.text, popup.gemDisplay.text });
        Assert.Equal(new[] { "Retro TV", "Retro Fridge" }, new[] { popup.itemNameDisplays[0].text, popup.itemNameDisplays[1].text });
        Assert.False(popup.itemButtons[2].gameObject.activeSelf);
        Assert.Equal("50/200", level.xpDisplay.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReachingLevelThirtyTwoFindsTheNextLevelInTheTable()
    {
        // 3099 + 2 xp passes the 3100 that level 31 needs, so the level becomes 32 with 1 of its
        // 3200 xp.
        PlayerPrefs.SetString("lastStart", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetInt("level", 31);
        PlayerPrefs.SetInt("xp", 3099);
        LevelManagerScript level = StartScene();

        level.XpChange(2);
        Seconds(1);
        Assert.Equal("32", level.levelDisplay.text);
        Assert.Equal("1/3200", level.xpDisplay.text);
        Assert.Equal(400, PlayerPrefs.GetInt("coins"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AMiniGamesHappinessIsStillThereBackHome()
    {
        // Needs all start at 0.5. One obstacle hit ends the BallJump game. Back home, happiness is
        // 0.6, so the game's gain has been saved.
        SaveNeeds(0.5f, 0.5f, 0.5f, 0.5f);
        LevelManagerScript level = StartScene();
        level.ShowMiniGamesMenu();
        BallJumpMain game = MoreMiniGameTests.BallJump();
        game.StartGame();
        MoreMiniGameTests.Collide(game.player, "Obstacle(Clone)");
        game.GoHome();

        level = StartScene();
        Assert.Equal(0.6f, level.happinesDisplay.fillAmount, 3);
    }

    [Fact]
    public void TappingTheHeadAndTheStomachPlaysTheirReactions()
    {
        LevelManagerScript level = StartScene();
        AddBody(level);
        Animator pet = LevelManagerScript.characterAnimator;

        // Either of the two head states counts. Each tap must also add its own clip as the last
        // one-shot on the effects source.
        Tap(head);
        Assert.True(pet.GetCurrentAnimatorStateInfo(0).IsName("glava") || pet.GetCurrentAnimatorStateInfo(0).IsName("glava2"));
        Assert.Same(AudioManager.Instance.headHit, LastSound());
        Tap(stomach);
        Assert.True(pet.GetCurrentAnimatorStateInfo(0).IsName("stomak"));
        Assert.Same(AudioManager.Instance.stomachHit, LastSound());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AKickAfterTheBathSoundPlaysItsClipOnce()
    {
        // The bath sound event runs in the shower room and the kick event runs in the living room.
        // After a second, the kick clip is the effects source's clip and has stopped, so it was
        // not left looping.
        LevelManagerScript level = StartScene();
        level.GoToShowerRoom();
        level.character.SendMessage("Play_kupanjeIddle_Sound0"); // the bath clip's sound event
        level.GoToLivingRoom();
        level.character.SendMessage("Play_udaracNogaD_Sound0"); // a kick's sound event
        Seconds(1);

        Assert.Same(AudioManager.Instance._udaracNogaD_Sound0, AudioManager.Instance.effectsAsrc.clip);
        Assert.False(AudioManager.Instance.effectsAsrc.isPlaying);
    }

    [Fact]
    public void PettingInTheLivingRoomRaisesHappinessAndGivesXpWhenItEnds()
    {
        PlayerPrefs.SetFloat("lastHappinesLevel", 0.5f);
        LevelManagerScript level = StartScene();
        AddBody(level);

        // Press on the stomach, move 60 pixels and hold for four seconds. Happiness goes from 50%
        // to 53%, and 2 xp are given once the press ends.
        Input.mousePosition = stomach;
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.mousePosition = stomach + new Vector3(60, 0);
        Seconds(4);
        Input.SetMouseButton(0, false);
        Frames(1);
        Seconds(1);

        Assert.Equal("53%", level.happinesPercent.text);
        Assert.Equal(2, PlayerPrefs.GetInt("xp"));
        Assert.Equal("2/100", level.xpDisplay.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachRoomShowsItsHolderAndMenuAndEscapeWalksBack()
    {
        LevelManagerScript level = StartScene();

        // Only the holder of the current room is active. Of the menus, only that room's menu is
        // shown, and the recording room has none. Escape from the recording room returns to the
        // living room, and Escape from the shower returns to the toilet.
        level.GoToRecordingRoom();
        AssertRoom(level, level.recorderRoomHolder, null);
        Assert.False(level.controlPanel.activeSelf);
        Escape();
        AssertRoom(level, level.livingroomHolder, level.livingRoomMenu);
        Assert.True(level.controlPanel.activeSelf);
        level.GoToKitchen();
        AssertRoom(level, level.kitchenHolder, level.kitchenMenu);
        level.GoToToalet();
        AssertRoom(level, level.toaletHolder, level.toaletMenu);
        level.GoToShowerRoom();
        AssertRoom(level, level.showerRoomHolder, level.showerRoomMenu);
        Escape();
        AssertRoom(level, level.toaletHolder, level.toaletMenu);
        level.GoToBedroom();
        AssertRoom(level, level.bedroomHolder, level.bedroomMenu);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheLampPutsThePetToSleepSleepRisesAcrossARestartAndThePetWakesRested()
    {
        PlayerPrefs.SetFloat("lastSleepLevel", 0.5f);
        LevelManagerScript level = StartScene();
        level.GoToBedroom();
        // The lamp darkens the room and switches its sprite. The animation event then marks the
        // pet as asleep.
        Click(level.sleepButton);
        Assert.True(level.darknessObj.activeSelf);
        Assert.Same(level.ligthOff, level.sleepButton.GetComponent<Image>().sprite);
        level.character.SendMessage("SetSleepStateTrue"); // the GoToSleep clip's event
        level.GoToBedroom(); // its room button again, while asleep
        Seconds(2.5f);
        // Sleep rises 270 per minute, 4.5 per tick. Three ticks take 50 to 63.5, shown as 64%.
        Assert.Equal("64%", level.sleepPercent.text);

        // The restart keeps the pet sleeping in the dark bedroom. Eighteen seconds fill sleep to
        // 100%, which wakes the pet, clears sleepingNow and pays 50 xp.
        Restart();
        level = StartScene();
        Assert.True(level.bedroomHolder.activeSelf);
        Assert.True(level.darknessObj.activeSelf);
        Assert.True(LevelManagerScript.characterAnimator.GetBool("isSleeping"));
        Seconds(18);

        Assert.Equal("100%", level.sleepPercent.text);
        Assert.False(LevelManagerScript.characterAnimator.GetBool("isSleeping"));
        Assert.Equal(0, PlayerPrefs.GetInt("sleepingNow"));
        Assert.Equal(50, PlayerPrefs.GetInt("xp"));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Hunger and happiness are flagged below 0.5, hygiene below 0.6 and sleep below 0.25. Values
    /// just under the thresholds are flagged and values exactly at them are not. Only hunger,
    /// happiness and sleep have potion buttons.
    /// </summary>
    [Theory]
    [InlineData(0.49f, 0.49f, 0.59f, 0.24f, true)]
    [InlineData(0.5f, 0.5f, 0.6f, 0.25f, false)]
    public void NeedsBelowTheirThresholdsAreFlagged(float hunger, float happiness, float hygiene, float sleep, bool flagged)
    {
        SaveNeeds(hunger, happiness, hygiene, sleep);
        LevelManagerScript level = StartScene();
        Animator pet = LevelManagerScript.characterAnimator;

        Assert.Equal(new[] { flagged, flagged, flagged, flagged },
            new[] { pet.GetBool("isHungry"), pet.GetBool("isUnhappy"), pet.GetBool("isDirty"), pet.GetBool("isSleepy") });
        Assert.Equal(new[] { flagged, flagged, flagged },
            new[] { level.hungerPotionButton.activeSelf, level.happinesPotionButton.activeSelf, level.sleepPotionButton.activeSelf });
    }

    /// <summary>
    /// A day away would take every need far below zero, but hunger stops at 1%. With sleepingNow at
    /// 1, sleep rises to 100% instead. A lastStart 600 minutes ahead gives a negative time away,
    /// and both needs stop at 100%.
    /// </summary>
    [Theory]
    [InlineData(1440, 0, "1%", "1%")]
    [InlineData(1440, 1, "1%", "100%")]
    [InlineData(-600, 0, "100%", "100%")]
    public void TimeAwayKeepsNeedsBetweenOneAndAHundredPercent(int minutesAway, int sleepingNow, string hunger, string sleep)
    {
        SaveNeeds(0.5f, 0.5f, 0.5f, 0.5f);
        PlayerPrefs.SetString("lastStart", DateTime.Now.AddMinutes(-minutesAway).ToBinary().ToString());
        PlayerPrefs.SetInt("sleepingNow", sleepingNow);
        LevelManagerScript level = StartScene();

        Assert.Equal(hunger, level.hungerPercent.text);
        Assert.Equal(sleep, level.sleepPercent.text);
    }

    [Fact]
    public void TicksStopAtAnEmptyNeed()
    {
        // Hunger of 1% runs out within 3.5 seconds of ticks, and the ticks hold it at 0% without
        // going below.
        SaveNeeds(0.01f, 0.5f, 0.5f, 0.5f);
        LevelManagerScript level = StartScene();
        Seconds(3.5f);
        level.GoToLivingRoom();

        Assert.Equal(0f, level.hungerDisplay.fillAmount);
        Assert.Equal("0%", level.hungerPercent.text);
    }

    static string[] Percents(LevelManagerScript level)
    {
        return new[] { level.hungerPercent.text, level.happinesPercent.text, level.wcPercent.text, level.sleepPercent.text };
    }

    static void SaveNeeds(float hunger, float happiness, float hygiene, float sleep)
    {
        PlayerPrefs.SetFloat("lastHungerLevel", hunger);
        PlayerPrefs.SetFloat("lastHappinesLevel", happiness);
        PlayerPrefs.SetFloat("lastWcLevel", hygiene);
        PlayerPrefs.SetFloat("lastSleepLevel", sleep);
    }

    static void AssertRoom(LevelManagerScript level, GameObject holder, GameObject menu)
    {
        // The given holder must be the only active room. A null menu means none of the five menus
        // is shown.
        foreach (GameObject room in new[] { level.livingroomHolder, level.kitchenHolder, level.toaletHolder, level.bedroomHolder, level.showerRoomHolder, level.recorderRoomHolder })
            Assert.Equal(room == holder, room.activeSelf);
        foreach (GameObject shown in new[] { level.livingRoomMenu, level.kitchenMenu, level.toaletMenu, level.bedroomMenu, level.showerRoomMenu })
            Assert.Equal(shown == menu, shown.activeSelf);
    }

    static void AddBody(LevelManagerScript level)
    {
        Child<BoxCollider>(level.character.transform, "Head").transform.localPosition = new Vector3(0, 2);
        Child<BoxCollider>(level.character.transform, "Stomach");
    }

    static void Tap(Vector3 at)
    {
        Input.mousePosition = at;
        Tap();
    }

    static AudioClip LastSound()
    {
        // oneShots records clips in play order, so the last entry is the most recent.
        var played = AudioManager.Instance.effectsAsrc.oneShots;
        return played[played.Count - 1];
    }

    /// <summary>Scene 1 as its file holds it: the data loaded, camera, sound, ads, popups, wardrobe, kitchen and the level manager.</summary>
    LevelManagerScript StartScene()
    {
        JsonParserScript loader = Make<JsonParserScript>(active: false);
        loader.imageFill = null; // without its progress bar the loader parses the data but loads no scene over this one
        loader.gameObject.SetActive(true);
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        MakeAudio();
        Make<NativeADControl>();
        PopUpManagerScript popups = Make<PopUpManagerScript>();
        MakeWardrobe();

        LevelManagerScript level = MakeLevel();
        level.managerPrefab = popups.gameObject;
        level.kitchenMenu = MakeKitchen().gameObject;
        // The scene's sleep button is wired to BedroomLightSwitch, so Click(level.sleepButton)
        // works the lamp.
        Host.Fill(level.sceneManagaerRef.AddComponent<AudioRecorderScript>());
        level.character.AddComponent<BooAnimatorScript>();
        for (int i = 0; i < 5; i++) Add(ref level.roomButtons, Child<Button>(level.canvas));
        for (int i = 0; i < 2; i++) Add(ref level.wcButtons, Child<Button>(level.canvas));
        level.sleepButton.onClick.AddListener(level.BedroomLightSwitch);
        // The diamond shop, the exit menu, the darkness and the mixer menu start hidden, as they
        // do when the scene opens.
        foreach (GameObject hidden in new[] { level.IAPDiamonds, level.exitMenu, level.darknessObj, level.mixerMenu })
            hidden.SetActive(false);
        level.livingRoomScale = level.kitchenScale = level.toaletScale = level.bedroomScale = 1f;
        level.initialHappinesValue = level.initialHungerValue = level.initialWcValue = level.initialSleepValue = 1f;
        // These rates are per minute in percent. Together with one-second ticks, they produce the
        // quarter-point values traced in the first test.
        level.hungerDeclarationRatePerMin = 57f;
        level.happinesDeclarationRatePerMin = 33f;
        level.wcDeclarationRatePerMin = 45f;
        level.sleepDeclarationRatePerMin = 63f;
        level.sleepIncreasePerMin = 270f;
        level.timeInerval = 1f;
        level.levelUpPopupPrefab = MakeLevelUpPopup().gameObject;
        level.gameObject.SetActive(true);
        Frames(1);
        return level;
    }

    static void MakeWardrobe()
    {
        AssetManagerScript wardrobe = Make<AssetManagerScript>(active: false);
        // The clothes, fur and eyes lists each get one asset named Basic. Hats and glasses each
        // get a none entry carrying a model object, plus one attach point.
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
        kitchen.kitchen = kitchen.gameObject;
        // Four plates, each an Image with an Image child and a second Image holding a Text.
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
        // Six item buttons with six name texts. With two unlocked items, the level-up popup leaves
        // the third button hidden.
        for (int i = 0; i < 6; i++)
        {
            Add(ref popup.itemButtons, Child<Button>(popup.transform));
            Add(ref popup.itemNameDisplays, Child<Text>(popup.transform));
        }
        popup.gameObject.SetActive(true);
        return popup;
    }

    static LevelUpSceneScript MakeLevelMap()
    {
        LevelUpSceneScript map = Make<LevelUpSceneScript>(active: false);
        map.closeButton.AddComponent<RectTransform>();
        // Four map steps, 300 apart upward, each with a Lock child. Steps are stored in order in
        // levelUpPositions.
        for (int step = 0; step < 4; step++)
        {
            Image image = Child<Image>(map.canvas);
            image.transform.localPosition = new Vector3(0, 300 * step);
            Child<Transform>(image.transform, "Lock");
            Add(ref map.levelUpPositions, image.rectTransform);
        }
        map.gameObject.SetActive(true);
        return map;
    }
}
