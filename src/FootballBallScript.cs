/*
 * Drives a 2D football: the kickoff pushes the ball left or right at random, FixedUpdate caps its
 * speed, and goal triggers update the scores in FootballScript, reset the players and schedule the
 * next kickoff. The static thisBody lets other scripts reach the ball's body.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FootballBallScript : MonoBehaviour {
	public static Rigidbody2D thisBody;

	Vector3 startPos;
	bool resetPos;

	float MaxSpeed;
    float curSpeed;
    float reduction;

	// Use this for initialization
	void Start () {
		thisBody = GetComponent<Rigidbody2D>();
		MaxSpeed = 25f;
	}

	public void StartMovingBall() {
		if(FootballScript.gameOn) {
			if(Random.Range(0,2)==0) {
			thisBody.AddForce(Vector2.right*50f);
			}
			else {
				thisBody.AddForce(Vector2.left*50f);
			}

			// The first kickoff records the starting spot; after a trigger sets resetPos, later
			// kickoffs move the ball back to that spot.
			if(resetPos) {
				transform.position = startPos;
			}
			else {
				startPos = transform.position;
			}
		}
	}

	void FixedUpdate() {
        curSpeed = thisBody.velocity.magnitude;
        if( curSpeed > MaxSpeed ) {
            // Scaling keeps the direction: a speed of 50 gives a reduction of 0.5, which brings it
            // down to 25.
            reduction = MaxSpeed / curSpeed;
            thisBody.velocity *= reduction;
        }
    }

	void OnTriggerEnter2D(Collider2D coll) {
		if(coll.name == "RightGoal") {
			FootballScript.p1Score++;
			FootballScript.Instance.RefresPlayerScore();
			thisBody.velocity = Vector2.zero;
			if(FootballScript.useAI) {
				FootballScript.Instance.PlayGoalBadSound();
			}
			else {
			FootballScript.Instance.PlayGoalGoodSound();
			}
		}
		else if(coll.name == "LeftGoal") {
			FootballScript.p2Score++;
			FootballScript.Instance.RefresPlayerScore();
			thisBody.velocity = Vector2.zero;
			FootballScript.Instance.PlayGoalGoodSound();
		}

		// These lines run for every trigger entered, not only the two goals, so each one leads to
		// a player reset and a kickoff one second later.
		resetPos = true;
		FootballScript.Instance.ResetPlayerPos();
		Invoke("StartMovingBall", 1f);
	}

    void OnCollisionEnter2D (Collision2D c) {
		FootballScript.Instance.PlayCollisionkSound();
        try {
            // Adds an impulse of size 1 pointing away from the contact point; the catch covers a
            // collision that reports no contacts.
            Vector2 pointOfHit = c.contacts[0].point - (Vector2)transform.position;
            pointOfHit = -pointOfHit.normalized;
            thisBody.AddForce(pointOfHit, ForceMode2D.Impulse);
		}
		catch {}
    }
}
