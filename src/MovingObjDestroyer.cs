/*
 * Hides a falling item tagged Ball, moves the sort queue past it and costs a life.
 */
using UnityEngine;

public class MovingObjDestroyer : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D coll) {
		if(coll.tag == "Ball") {
			coll.gameObject.SetActive(false);
			FoodSortingMain.collectCtrl++;
			FoodSortingMain.Instance.RemoveOneLife();
		}
	}
}
