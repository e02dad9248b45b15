/*
 * Lets the player drag an owned food item to the pet's mouth. The item's index into
 * KitchenShopScript.ownedFood is its object name, parsed as a number. Beginning and continuing a
 * drag keep the item under the pointer, start the eating or refusal animation, and point the eyes
 * and neck at it. Ending the drag checks the distance to the mouth and the hunger level to decide
 * whether the item is eaten or sent back. Update animates either outcome frame by frame. The
 * static canDrag flag is shared by all food items, so eating one blocks dragging every item until
 * canDrag is set true again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EatableFoodScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	private RectTransform canvas;
	private RectTransform thisRectT;
	private Vector2 startPos;
	public static bool canDrag;
	private bool eatFood;
	private bool goHome;
	private int counter;
	/// <summary>
	/// Shared by all items and cleared at the start of each drag, so only the first OnDisable after
	/// that runs the reset.
	/// </summary>
	public static bool didReset;
	/// <summary>
	/// Cleared on every enable. Marks an item that finished eating so OnDisable does not move it
	/// again.
	/// </summary>
	bool eaten;

    private void OnEnable()
    {
		eaten = false;
    }
    void Start()
	{
		canvas = LevelManagerScript.Instance.canvas;
		thisRectT = GetComponent<RectTransform>();
		// The layout position the item returns to when sent home or after being eaten.
		startPos = thisRectT.anchoredPosition;


		canDrag = true;
	}

	#region Drag handlers
	public void OnBeginDrag(PointerEventData ptData)
	{
		Debug.Log(KitchenShopScript.ownedFood[int.Parse(this.name)].Name);
		didReset = false;
		if (canDrag)
		{
			LevelManagerScript.audioRecorderScript.ClickButtonStop();
			goHome = false;
			Vector2 pos;
			// Converts the pointer to canvas-local coordinates using Camera.main, then back to
			// world space, so the item sits under the pointer.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, Camera.main, out pos);

			transform.position = canvas.transform.TransformPoint(pos);

			// Ordinary food and the Hunger Potion play the refusal animation when hunger is at
			// least 0.95; any other potion always starts the eating animation.
			if (!KitchenShopScript.ownedFood[int.Parse(this.name)].Name.EndsWith("Potion"))
			{
				if (S_HungerManager.currentHungerLevel >= 0.95)
				{
					LevelManagerScript.characterAnimator.Play("necejede");
				}
				else
				{
					LevelManagerScript.characterAnimator.Play("boo_jedepocetna");
				}
			}
			else
            {
				if(KitchenShopScript.ownedFood[int.Parse(this.name)].Name == "Hunger Potion")
                {
					if (S_HungerManager.currentHungerLevel >= 0.95)
                    {
						LevelManagerScript.characterAnimator.Play("necejede");
					}
                    else
                    {
						LevelManagerScript.characterAnimator.Play("boo_jedepocetna");
					}
						
                }
                else
                {
					LevelManagerScript.characterAnimator.Play("boo_jedepocetna");
				}
            }
		}
	}

	public void OnDrag(PointerEventData ptData)
	{
		if (canDrag)
        {
			Vector2 pos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, Camera.main, out pos);

			
			transform.position = canvas.transform.TransformPoint(pos);

			// Captures the eye and neck rotations only while no look target is set, so the first
			// drag frame saves the rest pose and later frames leave it alone.
			if (EyeRotScript.target == null)
			{
				LevelManagerScript.Instance.leftEye.GetStartRot();
				LevelManagerScript.Instance.rightEye.GetStartRot();
				LevelManagerScript.Instance.neck.GetStartRot();
			}

			KitchenShopScript.Instance.eyeLookTarget.SetParent(this.transform);
			KitchenShopScript.Instance.eyeLookTarget.localPosition = new Vector3(0, 0, KitchenShopScript.Instance.eyeLookTarget.localPosition.z);

			EyeRotScript.target = KitchenShopScript.Instance.eyeLookTarget;
			NeckRotScriptNew.target = KitchenShopScript.Instance.eyeLookTarget.GetChild(0);
		}
		
	}

	public void OnEndDrag(PointerEventData ptData)
	{
		EyeRotScript.target = null;
		NeckRotScriptNew.target = null;
		LevelManagerScript.Instance.leftEye.ResetStartRot();
		LevelManagerScript.Instance.rightEye.ResetStartRot();
		LevelManagerScript.Instance.neck.ResetStartRot();


		if (canDrag)
        {
			counter = 0;
			// The item counts as at the mouth within 0.3 world units. With ordinary food at hunger
			// 0.5, eatFood becomes true and canDrag is locked; at hunger 0.96 the item goes home
			// and ChooseRightState restarts from time 0.
			if (Vector2.Distance(thisRectT.position, KitchenShopScript.s_petMouth.position) < 0.3f)
			{
				if (!KitchenShopScript.ownedFood[int.Parse(this.name)].Name.EndsWith("Potion"))
				{
					if (S_HungerManager.currentHungerLevel < 0.95f)
					{
						eatFood = true;
						goHome = false;
						canDrag = false;
					}
					else
					{
						eatFood = false;
						goHome = true;
						canDrag = true;
						LevelManagerScript.characterAnimator.Play("ChooseRightState", 0, 0f);
					}
				}
				else if (KitchenShopScript.ownedFood[int.Parse(this.name)].Name == "Hunger Potion")
                {
					if ( S_HungerManager.currentHungerLevel < 0.95)
                    {
						eatFood = true;
						goHome = false;
						canDrag = false;
					}
					else
                    {
						eatFood = false;
						goHome = true;
						canDrag = true;
						LevelManagerScript.characterAnimator.Play("ChooseRightState", 0, 0f);
					}
						
                }
				else
                {
					eatFood = true;
					goHome = false;
					canDrag = false;
				}
			}
            else
            {
				eatFood = false;
				goHome = true;
				canDrag = true;
				LevelManagerScript.characterAnimator.Play("ChooseRightState", 0, 0f);
			}
		}
		
	}
	#endregion

	public void Update()
	{
		if (goHome)
		{
			// Moves back at 1000 canvas units per second. The exact equality test below works
			// because MoveTowards lands exactly on the target once the remaining distance fits in
			// one step.
			thisRectT.anchoredPosition = Vector2.MoveTowards(thisRectT.anchoredPosition, startPos, 1000 * Time.deltaTime);
			if (thisRectT.anchoredPosition == startPos)
            {
				eatFood = false;
				goHome = false;
			}
		}
		else if (eatFood)
		{
			// Moves at 1 world unit per second while shrinking at 5 per second. All three checks
			// below must pass, and from a scale of 1 the scale drops below 0.005 after about 0.2
			// seconds.
			thisRectT.position = Vector3.MoveTowards(thisRectT.position, KitchenShopScript.s_petMouth.position, 1 * Time.deltaTime);
			counter++;
			thisRectT.localScale = Vector3.MoveTowards(thisRectT.localScale, Vector3.zero, 5 * Time.deltaTime);

			if (Mathf.Abs(thisRectT.position.x - KitchenShopScript.s_petMouth.position.x) < 0.005f)
			{
				if (Mathf.Abs(thisRectT.position.y - KitchenShopScript.s_petMouth.position.y) < 0.005f)
				{
					if (thisRectT.localScale.x < 0.005f)
                    {
						LevelManagerScript.characterAnimator.Play("boo_jedepocetna1", 0, 0f);
						eaten = true;
						// The position is restored before EatFood runs, so the item is back in
						// place if it is shown again.
						thisRectT.anchoredPosition = startPos;
						eatFood = false;
						goHome = false;
						KitchenShopScript.Instance.EatFood(int.Parse(gameObject.name));
					}
					
				}
			}
		}
	}

	private void OnDisable()
    {
		if(!eaten && !didReset)
        {
			// The empty catch swallows any exception, so a missing LevelManagerScript.Instance, or
			// an item disabled before Start assigned thisRectT, does not throw during disable.
			try
			{
				didReset = true;
				thisRectT.anchoredPosition = startPos;
				EyeRotScript.target = null;
				NeckRotScriptNew.target = null;
				LevelManagerScript.Instance.leftEye.ResetStartRot();
				LevelManagerScript.Instance.rightEye.ResetStartRot();
				LevelManagerScript.Instance.neck.ResetStartRot();
			}
			catch
            {
			}
		}
    }

    public void SetToStartPos()
    {
		// Only clears the chewing Animator parameter; it does not move the item.
		LevelManagerScript.characterAnimator.SetBool("chewing", false);
	}
}
