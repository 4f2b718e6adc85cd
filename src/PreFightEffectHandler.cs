/*
 * Shows an effect under an enemy. Each AutomaticInputHandler.PreFightEffectEvent sets the
 * Animator's IsAppear flag from the radius check and records the hit's transform, and Update then
 * keeps the effect under that transform.
 */
using UnityEngine;

public class PreFightEffectHandler : MonoBehaviour
{
    private const string IsAppear = "IsAppear";

    private Transform enemyTransform;

    private void Start()
    {
        AutomaticInputHandler.PreFightEffectEvent += SetState;
    }

    private void Update()
    {
        MoveUnderEnemy();
    }

    public void SetState(Collider hit, bool IsInRadius)
    {
        GetComponent<Animator>().SetBool(IsAppear, IsInRadius);

        // The transform is kept even when IsInRadius is false, so the effect keeps tracking while
        // it hides.
        enemyTransform = hit.transform;
    }

    private void MoveUnderEnemy()
    {
        if (enemyTransform != null)
        {
            gameObject.transform.position = new Vector3(enemyTransform.position.x, 0.03f, enemyTransform.position.z);
        }
    }
}
