/*
 * Mouse-driven hammer whose hits come through a collider on this object or one of its children.
 * Start attaches a TriggerForwarder to that collider, and the forwarder passes every trigger entry
 * back to OnChildTriggerEnter. A left click while Idle opens a 0.2 second Release window with the
 * IsHit flag set. Only contacts during that window reach an ITriggerHandler, and
 * PerformCameraSwingEffect fires before the handler is told about the hit. The hammer follows the
 * cursor at a fixed distance in front of the camera.
 */
using System;
using System.Collections;
using UnityEngine;

public class HammerHandler : MonoBehaviour
{
    [SerializeField] private HammerStates currentState;

    private Camera mainCamera;
    private Animator animator;

    public static event Action PerformCameraSwingEffect;
    public static event Action<float> ApplyProgressOnNail;

    private void Start()
    {
        mainCamera = Camera.main;
        animator = GetComponent<Animator>();
        currentState = HammerStates.Idle;

        // GetComponentInChildren also checks this object, so the found collider may be the
        // hammer's own.
        Collider childCollider = GetComponentInChildren<Collider>();
        
        if (childCollider != null)
        {
            // If no collider is found, nothing forwards trigger entries and the hammer never
            // registers a hit.
            childCollider.gameObject.AddComponent<TriggerForwarder>().Init(this);
        }
    }

    private void Update()
    {
        HandleInput();
        MoveHammerByMouse();
    }

    private void HandleInput()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0) && currentState == HammerStates.Idle)
        {
            StartCoroutine(ReleaseHammer());
        }
    }

    private IEnumerator ReleaseHammer()
    {
        DG.Tweening.DOTween.Kill(transform, complete: false);
        currentState = HammerStates.Release;
        animator.SetBool("IsHit", true);
        // The hammer counts as striking only for these 0.2 seconds. A click during this time is
        // ignored because the state is not Idle.
        yield return new WaitForSeconds(0.2f);
        animator.SetBool("IsHit", false);
        currentState = HammerStates.Idle;
    }

    public void OnChildTriggerEnter(Collider other)
    {
        if (currentState == HammerStates.Release)
        {
            PerformCollidingAction(other);
        }
    }

    private void PerformCollidingAction(Collider nail)
    {
        if (nail.TryGetComponent(out ITriggerHandler currentInteractingObject))
        {
            PerformCameraSwingEffect?.Invoke();
            currentInteractingObject.OnTriggerActivated(nail);
        }
    }

    private void MoveHammerByMouse()
    {
        // The z value 3.5 places the target point 3.5 units in front of the camera along its view.
        Vector3 targetPosition = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 3.5f));
        // The hammer approaches the target at no more than 10 units per second rather than jumping
        // to it.
        Vector3 newPosition = Vector3.MoveTowards(transform.position, targetPosition, 10f * Time.deltaTime);

        transform.position = newPosition;
    }

    public enum HammerStates
    {
        Idle,
        Release

    }

}

/// <summary>
/// Sends trigger entries from the collider's object to the HammerHandler passed to Init. Before
/// Init runs, parent is null and ?. drops the call.
/// </summary>
internal class TriggerForwarder : MonoBehaviour
{
    private HammerHandler parent;
    public void Init(HammerHandler parentScript)
    {
        parent = parentScript;
    }

    private void OnTriggerEnter(Collider other)
    {
        parent?.OnChildTriggerEnter(other);
    }
}
