using System.Collections.Generic;
using UnityEngine;

[System.Serializable]

public class NewEventDicItem
{
    [SerializeField] public EventManager.PlotArcTypes plotArch;
    [SerializeField] public Transform finalDestination;
}

[System.Serializable]
public class NewEventDic
{
    [SerializeField] private NewEventDicItem[] items;
    public Dictionary<EventManager.PlotArcTypes, Transform> ToDictionary()
    {
        Dictionary<EventManager.PlotArcTypes, Transform> keyValuePairs = new Dictionary<EventManager.PlotArcTypes, Transform>();
        foreach (var item in items)
        {
            keyValuePairs.Add(item.plotArch, item.finalDestination);
        }

        return keyValuePairs;
    }
}
public class WorkersHandler : MonoBehaviour
{
    /// <summary>
    /// Gets all WorkingPlace objects in the scene that match the worker's type or can be worked in by the worker.
    /// </summary>
    /// <param name="worker">The worker to match against WorkingPlace objects.</param>
    /// <returns>An array of WorkingPlace objects that match the worker's type.</returns>
    public WorkingPlace[] GetMatchingWorkplaces(WorkerBase worker)
    {
        WorkingPlace[] allWorkingPlaces = FindObjectsOfType<WorkingPlace>();
        List<WorkingPlace> matchingWorkplaces = new List<WorkingPlace>();
        foreach (var workingPlace in allWorkingPlaces)
        {
            if (worker != null && workingPlace != null)
            {
                if (worker.GetWorkerType() == (WorkerBase.WorkerType)workingPlace.workingPlaceType ||
                    (workingPlace is PrefabGenerator prefabGenerator && worker.GetWorkerType() == (WorkerBase.WorkerType)prefabGenerator.recipientType))
                {
                    matchingWorkplaces.Add(workingPlace);
                }
            }
        }

        return matchingWorkplaces.ToArray();
    }
}
