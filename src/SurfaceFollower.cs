/*
 * Keeps the object 0.1 above whatever surface on the chosen layers lies below it, every frame.
 */
using UnityEngine;

public class SurfaceFollower : MonoBehaviour
{
    [SerializeField] private LayerMask surfaceLayerName; // Провідна поверхня (земля, платформа для стрибків тощо)

    void Update()
    {
        AdjustHeight();
    }

    private void AdjustHeight()
    {
        // Starting one unit up still hits a surface the object has sunk into; with no hit, the
        // height is unchanged.
        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out RaycastHit hit, Mathf.Infinity, surfaceLayerName))
        {
            transform.position = new Vector3(transform.position.x, hit.point.y + 0.1f, transform.position.z);
        }
    }
}
