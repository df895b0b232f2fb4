/*
 * Animator state behaviour that deactivates the animator's object when the state is left.
 */
using UnityEngine;

public class EndClose : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
 }
