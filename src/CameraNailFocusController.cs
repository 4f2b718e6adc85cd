/*
 * Moves a Cinemachine virtual camera through a list of view points, one step for every four nails
 * reported finished through MoveOnClick.OnNailFinished. The move is a DOTween tween, and isMoving
 * blocks a new move until the current one completes.
 */
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class CameraNailFocusController : MonoBehaviour
{
    [Header("Camera")]
    [SerializeField] private CinemachineVirtualCamera virtualCamera;

    [Header("Transition Settings")]
    [SerializeField] private float moveDuration = 5f;
    [SerializeField] private Ease moveEase = Ease.InOutExpo;

    [Header("View Targets")]
    [SerializeField] private List<Transform> viewPoints = new List<Transform>();
    
    private int currentIndex;
    [SerializeField] private int numberOfCompletedNails;
    private bool isMoving = false;
    
    
    private void Awake()
    {
        if (virtualCamera == null)
            virtualCamera = GetComponent<CinemachineVirtualCamera>();
    }

    private void OnEnable()
    {
        MoveOnClick.OnNailFinished += HandleNailFinished;
    }

    private void OnDisable()
    {
        MoveOnClick.OnNailFinished -= HandleNailFinished;
    }

    private void HandleNailFinished()
    {
        numberOfCompletedNails++;
        // Finishes that arrive during a move still count, but a blocked move is only tried again
        // on a later finish.
        if (numberOfCompletedNails >= 4)
        {
            MoveToNextNail();
        }
    }
    
    private void MoveToNextNail()
    {
        if (isMoving || viewPoints.Count == 0) return;

        Transform targetPoint = viewPoints[currentIndex];
        // The index wraps, so after the last view point the next move goes back to the first; with
        // 3 points the order is 0, 1, 2, 0.
        currentIndex = (currentIndex + 1) % viewPoints.Count;

        Vector3 targetPos = targetPoint.position;

        isMoving = true;

        virtualCamera.transform
            .DOMove(targetPos, moveDuration)
            .SetEase(moveEase)
            .OnComplete(() => {
                isMoving = false;
                numberOfCompletedNails -= 4;
            });
    }
}
