/*
 * Moves one player in the football minigame. A human player is dragged inside its own half of the
 * field. When AI is on, the object named Player2 is driven in FixedUpdate instead and chases the
 * ball. StartGame must run before dragging or AI movement, because it fetches the Rigidbody2D,
 * picks the half from the current x and records startPos. The class reads the shared canvas, ball
 * and flags from FootballScript's static fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FootballPlayerScript : MonoBehaviour, IDragHandler
{
	/// <summary>
	/// Allowed x range, with the minimum in x and the maximum in y. A body starting at x 3 gets 2
	/// to 10, and one at x 0 or below gets -10 to -2.
	/// </summary>
	Vector2 xPosClamp;
	bool isThisAI = false;
	Vector3 startPos;

	Rigidbody2D thisBody;
	Vector2 mousePos;

	Vector3 tmpBallPos;

	/// <summary>
	/// Stays true for 0.5 s after this AI touches the ball, and during that time it retreats toward
	/// startPos instead of chasing.
	/// </summary>
	bool hitBall = false;

	float aiSpeed;
	
	float xOffset = 0;
	float yOffset = 0;
	public void StartGame()
	{
		thisBody = GetComponent<Rigidbody2D>();

		if(transform.position.x > 0f)
		{
			xPosClamp = new Vector2(2f,10f);
		}
		else
		{
			xPosClamp = new Vector2(-10f,-2f);
		}

		if(FootballScript.useAI)
		{
			if(gameObject.name == "Player2")
			{
				isThisAI = true;
			}
			else
			{
				isThisAI = false;
			}
		}
		else
		{
			isThisAI = false;
		}

		startPos = transform.position;

		aiSpeed = Random.Range(0.2f, 0.5f);
	}

	public void ResetPos()
	{
		transform.position = startPos;
	}

	public void OnDrag(PointerEventData ptData)
	{
		if(isThisAI == false && FootballScript.gameOn)
		{
			Vector2 pointerPosition;
			// Turns the screen point into a point on the canvas plane and then into world space,
			// so the body follows the pointer; MovePosition keeps the move inside the physics
			// step.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(FootballScript.s_canvas.transform as RectTransform,ptData.position, Camera.main, out pointerPosition );
			
			pointerPosition = FootballScript.s_canvas.transform.TransformPoint(pointerPosition);

			thisBody.MovePosition(new Vector2(Mathf.Clamp(pointerPosition.x,xPosClamp.x,xPosClamp.y),Mathf.Clamp(pointerPosition.y,-3.85f,3.85f)));
		}
		
	}


	void FixedUpdate()
	{
		if(isThisAI == true && FootballScript.gameOn)
		{
			if(hitBall == true)
			{
				transform.position = Vector3.MoveTowards(transform.position,startPos,aiSpeed * Time.deltaTime);
			}
			else
			{
				if(FootballScript.s_ball.position.x < -1.5f)
				{
					// Chases the ball plus a random offset only while the ball is left of x -1.5,
					// then clamps the result to this half and to y within ±3.75.
					transform.position = Vector3.MoveTowards(transform.position,new Vector3(FootballScript.s_ball.position.x + xOffset,FootballScript.s_ball.position.y + yOffset,FootballScript.s_ball.position.z),aiSpeed * Time.deltaTime);
					thisBody.MovePosition(new Vector3(Mathf.Clamp(transform.position.x,xPosClamp.x,xPosClamp.y),Mathf.Clamp(transform.position.y,-3.75f,3.75f)));
				}
			}

		}
	}

	void SetHitBallToFalse()
	{
		hitBall = false;
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if(FootballScript.useAI == true)
		{
			if(coll.collider.name == "Ball" && isThisAI == true)
			{
				hitBall = true;
				// The first hit raises the slow starting speed of 0.2–0.5 to 10–15 for the rest of
				// the match, and only StartGame lowers it again.
				aiSpeed = Random.Range(10.0f, 15.0f);
				xOffset = Random.Range(-3f,3f);
				yOffset = Random.Range(-3f,3f);
				// Restarts the 0.5 s retreat window when the ball is hit again.
				CancelInvoke("SetHitBallToFalse");
				Invoke("SetHitBallToFalse",0.5f);
			}
		}
	}


}
