/*
 * Forwards game requests for banners, interstitials, reward videos, analytics events, more-games
 * and sharing to the Android activity. Each static method looks up the current UnityPlayer
 * activity and calls a named Java method on it with one string argument, but only outside the
 * editor. Two public instance methods are where results from the Android side arrive, and they set
 * the static flags isVideoAvailable and didFinishWatchingVideo. A reward flow runs
 * CheckIfVideoAvailable, waits for IzAS_statusRewardVideo, calls ShowRewardVideo, which clears
 * both flags, and ends with IzAS_OdgledaoVideo.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdManager : MonoBehaviour {
	/// <summary>
	/// Only IzAS_OdgledaoVideo sets this to true, and ShowRewardVideo sets it back to false.
	/// </summary>
	public static bool didFinishWatchingVideo;

	/// <summary>
	/// IzAS_statusRewardVideo sets this to true and ShowRewardVideo clears it. In the editor no
	/// Java call is made, so it stays false.
	/// </summary>
	public static bool isVideoAvailable;

	//BANER------------------------

	public static void ShowBanner(){

		// The editor has no Android activity, so the whole call is skipped there and the method
		// does nothing.
		if (!Application.isEditor) {
			// The using blocks dispose the Java references after the call, so every call looks up
			// the activity again.
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					jo.Call ("ShowBanner", string.Empty);
				}
			}
		}
             
	}

	public static void HideBanner(){

		if (!Application.isEditor) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					jo.Call ("HideBanner", string.Empty);
				}
			}
		}
             
	}


		public static void CheckIfVideoAvailable(){

			if (!Application.isEditor) {
				using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
						// Nothing is returned here; the answer comes later through
						// IzAS_statusRewardVideo.
						jo.Call ("ImaLiVideoReward", string.Empty);
					}
				}
			}

		}


		public void IzAS_statusRewardVideo()//function to retreive ad status result from Android side 
		{
			isVideoAvailable = true;
		}

		public static void ShowRewardVideo(){

			// Both flags are cleared before the video plays, so a true left over from an earlier
			// video cannot count for this one.
			isVideoAvailable = false;
			didFinishWatchingVideo = false;

		if (!Application.isEditor) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					jo.Call ("ShowRewardVide0", string.Empty);
				}
			}
		}

		}

	public static void ShowFirstStartInterstitial(){

if (!Application.isEditor) {
	using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
			// This calls the same Java method as ShowInterstitial, so the two methods currently do
			// the same thing.
			jo.Call ("Eclipse_Reklame", string.Empty);
		}
	}
}

}

	public static void ShowInterstitial(){

		if (!Application.isEditor) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					jo.Call ("Eclipse_Reklame", string.Empty);
				}
			}
		}

	}

	public static void FlurrySingle(string _event){

		if (!Application.isEditor) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					jo.Call ("callFlurry_single",_event);
				}
			}
		}

	}
	public static void FlurryStackedEvent(string _eventName, string _event){

		if (!Application.isEditor) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					// Name and value are joined with "***" into one string argument, so
					// ("DiamondIAP", "Diamonds1") becomes "DiamondIAP***Diamonds1".
					jo.Call ("callFlurry",(_eventName+"***"+_event));
				}
			}
		}

	}


	public static void MoreGames(){

		if (!Application.isEditor) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					jo.Call ("More", string.Empty);
				}
			}
		}

	}

	public static void ShareApp(){

		if (!Application.isEditor) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					jo.Call ("Share", string.Empty);
				}
			}
		}

	}

	public void IzAS_OdgledaoVideo(){

		didFinishWatchingVideo = true;

	}





}
