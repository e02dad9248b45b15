/*
 * Manages one native ad whose content is shared by two NativeADUnit views through static fields.
 * Awake publishes the inspector units to statics, caches the Android activity and makes the
 * NativeAds folder under persistentDataPath. It then passes that path to Java and requests the
 * first ad only once per process. GetNativeAdContent receives the headline and call-to-action text
 * separated by '*', and FetchImage loads mainImageNativeAd.png from the folder into a shared
 * sprite. The Show methods display this cached content when IsNativeAdLoaded is true.
 * ClickOnNativeAd forwards the click, clears the loaded flag and hides both units.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;



public class NativeADControl : MonoBehaviour {
    [Header("NativeAds")]
    public NativeADUnit _nativeAd;
	public NativeADUnit _bedroomAd;
	
	/// <summary>
	/// These statics let the static methods reach the scene units, so Awake must run before any
	/// Show, Hide or Click call.
	/// </summary>
	private static  NativeADUnit nativeAd;
    private static NativeADUnit bedroomAd;

    private static AndroidJavaClass cls_UnityPlayer;
    private static AndroidJavaObject obj_Activity;
    private string nativeAdsPath;
    private static Sprite nativeAdTexture;
    private static string headlineContent;
    private static string callToActionContent;
    private static bool isInited;
    /// <summary>
    /// Once this is true it is kept, and Java is not asked again until ClickOnNativeAd resets it.
    /// </summary>
    private static bool adLoaded;
    public static void PopulateAdOnRequest(ref Image img, ref Text headline, ref Text action)
    {
        // Whatever is cached is copied as is, which may be null or empty if no content has been
        // fetched yet.
        img.sprite = nativeAdTexture;
        headline.text = headlineContent;
        action.text = callToActionContent;
    }

    private void Awake()
    {
        nativeAd = _nativeAd;
		bedroomAd = _bedroomAd;
        nativeAdsPath = Application.persistentDataPath+ "/NativeAds";
        if (!Application.isEditor)
        {
            cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        if (!System.IO.Directory.Exists(nativeAdsPath))
        {
            Debug.Log("folderNotFound");
            // CreateDirectory returns the DirectoryInfo for persistentDataPath, even if that
            // folder already exists, so the subfolder can be added under it.
            System.IO.DirectoryInfo dir = System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            dir.CreateSubdirectory("NativeAds");
        }
        else
        {
            Debug.Log("folder found");
        }

        
		if(!Application.isEditor)
		{
			obj_Activity.Call("SetNativeAdsPath",new object[]{nativeAdsPath});
		}
        // isInited is static, so a later Awake, for example after a scene reload, does not request
        // another ad. Awake still reassigns the statics and the path.
        if (!isInited) {
            isInited = true;       
          RefreshAd ();           
        }
        
    }


    public void SetNativeAdsPath(string s)
    {
        nativeAdsPath = s;
    }

    public static bool IsNativeAdLoaded()
    {
		if(!Application.isEditor){
            if (!adLoaded)
            {
                // Only a false result causes another Java query. In the editor the method returns
                // false, so the units never show content there.
                adLoaded = obj_Activity.Call<bool>("IsNativeAdLoaded");
            }           
            return adLoaded;
		}
		else
		{
			return false;
		}	
    }
    static readonly char[] splitChars = new[] {'*'};
    public void GetNativeAdContent(string content)
    {
        // RemoveEmptyEntries turns "Title**Install" into ["Title","Install"]. If "Title*" arrives,
        // splits[1] throws, the catch swallows it, and the previous call-to-action stays.
        string[] splits = content.Split(splitChars,StringSplitOptions.RemoveEmptyEntries);
	try
	{
		headlineContent = splits[0];
	}
	catch {}
	try
	{
		callToActionContent = splits[1];
	}
	catch {}
	try
	{
		 StartCoroutine(FetchImage("mainImageNativeAd"));
	}
	catch
	{}
       
        
    }

    IEnumerator FetchImage(string imageName)
    {
        WWW www = new WWW("file:///"+nativeAdsPath + "/" + imageName + ".png");
        Debug.Log("trying location :"+www.url);
        yield return www;

        // If loading fails, the previous sprite is left in place.
        if (string.IsNullOrEmpty(www.error))
        {
            // success !
            nativeAdTexture = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 100);



        }
        else
        {
            Debug.Log("ERROR LOADING IMAGE");
            Debug.Log(www.error);
        }
    }

    public static void ClickOnNativeAd()
    {
        Debug.Log("UnityClickOnAd");
        if (!Application.isEditor)
        {
            // After a click the cached flag is reset, so the next IsNativeAdLoaded call asks Java
            // for a fresh ad.
            adLoaded = false;
            obj_Activity.Call("prikaziNativeP");
        }
        // These hide calls also run in the editor.
        nativeAd.DeactivateAd();
        bedroomAd.DeactivateAd();
    }

    public void RefreshAd()
    {
        Debug.Log("RefreshAD");
        if (!Application.isEditor)
        {
            obj_Activity.Call("refresh_Native_AdMob");
        }
    }

    public void DeleteNativeAdContentFromMemory()
    {
        if (!Application.isEditor)
        {
            obj_Activity.Call("DeleteNativeAdsContent");
        }
    }

    public static void AdInfo()
    {      
        Application.OpenURL("https://support.google.com/adsense/troubleshooter/1631343");
    }
	
	public static void ShowBedroomNativeAD()
	{
		if(IsNativeAdLoaded())
		{
			bedroomAd.ShowAd (nativeAdTexture,headlineContent,callToActionContent);
		}else
		{
			bedroomAd.DeactivateAd();
		}
	}
	public static void HideBedroomNativeAD()
	{
		bedroomAd.DeactivateAd ();
	}
    public static void ShowNativeAd()
    {
        if (IsNativeAdLoaded())
        {
            nativeAd.ShowAd(nativeAdTexture, headlineContent, callToActionContent);
        }
        else
        {
            nativeAd.DeactivateAd();
            // DoCheckup polls every 2 seconds while the unit's rootObject stays active, and shows
            // the unit once an ad is loaded.
            nativeAd.DoCheckup();


        }
    }
    public static void DisableNativeAd()
    {
        nativeAd.DisableAd();
    }
    public static void HideNativeAd()
    {
        nativeAd.DeactivateAd();
    }
}
