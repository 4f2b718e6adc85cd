using UnityEngine;

/// <summary>
/// On state entry, sets AnimNumberDIA to 1–4; integer Random.Range excludes the upper bound 5.
/// </summary>
public class DialogRandomNumber : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //Randomize Selected Dialog Number
        animator.SetInteger("AnimNumberDIA", Random.Range(1, 5));
    }
}
