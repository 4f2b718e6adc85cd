/*
 * PauseLookAt clears the virtual camera's LookAt target for three seconds and then restores the
 * target captured in Start.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;

public class CameraStopper : MonoBehaviour
{
    public CinemachineVirtualCamera virtualCamera;
    private GameObject CameraTrack;

    void Start()
    {
        CameraTrack = virtualCamera.LookAt.gameObject;
    }

    public IEnumerator PauseLookAt()
    {
        virtualCamera.LookAt = null;

        yield return new WaitForSeconds(3f);

        virtualCamera.LookAt = CameraTrack.transform;
    }
}
