/*
 * A UI button that pulses every second until clicked. A click plays a short pop-and-shrink and
 * destroys the button, and the static OnClicked event is raised only on its first click.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickableButton : MonoBehaviour, IPointerClickHandler
{
    public static Action OnClicked;
    public static Action LifeTimeEnded;
    private bool IsCliked = false;

    void Start()
    {
        StartCoroutine(BounceCoroutine());
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        DisappearEffect();

        if (!IsCliked)
        {
            OnClicked?.Invoke();
            IsCliked = true;
        }
    }
    private void DisappearEffect() 
    {
        StopAllCoroutines();
        // Killing the tweens on the transform stops any bounce in progress, so it cannot fight the
        // disappear scaling.
        DOTween.Kill(transform);

        // Scales to 1.2 in 0.1 seconds, then to zero in another 0.1 seconds, and destroys the
        // object after that.
        transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.1f)
            .OnComplete(() =>
            {
                transform.DOScale(Vector3.zero, 0.1f).OnComplete(() => { Destroy(gameObject);});
            });
    }

    private void BounceEffect()
    {
        transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.1f)
            .OnComplete(() => {
                transform.DOScale(Vector3.one, 0.1f);
            });
    }

    private IEnumerator BounceCoroutine()
    {
        while (true)
        {
            BounceEffect();
            yield return new WaitForSeconds(1f);
        }
    }

    private IEnumerator LifeTimeCoroutine() 
    {
        yield return new WaitForSeconds(3.5f);
        DisappearEffect();
        LifeTimeEnded?.Invoke();
    }
}
