/*
 * Shows or hides the slider when ImpulseRotation raises JugRotationEvent, and each frame drives
 * the jug Animator's Blend parameter from the slider value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderHandler : MonoBehaviour
{
    [SerializeField] private Slider slider;

    private Animator jugAnimator;

    private void Start()
    {
        ImpulseRotation.JugRotationEvent += SetSliderState;

        jugAnimator = FindObjectOfType<ImpulseRotation>()?.GetComponentInChildren<Animator>();
    }

    private void SetSliderState(bool sliderState) => slider.gameObject.SetActive(sliderState);

    private void Update()
    {
        // Divides by 5, so a slider value of 2.5 gives a Blend of 0.5.
        float normalizedSliderValue = slider.value / 5;
        jugAnimator?.SetFloat("Blend", normalizedSliderValue);
    }

    private void OnDestroy()
    {
        ImpulseRotation.JugRotationEvent -= SetSliderState;
    }
}
