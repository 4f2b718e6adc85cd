/*
 * When the plot arc changes to this object's configured arc, adds an Outline component to every
 * active GameObject on the chosen layers that does not already have one.
 */
using System.Linq;
using UnityEngine;

public class PlotOutlineVisualizer : MonoBehaviour
{
    [SerializeField] private EventManager.PlotArcTypes plotArcType;
    [SerializeField] private LayerMask layer;

    private void Start ()
    {
        EventManager.ChangePlotArcForAll += (plotArc) => {
            if (plotArc != plotArcType)
            {
                return;
            }
            ShowOutline(plotArc);
        };
    }

    private void ShowOutline (EventManager.PlotArcTypes plotArc)
    {
       GameObject[] allObjects = FindObjectsOfType<GameObject>();
        // For example, an object on layer 3 passes when bit 1<<3, which is 8, is set in the mask.
        var filteredObjects = allObjects.Where(obj => ((layer.value & (1 << obj.layer)) != 0)).ToList();
        filteredObjects.ForEach(obj => {
            if (!obj.GetComponent <Outline>())
            {
                obj.AddComponent <Outline>();
            }
        });
    }
}
