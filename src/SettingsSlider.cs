/*
 * Maps a UI slider to the project's quality levels: when HandleGraphicSlider runs, slider values
 * 0, 1 and 2 select the quality level with the same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsSlider : MonoBehaviour
{
    private Slider slider;

    private void Start()
    {
        slider = GetComponent<Slider>();
    }

    private void Update()
    {
    }

    public void HandleGraphicSlider()
    {
        // Any other value, such as 1.5 on a non-whole-number slider, leaves quality unchanged.
        switch (slider.value)
        {
            case 0:
                QualitySettings.SetQualityLevel(0);
                break;
            case 1:
                QualitySettings.SetQualityLevel(1);
                break;
            case 2:
                QualitySettings.SetQualityLevel(2);
                break;
        }
    }
}
