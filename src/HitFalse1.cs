/*
 * Clears the IsHitBABABA flag that HammerCameraEffectHandler sets, when the state holding this
 * behaviour is entered.
 */
using UnityEngine;

public class HitFalse1 : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        animator.SetBool("IsHitBABABA", false);
    }
}
