/*
 * Spins rotatingTransform every frame. Each time the object is enabled, it starts the movement
 * animation for the first true flag at a random point, so reused obstacles move out of step.
 */
using UnityEngine;

public class GeometryRotate : MonoBehaviour 
{
	public Transform rotatingTransform;
	public bool rotate;

	public bool moveLeftRight;
	public bool moveUpDown;

	public bool moveLeftRightInMiddle;
	public bool moveUpDownWholeScreen;

	

	void OnEnable()
	{
		rotate = true;
		// Any exception here, such as from an object without an Animator, is swallowed, leaving
		// only the spin.
		try
		{
			if(moveLeftRight)
			{
				GetComponent<Animator>().enabled = true;
				GetComponent<Animator>().Play("ObstacleMoveLeftRight",0,Random.Range(0f,1f));
			}
			else if(moveUpDown)
			{
				GetComponent<Animator>().enabled = true;
				GetComponent<Animator>().Play("ObstacleMoveUpDown",0,Random.Range(0f,1f));
			}

			else if(moveLeftRightInMiddle)
			{
				GetComponent<Animator>().enabled = true;
				GetComponent<Animator>().Play("ObstacleMoveLeftRightInMiddle",0,Random.Range(0f,1f));
			}
			else if(moveUpDownWholeScreen)
			{
				GetComponent<Animator>().enabled = true;
				GetComponent<Animator>().Play("ObstacleMoveUpDownWholeScreen",0,Random.Range(0f,1f));
			}

			else
			{
				// With no flag set, the Animator is turned off so the obstacle stays still.
				GetComponent<Animator>().enabled = false;
			}
		}
		catch
		{

		}
	}
	void Update () 
	{
		if(rotate)
		{
			rotatingTransform.Rotate(Vector3.forward,7.25f);
		}

		
	}

}
