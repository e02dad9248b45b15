/*
 * A collision from the object named Ball resets it and generates new balls.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomCollider : MonoBehaviour
{
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.collider.name == "Ball")
		{
			DropTheBallMain.Instance.ResetBallPosition();

			DropTheBallMain.Instance.GenerateBalls();
		}
	}
}
