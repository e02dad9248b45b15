/*
 * Sets the Animator bool goIdle to false on every update of this state.
 */
using UnityEngine;

public class goIdleStateChange : StateMachineBehaviour {

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetBool("goIdle", false);
	}
}
