/*
 * Marks a scene spot where workers of a given type work, and sets how long each session lasts.
 */
using UnityEngine;

public class WorkingPlace : MonoBehaviour
{
    public enum WorkerType
    {
        Builder, Merchant, Miner, Slacker, Potter
    }
    

    [SerializeField] private float _workDuration;
    public WorkerType workingPlaceType;

    public float GetWorkDuration()
    {
        return _workDuration;
    }

}
