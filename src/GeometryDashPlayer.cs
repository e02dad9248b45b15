/*
 * Moves the runner cube. It slides toward a distant point every physics step, jumps on a tap and
 * spins while in the air. It reports landings, diamonds and death to GeometryDashMain, and death
 * ends with GameOver after a 2 s delay.
 */
using UnityEngine;

public class GeometryDashPlayer : MonoBehaviour 
{
	Rigidbody2D thisRb;
	bool canJump;

	Vector2 targetX;

	public ParticleSystem diamondCollectEff;

	GameObject deathParticles;
	GameObject moveParticles;

	void Start () 
	{
		thisRb = GetComponent<Rigidbody2D>();
		canJump = true;

		// A distant target, so MoveTowards in FixedUpdate advances a steady 0.2 units each physics
		// step.
		targetX = new Vector2(15000f,0f);

		moveParticles = transform.GetChild(0).gameObject;
		deathParticles = transform.GetChild(1).gameObject;

		moveParticles.SetActive(true);
		deathParticles.SetActive(false);
	}
	
	void Update () 
	{
		// A jump needs a landing first; canJump is restored only by touching ground or a pillar. A tap
		// on the open exit menu is no jump.
		if(GeometryDashMain.gameOn && Input.GetMouseButtonDown(0) && canJump && !GeometryDashMain.Instance.exitMenu.activeSelf)
		{
			GeometryDashMain.Instance.PlayJumpSound();
			canJump = false;
			thisRb.AddForce(Vector2.up * 15f, ForceMode2D.Impulse);
			// Ground recycling is checked only when the cube jumps.
			GeometryDashMain.Instance.CheckForRepositionGround();
		}
	}

	void FixedUpdate()
	{
		if(GeometryDashMain.gameOn)
		{
			if(canJump == false)
			{
				// Spins 7.25 degrees per physics step while in the air.
				transform.Rotate(Vector3.forward,7.25f);
			}
			transform.position = Vector2.MoveTowards(transform.position,targetX,0.2f);
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if(GeometryDashMain.gameOn)
		{
			if(coll.collider.name.StartsWith("Ground") || coll.collider.name == "Pilar")
			{
				canJump = true;
				GeometryDashMain.Instance.PlayLandingSound();
			}
			else if(coll.collider.name == "Death")
			{
				GeometryDashMain.Instance.PlayDeathSound();
				moveParticles.SetActive(false);
				deathParticles.SetActive(true);
				GeometryDashMain.gameOn = false;
				// With the collider off, the cube drops out of the level after a small upward
				// push. Both GameOver and the hide run 2 s later.
				GetComponent<BoxCollider2D>().enabled = false;
				thisRb.AddForce(Vector2.up * 10f, ForceMode2D.Impulse);
				Invoke("GameOver",2f);
				Invoke("DeactivateGameObect",2f);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		if(GeometryDashMain.gameOn)
		{
			
			if(coll.name == "Diamond")
			{
				GeometryDashMain.Instance.UpdateGemDisplay();
				GeometryDashMain.Instance.PlayDiamondCollectSound();

				// Hidden so it can't be collected twice. GenerateNextObstacle decides whether it
				// shows again on a later placement.
				coll.gameObject.SetActive(false);
				diamondCollectEff.Emit(30);
			}
		}
	}

	void GameOver()
	{
		GeometryDashMain.Instance.GameOver();
	}
	void DeactivateGameObect()
	{
		gameObject.SetActive(false);
	}
}
