/*
 * Each time a dialog starts, fades this text out over 1.5 seconds, waits five seconds and then
 * fades it back in.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ClickToCountinueHandler : MonoBehaviour
{
  private TMP_Text textEffects;
  private Coroutine strugglingCoroutine;

  private void Start()
  {
    pelviria.DialogBehaviour.OnDialogStartedAction += StartStrugglingTimer;
    textEffects = gameObject.GetComponent<TMP_Text>();
  }

  private void StartStrugglingTimer()
  {
    if (strugglingCoroutine != null)
      StopCoroutine(strugglingCoroutine);
    strugglingCoroutine = StartCoroutine(StrugglingTimerCoroutine());
  }


  private IEnumerator StrugglingTimerCoroutine()
  {
    // DOKill stops fades still running from an earlier start, because stopping the coroutine does
    // not stop tweens it already launched.
    textEffects.DOKill();
    textEffects.DOFade(0, 1.5f);
    yield return new WaitForSeconds(5f);
    textEffects.DOFade(1, 1.5f);
  }

  private void OnDestroy()
  {
    pelviria.DialogBehaviour.OnDialogStartedAction -= StartStrugglingTimer;
  }
}
