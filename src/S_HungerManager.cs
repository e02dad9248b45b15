/*
 * Tracks hunger as a 0..1 value that falls on each Tick by a per-minute rate split into sixty
 * steps. Init restores the saved level from PlayerPrefs, minus the drop for the minutes since the
 * last start, with a floor of 0.01.
 */
using UnityEngine;

public static class S_HungerManager {

	public static float currentHungerLevel;
	static float declarationRatePerTick;
	public static bool isHungry;
	
	static float tickMultiplier;

	public static void Init(){
		if(PlayerPrefs.HasKey("lastHungerLevel")){
			currentHungerLevel = PlayerPrefs.GetFloat("lastHungerLevel") - S_TimeManager.minutesSinceLastStart * (LevelManagerScript.Instance.hungerDeclarationRatePerMin / 100.0f);
			currentHungerLevel = Mathf.Clamp(currentHungerLevel, 0.01f, 1.0f);
		}
		else{
			currentHungerLevel = LevelManagerScript.Instance.initialHungerValue;
		}
		tickMultiplier = 1.0f/60.0f;
		SyncDeclarationRate();
	}

	public static void SyncDeclarationRate(){
		// Example: a rate of 3 per minute gives 3 / 100 / 60 = 0.0005 per tick. Call this again
		// after the rate on LevelManagerScript.Instance changes.
		declarationRatePerTick = LevelManagerScript.Instance.hungerDeclarationRatePerMin / 100.0f * tickMultiplier;
	}

	public static void Tick(){
		currentHungerLevel -= declarationRatePerTick;
		currentHungerLevel = Mathf.Clamp01(currentHungerLevel);
	}

	public static void SetState(float currentHunger){
		PlayerPrefs.SetFloat("lastHungerLevel", currentHunger);
	}
}
