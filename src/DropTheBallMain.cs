/*
 * Runs a shoot-the-ball mini game on a UI canvas: holding the pointer aims an arrow, and releasing
 * fires the ball with an impulse toward the drag marker. A pooled array of rising balls starts at
 * fixed positions. When the ball hits the bottom collider it is reset and GenerateBalls adds one
 * to three balls and pushes every ball up a step. Public statics (Instance, score, diamonds,
 * s_gameOverX) are reachable from other scripts. After a run ends, results are banked and a reward
 * video can add them again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class DropTheBallMain : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; BottomCollider reaches this object through it.
	/// </summary>
	public static DropTheBallMain Instance;

	public AudioSource effectsAsrc;
	public AudioSource musicAsrc;

	public AudioClip clickSound;
	public AudioClip menuInSound;
	public AudioClip gameOverSound;
	public AudioClip collisionSound;
	public AudioClip pointWon;
	public AudioClip diamondWon;

	public Sprite ballSprite;
	public Sprite gemSprite;

	public GameObject mainMenu;
	public GameObject gameMenu;
	public GameObject exitMenu;

	public static bool gameOn;

	public Transform[] startPositions;

	/// <summary>
	/// Start-position indexes already taken in the current GenerateBalls call, so no two new balls
	/// share an x position.
	/// </summary>
	List<int> usedPositions;

	public UpMovingBalls[] balls;

	RectTransform ballT;
	public Rigidbody2D ball;
	Vector3 ballStartPos;
	public RectTransform drag;

	public ParticleSystem collisionEffect;

	public static int score;
	public Text scoreDisplay;
	public static int diamonds;
	public Text diamondDisplay;

	public Transform arrow;

	public RectTransform gameOverX;
	public static RectTransform s_gameOverX;

	public Transform ballParent;

	[Header("GameOver")]
	public GameObject gameOverMenu;
	public Text gameOverCoindDispay;
	public Text gameOverDiamondDispay;

	/// <summary>
	/// Starts at -1 so the first StartGame brings it to 0. An interstitial shows on reaching 3,
	/// which is the fourth start and then every third start after that.
	/// </summary>
	int numberOfReplays;
	public RectTransform canvas;
	/// <summary>
	/// Set when the ball is fired and cleared by ResetBallPosition, allowing one shot per turn.
	/// </summary>
	bool played;

	/// <summary>
	/// Next pool slot in balls to reuse; GenerateBalls wraps it to 0.
	/// </summary>
	int ballsCtrl;
	bool generateDiamond;

	bool generatedDiamond;

	public GameObject watchVideoButton;
	public GameObject watchVideoText;

	// Use this for initialization
	void Awake()
	{
		s_gameOverX = gameOverX;

		usedPositions = new List<int>();
		Instance = this;
		mainMenu.SetActive(true);
		gameMenu.SetActive(false);
		gameOverMenu.SetActive(false);
		exitMenu.SetActive(false);

		gameOn = false;

		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].gameObject.SetActive(false);
		}

		ballT = ball.GetComponent<RectTransform>();
		// Stores the starting anchored position for every reset. Gravity stays off, so the ball
		// moves only when fired.
		ballStartPos = ballT.anchoredPosition;
		ball.gravityScale = 0;

		score = 0;
		diamonds = 0;
		diamondDisplay.text = "0";
		scoreDisplay.text = score.ToString();

		s_gameOverX.gameObject.SetActive(false);


		if (PlayerPrefs.GetInt("musicOn") == 0)
		{
			musicAsrc.Play();
		}
		else {
			musicAsrc.Stop();
		}

		if (PlayerPrefs.GetInt("effectsOn") == 0)
		{
			StartCoroutine(WindDelaySound());

			effectsAsrc.mute = false;
		}
		else {
			effectsAsrc.mute = true;
		}

		numberOfReplays = -1;
	}

	IEnumerator WindDelaySound()
	{
		yield return new WaitForSeconds(0.2f);

		effectsAsrc.PlayOneShot(menuInSound);
	}

	public void PlayClickSound()
	{
		effectsAsrc.PlayOneShot(clickSound);
	}

	public void PlayCollisonSound()
	{
		effectsAsrc.PlayOneShot(collisionSound);
	}

	public void StartGame()
	{
		mainMenu.SetActive(false);
		gameMenu.SetActive(true);
		gameOverMenu.SetActive(false);
		exitMenu.SetActive(false);

		score = 0;
		ballsCtrl = 0;

		diamonds = 0;
		diamondDisplay.text = "0";
		scoreDisplay.text = "0";


		ResetBallPosition();

		DeactiateBalls();

		int ballsIndex = 0;
		// balls[i] pairs with startPositions[i], so balls needs at least that many entries. Each
		// ball starts one to three steps up. ballsCtrl ends equal to the position count, so
		// GenerateBalls continues with the next slot.
		for (int i = 0; i < startPositions.Length; i++) {
			balls[i].Init(startPositions[i].position.x);

			int steps = UnityEngine.Random.Range(1, 4);
			for (int j = 0; j < steps; j++)
			{
				balls[i].MoveBallUp();
			}
			ballsIndex = ballsCtrl;
			ballsCtrl++;
		}

		// 10 percent chance that the last placed ball becomes a gem.
		if (UnityEngine.Random.Range(0, 100) < 10)
		{
			balls[ballsIndex].GetComponent<Image>().sprite = gemSprite;
		}

		numberOfReplays++;
		if (numberOfReplays == 3)
		{
			numberOfReplays = 0;
			AdManager.ShowInterstitial();
		}

		// Input is enabled one second later in scaled time.
		Invoke("EnableControls", 1);
	}

	void EnableControls()
	{
		gameOn = true;
	}

	public void Update()

	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{ 
			if (mainMenu.activeSelf)
			{
				GoHome();
			}
			else if (gameMenu.gameObject.activeSelf && !exitMenu.activeSelf) {
				Time.timeScale = 0;
				exitMenu.SetActive(true);
			}
			else if (exitMenu.activeSelf) {
				ResumeGame();
			}
			else if (gameOverMenu.activeSelf)
			{
				exitMenu.SetActive(true);
			}

			PlayClickSound();
		}

		if (gameOn && !exitMenu.activeSelf)
		{
			if (!played)
			{
				// While the button is held, the drag marker follows the pointer in canvas space,
				// and the arrow turns away from the pointer, offset by 90 degrees.
				if (Input.GetMouseButton(0))
				{
					Vector2 localPoint; 
					RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, Camera.main, out localPoint);
					drag.transform.position = canvas.transform.TransformPoint(localPoint);
                    


					Vector3 direction = Camera.main.WorldToScreenPoint(arrow.transform.position) - Input.mousePosition;
					float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
					arrow.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);

				}
				else if (Input.GetMouseButtonUp(0))
				{
					// GetMouseButton is false on the release frame, so this branch runs then. The
					// impulse is always 10 toward the marker, whatever the drag length.
					arrow.gameObject.SetActive(false);
					ball.AddForce((drag.transform.position - ball.transform.position).normalized * 10, ForceMode2D.Impulse);


					played = true;
				}
			}
		}
	}

	public void ResumeGame()
	{
		exitMenu.SetActive(false);

		Time.timeScale = 1;
	}

	public void GenerateBalls()
	{

		int ballsIndex = 0;


		usedPositions.Clear();
		// One to three new balls. The retry loop needs at least as many start positions as new
		// balls to find free ones.
		int newBallCount = UnityEngine.Random.Range(1, 4);
		for (int i = 0; i < newBallCount; i++)
		{

			int index = UnityEngine.Random.Range(0, startPositions.Length);
			while (usedPositions.Contains(index))
			{
				index = UnityEngine.Random.Range(0, startPositions.Length);
			}

			usedPositions.Add(index);


			balls[ballsCtrl].Init(startPositions[index].position.x);
			balls[ballsCtrl].GetComponent<Image>().sprite = ballSprite;
			ballsIndex = ballsCtrl;
			ballsCtrl++;


			// Round-robin reuse: after the last slot is filled, slot 0 is taken again.
			if (ballsCtrl == balls.Length)
			{
				ballsCtrl = 0;
			}
		}

		// 5 percent chance the last new ball becomes a gem; each reused ball was set to the plain
		// sprite above.
		if (UnityEngine.Random.Range(0, 100) < 5)
		{
			balls[ballsIndex].GetComponent<Image>().sprite = gemSprite;
		}

		// Every ball, new or old, rises one step each turn.
		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].MoveBallUp();
		}


	}

	public void AddScrore()
	{
		score++;
		scoreDisplay.text = score.ToString();
		effectsAsrc.PlayOneShot(pointWon);
	}

	/// <summary>
	/// Restores the aim arrow and stops the ball at its start, ready for the next shot.
	/// </summary>
	public void ResetBallPosition()
	{
		arrow.gameObject.SetActive(true);
		arrow.eulerAngles = Vector3.zero;

		ballT.anchoredPosition = ballStartPos;
		ball.gravityScale = 0;

		ball.velocity = Vector2.zero;
		ball.angularVelocity = 0;
		ballT.eulerAngles = Vector3.zero;

		played = false;
	}

	public void GameOver()
	{
		// The blocks of one row rise together and may escape in the same turn; only the first ends
		// the game, so the score is paid once.
		if (!gameOn) return;
		AdManager.CheckIfVideoAvailable();
		gameOn = false;
		effectsAsrc.PlayOneShot(gameOverSound);
		// Results appear two seconds later, after the game-over sound.
		Invoke("DelayGameOver", 2);
	}

	void DelayGameOver()
	{
		DeactiateBalls();
		gameMenu.SetActive(false);
		mainMenu.SetActive(false);
		exitMenu.SetActive(false);

		gameOverMenu.SetActive(true);

		gameOverCoindDispay.text = score.ToString();
		gameOverDiamondDispay.text = diamonds.ToString();

		// Banked once here; a finished reward video adds the same amounts again.
		CoinAndLevelManager.totalCoins += score;
		CoinAndLevelManager.totalGems += diamonds;

		StartCoroutine(WindDelaySound());


		// The video is offered when anything was earned and AdManager reports one available.
		if (score > 0 || diamonds > 0)
		{
			if (AdManager.isVideoAvailable)
			{
				watchVideoButton.SetActive(true);
				watchVideoText.SetActive(true);
			}
			else {
				watchVideoButton.SetActive(false);
				watchVideoText.SetActive(false);
			}
		}
		else {
			watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
		}

		S_HappinesManager.currentHappinesLevel += 0.1f;
		S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
		S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);

		CoinAndLevelManager.SaveCoinsAndGems();

	}

	public void WatchVideo()
	{
		AdManager.ShowRewardVideo();

		CancelInvoke("DelayAddForWatchVideo");
		Invoke("DelayAddForWatchVideo", 0.5f);
	}

	/// <summary>
	/// Runs half a second after the video call. On success it adds the amounts again and shows them
	/// doubled; on failure it hides the offer and shows a notice.
	/// </summary>
	void DelayAddForWatchVideo()
	{
		if (AdManager.didFinishWatchingVideo)
		{
			watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
			CoinAndLevelManager.totalCoins += score;
			CoinAndLevelManager.totalGems += diamonds;
			score *= 2;
			diamonds *= 2;

			gameOverCoindDispay.text = score.ToString();
			gameOverDiamondDispay.text = diamonds.ToString();
			CoinAndLevelManager.SaveCoinsAndGems();


			AdManager.FlurryStackedEvent("WatchedVideo", "DropTheBall");
		}
		else {
			watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
			PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
		}
	}

	public void DeactiateBalls()
	{
		// The game-over marker and every ball are moved under gameMenu and ballParent before being
		// deactivated.
		s_gameOverX.SetParent(gameMenu.transform);
		s_gameOverX.gameObject.SetActive(false);
		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].transform.SetParent(ballParent);
			balls[i].DeactivateBall();
		}
	}

	public void AddOneGem()
	{
		diamonds++;
		diamondDisplay.text = diamonds.ToString();
		effectsAsrc.PlayOneShot(diamondWon);
	}

	public void GoHome()
	{
		AdManager.ShowInterstitial();
		SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
	}

	public void Replay()
	{
		// Restarts in place through StartGame, so score, pool and menus reset without reloading
		// the scene.
		StartGame();
		AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);

	}
}
