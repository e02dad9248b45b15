/*
 * Runs a prize wheel. OnEnable sets the per-slot angle and a random starting slot. StartSpinning
 * picks a turn count and target slot, then starts SpinTheWheel, which eases the rotation along an
 * animation curve and reads the prize from the angle where the wheel ends. The prize goes to
 * CoinAndLevelManager's static coin and gem totals or to a potion counter in PlayerPrefs, and is
 * shown through SetSprites or its own panel. Update keeps a background turning while the result is
 * visible, and Claim and Close both hand control back to LevelManagerScript.Claim.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SpinWheel : MonoBehaviour {
	public List<int> prize;
	public List<AnimationCurve> animationCurves;
	float anglePerItem;
	int randomTime;
	int itemNumber;
	public Transform coinsOrDiamondsWon;
	public Transform potionWons;
	public Transform jackpotWon;
	public Sprite coinSprite;
	public Sprite diamondSprite;
	public Sprite happinesPotion;
	public Sprite hungerPotion;
	public GameObject wheelHolder;
	public GameObject itemWonBg;
	Transform rotatingItemWonBg;
	public GameObject spinButton;
	public GameObject claimButton;
	public GameObject closeButton;

	private void OnEnable(){
		// This is integer division: 12 prizes give 30 degrees per slot, and a count that doesn't
		// divide 360 is truncated.
		anglePerItem = 360 / prize.Count;
		// The integer Random.Range excludes its maximum, so the wheel starts on one of prize.Count
		// slot positions.
		transform.eulerAngles = new Vector3 (0, 0, Random.Range (0, prize.Count) * anglePerItem);
		spinButton.SetActive (true);
		claimButton.SetActive (false);
		// Restoring the scale and hiding the result panel means no earlier result is visible when
		// a new spin begins.
		itemWonBg.GetComponent < RectTransform > ().localScale = Vector3.one;
		itemWonBg.SetActive (false);
		// Child index 1 is the background that Update rotates, so itemWonBg needs at least two
		// children.
		rotatingItemWonBg = itemWonBg.transform.GetChild(1);
	}
	
	public void StartSpinning(){
		LevelManagerScript.Instance.PlayClickSound();
		// Hiding the button stops a second press from starting another overlapping SpinTheWheel
		// coroutine.
		spinButton.SetActive (false);
		// The maximum is exclusive, so randomTime is 2 or 3, giving 4 or 6 extra full turns over
		// 10 or 15 seconds.
		randomTime = Random.Range (2, 4);
		// itemNumber only shapes the target angle; the prize actually granted is read back from
		// where the wheel stops.
		itemNumber = Random.Range (0, prize.Count);
		Debug.Log("item number");
		// Example with randomTime 2, itemNumber 3 and 30 degrees per slot: 1440 + 90 = 1530
		// degrees.
		float maxAngle = 360 * 2 * randomTime + (itemNumber * anglePerItem);
		StartCoroutine (SpinTheWheel (5 * randomTime, maxAngle));
		AdManager.FlurrySingle("SpinButtonClick");
	}
	void Update() {
		if (itemWonBg.activeSelf) {
			rotatingItemWonBg.transform.Rotate (Vector3.forward, -5 * Time.deltaTime);
		}
	}

	IEnumerator SpinTheWheel (float time, float maxAngle){
		float timer = 0.0f;
		// The spin is measured from the current angle, so each spin continues from where the
		// previous one stopped.
		float startAngle = transform.eulerAngles.z;
		maxAngle = maxAngle - startAngle;
		int animationCurveNumber = 2;

		while (timer < time) {
			// Curve index 2 is fixed, so animationCurves needs at least three entries. timer/time
			// runs from 0 toward 1, and the curve maps it to the fraction of maxAngle turned so
			// far.
			float angle = maxAngle * animationCurves [animationCurveNumber].Evaluate (timer / time);
			// Because the eased angle is subtracted, the wheel turns in the negative z direction.
			transform.eulerAngles = new Vector3 (0.0f, 0.0f, -angle + startAngle);
			timer += Time.deltaTime;
			yield return 0;
		}

		// The loop ends without evaluating the curve at 1, so the final angle is set exactly here.
		// Example: startAngle 60 and an incoming maxAngle of 1530 become 1470, so z is -1410,
		// which reads back as 30 and gives prizeID 1.
		transform.eulerAngles = new Vector3 (0.0f, 0.0f, -maxAngle + startAngle);
		int prizeID = 0;
		// eulerAngles.z reads back normalized to 0..360, and each 30-degree step maps to one case
		// below; a reading just under 360 is the full turn, slot 0.
		prizeID = Mathf.RoundToInt (transform.eulerAngles.z / 30) % 12;
		// Spinning is turned off before any reward is granted.
		LevelManagerScript.canSpin = false;
		LevelManagerScript.Instance.DisableSpin();
		yield return new WaitForSeconds (1.1f);
		// The wheel holder is moved far from its anchor before the result appears.
		wheelHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000f,1000.2f);
		AudioManager.Instance.PlaySpinningDoneSound();
		itemWonBg.SetActive (true);
		// Each case adds its reward and activates one result display; the case number is the slot
		// index taken from the landing angle.
		switch (prizeID)
		{
		case 5 :		//10 coins
			Debug.Log ("10 coins");
			CoinAndLevelManager.totalCoins += 10;
			SetSprites (coinsOrDiamondsWon, coinSprite, 10);
			break;
		case 6:	//jackpot
			Debug.Log ("JACKPOT");
			CoinAndLevelManager.totalCoins += 1000;
			CoinAndLevelManager.totalGems += 50;
			jackpotWon.gameObject.SetActive (true);
			break;
		case 7:	//5 gems
			Debug.Log ("5 GEMS");
			CoinAndLevelManager.totalGems += 5;
			SetSprites (coinsOrDiamondsWon, diamondSprite, 5);
			break;
		case 8:	//1000 coins
			Debug.Log ("1000 coins");
			CoinAndLevelManager.totalCoins += 1000;
			SetSprites (coinsOrDiamondsWon, coinSprite, 1000);
			break;
		case 9:	//happiness potion
			Debug.Log ("green potion");
			// GetInt returns 0 for a missing key, so the first potion won stores 1. LoadOwnedFood
			// then reloads the kitchen shop's owned items.
			int tempInt3 = PlayerPrefs.GetInt ("Potions3");
			tempInt3++;
			PlayerPrefs.SetInt ("Potions3", tempInt3);
			KitchenShopScript.Instance.LoadOwnedFood ();
			potionWons.GetChild (0).GetComponent <Image> ().sprite = happinesPotion;
			potionWons.gameObject.SetActive (true);
			break;
		case 10:	//50 coins
			Debug.Log ("50 coins");
			CoinAndLevelManager.totalCoins += 50;
			SetSprites (coinsOrDiamondsWon, coinSprite, 50);
			break;
		case 11:	//1500 coins
			Debug.Log ("1500 coins");
			CoinAndLevelManager.totalCoins += 1500;
			SetSprites (coinsOrDiamondsWon, coinSprite, 1500);
			break;
		case 0:	//1 gem
			Debug.Log ("1 gem");
			CoinAndLevelManager.totalGems += 1;
			SetSprites (coinsOrDiamondsWon, diamondSprite, 1);
			break;
		case 1:	//500 coins
			Debug.Log ("500 coins");
			CoinAndLevelManager.totalCoins += 500;
			SetSprites (coinsOrDiamondsWon, coinSprite, 500);
			break;
		case 2:	//hunger potion
			Debug.Log ("yellow (hunger) potion");
			int tempInt2 = PlayerPrefs.GetInt ("Potions2");
			tempInt2++;
			PlayerPrefs.SetInt ("Potions2", tempInt2);
			KitchenShopScript.Instance.LoadOwnedFood ();
			potionWons.GetChild (0).GetComponent <Image> ().sprite = hungerPotion;
			potionWons.gameObject.SetActive (true);
			break;
		case 3:	//200 coins
			Debug.Log ("200 coins");
			CoinAndLevelManager.totalCoins += 200;
			SetSprites (coinsOrDiamondsWon, coinSprite, 200);
			break;
		case 4:	//10 gems
			Debug.Log ("10 gems");
			CoinAndLevelManager.totalGems += 10;
			SetSprites (coinsOrDiamondsWon, diamondSprite, 10);
			break;
		}
		claimButton.SetActive (true);
		// This is called with zero amounts after the totals above have already been changed.
		LevelManagerScript.UpdateGemAndCoinDisplays (0, 0);
		// Writes the PlayerPrefs changes, including any potion counter, to storage.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Expects children 0–4 to hold Image components, which all get the same sprite, and child 5 a
	/// Text that shows the amount; the panel is then shown.
	/// </summary>
	void SetSprites(Transform _trans, Sprite _sprt, int amount){
		_trans.GetChild (0).GetComponent <Image> ().sprite = _sprt;
		_trans.GetChild (1).GetComponent <Image> ().sprite = _sprt;
		_trans.GetChild (2).GetComponent <Image> ().sprite = _sprt;
		_trans.GetChild (3).GetComponent <Image> ().sprite = _sprt;
		_trans.GetChild (4).GetComponent <Image> ().sprite = _sprt;
		_trans.GetChild (5).GetComponent <Text> ().text = amount.ToString();
		_trans.gameObject.SetActive (true);
	}

	/// <summary>
	/// Unlike Close, this also stops AudioManager's effects audio source and plays a click.
	/// </summary>
	public void Claim(){
		LevelManagerScript.Instance.Claim ();
		AudioManager.Instance.effectsAsrc.Stop ();
		AudioManager.Instance.PlayClickSound();
	}
	/// <summary>
	/// Uses the same LevelManagerScript.Claim path as Claim, but without the sound handling.
	/// </summary>
	public void Close(){
		LevelManagerScript.Instance.Claim ();
	}
}
