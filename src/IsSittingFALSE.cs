/*
 * Clears the animator's IsSitting1 bool on each entry into the attached state.
 */
using UnityEngine;

public class IsSittingFALSE : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("IsSitting1", false);
    }
}
