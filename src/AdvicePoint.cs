/*
 * Each physics step, spawns the prefab at this point when any collider on the chosen layers is
 * inside the search radius, and calls HideImage on its AdviceImage once none remain. The stored
 * reference stops a second copy spawning while one is tracked. An optional plot arc gate limits
 * when the check runs, and isDestroy removes this object after the first hide.
 */
using UnityEngine;

public class AdvicePoint : MonoBehaviour
{
    [SerializeField] private LayerMask layerMask;
    [SerializeField] private float searchingRadius;
    [SerializeField] private GameObject prefab;
    [SerializeField] private bool showPlotArchType;
    [SerializeField] private EventManager.PlotArcTypes plotArchType;
    [SerializeField] private bool isDestroy;

    private GameObject instantiatedPrefab;

    void FixedUpdate()
    {
        CheckForPlayer();
    }

    private void CheckForPlayer()
    {
        // While the gate is on and the arc differs, the check is skipped, so a tracked prefab is
        // neither hidden nor replaced.
        if(showPlotArchType && EventManager.GetCurrentArchType() != plotArchType)
            return;

        Collider[] hitColliders =
            Physics.OverlapSphere(transform.position, searchingRadius, layerMask);

        if (hitColliders.Length != 0 && instantiatedPrefab == null)
        {
            instantiatedPrefab = Instantiate(prefab, transform.position, prefab.transform.rotation);
        }
        else if(hitColliders.Length == 0 && instantiatedPrefab != null)
        {
            instantiatedPrefab.GetComponent<AdviceImage>().HideImage();
            instantiatedPrefab = null;

            if (isDestroy)
                Destroy(gameObject);
        }
    }
}
