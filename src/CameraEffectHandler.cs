using UnityEngine;
using Cinemachine;
public class CameraEffectHandler : MonoBehaviour
{
    /// <summary>
    /// Each listed key sets the framing distance to 34 when pressed and back to 17 when released,
    /// replacing whatever the scroll wheel had set.
    /// </summary>
    [SerializeField] private KeyCode[] _keyCodes;
    [SerializeField] private float zoomSpeed = 2f;
    [SerializeField] private float minZoomDistance = 10f;
    [SerializeField] private float maxZoomDistance = 50f;

    private CinemachineVirtualCamera _camera;
    private CinemachineFramingTransposer _framingTransposer;
    public CinemachineVirtualCamera virtualCamera;
    /// <summary>
    /// Caches the framing transposer from the virtual camera on this object; if either is missing,
    /// zooming and key distance changes do nothing, since both return on a null transposer.
    /// </summary>
    private void Start()
    {
        _camera = GetComponent<CinemachineVirtualCamera>();
        if (_camera != null)
        {
            _framingTransposer = _camera.GetCinemachineComponent<CinemachineFramingTransposer>();
        }
        else
        {
            Debug.LogError("CinemachineVirtualCamera ?? ?????? ?? ???????!");
        }
    }

    private void Update()
    {
        RotateCamera();
        ZoomCamera();
    }

    private void RotateCamera()
    {
        // Orbiting and key handling run only while the public virtualCamera has a LookAt target;
        // this checks that field, not the camera cached in Start.
        if (virtualCamera.LookAt != null)
        {
            float mouseX = Input.GetAxis("Mouse X");

            _camera.transform.RotateAround(this.transform.position, Vector3.up, mouseX*6.5f); // 수평 회전

            foreach (KeyCode key in _keyCodes)
            {
                if (Input.GetKeyDown(key)) // 키를 처음 눌렀을 때
                {
                    SetCameraDistance(true);
                }
                else if (Input.GetKeyUp(key)) // 키에서 손을 뗐을 때
                {
                    SetCameraDistance(false);
                }
            }
        }
    }

    private void ZoomCamera()
    {
        if (_framingTransposer == null) return;

        float scroll = Input.GetAxis("Mouse ScrollWheel"); // 마우스 스크롤 감지
        // Scroll input below 0.01 is ignored as noise.
        if (Mathf.Abs(scroll) > 0.01f)
        {
            // Scrolling up shortens the distance: distance 20, scroll 0.1 and zoomSpeed 2 give
            // 19.8, kept within the min and max.
            _framingTransposer.m_CameraDistance = Mathf.Clamp(
                _framingTransposer.m_CameraDistance - scroll * zoomSpeed,
                minZoomDistance,
                maxZoomDistance
            );
        }
    }

    private void SetCameraDistance(bool isPressed)
    {
        if (_framingTransposer == null) return;

        // These fixed values skip the zoom clamp.
        _framingTransposer.m_CameraDistance = isPressed ? 34 : 17;
    }
}
