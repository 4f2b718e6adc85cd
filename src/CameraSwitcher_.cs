/*
 * Enables one virtual camera in virtualCameras and disables the rest. At Start that camera is
 * primaryCamera; when a tagged collider enters the trigger, it is the first virtual camera found
 * on this object or its children.
 */
using Cinemachine;
using UnityEngine;

public class CameraSwitcher_ : MonoBehaviour
{
    public string triggerTag; // Тэг объекта, который активирует триггер
    public CinemachineVirtualCamera primaryCamera; // Исходная камера
    public CinemachineVirtualCamera[] virtualCameras; // Массив виртуальных камер

    private void Start()
    {
        SwitchToCamera(primaryCamera);
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(triggerTag))
        {
            CinemachineVirtualCamera targetCamera = GetComponentInChildren<CinemachineVirtualCamera>();
            SwitchToCamera(targetCamera);
        }
    }
    
    private void SwitchToCamera(CinemachineVirtualCamera targetCamera)
    {
        foreach(var camera in virtualCameras)
        {
            // A target that is not in the array leaves every listed camera disabled.
            camera.enabled = (camera == targetCamera);
        }
    }
}
