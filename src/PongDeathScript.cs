/*
 * Acts as the pong miss zone. A ball touching it is hidden and costs one life and one active ball,
 * then the game ends at zero lives or PongMiniGameScript spawns a replacement.
 */
using UnityEngine;

public class PongDeathScript : MonoBehaviour
{
	PongMiniGameScript pongScript;

	void Start()
	{
		pongScript = FindObjectOfType<PongMiniGameScript>();
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.gameObject.tag == "Ball")
		{
			coll.gameObject.SetActive(false);

			PongMiniGameScript.numberOfLifes--;
			PongMiniGameScript.numberOfActiveBalls--;

			pongScript.lifes.text = PongMiniGameScript.numberOfLifes.ToString();

			pongScript.PlayLifeLostSound();

			if(PongMiniGameScript.numberOfLifes == 0)
			{
				pongScript.GameOver();
			}
			else
			{
				pongScript.SpawnBall();
			}
		}
	}

}
