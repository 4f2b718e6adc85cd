using System;
using UnityEngine;

/// <summary>
/// The game's static event hub: the current plot arc and the player's input events.
/// It sits on an object in the first scene and announces the current arc when play starts.
/// </summary>
public class EventManager : MonoBehaviour
{
    public enum PlotArcTypes
    {
        NullArch,
        BlackSmithArch,
        GateKeeperArch,
        BlackSmithForgeWorkingArch,
        BlackSmithStageWorkingArch,
        PotterIntroduce,
        FarmerArch,
        FarmerWorkingArch,
        FarmerFinishArch
    }

    public static event Action<PlotArcTypes> ChangePlotArcForAll;
    public static event Action<bool> SitEvent;
    public static event Action TriedToInteract;
    public static event Action OpenPhotoMode;
    public static event Action HandleTimeEvent;
    public static event Action ChangePlayerPosition;

    private static PlotArcTypes currentArchType;

    private void Start()
    {
        ChangePlotArc(GetCurrentArchType());
    }

    public static PlotArcTypes GetCurrentArchType()
    {
        return currentArchType;
    }

    /// <summary>
    /// Records the new arc, then tells every listener.
    /// </summary>
    public static void ChangePlotArc(PlotArcTypes plotArc)
    {
        currentArchType = plotArc;
        ChangePlotArcForAll?.Invoke(plotArc);
    }

    public static void InvokeSitEvent(bool isSitting) => SitEvent?.Invoke(isSitting);

    public static void InvokeTriedToInteract() => TriedToInteract?.Invoke();

    public static void InvokeOpenPhotoMode() => OpenPhotoMode?.Invoke();

    public static void InvokeHandleTimeEvent() => HandleTimeEvent?.Invoke();

    public static void InvokeChangePlayerPosition() => ChangePlayerPosition?.Invoke();
}
