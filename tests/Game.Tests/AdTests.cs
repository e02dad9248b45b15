/*
 * Tests the ad flows: a rewarded balloon video that must give a spin only when the phone reports
 * it watched, and a native ad filled from an image file and a text. The tests act as the phone by
 * calling the ad callbacks directly (IzAS_statusRewardVideo, IzAS_OdgledaoVideo,
 * GetNativeAdContent) and advance frames or seconds between steps. They check the calls recorded
 * in AndroidJavaObject.Calls, which objects are active, and that Host.Errors stays empty. The
 * balloon test must call MainScene first, because that call fills the level and ads fields it
 * reads.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AdTests : GameTest
{
    /// <summary>
    /// Set only by MainScene, so they stay null in the native ad tests.
    /// </summary>
    LevelManagerScript level;
    AdManager ads;

    /// <summary>The loader, then the main scene with the ad manager and the balloon; every Start has run.</summary>
    void MainScene()
    {
        Load();
        Make<Camera>("Main Camera");
        Make<NativeADControl>();
        ads = Make<AdManager>();
        MakeAudio();
        PopUpManagerScript popups = Make<PopUpManagerScript>();
        popups.baloonPopupPrefab = Popup();
        popups.notificationPopup = Popup();

        level = MakeLevel();
        level.sceneManagaerRef.AddComponent<AudioRecorderScript>();
        level.roomButtons = new[] { new GameObject("LivingroomButton").AddComponent<Button>() };
        // The balloon test waits Seconds(1f) for the next check, which relies on this one-second
        // interval.
        level.timeInerval = 1f;
        level.exitMenu.SetActive(false);
        level.baloon.name = "Baloon";
        level.baloon.AddComponent<BoxCollider>();
        level.baloon.AddComponent<Animator>();
        level.spinMenuPrefab.AddComponent<RectTransform>();
        // The level is activated only after its fields are filled, so its startup code sees them;
        // the frame that follows runs the Starts.
        level.gameObject.SetActive(true);
        Frames(1);
    }

    /// <summary>
    /// Presses mouse button 0 in one frame and releases it in the next, so the game sees a separate
    /// press and a separate release at this screen point.
    /// </summary>
    static void Tap(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y);
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    /// <summary>
    /// Runs twice: with false, the phone never reports the video as watched.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BalloonVideoGivesASpinOnlyAfterThePhoneSaysItWasWatched(bool watched)
    {
        MainScene();
        // At startup the balloon is hidden and a rewarded video has already been requested from
        // the phone.
        Assert.False(level.baloon.activeSelf);
        Assert.Contains("ImaLiVideoReward", AndroidJavaObject.Calls);
        // Acts as the phone reporting that a rewarded video is ready.
        ads.IzAS_statusRewardVideo();
        Seconds(1f);  // the next check of the needs shows the balloon
        Assert.True(level.baloon.activeSelf);

        // This point is expected to hit the balloon's BoxCollider added in MainScene.
        Tap(540, 960);
        Seconds(2f);  // the balloon pops, then its offer shows
        PopupReferences offer = PopUpManagerScript.Instance.newBaloonPopup.GetComponent<PopupReferences>();
        Click(offer.yesButton);
        // Pressing yes must leave the request to show the video as the last call to the phone.
        Assert.Equal("ShowRewardVide0", AndroidJavaObject.Calls[AndroidJavaObject.Calls.Count - 1]);
        if (watched) ads.IzAS_OdgledaoVideo();
        Seconds(1.5f);

        // If watched, a spin menu exists, callFlurry was sent and the character is hidden; if not,
        // there is no menu, the character stays visible and a notice shows the failure text.
        Assert.Equal(watched, level.newSpinMenu != null);
        Assert.Equal(watched, AndroidJavaObject.Calls.Contains("callFlurry"));
        Assert.Equal(!watched, level.character.activeSelf);
        GameObject notice = PopUpManagerScript.Instance.newNotificationPopup;
        // A missing notice maps to null, so the watched case passes only when no notice has a
        // text.
        Assert.Equal(watched ? null : "Something went wrong while you were watching video", notice == null ? null : notice.GetComponent<PopupReferences>().firstText.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NativeAdIsFilledFromTheImageAndTextsThePhoneLeaves()
    {
        NativeADControl control = Make<NativeADControl>();
        string folder = Path.Combine(Application.persistentDataPath, "NativeAds");
        // Creating the control alone sends exactly these two calls, in this order.
        Assert.Equal(new[] { "SetNativeAdsPath", "refresh_Native_AdMob" }, AndroidJavaObject.Calls);
        // A small file under the name the control looks for in the folder it registered.
        File.WriteAllBytes(Path.Combine(folder, "mainImageNativeAd.png"), new byte[] { 137, 80, 78, 71 });

        // The text carries the headline and the call to action, separated by '*'.
        control.GetNativeAdContent("Feed your pet*Install");
        Frames(1);
        NativeADUnit unit = control._nativeAd;
        NativeADControl.PopulateAdOnRequest(ref unit.nativeAdTexture, ref unit.headlineContent, ref unit.callToActionContent);

        // The sprite's texture takes its name from the image file.
        Assert.Equal("mainImageNativeAd.png", unit.nativeAdTexture.sprite.texture.name);
        Assert.Equal("Feed your pet", unit.headlineContent.text);
        Assert.Equal("Install", unit.callToActionContent.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WithoutALoadedNativeAdItsSlotStaysHiddenAndKeepsAskingThePhone()
    {
        NativeADControl control = Make<NativeADControl>();
        control.GetNativeAdContent("Feed your pet");  // no image file, no call to action
        Frames(1);

        NativeADControl.ShowNativeAd();
        Seconds(4.5f);

        Assert.False(control._nativeAd.gameObject.activeSelf);
        Assert.Equal(4, AndroidJavaObject.Calls.FindAll(call => call == "IsNativeAdLoaded").Count);
        NativeADUnit unit = control._nativeAd;
        NativeADControl.PopulateAdOnRequest(ref unit.nativeAdTexture, ref unit.headlineContent, ref unit.callToActionContent);
        // With no image file there is no sprite, yet a text without '*' still fills the headline.
        Assert.Null(unit.nativeAdTexture.sprite);
        Assert.Equal("Feed your pet", unit.headlineContent.text);
        Assert.Empty(Host.Errors);
    }
}
