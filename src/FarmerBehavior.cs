using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FarmerBehavior : WorkerBase
{
    [SerializeField] Animator _animator;

    //Start farmer behavior
    public override void InvokeRandomAction()
    {
        //Stop at one action type
        var actions = new Dictionary<System.Action, int>
        {
            { () => StartCoroutine(IdleCoroutine()), 100 }
        };

        // The only entry is idle with weight 100.
        PerformAction(actions);
    }

    //Dialog with player, focus on him, workers warp, and back to stay
    public override IEnumerator DialogCoroutine(Transform playerTransform)
    {
        StartCoroutine(InvokeStartDialog());
        // IsSitting is pulsed true for 0.1 s while the farmer turns to face the player.
        _animator.SetBool(IsSitting, true);
        _worker.transform.LookAt(playerTransform.position);
        yield return new WaitForSeconds(0.1f);
        _animator.SetBool(IsSitting, false);
    }

}
