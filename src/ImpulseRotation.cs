/*
 * Spins a jug's Rigidbody around the world Y axis with an impulse on each press of Space. Every
 * frame it reports through JugRotationEvent whether the jug is turning faster than 5 rad/s. Slider
 * values from SliderEventHandler build up into the first blend shape of the child
 * SkinnedMeshRenderer.
 */
using System;
using UnityEngine;


public class ImpulseRotation : MonoBehaviour
{
    public static event Action<bool> JugRotationEvent;

    [SerializeField] private float torqueForce = 10f;

    private Rigidbody rb;
    private SkinnedMeshRenderer pot;
    private float currentProgress;


    void Awake()
    {
        // The subscription made in Awake is paired with the removal in OnDestroy.
        SliderEventHandler.SliderValue += UpdatePotAppearance;

        rb = GetComponent<Rigidbody>();
        pot = GetComponentInChildren<SkinnedMeshRenderer>();   
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            ApplyImpulseAndTorque();
        }

        CheckIfRotating();

    }

    private void ApplyImpulseAndTorque()
    {
        rb.AddTorque(new Vector3(0, 1, 0) * torqueForce, ForceMode.Impulse);
    }

    private void UpdatePotAppearance(float value)
    {
        // Each slider value adds a quarter of itself, and the total is never reset. For example,
        // two values of 20 bring the weight to 10.
        currentProgress += value/4;
        pot.SetBlendShapeWeight(0, currentProgress);
    }

    private void CheckIfRotating()
    {
        // The event fires every frame, with either true or false, and not only when the spinning
        // state changes.
        if (Mathf.Abs(rb.angularVelocity.magnitude) > 5f)
        {
            JugRotationEvent?.Invoke(true);
        }
        else
        {
            JugRotationEvent?.Invoke(false);
        }
    }

    private void OnDestroy()
    {
        SliderEventHandler.SliderValue -= UpdatePotAppearance;
    }
}
