/*
 * A worker that, when asked for a random action, pairs three WorkerBase coroutine actions with the
 * integers 10, 60 and 30 and hands them to the inherited PerformAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BlackSmithBehavior : WorkerBase 
{ 
    Animator _animator;

    void Start()
    {
        _animator = base.GetAnimator();
    }

    public override void InvokeRandomAction()
    {
        Dictionary <Action,int> actions = new Dictionary <Action,int> ();

        actions.Add(() => StartCoroutine(base.IdleCoroutine()), 10);
        actions.Add(() => StartCoroutine(base.MoveToWorkplace()), 60);
        actions.Add(() => StartCoroutine(base.MoveToRandomPoint()), 30);

        PerformAction(actions);

    }
}
