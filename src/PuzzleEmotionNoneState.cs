/*
 * On entering its animator state, hides the animation of the PuzzleBlockWrapper on the animator's
 * parent object, if one is present.
 */
using UnityEngine;

public class PuzzleEmotionNoneState : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Garvibex.Core.PuzzleBlockWrapper node = animator.gameObject.transform.parent.GetComponent<Garvibex.Core.PuzzleBlockWrapper>();
		if(node)
		{
			node.HideAnim();
		}
	}
}
