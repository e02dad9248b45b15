/*
 * Runs a block in a drop-the-ball game: it takes 1 to 6 hits, shown on its child Text, and when
 * the count reaches zero it hides and awards score or a gem by its sprite. MoveBallUp raises it
 * one step, and going above y 5 ends the game. The RectTransform and Text are fetched on first
 * use, since Init, MoveBallUp or DeactivateBall may run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpMovingBalls : MonoBehaviour {
	Text livesDisplay;
	int lives;
	RectTransform thisR;
	void Start () {
		
	}

	public void Init(float xPos) {
		if(thisR==null) {
			thisR = GetComponent<RectTransform>();
			livesDisplay = transform.GetChild(0).GetComponent<Text>();
		}
			

		// The upper bound of the integer Random.Range is exclusive, so lives is between 1 and 6.
		lives = Random.Range(1,7);
		livesDisplay.text = lives.ToString();
		thisR.position = new Vector2(xPos,-3f);

		gameObject.SetActive(true);
	}

	void OnCollisionEnter2D() {
		// Every hit sets the ball's gravity scale back to 1.
		DropTheBallMain.Instance.ball.gravityScale = 1f;
		lives--;
		livesDisplay.text = lives.ToString();
		DropTheBallMain.Instance.collisionEffect.transform.position = transform.position;
		DropTheBallMain.Instance.collisionEffect.Emit(5);
		DropTheBallMain.Instance.PlayCollisonSound();

		if(lives == 0) {
			gameObject.SetActive(false);
			thisR.position = new Vector2(0,-10f);

			// A block showing the gem sprite gives a gem instead of score.
			if(GetComponent<Image>().sprite != DropTheBallMain.Instance.gemSprite) {
				DropTheBallMain.Instance.AddScrore();
			}
			else {
				DropTheBallMain.Instance.AddOneGem();
			}
		}
	}

	public void MoveBallUp() {
		if(gameObject.activeSelf)
		{
			if(thisR == null) {
				thisR = GetComponent<RectTransform>();
				livesDisplay = transform.GetChild(0).GetComponent<Text>();
			}
			thisR.position = new Vector2(thisR.position.x, thisR.position.y + 1.05f);
			// Above y 5, the shared game-over marker is moved onto this block before GameOver
			// runs.
			if(thisR.position.y > 5) {
				DropTheBallMain.s_gameOverX.SetParent(transform);
				DropTheBallMain.s_gameOverX.anchoredPosition = Vector2.zero;
				DropTheBallMain.s_gameOverX.gameObject.SetActive(true);

				transform.SetParent(DropTheBallMain.Instance.gameMenu.transform);
				DropTheBallMain.Instance.GameOver();
			}
		}
	}

	public void DeactivateBall() {
		if(thisR == null) {
			thisR = GetComponent<RectTransform>();
			livesDisplay = transform.GetChild(0).GetComponent<Text>();
		}

		gameObject.SetActive(false);
		thisR.position = new Vector2(0,-10f);
	}
}
