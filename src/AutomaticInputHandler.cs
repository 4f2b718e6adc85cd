using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reports the nearest enemy within searchingRadius each frame, and the last one once when none is left.
/// </summary>
public class AutomaticInputHandler : MonoBehaviour
{
    [SerializeField] private LayerMask enemyLayerMask;
    [SerializeField] private float searchingRadius;

    public static event Action<Collider, bool> PreFightEffectEvent;

    private Collider lastEnemy;

    private void Update()
    {
        Collider[] enemies = Physics.OverlapSphere(transform.position, searchingRadius, enemyLayerMask);

        if (enemies.Length != 0)
        {
            lastEnemy = enemies.OrderBy(enemy => Vector3.Distance(transform.position, enemy.transform.position)).First();
            PreFightEffectEvent?.Invoke(lastEnemy, true);
        }
        else if (lastEnemy != null)
        {
            PreFightEffectEvent?.Invoke(lastEnemy, false);
            lastEnemy = null;
        }
    }
}
