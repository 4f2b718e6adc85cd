/*
 * Clears the Animator's isWorking flag when the state holding this behaviour is entered.
 */
using UnityEngine;

public class IsWorkingFalse : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        animator.SetBool("isWorking", false);
    }
}
