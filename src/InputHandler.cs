/*
 * Reads keys each frame. E, P, F and G each fire one EventManager event. C flips a local sitting
 * flag, copies it to the animator's IsSitting bool and sends it with SitEvent, so the animator and
 * the event's listeners always get the same value.
 */
using UnityEngine;

/// <summary>
/// The player's keys, turned into EventManager events each frame.
/// </summary>
public class InputHandler : MonoBehaviour
{
    /// <summary>
    /// Hashing the parameter name once lets each SetBool call skip turning the string into an id.
    /// </summary>
    private static readonly int IsSitting = Animator.StringToHash("IsSitting");

    private Animator animator;
    private bool isSitting;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
            EventManager.InvokeTriedToInteract();

        if (Input.GetKeyDown(KeyCode.C))
            ToggleSitting();

        if (Input.GetKeyDown(KeyCode.P))
            EventManager.InvokeOpenPhotoMode();

        if (Input.GetKeyDown(KeyCode.F))
            EventManager.InvokeHandleTimeEvent();

        if (Input.GetKeyDown(KeyCode.G))
            EventManager.InvokeChangePlayerPosition();
    }

    private void ToggleSitting()
    {
        // The field starts false, so the first press of C reports sitting and the next one
        // standing.
        isSitting = !isSitting;
        animator.SetBool(IsSitting, isSitting);
        EventManager.InvokeSitEvent(isSitting);
    }
}
