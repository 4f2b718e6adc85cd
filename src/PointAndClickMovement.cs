/*
 * Moves the character with a NavMeshAgent on a double right-click. Each right click opens a 0.3 s
 * window, and a second click inside it raycasts from the camera through the cursor and sends the
 * agent to the hit point. The animator shows running after a move order and switches to IsNerding
 * once the agent is judged to have arrived.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class PointAndClickMovement : MonoBehaviour
{
    private static readonly int IsRunning = Animator.StringToHash("IsRunning");
    private static readonly int IsNerding = Animator.StringToHash("IsNerding");

    [SerializeField] private Camera playerCamera;

    private NavMeshAgent navMeshAgent;
    private Animator animator;

    private bool isWaitingForSecondClick;

    private void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (HasPlayerReachedDestination())
        {
            animator.SetBool(IsRunning, false);
            animator.SetBool(IsNerding, true);
        }
        if (Input.GetMouseButtonDown(1))
        {
            HandleDoubleClick();
            // The check runs before the window reopens, so a first click only opens it. The window
            // is also reopened after a second click, so a third quick click moves the agent again.
            StartCoroutine(WaitForDoubleClick());
        }
    }

    private void HandleDoubleClick()
    {
        if (isWaitingForSecondClick)
        {
            // This stops the old window, so its end cannot clear the flag while the new window is
            // open.
            StopAllCoroutines();
            GetObjectUnderAttack();
            animator.SetBool(IsNerding, false);
            animator.SetBool(IsRunning, true);
        }
    }

    private IEnumerator WaitForDoubleClick()
    {
        isWaitingForSecondClick = true;
        yield return new WaitForSeconds(0.3f);
        isWaitingForSecondClick = false;
    }

    private RaycastHit GetObjectUnderAttack ()
    {
        if (Physics.Raycast(playerCamera.ScreenPointToRay(Input.mousePosition), out var hit))
        {
            navMeshAgent.SetDestination(hit.point);
            return hit;
        }

        // On a miss the destination is left unchanged and a default hit is returned. The only
        // caller ignores the result.
        return hit;
    }

    private bool HasPlayerReachedDestination()
    {
        if (!navMeshAgent.pathPending && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
        {
            // Arrival means no path is being computed, the remaining distance is within the
            // stopping distance, and the agent either has no path or has stopped moving.
            if (!navMeshAgent.hasPath || navMeshAgent.velocity.sqrMagnitude <= 0f)
            {
                return true;
            }
        }

        return false;
    }
}
