using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuAndTutorialTests : GameTest
{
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

    static AudioManager MakeAudioManager()
    {
        AudioManager audio = Make<AudioManager>("AudioManager", false);
        for (int i = 0; i < 3; i++) new GameObject("Source", typeof(AudioSource)).transform.SetParent(audio.transform);
        audio.gameObject.SetActive(true);
        audio.EnableEffects(true);
        return audio;
    }

    [Fact]
    public void MenuButtonsWakeAfterTheRopesAndAPickLoadsThatGame()
    {
        MiniGameSceneScript menu = OpenMenu();

        Seconds(1f);
        Assert.True(menu.ropeAnimators[1].enabled);
        Assert.False(menu.ropeAnimators[2].enabled);
        Assert.False(menu.buttons[0].GetComponent<Button>().interactable);
        Seconds(0.6f);
        Assert.True(menu.ropeAnimators[2].enabled);
        Assert.All(menu.buttons, button => Assert.True(button.GetComponent<Button>().interactable));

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

        Input.PressKey(KeyCode.Escape);
        Frames(1);

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TwentyTapsOnTheHiddenSpotOpenGeometryDash()
    {
        MiniGameSceneScript menu = OpenMenu();
        Frames(1);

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

        for (int i = 0; i < 3; i++) menu.LoadScene(4);
        Assert.DoesNotContain("Eclipse_Reklame", AndroidJavaObject.Calls);
        menu.LoadScene(4);

        Assert.Single(AndroidJavaObject.Calls, "Eclipse_Reklame");
    }
}
