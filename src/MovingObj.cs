/*
 * Moves one pooled food item: it drops straight down from a random spawn point toward just below
 * the baskets, and once AsignBasket is called it flies to that basket ten times faster and hides
 * itself on arrival.
 */
using UnityEngine;
using UnityEngine.UI;
public class MovingObj : MonoBehaviour {
	RectTransform thisR;
	Vector2 target;
	public bool collected;
	Vector2 basketPos;

	void OnEnable()	{
		thisR = GetComponent<RectTransform>();
		thisR.position = FoodSortingMain.Instance.spawnPoints[Random.Range(0, FoodSortingMain.Instance.spawnPoints.Length)].position;

		// Only y changes on the way down, and the target sits 5 units below the basket row, where
		// MovingObjDestroyer can catch it.
		target = new Vector2(thisR.position.x, FoodSortingMain.Instance.categoryButtons[0].position.y - 5f);

		GetComponent<Image>().sprite = FoodSortingMain.Instance.fruitSprites[Random.Range(0, FoodSortingMain.activeButtons)];
		GetComponent<BoxCollider2D>().enabled = true;
	}

	public void AsignBasket(int id) {
		collected = true;
		basketPos = FoodSortingMain.Instance.categoryButtons[id].position;
		// The collider is turned off so a sorted item flying to its basket is not caught by
		// MovingObjDestroyer.
		GetComponent<BoxCollider2D>().enabled = false;
	}

	// Update is called once per frame
	void Update () {
		if(!collected)
		{
		thisR.position = Vector2.MoveTowards(thisR.position, target, FoodSortingMain.movingSpeed * Time.deltaTime);
		}
		else {
			thisR.position = Vector2.MoveTowards(thisR.position, basketPos, FoodSortingMain.movingSpeed * 10f * Time.deltaTime);
			// The check uses y only, which is enough because MoveTowards brings x and y to the
			// basket together.
			if(Mathf.Approximately(thisR.position.y, basketPos.y)) {
				gameObject.SetActive(false);
			}
		}
	}
}
