/*
 * Turns CinemachineCollider obstacle avoidance on while this object overlaps any trigger collider
 * on the named layer, and off once it has left all of them.
 */
using Cinemachine;
using UnityEngine;

public class DynamicAvoidObstacles : MonoBehaviour
{
    [SerializeField] string targetLayerName = "CameraCollider"; // Имя целевого слоя

    private CinemachineCollider cinemachineCollider;
    private int isInTrigger1 = 0;
    private int isInTrigger2 = 0;

    private void Start()
    {
        cinemachineCollider = GetComponent<CinemachineVirtualCamera>().GetComponent<CinemachineCollider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer(targetLayerName))
        {
            isInTrigger1++;
            cinemachineCollider.m_AvoidObstacles = true;
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer(targetLayerName))
        {
            isInTrigger2++;
        }
    }

    void Update()
    {
        // isInTrigger1 counts enters and isInTrigger2 counts exits on that layer, so they are
        // equal only when no such collider is still overlapping. With two entered and one left,
        // avoidance stays on.
        if (isInTrigger1 == isInTrigger2)
        {
            cinemachineCollider.m_AvoidObstacles = false;
        }
        else
        {
            cinemachineCollider.m_AvoidObstacles = true;

        }
    }
}
