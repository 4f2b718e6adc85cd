/*
 * When Awake runs, it picks one of two interaction modes with equal odds and announces it through
 * SliderType or ClikerType. A listener that subscribes after this misses the announcement.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class InteractingTypesHandler : MonoBehaviour
{
    public static event Action SliderType;
    public static event Action ClikerType;

    private void Awake()
    {
        PerformAction();
    }

    public void PerformAction()
    {
        // The integer Range leaves out its upper bound, so it returns 0 or 1.
        if (Random.Range(0, 2) == 0)
        {
            SliderType?.Invoke();
        }
        else
        {
            ClikerType?.Invoke();
        }
    }

    


}
