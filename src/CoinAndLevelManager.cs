/*
 * Static store for level, XP, coins and gems. Init loads them from PlayerPrefs, or seeds starting
 * values on the first run, then pushes them to the LevelManagerScript displays. SetValues,
 * SetXPState and SaveCoinsAndGems write the values back. Init must run before LevelUP or GodMode,
 * because both read currentLevel or nextLevel.
 */
using UnityEngine;

public static class CoinAndLevelManager
{
	public static int totalCoins;
	public static Level currentLevel;
	public static Level nextLevel;
	public static int xp;
	public static int totalGems;
	


	public static void Init()
	{
		currentLevel = new Level();
		if (LevelManagerScript.firstStartEver)
        {
			currentLevel.level = 1;
			xp = 0;
			totalCoins = 500;
			// totalGems is set before SetValues runs, because SetValues writes this field rather
			// than a parameter.
			totalGems = 20;

			PlayerPrefs.SetInt("coins", 500);
			PlayerPrefs.SetInt("gems", 20);

            SetValues(1, 0, totalCoins);
			// nextLevel holds the requirements for the following level, for example level 2 when
			// starting at 1.
			nextLevel = JsonParserScript.GetNextLevelRequirementsData(currentLevel.level + 1);
		}
		else
        {
			currentLevel.level = PlayerPrefs.GetInt("level");
			xp = PlayerPrefs.GetInt("xp");
			totalCoins = PlayerPrefs.GetInt("coins");
			totalGems = PlayerPrefs.GetInt("gems");

			nextLevel = JsonParserScript.GetNextLevelRequirementsData(currentLevel.level + 1);
		}

		// Re-reads xp after either branch; on the first run this returns the 0 that was just
		// saved.
		xp = PlayerPrefs.GetInt("xp");

		//Sending to levelManagerScript

		LevelManagerScript.UpdateGemAndCoinDisplays(totalCoins, totalGems);
		LevelManagerScript.Instance.BruteUpdateDisplays(xp, 0, nextLevel.xpRequired, currentLevel.level);		
	}

	public static void GodMode()
    {
		totalGems += 1000;
		totalCoins += 1000;
		LevelManagerScript.UpdateGemAndCoinDisplays(0, 0);
	}

	public static void SetValues(int _currentLvl, int _xp, int _totalCoins)
	{
		PlayerPrefs.SetInt("level", _currentLvl);
		PlayerPrefs.SetInt("xp", _xp);
		PlayerPrefs.SetInt("coins", _totalCoins);
		PlayerPrefs.SetInt("gems", totalGems);

		PlayerPrefs.Save();
	}


	public static void SetXPState()
    {
		// No PlayerPrefs.Save here, so the value is written to disk only when something else saves
		// or the app quits normally.
		PlayerPrefs.SetInt("xp", xp);
	}

	public static void SaveCoinsAndGems()
    {
		PlayerPrefs.SetInt("coins", totalCoins);
		PlayerPrefs.SetInt("gems", totalGems);
		PlayerPrefs.Save();
	}

	public static void LevelUP()
	{
		Debug.Log("LEVELING UP from " + currentLevel.level + " to " + nextLevel.level);
		// Promotes the stored next level before fetching the one after it. Bonuses are added in
		// memory only, so SetValues or SaveCoinsAndGems must run for them to persist.
		currentLevel = nextLevel;
		nextLevel = JsonParserScript.GetNextLevelRequirementsData(currentLevel.level + 1);
		xp = 0;
		totalCoins += currentLevel.coinBonus;
		totalGems += currentLevel.gemBonus;
		LevelManagerScript.UpdateGemAndCoinDisplays(0, 0);

	}
}
