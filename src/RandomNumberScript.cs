/*
 * On each state entry, sets AnimNumber3 to 1, 2 or 3, because the int overload of Random.Range
 * excludes its maximum.
 */
using UnityEngine;

public class RandomNumberScript : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("AnimNumber3", Random.Range(1, 4));
    }
}
