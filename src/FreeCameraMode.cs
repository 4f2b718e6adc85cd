/*
 * Lets the player fly a Cinemachine virtual camera. Movement axes move it, holding the right mouse
 * button turns it, and the scroll wheel changes the field of view. Start caches the camera's
 * transform and its starting FOV. If no camera is assigned, Start logs an error and returns before
 * caching anything. Movement and zoom use unscaled time, so they still respond when Time.timeScale
 * is zero.
 */
using UnityEngine;
using Cinemachine;

public class FreeCameraMode : MonoBehaviour
{
    public float moveSpeed = 10f;
    public float rotationSpeed = 3f;
    public float zoomSpeed = 2f;
    public float minZoom = 10f;
    public float maxZoom = 60f;
    public float sprintMultiplier = 2f;
    public float smoothTime = 0.2f;

    public CinemachineVirtualCamera virtualCamera;

    private Transform cameraTransform;
    private Vector3 velocity = Vector3.zero;
    private Vector3 rotation = Vector3.zero;
    private float currentZoom;
    private float lastRealTime;

    void Start()
    {
        if (virtualCamera == null)
        {
            Debug.LogError("Cinemachine Virtual Camera is not assigned!");
            return;
        }

        cameraTransform = virtualCamera.transform;
        currentZoom = virtualCamera.m_Lens.FieldOfView;
        lastRealTime = Time.realtimeSinceStartup;

    }

    void Update()
    {
        HandleMovement();
        HandleRotation();
        HandleZoom();
    }

    private void HandleMovement()
    {
        float deltaTime = Time.unscaledDeltaTime;

        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");
        float speedMultiplier = Input.GetKey(KeyCode.LeftShift) ? sprintMultiplier : 1f;

        // Normalizing keeps diagonal input as fast as straight input. With no input the direction
        // is the zero vector and the camera stays put.
        Vector3 moveDirection = (cameraTransform.right * horizontal + cameraTransform.forward * vertical).normalized;
        Vector3 targetPosition = cameraTransform.position + moveDirection * moveSpeed * speedMultiplier * deltaTime;

        // Lerp uses a fixed fraction rather than time, so the camera covers smoothTime of one
        // frame's step. With moveSpeed 10 at 60 fps the step is about 0.167, and the camera moves
        // about 0.033 per frame.
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, targetPosition, smoothTime);
    }

    private void HandleRotation()
    {
        if (Input.GetMouseButton(1))
        {
            float mouseX = Input.GetAxis("Mouse X") * rotationSpeed;
            float mouseY = Input.GetAxis("Mouse Y") * rotationSpeed;

            // Mouse Y drives pitch (x) and Mouse X drives yaw (y). Subtracting makes moving the
            // mouse up tilt the view up.
            rotation.x -= mouseY;
            rotation.y += mouseX;
            // Pitch is held within ±89 degrees so the view never flips over the vertical.
            rotation.x = Mathf.Clamp(rotation.x, -89f, 89f);

            cameraTransform.rotation = Quaternion.Euler(rotation);
        }
    }

    private void HandleZoom()
    {
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        // Scrolling forward gives a positive value, which lowers the FOV and zooms in. The target
        // is then held between minZoom and maxZoom, 10 to 60 by default.
        currentZoom -= scroll * zoomSpeed;
        currentZoom = Mathf.Clamp(currentZoom, minZoom, maxZoom);

        // The lens FOV eases toward the clamped target, covering about ten times the frame's
        // unscaled time of the remaining gap each frame.
        virtualCamera.m_Lens.FieldOfView = Mathf.Lerp(virtualCamera.m_Lens.FieldOfView, currentZoom, Time.unscaledDeltaTime * 10f);
    }
}
