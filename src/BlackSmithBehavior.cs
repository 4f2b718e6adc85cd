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
        Dictionary <Action,int> bs = new Dictionary <Action,int> ();

        bs.Add(() => StartCoroutine(base.IdleCoroutine()), 10);
        bs.Add(() => StartCoroutine(base.MoveToWorkplace()), 60);
        bs.Add(() => StartCoroutine(base.MoveToRandomPoint()), 30);

        PerformAction(bs);

    }
}
