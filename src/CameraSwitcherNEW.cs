/*
 * When a collider tagged triggerTag enters this trigger, activates the first camera in
 * VirtualCameras and deactivates the rest.
 */
using UnityEngine;
using Cinemachine;

public class CameraSwitcherNEW : MonoBehaviour
{
    public string triggerTag; // Тэг объекта, который активирует триггер
    public CinemachineVirtualCamera[] VirtualCameras; // Ссылка на виртуальные камеры

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(triggerTag))
        {
            // Only the first array element is ever chosen.
            CinemachineVirtualCamera targetCamera = VirtualCameras[0]; 

            if (targetCamera != null)
            {
                SwitchToCamera(targetCamera);
            }
            else
            {
                Debug.LogError("SukaBlyatNahuiBlyat!!!!!!Gde Kamera To Nahui???????");
            }
        }
    }

    private void SwitchToCamera(CinemachineVirtualCamera targetCamera)
    {
        // Every camera is deactivated first and then the target is reactivated, so only the target
        // ends up active.
        foreach (var camera in VirtualCameras)
        {
            camera.gameObject.SetActive(false);
        }

        targetCamera.gameObject.SetActive(true);
    }
}
