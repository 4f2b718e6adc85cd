using Cinemachine;
using UnityEngine;

public class CameraRotater : MonoBehaviour
{
    public CinemachineVirtualCamera virtualCamera; // Virtual Camera
    public Transform player; // Player
    public float maxAngle = 10f; // Max angle of rotation

    private Quaternion initialRotation; // Initial rotation of the camera

    void Start()
    {
        initialRotation = virtualCamera.transform.rotation; // Saving the initial rotation of the camera
    }

    void LateUpdate()
    {
        Quaternion targetRotation = Quaternion.LookRotation(player.position - virtualCamera.transform.position, Vector3.up);

        if (Quaternion.Angle(initialRotation, targetRotation) > maxAngle)
        {
            targetRotation = Quaternion.RotateTowards(initialRotation, targetRotation, maxAngle);
        }

        virtualCamera.transform.rotation = targetRotation;
    }
}
