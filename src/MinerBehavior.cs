/*
 * A miner built on WorkerBase. InvokeRandomAction hands PerformAction three coroutine starters,
 * for idling, going to the workplace and going to a random point, weighted 30, 30 and 40.
 * WorkCoroutine waits until the miner reaches _finalDestination and plays the working animation
 * for that place's work duration. It then asks the destination's PrefabGenerator to add a block
 * and picks the next random action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MinerBehavior : WorkerBase
{
    private Animator _animator;

    void Start()
    {
        _animator = GetAnimator();
    }

    public override void InvokeRandomAction()
     {          
         Dictionary<Action, int> actions = new Dictionary<Action, int>();
         
         actions.Add(() => StartCoroutine(IdleCoroutine()), 30);
         actions.Add(() => StartCoroutine(MoveToWorkplace()), 30);
         actions.Add(() => StartCoroutine(MoveToRandomPoint()), 40);

         PerformAction(actions);
     }

    protected override IEnumerator WorkCoroutine()
    {
        // Without a destination there is nothing to wait for, so the coroutine ends with only a
        // warning and no next action is chosen.
        if (_finalDestination == null)
        {
            Debug.LogWarning("Final destination is null. Cannot start WorkCoroutine.");
            yield break;
        }

        yield return new WaitUntil(HasWorkerReachedDestination);

        _animator.SetBool(WorkerBase.IsWorking, true);

        // The work time is read from the destination's WorkingPlace, with 0 seconds as the
        // fallback value.
        float workDuration = _finalDestination.GetComponent<WorkingPlace>()?.GetWorkDuration() ?? 0f;
        yield return new WaitForSeconds(workDuration);

        _animator.SetBool(WorkerBase.IsWorking, false);

        if (_finalDestination.TryGetComponent<PrefabGenerator>(out var prefabGenerator))
        {
            prefabGenerator.AddBlockToColumn();
        }
        else
        {
            Debug.LogWarning($"PrefabGenerator not found on final destination.");
        }

        // Picking a new action here keeps the miner cycling through actions without any outside
        // trigger.
        InvokeRandomAction();
    }
}
