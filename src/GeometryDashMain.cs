/*
 * Runs the endless runner minigame. This object follows the player, leapfrogs two ground pieces,
 * places one obstacle at a time at its child 1, and counts score and diamonds. GeometryDashPlayer
 * drives it by calling CheckForRepositionGround on each jump, UpdateGemDisplay on a pickup and
 * GameOver after death. Passing an obstacle's trigger scores and places the next obstacle, and the
 * passed one is hidden a second later. The static replay flag survives a scene reload so Start can
 * skip the start menu, and GameOver plus a finished reward video add score and diamonds to the
 * saved totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GeometryDashMain : MonoBehaviour 
{
	public static GeometryDashMain Instance;
	public AudioSource effectsAsrc;
	public AudioSource musicAsrc;
	public AudioClip clickSound;
	public AudioClip menuInSound;
	public AudioClip gameOverSound;
	public AudioClip diamondCollectSound;
	public AudioClip jumpSound;
	public AudioClip groundLandingSound;
	public AudioClip deathAudio;

	public Transform player;

	/// <summary>
	/// Child 1 of this object. Because the object follows the player, new obstacles appear a fixed
	/// distance ahead of it.
	/// </summary>
	Transform posForNextObstacle;

	float botY;
	public Transform[] grounds;
	public GameObject[] obstacles;

	/// <summary>
	/// Index of the ground piece to move next and of the piece it goes after; the two always swap.
	/// </summary>
	int groundToMoveNext;
	int previousGround;
	float nextXCheckPos;

	int score;
	int diamonds;

	public Text scoreDisplay;
	public Text gemDisplay;

	public static bool gameOn = false;

	public GameObject diamondShine;

	public GameObject startMenu;
	public GameObject gameMenu;
	public GameObject exitMenu;

	[Header("GameOver")]

	public GameObject gameOverMenu;
	public Text gameOverCoindDispay;
	public Text gameOverDiamondDispay;
	public static bool replay = false;

	/// <summary>
	/// The obstacle just passed, which is waiting for its delayed hide; GenerateNextObstacle won't
	/// pick it while it is still active.
	/// </summary>
	GameObject obsToDeactivate;

	/// <summary>
	/// False from passing an obstacle until its delayed hide, so one obstacle's triggers score only
	/// once.
	/// </summary>
	bool checkForColision;

	public GameObject watchVideoButton;
	public GameObject watchVideoText;
	void Awake()
	{
		Instance = this;
		if(PlayerPrefs.GetInt("musicOn")==0)
        {
			musicAsrc.Play();
        }
        else
        {
			musicAsrc.Stop();
        }
		if(PlayerPrefs.GetInt("effectsOn")==0)
        {
			StartCoroutine(WindDelaySound());
            effectsAsrc.mute = false;
        }
        else
        {
            effectsAsrc.mute = true;
        }

        diamondShine.SetActive(false);
	}

	void Start () 
	{
		if(Application.isEditor == false)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}

		// Both grounds keep the first one's y, and they start 115 apart.
		botY = grounds[0].position.y;

		grounds[0].position = new Vector2(0f,botY);
		grounds[1].position = new Vector2(115f,botY);

		groundToMoveNext = 0;
		previousGround = 1;

		nextXCheckPos = 75f;

		posForNextObstacle = transform.GetChild(1);

		score = 0;
		diamonds = 0;

		scoreDisplay.text = "0";
		gemDisplay.text = "0";

		checkForColision = true;

		gameOn = false;

		startMenu.SetActive(true);
		gameMenu.SetActive(false);
		gameOverMenu.SetActive(false);
		exitMenu.SetActive(false);
		// One obstacle is placed before play begins.
		GenerateNextObstacle();

		if(replay)
		{
			StartGame();
		}
	}

	public void StartGame()
	{
		replay = false;
		gameOn = true;
		startMenu.SetActive(false);
		gameMenu.SetActive(true);
		gameOverMenu.SetActive(false);
	}
	
	void Update () 
	{
		if(gameOn)
		{
			// Keeps this object 7 units ahead of the player, at a fixed y of 1 and z of -10.
			transform.position = new Vector3(player.position.x + 7f, 1f, -10f);
		}

		// Same Escape order as FootballScript: leave from the start menu, pause during play,
		// resume from the exit menu, and from game over open the exit menu without pausing.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (startMenu.activeSelf)
			{
				GoHome();
			}
			else if (gameMenu.activeSelf && !exitMenu.activeSelf)
			{
				Time.timeScale = 0f;
				exitMenu.SetActive(true);
			}
			else if (exitMenu.activeSelf)
			{
				ResumeGame();
			}
			else if (gameOverMenu.activeSelf)
			{
				exitMenu.SetActive(true);
			}
			effectsAsrc.PlayOneShot(clickSound);
		}
		
	}
	public void ResumeGame()
	{
		exitMenu.SetActive(false);
		Time.timeScale = 1f;
	}
	public void GoHome()
	{
		AdManager.ShowInterstitial();
		replay = false;
		SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
		
	}

	public void Replay()
	{
		// Set before the reload so that the new scene's Start calls StartGame directly.
		replay = true;
		SceneManager.LoadScene(18);
		AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);
	}

	/// <summary>
	/// Leapfrogs the two grounds. With ground 0 at 0 and ground 1 at 115, passing x 75 moves ground
	/// 0 to 230 and sets the next check to 190, where ground 1 then moves to 345. It runs only when
	/// GeometryDashPlayer calls it on a jump.
	/// </summary>
	public void CheckForRepositionGround()
	{
		if(transform.position.x > nextXCheckPos)
		{
			grounds[groundToMoveNext].position = new Vector2(grounds[previousGround].position.x + 115f,botY);

			nextXCheckPos +=115f;

			if(groundToMoveNext == 0)
			{
				groundToMoveNext = 1;
				previousGround = 0;
			}
			else
			{
				groundToMoveNext = 0;
				previousGround = 1;
			}
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		Debug.Log(coll.collider.name);

		// Hides whatever touched this object, adds one point and places the next obstacle.
		coll.gameObject.SetActive(false);
		score++;
		GenerateNextObstacle();
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		if(checkForColision)
		{
			if(coll.transform.parent != null)
			{

				// Any trigger with a parent gives one point, and an obstacle or pillar gives a
				// second, so passing one adds 2.
				score++;
				if(coll.transform.parent.name.StartsWith("Obstacle") || coll.transform.parent.name == "Pilar")
				{
					checkForColision = false;
					// The root is the whole obstacle. Checks stay off until
					// DeactivateCurrentObstacle hides it a second later.
					obsToDeactivate = coll.transform.root.gameObject;
					StartCoroutine(DeactivateCurrentObstacle(obsToDeactivate));
					score++;
					GenerateNextObstacle();
					
					
				}
				// Shown once both points are in, so the display matches the score paid at game over.
				scoreDisplay.text = score.ToString();
			}
		}
	}

	

	void GenerateNextObstacle()
	{
		GameObject obstacleToPlace = obstacles[Random.Range(0,obstacles.Length)];

		// Draws again only while the pick is the obstacle still waiting for its delayed hide.
		while(obstacleToPlace.activeSelf == true && obstacleToPlace == obsToDeactivate)
		{
			obstacleToPlace = obstacles[Random.Range(0,obstacles.Length)];
		}

		// Each obstacle needs a child named Diamond. It is shown on 10% of placements, and the
		// single diamondShine effect moves onto it.
		GameObject gem =  obstacleToPlace.transform.Find("Diamond").gameObject;

		if(Random.Range(0,100) < 10)//10percent to gen gem
		{
			gem.SetActive(true);
			diamondShine.transform.SetParent(gem.transform);
			diamondShine.transform.localPosition = Vector2.zero;
			diamondShine.SetActive(true);
		}
		else
		{
			gem.SetActive(false);
			diamondShine.SetActive(false);
		}

		// The obstacle is positioned before it is activated, so GeometryRotate's OnEnable restarts
		// its animation at the new spot.
		obstacleToPlace.transform.position = posForNextObstacle.position;

		obstacleToPlace.SetActive(true);
	}

	/// <summary>
	/// Pays score as coins and diamonds as gems. It offers the reward video only when score is
	/// above 0 and a video is available, then saves.
	/// </summary>
	public void GameOver()
	{
		replay = false;
		gameOn = false;
		AdManager.CheckIfVideoAvailable();

		startMenu.SetActive(false);
		gameMenu.SetActive(false);
		gameOverMenu.SetActive(true);
		exitMenu.SetActive(false);

		gameOverCoindDispay.text = score.ToString();
		gameOverDiamondDispay.text = diamonds.ToString();

		CoinAndLevelManager.totalCoins += score;
		CoinAndLevelManager.totalGems += diamonds;
		effectsAsrc.PlayOneShot(gameOverSound);
		StartCoroutine(WindDelaySound());
		if(score > 0 && AdManager.isVideoAvailable)
		{
			watchVideoButton.SetActive(true);
			watchVideoText.SetActive(true);
		}
		else
		{
			watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
		}

		S_HappinesManager.currentHappinesLevel +=0.1F;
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

	void DelayAddForWatchVideo()
	{
		if(AdManager.didFinishWatchingVideo)
        {
        	watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
			// Adds the current score and diamonds a second time, then doubles the shown values. A
			// score of 12 pays 24 in total and shows 24.
			CoinAndLevelManager.totalCoins += score;
			CoinAndLevelManager.totalGems += diamonds;

			score = score*2;
			diamonds = diamonds*2;

			gameOverCoindDispay.text = score.ToString();
			gameOverDiamondDispay.text = diamonds.ToString();
			CoinAndLevelManager.SaveCoinsAndGems();
        }
        else
        {
        	watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
			PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
	}

	IEnumerator DeactivateCurrentObstacle(GameObject obs)
	{
		yield return new WaitForSeconds(1f);
		// If the game ended within that second, the obstacle stays visible and checks stay off
		// until Start resets them on reload.
		if(gameOn)
		{
			checkForColision = true;
			obs.SetActive(false);
		}
	}


	public void PlayClickSound()
	{
		effectsAsrc.PlayOneShot(clickSound);
	}

	IEnumerator WindDelaySound()
	{
		yield return new WaitForSeconds(0.2f);
		effectsAsrc.PlayOneShot(menuInSound);
	}

	/// <summary>
	/// GeometryDashPlayer calls this once for each collected diamond.
	/// </summary>
	public void UpdateGemDisplay()
	{
		diamonds++;
		gemDisplay.text = diamonds.ToString();
	}

	public void PlayDiamondCollectSound()
	{
		effectsAsrc.PlayOneShot(diamondCollectSound);
	}

	public void PlayJumpSound()
	{
		effectsAsrc.PlayOneShot(jumpSound);
	}

	public void PlayLandingSound()
	{
		effectsAsrc.PlayOneShot(groundLandingSound);
	}

	public void PlayDeathSound()
	{
		effectsAsrc.PlayOneShot(deathAudio);
	}
}
