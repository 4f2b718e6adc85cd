using UnityEngine;

/// <summary>
/// Resets isFalling whenever the state holding this behaviour is entered.
/// </summary>
public class FallFALSE : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //Stop falling animation once the player lands.
        animator.SetBool("isFalling", false);
    }
}
