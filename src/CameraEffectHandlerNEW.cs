/*
 * Drives a camera in a fixed order each LateUpdate. Horizontal mouse movement orbits it around a
 * pivot, it then eases toward a follow target plus an offset, and the scroll wheel moves a
 * Cinemachine tracked dolly along its path. Rotation also turns the follow offset, so the follow
 * step keeps the orbited angle instead of pulling the camera back.
 */
using UnityEngine;
using Cinemachine;

public class CameraEffectHandlerNEW : MonoBehaviour
{
    [Header("Rotation Settings")]
    public Transform pivotPoint;
    public float rotationSpeed = 5f;
    [Header("Smooth Rotation Settings")]
    public float rotationSmoothSpeed = 5f;
    private Quaternion targetRotation;


    [Header("Follow Settings")]
    public Transform followTarget;
    public Vector3 followOffset = new Vector3(0, 5, -10);
    public float followSmoothSpeed = 5f;


    [Header("Zoom Settings")]
    public CinemachineVirtualCamera virtualCamera;
    public float zoomSpeed = 2f;
    public float minPathPosition = 0f;
    public float maxPathPosition = 1f;
    private CinemachineTrackedDolly dolly;

    void Start()
    {
        targetRotation = transform.rotation;
        dolly = virtualCamera.GetCinemachineComponent<CinemachineTrackedDolly>();
    }

    void LateUpdate()
    {
        HandleRotation();
        HandleFollow();
        HandleZoom();
    }

    void HandleRotation()
    {
        float mouseX = Input.GetAxis("Mouse X");

        if (Mathf.Abs(mouseX) > 0.01f)
        {
            // For example, a Mouse X of 2 with rotationSpeed 5 gives a 10 degree turn about the
            // world up axis. The same turn is applied to the position around the pivot, to the
            // target rotation and to the follow offset.
            Quaternion rotation = Quaternion.AngleAxis(mouseX * rotationSpeed, Vector3.up);

            Vector3 offsetFromPivot = transform.position - pivotPoint.position;

            Vector3 rotatedOffset = rotation * offsetFromPivot;

            Vector3 newPosition = pivotPoint.position + rotatedOffset;

            targetRotation = rotation * targetRotation;
            followOffset = rotation * followOffset;

            transform.position = newPosition;
        }

        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotationSmoothSpeed);
    }



    void HandleFollow()
    {
        if (followTarget == null) return;

        Vector3 desiredPosition = followTarget.position + followOffset;
        transform.position = Vector3.Lerp(transform.position, desiredPosition, Time.deltaTime * followSmoothSpeed);
    }

    void HandleZoom()
    {
        // Returns early when the virtual camera has no tracked dolly body.
        if (dolly == null) return;

        float scroll = Input.GetAxis("Mouse ScrollWheel");

        if (Mathf.Abs(scroll) > 0.01f)
        {
            // The path position is clamped between minPathPosition and maxPathPosition, which are
            // 0 and 1 by default.
            dolly.m_PathPosition = Mathf.Clamp(dolly.m_PathPosition + scroll * zoomSpeed, minPathPosition, maxPathPosition);
        }
    }
}
