/*
 * Sets the animator's isSleeping bool on each entry into the attached state.
 */
using UnityEngine;

public class IdleSleepTRUE : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("isSleeping", true);
    }
}
