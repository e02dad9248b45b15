/*
 * Runs a four-step tutorial: petting in the living room, feeding in the kitchen, the toilet, then
 * sleeping in the bedroom. Start shows only the living room and zeroes every progress Image and
 * label. Each frame, Update handles only the first active room holder whose step is unfinished.
 * When that step's fill reaches 1, it enables the next room's control, either directly or through
 * an Invoke. That control's GoTo method then swaps holders, moves the character to a fixed
 * position and resets that room's state. After sleeping, a pet-name prompt appears if PlayerPrefs
 * has no "PetName" key; GoHome and Quit leave for scene index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialScript : MonoBehaviour {

    public Transform characterT;
    public Animator characterAnimator;
    public GameObject exitMenu;

    /// <summary>
    /// World positions for the character in each room. Start fills them in, and Start and the GoTo
    /// methods move characterT to them.
    /// </summary>
    private Vector3 livigroomPos;
    public GameObject livingroomHolder;
    public GameObject kitchenHolder;
    public GameObject toaletHolder;
    public GameObject bedroomHolder;

    private Vector3 kitchenPos;
    private Vector3 toaletPos;
    private Vector3 bedroomPos;

    public GameObject livingroomCtrl;
    public GameObject kitchenCtrl;
    public GameObject toaletCtrl;
    public GameObject bedroomCtrl;

    public Image livingroomFill;
    public Image kitchenFill;
    public Image toaletFill;
    public Image bedroomFill;

    public Text livingroomPercentDisplay;
    public Text kitchenPercentDisplay;
    public Text toaletPercentDisplay;
    public Text bedroomPercentDisplay;

    /// <summary>
    /// isPetting keeps the "mazenje" animation from restarting on every frame the stomach is hit.
    /// </summary>
    private bool finishedPeting, isPetting;

    private bool finishedFeeding;

    private bool finishedUsingToalet;
    
    /// <summary>
    /// Bedroom flow: the lamp starts on. A lamp tap turns it off, and 2 s later increaseSleep lets
    /// the fill rise. Reaching 1 clears increaseSleep, and a second lamp tap finishes sleeping.
    /// </summary>
    private bool finishedSleeping, isLampOn, increaseSleep;

	// Use this for initialization
	void Start () {

        livigroomPos = new Vector3(0f, 0.6f, 4f);
        kitchenPos = new Vector3(0f, 1.2f, 5f);
        toaletPos = new Vector3(0f, -0.25f, 4.5f);
        bedroomPos = new Vector3(-1f, 0.7f, 10f);

        //Scene init
        livingroomHolder.SetActive(true);
        kitchenHolder.SetActive(false);
        toaletHolder.SetActive(false);
        bedroomHolder.SetActive(false);

        livingroomCtrl.SetActive(true);
        kitchenCtrl.SetActive(false);
        toaletCtrl.SetActive(false);
        bedroomCtrl.SetActive(false);

        livingroomPercentDisplay.text = "0%";
        kitchenPercentDisplay.text = "0%";
        toaletPercentDisplay.text = "0%";
        bedroomPercentDisplay.text = "0%";

        livingroomFill.fillAmount = 0f;
        kitchenFill.fillAmount = 0f;
        toaletFill.fillAmount = 0f;
        bedroomFill.fillAmount = 0f;

        characterT.position = livigroomPos;
        characterAnimator.Play("iddleTutorial", 0, 0);

        finishedPeting = false;

        // Recorded here and again in GoToKitchen, so a failed drop can move the apple back to this
        // anchored position.
        appleStartPos = apple.anchoredPosition;
        kitchenUI.SetActive(false);
        finishedFeeding = false;
        // Each GoTo method likewise turns off the Button on its own room's control.
        livingroomCtrl.GetComponent<Button>().interactable = false;

        toaletUI.SetActive(false);
        finishedSleeping = false;
        bedroomDarknes.SetActive(false);
        isLampOn = true;
        increaseSleep = false;

        // Hides the rename UI. Children 2 and 3 of the menu are the hints that
        // DeactivateEditNameHand and ActivateSaveNameHand toggle later.
        renamePetButton.SetActive(false);
        renamePetButton.transform.GetChild(0).gameObject.SetActive(false);
        renamePetMenu.SetActive(false);

        renamePetMenu.transform.GetChild(2).gameObject.SetActive(false);
        renamePetMenu.transform.GetChild(3).gameObject.SetActive(false);

        skipButton.transform.GetChild(0).gameObject.SetActive(false);

        exitMenu.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {

        // Escape toggles the exit menu in any room and at any step, and plays the click sound.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (exitMenu.activeSelf) {
                exitMenu.SetActive(false);
            } else {
                exitMenu.SetActive(true);
            }

            PlayClickAudio();
        }

        // The rooms form one else-if chain, so only one room's logic runs per frame. A finished
        // room's branch is skipped, but the chain still does not fall through to a later room
        // while that room's holder is active.
        if (livingroomHolder.activeSelf && !finishedPeting) {
            if (Input.GetMouseButtonDown(0)) {
                // The press point is kept so that petting counts only after the pointer has moved
                // away from it.
                startPos = Input.mousePosition;

                //tutorial
                livingroomCtrl.transform.GetChild(5).gameObject.SetActive(false);

                isPetting = false;
                characterAnimator.SetBool("isPetting", false);
            } else if (Input.GetMouseButton(0)) {
                // Input.mousePosition is in screen pixels, so any drag beyond 0.2 px starts
                // raycasting.
                if (Vector2.Distance(startPos, Input.mousePosition) > 0.2f) {

                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    
                    if (Physics.Raycast(ray, out hit)) {
                        
                        if (hit.collider.name == "Stomach") {
                            // Adds 0.01 per frame while the ray hits "Stomach", so about 100
                            // frames of stroking fill it. The label rounds up, so a fill of 0.013
                            // shows "2%".
                            livingroomFill.fillAmount += 0.01f;
                            livingroomPercentDisplay.text = Mathf.CeilToInt(livingroomFill.fillAmount * 100).ToString() + "%";

                            if (!isPetting) {
                                isPetting = true;
                                characterAnimator.SetBool("isPetting", true);
                                characterAnimator.Play("mazenje", 0, 0);
                            }
                        }
                    }
                }
            } else if (Input.GetMouseButtonUp(0)) {
                isPetting = false;
                characterAnimator.SetBool("isPetting", false);

                // Completion is checked only on release, so the step ends when the pointer is
                // lifted at a fill of 1 or more.
                if (livingroomFill.fillAmount < 1f) {
                    //tutorial
                    livingroomCtrl.transform.GetChild(5).gameObject.SetActive(true);
                } else {
                    finishedPeting = true;
                    // Unlocks the kitchen control and shows its child 4 hint while hiding child 5.
                    kitchenCtrl.SetActive(true);
                    characterAnimator.Play("gladan", 0, 0);
                    //tutorial
                    kitchenCtrl.transform.GetChild(4).gameObject.SetActive(true);
                    kitchenCtrl.transform.GetChild(5).gameObject.SetActive(false);
                }

                AudioManager.Instance.effectsAsrc.Stop();
            }
        } else if (kitchenHolder.activeSelf && !finishedFeeding) {
            
            
            // A press on the "Apple" collider starts a drag, and a press on anything else, or on
            // nothing, cancels it.
            if (Input.GetMouseButtonDown(0)) {
                
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit)) {
                    
                    if (hit.collider.name == "Apple") {
                        //tutorial
                        kitchenCtrl.transform.GetChild(5).gameObject.SetActive(false);

                        draggingFood = true;
                        characterAnimator.Play("jedePocetna", 0, 0);
                    } else {
                        draggingFood = false;
                    }
                } else {
                    draggingFood = false;
                }

                // Every press clears eatFood, so tapping while the apple moves to the mouth stops
                // eating and sends it back.
                eatFood = false;
            } else if (Input.GetMouseButton(0)) {
                if (draggingFood) {
                    Vector2 pos;

                    // Converts the pointer into kitchenRect's local space and back to world space,
                    // which puts the apple under the pointer.
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(kitchenRect, Input.mousePosition, Camera.main, out pos);
                    apple.position = kitchenRect.transform.TransformPoint(pos);
                }

                eatFood = false;
            } else if (Input.GetMouseButtonUp(0)) {
                // The drop counts if the apple is within 0.3 world units of the mouth. The eating
                // animation then starts 0.25 s later.
                if (Vector2.Distance(apple.position, mouth.position) < .3f) {
                    eatFood = true;
                    Invoke("PlayEatingAnim", 0.25f);
                } else {
                    eatFood = false;
                    characterAnimator.Play("iddleTutorial", 0, 0);
                }

                draggingFood = false;
            }

            // While eatFood stays true, feeding adds 0.025 per frame, so 100% is reached in about
            // 40 frames from empty. A failed drop or a tap while eating sends the apple back to its
            // start position and full size instead.
            if (!draggingFood) {
                if (eatFood) {
                    // The apple moves at 1000 anchored units per second, and its scale shrinks at
                    // 5 per second, so scale 1 reaches zero in 0.2 s.
                    apple.anchoredPosition = Vector2.MoveTowards(apple.anchoredPosition, mouth.anchoredPosition, 1000f * Time.deltaTime);
                    apple.localScale = Vector3.MoveTowards(apple.localScale, Vector3.zero, 5f * Time.deltaTime);

                    kitchenFill.fillAmount += 0.025f;
                    kitchenPercentDisplay.text = Mathf.CeilToInt(kitchenFill.fillAmount * 100).ToString() + "%";

                    // Finishing unlocks the toilet control and its child 4 hint, and switches the
                    // character animation 1.5 s later.
                    if (kitchenFill.fillAmount >= 1) {
                        finishedFeeding = true;
                        toaletCtrl.SetActive(true);
                        //tutorial
                        toaletCtrl.transform.GetChild(4).gameObject.SetActive(true);
                        Invoke("PlayWcIddle", 1.5f);
                    }
                } else {
                    apple.anchoredPosition = Vector2.MoveTowards(apple.anchoredPosition, appleStartPos, 1000f * Time.deltaTime);
                    apple.localScale = Vector3.MoveTowards(apple.localScale, Vector3.one, 5f * Time.deltaTime);

                    // Only y is compared. The hint returns once the apple is back at its start
                    // height.
                    if (Mathf.Approximately(apple.anchoredPosition.y, appleStartPos.y)) {
                        //tutorial
                        kitchenCtrl.transform.GetChild(5).gameObject.SetActive(true);
                    }
                }
            }
        } else if (toaletHolder.activeSelf && !finishedUsingToalet) {

            // This step needs no input: it adds 0.015 per frame, so it fills in about 67 frames.
            toaletFill.fillAmount += 0.015f;
            toaletPercentDisplay.text = Mathf.CeilToInt(toaletFill.fillAmount * 100).ToString() + "%";

            if (toaletFill.fillAmount >= 1) {
                finishedUsingToalet = true;
                // Flashes the Animator on toaletUI's first child, brings the character back after
                // 0.2 s, and after 1.6 s hides the toilet UI and shows the bedroom control.
                toaletUI.transform.GetChild(0).GetComponent<Animator>().Play("wcFlashFade", 0, 0);
                Invoke("ActivateCharacterAfterToalet", 0.2f);
                Invoke("DeactivateToaletUI", 1.6f);
            }

            
        } else if (bedroomHolder.activeSelf && !finishedSleeping) {

            if (Input.GetMouseButtonDown(0)) {

                // The first lamp tap is accepted only while the lamp is on, the fill is not rising
                // and sleep is below 1.
                if (isLampOn && !increaseSleep && bedroomFill.fillAmount < 1) {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    if (Physics.Raycast(ray, out hit)) {
                        if (hit.collider.name == "bedroom_lamp") {
                            isLampOn = false;
                            //tutorial
                            bedroomCtrl.transform.GetChild(5).gameObject.SetActive(false);
                            bedroomDarknes.SetActive(true);

                            characterAnimator.Play("spPocetnaTutorial", 0, 0);
                            AudioManager.Instance.PlayLightSwitchSound();
                            
                            // The fill starts rising 2 s after the lamp goes off.
                            Invoke("StartIncreaseSleep", 2f);
                        }
                    } 
                } else if (!isLampOn && !increaseSleep && bedroomFill.fillAmount >= 1) {

                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    if (Physics.Raycast(ray, out hit)) {
                        if (hit.collider.name == "bedroom_lamp") {
                            bedroomDarknes.SetActive(false);
                            finishedSleeping = true;
                            //tutorial
                            bedroomCtrl.transform.GetChild(5).gameObject.SetActive(false);

                            AudioManager.Instance.PlayLightSwitchSound();
                            characterAnimator.Play("spBudjenjeTutorial", 0, 0);

                            // Without a saved "PetName", the rename button and its hint appear and
                            // the input is prefilled. Otherwise only the skip button's hint
                            // appears.
                            if (!PlayerPrefs.HasKey("PetName")) {
                                renamePetButton.SetActive(true);
                                renamePetButton.transform.GetChild(0).gameObject.SetActive(true);
                                inputFieldText.text = "Boo";
                            } else {
                                skipButton.transform.GetChild(0).gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }

            if (!isLampOn && increaseSleep) {
                // Adds 0.01 per frame, so from empty it fills in about 100 frames.
                bedroomFill.fillAmount += 0.01f;
                bedroomPercentDisplay.text = Mathf.CeilToInt(bedroomFill.fillAmount * 100).ToString() + "%";

                if (bedroomFill.fillAmount >= 1) {
                    // Stopping the fill here is what lets the second lamp tap through.
                    increaseSleep = false;
                    //tutorial
                    bedroomCtrl.transform.GetChild(5).gameObject.SetActive(true);
                }
            }
        }
	}

    public void GoToKitchen() {

        // Stops any effect sound still playing from the previous room.
        AudioManager.Instance.effectsAsrc.Stop();

        livingroomHolder.SetActive(false);
        kitchenHolder.SetActive(true);

        kitchenCtrl.GetComponent<Button>().interactable = false;

        characterT.position = kitchenPos;

        // Clears the feeding flags, so a stale drop cannot start eating when the kitchen opens.
        eatFood = false;
        draggingFood = false;

        kitchenUI.SetActive(true);

        finishedFeeding = false;

        // Taken again after kitchenUI is activated, so the return target matches the apple's
        // current anchored position.
        appleStartPos = apple.anchoredPosition;

        //tutorial
        kitchenCtrl.transform.GetChild(4).gameObject.SetActive(false);
        kitchenCtrl.transform.GetChild(5).gameObject.SetActive(true);

        characterAnimator.Play("iddleTutorial", 0, 0);
        skipButton.transform.GetChild(0).gameObject.SetActive(false);
    }

    public void GoToToalet() {

        AudioManager.Instance.effectsAsrc.Stop();

        kitchenHolder.SetActive(false);
        toaletHolder.SetActive(true);

        toaletCtrl.GetComponent<Button>().interactable = false;

        //tutorial
        toaletCtrl.transform.GetChild(4).gameObject.SetActive(false);

        characterAnimator.Play("iddleTutorial", 0, 0);

        characterT.position = toaletPos;

        // The character stays hidden during the toilet step until ActivateCharacterAfterToalet
        // shows it again.
        characterT.gameObject.SetActive(false);
        kitchenUI.SetActive(false);
        toaletUI.SetActive(true);
        skipButton.transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the bedroom, lamp and rename UI back into the same state Start gives them, and shows
    /// the bedroom hint.
    /// </summary>
    public void GoToBedroom() {

        AudioManager.Instance.effectsAsrc.Stop();

        toaletHolder.SetActive(false);
        bedroomHolder.SetActive(true);

        bedroomCtrl.GetComponent<Button>().interactable = false;

        characterT.position = bedroomPos;
        characterAnimator.Play("iddleTutorial", 0, 0);

        toaletUI.SetActive(false);

        //Tutorial
        bedroomCtrl.transform.GetChild(4).gameObject.SetActive(false);
        bedroomCtrl.transform.GetChild(5).gameObject.SetActive(true);

        finishedSleeping = false;

        isLampOn = true;
        increaseSleep = false;

        renamePetButton.SetActive(false);
        renamePetButton.transform.GetChild(0).gameObject.SetActive(false);
        renamePetMenu.SetActive(false);

        renamePetMenu.transform.GetChild(2).gameObject.SetActive(false);
        renamePetMenu.transform.GetChild(3).gameObject.SetActive(false);

        skipButton.transform.GetChild(0).gameObject.SetActive(false);
    }

    //kitchenPart
    public RectTransform kitchenRect;

    /// <summary>
    /// Screen-space point of the latest press in the living room.
    /// </summary>
    private Vector2 startPos;

    private Vector3 appleStartPos;

    public RectTransform apple;
    public RectTransform mouth;

    /// <summary>
    /// True from a successful drop until the next press. While it is true, each frame moves the
    /// apple to the mouth and adds feeding progress.
    /// </summary>
    private bool eatFood;

    /// <summary>
    /// True only while a drag that began on the apple is held.
    /// </summary>
    private bool draggingFood;

    void PlayEatingAnim() {
        characterAnimator.Play("jedeglavna", 0, 0);
    }

    //toalet
    public GameObject kitchenUI;
    public GameObject toaletUI;
    /// <summary>
    /// Invoked 0.2 s after the toilet fill completes, so the character reappears during the flash.
    /// </summary>
    void ActivateCharacterAfterToalet() {
        characterT.gameObject.SetActive(true);
        characterAnimator.Play("spavaiddleTutorial", 0, 0);
    }

    public void PlayWcIddle() {
        characterAnimator.Play("wciddleTutorial", 0, 0);
    }

    //bedroomPart
    public GameObject bedroomDarknes;
    /// <summary>
    /// Invoked 2 s after the lamp goes off. Update's sleep fill waits for this flag.
    /// </summary>
    void StartIncreaseSleep() {
        increaseSleep = true;
    }

    /// <summary>
    /// Invoked 1.6 s after the toilet fill completes. It hands over to the bedroom control and
    /// swaps its child 4 and 5 hints.
    /// </summary>
    void DeactivateToaletUI() {
        toaletUI.SetActive(false);
        bedroomCtrl.SetActive(true);
        //tutorial
        bedroomCtrl.transform.GetChild(4).gameObject.SetActive(true);
        bedroomCtrl.transform.GetChild(5).gameObject.SetActive(false);
    }

    //rename pet
    [Header("RenamePet")]
    public InputField inputFieldText;

    public GameObject renamePetButton;

    public GameObject renamePetMenu;

    public GameObject skipButton;

    /// <summary>
    /// Swaps the rename button for the menu and shows the menu's child 2 hint while hiding child 3.
    /// </summary>
    public void ShowRenamePetMenu() {
        renamePetButton.SetActive(false);
        renamePetButton.transform.GetChild(0).gameObject.SetActive(false);
        renamePetMenu.SetActive(true);

        renamePetMenu.transform.GetChild(2).gameObject.SetActive(true);
        renamePetMenu.transform.GetChild(3).gameObject.SetActive(false);
    }

    /// <summary>
    /// The first call closes an open rename menu. Otherwise it shows the exit menu before sleeping
    /// is finished, or loads the next scene once it is.
    /// </summary>
    public void GoHome() {

        if (renamePetMenu.activeSelf) {
            renamePetMenu.SetActive(false);
        } else {
            if (!finishedSleeping) {
                exitMenu.SetActive(true);
            } else {
                Quit();
            }
        }
    }

    public void Quit() {
        // Loads the scene at build index 1.
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Plays the spin sound and hides the menu's child 2 hint.
    /// </summary>
    public void DeactivateEditNameHand() {
        AudioManager.Instance.PlaySpinSound();
        renamePetMenu.transform.GetChild(2).gameObject.SetActive(false);
    }

    public void ActivateSaveNameHand() {
        renamePetMenu.transform.GetChild(3).gameObject.SetActive(true);
    }

    /// <summary>
    /// Saves the input text under "PetName" and flushes PlayerPrefs to storage right away. It then
    /// closes the menu, hides its children 1 and 3, and shows the skip button's hint.
    /// </summary>
    public void SetNewPetName() {
        PlayerPrefs.SetString("PetName", inputFieldText.text);
        PlayerPrefs.Save();

        renamePetMenu.SetActive(false);

        renamePetMenu.transform.GetChild(1).gameObject.SetActive(false);
        renamePetMenu.transform.GetChild(3).gameObject.SetActive(false);

        skipButton.transform.GetChild(0).gameObject.SetActive(true);
    }

    //audio
    public void PlayClickAudio() {
        Debug.Log("CLick");

        AudioManager.Instance.PlayClickSound();
    }
}
