/*
 * Fills an Image's fillAmount by one step each time MoveOnClick reports a finished nail or
 * DeformOnClick reports a finished part. The step is 1 divided by totalAmountOfHits. For forge
 * work, Awake works out that total by adding up amountOfHits across every MoveOnClick in the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MiniGameProgressBar : MonoBehaviour
{
    [SerializeField] private int totalAmountOfHits;
    [SerializeField] private bool isForgeWork;

    private Image progressBar;
    private float progressPerClick;

    void Awake()
    {
        progressBar = GetComponent<Image>();

        if (isForgeWork)
        {
            totalAmountOfHits = CalculateTotalHitsFromNails();
        }

        // For example, 4 nails of 5 hits each give 20, so each step adds 0.05. A total of zero
        // gives a step of zero, which avoids dividing by zero.
        progressPerClick = totalAmountOfHits > 0 ? 1f / totalAmountOfHits : 0f;
    }

    private void OnEnable()
    {
        MoveOnClick.OnNailFinished += ApplyProgressOnBar;
        DeformOnClick.PartFinishedEvent += ApplyProgressOnBar;
    }

    private void OnDisable()
    {
        MoveOnClick.OnNailFinished -= ApplyProgressOnBar;
        DeformOnClick.PartFinishedEvent -= ApplyProgressOnBar;
    }


    private int CalculateTotalHitsFromNails()
    {
        int totalHits = 0;
        // FindObjectsOfType finds only active objects present when Awake runs, so nails created
        // later are not counted.
        MoveOnClick[] nails = FindObjectsOfType<MoveOnClick>();
        foreach (MoveOnClick nail in nails)
        {
            totalHits += nail.amountOfHits;
        }
        return totalHits;
    }


    private void ApplyProgressOnBar()
    {

        // Clamp01 keeps the fill from going above 1 when there are more events than the expected
        // total.
        float newProgress = Mathf.Clamp01(progressBar.fillAmount + progressPerClick);

        progressBar
            .DOFillAmount(newProgress, 0.15f)
            .SetEase(Ease.OutQuad);
    }



}
