/*
 * Records the starting positions and rotations of a list of objects in Start and puts them back
 * when the plot arc switches to the configured value. The saved lists run in step with
 * objectsToSave, null slots included, so element i is restored from entry i.
 */
using System.Collections.Generic;
using UnityEngine;

public class PositionSaver : MonoBehaviour 
{ 
    [SerializeField] private List<GameObject> objectsToSave; 
    [SerializeField] private EventManager.PlotArcTypes changePlotArc;

    private List<Vector3> savedPositions;
    private List<Quaternion> savedRotations; 

    private void OnEnable ()
    {
        EventManager.ChangePlotArcForAll += RestorePositions;
    }

    private void OnDisable ()
    {
        EventManager.ChangePlotArcForAll -= RestorePositions;
    }

    private void Start() 
    { 
        savedPositions = new List<Vector3>(); 
        savedRotations = new List<Quaternion>(); 
        foreach (var obj in objectsToSave) 
        { 
            if (obj != null) 
            { 
                savedPositions.Add(obj.transform.position); 
                savedRotations.Add(obj.transform.rotation); 
            } 
            else
            {
                // Keeps the saved lists in step with the objects' indices.
                savedPositions.Add(default);
                savedRotations.Add(default);
            }
        } 
    }

    public void RestorePositions(EventManager.PlotArcTypes plotArc) 
    {
        if (plotArc != changePlotArc)
        {
            return;
        }
        for (int i = 0; i < objectsToSave.Count; i++) 
        { 
            // The bounds checks skip any entry that has no saved pose, and the null check skips
            // destroyed or empty slots.
            if (objectsToSave[i] != null && i < savedPositions.Count && i < savedRotations.Count) 
            { 
                objectsToSave[i].transform.position = savedPositions[i]; 
                objectsToSave[i].transform.rotation = savedRotations[i]; 
            } 
        } 
    }
}
