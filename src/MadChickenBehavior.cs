/*
 * Starts the mad chicken quest by instantiating questChickenPathPrefab whenever
 * ChangePlotArcForAll reports FarmerArch. Each such event spawns another instance, and other arcs
 * are ignored. It subscribes in Start and unsubscribes in OnDestroy.
 */
using System;
using System.Collections;
using UnityEngine;

using Random = UnityEngine.Random;

public class MadChickenBehavior : MonoBehaviour
{
    [Header("<color=#c2a280>Quest Properties</color>")]
    [SerializeField] private GameObject questChickenPathPrefab;

    void Start()
    {
        EventManager.ChangePlotArcForAll += OnSetPlotArch;
    }

    private void OnSetPlotArch(EventManager.PlotArcTypes plotArc)
    {
        StartCoroutine(StartMadChickenQuest(plotArc));
    }

    IEnumerator StartMadChickenQuest(EventManager.PlotArcTypes plotArc)
    {
        // yield break ends the coroutine before anything is spawned.
        if (plotArc != EventManager.PlotArcTypes.FarmerArch) yield break;

        Instantiate(questChickenPathPrefab);
    }

    private void OnDestroy()
    {
        EventManager.ChangePlotArcForAll -= OnSetPlotArch;
    }
}
