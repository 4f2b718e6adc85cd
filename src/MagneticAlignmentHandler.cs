using System;
using UnityEngine;

/// <summary>
/// Aligns the first object that comes within searchingRadius to this place and loads the work scene, once.
/// </summary>
public class MagneticAlignmentHandler : MonoBehaviour
{
    [SerializeField] private LayerMask layerMask;
    [SerializeField] private float searchingRadius;
    [SerializeField] private SceneHandler.InteractionTypes workType;

    public static event Action<SceneHandler.InteractionTypes> LoadWorkScene;

    private bool isAligned;

    private void FixedUpdate()
    {
        if (isAligned)
            return;

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, searchingRadius, layerMask);

        if (hitColliders.Length == 0)
            return;

        Transform alignedObject = hitColliders[0].transform;
        alignedObject.position = transform.position;
        alignedObject.rotation = transform.rotation;
        isAligned = true;

        LoadWorkScene?.Invoke(workType);
    }
}
