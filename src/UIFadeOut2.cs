using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the scene in: the overlay goes from opaque to clear over fadeDuration.
/// </summary>
public class UIFadeOut2 : MonoBehaviour
{
    [SerializeField] private Image overlay;
    [SerializeField] private float fadeDuration = 1f;

    public IEnumerator FadeIn()
    {
        overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, 1f);
        yield return overlay.DOFade(0f, fadeDuration).WaitForCompletion();
        overlay.raycastTarget = false;
    }
}
