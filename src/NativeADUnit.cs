/*
 * Controls one on-screen native ad view whose visibility cycles on Invoke timers. With
 * autoEnableAndDisable set, ShowAd schedules DisableAd and DisableAd schedules EnableAD, each
 * after waitTime. EnableAD shows the view again if an ad is loaded and rootObject is active, then
 * schedules DisableAd, so the cycle repeats. DeactivateAd cancels all pending timers.
 */
using UnityEngine;
using UnityEngine.UI;

public class NativeADUnit : MonoBehaviour {
    public bool autoEnableAndDisable;
    public float waitTime;
    public bool autoRefresh;
    public Image nativeAdTexture;
    public Text headlineContent;
    public Text callToActionContent;
    public GameObject rootObject;

    public void ShowAd(Sprite contentImg, string header, string callToAction)
    {
        nativeAdTexture.sprite = contentImg;
        nativeAdTexture.preserveAspect = true;
        headlineContent.text = header;
        callToActionContent.text = callToAction;
        gameObject.SetActive(true);
        if (autoEnableAndDisable)
        {
            // The old timer is cancelled first, so repeated ShowAd calls do not stack several
            // DisableAd timers.
            CancelInvoke("DisableAd");
            Invoke("DisableAd", waitTime);
        }
    }

    public void DisableAd()
    {
        gameObject.SetActive(false);
        CancelInvoke("EnableAD");
        Invoke("EnableAD", waitTime);
    }

    void EnableAD()
    {
        // The rootObject check keeps the ad hidden while its parent screen is inactive.
        if (NativeADControl.IsNativeAdLoaded()&&rootObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        CancelInvoke("DisableAd");
        Invoke("DisableAd", waitTime);
    }

    public void AdOnClick()
    {
        NativeADControl.ClickOnNativeAd();
        DeactivateAd();
        if (autoRefresh)
        {
            // With autoRefresh set, polling for a new ad starts 2 seconds after the click.
            Invoke("DoCheckup", 2f);
        }
    }
    public void AdInfo()
    {
        NativeADControl.AdInfo();
    }
    public void DeactivateAd()
    {
        gameObject.SetActive(false);
        CancelInvoke("DoCheckup");
        CancelInvoke("DisableAd");
        CancelInvoke("EnableAD");
    }
    public void DoCheckup()
    {
        if (NativeADControl.IsNativeAdLoaded()) {
            // Fills this unit's own image and texts from the cached content in NativeADControl.
            NativeADControl.PopulateAdOnRequest(ref nativeAdTexture, ref headlineContent, ref callToActionContent);
            gameObject.SetActive(true);
        }
        else if (rootObject.activeSelf)
        {
            Invoke("DoCheckup", 2f);
        }
    }
}
