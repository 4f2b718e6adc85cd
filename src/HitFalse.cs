/*
 * Clears the Animator's IsHit flag when the state holding this behaviour is entered.
 */
using UnityEngine;

public class HitFalse : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
            animator.SetBool("IsHit", false);
    }
}
