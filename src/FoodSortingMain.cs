/*
 * Runs a food-sorting game through a singleton Instance and static fields that MovingObj and
 * MovingObjDestroyer read and change. StartGame resets the counters and calls LoadLevel, which
 * lays out the active baskets and sets GenerateMovingObjects to repeat. GenerateMovingObjects
 * reuses pooled MovingObj items in turn and adds each one to spawnedObjects, where collectCtrl
 * marks the oldest item not yet sorted. SortItems checks a basket's sprite against that item: a
 * match scores and may start the next level, and a mismatch costs a life. GameOver adds the
 * earnings to CoinAndLevelManager and saves them, and WatchVideo can double them after an ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FoodSortingMain : MonoBehaviour {
	public static FoodSortingMain Instance;

	public AudioSource effectsAsrc;
	public AudioSource musicAsrc;

	public AudioClip clickSound;
	public AudioClip menuInSound;
	public AudioClip gameOverSound;
	public AudioClip goodSort;
	public AudioClip badSort;
	public AudioClip diamondWon;

	public RectTransform[] spawnPoints;
	public List<RectTransform> categoryButtons;
	public List<Image> comparisonImages;
	public List<RectTransform> basketBgs;
	public Sprite[] fruitSprites;
	public MovingObj[] movingObjects;

	public GameObject mainMenu;
	public RectTransform gameMenu;
	public GameObject exitMenu;


	/// <summary>
	/// Number of baskets in the current level; MovingObj picks sprites only from this many entries,
	/// so every item can be sorted.
	/// </summary>
	public static int activeButtons;
	public static float movingSpeed;
	public static int numberOfLifes;
	/// <summary>
	/// Index into spawnedObjects of the next item to sort; it advances on a correct sort and when
	/// MovingObjDestroyer catches an item.
	/// </summary>
	public static int collectCtrl;
	public Text scoreDisplay;

	public static int diamonds;
	public Text diamondDisplay;
	public List<MovingObj> spawnedObjects;
	public Text lifesDisplay;

	public FoodSortLevel[] levels;
	public GameObject levelUpPanel;
	public GameObject bonusDiamond;

	[Header("GameOver")]
	public GameObject gameOverMenu;
	public Text gameOverCoindDispay;
	public Text gameOverDiamondDispay;

	/// <summary>
	/// Starts at -1, so the first game brings it to 0; an interstitial then shows on the fourth
	/// game and on every third game after that.
	/// </summary>
	int numberOfReplays;
	int currLevel;

	float spawnSpeed;

	int ctrl;
	public static int collects;
	bool calledLvlUp;

	Image imgToReset;

	public GameObject watchVideoButton;
	public GameObject watchVideoText;
	// Use this for initialization
	void Awake () {
		Instance = this;
		mainMenu.SetActive(true);
		gameMenu.gameObject.SetActive(false);
		levelUpPanel.SetActive(false);
		bonusDiamond.SetActive(false);
		gameOverMenu.SetActive(false);
		exitMenu.SetActive(false);

		// A missing key reads as 0, so music and effects are on by default and a stored non-zero
		// value turns them off.
		if(PlayerPrefs.GetInt("musicOn")==0) {
			musicAsrc.Play();
		}
		else {
			musicAsrc.Stop();
		}

		if(PlayerPrefs.GetInt("effectsOn") == 0) {
			StartCoroutine(WindDelaySound());
			effectsAsrc.mute = false;
		}
		else {
			effectsAsrc.mute = true;
		}

		numberOfReplays = -1;
	}

	IEnumerator WindDelaySound() {
		yield return new WaitForSeconds(0.2f);
		effectsAsrc.PlayOneShot(menuInSound);
	}

	public void PlayClickSound() {
		effectsAsrc.PlayOneShot(clickSound);
	}

	public void PlayGoodSort() {
		effectsAsrc.PlayOneShot(goodSort);
	}

	public void PlayBadSort() {
		effectsAsrc.PlayOneShot(badSort);
	}

	public void StartGame() {
		numberOfLifes = 5;
		lifesDisplay.text = numberOfLifes.ToString();
		movingSpeed = 2f;
		ctrl = 0;
		collectCtrl = 0;
		collects = 0;
		scoreDisplay.text = "0";

		diamonds = 0;
		diamondDisplay.text = "0";
		spawnedObjects.Clear();
		currLevel = 0;
		mainMenu.SetActive(false);
		gameMenu.gameObject.SetActive(true);
		bonusDiamond.SetActive(false);
		gameOverMenu.SetActive(false);
		exitMenu.SetActive(false);
		numberOfReplays++;
		if(numberOfReplays == 3) {
			numberOfReplays = 0;
			AdManager.ShowInterstitial();
		}
		LoadLevel(0);
	}

	void LoadLevel(int _level) {
		// Cancelled first so a new level never runs two spawn schedules at once.
		CancelInvoke("GenerateMovingObjects");

		for(int i = 0; i < movingObjects.Length; i++) {
			movingObjects[i].gameObject.SetActive(false);
		}
		currLevel = _level;
		activeButtons = levels[_level].activeButtons;
		movingSpeed = levels[_level].speed;
		spawnSpeed = levels[_level].spawnRate;
		collectCtrl = 0;
		// The pool is hidden and the queue is cleared together with collectCtrl, so the index
		// stays aligned with the items on screen.
		spawnedObjects.Clear();
		ctrl = 0;

		for(int i = 0; i < categoryButtons.Count; i++) {
			categoryButtons[i].gameObject.SetActive(false);
			basketBgs[i].gameObject.SetActive(false);
		}

		// The area width is split evenly: 900 wide with 3 buttons gives 300 each, placed at x =
		// 150, 450 and 750, 200 high, with a 200 by 133 icon and the basket background 135 above
		// the button centre.
		float width = gameMenu.GetChild(0).GetComponent<RectTransform>().rect.width/ activeButtons;

		for(int i = 0; i < activeButtons; i++) {
			categoryButtons[i].gameObject.SetActive(true);
			categoryButtons[i].sizeDelta = new Vector2(width, width*0.6666666f);
			categoryButtons[i].anchoredPosition = new Vector2(categoryButtons[i].sizeDelta.x/2 + i*categoryButtons[i].sizeDelta.x,categoryButtons[i].sizeDelta.y/2);
			categoryButtons[i].GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(width*0.6666666f,width*0.6666666f*0.666666f);

			basketBgs[i].anchoredPosition = new Vector2(categoryButtons[i].anchoredPosition.x, categoryButtons[i].anchoredPosition.y+categoryButtons[i].sizeDelta.x* 0.45f);
			basketBgs[i].sizeDelta = new Vector2(width, 200);
			basketBgs[i].gameObject.SetActive(true);
		}

		// Level 0 spawns at once; later levels show the level-up panel and start spawning after 3
		// seconds.
		if(_level == 0) {
			InvokeRepeating("GenerateMovingObjects", 0, spawnSpeed);
			calledLvlUp = false;
		} 
		else {
			levelUpPanel.SetActive(true);
			StartCoroutine(DelaySpawning());
		}


	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(mainMenu.activeSelf) {
				GoHome();
			}
			else if(gameMenu.gameObject.activeSelf && !exitMenu.activeSelf) {
				Time.timeScale = 0f;
				exitMenu.SetActive(true);
			}
			else if(exitMenu.activeSelf) {
				ResumeGame();
			}
			else if(gameOverMenu.activeSelf) {
				// The game menu is hidden after game over, so this branch shows the exit menu
				// without freezing time.
				exitMenu.SetActive(true);
			}
			PlayClickSound();
		}
	}

	public void ResumeGame() {
		exitMenu.SetActive(false);
		Time.timeScale = 1f;
	}

	IEnumerator DelaySpawning() {
		yield return new WaitForSeconds(3f);
		levelUpPanel.SetActive(false);
		InvokeRepeating("GenerateMovingObjects", 0, spawnSpeed);
		// Sorting stays blocked by calledLvlUp until spawning starts again.
		calledLvlUp = false;
	}

	void GenerateMovingObjects() {
		// The pool is used as a ring: activating an item runs MovingObj.OnEnable, which sets its
		// start position and sprite.
		movingObjects[ctrl].gameObject.SetActive(true);
		movingObjects[ctrl].collected = false;
		spawnedObjects.Add(movingObjects[ctrl]);
		ctrl++;
		if(ctrl == movingObjects.Length) {
			ctrl = 0;

		}

		// Each spawn has a 5 in 100 chance of showing the bonus diamond, if it is not already
		// showing, at a random spawn point's x and a height of 450 to 1000; it hides after 4
		// seconds unless collected.
		if(Random.Range(0,100) < 5 && !bonusDiamond.activeSelf) {
			bonusDiamond.GetComponent<RectTransform>().anchoredPosition = new Vector2(spawnPoints[Random.Range(0,spawnPoints.Length)].anchoredPosition.x, Random.Range(450f,1000f));
			bonusDiamond.SetActive(true);
			Invoke("DeactivateDiamond", 4f);
		}
	}

	public void SortItems(int basketId) {
		// Input is ignored between reaching the level goal and the next level loading, and while
		// no item is left to sort.
		if(!calledLvlUp && collectCtrl < spawnedObjects.Count) {
		if(comparisonImages[basketId].sprite == spawnedObjects[collectCtrl].GetComponent<Image>().sprite) {
			spawnedObjects[collectCtrl].AsignBasket(basketId);
			collectCtrl++;
			AddOneScore();
			// Uses greater-than, so the level ends one collect after collectsReq is reached; the last
			// level goes on.
			if(currLevel < levels.Length - 1 && collects > levels[currLevel].collectsReq) {
				calledLvlUp = true;
				// The 0.75 second delay lets the sorted item fly to its basket before LoadLevel
				// hides the pool.
				Invoke("DelayedLvlUp", 0.75f);
			}

			PlayGoodSort();

		}
		else {
				// A mismatch does not advance collectCtrl, so the same item stays the target; it
				// flashes red for 0.25 seconds.
				imgToReset = spawnedObjects[collectCtrl].GetComponent<Image>();
				imgToReset.color = Color.red;
				Invoke("SetColorToNormal", 0.25f);

			RemoveOneLife();
		}
		}
	}

	void SetColorToNormal() {
		imgToReset.color = Color.white;
	}

	public void AddOneScore() {
		collects++;
		scoreDisplay.text = collects.ToString();
	}

	void DelayedLvlUp() {
		LoadLevel(currLevel + 1);
	}

	public void RemoveOneLife() {
		PlayBadSort();
		numberOfLifes--;
		lifesDisplay.text = numberOfLifes.ToString();
		// The check is equality, so the game ends on the step that brings lives from 1 to 0;
		// MovingObjDestroyer also calls this.
		if(numberOfLifes == 0) {
			Debug.Log("game over");
			GameOver();
		}
	}

	public void GameOver() {
		// The earnings are added to the totals once here; the video reward below adds them a
		// second time.
		CancelInvoke("GenerateMovingObjects");
		AdManager.CheckIfVideoAvailable();
		effectsAsrc.PlayOneShot(gameOverSound);
		for(int i = 0; i < movingObjects.Length; i++) {
			movingObjects[i].gameObject.SetActive(false);
		}
		gameMenu.gameObject.SetActive(false);
		mainMenu.SetActive(false);
		exitMenu.SetActive(false);
		gameMenu.gameObject.SetActive(false);

		gameOverCoindDispay.text = collects.ToString();
		gameOverDiamondDispay.text = diamonds.ToString();
		CoinAndLevelManager.totalCoins += collects;
		CoinAndLevelManager.totalGems += diamonds;
		gameOverMenu.SetActive(true);
		StartCoroutine(WindDelaySound());
		
		// The video button appears only when something was earned and a video is ready.
		if(collects > 0 || diamonds > 0) {
			if(AdManager.isVideoAvailable) {
				watchVideoButton.SetActive(true);
				watchVideoText.SetActive(true);
			}
			else {
				watchVideoButton.SetActive(false);
				watchVideoText.SetActive(false);
			}
		} else {
		watchVideoButton.SetActive(false);
		watchVideoText.SetActive(false);
		}

		// Each finished game raises happiness by 0.1, held within 0 to 1.
		S_HappinesManager.currentHappinesLevel+=0.1f;
		S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
		S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);

		CoinAndLevelManager.SaveCoinsAndGems();
	}

	public void WatchVideo() {
		AdManager.ShowRewardVideo();
		// Cancelling first keeps repeated presses from queueing more than one reward check.
		CancelInvoke("DelayAddForWatchVideo");
		Invoke("DelayAddForWatchVideo", 0.5f);
	}

	void DelayAddForWatchVideo() {
		if(AdManager.didFinishWatchingVideo) {
			watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
			// Adding the undoubled amounts again gives double in total: 7 coins add 7 at game over
			// and 7 here, and the display then shows 14.
			CoinAndLevelManager.totalCoins += collects;
			CoinAndLevelManager.totalGems += diamonds;
			collects*=2;
			diamonds*=2;

			gameOverCoindDispay.text = collects.ToString();
			gameOverDiamondDispay.text = diamonds.ToString();

			CoinAndLevelManager.SaveCoinsAndGems();
			AdManager.FlurryStackedEvent("WatchedVideo", "FoodSorting");
		}
		else {
			watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
			PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
		}
	}

	public void GoHome() {
		AdManager.ShowInterstitial();
		SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
	}

	public void CollectDiamond() {
		diamonds++;
		diamondDisplay.text = diamonds.ToString();
		effectsAsrc.PlayOneShot(diamondWon);
		bonusDiamond.SetActive(false);
	}

	public void DeactivateDiamond() {
		bonusDiamond.SetActive(false);
	}

	public void Replay() {
		StartGame();
		AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);
	}
}
