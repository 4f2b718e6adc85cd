/*
 * Tilts a Cinemachine virtual camera toward the mouse and shakes it when the forge hammer raises
 * its camera event. Awake caches the camera transform, its starting local rotation and the screen
 * center. Each Update turns the mouse position into a normalized offset from that center. It then
 * eases the camera's local rotation toward the starting rotation plus a tilt scaled by that
 * offset. The shake tweens this component's own transform position, while the tilt writes to the
 * camera transform's local rotation.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class CursorCameraFollow : MonoBehaviour
{
    [Header("<color=yellow>Rotation Settings</color>")]
    [SerializeField] private float maxRotationX = 5f;
    [SerializeField] private float maxRotationY = 5f;
    [SerializeField] private float smoothSpeed = 5f;

    [Header("<color=red>Shake Settings</color>")]
    [SerializeField] private float duration = 0.5f;
    [SerializeField] private float strength = 1f;
    [SerializeField] private int vibrato = 10;
    [SerializeField] private float randomness = 90f;

    private Transform camTransform;
    private CinemachineVirtualCamera virtualCamera;
    private Quaternion initialRotation;
    private Vector3 originalPosition;
    private bool isShaking;

    private Vector2 screenCenter;
    private int lastScreenWidth;
    private int lastScreenHeight;

    private void Awake()
    {
        virtualCamera = GetComponent<CinemachineVirtualCamera>();

        if (!TryInitialize())
            return;

        CacheScreenCenter();
        if (Input.GetKeyDown(KeyCode.M)) ApllyShakeEffect();
    }

    private void OnEnable()
    {
        ForgeHammerHandler.PerformCameraEffect += ApllyShakeEffect;
    }

    private void OnDisable()
    {
        ForgeHammerHandler.PerformCameraEffect -= ApllyShakeEffect;
    }

    private void Update()
    {
        UpdateScreenCenterIfNeeded();
        Vector2 offset = GetClampedMouseOffset();
        ApplyCameraRotation(offset);
    }

    // Apply and shake camera
    private void ApllyShakeEffect()
    {
        // A hit during a shake keeps the position from before the first one.
        if (!isShaking)
            originalPosition = transform.position;
        isShaking = true;

        // Kills any running tween on this transform so a new shake does not stack on an earlier
        // shake or return move.
        transform.DOKill();
        
        // After shaking, the object tweens back to originalPosition over 0.5 s, and only then is
        // isShaking cleared.
        transform.DOShakePosition(duration, strength, vibrato, randomness).OnComplete(() => transform.DOMove(originalPosition, 0.5f).OnComplete(() => isShaking = false));
    }

    
    // try get cameratransform and inital rotation
    private bool TryInitialize()
    {
        camTransform = virtualCamera.VirtualCameraGameObject.transform;
        initialRotation = camTransform.localRotation;
        return true;
    }

    private void CacheScreenCenter()
    {
        screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
    }

    private void UpdateScreenCenterIfNeeded()
    {
        if (Screen.width != lastScreenWidth || Screen.height != lastScreenHeight)
        {
            CacheScreenCenter();
        }
    }

    private Vector2 GetClampedMouseOffset()
    {
        // The offset is divided per axis by the center, so a screen corner maps to about (1, 1).
        // ClampMagnitude then caps the length at 1, so that corner becomes about (0.71, 0.71).
        return Vector2.ClampMagnitude(((Vector2)Input.mousePosition - screenCenter) / screenCenter, 1);
    }

    // rotate camera, depending on mouse position
    private void ApplyCameraRotation(Vector2 offset)
    {
        float xRotation = -offset.y * maxRotationX;
        float yRotation = offset.x * maxRotationY;

        Quaternion targetRotation = initialRotation * Quaternion.Euler(xRotation, yRotation, 0);
        // The lerp factor is deltaTime times smoothSpeed; for example, 0.016 × 5 = 0.08 closes
        // about 8% of the remaining gap per frame. With the negated y, moving the mouse up pitches
        // the camera up.
        camTransform.localRotation = Quaternion.Lerp(camTransform.localRotation, targetRotation, Time.deltaTime * smoothSpeed);
    }
}
