/*
 * Clears the animator's isLaying bool each time the attached state is entered.
 */
using UnityEngine;

public class IdleDownFALSE : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("isLaying", false);
    }
}
