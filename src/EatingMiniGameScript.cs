/*
 * Runs a timed eating game. Food items are spawned as children of foodHolder, and the first child
 * is always the one to eat. Eat compares a tapped name with that child: a match scores, now and
 * then refills the timer, slides the holder in from the right and adds a new random item at the
 * end, while a miss takes time away. TimerCountdown is a coroutine that ticks once a second and
 * ends in GameOver, which saves the best score. Pause sets a flag that stops the countdown loop,
 * and Resume starts a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EatingMiniGameScript : MonoBehaviour {
	public GameObject[] foodPrefabs;
	public int foodToInit;
	public RectTransform foodHolder;

	[Header("Timer Section")]
	public int timeForLevel;
	public int timeBonus;
	public int itemsToEatToGetBonus;
	public Gradient timerColor;
	public Text timerDisplay;
	public Image timerFill;

	/// <summary>
	/// Fraction of the timer bar that matches timeBonus seconds, used to grow or shrink the fill in
	/// step with _timeForLevel.
	/// </summary>
	float _timeBonusTick;
	float _timeTick;
	float _timeForLevel;
	int _timeBonus;
	/// <summary>
	/// Counts down the correct items left before the next time bonus; it is reset to
	/// itemsToEatToGetBonus when it reaches zero.
	/// </summary>
	int _itemsToEatToGetBonus;

	bool pause;
	Coroutine countdown;

	[Header("Score Section")]
	public Text currentScoreDisplay;
	public Text bestScoreDisplay;
	int currentScore;
	int bestScore;

	[Header("Menu Section")]
	public GameObject tapToStartMenu;
	public GameObject resetPanel;

	[Header("Game Over Menu")]
	public GameObject gameOverMenu;
	public Text settingsCurrentScore;
	public Text settingsBestScore;
	public GameObject watchAdForDouble;

	// Use this for initialization
	void Start() {
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		tapToStartMenu.SetActive(true);
		pause = false;
		// The countdown is not started here, so the level waits for StartGame; the food spawned
		// here stays in place for that game.
		InitLevel();
		InitFood(foodToInit);
	}

	public void StartGame() {
		// Stops any countdown or slide left from an earlier game, so two timers never run at once.
		StopAllCoroutines();
		InitLevel();
		resetPanel.SetActive(false);
		tapToStartMenu.SetActive(false);
		gameOverMenu.SetActive(false);
		pause = false;
		countdown = StartCoroutine(TimerCountdown());
	}

	public void ResetGame() {
		StopAllCoroutines();
		resetPanel.SetActive(false);
		gameOverMenu.SetActive(false);
		tapToStartMenu.SetActive(true);
		// Destroy takes effect at the end of the frame, so childCount and the indexes stay stable
		// while this loop runs.
		for(int i = 0; i < foodHolder.childCount; i++) {
			Destroy(foodHolder.GetChild(i).gameObject);	
		}
		InitLevel();
		InitFood(foodToInit);
	}

	void InitLevel() {
		currentScore = 0;
		currentScoreDisplay.text = "0";
		bestScore = PlayerPrefs.GetInt("bestScoreForEating");
		bestScoreDisplay.text = bestScore.ToString();

		_timeForLevel = timeForLevel;
		_timeBonus = timeBonus;
		_itemsToEatToGetBonus = itemsToEatToGetBonus;
		// Each second removes 1/timeForLevel of the bar: with timeForLevel 30 that is about 0.033,
		// and with timeBonus 3 one bonus is worth 0.1.
		_timeTick = 1f/timeForLevel;
		_timeBonusTick = _timeTick*_timeBonus;

		timerFill.fillAmount = 1f;
		timerFill.color = timerColor.Evaluate(1f);
		timerDisplay.text = timeForLevel.ToString();

		foodHolder.anchoredPosition = Vector3.zero;
		// Cleared here because StopAllCoroutines can interrupt MoveFoodHolderToPosition before it
		// resets the flag.
		moving = false;
	}

	void InitFood(int amout) {
		for(int i = 0; i < amout; i++) {
			int randFood = Random.Range(0, foodPrefabs.Length);
			GameObject go = Instantiate(foodPrefabs[randFood], Vector3.zero, Quaternion.identity, foodHolder.transform);
			// Indexes 0 to 4 get fixed names, and Eat matches taps against these names; items from
			// any later prefab keep the name Instantiate gives them.
			if(randFood == 0) {
				go.name = "Apple";
			}
			else if(randFood == 1) {
				go.name = "Bannana";
			}
			else if(randFood == 2) {
				go.name = "Burger";
			}
			else if(randFood == 3) {
				go.name = "Donut";
			}
			else if(randFood == 4) {
				go.name = "Pie";
			}

			go.GetComponent<RectTransform>().localScale = Vector3.one;
			go.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			// Putting the new item last keeps the eating order first in, first out.
			go.transform.SetAsLastSibling();
		}
	}

	public void Eat(string foodName) {
		if(string.Equals(foodName, foodHolder.GetChild(0).name)) {
			// Correct taps are ignored while the holder slides, so only one item is eaten per
			// slide; wrong taps below still cost time.
			if(!moving) {
				_itemsToEatToGetBonus--;

				// With itemsToEatToGetBonus 5, every fifth correct item adds timeBonus seconds,
				// capped at timeForLevel.
				if(_itemsToEatToGetBonus == 0) {
					_itemsToEatToGetBonus = itemsToEatToGetBonus;
					_timeForLevel = Mathf.Clamp(_timeForLevel + timeBonus, 0, timeForLevel);
					timerFill.fillAmount+=_timeBonusTick;
					timerFill.color = timerColor.Evaluate(timerFill.fillAmount);
					timerDisplay.text = _timeForLevel.ToString();
				}

				currentScore++;
				if(currentScore > bestScore) {
					bestScore = currentScore;
					bestScoreDisplay.text = bestScore.ToString();
				}
				currentScoreDisplay.text = currentScore.ToString();

				moving = true;
				// The holder jumps 200 units right and slides back at 400 units per second, which
				// takes about half a second.
				foodHolder.anchoredPosition = new Vector2(200f, 0f);
				Destroy(foodHolder.GetChild(0).gameObject);
				StartCoroutine(MoveFoodHolderToPosition());
				InitFood(1);
			}
		}
		else {
			// A miss costs twice the bonus: with timeBonus 3 and 10 seconds left, 4 remain;
			// reaching 0 ends the game at once.
			_timeForLevel = Mathf.Clamp(_timeForLevel - 2*timeBonus, 0, timeForLevel);
			if(_timeForLevel == 0) {
				GameOver();
			}
			timerFill.fillAmount-=_timeBonusTick*2;
			timerFill.color = timerColor.Evaluate(timerFill.fillAmount);
			timerDisplay.text = _timeForLevel.ToString();
		}
	}

	bool moving;
	IEnumerator MoveFoodHolderToPosition() {
		while(foodHolder.anchoredPosition.x > 0) {
			foodHolder.anchoredPosition = Vector2.MoveTowards(foodHolder.anchoredPosition, Vector2.zero, 400f*Time.deltaTime);
			yield return null;
		}
		foodHolder.anchoredPosition = Vector2.zero;
		moving = false;
	}

	IEnumerator TimerCountdown() {
		// The first tick comes a full second after the start, so the display shows the whole time
		// during the first second.
		yield return new WaitForSeconds(1f);
		while(_timeForLevel > 0 && !pause) {
			timerFill.fillAmount-=_timeTick;
			timerFill.color = timerColor.Evaluate(timerFill.fillAmount);
			_timeForLevel--;
			timerDisplay.text = _timeForLevel.ToString();
			yield return new WaitForSeconds(1f);
		}
		// A loop ended by pause leaves the game open for Resume; only running out of time leads to
		// GameOver.
		if(!pause)
		{
			GameOver();
		}
	}

	public void Pause() {
		resetPanel.SetActive(true);
		pause = true;
	}

	public void Resume() {
		resetPanel.SetActive(false);
		pause = false;
		// The old countdown is stopped before a new one starts, so the timer never ticks twice per
		// second.
		if(countdown != null) StopCoroutine(countdown);
		countdown = StartCoroutine(TimerCountdown());
	}

	void GameOver() {
		StopAllCoroutines();
		Debug.Log("GameOver");
		// bestScore already holds the highest of the stored value and this game's score, so
		// writing it back never lowers the record.
		PlayerPrefs.SetInt("bestScoreForEating", bestScore);
		PlayerPrefs.Save();

		gameOverMenu.SetActive(true);
		settingsCurrentScore.text = currentScore.ToString();
		settingsBestScore.text = bestScore.ToString();
		watchAdForDouble.SetActive(true);
	}

	public void WatchAdForX2() {
		watchAdForDouble.SetActive(false);
		StartCoroutine(DoubleTheScore());
	}

	IEnumerator DoubleTheScore() {
		// Counts up one per frame, so a score of 12 reaches 24 after 12 frames; only the game-over
		// display and currentScore change, and a score of 0 does nothing.
		int target = currentScore*2;
		while(currentScore < target) {
			currentScore++;
			settingsCurrentScore.text = currentScore.ToString();
			yield return new WaitForEndOfFrame();
		}
	}

	public void Back() {
		SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Pause();
		}
	}
}
