/*
 * Animates one bonus coin each time it is enabled. It grows to full size at 5 per second, waits a
 * random 0.1 to 0.5 seconds, then flies at a random speed to ShowerRoomScript.s_coinsEndPos.
 * Within 200 units its scale is the distance times 0.005, so 100 units gives 0.5. Below 0.05,
 * which is under 10 units, it adds one coin, refreshes the displays and deactivates itself so it
 * can be reused.
 */
using UnityEngine;

public class ShowerRoomBonusCoins : MonoBehaviour
{
	private	RectTransform thisR;
	private	bool scaledUp;
	private	float timer;
	private	float speed;
	private	float waitTime;
	private	float dist;

	void OnEnable ()
	{
		thisR = GetComponent<RectTransform> ();
		thisR.localScale = Vector2.zero;
		scaledUp = false;
		timer = 0;
		dist = 0;
		speed = Random.Range (700f, 1000f);
		waitTime = Random.Range (0.1f, 0.5f);
	}

	void Update ()
	{
		if (!scaledUp)
		{
			thisR.localScale = Vector3.MoveTowards (thisR.localScale, Vector3.one, 5f * Time.deltaTime);
			if (thisR.localScale.x == 1f) scaledUp = true;
		}
		else
		{
			timer += Time.deltaTime;
			if (timer > waitTime)
			{
				thisR.anchoredPosition = Vector2.MoveTowards (thisR.anchoredPosition, ShowerRoomScript.s_coinsEndPos.anchoredPosition, speed * Time.deltaTime);
				dist = Vector2.Distance (thisR.anchoredPosition, ShowerRoomScript.s_coinsEndPos.anchoredPosition);
				if (dist < 200f)
				{
					thisR.localScale = new Vector3 (dist * 0.005f, dist * 0.005f, 1);
					if (thisR.localScale.x < 0.05f)
					{
						CoinAndLevelManager.totalCoins ++;
						LevelManagerScript.UpdateGemAndCoinDisplays (0, 0);
						this.gameObject.SetActive(false);
					}
				}

			}
		}
	}
}
