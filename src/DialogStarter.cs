/*
 * Starts a worker's dialog graph for the player. Sitting down finds the nearest collider on
 * layerMask within 15 units, stores its worker's dialog and sends the worker toward the player.
 * The worker's StartDialog event sets a flag that Update polls; the dialog starts once the
 * player's Animator reports sitting, or at once in advanced mode. NailsHandler's work event calls
 * StartDialog directly.
 */
using pelviria;
using UnityEngine;

public class DialogStarter : PlayerRoot
{
    //Start application dialog
    [SerializeField] DialogBehaviour dialogBehaviour;
    [SerializeField] LayerMask layerMask;
    //Get player
    [SerializeField] InputHandler player;
    //is advanced interaction with worker enabled
    [SerializeField] bool isAdvancedInteraction;
    private bool canStartDialog;
    //current worker`s dialog
    [SerializeField] DialogNodeGraph dialogGraph;

    private void OnEnable()
    {
        EventManager.SitEvent += TryFindDialogTarget;
        WorkerBase.StartDialog += EnableDialogStart;

        NailsHandler.StartWorkDialogEvent += StartDialog;
    }

    private void OnDisable()
    {
        EventManager.SitEvent -= TryFindDialogTarget;
        WorkerBase.StartDialog -= EnableDialogStart;

        NailsHandler.StartWorkDialogEvent -= StartDialog;
    }

    private void Update()
    {
        // Polled every frame because the sitting bool may turn true after the worker's event; the
        // flag clears only when a dialog actually starts.
        if(canStartDialog)
        {
            StartDialog();
        }
    }

    //Find closest worker after interaction (sit)
    private void TryFindDialogTarget(bool isSitting)
    {
        if(!isSitting)
        {
            return;
        }

        WorkerBase worker = FindClosestWorker();

        if (worker != null)
        {
            dialogGraph = worker.GetDialog();
            worker.MoveToPlayer(transform);
        }
    }

    private void StartDialog()
    {
        if (isAdvancedInteraction)
        {
            StartDialogAfterAdvancedInteraction();
        }
        else if (player.GetComponent<Animator>().GetBool("IsSitting1"))
        {
            dialogBehaviour.StartDialog(dialogGraph);
            canStartDialog = false;
        }
    }

    private void StartDialogAfterAdvancedInteraction()
    {
        Debug.Log($"<color=blue>ABABBABABABAB</color> {gameObject.name} <color=red>||</color> {dialogGraph}");
        // Advanced mode looks up the dialog runner in the scene on every start instead of using
        // the serialized reference.
        dialogBehaviour = FindAnyObjectByType<DialogBehaviour>();
        dialogBehaviour.StartDialog(dialogGraph);
        canStartDialog = false;
        Debug.Log("<color=magenta>ABABBABABABAB</color> ");
    }

    private void EnableDialogStart()
    {
        canStartDialog = true;
    }

    private WorkerBase FindClosestWorker()
    {
        // Searches a radius of 15 around this object; with no hits, the method returns null and
        // the stored graph is left unchanged.
        Collider[] overlappedObjects = Physics.OverlapSphere(transform.position, 15, layerMask);

        if (overlappedObjects.Length == 0)
        {
            return null;
        }

        Collider closestObject = overlappedObjects[0];
        float closestDistance = Vector3.Distance(transform.position, closestObject.transform.position);

        // A linear scan for the smallest distance, where ties keep the earlier collider. If the
        // closest collider has no WorkerBase, the result is null.
        for (int i = 1; i < overlappedObjects.Length; i++)
        {
            float distance = Vector3.Distance(transform.position, overlappedObjects[i].transform.position);
            if (distance < closestDistance)
            {
                closestObject = overlappedObjects[i];
                closestDistance = distance;
            }
        }

        return closestObject.GetComponent<WorkerBase>();
    }
}
