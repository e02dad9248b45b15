/*
 * Tracks sleep as a 0..1 value that moves in two directions: Tick lowers it and TickPositive
 * raises it, each by a per-minute rate divided into sixty steps. Init restores the saved level.
 * Depending on the stored sleepingNow flag, it then subtracts decline or adds recovery for
 * S_TimeManager.minutesSinceLastStart, so the time manager must be initialised first.
 */
using UnityEngine;

public static class S_SleepManager{

	public static float currentSleepLevel;
	static float declarationRatePerTick;
	public static float increasePerTick;
	public static bool isSleeping;
	public static bool isSleepy;
	
	static float tickMultiplier;

	public static void Init(){
		// This is set before the two Sync calls below, because both of them multiply by it.
		tickMultiplier = 1.0f / 60.0f;
		if(PlayerPrefs.HasKey("lastSleepLevel")){
			// A stored 0, which is also what GetInt returns when the key is absent, means awake,
			// so time away drains sleep; any other value adds recovery instead.
			if(PlayerPrefs.GetInt("sleepingNow") == 0)
			{
				currentSleepLevel = PlayerPrefs.GetFloat("lastSleepLevel") - S_TimeManager.minutesSinceLastStart * (LevelManagerScript.Instance.sleepDeclarationRatePerMin / 100.0f);
			}
			else
			{
				currentSleepLevel = PlayerPrefs.GetFloat("lastSleepLevel") + S_TimeManager.minutesSinceLastStart * (LevelManagerScript.Instance.sleepIncreasePerMin / 100.0f);
			Debug.Log("inc since lasta start " + (PlayerPrefs.GetFloat("lastSleepLevel") + S_TimeManager.minutesSinceLastStart * (LevelManagerScript.Instance.sleepIncreasePerMin / 100.0f)).ToString());
			}
			// The restored value is floored at 0.01 rather than 0, while both tick methods clamp
			// to the full 0..1 range.
			currentSleepLevel = Mathf.Clamp(currentSleepLevel, 0.01f, 1.0f);
		}
		else{
			currentSleepLevel = LevelManagerScript.Instance.initialSleepValue;
		}
		SyncDeclarationRate();
		SyncIncreaseRate();
	}

	public static void SyncDeclarationRate(){
		declarationRatePerTick = LevelManagerScript.Instance.sleepDeclarationRatePerMin / 100.0f * tickMultiplier;
	}
	public static void SyncIncreaseRate(){
		increasePerTick = LevelManagerScript.Instance.sleepIncreasePerMin / 100.0f * tickMultiplier;
	}

	/// <summary>
	/// This function decreases Sleep bar.
	/// </summary>
	public static void Tick(){
		currentSleepLevel -= declarationRatePerTick;
		currentSleepLevel = Mathf.Clamp01(currentSleepLevel);
	}
	public static void TickPositive(){
		currentSleepLevel += increasePerTick;
		currentSleepLevel = Mathf.Clamp01(currentSleepLevel);
	}

	public static void SetState(float currentSleep){
		PlayerPrefs.SetFloat("lastSleepLevel", currentSleep);
	}
}
