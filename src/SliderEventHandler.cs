/*
 * A self-removing slider minigame element. On start it glides to a random spot around its parent,
 * and each frame it broadcasts its value through SliderValue. Once the value reaches 100 it
 * shrinks away, raises OnSliderComplete and destroys its GameObject.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SliderEventHandler : MonoBehaviour
{
    private Slider slider;
    private RectTransform rectTransform;
    private RectTransform parentContainer;
    /// <summary>
    /// Latch so the outro starts only once, even though the value stays at 100 on later frames.
    /// </summary>
    private bool outroPlayed = false;

    public static event Action OnSliderComplete;
    public static event Action<float> SliderValue;

    void Start()
    {
        slider = GetComponent<Slider>();
        rectTransform = GetComponent<RectTransform>();
        parentContainer = transform.parent.GetComponent<RectTransform>();

        SetRandomPosition();
    }

    private void Update()
    {
        SliderValue?.Invoke(slider.value);

        if (IsSliderComplete() && !outroPlayed)
        {
            outroPlayed = true;

            Unsubcribe();

            OutroAniamtion();
        }
    }

    private bool IsSliderComplete()
    {
        return slider.value == 100;
    }

    private void OutroAniamtion()
    {
        // The event fires only after the 0.5 s shrink finishes, just before the object is
        // destroyed.
        rectTransform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBack).OnComplete(()=>
        {
            OnSliderComplete?.Invoke();

            Destroy(gameObject);
        });
    }

    private void HandleSliderActiveState(bool isEnabled)
    {
        var graphics = gameObject.GetComponentsInChildren<Graphic>();

        foreach (var graphic in graphics)
        {
            graphic.enabled = isEnabled;
        }
    }

    private void Unsubcribe()
    {
    }

    private void SetRandomPosition()
    {
        // The range spans the parent's full width and height in each direction; for example, a
        // 400-wide parent gives x from -400 to 400.
        Vector2 randomPosition = new Vector2(UnityEngine.Random.Range(-parentContainer.rect.width, parentContainer.rect.width),
                                              UnityEngine.Random.Range(-parentContainer.rect.height, parentContainer.rect.height));

        rectTransform.DOAnchorPos(randomPosition, 0.5f).SetEase(Ease.OutQuad);
    }
}
