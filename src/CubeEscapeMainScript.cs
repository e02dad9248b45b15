/*
 * Runs a tap-timing game from the camera object. The player block slides along its current track,
 * and the next track is laid across the far end. A tap counts only while the block still overlaps
 * that end: it trims off whatever has passed the end, moves the block onto the next track,
 * recomputes its target points and speed, hides old tracks and spawns another. Reaching the end
 * untapped, tapping too late or shrinking too small calls GameOver, which banks coins and gems and
 * may offer a reward video. The static replay flag survives a scene reload, so Replay can skip the
 * start menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;




public class CubeEscapeMainScript : MonoBehaviour
{
	public Gradient camColor;
	/// <summary>
	/// Static, so the gradient position carries over when Replay reloads the scene; it advances by
	/// 0.025 per second, so one full cycle takes 40 seconds.
	/// </summary>
	static float colorIndex;

	public AudioSource effectsAsrc;
	public AudioSource musicAsrc;

	public AudioClip clickSound;
	public AudioClip menuInSound;
	public AudioClip rightInCenter;
	public AudioClip gameOverSound;
	public AudioClip playerTapSound;
	public AudioClip cutOffSound;
	public AudioClip diamondCollectedSound;


	public Transform player;
	/// <summary>
	/// Point in the track's local space where the block sits flush with the track's far end,
	/// centred on the next track. Taps are judged by their distance from it.
	/// </summary>
	Vector2 playerCheckPos;
	/// <summary>
	/// Point half a block past the far end; reaching it means the block has fully slid off.
	/// </summary>
	Vector2 moveToPos;

	public GameObject collectableGem;


	public GameObject trackPrefab;
	GameObject newTrack;

	public Transform currentTrack;
	/// <summary>
	/// Half the block's length along the travel axis, in the current track's local units. It places
	/// the check and end points, and twice this value is the tap tolerance.
	/// </summary>
	float distanceCheckFactor;
	/// <summary>
	/// Every spawned track in order. Entries are only deactivated, and trackToDeactivateIndex marks
	/// the oldest one still active.
	/// </summary>
	List<GameObject> tracks;
	int currentTrackIndex;
	int trackToDeactivateIndex;


	ParticleSystem playerParticles;
	GameObject scaleUpParticles;


	public GameObject startMenu;
	public GameObject gameMenu;
	public GameObject exitMenu;

	public Text scoreDisplay;
	public Text gemDisplay;

	[Header("GameOver")]
	public GameObject gameOverMenu;
	public Text gameOverCoindDispay;
	public Text gameOverDiamondDispay;

	int score;
	int diamonds;


	Camera cam;
	/// <summary>
	/// Set by Replay before the scene reloads and read in Start to begin play at once.
	/// </summary>
	static bool replay;



	/// <summary>
	/// Local units per second along the current track, reset on each tap from the track's length.
	/// </summary>
	float moveSpeed;
	float distance;
	public static bool gameOn;
	bool emitedPaticles;

	public GameObject watchVideoButton;
	public GameObject watchVideoText;
	// Use this for initialization

	void Start()
	{
		// Parenting expresses the block's position and scale in the track's local space, which the
		// code treats as spanning -0.5 to 0.5 on each axis.
		player.SetParent(currentTrack);

		distanceCheckFactor = player.localScale.y * 0.5f;

		// Places the block flush with the start of the track's longer axis. With a half-length of
		// 0.1 on a vertical track it sits at y = -0.4.
		if (currentTrack.localScale.y > currentTrack.localScale.x)
		{
			player.localPosition = new Vector2(0, -0.5f + distanceCheckFactor);
		}
		else {
			player.localPosition = new Vector2(-0.5f + distanceCheckFactor, 0);
		}


		// With the half-length below 0.5 the block starts on the negative side, so the else
		// branches run: it checks at 0.5 - f and ends at 0.5 + f.
		if (currentTrack.localScale.y > currentTrack.localScale.x)
		{
			if (player.localPosition.y > 0)
			{
				playerCheckPos = new Vector2(0, -0.5f + distanceCheckFactor);
				moveToPos = new Vector2(0, -0.5f - distanceCheckFactor);
			}
			else {
				playerCheckPos = new Vector2(0, 0.5f - distanceCheckFactor);
				moveToPos = new Vector2(0, 0.5f + distanceCheckFactor);
			}
		}
		else {
			if (player.localPosition.x > 0)
			{
				playerCheckPos = new Vector2(-0.5f + distanceCheckFactor, 0);
				moveToPos = new Vector2(-0.5f - distanceCheckFactor, 0);
			}
			else {
				playerCheckPos = new Vector2(0.5f - distanceCheckFactor, 0);
				moveToPos = new Vector2(0.5f + distanceCheckFactor, 0);
			}
		}




		startMenu.SetActive(true);
		gameMenu.SetActive(false);
		gameOverMenu.SetActive(false);

		score = 0;
		diamonds = 0;

		tracks = new List<GameObject>();

		tracks.Add(currentTrack.gameObject);
		currentTrackIndex = 0;
		trackToDeactivateIndex = 0;

		moveSpeed = 0.5f;


		playerParticles = player.GetChild(0).GetComponent<ParticleSystem>();
		scaleUpParticles = player.GetChild(1).gameObject;
		scaleUpParticles.SetActive(false);
		gameOn = false;

		// GetInt returns 0 for a missing key, so 0 means on and music plays by default; effects
		// work the same way below.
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

		cam = GetComponent<Camera>();


		collectableGem.SetActive(false);
		// The first next track is spawned before play, so the opening tap has a target.
		GenerateNewTrack();



		if (replay)
		{
			StartGame();
		}
	}

	public void StartGame()
	{
		replay = false;

		gameOn = true;

		scoreDisplay.text = "0";
		gemDisplay.text = "0";


		startMenu.SetActive(false);
		gameMenu.SetActive(true);
		gameOverMenu.SetActive(false);
	}

	void GenerateNewTrack()
	{
		// The track is created as a child of the current track, so the scale and position set
		// below are in that track's units.
		newTrack = Instantiate(trackPrefab, currentTrack);

		tracks.Add(newTrack);


		// Picks a random length between 7 and 12 and a random side (dir) for the track to extend
		// toward.
		float randomLen = UnityEngine.Random.Range(7f, 12f);
		float dir = 1;
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			dir = 1;
		}
		else {
			dir = -1;
		}

		float newTrackY;
		float newTrackX;


		// A vertical current track gets a horizontal next track, as thick as the block. It sits at
		// the end the block is heading for, matching playerCheckPos.
		if (currentTrack.localScale.y > currentTrack.localScale.x)
		{
			newTrack.transform.localScale = new Vector2(randomLen, player.localScale.y);

			distanceCheckFactor = player.localScale.y * 0.5f;

			if (player.localPosition.y < 0)
			{
				newTrackY = 0.5f - distanceCheckFactor;
			}
			else {
				newTrackY = -0.5f + distanceCheckFactor;
			}

			// One end is held at -0.5 * dir. With randomLen 9 and dir 1 the centre is at 4 and the
			// track spans -0.5 to 8.5, flush with one side of the current track.
			newTrack.transform.localPosition = new Vector2((randomLen * 0.5f - 0.5f) * dir, newTrackY);
		}
		else {
			newTrack.transform.localScale = new Vector2(player.localScale.x, randomLen);

			distanceCheckFactor = player.localScale.x * 0.5f;

			if (player.localPosition.x < 0)
			{
				newTrackX = 0.5f - distanceCheckFactor;
			}
			else {
				newTrackX = -0.5f + distanceCheckFactor;
			}


			newTrack.transform.localPosition = new Vector2(newTrackX, (randomLen * 0.5f - 0.5f) * dir);
		}



		// There is a single gem, placed again only once it is inactive. It needs the block's
		// smaller world side above 0.2 and a 10 percent roll, and is sized to 75 percent of that
		// side at the new track's centre.
		if (!collectableGem.activeInHierarchy)

		{
			if (Mathf.Min(player.lossyScale.x, player.lossyScale.y) > 0.2f)
			{
				if (UnityEngine.Random.Range(0, 100) < 10)
				{
					collectableGem.transform.localScale = new Vector2(Mathf.Min(player.lossyScale.x, player.lossyScale.y) * 0.75f, Mathf.Min(player.lossyScale.x, player.lossyScale.y) * 0.75f);

					collectableGem.transform.position = newTrack.transform.position;
					collectableGem.SetActive(true);
				}
			}
		}

		// Unparented with its world transform kept, so deactivating the old track later does not
		// also hide this one.
		newTrack.transform.SetParent(null);
	}

	void Update()

	{
		
		// Escape steps back one level: the start menu goes to the mini-game hub, play pauses
		// behind the exit menu, the exit menu resumes, and game over opens the exit menu.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (startMenu.activeSelf)
			{
				GoHome();
			}
			else if (gameMenu.activeSelf && !exitMenu.activeSelf)
			{
				Time.timeScale = 0;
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




		colorIndex += Time.deltaTime * 0.025f;
		if (colorIndex > 1)
		{
			colorIndex = 0;
		}

		cam.backgroundColor = camColor.Evaluate(colorIndex);



		if (gameOn)
		{
			player.localPosition = Vector2.MoveTowards(player.localPosition, moveToPos, moveSpeed * Time.deltaTime);


			// The script sits on the camera, which follows the block at z = -10.
			transform.position = new Vector3(player.position.x, player.position.y, -10);

			// One particle burst per tap, fired the first time the block passes playerCheckPos in
			// its travel direction; each tap clears the flag.
			if (!emitedPaticles)
			{
				if (playerCheckPos.y > 0 || playerCheckPos.x > 0)
				{
					if (player.localPosition.y > playerCheckPos.y || player.localPosition.x > playerCheckPos.x)
					{
						playerParticles.Emit(UnityEngine.Random.Range(5, 10));
						emitedPaticles = true;
					}
				}
				else if (playerCheckPos.y < 0 || playerCheckPos.x < 0)
				{
					if (player.localPosition.y < playerCheckPos.y || player.localPosition.x < playerCheckPos.x)
					{
						playerParticles.Emit(UnityEngine.Random.Range(5, 10));
						emitedPaticles = true;
					}
				}
			}

			// Reaching moveToPos means the block slid fully off without a tap.
			if (Mathf.Approximately(player.localPosition.x, moveToPos.x))
			{
				if (Mathf.Approximately(player.localPosition.y, moveToPos.y))
				{
					gameOn = false;
					player.GetComponent<SpriteRenderer>().enabled = false;
					GameOver();
				}
			}


			// Taps are ignored while the exit menu is open, because Update still runs at timeScale
			// 0.
			if (Input.GetMouseButtonDown(0) && !exitMenu.activeSelf)  
			{
				effectsAsrc.PlayOneShot(playerTapSound);
				emitedPaticles = false;

				distance = Vector2.Distance(player.localPosition, playerCheckPos);

				// The tap counts while the block is within its own length of the check point, so
				// it still overlaps the track end.
				if (distance < distanceCheckFactor * 2)
				{
					score = score +1;

					// True for vertical travel, the only case where moveToPos and the block differ
					// on y.
					if (moveToPos.y > player.localPosition.y || moveToPos.y < player.localPosition.y)
					{
						// Above 0.02 the overhang is cut, keeping the far edge on the track end h.
						// Example: f 0.2, check y 0.3, block y 0.4 gives distance 0.1, h 0.5,
						// height 0.3 and y 0.35, spanning 0.2 to 0.5.
						if (distance > 0.02f)
						{
							if (player.localPosition.y > playerCheckPos.y)
							{
								float h = playerCheckPos.y + distanceCheckFactor;
								player.localScale = new Vector2(player.localScale.x, player.localScale.y - distance);
								player.localPosition = new Vector2(player.localPosition.x, h - player.localScale.y * 0.5f);
							}
							else {
								float h = playerCheckPos.y - distanceCheckFactor;
								player.localScale = new Vector2(player.localScale.x, player.localScale.y - distance);
								player.localPosition = new Vector2(player.localPosition.x, h + player.localScale.y * 0.5f);
							}
							playerParticles.Emit(UnityEngine.Random.Range(5, 10));
							effectsAsrc.PlayOneShot(cutOffSound);
						}
						else {
							// Within 0.02 counts as exact: the block snaps to the check point and
							// earns the bonus.
							player.localPosition = playerCheckPos;
							StartCoroutine(ScalePlayerAndTrack());
						}
					}
					else {
						if (distance > 0.02f)
						{
							if (player.localPosition.x > playerCheckPos.x)
							{
								float w = playerCheckPos.x + distanceCheckFactor;
								player.localScale = new Vector2(player.localScale.x - distance, player.localScale.y);
								player.localPosition = new Vector2(w - player.localScale.x * 0.5f, player.localPosition.y);
							}
							else {
								float w = playerCheckPos.x - distanceCheckFactor;
								player.localScale = new Vector2(player.localScale.x - distance, player.localScale.y);
								player.localPosition = new Vector2(w + player.localScale.x * 0.5f, player.localPosition.y);
							}
							playerParticles.Emit(UnityEngine.Random.Range(5, 10));
							effectsAsrc.PlayOneShot(cutOffSound);
						}
						else {
							player.localPosition = playerCheckPos;
							StartCoroutine(ScalePlayerAndTrack());
						}
					}



					// SetParent keeps the world transform, so the block's local position and scale
					// are re-expressed in the new track's units before the new points are derived.
					currentTrack = newTrack.transform;

					player.SetParent(currentTrack);

					if (currentTrack.localScale.y > currentTrack.localScale.x)
					{
						distanceCheckFactor = player.localScale.y * 0.5f;

						// The block travels away from whichever half of the new track it landed
						// in, keeping its cross-axis coordinate.
						if (player.localPosition.y > 0)
						{
							playerCheckPos = new Vector2(player.localPosition.x, -0.5f + distanceCheckFactor);
							moveToPos = new Vector2(player.localPosition.x, -0.5f - distanceCheckFactor);
						}
						else {
							playerCheckPos = new Vector2(player.localPosition.x, 0.5f - distanceCheckFactor);
							moveToPos = new Vector2(player.localPosition.x, 0.5f + distanceCheckFactor);
						}
					}
					else {
						distanceCheckFactor = player.localScale.x * 0.5f;

						if (player.localPosition.x > 0)
						{
							playerCheckPos = new Vector2(-0.5f + distanceCheckFactor, player.localPosition.y);
							moveToPos = new Vector2(-0.5f - distanceCheckFactor, player.localPosition.y);
						}
						else {
							playerCheckPos = new Vector2(0.5f - distanceCheckFactor, player.localPosition.y);
							moveToPos = new Vector2(0.5f + distanceCheckFactor, player.localPosition.y);
						}
					}


					// Speed falls as tracks get longer. A longest world side of 10 gives 1 - 10/20
					// = 0.5.
					if (currentTrack.lossyScale.x > currentTrack.lossyScale.y)
					{
						moveSpeed = 1 - (currentTrack.lossyScale.x / 20);
					}
					else {
						moveSpeed = 1 - (currentTrack.lossyScale.y / 20);
					}



					// Every cut shrinks the block, and below 0.05 world units on either side the
					// run ends.
					if (player.lossyScale.x < 0.05f || player.lossyScale.y < 0.05f)
					{
						gameOn = false;
						player.GetComponent<SpriteRenderer>().enabled = false;
						GameOver();
					}

					// From the second scoring tap on, the oldest active track is hidden. The
					// previous, current and new tracks stay visible.
					currentTrackIndex++;

					if (currentTrackIndex >= 2)  
					{
						tracks[trackToDeactivateIndex].gameObject.SetActive(false);
						trackToDeactivateIndex++;
					}  

					GenerateNewTrack();
					scoreDisplay.text = score.ToString();  
				}
				else {  
					gameOn = false;
					player.GetComponent<SpriteRenderer>().enabled = false;
					GameOver();
				}
			}
		}
	}

	public void ResumeGame()
	{
		exitMenu.SetActive(false);

		Time.timeScale = 1;
	}

	/// <summary>
	/// StartCoroutine runs this up to the first yield at once, so the extra point is counted before
	/// Update shows the score. The camera zooms out to 125 percent and back to 97.5 percent, ending
	/// slightly closer each time.
	/// </summary>
	IEnumerator ScalePlayerAndTrack()
	{
		score = score + 1;
		effectsAsrc.PlayOneShot(rightInCenter);
		scaleUpParticles.SetActive(true);

		Invoke("DeactiateParticles", 0.25f);

		float targetSize = cam.orthographicSize * 0.975f;

		float zoomOutSize = cam.orthographicSize * 1.25f;

		//Zoom OUT
		while (cam.orthographicSize < zoomOutSize)
		{
			cam.orthographicSize = Mathf.MoveTowards(cam.orthographicSize, zoomOutSize, 20 * Time.deltaTime);
			yield return null;
		}

		//Then zoom in
		while (cam.orthographicSize > targetSize)
		{
			cam.orthographicSize = Mathf.MoveTowards(cam.orthographicSize, targetSize, 20 * Time.deltaTime);
			yield return null;
		}
	}

	void DeactiateParticles()
	{
		scaleUpParticles.SetActive(false);
	}

	public void GoHome()
	{
		AdManager.ShowInterstitial();
		SceneManager.LoadScene((int)ScenesIndexes.MINIGAMES);
	}



	/// <summary>
	/// Banks this run's score and diamonds into the shared totals and saves them. The video is
	/// offered only for a positive score when AdManager reports one available.
	/// </summary>
	void GameOver()
	{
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

		if (score > 0 )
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
		S_HappinesManager.currentHappinesLevel = Mathf.Clamp01(  S_HappinesManager.currentHappinesLevel);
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
	/// Checked half a second after the video call. On success the same amounts are added again, so
	/// the doubled figures shown match the run's total payout.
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

			AdManager.FlurryStackedEvent("WatchedVideo", "Stack");
		}
		else {
			watchVideoButton.SetActive(false);
			watchVideoText.SetActive(false);
			PopUpManagerScript.Instance.ShowNotificationPopup("Something went wrong while you were watching video", false);
		}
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

	/// <summary>
	/// Sets the static flag, then reloads the scene, so Start begins a fresh run without the start
	/// menu.
	/// </summary>
	public void Replay()
	{
		replay = true;
		SceneManager.LoadScene(17);
		AdManager.FlurryStackedEvent("MiniGameReplay", MiniGameSceneScript.miniGameName);

	}

	/// <summary>
	/// The Diamond object is hidden, not destroyed, so GenerateNewTrack can place it again.
	/// </summary>
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.name == "Diamond")
		{
			coll.gameObject.SetActive(false);
			diamonds++;
			gemDisplay.text = diamonds.ToString();
			effectsAsrc.PlayOneShot(diamondCollectedSound);
		}
	}
}
