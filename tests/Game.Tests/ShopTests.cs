using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    LevelManagerScript level;

    [Fact]
    public void Explore()
    {
        StartMainScene();
        foreach (var e in Host.Errors) Console.WriteLine("ERR " + e);
        Assert.Empty(Host.Errors);
    }

    static T Child<T>(Transform parent, string name = "child") where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    void StartMainScene()
    {
        Make<JsonParserScript>();
        for (int i = 0; i < 30 && SceneManager.GetActiveScene().buildIndex != 1; i++) Frames(1);
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        AudioManager audio = Make<AudioManager>(active: false);
        for (int i = 0; i < 3; i++) new GameObject("source", typeof(AudioSource)).transform.SetParent(audio.transform);
        audio.gameObject.SetActive(true);
        Make<PopUpManagerScript>();
        Make<NativeADControl>();
        level = Make<LevelManagerScript>(active: false);
        level.sceneManagaerRef.AddComponent<AudioRecorderScript>();
        level.character.AddComponent<Animator>();
        level.activateSpinButton.AddComponent<Animator>();
        level.activateSpinButton.AddComponent<Button>();
        Child<Image>(level.activateSpinButton.transform);
        for (int i = 0; i < 4; i++) Add(ref level.roomButtons, Child<Button>(level.transform));
        level.sleepButton.gameObject.AddComponent<Image>();
        level.gameObject.SetActive(true);
        Frames(2);
    }
}
