/*
 * Keeps the WC level within 0..1: Tick lowers it, and TickPositive raises it. Init follows the
 * same restore pattern as the other need managers: the saved value minus the offline decline, with
 * a floor of 0.01. The usingWC, usingShower and isDirty flags are only declared here.
 */
using UnityEngine;

public static class S_WCManager {

	public static float currentWcLevel;
	static float declarationRatePerTick;
	public static float increasePerTick;
	public static bool usingWC;
	public static bool usingShower;
	public static bool isDirty;
	
	static float tickMultiplier;

	public static void Init(){
		if(PlayerPrefs.HasKey("lastWcLevel")){
			currentWcLevel = PlayerPrefs.GetFloat("lastWcLevel") - S_TimeManager.minutesSinceLastStart * (LevelManagerScript.Instance.wcDeclarationRatePerMin / 100.0f);
			currentWcLevel = Mathf.Clamp(currentWcLevel, 0.01f, 1.0f);
		}
		else{
			currentWcLevel = LevelManagerScript.Instance.initialWcValue;
		}
		tickMultiplier = 1.0f / 60.0f;
		SyncDeclarationRate();
		SyncIncreaseRate();
	}

	public static void SyncDeclarationRate(){
		declarationRatePerTick = LevelManagerScript.Instance.wcDeclarationRatePerMin / 100.0f * tickMultiplier;
	}
	public static void SyncIncreaseRate(){
		// The increase rate is scaled only by tickMultiplier, so wcIncreasePerMin is read as a
		// fraction per minute; for example, 0.6 gives 0.01 per tick.
		increasePerTick = LevelManagerScript.Instance.wcIncreasePerMin * tickMultiplier;
	}

	public static void Tick(){
		currentWcLevel -= declarationRatePerTick;
		currentWcLevel = Mathf.Clamp01(currentWcLevel);
	}
	public static void TickPositive(){
		currentWcLevel += increasePerTick;
		currentWcLevel = Mathf.Clamp01(currentWcLevel);
	}

	public static void SetState(float currentWC){
		PlayerPrefs.SetFloat("lastWcLevel", currentWC);
	}


 }
