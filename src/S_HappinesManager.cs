/*
 * Holds happiness as a value that drops by a fixed step on each Tick call and is clamped to 0..1.
 * Init needs S_TimeManager.Init to have run first, because it restores the saved value and
 * subtracts the decline for the minutes the game was closed. SetState only writes the value to
 * PlayerPrefs.
 */
using UnityEngine;

public static class S_HappinesManager	{
	
	public static float currentHappinesLevel;
	static float declarationRatePerTick;
	public static bool isUnhappy;

	static float tickMultiplier;

	public static void Init(){
		if(PlayerPrefs.HasKey("lastHappinesLevel")){
			// Offline decline example: saved 0.8, 30 minutes away and a rate of 1 per minute give
			// 0.8 - 30 * 0.01 = 0.5.
			currentHappinesLevel = PlayerPrefs.GetFloat("lastHappinesLevel") - S_TimeManager.minutesSinceLastStart * (LevelManagerScript.Instance.happinesDeclarationRatePerMin / 100.0f);
			currentHappinesLevel = Mathf.Clamp(currentHappinesLevel, 0.01f, 1.0f);
		}
		else{
			currentHappinesLevel = LevelManagerScript.Instance.initialHappinesValue;
		}
		// Dividing by 60 means sixty Tick calls remove one minute's worth of decline.
		tickMultiplier = 1.0f / 60.0f;
		SyncDeclarationRate();
	}
	public static void SyncDeclarationRate(){
		declarationRatePerTick = LevelManagerScript.Instance.happinesDeclarationRatePerMin / 100.0f * tickMultiplier;
	}

	public static void Tick(){
		currentHappinesLevel -= declarationRatePerTick;
		currentHappinesLevel = Mathf.Clamp01(currentHappinesLevel);
	}
	public static void SetState(float currentHappiness){
		PlayerPrefs.SetFloat("lastHappinesLevel", currentHappiness);
	}


}
