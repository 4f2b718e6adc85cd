/*
 * Counts hammer hits on a nail through the trigger callback and flattens its skinned mesh one step
 * per hit. Each hit plays a sound, pushes blend shape 0 further and raises the static
 * camera-effect event. The hit that reaches amountOfHits also removes this component and raises
 * OnNailFinished, which NailsHandler listens to so it can move on.
 */
using System;
using UnityEngine;

public class MoveOnClick : MonoBehaviour, ITriggerHandler
{
    [SerializeField] public int amountOfHits;
    private int amountOfReleasedHits;
    private bool isHitted;
    private SkinnedMeshRenderer meshRenderer;

    public static event Action OnNailFinished;
    
    public static event Action PerformCameraEffect;

    private float currentblendKeyProgress;
    private float progressPerHit;

    private bool IsNailFinished => amountOfReleasedHits == amountOfHits;

    private void Start ()
    {
        meshRenderer = GetComponent <SkinnedMeshRenderer> ();
        // With 4 hits the step is 25, so the weight reaches 100 on the fourth hit.
        progressPerHit = 100f / amountOfHits;
    }

    public void OnTriggerActivated(Collider other)
    {
        amountOfReleasedHits += 1;
        isHitted = true;
        AudioManager.Instance.PlaySound(SoundEffectsType.Hammer, 0);
        ChangeMovingDistance ();
    }

    private void DeformObject()
    {
        currentblendKeyProgress += progressPerHit;
        meshRenderer.SetBlendShapeWeight (0, currentblendKeyProgress);
        PerformCameraEffect?.Invoke ();
    }

    private void ChangeMovingDistance ()
    {
        if (!isHitted)
        {
            return;
        }
        if (IsNailFinished)
        {
            // Removing the component takes effect at the end of the frame, so the finishing hit
            // still deforms the mesh below.
            Destroy (GetComponent <MoveOnClick> ());
            OnNailFinished?.Invoke ();
        }
        isHitted = false;
        DeformObject ();
    }
}
