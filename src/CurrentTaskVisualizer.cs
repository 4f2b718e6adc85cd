/*
 * Shows the current quest goal as a timed on-screen banner whenever a plot-arc change is
 * broadcast. A new arc fades the text out, then UpdateText plays a sound, writes the arc's
 * description, fades it in and widens the background, and UpdateTextCoroutine later fades and
 * collapses it. currentPlotArch carries the arc from the tween callback into the coroutine.
 */
using DG.Tweening;
using static EventManager;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CurrentTaskVisualizer : MonoBehaviour
{
    [SerializeField] TMP_Text currentTaskText;
    [SerializeField] RectTransform background;
    [SerializeField] PlotArcTypes currentPlotArch;

    private Dictionary<PlotArcTypes, string> tasksDescriptions;

    private void Awake()
    {
        // Arcs missing from this table make UpdateText show a fallback text instead of failing the
        // lookup.
        tasksDescriptions = new Dictionary<PlotArcTypes, string>()
        {
            {PlotArcTypes.NullArch, "Seek the path to Falemor"},
            {PlotArcTypes.BlackSmithArch, "Find out who Adair is"},
            {PlotArcTypes.GateKeeperArch, "Find the Blacksmith"},
            {PlotArcTypes.BlackSmithForgeWorkingArch, "Forge nails"},
            {PlotArcTypes.BlackSmithStageWorkingArch, "Fix the stage"},
            {PlotArcTypes.FarmerArch, "Find a job"},
            {PlotArcTypes.FarmerWorkingArch, "Catch Volkemior"},
            {PlotArcTypes.FarmerFinishArch, "Get to the farm"},
        };
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so a disabled banner ignores arc changes.
        ChangePlotArcForAll += OnSetPlotArch;
    }

    private void OnDisable()
    {
        ChangePlotArcForAll -= OnSetPlotArch;
    }

    private void OnSetPlotArch(PlotArcTypes plotArcType)
    {
        // The arc and the text change only after the 1.5 s fade-out completes, so the old goal
        // never swaps mid-fade. The earlier goal's hide is stopped.
        StopAllCoroutines();
        currentTaskText.DOFade(0, 1.5f).OnComplete(() =>
        {
            currentPlotArch = plotArcType;
            StartCoroutine(UpdateText());
        });
    }

    IEnumerator UpdateText()
    {
        AudioManager.Instance.PlaySound(SoundEffectsType.CurrentTask, 0);
        yield return new WaitForSeconds(0.4f);
        if (tasksDescriptions.TryGetValue(currentPlotArch, out string taskDescription))
        {
            currentTaskText.text = taskDescription;
        }
        else
        {
            currentTaskText.text = "Task not found";
        }
        currentTaskText.DOFade(1, 1.5f);
        // A width of 700 opens the banner while the height keeps its current value;
        // UpdateTextCoroutine later tweens the width back to 0.
        background.DOSizeDelta(new Vector2(700, background.sizeDelta.y), 1f).SetEase(Ease.OutExpo);

        StartCoroutine(UpdateTextCoroutine());
    }

    IEnumerator UpdateTextCoroutine()
    {
        // After the text fade-in starts, the banner holds for 5 s. The text then fades out, the
        // background collapses 0.5 s later, and the closing sound plays 0.6 s after that, at about
        // 6.1 s.
        yield return new WaitForSeconds(5f);
        currentTaskText.DOFade(0, 1.5f);
        yield return new WaitForSeconds(0.5f);
        background.DOSizeDelta(new Vector2(0, background.sizeDelta.y), 1f).SetEase(Ease.InExpo);
        yield return new WaitForSeconds(0.6f);
        AudioManager.Instance.PlaySound(SoundEffectsType.CurrentTask, 1);
    }
}
