/*
 * On each interaction attempt from EventManager, checks whether any collider on the chosen layers
 * is within the search radius. If so, it activates the player's hat, raises EnableHat and plays a
 * two-step scale tween on the photo mode panel, then destroys itself. OnDestroy removes the
 * subscription made in Start, so a destroyed object stops receiving interaction events.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class QuestHat : MonoBehaviour
{
    [SerializeField] private GameObject playerHat;
    [SerializeField] private RectTransform photoMode;
    [Space(10)]
    [SerializeField] private LayerMask layerMask;
    [SerializeField] private float searchingRadius;

    public static event Action EnableHat;

    private void Start()
    {
        EventManager.TriedToInteract += SetupHat;
    }

    private bool IsPlayerInZone()
    {
        Collider[] hitColliders =
            Physics.OverlapSphere(transform.position, searchingRadius, layerMask);

        if (hitColliders.Length != 0)
        {
            return true;
        }

        return false;
    }

    private void SetupHat()
    {
        if (IsPlayerInZone())
        {
            playerHat.gameObject.SetActive(true);
            EnableHat?.Invoke();

            // Pops the panel up to scale 2, then settles it at 1.4, each step taking 0.5 s.
            // Destroy runs only after both tweens complete.
            photoMode.DOScale(2f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                photoMode.DOScale(1.4f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    Destroy(gameObject);
                });
            });
        }
    }

    private void OnDestroy()
    {
        EventManager.TriedToInteract -= SetupHat;
    }
}
