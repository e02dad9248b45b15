/*
 * Runs a mixer screen where tapping ingredients narrows a set of meal objects to those holding
 * every tapped ingredient and ticks them off. Each accepted tap flies a copy of the ingredient's
 * sprite into the mixer along a curve in Update. CheckIfHasIngredient sets time, objectMoving,
 * madeItem and price, and Update reads them when the flight lands. Landing after a completing tap
 * charges the meal's price in coins or shows a shortage notice and resets. CloseMixerMenu hands
 * the view back to the kitchen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MixerMenuScript : MonoBehaviour {
    public RectTransform[] ingredientsPositions;
    public GameObject[] ingredientsGroups;
    public RectTransform mealHolder;
    public GameObject[] meals;
    public int[] mealTotalPrices;
    public ScrollRectSnap scrollSnap;

    public Button nextMealButton;
    public Button previousMealButton;

    public RectTransform movingObject;
    public RectTransform mixerPos;
    public RectTransform mixerPosLast;
    /// <summary>
    /// Becomes true once the flying sprite drops below mixerPos; it stays true after a flight lands
    /// and is cleared only by SetMealsBackToDefaultState.
    /// </summary>
    bool gotToFirstPos;

    public Image mealDoneDisplay;
    public GameObject mixerHolder;
    public GameObject mealDoneEffect;
    public Sprite[] doneMealsSprites;
    public GameObject resetButton;

    public RectTransform midPoint;
    /// <summary>
    /// Seconds since the current tap, used directly as the curve parameter, which GetPoint clamps
    /// at 1.
    /// </summary>
    float time;
    /// <summary>
    /// Count of accepted ingredient taps since the last reset, compared with each meal's child
    /// count to detect a finished meal.
    /// </summary>
    int activeIngredients;
    bool objectMoving;
    /// <summary>
    /// Set when a tap finished a meal, so the landing in Update charges price instead of only
    /// ending the flight.
    /// </summary>
    bool madeItem;
    int price;

    void Awake() {
        SetMealsBackToDefaultState();
        scrollSnap.Init();
    }

    void Update() {
        if (objectMoving) {
            time += Time.deltaTime;
            if (!gotToFirstPos) {
                // p0 is the sprite's current position rather than its start, so the curve is
                // rebuilt each frame from wherever the sprite is, pulled through mixerPos toward
                // mixerPosLast.
                movingObject.anchoredPosition = GetPoint(movingObject.anchoredPosition, mixerPos.anchoredPosition, mixerPosLast.anchoredPosition, time);

                if (movingObject.anchoredPosition.y < mixerPos.anchoredPosition.y) {
                    gotToFirstPos = true;
                }
            } else {
                movingObject.anchoredPosition = GetPoint(movingObject.anchoredPosition, mixerPos.anchoredPosition, mixerPosLast.anchoredPosition, time);
                var dist = Vector2.Distance(movingObject.anchoredPosition, mixerPosLast.anchoredPosition);
                if (dist < 100f) {
                    // Within 100 units of the end the sprite shrinks in proportion to distance: 50
                    // units gives scale 0.5, reaching 0 on arrival.
                    movingObject.transform.localScale = new Vector3((dist * 0.01f), (dist * 0.01f), 1);
                }

                // Once time reaches 1, GetPoint returns exactly mixerPosLast, so this test ends a
                // flight at most about one second after the tap.
                if (Mathf.Approximately(movingObject.anchoredPosition.y, mixerPosLast.anchoredPosition.y)) {
                    gotToFirstPos = true;
                    movingObject.gameObject.SetActive(false);
                    movingObject.transform.localScale = new Vector3(1, 1, 1);
                    objectMoving = false;
                    if (madeItem) {
                        // Coins are checked again at landing: with price 200 and 150 coins nothing
                        // is charged, a notice shows and the meals reset half a second later.
                        if (CoinAndLevelManager.totalCoins >= price) {
                            CoinAndLevelManager.totalCoins -= price;
                            LevelManagerScript.UpdateGemAndCoinDisplays(0, 0);
                            GetComponent<Animator>().Play("MealDoneAnim", 0, 0);
                        } else {
                            PopUpManagerScript.Instance.ShowNotificationPopup("Sorry, you dont have enought coins to make this item!");
                            AudioManager.Instance.PlayItemLockedtSound();
                            // Invoke finds the method by name, so renaming
                            // SetMealsBackToDefaultState breaks this delayed reset.
                            Invoke("SetMealsBackToDefaultState", 0.5f);
                        }
                    }
                }
            }
        }
    }

    public void SetMealsBackToDefaultState() {
        var currencyHolder = LevelManagerScript.Instance.currencyDisplaysHolder.transform;
        // Puts the first two currency displays at y -75 while the mixer is open; CloseMixerMenu
        // moves them to -165.
        currencyHolder.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(currencyHolder.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x, -75);
        currencyHolder.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(currencyHolder.GetChild(1).GetComponent<RectTransform>().anchoredPosition.x, -75);

        AdManager.HideBanner();
        price = 0;
        gotToFirstPos = false;
        resetButton.SetActive(false);
        activeIngredients = 0;
        mealDoneEffect.SetActive(false);
        mealDoneDisplay.gameObject.SetActive(false);
        movingObject.gameObject.SetActive(false);
        objectMoving = false;
        madeItem = false;
        for (int i = 0; i < meals.Length; i++) {
            meals[i].SetActive(true);
            // Moving each meal to the end in array order leaves the meals in array order at the
            // end of their parent's children.
            meals[i].transform.SetAsLastSibling();
            // Every child but the last is checked, and each one with children has its first child,
            // the tick CheckIfHasIngredient shows, hidden.
            for (int j = 0; j < meals[i].transform.childCount - 1; j++) {
                if (meals[i].transform.GetChild(j).childCount != 0) {
                    meals[i].transform.GetChild(j).GetChild(0).gameObject.SetActive(false);
                }
            }
        }
        nextMealButton.interactable = true;
        previousMealButton.interactable = true;
        Debug.Log("RESETING");
        AudioManager.Instance.effectsAsrc.Stop();
        LevelManagerScript.Instance.character.SetActive(false);
    }

    /// <summary>
    /// Called with an ingredient's name. Meals lacking it are hidden; meals having it get its tick
    /// shown. Tapping an ingredient already ticked returns early and takes back the count of that
    /// tap from activeIngredients.
    /// </summary>
    public void CheckIfHasIngredient(string ingredient) {
        // Taps are refused while a sprite is flying, so a flight's state is not overwritten by a
        // new tap.
        if (objectMoving) {
            AudioManager.Instance.PlayItemLockedtSound();
            return;
        }
        resetButton.SetActive(true);
        resetButton.GetComponent<Animator>().Play("NullState");
        time = 0;
        int found = 0;
        activeIngredients++;
        bool playOnce = false;
        bool hasIngredient = false;
        for (int j = 0; j < meals.Length; j++) {
            if (meals[j].activeSelf) {
                // Transform.Find with a plain name searches only direct children, so each
                // ingredient must be a child of its meal named exactly like the tap's string.
                var findIngredient = meals[j].transform.Find(ingredient);
                if (findIngredient) {
                    if (findIngredient.GetChild(0).gameObject.activeSelf) {
                        activeIngredients--;
                        return;
                    }
                    hasIngredient = true;
                    findIngredient.GetChild(0).gameObject.SetActive(true);
                    found++;
                    if (!playOnce) {
                        playOnce = true;
                        AudioManager.Instance.PlayItemBoughtSound();
                    }
                    // A meal with 7 children is finished on the third accepted tap and one with 9
                    // children on the fourth; break then leaves later meals unchecked and not
                    // hidden.
                    if ((meals[j].transform.childCount == 7 && activeIngredients == 3) || (meals[j].transform.childCount == 9 && activeIngredients == 4)) {
                        madeItem = true;
                        resetButton.SetActive(false);
                        // The owned-food entry is added here, at tap time, if coins cover the
                        // price; the charge itself waits for the landing in Update.
                        if (CoinAndLevelManager.totalCoins >= mealTotalPrices[j]) {
                            KitchenShopScript.Instance.AddMixerFoodToOwnedFoodList(j);
                        }
                        mealDoneDisplay.sprite = doneMealsSprites[j];
                        price = mealTotalPrices[j];
                        mealDoneDisplay.transform.GetComponent<RectTransform>().localScale = Vector2.zero;

                        meals[j].gameObject.SetActive(false);
                        break;
                    }
                } else {
                    meals[j].SetActive(false);
                }
            }
        }
        if (!hasIngredient) {
            AudioManager.Instance.PlayItemLockedtSound();
        }
        // When two or fewer active meals held the ingredient, including none, the meal arrows are
        // disabled and the reset button plays its animation.
        if (found <= 2) {
            resetButton.GetComponent<Animator>().Play("CurrencyHolderAnim");
            nextMealButton.interactable = false;
            previousMealButton.interactable = false;
        }
        else if(found == 0) {
            return;
        }
        if(found != 0) {
            // The first position whose name contains the ingredient string as a substring supplies
            // the start point and sprite; with no match no flight starts and objectMoving stays
            // false.
            for (int i = 0; i < ingredientsPositions.Length; i++) {
                if (ingredientsPositions[i].name.Contains(ingredient)) {
                    movingObject.transform.position = ingredientsPositions[i].transform.position;
                    movingObject.GetComponent<Image>().sprite = ingredientsPositions[i].GetComponent<Image>().sprite;
                    movingObject.gameObject.SetActive(true);
                    objectMoving = true;
                    break;
                }
            }
        }

    }

    public void PreviousMeal() {
        for (int i = 0; i < mealHolder.childCount; i++) {
            if (mealHolder.GetChild(i).gameObject.activeSelf) {
                mealHolder.GetChild(i).transform.SetAsLastSibling();
                break;
            }
        }
    }

    public void NextMeal() {
        // Scans from the last child down to index 1, moving the last active meal to the front; the
        // child at index 0 is never examined.
        for (int i = mealHolder.childCount-1; i > 0; i--) {
            if (mealHolder.GetChild(i).gameObject.activeSelf) {
                mealHolder.GetChild(i).transform.SetAsFirstSibling();
                break;
            }
        }
    }
    /// <summary>
    /// Index of the first group in the visible pair; it stays even, and both methods need
    /// ingredientsGroups to have an even, non-zero length so ctrl + 1 stays in range.
    /// </summary>
    int ctrl;
    public void NextIngredientGroup() {
        ingredientsGroups[ctrl].SetActive(false);
        ingredientsGroups[ctrl+1].SetActive(false);
        ctrl++;
        ctrl++;
        if (ctrl >= ingredientsGroups.Length) {
            ctrl = 0;
        }
        ingredientsGroups[ctrl].SetActive(true);
        ingredientsGroups[ctrl+1].SetActive(true);
    }

    public void PreviousIngredientGroup() {
        ingredientsGroups[ctrl].SetActive(false);
        ingredientsGroups[ctrl + 1].SetActive(false);
        ctrl--;
        ctrl--;
        if (ctrl < 0) {
            // Wrapping goes to the last pair: with 6 groups, ctrl steps 0, 4, 2, 0.
            ctrl = ingredientsGroups.Length - 2;
        }
        ingredientsGroups[ctrl].SetActive(true);
        ingredientsGroups[ctrl + 1].SetActive(true);
    }

    public void CloseMixerMenu() {
        var currencyHolder = LevelManagerScript.Instance.currencyDisplaysHolder.transform;
        currencyHolder.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(currencyHolder.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x, -165);
        currencyHolder.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(currencyHolder.GetChild(1).GetComponent<RectTransform>().anchoredPosition.x, -165);
        // Reloads owned food so meals added by CheckIfHasIngredient appear on the kitchen plates.
        KitchenShopScript.Instance.LoadOwnedFood();
        KitchenShopScript.Instance.UpdatePlateDisplays();
        LevelManagerScript.Instance.character.SetActive(true);
        gameObject.SetActive(false);
        AdManager.ShowBanner();
    }


    /// <summary>
    /// Evaluates a quadratic Bézier curve at t clamped to 0..1: at t = 0.5 it gives 0.25 p0 + 0.5
    /// p1 + 0.25 p2, and at t = 1 exactly p2.
    /// </summary>
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t) {
        t = Mathf.Clamp01(t);
        float oneMinusT = 1f - t;
        return
            oneMinusT * oneMinusT * p0 +
            2f * oneMinusT * t * p1 +
            t * t * p2;
    }
}
