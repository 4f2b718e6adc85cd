/*
 * Switches the scene's skybox and lighting rig when the plot moves on. Awake applies entry 0 of
 * skyboxEntries. Later ChangePlotArcForAll events pick entry 1 for the blacksmith working arc and
 * entry 2 for the farmer finish arc, and other arcs change nothing. The first call simply
 * instantiates the lighting prefab. Later calls cross-fade directional lights over 4 seconds, then
 * destroy the old rig and keep the new one in previousLighting.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningCharger : MonoBehaviour
{
    /// <summary>
    /// A list of SkyboxEntry pairs takes the place of a dictionary because Unity can show and
    /// serialize a list in the Inspector.
    /// </summary>
    public List<SkyboxEntry> skyboxEntries = new List<SkyboxEntry>();
    private GameObject previousLighting;

    public Dictionary<Material, GameObject> SkyboxDictionary
    {
        get
        {
            // A new dictionary is built on each read. Entries with a null half are skipped, and a
            // repeated material keeps the last entry's rig.
            Dictionary<Material, GameObject> dict = new();
            foreach (var entry in skyboxEntries)
            {
                if (entry.key != null && entry.value != null)
                {
                    dict[entry.key] = entry.value;
                }
            }
            return dict;
        }
    }

    private void OnEnable()
    {
        EventManager.ChangePlotArcForAll += DefineThePlotArch;
    }
    private void OnDisable()
    {
        EventManager.ChangePlotArcForAll -= DefineThePlotArch;
    }

    private void Awake()
    {
        // Awake runs before OnEnable subscribes, so the starting lighting is in place before any
        // plot event can arrive.
        ChangeLightning();
    }

    void DefineThePlotArch(EventManager.PlotArcTypes plotArc)
    {
        switch (plotArc)
        {
            case EventManager.PlotArcTypes.BlackSmithStageWorkingArch:
                ChangeLightning(1);
                break;
            case EventManager.PlotArcTypes.FarmerFinishArch:
                ChangeLightning(2);
                break;
        }
    }

    private void ChangeLightning(int index = 0)
    {

        // An index outside the list is ignored silently. With only two entries, for example,
        // FarmerFinishArch asks for index 2 and nothing changes.
        if (index < 0 || index >= skyboxEntries.Count)
        {
            return;
        }

        SkyboxEntry selectedEntry = skyboxEntries[index];

        // A null material leaves the current skybox in place but still swaps the lighting.
        if (selectedEntry.key != null)
        {
            RenderSettings.skybox = selectedEntry.key;
        }

        // This recalculates ambient and reflection lighting from the new skybox, which is needed
        // because setting RenderSettings.skybox alone does not refresh it.
        DynamicGI.UpdateEnvironment();

        if (previousLighting != null)
        { 
            // A fade is possible only when an old rig exists to fade out of.
            StartCoroutine(BlendInNewLighting(selectedEntry.value));
        }
        else 
        {
            previousLighting = Instantiate(selectedEntry.value);
        }

    }

    private IEnumerator BlendInNewLighting(GameObject lightingPrefab)
    {
        float duration = 4f;
        List<Tween> lightTweens = new List<Tween>();

        // Fade out old lights
        foreach (var light in previousLighting.GetComponentsInChildren<Light>())
        {
            // Only directional lights fade. Other lights in the old rig stay at full strength
            // until the rig is destroyed.
            if (light.type == LightType.Directional)
            {
                lightTweens.Add(light.DOIntensity(0f, duration));
            }
        }

        // Instantiate new lighting
        GameObject newLighting = Instantiate(lightingPrefab);

        // Fade in new lights
        foreach (var light in newLighting.GetComponentsInChildren<Light>())
        {
            if (light.type == LightType.Directional)
            {
                // The prefab's authored intensity is saved before it is set to zero, so the fade
                // ends at the designed brightness.
                float targetIntensity = light.intensity;
                light.intensity = 0f;
                lightTweens.Add(light.DOIntensity(targetIntensity, duration));
            }
        }

        // Wait for all tweens
        yield return WaitForAllTweens(lightTweens);

        // Cleanup old lighting
        Destroy(previousLighting);
        // The new rig becomes the fade source for the next switch.
        previousLighting = newLighting; // Update reference to new lighting
    }

    private IEnumerator WaitForAllTweens(List<Tween> tweens)
    {
        Sequence seq = DOTween.Sequence();
        foreach (var t in tweens)
        {
            // Join makes the sequence last as long as its longest tween, so waiting on it covers
            // every fade.
            seq.Join(t); // Run them in parallel
        }
        yield return seq.WaitForCompletion();
    }

}

/// <summary>
/// Being serializable lets each material and prefab pair be edited inside skyboxEntries in the
/// Inspector.
/// </summary>
[System.Serializable]
public class SkyboxEntry
{
    public Material key;
    public GameObject value;
}
