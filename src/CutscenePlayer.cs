/*
 * Plays a Timeline cutscene when something enters a trigger, but only after the configured plot
 * arc has been broadcast. Start finds the director and box collider and switches the collider off.
 * A matching arc change switches it back on. The first entering collider on a layer in layerMask
 * then plays the director and disables the trigger again.
 */
using static EventManager;
using UnityEngine;
using UnityEngine.Playables;

public class CutscenePlayer : MonoBehaviour
{
    [SerializeField] PlotArcTypes arcType;

    [SerializeField] LayerMask layerMask;

    [SerializeField] PlayableDirector director;

    private BoxCollider cutsceneTrigger;

    private void Start()
    {
        if (director == null)
            director = GetComponent<PlayableDirector>();
        cutsceneTrigger = GetComponent<BoxCollider>();

        if (director == null)
        {
            Debug.LogError("PlayableDirector not found on " + gameObject.name);
        }

        if (cutsceneTrigger == null)
        {
            Debug.LogError("BoxCollider not found on " + gameObject.name);
            return;
        }

        // The trigger stays off until CheckForCurrentTask sees arcType, so entering the area early
        // does nothing.
        cutsceneTrigger.enabled = false;
    }

    private void OnEnable()
    {
        ChangePlotArcForAll += CheckForCurrentTask;
    }

    private void OnDisable()
    {
        ChangePlotArcForAll -= CheckForCurrentTask;
    }

    private void CheckForCurrentTask(PlotArcTypes plotArc)
    {
        if (arcType == plotArc)
        {
            SetupCutsceneTrigger();
        }
    }

    private void SetupCutsceneTrigger()
    {
        if (cutsceneTrigger != null)
        {
            cutsceneTrigger.enabled = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("sbsdbsbbsabsdbdsbsabsadbsdbds11111111");
        // Shifting 1 left by the layer index builds that layer's bit, so layer 8 gives 256, and
        // the mask test passes when that bit is set.
        if (((1 << other.gameObject.layer) & layerMask) != 0)
        {
            Debug.Log("sbsdbsbbsabsdbdsbsabsadbsdb22222222222222222222222222");
            PlayCutscene();
        }
    }

    private void PlayCutscene()
    {
        if (director != null)
        {
            director.Play();
        }

        Debug.Log("dvsvvfbgfdsdvfebgebfgefbggrbnhrhnhthnmnthntnmjtnmnjnmnnjjmjnhtnmjtjnhtmyj");

        if (cutsceneTrigger != null)
        {
            cutsceneTrigger.enabled = false;
        }
    }
}
