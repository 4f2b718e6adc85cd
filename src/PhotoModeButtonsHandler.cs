/*
 * Hides the advice buttons while a screenshot is taken: on PhotoModeHandler.OnTakeScreenshot they
 * are deactivated and shown again 0.6 s later. The wait uses real time because photo mode may set
 * the time scale to zero.
 */
using System.Collections;
using UnityEngine;

public class PhotoModeButtonsHandler : MonoBehaviour
{
    [SerializeField] private GameObject[] adviceButtons;
    
    private void Start ()
    {
        PhotoModeHandler.OnTakeScreenshot += HandleButtons;
    }

    private void HandleButtons()
    {
        SetButtonsAppearance(false);
        StartCoroutine(WaitCoroutine());
    }

    private IEnumerator WaitCoroutine()
    {
        yield return new WaitForSecondsRealtime(0.6f);
        SetButtonsAppearance(true);
    }

    private void SetButtonsAppearance(bool isActive)
    {
        if (adviceButtons == null)
        {
            return;
        }

        foreach (GameObject button in adviceButtons)
        {
            button.gameObject.SetActive(isActive);
        }
    }

    private void OnDestroy()
    {
        PhotoModeHandler.OnTakeScreenshot -= HandleButtons;
    }
}
