// The host's part: starts the game as the engine would. It builds scene 0 (the loader), runs frames
// until scene 1 is loaded, builds scene 1 with the scripts the main scene holds, runs a simulated
// minute and prints what the game shows. Its data folder is its own, so a second run sees the time away.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static LevelManagerScript main;

    static void Main()
    {
        Host.Reset(Path.Combine(AppContext.BaseDirectory, "data"));
        // Scene 1's objects are built inside this handler when the load of build index 1 is
        // reported, not by Main itself, so main stays unset until then.
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.buildIndex == 1) BuildMainScene(); };

        Debug.Log("Scene 0: loader");
        JsonParserScript loader = Host.Create<JsonParserScript>();
        string shown = "";
        // At most 100 steps of 1/30 s, about 3.3 simulated seconds, and the loop ends early once
        // scene 1 is the active scene.
        for (int frame = 0; frame < 100 && SceneManager.GetActiveScene().buildIndex != 1; frame++)
        {
            Host.Step(1f / 30f);
            // Only a changed loader text is logged, so each value appears once; the assignment
            // inside the call keeps shown up to date.
            if (loader.percentDisplay.text != shown) Debug.Log("Loading " + (shown = loader.percentDisplay.text));
        }

        // One further frame runs on the new scene before its values are first shown.
        Host.Step(1f / 30f);
        Show("Scene 1 started");
        Host.Run(60f);
        Show("After a minute");
        Host.Quit();
    }

    static void BuildMainScene()
    {
        Debug.Log("Scene 1: main pet scene");
        Host.Create<Camera>("Main Camera").tag = "MainCamera";
        Host.Create<NativeADControl>();
        Host.Create<SettingsMenuScript>();
        Host.Create<KitchenShopScript>();
        // The inventory is switched on only after BlankArt has filled its empty sprite lists; the
        // audio manager and level manager below are also set up first and activated last.
        BlankArt(Host.Create<InventoryManager>(null, false)).gameObject.SetActive(true);
        AudioManager audio = Host.Create<AudioManager>(null, false);
        // The three named child sources exist before the audio manager is switched on.
        foreach (string source in new[] { "Music", "Effects", "Snoring" }) Child<AudioSource>(audio.gameObject, source);
        audio.gameObject.SetActive(true);
        main = Host.Create<LevelManagerScript>(null, false);
        // These add the components that the level manager's linked objects need: animators, a
        // button, an icon image, the recorder with its UI, and the pop-up manager.
        main.activateSpinButton.AddComponent<Animator>();
        main.activateSpinButton.AddComponent<Button>();
        Child<Image>(main.activateSpinButton, "Icon");
        main.sleepButton.gameObject.AddComponent<Image>();
        main.roomButtons = new Button[4];
        for (int i = 0; i < 4; i++) main.roomButtons[i] = new GameObject("RoomButton" + i).AddComponent<Button>();
        main.sceneManagaerRef.AddComponent<AudioRecorderScript>().recorderUI = Host.Create<AudioRecorderUIScript>();
        main.character.AddComponent<Animator>();
        main.managerPrefab.AddComponent<PopUpManagerScript>();
        main.initialHappinesValue = main.initialHungerValue = main.initialWcValue = main.initialSleepValue = 1f;
        main.happinesDeclarationRatePerMin = main.hungerDeclarationRatePerMin = 5f;
        main.wcDeclarationRatePerMin = main.sleepDeclarationRatePerMin = 3f;
        main.wcIncreasePerMin = main.sleepIncreasePerMin = 5f;
        main.timeInerval = 1f;
        // Activation comes after every field above is set, and the recorder is read from
        // LevelManagerScript only after it.
        main.gameObject.SetActive(true);
        AudioRecorderScript recorder = LevelManagerScript.audioRecorderScript;
        // These listeners do the event wiring that the scene holds: recording start and stop drive
        // main's listening animations, playback start and stop drive the recorder UI, and the end
        // of playback also resets main's recorder state; the lambdas ignore the clip and the bool
        // they are passed.
        recorder.onStartRecording.AddListener(main.StartListeningAnims);
        recorder.onStopRecording.AddListener(clip => main.StopListeningAnims());
        recorder.onStartPlaying.AddListener(recorder.recorderUI.OnStartPlaying);
        recorder.onStopPlaying.AddListener(playing => recorder.recorderUI.OnStopPlaying());
        recorder.onStopPlaying.AddListener(playing => main.SetRecorderStateToFalse());
    }

    // The scene's art is missing: each empty sprite list gets blank sprites, one per item of the data.
    static T BlankArt<T>(T script) where T : Component
    {
        // Only public Sprite[] fields that are empty get the four blank sprites; a list that
        // already has sprites is kept.
        foreach (var field in typeof(T).GetFields())
            if (field.FieldType == typeof(Sprite[]) && ((Sprite[])field.GetValue(script)).Length == 0)
                field.SetValue(script, new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() });
        return script;
    }

    /// <summary>
    /// The new object is parented under parent, and the added component is returned so the caller
    /// can keep it.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child.AddComponent<T>();
    }

    static void Show(string when)
    {
        Debug.Log(when + ": hunger " + Percent(main.hungerDisplay) + ", sleep " + Percent(main.sleepDisplay)
            + ", happiness " + Percent(main.happinesDisplay) + ", hygiene " + Percent(main.wcDisplay)
            + " | coins " + main.coinDisplay.text + ", gems " + main.gemDisplay.text + ", level " + main.levelDisplay.text);
    }

    /// <summary>
    /// The fill is rounded up, so 0.951 gives 95.1 and shows 96%, and a bar shows 0% only when it
    /// is empty.
    /// </summary>
    static string Percent(Image bar) { return Mathf.CeilToInt(bar.fillAmount * 100) + "%"; }
}
