/*
 * Drives a NavMesh worker through an endless loop of weighted random actions: idling, walking to a
 * matching workplace, or wandering to a random NavMesh point. Each action ends by choosing the
 * next one, so some coroutine is normally running. A plot-arc change restarts the loop, or sends
 * the worker to the place mapped to that arc. MoveToPlayer interrupts everything: the worker walks
 * up to the player, raises StartDialog, and resumes the loop once DialogDisplayer reports the
 * dialog finished. The current arc is static, so all workers share it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using pelviria;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

/// <summary>
/// Its values are cast by number to and from WorkingPlace.WorkerType when matching workplaces, so
/// the order of the two enums must agree; Gatekeeper has no counterpart there.
/// </summary>
public class WorkerBase : WorkersHandler
{
    [SerializeField] private WorkerType workerType;
    public static event Action StartDialog;
    private DialogNodeGraph dialog;
    public NavMeshAgent _worker;
    private Animator _animator;
    private WorkingPlace[] _workingPlaces;
    public Transform _finalDestination;
    public static event Action<EventManager.PlotArcTypes> SetPlotAch;
    /// <summary>
    /// Static and shared by every worker; GetDialog uses it to choose the dialog asset.
    /// </summary>
    public static EventManager.PlotArcTypes currentPlotArch;
    public enum WorkerType
    {
        Builder,
        Merchant,
        Miner,
        Slacker,
        Potter,
        Gatekeeper
    }

    [Space(30)] [SerializeField] private NewEventDic newEventDic;
    private Dictionary<EventManager.PlotArcTypes, Transform> afterEventPlace;
    public bool dialogEventHappened = false;
    private bool isTalking;

    // Animation parameter hashes for performance
    public static readonly int IsWalking = Animator.StringToHash(nameof(IsWalking));
    public static readonly int IsRunning = Animator.StringToHash(nameof(IsRunning));
    public static readonly int IsWorking = Animator.StringToHash("isWorking");
    public static readonly int IsSitting = Animator.StringToHash("IsSitting");
    public static readonly int IsSitting1 = Animator.StringToHash("IsSitting1");
    private void Awake()
    {
        // Both subscriptions are to static events, so OnDestroy must remove them or destroyed
        // workers would keep receiving calls.
        EventManager.ChangePlotArcForAll += OnSetPlotArch;
        
        _worker = GetComponent<NavMeshAgent>();
        _animator = GetComponent<Animator>();
        _workingPlaces = GetMatchingWorkplaces(this);
        // Dictionary.Add throws if two items in newEventDic use the same arc.
        afterEventPlace = newEventDic.ToDictionary();
        DialogDisplayer.OnDialogFinished += SetDialogEventHappened;
    }

    private void OnDestroy()
    {
        EventManager.ChangePlotArcForAll -= OnSetPlotArch;
        DialogDisplayer.OnDialogFinished -= SetDialogEventHappened;
    }

    private void SetDialogEventHappened()
    {
        dialogEventHappened = true;
    }

    private void Update()
    {
        _animator.SetBool(IsWalking, !HasWorkerReachedDestination());
    }

    public void OnSetPlotArch(EventManager.PlotArcTypes plotArcType)
    {
        currentPlotArch = plotArcType;
        // The routine restarts on each arc; a worker who is talking resumes it when the dialog ends.
        if (!isTalking)
        {
            StopAllCoroutines();
            InvokeRandomAction();
        }
        // Runs after the restart, so a mapped arc stops the newly started routine again, even for
        // a talking worker.
        CheckForCurrentPlotArch();
    }

    public void CheckForCurrentPlotArch()
    {
        foreach (KeyValuePair<EventManager.PlotArcTypes,Transform> plot in afterEventPlace)
        {
            if (plot.Key == currentPlotArch)
            {
                StopAllCoroutines();
                isTalking = false;
                StartCoroutine(MoveToPlotArchPlace(plot.Value));
                return;
            }
        }
    }
    // Method to perform a random action
    public virtual void InvokeRandomAction()
    {
        // A weight is a share of the total, so these give 10%, 30% and 60% whichever order the
        // dictionary yields.
        var actions = new Dictionary<Action, int>
        {
            { () => StartCoroutine(IdleCoroutine()), 10 },
            { () => StartCoroutine(MoveToWorkplace()), 30 },
            { () => StartCoroutine(MoveToRandomPoint()), 60 },
        };
        PerformAction(actions);
    }

    // Coroutine for idle behavior
    public IEnumerator IdleCoroutine()
    {
        return PerformActionWithTiming(10f);
    }

    // Coroutine to move worker to a workplace
    public IEnumerator MoveToWorkplace()
    {
        if (_workingPlaces.Length == 0)
        {
            yield break;
        }

        _finalDestination = _workingPlaces[Random.Range(0, _workingPlaces.Length)].transform;
        // The work routine starts only after the worker arrives.
        yield return MoveToDestination(_finalDestination.position, WorkCoroutine());
    }

    public void MoveToPlayer(Transform playerTransform)
    {
        StopAllCoroutines();
        isTalking = true;
        StartCoroutine(DialogCoroutine(playerTransform));
        // A larger stopping distance halts the worker short of the player; InvokeStartDialog sets
        // it back to 1.
        _worker.stoppingDistance = 2.8f;
    }

    // Virtual coroutine to move worker to random point
    public virtual IEnumerator MoveToRandomPoint()
    {
        Vector3 randomPos = GetRandomNavMeshPoint(50, _worker.transform);
        yield return MoveToDestination(randomPos, WaitAndInvokeAction());
    }

    protected virtual IEnumerator MoveToPlotArchPlace(Transform placeTransform)
    {
        _worker.SetDestination(placeTransform.position);
        // Places the worker directly at the target as well as giving it a path there.
        _worker.transform.position = placeTransform.position;
        yield return new WaitUntil(HasWorkerReachedDestination);
    }

    // Virtual method to get a random point on the NavMesh
    public virtual Vector3 GetRandomNavMeshPoint(int radius, Transform transform)
    {
        // Samples near a random point inside a sphere of the given radius; an area mask of -1
        // allows every NavMesh area, and the current position is the fallback.
        if (NavMesh.SamplePosition(Random.insideUnitSphere * radius + transform.position, out NavMeshHit hit,
                radius, -1))
        {
            return hit.position;
        }

        return transform.position;
    }

    // Virtual coroutine to handle the work process
    protected virtual IEnumerator WorkCoroutine()
    {
        yield return new WaitUntil(HasWorkerReachedDestination);
        // A destination without a WorkingPlace component gives a duration of 0;
        // PerformActionWithTiming then picks the next action.
        yield return PerformActionWithTiming(_finalDestination.GetComponent<WorkingPlace>()?.GetWorkDuration() ?? 0f,
            IsWorking);
        WaitAndInvokeAction();
    }

    // Virtual coroutine to handle dialog interaction with player
    public virtual IEnumerator DialogCoroutine(Transform playerTransform)
    {
        dialogEventHappened = false;
        yield return new WaitForSeconds(1f);

        // Waits one second before walking to where the player stood at that moment.
        _worker.SetDestination(playerTransform.position);
        yield return new WaitUntil(HasWorkerReachedDestination);

        _worker.transform.LookAt(playerTransform.position);

        StopCoroutine(MoveToRandomPoint());
        // Held for only 0.1 seconds, which pulses the parameter.
        _animator.SetBool(IsSitting, true);
        StartCoroutine(InvokeStartDialog());
        yield return new WaitForSeconds(0.1f);
        _animator.SetBool(IsSitting, false);
    }

    private void GetDialogBool()
    {
        Debug.LogError("MMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMMM");
        dialogEventHappened = true;
    }

    protected IEnumerator WaitAndInvokeAction()
    {
        // The int overload excludes the maximum, so the wait is 1, 2 or 3 seconds.
        yield return new WaitForSeconds(Random.Range(1, 4));
        InvokeRandomAction();
    }

    private IEnumerator PerformActionWithTiming(float duration, int? animationHash = null)
    {
        if (animationHash != null)
        {
            _animator.SetBool((int)animationHash, true);
        }

        yield return new WaitForSeconds(duration);

        if (animationHash != null)
        {
            _animator.SetBool((int)animationHash, false);
        }

        // Ending with a new action keeps the loop going after idling or working.
        InvokeRandomAction();
    }

    public virtual IEnumerator MoveToDestination(Vector3 destination, IEnumerator callback)
    {
        _worker.SetDestination(destination);
        yield return new WaitUntil(HasWorkerReachedDestination);
        if (callback == null)
        {
            InvokeRandomAction();
            yield break;
        }

        // Starts the callback as a separate coroutine rather than yielding on it.
        StartCoroutine(callback);
    }

    public void PerformAction(Dictionary<Action, int> actions)
    {
        // Rolls an int in [0, sum) and subtracts weights until it goes negative; with 10, 30, 60 a
        // roll of 35 gives 25 and then -5, selecting the second action.
        int totalWeight = Random.Range(0, actions.Values.Sum());

        foreach (var action in actions)
        {
            totalWeight -= action.Value;
            if (totalWeight < 0)
            {
                action.Key.Invoke();
                break;
            }
        }
    }

    public bool HasWorkerReachedDestination()
    {
        // remainingDistance is unreliable while a path is still being computed, so pending paths
        // count as not arrived.
        if (!_worker.pathPending && _worker.remainingDistance <= _worker.stoppingDistance)
        {
            if (!_worker.hasPath)
            {
                return true;
            }

            // A squared speed of 0.1 is about 0.32 units per second.
            return _worker.velocity.sqrMagnitude <= 0.1f;
        }

        return false;
    }

    public DialogNodeGraph GetDialog()
    {
        // Loads "{name}Dialogs/{name}{arc}Dialog" from Resources, using the GameObject name and
        // the shared current arc.
        return dialog = Resources.Load<DialogNodeGraph>($"{_worker.gameObject.name}Dialogs/{_worker.gameObject.name}{currentPlotArch}Dialog");
    }

    protected virtual IEnumerator InvokeStartDialog()
    {
        dialogEventHappened = false;
        StartDialog?.Invoke();
        Debug.Log($"{dialogEventHappened}dfjdddjdj");


        // The flag is set by SetDialogEventHappened when DialogDisplayer.OnDialogFinished fires.
        yield return new WaitUntil(() => dialogEventHappened);
        isTalking = false;
        _worker.stoppingDistance = 1f;
        Debug.Log($"{dialogEventHappened}mfmfmfmfmfmf");
        dialogEventHappened = false;
        _animator.SetBool(IsSitting1, false);
        InvokeRandomAction();
    }

    protected virtual void InvokeSetPlotAch(EventManager.PlotArcTypes plotArcType)
    {
        SetPlotAch?.Invoke(plotArcType);
    }

    public WorkerType GetWorkerType()
    {
        return workerType;
    }

    public Animator GetAnimator()
    {
        return _animator;
    }

    public Transform GetFinalDestination()
    {
        return _finalDestination;
    }

    public bool GetDialogEvent()
    {
        return dialogEventHappened;
    }
}
