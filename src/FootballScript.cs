/*
 * Runs the football minigame's menus, sounds, score and rewards, and shares its scene references
 * through static fields that FootballPlayerScript reads. Start copies the canvas, ball and score
 * text into those statics and resets the static scores and gameOn, which outlive a scene reload.
 * StartGame sets useAI before initialising both players, then starts the ball. RefresPlayerScore
 * redraws the score, ends the match when a side reaches 3 and shows the result panel. Only an AI
 * match won on p2Score, or a finished reward video, adds coins and gems to the saved totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FootballScript : MonoBehaviour 
{
	public static FootballScript Instance;

	public AudioSource effectsAsrc;
	public AudioSource musicAsrc;

	public AudioClip clickSound;
	public AudioClip menuInSound;
	public AudioClip gameOverSound;
	public AudioClip gameWonSound;
	public AudioClip goalGoodSound;
	public AudioClip goalBadSound;
	public AudioClip collisionSound;

    public RectTransform canvasRect;
    public static RectTransform s_canvas;

	public static bool useAI;

	public FootballPlayerScript playerOne;
	public FootballPlayerScript playerTwo;

	public Transform ball;
	public static Transform s_ball;

	public static bool gameOn;

	public static int p1Score = 0;
	public static int p2Score = 0;

	[Header("Panels")]

	public GameObject startPanel;
	public GameObject gamePanel;
	public GameObject exitMenu;

	public Text score;
	static Text s_score;

	Vector3 p1StartPos;
	Vector3 p2StartPos;
    

	[Header("GameOver")]

	public GameObject gameOverMenu;
	public Text winLoseText;
	public Text playerWinsText;
	public Text gameOverCoindDispay;
	public Text gameOverDiamondDispay;

	int numberOfReplays = -1;

	public GameObject watchVideoButton;
	public GameObject watchVideoText;

	private void Awake() 
	{
		if(Application.isEditor == false)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		Instance = this;

		// GetInt returns 0 for a key that was never stored, so music and effects are on unless the
		// stored value is nonzero.
		if(PlayerPrefs.GetInt("musicOn")==0)
		{
			musicAsrc.Play();
        }
        else
        {
			musicAsrc.Stop();
        }
        if (PlayerPrefs.GetInt("effectsOn") == 0)
        {
			// The menu-in sound plays 0.2 s later through WindDelaySound.
			StartCoroutine(WindDelaySound());
            effectsAsrc.mute = false;
        }
        else
        {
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

	public void PlayCollisionkSound()
	{
		effectsAsrc.PlayOneShot(collisionSound);
	}

	public void PlayGoalGoodSound()
	{
		effectsAsrc.PlayOneShot(goalGoodSound);
	}

	public void PlayGoalBadSound()
	{
		effectsAsrc.PlayOneShot(goalBadSound);
	}

	void Start()
	{
		s_canvas	= canvasRect;
		s_ball		= ball;
		s_score		= score;
		

		// Scores and gameOn are static and survive a scene reload, so they are reset here.
		p1Score = 0;
		p2Score = 0;
		gameOn = false;

		RefresPlayerScore();

		startPanel.SetActive(true);
		gamePanel.SetActive(false);

		gameOverMenu.SetActive(false);
		exitMenu.SetActive(false);

		p1StartPos = playerOne.transform.position;
		p2StartPos = playerTwo.transform.position;
        
    }

	void Update()
	{
		// The branch order matters. The game panel stays active under the game over menu, so the
		// pause branch excludes both overlays. From game over, Escape opens the exit menu without
		// pausing, and every press plays a click.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (startPanel.activeSelf)
			{
				GoHome();
			}
			else if (gamePanel.activeSelf && !exitMenu.activeSelf && !gameOverMenu.activeSelf)
			{
				// Time.timeScale is global and stays at 0, even across scene loads, until
				// ResumeGame sets it back to 1.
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
			PlayClickSound();
		}
	}

	public void ResumeGame()
	{
		exitMenu.SetActive(false);
		Time.timeScale = 1f;
	}

	public void StartGame(bool _useAi)
	{
		useAI = _useAi;

		startPanel.SetActive(false);
		gamePanel.SetActive(true);
		gameOverMenu.SetActive(false);

		// Each player reads useAI in its StartGame, so useAI has to be set above before these
		// calls.
		playerOne.StartGame();
		playerTwo.StartGame();

		gameOn = true;

		if(numberOfReplays == 3)
		{
			numberOfReplays = 0;
			AdManager.ShowInterstitial();
		}
		s_ball.GetComponent<FootballBallScript>().StartMovingBall();
	}

	/// <summary>
	/// Ends the match when either static score is exactly 3, and always redraws the "p1 : p2" text.
	/// Start calls it with both scores at 0, so the display shows 0 : 0.
	/// </summary>
	public void RefresPlayerScore()
	{
		if(useAI)
		{
			
			if(p1Score == 3)
			{
				// Happiness rises by 0.1 and is clamped to 0..1, so 0.95 becomes 1.0. All four
				// result branches do the same.
				S_HappinesManager.currentHappinesLevel +=0.1F;
				S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
				S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);
				effectsAsrc.PlayOneShot(gameOverSound);
		
				// With AI on, p1Score reaching 3 shows "You Lose" and pays nothing, while p2Score
				// reaching 3 shows "You Win".
				winLoseText.text = "You Lose";
				winLoseText.color = Color.red;
				gameOverMenu.SetActive(true);
				exitMenu.SetActive(false);
				// Child 0 of the game over menu is shown for AI matches and child 1 for two-player
				// matches.
				gameOverMenu.transform.GetChild(0).gameObject.SetActive(true);
				gameOverMenu.transform.GetChild(1).gameObject.SetActive(false);
				
				gameOverCoindDispay.text = "0";
				gameOverDiamondDispay.text = "0";
				gameOn = false;

				watchVideoButton.SetActive(false);
				watchVideoText.SetActive(false);
				StartCoroutine(WindDelaySound());
				
			}
			else if(p2Score ==3)
			{
				S_HappinesManager.currentHappinesLevel +=0.1F;
				S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
				S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);
				AdManager.CheckIfVideoAvailable();
				effectsAsrc.PlayOneShot(gameWonSound);

				winLoseText.text = "You Win";
				winLoseText.color = Color.green;
				gameOverMenu.SetActive(true);
				exitMenu.SetActive(false);
				gameOverMenu.transform.GetChild(0).gameObject.SetActive(true);
				gameOverMenu.transform.GetChild(1).gameObject.SetActive(false);
				
				// The win pays 25 coins and 1 gem, which are added below and saved at the end of
				// this branch.
				gameOverCoindDispay.text = "25";
				gameOverDiamondDispay.text = "1";

				watchVideoButton.SetActive(true);
				watchVideoText.SetActive(true);


				CoinAndLevelManager.totalCoins += 25;
                CoinAndLevelManager.totalGems += 1;
				gameOn = false;

				// This check decides the final visibility of the watch-video button, replacing the
				// SetActive(true) calls above.
				if(AdManager.isVideoAvailable)
				{
					watchVideoButton.SetActive(true);
					watchVideoText.SetActive(true);
				}
				else
				{
					watchVideoButton.SetActive(false);
					watchVideoText.SetActive(false);
				}
				StartCoroutine(WindDelaySound());
				CoinAndLevelManager.SaveCoinsAndGems();
				
			}
		}
		else
		{
			
			if(p1Score == 3)
			{
				S_HappinesManager.currentHappinesLevel +=0.1F;
				S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
				S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);
				// Two-player matches pay nothing; the branches differ only in the winner's name
				// and text colour.
				playerWinsText.text = "Yellow Player Wins";
				effectsAsrc.PlayOneShot(gameWonSound);
				playerWinsText.color = Color.yellow;
				gameOverMenu.SetActive(true);
				exitMenu.SetActive(false);
				gameOverMenu.transform.GetChild(0).gameObject.SetActive(false);
				gameOverMenu.transform.GetChild(1).gameObject.SetActive(true);
				gameOn = false;
				watchVideoButton.SetActive(false);
				watchVideoText.SetActive(false);
				
				StartCoroutine(WindDelaySound());
				
			}
			else if(p2Score ==3)
			{
				S_HappinesManager.currentHappinesLevel +=0.1F;
				S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(S_HappinesManager.currentHappinesLevel);
				S_HappinesManager.SetState(S_HappinesManager.currentHappinesLevel);
				playerWinsText.text = "Blue Player Wins";
				effectsAsrc.PlayOneShot(gameWonSound);
				playerWinsText.color = Color.blue;
				gameOverMenu.SetActive(true);
				exitMenu.SetActive(false);
				gameOverMenu.transform.GetChild(0).gameObject.SetActive(false);
				gameOverMenu.transform.GetChild(1).gameObject.SetActive(true);
				gameOn = false;
				watchVideoButton.SetActive(false);
				watchVideoText.SetActive(false);
				
				StartCoroutine(WindDelaySound());

				
				
			}
		}

		s_score.text = p1Score + " : " + p2Score;

	}
	/// <summary>
	/// Checks the reward flag 0.5 s after starting the ad. CancelInvoke stops repeated taps from
	/// queueing more than one check.
	/// </summary>
	public void WatchVideo()
    {
        AdManager.ShowRewardVideo();

        CancelInvoke("DelayAddForWatchVideo");
		Invoke("DelayAddForWatchVideo", 0.5f);
    }

	void DelayAddForWatchVideo()
	{
		// A finished video pays another 25 coins and 1 gem, so the panel shows the doubled totals
		// of 50 and 2. Either way, the button is hidden so the reward can't be claimed again.
		if(AdManager.didFinishWatchingVideo)
        {
        	watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
			CoinAndLevelManager.totalCoins += 25;
			CoinAndLevelManager.totalGems += 1;
			CoinAndLevelManager.SaveCoinsAndGems();

			gameOverCoindDispay.text = "50";
			gameOverDiamondDispay.text = "2";
			AdManager.FlurryStackedEvent("WatchedVideo", "Football");
        }
        else
        {
        	watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
			PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
        }
	}

	public void Replay()
	{
		
		SceneManager.LoadScene(8);
	}


	/// <summary>
	/// Puts both players back at the positions recorded in Start.
	/// </summary>
	public void ResetPlayerPos()
	{
		playerOne.transform.position = p1StartPos;
		playerTwo.transform.position = p2StartPos;
	}

	public void GoHome()
	{
		AdManager.ShowInterstitial();
		SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
	}

}
