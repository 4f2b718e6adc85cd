/*
 * Fades the TextMeshPro text on this object in and out in response to the static show and hide
 * events of DeformOnClick. Showing waits 1.5 seconds and then fades to full alpha over 5 seconds.
 * Hiding kills any running fade and fades to zero over 1 second. One coroutine handle is kept, so
 * a new request cancels a pending show before it starts fading.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class AdvancedInteractionAdvice : MonoBehaviour
{
    [SerializeField] private RectTransform background;

    private TMP_Text adviceText;

    private const string EntryFade = "Entry_Fade";
    private const string ExitFade = "Exit_Fade";

    private Coroutine currentCoroutine;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static events from calling into a
    /// disabled or destroyed component.
    /// </summary>
    private void OnEnable()
    {
        DeformOnClick.ShowAdviceEvent += OnShowAdviceEvent;
        DeformOnClick.HideAdviceEvent += OnHideAdviceText;
    }

    private void OnDisable()
    {
        DeformOnClick.ShowAdviceEvent -= OnShowAdviceEvent;
        DeformOnClick.HideAdviceEvent -= OnHideAdviceText;
    }

    private void Start()
    {
        adviceText = GetComponent<TMP_Text>();
    }

    private void OnShowAdviceEvent()
    {
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }

        currentCoroutine = StartCoroutine(ShowAdviceText());
    }

    private void OnHideAdviceText()
    {
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
            currentCoroutine = null;
        }

        currentCoroutine = StartCoroutine(HideAdviceText());
    }


    private IEnumerator ShowAdviceText()
    {
        yield return new WaitForSeconds(1.5f);
        adviceText.DOFade(1, 5);

        currentCoroutine = null;
    }

    private IEnumerator HideAdviceText()
    {
        adviceText.DOKill();
        adviceText.DOFade(0, 1);
        currentCoroutine = null;
        yield return null;
    }
}
