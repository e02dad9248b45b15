/*
 * Drives the mini-game menu and the pet tutorial through loaded scenes, simulated input and
 * simulated time, and checks what each step shows, loads and saves. OpenMenu and OpenTutorial load
 * a build index, create the audio manager and build the objects each script reads. Each script is
 * activated only after those objects exist. The pointer helpers turn world points into screen
 * points through the main camera, so they depend on OpenTutorial's camera at z = -10 and on the
 * colliders AddCollider places: stomach at the origin, apple at (0, -3), mouth at (0, 2) and lamp
 * at (2, 3). Tutorial tests have to visit the rooms in order, because each room's control appears
 * only after the previous room reaches 100%.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuAndTutorialTests : GameTest
{
    /// <summary>
    /// Builds a menu in scene 2 with three rope animators and twelve game buttons. Every button
    /// starts non-interactable, so the tests can see the menu enable them. The menu object is
    /// activated last, after its arrays are filled.
    /// </summary>
    MiniGameSceneScript OpenMenu()
    {
        SceneManager.LoadScene(2);
        MakeAudioManager();
        MiniGameSceneScript menu = Make<MiniGameSceneScript>("MiniGameMenu", false);
        menu.ropeAnimators = new Animator[3];
        for (int i = 0; i < menu.ropeAnimators.Length; i++) menu.ropeAnimators[i] = new GameObject("Rope").AddComponent<Animator>();
        menu.buttons = new Animator[12];
        for (int i = 0; i < menu.buttons.Length; i++)
        {
            menu.buttons[i] = new GameObject("GameButton").AddComponent<Animator>();
            menu.buttons[i].gameObject.AddComponent<Button>().interactable = false;
        }
        menu.gameObject.SetActive(true);
        return menu;
    }

    /// <summary>
    /// Effects are switched on so that the menu's button click is recorded as a one-shot on the
    /// effects source.
    /// </summary>
    static AudioManager MakeAudioManager()
    {
        AudioManager audio = MakeAudio();
        audio.EnableEffects(true);
        return audio;
    }

    [Fact]
    public void MenuButtonsWakeAfterTheRopesAndAPickLoadsThatGame()
    {
        MiniGameSceneScript menu = OpenMenu();

        // The ropes switch on in turn. One second in, rope 1 runs but rope 2 and the buttons do
        // not. By 1.6 seconds rope 2 runs and every button is interactable.
        Seconds(1f);
        Assert.True(menu.ropeAnimators[1].enabled);
        Assert.False(menu.ropeAnimators[2].enabled);
        Assert.False(menu.buttons[0].GetComponent<Button>().interactable);
        Seconds(0.6f);
        Assert.True(menu.ropeAnimators[2].enabled);
        Assert.All(menu.buttons, button => Assert.True(button.GetComponent<Button>().interactable));

        // Scene 7 maps to the name SnakeVBlock and to button 3. The pick locks every button and
        // plays the click. The load is delayed: the scene is still 2 after 0.9 seconds and is 7
        // after 1.1 seconds.
        menu.LoadScene(7);
        Assert.Equal("SnakeVBlock", MiniGameSceneScript.miniGameName);
        Assert.True(menu.buttons[3].GetCurrentAnimatorStateInfo(0).IsName("Pressed"));
        Assert.All(menu.buttons, button => Assert.False(button.GetComponent<Button>().interactable));
        Assert.Contains(AudioManager.Instance.defaultButtonClick, AudioManager.Instance.effectsAsrc.oneShots);
        Seconds(0.9f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Seconds(0.2f);
        Assert.Equal(7, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Each row pairs a build index with the game name the menu stores and the index of the button
    /// that must play its Pressed animation. The scene must be active 1.1 seconds after the pick.
    /// </summary>
    [Theory]
    [InlineData(11, "DropTheBall", 0)]
    [InlineData(4, "Pong", 1)]
    [InlineData(5, "SpaceDefender", 2)]
    [InlineData(8, "Football", 4)]
    [InlineData(9, "Stack", 5)]
    [InlineData(10, "FoodSort", 6)]
    [InlineData(12, "StickHero", 7)]
    [InlineData(13, "ChillySki", 8)]
    [InlineData(15, "BallJump", 9)]
    [InlineData(16, "BallShoot", 10)]
    [InlineData(17, "CubeEscape", 11)]
    public void EachGameButtonNamesAndLoadsItsOwnScene(int scene, string name, int button)
    {
        MiniGameSceneScript menu = OpenMenu();
        Frames(1);

        menu.LoadScene(scene);
        Seconds(1.1f);

        Assert.Equal(name, MiniGameSceneScript.miniGameName);
        Assert.True(menu.buttons[button].GetCurrentAnimatorStateInfo(0).IsName("Pressed"));
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void EscapeInTheMenuGoesBackToTheMainScene()
    {
        OpenMenu();
        Frames(1);

        // The assertion expects build index 1 straight after Escape, with no extra waiting.
        Escape();

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TwentyTapsOnTheHiddenSpotOpenGeometryDash()
    {
        MiniGameSceneScript menu = OpenMenu();
        Frames(1);

        // The hidden spot counts taps. After 19 the menu is still scene 2, and the 20th loads
        // scene 18.
        for (int i = 0; i < 19; i++) menu.LoadCubeJump();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        menu.LoadCubeJump();

        Assert.Equal(18, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void EveryFourthPickInARowShowsAnInterstitial()
    {
        MiniGameSceneScript menu = OpenMenu();
        Frames(1);

        // Three picks of scene 4 make no Eclipse_Reklame call on the Android object. The fourth
        // pick makes exactly one.
        for (int i = 0; i < 3; i++) menu.LoadScene(4);
        Assert.DoesNotContain("Eclipse_Reklame", AndroidJavaObject.Calls);
        menu.LoadScene(4);

        Assert.Single(AndroidJavaObject.Calls, "Eclipse_Reklame");
    }

    [Fact]
    public void EveryFourthPickShowsAnInterstitialThoughEachPickLeavesTheMenu()
    {
        // Each round builds a new menu and waits until scene 4 is active. The fourth-pick count
        // therefore has to carry over between menu instances rather than live in any one of them.
        for (int i = 0; i < 4; i++)
        {
            Assert.DoesNotContain("Eclipse_Reklame", AndroidJavaObject.Calls);
            OpenMenu().LoadScene(4);
            Seconds(1.1f);
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        }

        Assert.Single(AndroidJavaObject.Calls, "Eclipse_Reklame");
    }

    /// <summary>
    /// Builds the tutorial in scene 14. Each room control gets six children and a Button, and the
    /// rename, skip and toalet objects get the children the script indexes. The script is activated
    /// and given one frame before the tests act.
    /// </summary>
    TutorialScript OpenTutorial()
    {
        SceneManager.LoadScene(14);
        MakeAudioManager();
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0f, 0f, -10f);
        TutorialScript tutorial = Make<TutorialScript>("Tutorial", false);
        foreach (GameObject control in new[] { tutorial.livingroomCtrl, tutorial.kitchenCtrl, tutorial.toaletCtrl, tutorial.bedroomCtrl })
        {
            AddChildren(control, 6);
            control.AddComponent<Button>();
        }
        AddChildren(tutorial.renamePetButton, 1);
        AddChildren(tutorial.renamePetMenu, 4);
        AddChildren(tutorial.skipButton, 1);
        // Only the first toalet child gets an Animator, because AddChildren hands back the
        // parent's first child.
        AddChildren(tutorial.toaletUI, 1).AddComponent<Animator>();
        AddCollider("Stomach", tutorial.livingroomHolder, Vector3.zero);
        AddCollider("Apple", tutorial.apple.gameObject, new Vector3(0f, -3f));
        tutorial.mouth.position = new Vector3(0f, 2f);
        AddCollider("bedroom_lamp", tutorial.bedroomHolder, new Vector3(2f, 3f));
        tutorial.gameObject.SetActive(true);
        Frames(1);
        return tutorial;
    }

    /// <summary>
    /// Adds count children, each named after the parent plus an index, and returns the parent's
    /// first child. That child is one of the new ones only when the parent had no children before.
    /// </summary>
    static GameObject AddChildren(GameObject parent, int count)
    {
        GameObject child = null;
        for (int i = 0; i < count; i++)
        {
            child = new GameObject(parent.name + i);
            child.transform.SetParent(parent.transform);
        }
        return parent.transform.GetChild(0).gameObject;
    }

    /// <summary>
    /// If the holder already has the wanted name, the BoxCollider goes on the holder itself;
    /// otherwise a new child with that name is created. Either way the object is moved to the given
    /// world position.
    /// </summary>
    static void AddCollider(string name, GameObject holder, Vector3 position)
    {
        GameObject target = holder.name == name ? holder : new GameObject(name);
        target.name = name;
        if (target != holder) target.transform.SetParent(holder.transform);
        target.transform.position = position;
        target.AddComponent<BoxCollider>();
    }

    /// <summary>
    /// With the camera at z = -10, the world point lies ten units in front of it, so its screen
    /// point is well defined.
    /// </summary>
    static void MovePointer(float worldX, float worldY)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(worldX, worldY));
    }

    /// <summary>
    /// Holds the button for one frame and releases it for one frame, so the press and the release
    /// are each seen in a separate frame.
    /// </summary>
    static void Tap(float worldX, float worldY)
    {
        MovePointer(worldX, worldY);
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    /// <summary>
    /// Presses on the stomach, makes one 0.2-unit move to start the rub, then holds for the given
    /// number of frames. The tests expect 50 frames to read 50% and 110 frames to reach 100%.
    /// </summary>
    static void RubStomach(int frames)
    {
        MovePointer(0f, 0f);
        Input.SetMouseButton(0, true);
        Frames(1);
        MovePointer(0.2f, 0f);
        Frames(frames);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    static void DragAppleToMouth()
    {
        DropAppleAtMouth();
        Seconds(2f);
    }

    /// <summary>
    /// Grabs the apple at (0, -3), carries it to the mouth at (0, 2) over two frames and releases
    /// without waiting, which leaves the pet mid-meal. DragAppleToMouth adds two seconds so the
    /// meal can finish.
    /// </summary>
    static void DropAppleAtMouth()
    {
        MovePointer(0f, -3f);
        Input.SetMouseButton(0, true);
        Frames(1);
        MovePointer(0f, 2f);
        Frames(2);
        Input.SetMouseButton(0, false);
    }

    /// <summary>
    /// Turns the lamp off, sleeps six seconds and taps again. The lamp test shows that three
    /// seconds are not enough for the second tap to wake the pet.
    /// </summary>
    static void SleepWithLampOff()
    {
        Tap(2f, 3f);
        Seconds(6f);
        Tap(2f, 3f);
    }

    [Fact]
    public void TutorialStepsFollowEachOtherAndNamingThePetSavesIt()
    {
        TutorialScript tutorial = OpenTutorial();
        Assert.False(tutorial.kitchenCtrl.activeSelf);

        RubStomach(110);
        Assert.Equal("100%", tutorial.livingroomPercentDisplay.text);
        Assert.True(tutorial.kitchenCtrl.activeSelf);

        tutorial.GoToKitchen();
        Assert.False(tutorial.toaletCtrl.activeSelf);
        DragAppleToMouth();
        Assert.Equal("100%", tutorial.kitchenPercentDisplay.text);
        Assert.True(tutorial.toaletCtrl.activeSelf);

        tutorial.GoToToalet();
        Assert.False(tutorial.bedroomCtrl.activeSelf);
        // The toalet needs no input: four seconds of waiting fill it.
        Seconds(4f);
        Assert.Equal("100%", tutorial.toaletPercentDisplay.text);
        Assert.True(tutorial.bedroomCtrl.activeSelf);

        tutorial.GoToBedroom();
        SleepWithLampOff();
        Assert.Equal("100%", tutorial.bedroomPercentDisplay.text);
        Assert.False(tutorial.bedroomDarknes.activeSelf);
        Assert.True(tutorial.renamePetButton.activeSelf);
        // Boo is the name offered when none is saved. Renaming writes the new name to the PetName
        // key in PlayerPrefs.
        Assert.Equal("Boo", tutorial.inputFieldText.text);

        tutorial.ShowRenamePetMenu();
        tutorial.inputFieldText.text = "Rex";
        tutorial.SetNewPetName();
        Assert.Equal("Rex", PlayerPrefs.GetString("PetName"));
        tutorial.GoHome();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ATapWhileThePetEatsSendsTheAppleBackWholeToBeFedAgain()
    {
        TutorialScript tutorial = OpenTutorial();
        RubStomach(110);
        tutorial.GoToKitchen();
        DropAppleAtMouth();
        Frames(10);
        // A tap at (3, 1), away from every collider, made ten frames into the meal, stops it and
        // returns the apple to full scale. A second drag can then still fill the kitchen.
        Tap(3f, 1f);
        Seconds(1f);

        Assert.Equal(Vector3.one, tutorial.apple.localScale);
        DragAppleToMouth();
        Assert.Equal("100%", tutorial.kitchenPercentDisplay.text);
    }

    [Fact]
    public void PettingCountsOnlyWhileRubbingTheStomachAndEndsOnRelease()
    {
        TutorialScript tutorial = OpenTutorial();

        // Holding still on the stomach, and then dragging off it to (3, 1), both leave the count
        // at 0%.
        MovePointer(0f, 0f);
        Input.SetMouseButton(0, true);
        Frames(20);
        Assert.Equal("0%", tutorial.livingroomPercentDisplay.text);
        MovePointer(3f, 1f);
        Frames(20);
        Assert.Equal("0%", tutorial.livingroomPercentDisplay.text);
        Input.SetMouseButton(0, false);
        Frames(1);

        RubStomach(50);
        Assert.Equal("50%", tutorial.livingroomPercentDisplay.text);
        Assert.False(tutorial.kitchenCtrl.activeSelf);
        // After a partial rub, the sixth child of the living-room control is showing, the kitchen
        // stays locked, and releasing the button clears isPetting.
        Assert.True(tutorial.livingroomCtrl.transform.GetChild(5).gameObject.activeSelf);
        Assert.False(tutorial.characterAnimator.GetBool("isPetting"));
    }

    [Fact]
    public void LampWakesThePetOnlyOnceSleepIsFullAndASavedNameIsNotOfferedAgain()
    {
        // With a saved name, the tutorial shows the skip button's first child instead of the
        // rename button, and Rex stays stored.
        PlayerPrefs.SetString("PetName", "Rex");
        TutorialScript tutorial = OpenTutorial();
        RubStomach(110);
        tutorial.GoToKitchen();
        DragAppleToMouth();
        tutorial.GoToToalet();
        Seconds(4f);
        tutorial.GoToBedroom();

        // A second lamp tap after three seconds keeps the room dark; a tap after six seconds in
        // total wakes the pet.
        Tap(2f, 3f);
        Seconds(3f);
        Tap(2f, 3f);
        Assert.True(tutorial.bedroomDarknes.activeSelf);
        Seconds(3f);
        Tap(2f, 3f);

        Assert.False(tutorial.bedroomDarknes.activeSelf);
        Assert.False(tutorial.renamePetButton.activeSelf);
        Assert.True(tutorial.skipButton.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Rex", PlayerPrefs.GetString("PetName"));
    }

    [Fact]
    public void BackClosesTheNamingMenuThenAsksBeforeLeavingAnUnfinishedTutorial()
    {
        TutorialScript tutorial = OpenTutorial();
        tutorial.ShowRenamePetMenu();

        // The first GoHome only closes the open rename menu. The second, with the tutorial
        // unfinished, opens the exit menu and stays in scene 14.
        tutorial.GoHome();
        Assert.False(tutorial.renamePetMenu.activeSelf);
        Assert.False(tutorial.exitMenu.activeSelf);
        tutorial.GoHome();

        Assert.True(tutorial.exitMenu.activeSelf);
        Assert.Equal(14, SceneManager.GetActiveScene().buildIndex);
    }
}
