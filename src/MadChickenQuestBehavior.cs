/*
 * Walks a NavMeshAgent around its waypoints in an endless loop and sets the IsRunning animator
 * flag from whether the agent has arrived. Each step sets a destination, starts a coroutine that
 * waits for arrival, moves the index on, and calls back into the same method, so the loop keeps
 * itself going.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MadChickenQuestBehavior : MonoBehaviour
{
    [SerializeField] private List<Transform> waypoints = new List<Transform>();
    /// <summary>
    /// The parameter name is hashed once so the per-frame SetBool avoids a string lookup.
    /// </summary>
    public static readonly int IsRunning = Animator.StringToHash("IsRunning");

    private NavMeshAgent agent;
    private int currentWaypointIndex;
    private Animator animator;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        SetDestinationToNextWaypoint();
    }

    private void Update()
    {
        animator.SetBool(IsRunning, !HasWorkerReachedDestination());
    }


    private void SetDestinationToNextWaypoint()
    {
        // With no waypoints, no destination is set and no coroutine starts, so the modulo below
        // never divides by zero.
        if (waypoints.Count == 0)
            return;

        agent.SetDestination(waypoints[currentWaypointIndex].position);

        StartCoroutine(MoveToDestinationCoroutine());
    }

    private IEnumerator MoveToDestinationCoroutine()
    {
        yield return new WaitUntil(HasWorkerReachedDestination);
        // Move to the next waypoint
        currentWaypointIndex = (currentWaypointIndex + 1) % waypoints.Count;
        SetDestinationToNextWaypoint();
    }

    public bool HasWorkerReachedDestination()
    {
        // remainingDistance is not reliable while the path is still being computed, so pathPending
        // is checked first.
        if (!agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
        {
            // Being within stopping distance is not enough. The agent must also have no path or
            // have come to a stop.
            if (!agent.hasPath || agent.velocity.sqrMagnitude <= 0f)
                return true;
        }

        return false;
    }
}
