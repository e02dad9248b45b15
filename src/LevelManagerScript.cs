/*
 * Runs the main pet screen. On startup it reads saved settings and the microphone permission, then
 * calls Tick every timeInerval seconds. Tick advances the four need managers (happiness, hunger,
 * WC, sleep), redraws their bars, re-derives the animator flags and potion buttons, and saves the
 * values. Taps are raycast against named colliders in whichever room holder is active, to play
 * reactions and sounds; stroking the stomach in the living room raises happiness. The room methods
 * toggle holders and menus, move and scale the character, swap animator controllers and set
 * checkState or checkBedroomState, which decide which state check Tick applies. XP gains animate
 * the fill bar in coroutines and a level-up loads scene 6 additively; static copies of instance
 * references let static methods such as CloseLevelUP and UpdateGemAndCoinDisplays work without an
 * instance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelManagerScript : MonoBehaviour
{

	/// <summary>
	/// Awake reads the AudioRecorderScript component from this object into the static
	/// audioRecorderScript; almost every tap, room change and popup stops recording through it.
	/// </summary>
	public GameObject sceneManagaerRef;
	/// <summary>
	/// Static so static methods such as CloseLevelUP can stop recording; it is valid only after
	/// Awake.
	/// </summary>
	public static AudioRecorderScript audioRecorderScript;

	/// <summary>
	/// activeRoom holds one of these values. Room methods compare against it so "ChooseRightState"
	/// or "iddle" plays only when arriving from a different room.
	/// </summary>
	public enum Rooms
	{
		Livingroom,
		Kitchen,
		Toalet,
		Bedroom,
		Recording
	}
	/// <summary>
	/// Sampled in RefreshDisplays with each need level in 0..1 to colour that need's background
	/// image.
	/// </summary>
	public Gradient colorGradient;
	public GameObject managerPrefab;
	public RectTransform canvas;
	/// <summary>
	/// Assigned in Awake, so with more than one instance the last Awake wins.
	/// </summary>
	public static LevelManagerScript Instance;
	public GameObject character;
	public EyeRotScript leftEye;
	public EyeRotScript rightEye;
	public NeckRotScriptNew neck;
	public static Transform charMouth;
	public static Animator characterAnimator;
	public RuntimeAnimatorController defaultAnimator;
	public static RuntimeAnimatorController s_defaultAnimator;
	public RuntimeAnimatorController bedroomAnimator;
	public RuntimeAnimatorController showerRoomControler;
	public RuntimeAnimatorController recordingRoomControler;
	public GameObject usingToaletPrefab;
	GameObject newUsingToaletObject;
	/// <summary>
	/// isHit blocks the living-room body tap reactions while true. Stomach and leg hits and
	/// ResetHitsInHeadAndSetHitStateToTrue set it, and SetHitStateToFalse and every room entry
	/// clear it. isRecordingEnabled is derived in Awake from the permission and the "recorderOn"
	/// pref.
	/// </summary>
	public static bool isHit, firstStartEver, isRecordingEnabled;
	public Sprite lightOn;
	public Sprite ligthOff;
	[Header("InitialValues")]
	public float initialHappinesValue;
	public float initialHungerValue;
	public float initialWcValue;
	public float initialSleepValue;
	[Header("ControlValues")]
	public float happinesDeclarationRatePerMin;
	public float hungerDeclarationRatePerMin;
	public float wcDeclarationRatePerMin;
	public float sleepDeclarationRatePerMin;
	public float wcIncreasePerMin;
	public float sleepIncreasePerMin;
	/// <summary>
	/// Seconds between Tick calls. The same value is also the wait per step in the _Sleep and
	/// _UseWC loops, so changing it changes how fast sleeping and WC use fill.
	/// </summary>
	public float timeInerval;
	[Header("ControlDisplays")]
	public Button[] wcButtons, roomButtons;
	public RectTransform glowTransform;
	public Image happinessBg;
	public Text happinesPercent;
	public Image happinesDisplay;
	public Image hungerBg;
	public Text hungerPercent;
	public Image hungerDisplay;
	public Image wcBg;
	public Text wcPercent;
	public Image wcDisplay;
	public Image sleepBg;
	public Text sleepPercent;
	public Image sleepDisplay;
	[Header("SpriteHolders")]
	public GameObject livingroomHolder;
	/// <summary>
	/// Each room has a position and a uniform scale pair, written onto the character's transform
	/// when that room is entered.
	/// </summary>
	public Vector3 livingRoomPos;
	public float livingRoomScale;
	public GameObject kitchenHolder;
	public Vector3 kitchenPos;
	public float kitchenScale;
	public GameObject toaletHolder;
	public Vector3 toaletPos;
	public float toaletScale;
	public GameObject bedroomHolder;
	public Vector3 bedroomPos;
	public float bedroomScale;
	public GameObject recorderRoomHolder;
	public Vector3 recorderRoomPos;
	public float recorderRoomScale;
	public GameObject showerRoomHolder;
	public Vector3 showerRoomPos;
	public float showerRoomScale;
	/// <summary>
	/// While active, Escape routes to AssetManagerScript and CloseDiamondIAP plays
	/// "IddlePresvlacenje" instead of the room logic.
	/// </summary>
	public GameObject changeRoomHolder;
	[Header("MenuSection")]
	public GameObject newLivingroomItemsNoDisplay;
	public GameObject livingRoomMenu;
	public GameObject newKitchenItemsNoDisplay;
	public GameObject kitchenMenu;
	public GameObject newBedroomItemsNoDisplay;
	public GameObject bedroomMenu;
	public GameObject newToaletItemsNoDisplay;
	public GameObject toaletMenu;
	public GameObject showerRoomMenu;
	public GameObject controlPanel;
	public GameObject happinesPotionButton;
	public GameObject hungerPotionButton;
	public GameObject toaletPotionButton;
	public GameObject sleepPotionButton;
	public GameObject exitMenu;
	public GameObject mixerMenu;
	public Button sleepButton;
	/// <summary>
	/// Shown by TurnLightOff and hidden by TurnLightOn, to darken the bedroom while the light is
	/// off.
	/// </summary>
	public GameObject darknessObj;
	/// <summary>
	/// Armed when a drag starts after pressing on "Stomach" in the living room. While true, Update
	/// raises happiness every frame; releasing the button clears it.
	/// </summary>
	private bool increaseHappiness;
	/// <summary>
	/// Happiness snapshots taken at the start and end of a stroke; their difference becomes XP on
	/// release.
	/// </summary>
	private float happinesAtStart, happinesAtEnd;
	private int xpToAd;
	/// <summary>
	/// Set on press only when the ray hit "Stomach" in the living room, and cleared on every new
	/// press.
	/// </summary>
	private bool checkForHappinessInc;
	public static Rooms activeRoom;
	public GameObject baloon;
	/// <summary>
	/// Cleared when the balloon is popped, so the following Claim does not record a spin time;
	/// Claim then sets it back to true.
	/// </summary>
	private bool shouldSetSpinTime;
	/// <summary>
	/// While false, Tick rewrites spinTimer with the countdown from S_TimeManager.SpinTimerTick.
	/// </summary>
	public static bool canSpin;
	public Text spinTimer;
	public GameObject activateSpinButton;
	public GameObject spinMenuPrefab;
	/// <summary>
	/// Non-null only while a spin menu exists; Update uses it to block living-room taps and to let
	/// Escape destroy the menu.
	/// </summary>
	[HideInInspector]public GameObject newSpinMenu;
	/// <summary>
	/// Drag distance in screen pixels, computed in Awake as dpi / 80 * 2. Example: at 320 dpi the
	/// threshold is 8 pixels.
	/// </summary>
	public static float dragTreshold;
	static bool mouseMoved;
	/// <summary>
	/// checkIfMoved makes drag detection fire at most once per press. mouseMoved records that it
	/// did, which suppresses the tap reaction on release.
	/// </summary>
	static bool checkIfMoved;
	[Header("Level, coins, and xp Display")]
	public Text levelDisplay;
	public Text coinDisplay;
	public GameObject currencyDisplaysHolder;
	/// <summary>
	/// Static mirrors of the currency texts, used by the static UpdateGemAndCoinDisplays; they are
	/// only assigned in Start.
	/// </summary>
	public static Text s_coinDisplay;
	public Text gemDisplay;
	public static Text s_gemDisplay;
	public Text xpDisplay;
	public Image xpFillDisplay;
	public GameObject levelUpPopupPrefab;
	/// <summary>
	/// Static copy of levelUpPopupPrefab so the static _StaticLVLPOPUP can instantiate it.
	/// </summary>
	static GameObject tmplevelUpPopupPrefab;
	[HideInInspector]
	public static GameObject newLevelUpPopup;
	/// <summary>
	/// A single cached yield instruction reused by every XP coroutine; it is created in Start, so
	/// XP animation needs Start to have run.
	/// </summary>
	static WaitForEndOfFrame oneFrame;
	public GameObject IAPDiamonds;
	public GameObject rateMenu;
	public Sprite onToggle;
	public Sprite offToggle;
	public Image recorderToggle;
	public GameObject recorderRoomButton;
	/// <summary>
	/// Static, so both values survive scene reloads within one process. alreadyStarted makes the
	/// first-start ad and the rate-prompt counting run once per process.
	/// </summary>
	private static bool hasRecPremission, alreadyStarted;
	/// <summary>
	/// Recording setting saved before the rate prompt can turn recording off; RateApp and DontRate
	/// restore it.
	/// </summary>
	private bool tmpRecState;
	public RectTransform particles;
	/// <summary>
	/// True from a level-up in NewLerpXP until LerpOnLevelUp finishes, so a second overflowing gain
	/// cannot level up again meanwhile.
	/// </summary>
	private bool didLevelUp;
	/// <summary>
	/// Static copies of scene objects, assigned in Start, so the static CloseLevelUP can restore
	/// the screen.
	/// </summary>
	private static GameObject s_canvas;
	private static GameObject s_char;
	private static GameObject s_wcHolder;
	private static Button s_goToToaletButton;

	/// <summary>
	/// Forwards to CoinAndLevelManager.GodMode.
	/// </summary>
	public void GodMode ()
	{
		CoinAndLevelManager.GodMode ();
	}

	void Awake ()
	{
		// The first-start interstitial is shown only before Start has ever completed in this
		// process.
		if (!alreadyStarted) {
			AdManager.ShowFirstStartInterstitial ();
		}
		// Must be set before any tap, room change or popup calls ClickButtonStop.
		audioRecorderScript = sceneManagaerRef.GetComponent <AudioRecorderScript> ();
		Instance = this;
		characterAnimator = character.GetComponent<Animator> ();
		tmplevelUpPopupPrefab = levelUpPopupPrefab;
		// Screen.dpi / 80 * 2; see dragTreshold for a worked example.
		dragTreshold = Screen.dpi / 80 * 2;

		// Asks the current Android activity through its HasAudioRecordingPremission method. In the
		// editor the call is skipped and the static keeps its value, false on the first run.
		if (!Application.isEditor) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					hasRecPremission = jo.Call <bool> ("HasAudioRecordingPremission");
				}
			}
		}

		// "recorderOn" is inverted: 0, which is also the value when the key is absent, means
		// enabled, and 1 means disabled. Without permission the toggle always shows off and the
		// recording-room button is hidden.
		if (hasRecPremission) {
			if (PlayerPrefs.GetInt ("recorderOn") == 0) {
				isRecordingEnabled = true;
				recorderToggle.sprite = onToggle;
				recorderToggle.color = Color.green;
				recorderRoomButton.SetActive (true);
			} else {
				isRecordingEnabled = false;
				recorderToggle.sprite = offToggle;
				recorderToggle.color = Color.white;
				recorderRoomButton.SetActive (false);
			}
		} else {
			isRecordingEnabled = false;
			recorderToggle.sprite = offToggle;
			recorderToggle.color = Color.white;
			recorderRoomButton.SetActive (false);
		}

		// The key is written before the request is scheduled, so the automatic request happens
		// only once per install. Invoke finds the method by name 5 seconds later, so renaming
		// AskForRecordingPremission breaks it.
		if (!PlayerPrefs.HasKey ("askedForPremission")) {
			PlayerPrefs.SetInt ("askedForPremission", 1);
			Invoke ("AskForRecordingPremission", 5);
		}
	}

	/// <summary>
	/// Sends the request only when permission is missing and only on device; any exception is
	/// logged and treated as no permission. The flag changes later only when
	/// GivePremissionToRecordAudioFromAS is called.
	/// </summary>
	public void AskForRecordingPremission ()
	{
		if (!hasRecPremission) {
			if (!Application.isEditor) {
				try {
					using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
						using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
							jo.Call ("RequestAudioRecordingPremission");
						}
					}
				} catch (Exception ex) {
					Debug.Log (ex);
					hasRecPremission = false;
				}
			}
		}
	}

	/// <summary>
	/// itsBool must be text that bool.Parse accepts, such as "True" or "false"; any other text
	/// throws. A grant calls EnableRecorder, which flips the toggle from its current sprite.
	/// </summary>
	public void GivePremissionToRecordAudioFromAS (string itsBool)
	{
		if (bool.Parse (itsBool)) {
			hasRecPremission = true;
			EnableRecorder ();
		} else {
			hasRecPremission = false;
		}
	}

	/// <summary>
	/// Works as a toggle whose current state is read from recorderToggle.sprite, not from
	/// isRecordingEnabled. Turning off also stops any recording, and the choice is stored in
	/// "recorderOn" with the inverted convention. Without permission it only requests it.
	/// </summary>
	public void EnableRecorder ()
	{
		if (hasRecPremission) {
			AudioManager.Instance.PlayToggleSound ();
			if (recorderToggle.sprite == offToggle) {
				isRecordingEnabled = true;
				PlayerPrefs.SetInt ("recorderOn", 0);
				recorderToggle.sprite = onToggle;
				recorderToggle.color = Color.green;
				recorderRoomButton.SetActive (true);
			} else {
				audioRecorderScript.ClickButtonStop ();
				isRecordingEnabled = false;
				PlayerPrefs.SetInt ("recorderOn", 1);
				recorderToggle.sprite = offToggle;
				recorderToggle.color = Color.white;
				recorderRoomButton.SetActive (false);
			}
		} else {
			AskForRecordingPremission ();
		}
	}

	void Start ()
	{
		// Runs once per process. It shows an interstitial, counts starts and may open the rate
		// prompt, which pauses recording until RateApp or DontRate restores tmpRecState.
		if (!alreadyStarted) {
			AdManager.ShowInterstitial ();
			tmpRecState = isRecordingEnabled;
			if (PlayerPrefs.GetInt ("rated") == 0) {

				// Until rated, the prompt appears every third start. Trace: the count goes 0 to 1,
				// then 1 to 2, and on the third start 2 >= 2 shows the prompt and resets the count
				// to 0.
				if (PlayerPrefs.GetInt ("numberOfStarts") >= 2) {
					PlayerPrefs.SetInt ("numberOfStarts", 0);
					rateMenu.SetActive (true);
					isRecordingEnabled = false;
					audioRecorderScript.ClickButtonStop ();
				} else {
					int starts = PlayerPrefs.GetInt ("numberOfStarts");
					starts++;
					PlayerPrefs.SetInt ("numberOfStarts", starts);
					rateMenu.SetActive (false);
				}
			} else {
				rateMenu.SetActive (false);
			}
		}

		AudioRecorderUIScript.isInRecordingRoom = false;
		// The manager prefab is instantiated only when PopUpManagerScript.Instance is null, so
		// returning to this scene does not create it again.
		if (PopUpManagerScript.Instance == null) {
			Debug.Log ("NEW MANAGER");
			Instantiate (managerPrefab);
		}
		s_coinDisplay = coinDisplay;
		s_gemDisplay = gemDisplay;
		// Does nothing unless the static checkState is already true from an earlier visit. The
		// room entry at the end of Start runs it again with checkState set.
		CheckStates ();
		RandomizeStates ();
		// The first Tick runs after one full interval, not immediately.
		InvokeRepeating ("Tick", timeInerval, timeInerval);

		// "musicOn" and "effectsOn" use the same inverted convention: 0, or no key, means on.
		if (PlayerPrefs.GetInt ("musicOn") == 0) {
			AudioManager.Instance.EnableMusic (true);
		} else {
			AudioManager.Instance.EnableMusic (false);
		}

		if (PlayerPrefs.GetInt ("effectsOn") == 0) {
			AudioManager.Instance.EnableEffects (true);
		} else {
			AudioManager.Instance.EnableEffects (false);
		}

		// Created here and nowhere else; every XpChange before this point would yield a null
		// instruction.
		oneFrame = new WaitForEndOfFrame ();
		Camera.main.gameObject.SetActive (true);
		s_canvas = canvas.gameObject;
		s_wcHolder = toaletHolder;
		s_char = character;
		s_defaultAnimator = defaultAnimator;
		// The WC background's Button is kept so CloseLevelUP can click it again after the level-up
		// scene closes.
		s_goToToaletButton = wcBg.GetComponent<Button> ();
		currencyDisplaysHolder.SetActive (true);
		shouldSetSpinTime = true;

		InitManagers ();
		RefreshDisplays ();
		// Sleep resumes in the bedroom only if both the last room and the sleeping flag were saved
		// as 1; any other case starts in the living room.
		if (PlayerPrefs.GetInt ("bedroomLast") == 1 && PlayerPrefs.GetInt ("sleepingNow") == 1) {
			GoToBedroom ();
		} else {
			GoToLivingRoom ();
		}
		// Set last, so the first-start block in Awake and Start runs exactly once per process.
		alreadyStarted = true;
		NativeADControl.ShowNativeAd ();
	}

	#region Mouse

	private Vector2 startPos;

	/// <summary>
	/// Press, hold, release and Escape share one if/else chain, so Escape is read only on frames
	/// with no left-button activity. The stroke happiness increase at the end runs on every frame.
	/// </summary>
	void Update ()
	{
		// On press, only the branch of the first active holder runs, tried in this order: living
		// room, bedroom, shower, toilet, kitchen.
		if (Input.GetMouseButtonDown (0)) {
			checkForHappinessInc = false;
			// No reactions while the exit menu is open or the character is hidden, for example
			// during WC use, popups or the level-up scene.
			if (exitMenu.activeSelf || !character.activeSelf) {
				return;
			}
			RaycastHit hit;

			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

			// Colliders are matched by exact GameObject name, so renaming one in the scene
			// silently removes its reaction.
			if (Physics.Raycast (ray, out hit)) {
				if (livingroomHolder.activeSelf) {
					// Pressing the stomach in the living room only arms stroking; the actual tap
					// reaction for the living room happens on release.
					if (hit.collider.name == "Stomach") {
						checkForHappinessInc = true;
					} else if (hit.collider.name == "livingRoom_window") {
						AudioManager.Instance.PlayWindowHit ();
					} else if (hit.collider.name == "livingRoom_carpet") {
						AudioManager.Instance.PlayCarpetHit ();
					} else if (hit.collider.name == "livingRoom_wall") {
						AudioManager.Instance.PlayWallHit ();
					}
					// Any press that hits a collider in this room stops recording, whether or not
					// a reaction was played.
					audioRecorderScript.ClickButtonStop ();
				} else if (bedroomHolder.activeSelf) {
					if (hit.collider.name == "Head") {
						// Sleeping and awake states play different head reactions, each skipped if
						// its guard state is already current.
						if (S_SleepManager.isSleeping) {
							if (!characterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("spudarac")) {
								characterAnimator.Play ("spudarac", 0, 0);
							}
						} else {
							if (!characterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("sp lampa")) {
								characterAnimator.Play ("udaracglava2", 0, 0);
							}
						}


						AudioManager.Instance.PlayHeadhHit ();
					} else if (hit.collider.name == "bedroom_lamp" && !InventoryManager.Instance.adaptLookMenu.activeSelf) {
						BedroomLightSwitch ();
					} else if (hit.collider.name == "bedroom_wallAsset") {
						AudioManager.Instance.PlayWindowHit ();
					} else if (hit.collider.name == "bedroom_bedBack") {
						AudioManager.Instance.PlayBedingHit ();
					} else if (hit.collider.name == "bedroom_wall") {
						AudioManager.Instance.PlayWallHit ();
					}
					audioRecorderScript.ClickButtonStop ();
				} else if (showerRoomHolder.activeSelf) {
					if (hit.collider.name == "Head" || hit.collider.name == "Stomach") {
						// With foam active, a head or stomach hit plays "kupanjac" and sets
						// disposeFoam. Invoke resets it after 3 seconds through
						// SetDisposeFoamToFalse, found by name.
						if (ShowerRoomScript.activatedSomeFoam) {
							characterAnimator.Play ("kupanjac", 0, 0);
							ShowerRoomScript.disposeFoam = true;
							Invoke ("SetDisposeFoamToFalse", 3);
							AudioManager.Instance.PlayHeadhHit ();
						} else if (hit.collider.name == "Head" && !isHit) {
							if (UnityEngine.Random.Range (0, 2) == 0) {
								characterAnimator.Play ("glava", 0, 0);
							} else {
								characterAnimator.Play ("glava2", 0, 0);
							}
							AudioManager.Instance.PlayHeadhHit ();
						}
					} else if (hit.collider.name == "toalet_BucketFront") {
						AudioManager.Instance.PlayBucketHit ();
					}
					audioRecorderScript.ClickButtonStop ();
				} else if (toaletHolder.activeSelf) {
					// The head-hit counter is zeroed because only living-room taps count
					// consecutive head hits.
					characterAnimator.SetInteger ("hitsInTheHead", 0);
					// The bath front opens the shower only when the adapt-look menu is closed and
					// no WC-use overlay exists.
					if (hit.collider.name == "toaletbathFront" && !InventoryManager.Instance.adaptLookMenu.activeSelf && newUsingToaletObject == null) {
						GoToShowerRoom ();
						PlayClickSound ();
					} else if (hit.collider.name == "Head") {

						if (UnityEngine.Random.Range (0, 2) == 0) {
							characterAnimator.Play ("glava", 0, 0);
						} else {
							characterAnimator.Play ("glava2", 0, 0);
						}
						AudioManager.Instance.PlayHeadhHit ();
					} else if (hit.collider.name == "Stomach" && !isHit) {
						characterAnimator.Play ("stomak", 0, 0);
						isHit = true;
						AudioManager.Instance.PlayStomachHit ();
					} else if (hit.collider.name == "LegR") {
						if (UnityEngine.Random.Range (0, 2) == 0) {
							characterAnimator.Play ("nogad", 0, 0);
						} else {
							characterAnimator.Play ("nogad2", 0, 0);
						}
						isHit = true;
						AudioManager.Instance.PlayLegHit ();
					} else if (hit.collider.name == "LegL") {

						if (UnityEngine.Random.Range (0, 2) == 0) {
							characterAnimator.Play ("nogal", 0, 0);
						} else {
							characterAnimator.Play ("nogal2", 0, 0);
						}
						isHit = true;
						AudioManager.Instance.PlayLegHit ();
					} else if (hit.collider.name == "toalet_drape") {
						AudioManager.Instance.PlayBedingHit ();
					} else if (hit.collider.name == "toalet_door") {
						AudioManager.Instance.PlayToaletDoorHit ();
					} else if (hit.collider.name == "toalet_wall") {
						AudioManager.Instance.PlayWallHit ();
					}
					audioRecorderScript.ClickButtonStop ();
				} else if (kitchenHolder.activeSelf) {
					characterAnimator.SetInteger ("hitsInTheHead", 0);
					// The fridge opens the shop only if both singletons exist and neither the
					// mixer nor the shop panel is already open.
					if (hit.collider.name == "kitchen_fridge" && InventoryManager.Instance != null && KitchenShopScript.Instance != null && !mixerMenu.activeSelf) {
						if (!InventoryManager.Instance.adaptLookMenu.activeSelf && !KitchenShopScript.Instance.shopPanel.activeSelf) {
							PlayClickSound ();
							KitchenShopScript.Instance.ShowKitchenShopMenu ();
						}
					} else if (hit.collider.name == "Head") {
						if (UnityEngine.Random.Range (0, 2) == 0) {
							characterAnimator.Play ("glava", 0, 0);
						} else {
							characterAnimator.Play ("glava2", 0, 0);
						}
						AudioManager.Instance.PlayHeadhHit ();
					} else if (hit.collider.name == "kitchen_wallAsset") {
						AudioManager.Instance.PlayWindowHit ();
					} else if (hit.collider.name == "kitchen_table") {
						AudioManager.Instance.PlayTableHit ();
					} else if (hit.collider.name == "kitchen_wall") {
						AudioManager.Instance.PlayWallHit ();
					}
					audioRecorderScript.ClickButtonStop ();
				}
			}
			// Drag tracking restarts on every press; startPos is in screen pixels, the same space
			// as dragTreshold.
			checkIfMoved = true;
			mouseMoved = false;
			startPos = Input.mousePosition;
		} else if (Input.GetMouseButton (0)) {
			if (exitMenu.activeSelf || !character.activeSelf) {
				return;
			}
			// Only in the living room, and only once per press. If the press began on the stomach,
			// the drag starts stroking: the animation plays and the happiness start value is
			// captured.
			if (Vector2.Distance (startPos, Input.mousePosition) > dragTreshold && checkIfMoved && livingroomHolder.activeSelf) {
				mouseMoved = true;
				checkIfMoved = false;
				if (checkForHappinessInc) {
					characterAnimator.Play ("mazenje", 0, 0);
					happinesAtStart = S_HappinesManager.currentHappinesLevel;
					increaseHappiness = true;
				}
			}
		} else if (Input.GetMouseButtonUp (0)) {
			if (exitMenu.activeSelf || !character.activeSelf) {
				return;
			}

			// Tap reactions run on release only when no spin or potion menu is open, the
			// living-room menu is showing, and the pointer did not drag past the threshold.
			if (newSpinMenu == null && livingRoomMenu.activeSelf && newPotionMenu == null) {
				RaycastHit hit;

				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

				if (Physics.Raycast (ray, out hit) && !mouseMoved) {
					if (hit.collider.name == "Head" && !isHit) {
						// Consecutive head taps accumulate in the animator's "hitsInTheHead" until
						// ResetHitsInHeadAndSetHitStateToTrue or another room's press zeroes them.
						hitsInHead++;
						characterAnimator.SetInteger ("hitsInTheHead", hitsInHead);
						if (UnityEngine.Random.Range (0, 2) == 0) {
							characterAnimator.Play ("glava", 0, 0);
						} else {
							characterAnimator.Play ("glava2", 0, 0);
						}
						AudioManager.Instance.PlayHeadhHit ();
					} else if (hit.collider.name == "Stomach" && !isHit) {
						characterAnimator.Play ("stomak", 0, 0);
						isHit = true;
						AudioManager.Instance.PlayStomachHit ();
					} else if (hit.collider.name == "LegR" && !isHit) {
						if (UnityEngine.Random.Range (0, 2) == 0) {
							characterAnimator.Play ("nogad", 0, 0);
						} else {
							characterAnimator.Play ("nogad2", 0, 0);
						}
						AudioManager.Instance.PlayLegHit ();
					} else if (hit.collider.name == "LegL" && !isHit) {
						if (UnityEngine.Random.Range (0, 2) == 0) {
							characterAnimator.Play ("nogal", 0, 0);
						} else {
							characterAnimator.Play ("nogal2", 0, 0);
						}
						AudioManager.Instance.PlayLegHit ();
					} else if (hit.collider.name == "Baloon") {
						hit.collider.GetComponent <Animator> ().Play ("puca", 0, 0);
						shouldSetSpinTime = false;
						hit.collider.enabled = false;
						Invoke ("PlayBaloonPopAudio", 0.75f);

						CancelInvoke ("ShowBaloonPopup");

						Invoke ("ShowBaloonPopup", 1.5f);
						audioRecorderScript.ClickButtonStop ();
					}
				}
			}
			// Releasing during either stroke state awards XP of ceil((end - start) * 100).
			// Example: stroking from 0.62 to 0.655 gives ceil(3.5) = 4 XP.
			if (characterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("BaseLayer.mazenje") || characterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("BaseLayer.mazenjeiddle")) {
				happinesAtEnd = S_HappinesManager.currentHappinesLevel;
				XpChange (Mathf.CeilToInt ((happinesAtEnd - happinesAtStart) * 100));
				characterAnimator.Play ("mazenjekraj", 0, 0);
				DeactivatePercents ();
			}
			checkIfMoved = true;
			mouseMoved = false;
			increaseHappiness = false;
		} else if (Input.GetKeyDown (KeyCode.Escape)) {
			// The canvas is inactive only while the level-up scene is showing, so Escape closes
			// that first.
			if (!s_canvas.activeSelf) {
				CloseLevelUP ();
			} else if (IAPDiamonds.activeSelf) {
				CloseDiamondIAP ();
			} else if (exitMenu.activeSelf) {
				exitMenu.SetActive (false);
				if (newUsingToaletObject == null) {
					character.SetActive (true);
				}
			} else if (rateMenu.activeSelf) {
				rateMenu.SetActive (false);
				DontRate ();
			} else if (showerRoomHolder.activeSelf) {
				GoToToalet ();
				return;
			} else if (recorderRoomHolder.activeSelf) {
				AudioRecorderUIScript.isInRecordingRoom = false;
				audioRecorderScript.CloseRecordingRoom ();
				return;
			} else if (PopUpManagerScript.Instance.newAdaptLookShopPopup != null) {
				Destroy (PopUpManagerScript.Instance.newAdaptLookShopPopup);
			} else if (PopUpManagerScript.Instance.newNotificationPopup != null) {
				Destroy (PopUpManagerScript.Instance.newNotificationPopup);
			} else if (PopUpManagerScript.Instance.newlevleNotHightEnoughPopup != null) {
				Destroy (PopUpManagerScript.Instance.newlevleNotHightEnoughPopup);
			} else if (PopUpManagerScript.Instance.newBaloonPopup != null) {
				// Effects are unmuted here because the listening animation can leave effectsAsrc
				// muted.
				AudioManager.Instance.effectsAsrc.mute = false;
				Destroy (PopUpManagerScript.Instance.newBaloonPopup);
			} else if (InventoryManager.Instance.adaptLookMenu.activeSelf) {
				if (changeRoomHolder.activeSelf) {
					if (AssetManagerScript.Instance.assetPriceDisplayHolder.activeSelf) {
						AssetManagerScript.Instance.ShowAdaptAssetPanel ();
						AssetManagerScript.Instance.CloseAdaptAssetsMenu ();
					} else {
						AssetManagerScript.Instance.GoBackToLivingroo ();
					}
				} else if (InventoryManager.Instance.priceDisplayHolder.activeSelf) {
					InventoryManager.Instance.RestoreLastUsedAdaptPanel ();
				} else {
					InventoryManager.Instance.CloseAdaptLookMenu ();
				}
			} else if (newLevelUpPopup != null) {
				newLevelUpPopup.GetComponent <LevelUpPopupScript> ().ActualyDestroyThisGameObject ();
			} else if (KitchenShopScript.Instance != null && KitchenShopScript.Instance.gameObject.activeSelf) {
				if (KitchenShopScript.Instance.mixerMenu.activeSelf) {
					KitchenShopScript.Instance.mixerMenu.GetComponent <MixerMenuScript> ().CloseMixerMenu ();
				} else if (KitchenShopScript.Instance.shopPanel.activeSelf) {
					if (KitchenShopScript.Instance.foodDisplayMenu.activeSelf) {
						KitchenShopScript.Instance.CloseSpecificCategoryDisplay ();
					} else if (KitchenShopScript.Instance.potionsMenu.activeSelf) {
						KitchenShopScript.Instance.CloseSpecificCategoryDisplay ();
					} else if (KitchenShopScript.Instance.categories.activeSelf) {
						KitchenShopScript.Instance.CloseSpecificCategoryDisplay ();
					}
				} else {
					audioRecorderScript.ClickButtonStop ();
					exitMenu.SetActive (true);
				}
			} else if (newSpinMenu != null) {
				character.SetActive (true);
				Destroy (newSpinMenu);
			} else if (newPotionMenu != null) {
				Destroy (newPotionMenu);
			} else {
				audioRecorderScript.ClickButtonStop ();
				exitMenu.SetActive (true);
				character.SetActive (false);
				AudioManager.Instance.effectsAsrc.Stop ();
			}
			PlayClickSound ();
		}
		// While stroking, happiness rises by 0.01 per second, one percentage point, until it
		// reaches 0.99. Example: 0.50 to 0.60 takes about 10 s of dragging.
		if (increaseHappiness) {
			if (S_HappinesManager.currentHappinesLevel < 0.99f) {
				S_HappinesManager.currentHappinesLevel += Time.deltaTime * 0.01f;
				S_HappinesManager.currentHappinesLevel = Mathf.Clamp01 (S_HappinesManager.currentHappinesLevel);
				happinesPercent.gameObject.SetActive (true);

				happinesPercent.text = Mathf.CeilToInt (S_HappinesManager.currentHappinesLevel * 100).ToString () + "%";
			}
			// Runs every frame while stroking, so isUnhappy and the potion button flip as soon as
			// the threshold is crossed.
			CheckStates ();
		}
	}

	/// <summary>
	/// The purchase screen hides the character, stops effects and recording, and silences the sleep
	/// audio if the pet is asleep.
	/// </summary>
	public void ShowDiamondIAP ()
	{
		character.SetActive (false);
		AudioManager.Instance.effectsAsrc.Stop ();
		StopRecorder ();
		IAPDiamonds.SetActive (true);
		if (S_SleepManager.isSleeping) {
			AudioManager.Instance.StopHrkanjeAudio ();
		}
	}

	/// <summary>
	/// On close, character visibility is restored to what the active holder would show. The
	/// character stays hidden under open menus or the WC overlay, and the bedroom resumes the sleep
	/// animation or turns the light on.
	/// </summary>
	public void CloseDiamondIAP ()
	{
		if (changeRoomHolder.activeSelf) {
			character.SetActive (true);
			characterAnimator.Play ("IddlePresvlacenje", 0, 0);
		} else if (livingroomHolder.activeSelf) {
			if (InventoryManager.Instance.adaptLookMenu.activeSelf) {
				character.SetActive (false);
			} else {
				character.SetActive (true);
			}
		} else if (kitchenHolder.activeSelf) {
			if (!KitchenShopScript.Instance.shopPanel.activeSelf && !KitchenShopScript.Instance.mixerMenu.activeSelf && !InventoryManager.Instance.adaptLookMenu.activeSelf) {
				character.SetActive (true);
			} else {
				character.SetActive (false);
			}
		} else if (toaletHolder.activeSelf) {
			if (newUsingToaletObject != null) {
				character.SetActive (false);
			} else if (InventoryManager.Instance.adaptLookMenu.activeSelf) {
				character.SetActive (false);
			} else {
				character.SetActive (true);
			}
		} else if (bedroomHolder.activeSelf) {
			if (InventoryManager.Instance.adaptLookMenu.activeSelf) {
				character.SetActive (false);
			} else {
				character.SetActive (true);
				if (S_SleepManager.isSleeping) {
					AudioManager.Instance.Play_spGlavno_Sound0 ();
					characterAnimator.SetBool ("isSleeping", true);
					characterAnimator.Play ("spglavno", 0, 0);
				} else {
					TurnLightOn ();
				}
			}
		}
		// Called with default arguments, so the texts show the stored coin and gem totals, which a
		// purchase may have changed.
		UpdateGemAndCoinDisplays ();
		IAPDiamonds.SetActive (false);
	}

	#endregion

	void PlayBaloonPopAudio ()
	{
		AudioManager.Instance.PlayBaloonPop ();
	}

	/// <summary>
	/// Invoked 1.5 s after a pop. The character is hidden until the balloon popup is closed.
	/// </summary>
	void ShowBaloonPopup ()
	{
		baloon.SetActive (false);
		PopUpManagerScript.Instance.ShowBaloonPopup ();
		AudioManager.Instance.effectsAsrc.Stop ();
		character.SetActive (false);
		audioRecorderScript.ClickButtonStop ();
	}

	/// <summary>
	/// Re-enables the box collider that popping disabled, so a reshown balloon can be tapped again.
	/// </summary>
	void ActivateBaloon ()
	{
		baloon.SetActive (true);
		baloon.GetComponent <BoxCollider> ().enabled = true;
	}

	/// <summary>
	/// Exists so Invoke can call ShowerRoomScript's static reset by method name.
	/// </summary>
	public void SetDisposeFoamToFalse ()
	{
		ShowerRoomScript.SetDisposeFoamToFalse ();
	}

	/// <summary>
	/// Static, so the count is shared across instances and survives between presses.
	/// </summary>
	public static int hitsInHead = 0;

	/// <summary>
	/// Zeroes the head-hit count and sets isHit, which blocks living-room body tap reactions until
	/// SetHitStateToFalse or a room entry clears it.
	/// </summary>
	public void ResetHitsInHeadAndSetHitStateToTrue ()
	{
		hitsInHead = 0;
		isHit = true;
	}

	public void SetHitStateToFalse ()
	{
		isHit = false;
	}

	#region Managers

	/// <summary>
	/// Order matters when one manager reads another: the time manager is initialised before the
	/// need managers and coins.
	/// </summary>
	private void InitManagers ()
	{
		S_TimeManager.Init ();
		S_HappinesManager.Init ();
		S_HungerManager.Init ();
		S_WCManager.Init ();
		S_SleepManager.Init ();
		CoinAndLevelManager.Init ();
	}

	/// <summary>
	/// Hunger, happiness and WC always decay. Sleep decays only while awake; while asleep, _Sleep
	/// raises it instead.
	/// </summary>
	private void Tick ()
	{
		S_HappinesManager.Tick ();
		S_HungerManager.Tick ();
		S_WCManager.Tick ();

		if (!S_SleepManager.isSleeping) {
			S_SleepManager.Tick ();
		}

		// Must come before SaveManagersValues, which saves the bars' fill amounts rather than the
		// manager fields.
		RefreshDisplays ();
		if (!canSpin) {
			spinTimer.text = S_TimeManager.SpinTimerTick ();
		}
		// Both checks run, but each returns immediately unless its own flag is set, so only the
		// current room's rules apply.
		CheckStates ();
		CheckBedroomState ();
		SaveManagersValues ();
	}

	/// <summary>
	/// True in the living room, kitchen and toilet; false in the bedroom, shower, during WC use and
	/// while the level-up scene is open.
	/// </summary>
	public static bool checkState;
	int prevIntValue;
	/// <summary>
	/// Thresholds: hunger &lt; 0.5, WC &lt; 0.6, sleep &lt; 0.25 and happiness &lt; 0.5 set the
	/// matching flag and animator bool. Example: hunger 0.49 makes isHungry true and shows its
	/// potion button. It is skipped while the character is hidden or in the shower or recording
	/// room.
	/// </summary>
	private void CheckStates ()
	{
		if (checkState && character.activeSelf && !showerRoomHolder.activeSelf && !recorderRoomHolder.activeSelf) {
			if (S_HungerManager.currentHungerLevel < 0.5f) {
				S_HungerManager.isHungry = true;
				hungerPotionButton.SetActive (true);
				characterAnimator.SetBool ("isHungry", true);
			} else {
				S_HungerManager.isHungry = false;
				hungerPotionButton.SetActive (false);
				characterAnimator.SetBool ("isHungry", false);
			}

			if (S_WCManager.currentWcLevel < 0.6f) {
				S_WCManager.isDirty = true;
				toaletPotionButton.SetActive (false);
				characterAnimator.SetBool ("isDirty", true);
			} else {
				S_WCManager.isDirty = false;
				toaletPotionButton.SetActive (false);
				characterAnimator.SetBool ("isDirty", false);
			}
				
			if (S_SleepManager.currentSleepLevel < 0.25f) {
				S_SleepManager.isSleepy = true;
				sleepPotionButton.SetActive (true);
				characterAnimator.SetBool ("isSleepy", true);
			} else {
				S_SleepManager.isSleepy = false;
				sleepPotionButton.SetActive (false);
				characterAnimator.SetBool ("isSleepy", false);
			}
				
			if (S_HappinesManager.currentHappinesLevel < 0.5f) {
				S_HappinesManager.isUnhappy = true;
				happinesPotionButton.SetActive (true);
				characterAnimator.SetBool ("isUnhappy", true);
			} else {
				S_HappinesManager.isUnhappy = false;
				happinesPotionButton.SetActive (false);
				characterAnimator.SetBool ("isUnhappy", false);
			}

			// The balloon is visible only while AdManager reports a video available; otherwise it
			// is hidden and a fresh availability check is requested.
			if (!AdManager.isVideoAvailable) {
				if (baloon.activeSelf) {
					baloon.SetActive (false);
				}
				AdManager.CheckIfVideoAvailable ();
			} else if (!baloon.activeSelf) {
				ActivateBaloon ();
			}
		}
	}

	/// <summary>
	/// Picks a new "Random" animator value that differs from the previous one: 0 to 2 in the
	/// kitchen, 0 to 3 elsewhere. Example: with a previous value of 3 in the kitchen, the first
	/// draw is always accepted.
	/// </summary>
	public void RandomizeStates ()
	{
		if (!kitchenHolder.activeSelf) {
			int rand = UnityEngine.Random.Range (0, 4);
			while (rand == prevIntValue) {
				rand = UnityEngine.Random.Range (0, 4);
			}
			prevIntValue = rand;
			characterAnimator.SetInteger ("Random", rand);
		} else {
			int rand = UnityEngine.Random.Range (0, 3);
			while (rand == prevIntValue) {
				rand = UnityEngine.Random.Range (0, 3);
			}
			prevIntValue = rand;
			characterAnimator.SetInteger ("Random", rand);
		}



	}

	/// <summary>
	/// True only while the bedroom is the active room.
	/// </summary>
	private bool checkBedroomState;

	/// <summary>
	/// Bedroom thresholds differ from CheckStates: WC &lt; 0.5 counts as dirty and sleep &lt; 0.85
	/// as sleepy. Above 0.99 the pet stops being sleepy and, if asleep, wakes after 1.1 s. Between
	/// 0.85 and 0.99 the sleep flags keep their last value.
	/// </summary>
	void CheckBedroomState ()
	{
		if (checkBedroomState && character.activeSelf) {
			if (S_HungerManager.currentHungerLevel < 0.5f) {
				S_HungerManager.isHungry = true;
				characterAnimator.SetBool ("isHungry", true);
			} else {
				S_HungerManager.isHungry = false;
				characterAnimator.SetBool ("isHungry", false);
			}

			if (S_WCManager.currentWcLevel < 0.5f) {
				S_WCManager.isDirty = true;
				characterAnimator.SetBool ("isDirty", true);
			} else {
				S_WCManager.isDirty = false;
				characterAnimator.SetBool ("isDirty", false);
			}

			if (S_HappinesManager.currentHappinesLevel < 0.5f) {
				S_HappinesManager.isUnhappy = true;
				characterAnimator.SetBool ("isUnhappy", true);
			} else {
				S_HappinesManager.isUnhappy = false;
				characterAnimator.SetBool ("isUnhappy", false);
			}

			if (S_SleepManager.currentSleepLevel < 0.85f) {
				sleepPotionButton.SetActive (true);
				S_SleepManager.isSleepy = true;
				characterAnimator.SetBool ("isSleepy", true);
			} else if (S_SleepManager.currentSleepLevel > 0.99f) {
				sleepPotionButton.SetActive (false);
				S_SleepManager.isSleepy = false;
				if (S_SleepManager.isSleeping) {
					StartCoroutine (_WakeUpDelayed ());
				}
				characterAnimator.SetBool ("isSleepy", false);
				characterAnimator.SetBool ("isSleeping", false);
			}

		}
	}

	/// <summary>
	/// Each bar's fill equals its level in 0..1, and its background colour is the gradient at that
	/// level.
	/// </summary>
	private void RefreshDisplays ()
	{
		happinesDisplay.fillAmount = S_HappinesManager.currentHappinesLevel;
		happinessBg.color = colorGradient.Evaluate (S_HappinesManager.currentHappinesLevel);
		hungerDisplay.fillAmount = S_HungerManager.currentHungerLevel;
		hungerBg.color = colorGradient.Evaluate (S_HungerManager.currentHungerLevel);
		wcDisplay.fillAmount = S_WCManager.currentWcLevel;
		wcBg.color = colorGradient.Evaluate (S_WCManager.currentWcLevel);
		sleepDisplay.fillAmount = S_SleepManager.currentSleepLevel;
		sleepBg.color = colorGradient.Evaluate (S_SleepManager.currentSleepLevel);
	}

	/// <summary>
	/// Reads the bars rather than the managers, so values count only as saved once RefreshDisplays
	/// has drawn them. The local time is stored alongside.
	/// </summary>
	private void SaveManagersValues ()
	{
		S_HappinesManager.SetState (happinesDisplay.fillAmount);
		S_HungerManager.SetState (hungerDisplay.fillAmount);
		S_WCManager.SetState (wcDisplay.fillAmount);
		S_SleepManager.SetState (sleepDisplay.fillAmount);
		S_TimeManager.SetState (DateTime.Now);
	}

	/// <summary>
	/// Sets all needs to full, re-enables the spin button and hides its timer. It then
	/// reinitialises the managers, redraws and flushes PlayerPrefs.
	/// </summary>
	public void ResetValues ()
	{
		S_HappinesManager.SetState (1);
		S_HungerManager.SetState (1);
		S_WCManager.SetState (1);
		S_SleepManager.SetState (1);
		S_TimeManager.SetState (DateTime.Now);
		activateSpinButton.GetComponent <Button> ().interactable = true;
		activateSpinButton.transform.GetChild (0).GetComponent <Image> ().color = Color.white;
		activateSpinButton.GetComponent <Animator> ().enabled = true;
		spinTimer.gameObject.SetActive (false);
		InitManagers ();
		RefreshDisplays ();
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Same as ResetValues but sets every need to 0.1 and leaves the spin button untouched.
	/// </summary>
	public void ResetValuesToMin ()
	{
		S_HappinesManager.SetState (0.1f);
		S_HungerManager.SetState (0.1f);
		S_WCManager.SetState (0.1f);
		S_SleepManager.SetState (0.1f);
		S_TimeManager.SetState (DateTime.Now);
		InitManagers ();
		RefreshDisplays ();
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Shows all four needs rounded up. Example: 0.421 gives "43%". CancelInvoke restarts the 1 s
	/// hide timer, so repeated calls keep the texts up.
	/// </summary>
	private void DisplayPercents ()
	{
		happinesPercent.gameObject.SetActive (true);
		happinesPercent.text = Mathf.CeilToInt (S_HappinesManager.currentHappinesLevel * 100).ToString () + "%";
		hungerPercent.gameObject.SetActive (true);
		hungerPercent.text = Mathf.CeilToInt (S_HungerManager.currentHungerLevel * 100).ToString () + "%";
		wcPercent.gameObject.SetActive (true);
		wcPercent.text = Mathf.CeilToInt (S_WCManager.currentWcLevel * 100).ToString () + "%";
		sleepPercent.gameObject.SetActive (true);
		sleepPercent.text = Mathf.CeilToInt (S_SleepManager.currentSleepLevel * 100).ToString () + "%";
		CancelInvoke ("DeactivatePercents");
		Invoke ("DeactivatePercents", 1);
	}

	private void DeactivatePercents ()
	{
		happinesPercent.gameObject.SetActive (false);
		hungerPercent.gameObject.SetActive (false);
		wcPercent.gameObject.SetActive (false);
		sleepPercent.gameObject.SetActive (false);
	}
	#endregion

	#region Room

	/// <summary>
	/// Uses the recording controller with layer 1 fully weighted. checkState is left unchanged, but
	/// CheckStates returns early because the recorder holder is active.
	/// </summary>
	public void GoToRecordingRoom ()
	{
		//1-Hide or show the right holders
		NativeADControl.HideNativeAd ();

		characterAnimator.runtimeAnimatorController = recordingRoomControler;
		characterAnimator.SetLayerWeight (1, 1);
		livingRoomMenu.SetActive (false);
		livingroomHolder.SetActive (false);
		kitchenHolder.SetActive (false);
		toaletHolder.SetActive (false);
		bedroomHolder.SetActive (false);
		recorderRoomHolder.SetActive (true);
		controlPanel.SetActive (false);
		character.transform.position = recorderRoomPos;
		character.transform.localScale = new Vector3 (recorderRoomScale, recorderRoomScale, recorderRoomScale);
		// The layer 1 idle restarts only when arriving from another room.
		if (activeRoom != LevelManagerScript.Rooms.Recording) {
			characterAnimator.Play ("iddle", 1, 0);
		}
		currencyDisplaysHolder.SetActive (false);
		activeRoom = Rooms.Recording;

		audioRecorderScript.ActivatRecorderFromLivingroom ();
		AudioManager.Instance.effectsAsrc.Stop ();
		AdManager.HideBanner ();
	}

	/// <summary>
	/// The click sound plays only when coming from another room. The happiness flag is applied at
	/// once, so the first frame already shows the right mood.
	/// </summary>
	public void GoToLivingRoom ()
	{
		if (!livingroomHolder.activeSelf) {
			PlayClickSound ();
		}
		if (S_HappinesManager.currentHappinesLevel < 0.5f) {
			S_HappinesManager.isUnhappy = true;
			happinesPotionButton.SetActive (true);
			characterAnimator.SetBool ("isUnhappy", true);
		} else {
			S_HappinesManager.isUnhappy = false;
			happinesPotionButton.SetActive (false);
			characterAnimator.SetBool ("isUnhappy", false);
		}


		NativeADControl.ShowNativeAd ();
		DisplayPercents ();
		RefreshNewItemDisplays ();
		RepositionGlow (0);
		//1-Hide or show the right holders
		StopSleeping ();
		ShowerRoomScript.CloseShoerRoom ();
		showerRoomMenu.SetActive (false);
		characterAnimator.runtimeAnimatorController = defaultAnimator;
		characterAnimator.SetLayerWeight (1, 0);
		showerRoomHolder.SetActive (false);
		livingRoomMenu.SetActive (true);
		bedroomMenu.SetActive (false);
		toaletMenu.SetActive (false);
		kitchenMenu.SetActive (false);
		livingroomHolder.SetActive (true);
		kitchenHolder.SetActive (false);
		toaletHolder.SetActive (false);
		bedroomHolder.SetActive (false);
		AudioRecorderUIScript.isInRecordingRoom = false;
		recorderRoomHolder.SetActive (false);
		controlPanel.SetActive (true);

		character.transform.position = livingRoomPos;
		character.transform.localScale = new Vector3 (livingRoomScale, livingRoomScale, livingRoomScale);

		// Living-room rules apply from the next Tick; the bedroom checks are switched off.
		checkState = true;
		changeRoomHolder.SetActive (false);
		checkBedroomState = false;
		WakeUp ();
		CheckStates ();
		// "ChooseRightState" plays only on arrival, so tapping the current room's button again
		// does not restart the animation.
		if (activeRoom != LevelManagerScript.Rooms.Livingroom) {
			characterAnimator.Play ("ChooseRightState", 0, 0);
		}
		// Clearing isHit lets taps react immediately after entering.
		isHit = false;
		activeRoom = Rooms.Livingroom;
		currencyDisplaysHolder.SetActive (true);
		PlayerPrefs.Save ();
		AudioManager.Instance.effectsAsrc.Stop ();
		AdManager.ShowBanner ();
		audioRecorderScript.ClickButtonStop ();
		AdManager.ShowInterstitial ();
	}

	public void GoToKitchen ()
	{
		if (!kitchenHolder.activeSelf) {
			PlayClickSound ();
		}
		if (S_HungerManager.currentHungerLevel < 0.5f) {
			S_HungerManager.isHungry = true;
			hungerPotionButton.SetActive (true);
			characterAnimator.SetBool ("isHungry", true);
		} else {
			S_HungerManager.isHungry = false;
			hungerPotionButton.SetActive (false);
			characterAnimator.SetBool ("isHungry", false);
		}


		NativeADControl.ShowNativeAd ();
		DisplayPercents ();
		StopSleeping ();
		RefreshNewItemDisplays ();
		ShowerRoomScript.CloseShoerRoom ();
		showerRoomMenu.SetActive (false);
		characterAnimator.runtimeAnimatorController = defaultAnimator;
		RepositionGlow (1);
		// The kitchen menu's own KitchenShopScript switches to its window view.
		kitchenMenu.GetComponent<KitchenShopScript> ().ShowKitchenWindow ();
		//1-Hide or show the right holders
		characterAnimator.SetLayerWeight (1, 0);
		showerRoomHolder.SetActive (false);
		livingRoomMenu.SetActive (false);
		bedroomMenu.SetActive (false);
		toaletMenu.SetActive (false);
		livingroomHolder.SetActive (false);
		kitchenHolder.SetActive (true);
		toaletHolder.SetActive (false);
		bedroomHolder.SetActive (false);


		character.transform.position = kitchenPos;
		character.transform.localScale = new Vector3 (kitchenScale, kitchenScale, kitchenScale);

		checkState = true;
		checkBedroomState = false;
		WakeUp ();
		CheckStates ();

		if (activeRoom != LevelManagerScript.Rooms.Kitchen) {
			characterAnimator.Play ("ChooseRightState", 0, 0);
		}
		isHit = false;
		activeRoom = Rooms.Kitchen;
		PlayerPrefs.Save ();
		AudioManager.Instance.effectsAsrc.Stop ();
		AdManager.ShowBanner ();
		audioRecorderScript.ClickButtonStop ();
		AdManager.ShowInterstitial ();
	}

	/// <summary>
	/// Entering the toilet while WC is below 0.58 starts WC use instead of the normal entry.
	/// Example: 0.55 starts _UseWC, while 0.60 shows the plain toilet.
	/// </summary>
	public void GoToToalet ()
	{
		DisplayPercents ();
		StopSleeping ();
		RefreshNewItemDisplays ();
		RepositionGlow (2);
		character.SetActive (true);
		ShowerRoomScript.CloseShoerRoom ();
		showerRoomMenu.SetActive (false);
		showerRoomHolder.SetActive (false);

		if (!toaletHolder.activeSelf) {
			PlayClickSound ();
		}
		// If UseWC's own guards reject the call, for example because WC use is already running, no
		// holder changes beyond closing the shower.
		if (S_WCManager.currentWcLevel < 0.58f) {
			UseWC ();
		} else {
			audioRecorderScript.ClickButtonStop ();
			NativeADControl.ShowNativeAd ();
			characterAnimator.runtimeAnimatorController = defaultAnimator;
			characterAnimator.SetLayerWeight (1, 0);
			// Layer 0 is forced back to full weight as well as layer 1 to zero.
			characterAnimator.SetLayerWeight (0, 1);
			//1-Hide or show the right holders
			livingRoomMenu.SetActive (false);
			kitchenMenu.SetActive (false);
			bedroomMenu.SetActive (false);
			toaletMenu.SetActive (true);
			livingroomHolder.SetActive (false);
			kitchenHolder.SetActive (false);
			toaletHolder.SetActive (true);
			bedroomHolder.SetActive (false);


			character.transform.position = toaletPos;
			character.transform.localScale = new Vector3 (toaletScale, toaletScale, toaletScale);

			checkState = true;
			checkBedroomState = false;
			WakeUp ();
			CheckStates ();

			if (activeRoom != LevelManagerScript.Rooms.Toalet) {
				characterAnimator.Play ("ChooseRightState", 0, 0);
			}
			isHit = false;
			activeRoom = Rooms.Toalet;
			PlayerPrefs.Save ();
			AudioManager.Instance.effectsAsrc.Stop ();
			AdManager.ShowBanner ();
			AdManager.ShowInterstitial ();
		}
	}

	/// <summary>
	/// The bedroom uses its own controller and CheckBedroomState rules; checkState is turned off
	/// here.
	/// </summary>
	public void GoToBedroom ()
	{
		if (!bedroomHolder.activeSelf) {
			PlayClickSound ();
		}
		if (S_SleepManager.currentSleepLevel < 0.25f) {
			S_SleepManager.isSleepy = true;
			sleepPotionButton.SetActive (true);
			characterAnimator.SetBool ("isSleepy", true);
		} else {
			S_SleepManager.isSleepy = false;
			sleepPotionButton.SetActive (false);
			characterAnimator.SetBool ("isSleepy", false);
		}

		ShowerRoomScript.CloseShoerRoom ();
		showerRoomMenu.SetActive (false);
		DisplayPercents ();
		RefreshNewItemDisplays ();
		RepositionGlow (3);
		//1-Hide or show the right holders
		showerRoomHolder.SetActive (false);
		livingRoomMenu.SetActive (false);
		kitchenMenu.SetActive (false);
		bedroomMenu.SetActive (true);
		toaletMenu.SetActive (false);



		character.transform.position = bedroomPos;
		character.transform.localScale = new Vector3 (bedroomScale, bedroomScale, bedroomScale);
		characterAnimator.runtimeAnimatorController = bedroomAnimator;
		activeRoom = Rooms.Bedroom;
		livingroomHolder.SetActive (false);
		kitchenHolder.SetActive (false);
		toaletHolder.SetActive (false);
		bedroomHolder.SetActive (true);
		// "sleepingNow" is 1 only between going to sleep and waking, so entering the room restores
		// sleep with the light off and restarts the sleep coroutine unless it is still running.
		if (PlayerPrefs.GetInt ("sleepingNow") == 1) {
			bool wasSleeping = S_SleepManager.isSleeping;
			characterAnimator.SetBool ("isSleeping", true);
			TurnLightOff ();
			S_SleepManager.isSleeping = true;
			characterAnimator.Play ("spglavno", 0, 0);
			AudioManager.Instance.Play_spGlavno_Sound0 ();
			if (!wasSleeping) {
				StartSleeping ();
			}
			NativeADControl.HideNativeAd ();
			NativeADControl.ShowBedroomNativeAD ();
		} else {
			NativeADControl.HideNativeAd ();
			NativeADControl.HideBedroomNativeAD ();
		}

		isHit = false;
		checkState = false;
		checkBedroomState = true;
		// Lets Start and DontQuit return to the bedroom later.
		PlayerPrefs.SetInt ("bedroomLast", 1);
		CheckBedroomState ();
		PlayerPrefs.Save ();
		AudioManager.Instance.effectsAsrc.Stop ();
		AdManager.ShowBanner ();
		audioRecorderScript.ClickButtonStop ();
		AdManager.ShowInterstitial ();
	}

	/// <summary>
	/// Turns the light on, stops the sleep audio and clears both sleep prefs, so the next start
	/// lands in the living room.
	/// </summary>
	public void StopSleeping ()
	{
		TurnLightOn ();
		AudioManager.Instance.StopHrkanjeAudio ();
		S_SleepManager.isSleeping = false;
		PlayerPrefs.SetInt ("bedroomLast", 0);
		PlayerPrefs.SetInt ("sleepingNow", 0);
	}

	/// <summary>
	/// activeRoom is not changed, so leaving the shower compares against the toilet. With
	/// checkState off, need flags are frozen while showering.
	/// </summary>
	public void GoToShowerRoom ()
	{
		//1-Hide or show the right holders
		NativeADControl.HideNativeAd ();
		DisplayPercents ();
		showerRoomMenu.SetActive (true);
		livingRoomMenu.SetActive (false);
		kitchenMenu.SetActive (false);
		bedroomMenu.SetActive (false);
		toaletMenu.SetActive (false);


		character.transform.position = showerRoomPos;
		character.transform.localScale = new Vector3 (showerRoomScale, showerRoomScale, showerRoomScale);
		characterAnimator.runtimeAnimatorController = showerRoomControler;
		currencyDisplaysHolder.SetActive (true);
		livingroomHolder.SetActive (false);
		kitchenHolder.SetActive (false);
		toaletHolder.SetActive (false);
		bedroomHolder.SetActive (false);
		showerRoomHolder.SetActive (true);
		PlayerPrefs.SetInt ("bedroomLast", 0);
		checkState = false;
		Debug.Log ("calling damn crap");
		audioRecorderScript.ClickButtonStop ();
		AudioManager.Instance.effectsAsrc.Stop ();
		AdManager.ShowBanner ();
	}


	/// <summary>
	/// Cleared by SetRecorderStateToFalse.
	/// </summary>
	public static bool isRecordingOrPlaying;

	public void SetRecorderStateToFalse ()
	{
		isRecordingOrPlaying = false;
	}

	/// <summary>
	/// Moves the glow under the chosen room button as its first sibling so it draws behind it,
	/// centred on the button.
	/// </summary>
	private void RepositionGlow (int posToMoveTo)
	{
		glowTransform.SetParent (roomButtons [posToMoveTo].transform);
		glowTransform.SetAsFirstSibling ();
		glowTransform.anchoredPosition = Vector2.zero;
	}

	#region Bedroom

	/// <summary>
	/// Acts as a toggle on isSleeping. Asleep: a forced wake plays, the light comes on and the
	/// flags clear; because isSleeping is cleared before WakeUp, no sleep XP is awarded. Awake:
	/// "GoToSleep" plays and the light goes off, but isSleeping and the _Sleep loop are started
	/// only by StartSleeping.
	/// </summary>
	public void BedroomLightSwitch ()
	{
		AudioManager.Instance.PlayLightSwitchSound ();
		if (S_SleepManager.isSleeping) {
			characterAnimator.Play ("spbudjenjeByForce", 0, 0);
			PlayerPrefs.SetInt ("sleepingNow", 0);
			TurnLightOn ();
			characterAnimator.SetBool ("isSleeping", false);
			S_SleepManager.isSleeping = false;
			WakeUp (true);
		} else {
			Debug.Log ("stoping recorder");
			characterAnimator.SetLayerWeight (1, 0);
			characterAnimator.Play ("GoToSleep", 0, 0);
			TurnLightOff ();
		}
		CheckBedroomState ();
	}

	/// <summary>
	/// Besides darkening the room it stops recording and shows the bedroom native ad.
	/// </summary>
	public void TurnLightOff ()
	{
		sleepButton.GetComponent <Image> ().sprite = ligthOff;
		darknessObj.SetActive (true);
		audioRecorderScript.ClickButtonStop ();
		NativeADControl.ShowBedroomNativeAD ();
	}

	/// <summary>
	/// Also invoked by name after 6.5 s by the sleep potion, so the name must stay stable.
	/// </summary>
	public void TurnLightOn ()
	{
		sleepButton.GetComponent <Image> ().sprite = lightOn;
		darknessObj.SetActive (false);
		NativeADControl.HideBedroomNativeAD ();
	}

	/// <summary>
	/// The flag is set before the coroutine starts, otherwise its loop would exit at once.
	/// </summary>
	public void StartSleeping ()
	{
		S_SleepManager.isSleeping = true;
		StartCoroutine (_Sleep ());
	}

	/// <summary>
	/// Every timeInerval seconds, sleep rises by one TickPositive. The percent text updates only
	/// once the accumulated rise reaches one percentage point. Example: an increase per tick of
	/// 0.004 adds 0.4 per tick, so the text changes every third tick.
	/// </summary>
	IEnumerator _Sleep ()
	{
		float sleepInc = 0;
		float time = 0;
		sleepPercent.text = Mathf.CeilToInt (S_SleepManager.currentSleepLevel * 100).ToString () + "%";
		// The baseline is stored only when the saved value is 0, which WakeUp resets it to.
		// Resuming sleep after a restart therefore keeps the original baseline for the XP.
		if (PlayerPrefs.GetFloat ("sleepValueBeforeSleep") == 0) {
			PlayerPrefs.SetFloat ("sleepValueBeforeSleep", S_SleepManager.currentSleepLevel);
			PlayerPrefs.Save ();
		}
		while (S_SleepManager.isSleeping) {
			S_SleepManager.TickPositive ();
			sleepPercent.gameObject.SetActive (true);
			sleepInc += S_SleepManager.increasePerTick * 100;
			time += Time.deltaTime;

			if (sleepInc >= 1f) {
				sleepInc = 0f;
				sleepPercent.text = Mathf.CeilToInt (S_SleepManager.currentSleepLevel * 100).ToString () + "%";
			}
			yield return new WaitForSeconds (timeInerval);
		}
		// Reached once isSleeping turns false from WakeUp, StopSleeping or the light switch.
		DeactivatePercents ();
	}

	IEnumerator _WakeUpDelayed ()
	{
		// The delay lets the wake animation start before the XP and sound.
		yield return new WaitForSeconds (1.1f);
		WakeUp (true);
	}

	/// <summary>
	/// Sleep XP is granted only if still asleep: ceil((current - baseline) * 100). Example:
	/// baseline 0.3 and current 1.0 give 70 XP. The baseline is then reset to 0 for the next sleep.
	/// </summary>
	void WakeUp (bool playSound = false)
	{
		sleepButton.interactable = true;
		PlayerPrefs.SetInt ("sleepingNow", 0);
		if (S_SleepManager.isSleeping) {
			XpChange (Mathf.CeilToInt ((S_SleepManager.currentSleepLevel - PlayerPrefs.GetFloat ("sleepValueBeforeSleep")) * 100));
		}
		S_SleepManager.isSleeping = false;
		PlayerPrefs.SetFloat ("sleepValueBeforeSleep", 0);
		if (playSound) {
			AudioManager.Instance.PlayLightSwitchSound ();
		}
	}

	#endregion

	#region Toalet

	public void UseWC ()
	{
		// Starts only when WC is below 0.58, neither shower nor WC is in use, and the level-up
		// scene is not forced open.
		if (S_WCManager.currentWcLevel < 0.58f && !S_WCManager.usingShower && !S_WCManager.usingWC && !LevelUpSceneScript.bruteforceOpen) {
			StartCoroutine (_UseWC ());
		}
	}

	/// <summary>
	/// Level at the start of WC use, the base for its XP. DrinkMAXPotion sets it to 1, so a WC use
	/// still running then earns no XP.
	/// </summary>
	float stateBeforeWc;

	/// <summary>
	/// Puts a full-size overlay under the toilet menu and disables state checks and all room and WC
	/// buttons. It hides the character and raises WC one TickPositive per timeInerval until it
	/// passes 0.6, showing the level floored and capped at 60%.
	/// </summary>
	IEnumerator _UseWC ()
	{
		Debug.Log ("Using WC");
		NativeADControl.HideNativeAd ();
		audioRecorderScript.ClickButtonStop ();
		newUsingToaletObject = Instantiate (usingToaletPrefab);
		newUsingToaletObject.transform.SetParent (toaletMenu.transform);
		newUsingToaletObject.GetComponent <RectTransform> ().localScale = Vector3.one;
		newUsingToaletObject.transform.localPosition = Vector3.zero;
		newUsingToaletObject.GetComponent <RectTransform> ().anchoredPosition3D = Vector3.zero;
		checkState = false;
		checkBedroomState = false;
		EnableOrDisableRoomButtons (false);
		EnableOrDisableWCButtons (false);
		characterAnimator.runtimeAnimatorController = defaultAnimator;
		characterAnimator.SetLayerWeight (1, 0);
		//1-Hide or show the right holders
		livingRoomMenu.SetActive (false);
		kitchenMenu.SetActive (false);
		bedroomMenu.SetActive (false);
		toaletMenu.SetActive (true);
		activeRoom = Rooms.Toalet;
		livingroomHolder.SetActive (false);
		kitchenHolder.SetActive (false);
		toaletHolder.SetActive (true);
		bedroomHolder.SetActive (false);

		character.transform.position = toaletPos;
		character.transform.localScale = new Vector3 (toaletScale, toaletScale, toaletScale);
		character.SetActive (false);

		wcPercent.gameObject.SetActive (true);
		S_WCManager.usingWC = true;
		S_WCManager.usingShower = false;

		stateBeforeWc = S_WCManager.currentWcLevel;

		while (S_WCManager.currentWcLevel <= 0.6f) {
			S_WCManager.TickPositive ();
			if (S_WCManager.currentWcLevel <= 0.6f) {
				wcPercent.text = Mathf.FloorToInt (Mathf.Clamp (S_WCManager.currentWcLevel, 0, 0.6f) * 100).ToString () + "%";
				wcPercent.gameObject.SetActive (true);
			}
			yield return new WaitForSeconds (timeInerval);
		}
		// A finish just over 0.6, below 0.615, snaps to exactly 0.6 so the display and saved value
		// read 60%.
		if (S_WCManager.currentWcLevel < 0.615f) {
			S_WCManager.currentWcLevel = 0.6f;
			wcPercent.text = "60%";
		}
		// XP is the gain rounded up. Example: from 0.40 to 0.60 gives about 20 XP; float rounding
		// can push the ceiling one higher.
		XpChange (Mathf.CeilToInt ((S_WCManager.currentWcLevel - stateBeforeWc) * 100));
		Invoke ("DeactivatePercents", 0.75f);
		newUsingToaletObject.GetComponent <Animator> ().Play ("wcFlashFade", 0, 0);
		// Destroyed after 1.8 s so "wcFlashFade" can play. Until then newUsingToaletObject stays
		// non-null and keeps blocking the bath-front tap.
		Destroy (newUsingToaletObject, 1.8f);
		EnableOrDisableRoomButtons (true);
		EnableOrDisableWCButtons (true);
		checkState = true;
		CheckStates ();



		S_WCManager.usingWC = false;
		S_WCManager.usingShower = false;
		// If the exit prompt is open, the character stays hidden and DontQuit shows it later,
		// since usingWC is false by then.
		if (!exitMenu.activeSelf) {
			character.SetActive (true);
			NativeADControl.ShowNativeAd ();
		}
	}

	/// <summary>
	/// Disables the Button components themselves rather than their interactable state, so they stop
	/// responding without greying out.
	/// </summary>
	public void EnableOrDisableRoomButtons (bool _enabled)
	{
		roomButtons [0].enabled = _enabled;
		roomButtons [1].enabled = _enabled;
		roomButtons [2].enabled = _enabled;
		roomButtons [3].enabled = _enabled;
		roomButtons [4].enabled = _enabled;
	}

	/// <summary>
	/// Set before the potion panel is instantiated, so the panel can read which potion it was
	/// opened for.
	/// </summary>
	public static int? potionToUseId;

	/// <summary>
	/// The panel is stretched to fill the canvas through zero offsets. While it exists, living-room
	/// taps are blocked and Escape destroys it.
	/// </summary>
	public void ShowUsePotionPanel (int potionID)
	{
		potionToUseId = null;
		potionToUseId = potionID;
		newPotionMenu = Instantiate (potionMenuPrefab);
		newPotionMenu.transform.SetParent (canvas.transform);
		newPotionMenu.GetComponent <RectTransform> ().localScale = Vector3.one;
		newPotionMenu.GetComponent <RectTransform> ().offsetMax = Vector2.zero;
		newPotionMenu.GetComponent <RectTransform> ().offsetMin = Vector2.zero;
		newPotionMenu.transform.localPosition = Vector3.zero;
		audioRecorderScript.ClickButtonStop ();
	}

	public GameObject potionMenuPrefab;
	GameObject newPotionMenu;

	public void EnableOrDisableWCButtons (bool _enabled)
	{
		wcButtons [0].enabled = _enabled;
		wcButtons [1].enabled = _enabled;
	}

	#endregion

	#endregion

	#region Potions

	/// <summary>
	/// Fills every need and grants a flat 100 XP, regardless of the levels before.
	/// </summary>
	public void DrinkMAXPotion ()
	{
		Debug.Log ("Used toalet Potion");
		stateBeforeWc = 1;
		toaletPotionButton.SetActive (false);
		XpChange (100);
		S_WCManager.currentWcLevel = 1f;
		S_HappinesManager.currentHappinesLevel = 1;
		S_HungerManager.currentHungerLevel = 1;
		S_SleepManager.currentSleepLevel = 1;
		CheckStates ();
	}

	/// <summary>
	/// With gems it checks the price, deducts, saves and updates the texts before filling; too few
	/// gems only shows a notice. The video path is free and logs an analytics event. XP is ceil((1
	/// - level) * 100): from 0.37 that is 63. The button is hidden first, but CheckStates shows it
	/// again if still unhappy.
	/// </summary>
	public void DrinkHappinessPotion ()
	{
		Debug.Log ("Used happines Potion");
		happinesPotionButton.SetActive (false);
		if (UsePotionScript.useGems) {
			if (CoinAndLevelManager.totalGems >= UsePotionScript.happinesPotionPrice) {
				CoinAndLevelManager.totalGems -= UsePotionScript.happinesPotionPrice;
				CoinAndLevelManager.SaveCoinsAndGems ();
				UpdateGemAndCoinDisplays ();
				XpChange (Mathf.CeilToInt ((1f - S_HappinesManager.currentHappinesLevel) * 100));
				S_HappinesManager.currentHappinesLevel = 1;
			} else {
				PopUpManagerScript.Instance.ShowNotificationPopup ("You dont have enogh gems to buy this item!");
			}
		} else {
			XpChange (Mathf.CeilToInt ((1f - S_HappinesManager.currentHappinesLevel) * 100));
			S_HappinesManager.currentHappinesLevel = 1;
			AdManager.FlurryStackedEvent ("WatchedVideo", "Potion-Happiness");
		}
		CheckStates ();
	}

	/// <summary>
	/// Kitchen variant with no cost check: it grants the same XP and fills happiness.
	/// </summary>
	public void DrinkHappinessPotionFromKitchen ()
	{
		XpChange (Mathf.CeilToInt ((1f - S_HappinesManager.currentHappinesLevel) * 100));
		S_HappinesManager.currentHappinesLevel = 1;
		CheckStates ();
	}

	public void DrinkHungerPotion ()
	{
		Debug.Log ("Used hunger Potion");
		hungerPotionButton.SetActive (false);
		if (UsePotionScript.useGems) {
			if (CoinAndLevelManager.totalGems >= UsePotionScript.hungerPotionPrice) {
				CoinAndLevelManager.totalGems -= UsePotionScript.hungerPotionPrice;
				CoinAndLevelManager.SaveCoinsAndGems ();
				UpdateGemAndCoinDisplays ();
				XpChange (Mathf.CeilToInt ((1f - S_HungerManager.currentHungerLevel) * 100));
				S_HungerManager.currentHungerLevel = 1;
			} else {
				PopUpManagerScript.Instance.ShowNotificationPopup ("You dont have enogh gems to buy this item!");
			}
		} else {
			XpChange (Mathf.CeilToInt ((1f - S_HungerManager.currentHungerLevel) * 100));
			S_HungerManager.currentHungerLevel = 1;
			AdManager.FlurryStackedEvent ("WatchedVideo", "Potion-Hugner");
		}
		CheckStates ();
	}

	public void DrinkHungerPotionFromKitchen ()
	{
		XpChange (Mathf.CeilToInt ((1f - S_HungerManager.currentHungerLevel) * 100));
		S_HungerManager.currentHungerLevel = 1;
		CheckStates ();
	}

	/// <summary>
	/// Same payment rules as the other potions. A sleeping pet is woken, earning sleep XP through
	/// WakeUp, then plays "otvaraoci" with the light coming on after 6.5 s. The potion XP is added
	/// separately. It ends with the bedroom rules rather than CheckStates.
	/// </summary>
	public void DrinkSleepPotion ()
	{
		Debug.Log ("Used sleep Potion");
		sleepPotionButton.SetActive (false);
		if (UsePotionScript.useGems) {
			if (CoinAndLevelManager.totalGems >= UsePotionScript.sleepPotionPrice) {
				CoinAndLevelManager.totalGems -= UsePotionScript.sleepPotionPrice;
				CoinAndLevelManager.SaveCoinsAndGems ();
				UpdateGemAndCoinDisplays ();
				characterAnimator.SetBool ("isSleepy", false);
				if (S_SleepManager.isSleeping) {
					WakeUp ();
					characterAnimator.Play ("otvaraoci", 0, 0);
					Invoke ("TurnLightOn", 6.5f);
				}
				XpChange (Mathf.CeilToInt ((1f - S_SleepManager.currentSleepLevel) * 100));
				S_SleepManager.currentSleepLevel = 1;
			} else {
				PopUpManagerScript.Instance.ShowNotificationPopup ("You dont have enogh gems to buy this item!");
			}
		} else {
			characterAnimator.SetBool ("isSleepy", false);
			if (S_SleepManager.isSleeping) {
				WakeUp ();
				characterAnimator.Play ("otvaraoci", 0, 0);
				Invoke ("TurnLightOn", 6.5f);
			}
			XpChange (Mathf.CeilToInt ((1f - S_SleepManager.currentSleepLevel) * 100));
			S_SleepManager.currentSleepLevel = 1;
			AdManager.FlurryStackedEvent ("WatchedVideo", "Potion-Sleep");
		}
		CheckBedroomState ();
	}

	/// <summary>
	/// Kitchen variant: no cost, no wake-up handling; it fills sleep and applies the general state
	/// rules.
	/// </summary>
	public void DrinkSleepPotionFromKitchen ()
	{
		XpChange (Mathf.CeilToInt ((1f - S_SleepManager.currentSleepLevel) * 100));
		S_SleepManager.currentSleepLevel = 1;
		CheckStates ();
	}
	#endregion

	#region Spinner

	public void ShowMiniGamesMenu ()
	{
		AdManager.HideBanner ();
		// A single-mode load, so this scene and its objects are replaced by the mini-games scene.
		UnityEngine.SceneManagement.SceneManager.LoadScene ((int)ScenesIndexes.MINIGAMES);
		AdManager.ShowInterstitial ();
	}

	/// <summary>
	/// The spin menu is stretched over the canvas and the character hidden; Claim, CloseSpinMenu or
	/// Escape remove it.
	/// </summary>
	public void ShowSpinMenu ()
	{
		AdManager.HideBanner ();
		newSpinMenu = Instantiate (spinMenuPrefab);
		newSpinMenu.transform.SetParent (canvas.transform);
		RectTransform newSpinMenuTransform = newSpinMenu.GetComponent <RectTransform> ();
		newSpinMenuTransform.offsetMax = Vector2.zero;
		newSpinMenuTransform.offsetMin = Vector2.zero;
		newSpinMenuTransform.localScale = Vector3.one;
		newSpinMenuTransform.transform.localPosition = Vector3.zero;
		character.SetActive (false);
	}

	/// <summary>
	/// Greys and freezes the spin button and shows the timer. With canSpin false, Tick starts
	/// updating the countdown.
	/// </summary>
	public void DisableSpin ()
	{
		canSpin = false;
		activateSpinButton.GetComponent <Animator> ().Play ("Empty", 0, 0);
		activateSpinButton.GetComponent <Button> ().interactable = false;
		activateSpinButton.transform.GetChild (0).GetComponent <Image> ().color = Color.gray;
		activateSpinButton.GetComponent <Animator> ().enabled = false;
		spinTimer.gameObject.SetActive (true);
	}

	public void EnableSpin ()
	{
		activateSpinButton.GetComponent <Animator> ().enabled = true;
		activateSpinButton.GetComponent <Button> ().interactable = true;
		activateSpinButton.transform.GetChild (0).GetComponent <Image> ().color = Color.white;
		spinTimer.gameObject.SetActive (false);
	}

	/// <summary>
	/// Records the spin time unless a balloon pop cleared shouldSetSpinTime, then re-arms it.
	/// newSpinMenu must exist here.
	/// </summary>
	public void Claim ()
	{
		if (shouldSetSpinTime) {
			S_TimeManager.SetLastSpinTime ();
		}
		shouldSetSpinTime = true;
		character.SetActive (true);
		Destroy (newSpinMenu.gameObject);
		AdManager.ShowBanner ();
	}

	public void CloseSpinMenu ()
	{
		character.SetActive (true);
		Destroy (newSpinMenu.gameObject);
		AdManager.ShowBanner ();
	}

	#endregion

	#region Sound

	public void PlayClickSound ()
	{
		AudioManager.Instance.PlayClickSound ();
	}

	#endregion

	#region XP

	/// <summary>
	/// Grants a fixed 65 XP through the animated path.
	/// </summary>
	public void AddXp ()
	{
		XpChange (65);
	}

	/// <summary>
	/// Width of the XP bar, used to place the particles at the fill's leading edge.
	/// </summary>
	float fillRectSizeX;

	/// <summary>
	/// The bar width is re-read on every call. Several NewLerpXP coroutines can run at once and
	/// they all move the same fill.
	/// </summary>
	public void XpChange (int xpInc)
	{
		fillRectSizeX = xpFillDisplay.GetComponent <RectTransform> ().sizeDelta.x;
		StartCoroutine (NewLerpXP (xpInc));
	}

	/// <summary>
	/// Animates the bar toward (xp + gain) / required. The part above 1 is carried into the next
	/// level as a fraction of the new level's requirement. Example: xp 80 + 40 of 100 fills to 1
	/// with overflow 0.2; with a new requirement of 150, ceil(150 * 0.2) = 30 XP carries over.
	/// A level-up by another gain while this one fills ends this one: its overflow was worked out
	/// for the old level.
	/// </summary>
	IEnumerator NewLerpXP (int _xpInc)
	{
		int startLevel = CoinAndLevelManager.currentLevel.level;
		float nextFillAmount = 0;
		// Target fill uses the XP before this gain. Example: 40 + 30 of 100 gives 0.7.
		nextFillAmount = ((float)(CoinAndLevelManager.xp + _xpInc) / (float)CoinAndLevelManager.nextLevel.xpRequired);
		float overflow = nextFillAmount - 1f;
		nextFillAmount = Mathf.Clamp01 (nextFillAmount);

		CoinAndLevelManager.xp += _xpInc;
		// The fill moves 0.1 per second, so a full bar takes 10 s. Example: 0.3 to 0.5 takes 2 s.
		// The loop stops early if another coroutine changes the level.
		while (xpFillDisplay.fillAmount < nextFillAmount && CoinAndLevelManager.currentLevel.level == startLevel) {
			particles.gameObject.SetActive (true);
			xpFillDisplay.fillAmount = Mathf.MoveTowards (xpFillDisplay.fillAmount, nextFillAmount, 0.1f * Time.deltaTime);
			particles.anchoredPosition = new Vector2 (fillRectSizeX * xpFillDisplay.fillAmount, 0);
			// The counter is derived from the visible fill, not from xp, so it climbs with the
			// animation.
			int currCxp = Mathf.CeilToInt (CoinAndLevelManager.nextLevel.xpRequired * xpFillDisplay.fillAmount);
			xpDisplay.text = currCxp.ToString () + "/" + CoinAndLevelManager.nextLevel.xpRequired;
			yield return oneFrame;
		}
		if (overflow > 0 && !didLevelUp && CoinAndLevelManager.currentLevel.level == startLevel) {
			didLevelUp = true;
			CoinAndLevelManager.LevelUP ();
			// The bar is reset to 0 of the new requirement before the carried-over XP animates in.
			BruteUpdateDisplays (0, 0, CoinAndLevelManager.nextLevel.xpRequired, CoinAndLevelManager.currentLevel.level);
			StartCoroutine (LerpOnLevelUp (Mathf.CeilToInt (CoinAndLevelManager.currentLevel.xpRequired * overflow)));
			if (showerRoomMenu.activeSelf) {
				GoToToalet ();
			}
			checkState = false;
			character.SetActive (false);
			StopRecorder ();
			AudioManager.Instance.effectsAsrc.Stop ();
			// The level-up scene is added on top; CloseLevelUP unloads it by the same index 6.
			UnityEngine.SceneManagement.SceneManager.LoadScene (6, LoadSceneMode.Additive);
			CoinAndLevelManager.SetValues (CoinAndLevelManager.currentLevel.level, CoinAndLevelManager.xp, CoinAndLevelManager.totalCoins);
			AdManager.HideBanner ();
		}

		// Runs whether or not a level-up happened.
		CoinAndLevelManager.SetXPState ();
		particles.gameObject.SetActive (false);
	}

	/// <summary>
	/// Fills the new level's bar with the carried-over XP at the same 0.1 per second. It then
	/// clears didLevelUp so a later gain can level up again.
	/// </summary>
	IEnumerator LerpOnLevelUp (int _xpInc)
	{
		Debug.Log ("called LEVEL UP LERP");
		float nextFillAmount = 0;
		nextFillAmount = ((float)(CoinAndLevelManager.xp + _xpInc) / (float)CoinAndLevelManager.nextLevel.xpRequired);
		nextFillAmount = Mathf.Clamp01 (nextFillAmount);

		CoinAndLevelManager.xp += _xpInc;
		while (xpFillDisplay.fillAmount < nextFillAmount) {
			particles.gameObject.SetActive (true);
			xpFillDisplay.fillAmount = Mathf.MoveTowards (xpFillDisplay.fillAmount, nextFillAmount, 0.1f * Time.deltaTime);
			particles.anchoredPosition = new Vector2 (fillRectSizeX * xpFillDisplay.fillAmount, 0);
			int currCxp = Mathf.CeilToInt (CoinAndLevelManager.nextLevel.xpRequired * xpFillDisplay.fillAmount);
			xpDisplay.text = currCxp.ToString () + "/" + CoinAndLevelManager.nextLevel.xpRequired;
			yield return oneFrame;
		}
		didLevelUp = false;
		particles.gameObject.SetActive (false);
	}

	/// <summary>
	/// False while a LerpXp started with _levelUp is running, so WaitForLevelUP holds its overflow
	/// until that level-up completes.
	/// </summary>
	bool doneLeveling;

	IEnumerator WaitForLevelUP (int _overflow)
	{
		yield return new WaitUntil (delegate {
			return doneLeveling;
		});
		// Runs the overflow through LerpXp only after the current level-up has finished.
		StartCoroutine (LerpXp (_overflow));
	}

	/// <summary>
	/// Adds XP one point per frame. Example: 30 XP takes 30 frames. A level-up happens when forced
	/// or when xp reaches the requirement; the excess is fed back through XpChange only if xp
	/// really exceeded it.
	/// </summary>
	IEnumerator LerpXp (int _xpInc, bool _levelUp = false)
	{
		int ctrl = 0;
		doneLeveling = !_levelUp;
		particles.gameObject.SetActive (true);
		while (ctrl < _xpInc) {
			particles.anchoredPosition = new Vector2 (fillRectSizeX * xpFillDisplay.fillAmount, 0);
			ctrl++;
			CoinAndLevelManager.xp++;
			float fillAmoutnCTRL = (float)CoinAndLevelManager.xp / (float)CoinAndLevelManager.nextLevel.xpRequired;
			xpFillDisplay.fillAmount = fillAmoutnCTRL;
			xpDisplay.text = CoinAndLevelManager.xp.ToString () + "/" + CoinAndLevelManager.nextLevel.xpRequired;
			yield return oneFrame;
		}

		if (_levelUp || CoinAndLevelManager.xp >= CoinAndLevelManager.nextLevel.xpRequired) {
			int overFlow = (CoinAndLevelManager.xp - CoinAndLevelManager.nextLevel.xpRequired);
			bool showOverflow = false;
			if (CoinAndLevelManager.xp >= CoinAndLevelManager.nextLevel.xpRequired) {
				showOverflow = true;
			}
			CoinAndLevelManager.LevelUP ();
			BruteUpdateDisplays (0, 0, CoinAndLevelManager.nextLevel.xpRequired, CoinAndLevelManager.currentLevel.level);
			if (showOverflow) {
				XpChange (overFlow);
			}
			LevelUpSceneScript.bruteforceOpen = false;
			if (showerRoomMenu.activeSelf) {
				GoToToalet ();
			}
			checkState = false;
			UnityEngine.SceneManagement.SceneManager.LoadScene (6, LoadSceneMode.Additive);
		}
		particles.gameObject.SetActive (false);
		CoinAndLevelManager.SetValues (CoinAndLevelManager.currentLevel.level, CoinAndLevelManager.xp, CoinAndLevelManager.totalCoins);
		doneLeveling = true;
	}

	#endregion

	#region Levelup Popup

	/// <summary>
	/// Static so callers without an instance can open the popup. It restores the canvas and state
	/// checks before LevelUpPopupScript.Init receives the id.
	/// </summary>
	public static void _StaticLVLPOPUP (int id = 0)
	{
		newLevelUpPopup = Instantiate (tmplevelUpPopupPrefab);
		s_canvas.SetActive (true);
		checkState = true;
		newLevelUpPopup.GetComponent <LevelUpPopupScript> ().Init (id);
	}

	/// <summary>
	/// Sets the bar and texts instantly with no animation. _reqXp must be non-zero: 0 / 0 gives a
	/// NaN fill.
	/// </summary>
	public void BruteUpdateDisplays (int _curXp, int _xpInc, int _reqXp, int level)
	{
		float fillAmoutnCTRL = (float)_curXp / (float)_reqXp;
		xpFillDisplay.fillAmount = fillAmoutnCTRL;
		xpDisplay.text = _curXp.ToString () + "/" + _reqXp;
		levelDisplay.text = level.ToString ();
	}
	#endregion

	/// <summary>
	/// Wipes every saved key, including the inverted "recorderOn", "musicOn" and "effectsOn" flags
	/// and the sleep prefs. Static fields in memory keep their values.
	/// </summary>
	public void DeletePlayerPrefs ()
	{
		PlayerPrefs.DeleteAll ();
	}

	/// <summary>
	/// Each room badge shows its count of new items in the badge's first child Text; a count of
	/// zero hides the badge.
	/// </summary>
	public void RefreshNewItemDisplays ()
	{
		if (InventoryManager.livingroomTotalNewITEMS != 0) {
			newLivingroomItemsNoDisplay.SetActive (true);
			newLivingroomItemsNoDisplay.transform.GetChild (0).GetComponent <Text> ().text = InventoryManager.livingroomTotalNewITEMS.ToString ();
		} else {
			newLivingroomItemsNoDisplay.SetActive (false);
		}
		if (InventoryManager.kitchenTotalNewITEMS != 0) {
			newKitchenItemsNoDisplay.SetActive (true);
			newKitchenItemsNoDisplay.transform.GetChild (0).GetComponent <Text> ().text = InventoryManager.kitchenTotalNewITEMS.ToString ();
		} else {
			newKitchenItemsNoDisplay.SetActive (false);
		}
		if (InventoryManager.toaletTotalNewITEMS != 0) {
			newToaletItemsNoDisplay.SetActive (true);
			newToaletItemsNoDisplay.transform.GetChild (0).GetComponent <Text> ().text = InventoryManager.toaletTotalNewITEMS.ToString ();
		} else {
			newToaletItemsNoDisplay.SetActive (false);
		}
		if (InventoryManager.bedroomTotalNewITEMS != 0) {
			newBedroomItemsNoDisplay.SetActive (true);
			newBedroomItemsNoDisplay.transform.GetChild (0).GetComponent <Text> ().text = InventoryManager.bedroomTotalNewITEMS.ToString ();
		} else {
			newBedroomItemsNoDisplay.SetActive (false);
		}
	}

	/// <summary>
	/// Hides the canvas and character and sets bruteforceOpen, which blocks UseWC. It leaves the
	/// shower first, silences the sleep audio and loads scene 6 on top.
	/// </summary>
	public void ShowLevelUpScene ()
	{
		checkState = false;
		s_char.SetActive (false);
		canvas.gameObject.SetActive (false);
		LevelUpSceneScript.bruteforceOpen = true;
		checkState = false;
		if (showerRoomMenu.activeSelf) {
			GoToToalet ();
		}
		if (S_SleepManager.isSleeping) {
			AudioManager.Instance.StopHrkanjeAudio ();
		}
		audioRecorderScript.ClickButtonStop ();
		UnityEngine.SceneManagement.SceneManager.LoadScene (6, LoadSceneMode.Additive);
		character.SetActive (false);
		AdManager.HideBanner ();
	}

	/// <summary>
	/// Does nothing except show the banner while the settings menu is up or moving. Otherwise it
	/// restores the canvas, character and state checks, unloads scene 6 and resumes the sleep
	/// animation if asleep.
	/// </summary>
	public static void CloseLevelUP ()
	{
		if (!SettingsMenuScript.isMenuUp && !SettingsMenuScript.moveMenu) {
			s_canvas.SetActive (true);
			s_char.SetActive (true);
			checkState = true;
			UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync (6);
			if (S_SleepManager.isSleeping) {
				AudioManager.Instance.Play_spGlavno_Sound0 ();
				characterAnimator.SetBool ("isSleeping", true);
				characterAnimator.Play ("spglavno", 0, 0);
				audioRecorderScript.ClickButtonStop ();
			}
			// In the toilet, it fires the WC background button's onClick listeners to re-enter the
			// room the way a tap would.
			if (s_wcHolder.activeSelf) {
				s_goToToaletButton.onClick.Invoke ();
			}
		}
		AdManager.ShowBanner ();
	}

	/// <summary>
	/// A value of 0 means "use the stored total", so an explicit zero cannot be displayed and the
	/// total appears instead. Coins and gems are saved on every call.
	/// </summary>
	public static void UpdateGemAndCoinDisplays (int coinValue = 0, int gemValue = 0)
	{
		if (coinValue == 0) {
			s_coinDisplay.text = CoinAndLevelManager.totalCoins.ToString ();
		} else {
			s_coinDisplay.text = coinValue.ToString ();
		}
		if (gemValue == 0) {
			s_gemDisplay.text = CoinAndLevelManager.totalGems.ToString ();
		} else {
			s_gemDisplay.text = gemValue.ToString ();
		}
		CoinAndLevelManager.SaveCoinsAndGems ();
	}

	#region Sound

	/// <summary>
	/// Mutes effects, then fades animator layer 1 from 0 to 1 at 2 per second, about 0.5 s.
	/// </summary>
	public void StartListeningAnims ()
	{
		AudioManager.Instance.effectsAsrc.Stop ();
		AudioManager.Instance.effectsAsrc.mute = true;
		StartCoroutine (_StartListeningAnim ());
	}

	/// <summary>
	/// True while the fade-in runs; a fade-out in progress sees it and stops.
	/// </summary>
	bool startedListeningAgain;

	IEnumerator _StartListeningAnim ()
	{
		startedListeningAgain = true;
		float weight = 0;
		float testTimer = 0;
		while (weight < 1f) {
			weight += Time.deltaTime * 2;
			characterAnimator.SetLayerWeight (1, weight);
			testTimer += Time.deltaTime;
			yield return null;
		}
		startedListeningAgain = false;

	}

	public void StopListeningAnims ()
	{
		StartCoroutine (_StopListeningAnims ());
	}

	/// <summary>
	/// Fades layer 1 from 1 to 0 over about 1 s. If a fade-in starts, the loop exits, the weight is
	/// set to 0 and effects are unmuted while the fade-in carries on.
	/// </summary>
	IEnumerator _StopListeningAnims ()
	{
		float weight = 1;
		while (weight > 0f && !startedListeningAgain) {
			weight -= Time.deltaTime;
			characterAnimator.SetLayerWeight (1, weight);
			yield return null;
		}
		characterAnimator.SetLayerWeight (1, 0);
		AudioManager.Instance.effectsAsrc.mute = false;
	}

	#endregion

	#region Recorder
	public void StopRecorder ()
	{
		audioRecorderScript.ClickButtonStop ();
	}
	#endregion

	#region Quit and save

	public void QuitApp ()
	{
		Application.Quit ();
	}

	/// <summary>
	/// Closes the exit prompt and shows the character unless WC use is still running. If the
	/// bedroom was last, it re-enters it and turns the light on unless the pet is sleeping.
	/// </summary>
	public void DontQuit ()
	{
		exitMenu.SetActive (false);
		if (!S_WCManager.usingWC) {
			character.SetActive (true);
		}
		if (PlayerPrefs.GetInt ("bedroomLast") == 1) {
			GoToBedroom ();
			if (PlayerPrefs.GetInt ("sleepingNow") == 0) {
				TurnLightOn ();
			}
		}
	}

	/// <summary>
	/// Flushes PlayerPrefs so values set since the last Save are written before exit.
	/// </summary>
	void OnApplicationQuit ()
	{
		PlayerPrefs.Save ();
	}

	#endregion

	/// <summary>
	/// On device only: calls the activity's "Rate" method, marks the app as rated so the prompt
	/// never returns, and restores the recording setting. In the editor nothing happens and the
	/// prompt stays open.
	/// </summary>
	public void RateApp ()
	{
		if (!Application.isEditor) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					rateMenu.SetActive (false);
					jo.Call ("Rate", string.Empty);
					PlayerPrefs.SetInt ("rated", 1);
					PlayerPrefs.Save ();
					isRecordingEnabled = tmpRecState;
				}
			}
		}
	}

	/// <summary>
	/// Restores only the recording setting. "rated" stays 0, so the prompt comes back after further
	/// starts.
	/// </summary>
	public void DontRate ()
	{
		isRecordingEnabled = tmpRecState;
	}
}
