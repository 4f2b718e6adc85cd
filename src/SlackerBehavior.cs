/*
 * A worker whose random action moves it to a random point with weight 60, or makes it idle with
 * weight 40.
 */
using System.Collections.Generic;
using UnityEngine;


public class SlackerBehavior : WorkerBase
{
    public override void InvokeRandomAction()
    {
        Dictionary<System.Action, int> actions = new()
        {
            { () => StartCoroutine(MoveToRandomPoint()),60},
            { () => StartCoroutine(IdleCoroutine()),40}
        };
        PerformAction(actions);
    }
}
