using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a clean engine, empty PlayerPrefs in a data folder of its own, and the game's
/// statics as they were before any game code ran.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly List<KeyValuePair<FieldInfo, object>> initialStatics = new List<KeyValuePair<FieldInfo, object>>();
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        RestoreStatics();
        Host.Reset(dataPath);
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    /// <summary>A new start of the game: statics fresh, engine clean, PlayerPrefs as last saved.</summary>
    protected void Restart()
    {
        PlayerPrefs.Save();
        RestoreStatics();
        Host.Reset(dataPath);
    }

    static void RestoreStatics()
    {
        lock (initialStatics)
        {
            if (initialStatics.Count == 0)
                foreach (Type t in typeof(LevelManagerScript).Assembly.GetTypes())
                {
                    if (t.IsGenericTypeDefinition) continue;
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly) initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
                }
            foreach (var pair in initialStatics) pair.Key.SetValue(null, Copy(pair.Value));
        }
    }

    static object Copy(object value)
    {
        if (value is Array a) return a.Clone();
        if (value is IList && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
        return value;
    }

    protected static T Make<T>(string name = null, bool active = true) where T : Component { return Host.Create<T>(name, active); }
    protected static void Frames(int count, float deltaTime = 1f / 30f) { for (int i = 0; i < count; i++) Host.Step(deltaTime); }
    protected static void Seconds(float seconds) { Host.Run(seconds); }
    protected static void Click(Button button) { button.onClick.Invoke(); }
    protected static T Add<T>(ref T[] array, T item) { Array.Resize(ref array, array.Length + 1); array[array.Length - 1] = item; return item; }

    /// <summary>A new object of that name under parent (with none, at the top).</summary>
    protected static GameObject Child(Transform parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child;
    }

    /// <summary>A new object under parent holding a T.</summary>
    protected static T Child<T>(Transform parent, string name = "child") where T : Component
    {
        GameObject child = Child(parent, name);
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    /// <summary>The player taps the screen where the pointer is: down for a frame (of that length), then up.</summary>
    protected static void Tap(float deltaTime = 1f / 30f)
    {
        Input.SetMouseButton(0, true);
        Frames(1, deltaTime);
        Release();
    }

    protected static void Release()
    {
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    /// <summary>The phone's back key.</summary>
    protected static void Escape()
    {
        Input.PressKey(KeyCode.Escape);
        Frames(1);
    }

    /// <summary>With a video ready the player dies, taps Continue in the offer's last second and watches the video through.</summary>
    protected static void ContinueLate(AdManager ads, GameObject offer, Action die, Action tapContinue)
    {
        ads.IzAS_statusRewardVideo();
        die();
        for (int i = 0; i < 300 && !offer.activeSelf; i++) Frames(1);
        Seconds(2.5f);
        tapContinue();
        ads.IzAS_OdgledaoVideo();
        Seconds(1.5f);
    }

    /// <summary>A pop-up prefab as the scene holds it: its references on a UI object.</summary>
    protected static GameObject Popup()
    {
        PopupReferences popup = Make<PopupReferences>();
        popup.gameObject.AddComponent<RectTransform>();
        return popup.gameObject;
    }

    /// <summary>The loader parses the data and opens scene 1, as a start of the game does.</summary>
    protected static void Load()
    {
        Make<JsonParserScript>();
        while (SceneManager.GetActiveScene().buildIndex != 1) Frames(1);
    }

    /// <summary>Scene 1's sound manager with its three sources (music, effects, snoring).</summary>
    protected static AudioManager MakeAudio()
    {
        AudioManager audio = Make<AudioManager>(active: false);
        foreach (string source in new[] { "Music", "Effects", "Snoring" })
            new GameObject(source).AddComponent<AudioSource>().transform.SetParent(audio.transform);
        audio.gameObject.SetActive(true);
        return audio;
    }

    /// <summary>
    /// Scene 1's level manager, not active yet, with what its references hold in the scene: the pet's
    /// animator, the sleep button's image, the spin button and its icon.
    /// </summary>
    protected static LevelManagerScript MakeLevel()
    {
        LevelManagerScript level = Make<LevelManagerScript>(active: false);
        level.character.AddComponent<Animator>();
        level.sleepButton.gameObject.AddComponent<Image>();
        level.activateSpinButton.AddComponent<Animator>();
        level.activateSpinButton.AddComponent<Button>();
        new GameObject("Icon").AddComponent<Image>().transform.SetParent(level.activateSpinButton.transform);
        return level;
    }
}
