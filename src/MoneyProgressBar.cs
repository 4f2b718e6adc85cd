/*
 * Shows a money bar that slides in, fills and fades out when the plot moves on.
 * ChangePlotArcForAll drives UpdateProgress with 0.25 for the blacksmith working arc and 0.45 for
 * the farmer arc. Each call adds that amount to the bar, subtracts ten times it from
 * CurrentAmountOfMoney, and restarts a show-then-hide sequence. hideCoroutine always holds the
 * coroutine currently running, so a new update can stop it before starting again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class MoneyProgressBar : MonoBehaviour
{
    [Header("UI References")]
    [SerializeField] private Image progressBar;
    [SerializeField] private Image background;
    [SerializeField] private RectTransform secondBackground;
    [SerializeField] private TMP_Text labelText;

    [Header("Settings")]
    [SerializeField] private float displayDuration;

    public float CurrentAmountOfMoney
    {
        get { return _currentAmountOfMoney; }
        // The setter keeps the money at zero or above.
        private set { _currentAmountOfMoney = Mathf.Clamp(value, 0, float.MaxValue); }
    }

    private float _currentAmountOfMoney;
    private Coroutine hideCoroutine;
    private float startingMoney = 12f;

    private void OnEnable()
    {
        EventManager.ChangePlotArcForAll += HandlePlotArch;
        // The money goes back to 12 each time the component is enabled, not only the first time.
        CurrentAmountOfMoney = startingMoney;
    }
    private void OnDisable()
    {
        EventManager.ChangePlotArcForAll -= HandlePlotArch;
    }

    void HandlePlotArch(EventManager.PlotArcTypes plotArc)
    {
        switch (plotArc)
        {
            case EventManager.PlotArcTypes.BlackSmithStageWorkingArch:
                UpdateProgress(0.25f);
                break;

            case EventManager.PlotArcTypes.FarmerArch:
                UpdateProgress(0.45f);
                break;
        }
    }

    private void UpdateProgress(float progressAmount)
    {
        // Stopping the coroutine ends its waits, but DOTween fades and slides already running keep
        // playing.
        if (hideCoroutine != null)
            StopCoroutine(hideCoroutine);

        hideCoroutine = StartCoroutine(ShowAndHide());

        float newProgress = Mathf.Clamp01(progressBar.fillAmount + progressAmount);
        progressBar.DOFillAmount(newProgress, 1f).SetEase(Ease.InBounce);

        // For example, 0.25 takes 2.5 off the money, so 12 becomes 9.5, and 0.45 takes 4.5.
        float progressAmountInCents = progressAmount * 10;
        // The upper bound is the current amount, so this step can only lower the money.
        float newAmountOfMoney = Mathf.Clamp(CurrentAmountOfMoney - progressAmountInCents, 0, CurrentAmountOfMoney);
        CurrentAmountOfMoney = newAmountOfMoney;
    }

    private IEnumerator ShowAndHide()
    {
        yield return ShowProgressBarCoroutine();
        // hideCoroutine is reassigned so that a later update stops the hide phase instead of the
        // show sequence that has already finished.
        hideCoroutine = StartCoroutine(HideProgressBarCoroutine());
    }

    private IEnumerator ShowProgressBarCoroutine()
    {
        // After a 1 second delay the sound plays and the panel slides to x 830 over 2 seconds. The
        // fades begin 0.5 seconds into the slide and last 1.5 seconds.
        yield return new WaitForSeconds(1);

        AudioManager.Instance.PlaySound(SoundEffectsType.MoneyProgressBar);
        
        secondBackground.DOAnchorPosX(830, 2).SetEase(Ease.OutExpo);
        yield return new WaitForSeconds(0.5f);


        progressBar.DOFade(1f, 1.5f);
        labelText.DOFade(1f, 1.5f);
        background.DOFade(1f, 1.5f);
        yield return new WaitForSeconds(1.5f);
    }

    private IEnumerator HideProgressBarCoroutine()
    {
        // The bar stays fully shown for displayDuration before it fades and slides back to x 1430.
        yield return new WaitForSeconds(displayDuration);

        progressBar.DOFade(0f, 1.5f);
        labelText.DOFade(0f, 1.5f);
        background.DOFade(0f, 1.5f);
        secondBackground.DOAnchorPosX(1430, 1.5f)
            .SetEase(Ease.InExpo);

        // The second sound plays 0.3 seconds into the hide animation.
        yield return new WaitForSeconds(0.3f);

        AudioManager.Instance.PlaySound(SoundEffectsType.MoneyProgressBar);
    }
}
