/*
 * Runs a chain of random minigames. The first JugRotationEvent with true hides the advice text and
 * picks a clicker or slider minigame at random. Each completed slider or clicker quest picks the
 * next one the same way. The sliders' quest completion ends the game with the PotterWork
 * interaction.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TestShokBlin : MonoBehaviour
{
    [SerializeField] private TMP_Text loseText;
    [SerializeField] private TMP_Text adviceText;

    public static event Action SliderType;
    public static event Action ClikerType;
    public static event Action<SceneHandler.InteractionTypes> EndGame;

    /// <summary>
    /// PerformAction sets this and nothing here clears it, so after the first pick HandleAppearance
    /// ignores every later signal.
    /// </summary>
    private bool isActionPerformed = false;

    void Start()
    {
        SliderEventHandler.OnSliderComplete += InvokeRandomAction;
        ClickablesHandler.QuestCompleted += InvokeRandomAction;
        SlidersHandler.QuestCompleteEvent += QuestComplited;
        ImpulseRotation.JugRotationEvent += HandleAppearance;
    }

    /// <summary>
    /// Hides the advice and starts a minigame on the first hide signal; shows the advice while no action has run.
    /// </summary>
    private void HandleAppearance(bool needToShow)
    {
        if (needToShow && !isActionPerformed)
        {
            HideAdviceText();

            InvokeRandomAction();
        }
        else if (!isActionPerformed)
        {
            ShowAdviceText();
        }
    }

    public virtual void InvokeRandomAction()
    {
        // Weights of 70 and 30 pick the clicker about seven times in ten.
        Dictionary<Action, int> actions = new Dictionary<Action, int>
        {
            {()=>ClikerType?.Invoke(),70},
            {()=>SliderType?.Invoke(),30}
        };
        PerformAction(actions);
    }

    public void PerformAction(Dictionary<Action, int> actions)
    {
        // Integer Range excludes the maximum, so with weights 70 and 30 the roll runs from 0 to
        // 99.
        int randomValue = UnityEngine.Random.Range(0, actions.Values.Sum());
        Debug.Log($"Random Value: {randomValue}");

        foreach (var actionPair in actions)
        {
            Debug.Log($"Checking action with weight: {actionPair.Value}");

            // Subtracts each weight in enumeration order until the roll goes negative. For
            // example, a roll of 75 passes 70 leaving 5, then 5 minus 30 is negative, so the
            // second action runs. An empty dictionary runs nothing.
            if ((randomValue -= actionPair.Value) < 0)
            {
                Debug.Log("Invoking action...");

                isActionPerformed = true;
                actionPair.Key();

                return;
            }
        }
    }


    private void ShowAdviceText()
    {
        adviceText.color = new Color(adviceText.color.r, adviceText.color.g, adviceText.color.b, 1f);
        adviceText.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f);
    }

    private void HideAdviceText()
    {
        Destroy(adviceText.gameObject);
    }

    private void QuestComplited()
    {
        EndGame?.Invoke(SceneHandler.InteractionTypes.PotterWork);
    }

    private void OnDestroy()
    {
        SliderEventHandler.OnSliderComplete -= InvokeRandomAction;
        ClickablesHandler.QuestCompleted -= InvokeRandomAction;
        SlidersHandler.QuestCompleteEvent -= QuestComplited;
        ImpulseRotation.JugRotationEvent -= HandleAppearance;
    }
}
