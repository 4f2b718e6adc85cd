/*
 * Keeps this object at its starting local offset from a target, rotated with the target, and pulls
 * it in toward the target when an obstacle layer would overlap it.
 */
using UnityEngine;

public class CameraCollisionHandler : MonoBehaviour
{
    public Transform target;
    public LayerMask obstacleLayer;
    public float adjustmentSpeed = 5f;
    public float collisionRadius = 0.5f;
    private Vector3 defaultPosition;

    void Start()
    {
        if (target == null)
        {
            Debug.LogError("Не задан объект для слежения.");
            this.enabled = false;
            return;
        }
        defaultPosition = transform.localPosition;
    }

    void LateUpdate()
    {
        Vector3 desiredPosition = target.position + target.TransformDirection(defaultPosition);
        Vector3 directionToCamera = desiredPosition - target.position;
        RaycastHit hit;

        // The raycast runs only when a sphere of collisionRadius at the desired spot touches an
        // obstacle. The camera is then placed collisionRadius short of the hit point, on the line
        // from the target.
        if (Physics.CheckSphere(desiredPosition, collisionRadius, obstacleLayer))
        {
            if (Physics.Raycast(target.position, directionToCamera.normalized, out hit, directionToCamera.magnitude, obstacleLayer))
            {
                desiredPosition = hit.point - (directionToCamera.normalized * collisionRadius);
            }
        }

        transform.position = Vector3.Lerp(transform.position, desiredPosition, Time.deltaTime * adjustmentSpeed);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, collisionRadius);
    }
}
