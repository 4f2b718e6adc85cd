/*
 * Moves a hammer under the mouse across a flat plane and swings it on a left click. Update checks
 * input and then moves the hammer every frame. A click while Idle starts a coroutine that sets
 * Release and the animator's IsHit flag, then returns to Idle 0.2 seconds later. Only during that
 * Release window does a trigger contact reach an ITriggerHandler on the touched collider, and it
 * then raises the static PerformCameraEffect event, which HammerCameraEffectHandler listens to.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class ForgeHammerHandler : MonoBehaviour
{
    [SerializeField] private HammerStates currentState;

    private Camera mainCamera;
    private Animator animator;

    public static event Action PerformCameraEffect;
    public static event Action<float> ApplyProgressOnNail;

    private void Start()
    {
        mainCamera = Camera.main;
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        HandleInput();
        MoveHammerByMouse();
        
    }

    private void HandleInput()
    {
        // GetKeyDown fires on a single frame, and the Idle check blocks a second swing until
        // OnHammerHitEnd resets the state.
        if (Input.GetKeyDown(KeyCode.Mouse0) && currentState == HammerStates.Idle)
        {
            StartCoroutine(ReleaseHammer());
        }
    }

    private IEnumerator ReleaseHammer()
    {
        // Stops any DOTween tween on this transform where it stands, without completing it, so no
        // tween keeps moving the hammer during the swing.
        DOTween.Kill(transform, complete: false);
        currentState = HammerStates.Release;
        animator.SetBool("IsHit", true);
        yield return new WaitForSeconds(0.2f);
        OnHammerHitEnd();
    }

    /// <summary>
    /// Resets the state and the animator flag together, which lets the next click start a swing.
    /// </summary>
    public void OnHammerHitEnd()
    {
        currentState = HammerStates.Idle;
        animator.SetBool("IsHit", false);
    }

    //Events
    private void OnTriggerEnter(Collider other)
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
            currentInteractingObject.OnTriggerActivated(nail);
            PerformCameraEffect?.Invoke();
        }
    }

    private void MoveHammerByMouse()
    {
        Ray cameraRay = mainCamera.ScreenPointToRay(Input.mousePosition);
        // The plane passes through the hammer's own position with an upward normal, so the hammer
        // keeps its current height while it follows the cursor.
        Plane groundPlane = new Plane(Vector3.up, transform.position);

        // Raycast returns false when the ray runs parallel to the plane or points away from it,
        // and the hammer then stays put for that frame.
        if (groundPlane.Raycast(cameraRay, out float rayDistance))
        {
            Vector3 newPosition = cameraRay.GetPoint(rayDistance);
            // MoveTowards caps the step at 9 units per second, so at 60 fps the hammer moves at
            // most about 0.15 units per frame.
            transform.position = Vector3.MoveTowards(transform.position, newPosition, 9f * Time.deltaTime);
        }
    }

    public enum HammerStates
    {
        Idle,
        Swing,
        Release
    }


}
