using System;
using UnityEngine;

/// <summary>
/// Tells onExit when its animator state ends (the pooled popups go back to the pool then).
/// </summary>
public class AnimatorBehaviour : StateMachineBehaviour
{
	public Action onExit;

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		onExit.Call();
	}
}
