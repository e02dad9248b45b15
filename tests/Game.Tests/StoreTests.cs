/*
 * Checks gem pack purchases in the main scene. MainScene builds the scene, and each test then
 * drives the gem store or the purchaser. Results are read from the notification popup text and the
 * "gems" preference. A first start leaves 20 gems, so every expected total is 20 plus the pack
 * size. Pressing a store button alone must change nothing until the purchaser processes a
 * completed purchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
    LevelManagerScript level;
    Purchaser purchaser;
    PrikazijLocCenu gemStore;

    /// <summary>The loader, then the main scene with the gem store; every Start has run (a first start: 20 gems).</summary>
    void MainScene()
    {
        Load();
        Make<Camera>("Main Camera");
        Make<NativeADControl>();
        MakeAudio();
        PopUpManagerScript popups = Make<PopUpManagerScript>();
        // The popup manager needs a notification popup before any purchase, so that Notice can
        // read the completion text.
        popups.notificationPopup = Popup();
        purchaser = Make<Purchaser>();
        gemStore = Make<PrikazijLocCenu>();

        level = MakeLevel();
        level.sceneManagaerRef.AddComponent<AudioRecorderScript>();
        level.roomButtons = new[] { new GameObject("LivingroomButton").AddComponent<Button>() };
        level.timeInerval = 60f;
        // The diamond panel starts hidden so the first test can see ShowDiamondIAP turn it on.
        level.IAPDiamonds.SetActive(false);
        level.gameObject.SetActive(true);
        Frames(1);
    }

    static string Notice()
    {
        // Gives null when no notification was created, which is how tests show that a purchase
        // posted nothing.
        GameObject popup = PopUpManagerScript.Instance.newNotificationPopup;
        return popup == null ? null : popup.GetComponent<PopupReferences>().firstText.text;
    }

    [Fact]
    public void GemPackIsAddedOnlyWhenThePurchaseCompletes()
    {
        MainScene();
        level.ShowDiamondIAP();
        Assert.True(level.IAPDiamonds.activeSelf);

        // This only starts a purchase, so there is no notice and the balance stays at the
        // first-start 20 gems.
        gemStore.BuyConsumable_2();
        Assert.Null(Notice());
        Assert.Equal(20, PlayerPrefs.GetInt("gems"));

        purchaser.ProcessPurchase(new PurchaseEventArgs(new Product("art_2", ProductType.Consumable)));
        Assert.Equal("Purchase complete: \n300 gems \n for $", Notice());
        // Restarting proves the pack was saved: 20 + 300 = 320.
        Restart();
        Assert.Equal(320, PlayerPrefs.GetInt("gems"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("art_1", 40)]
    [InlineData("art_3", 700)]
    [InlineData("art_4", 2300)]
    [InlineData("art_5", 4700)]
    [InlineData("storyd_003_id_1", 0)]
    public void EachPackAddsItsOwnGemsAndAnUnknownProductNone(string product, int gems)
    {
        MainScene();
        purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(product, ProductType.Consumable)));

        Assert.Equal(20 + gems, PlayerPrefs.GetInt("gems"));
        // An unknown product id is given 0 gems here, so it must post no notice and make no
        // "callFlurry" call.
        Assert.Equal(gems == 0 ? null : "Purchase complete: \n" + gems + " gems \n for $", Notice());
        Assert.Equal(gems > 0, AndroidJavaObject.Calls.Contains("callFlurry"));
        Assert.Empty(Host.Errors);
    }
}
