/*
 * Plays a hit reaction on a tower's Animator whenever a nail or the forge hammer reports a hit.
 * Start hooks ShakeCamera onto the static PerformCameraEffect events of MoveOnClick and
 * ForgeHammerHandler. OnDestroy unhooks it again, so the static events do not keep a reference to
 * a destroyed handler. ChangeFiedlOfView separately tweens the virtual camera's field of view.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class HammerCameraEffectHandler : MonoBehaviour
{
    private CinemachineVirtualCamera virtualCamera;
    [SerializeField] Animator animator;
    [SerializeField] GameObject tower;

    [SerializeField] private float shakeDuration = 0.2f;
    [SerializeField] private float shakeStrength = 0.5f;
    [SerializeField] private int shakeVibrato = 5;
    [SerializeField] private float shakeRandomness = 20f; 

    void Start()
    {  
        MoveOnClick.PerformCameraEffect += ShakeCamera;
        ForgeHammerHandler.PerformCameraEffect += ShakeCamera;
        virtualCamera = gameObject.GetComponent<CinemachineVirtualCamera>();
        // This replaces any Animator set in the Inspector with the first Animator found under
        // tower.
        animator = tower.GetComponentInChildren<Animator>();
    }

    public void ShakeCamera()
    {
        // HitFalse1 clears this flag when the animation state that carries it is entered.
        animator.SetBool("IsHitBABABA", true);
    }

    public void ChangeFiedlOfView()
    {
        // Runs two steps one after the other: 0.5 seconds to 55 degrees, then, once that finishes,
        // 0.1 seconds to 53 degrees.
        DOTween.To(() => virtualCamera.m_Lens.FieldOfView, x => virtualCamera.m_Lens.FieldOfView = x, 55, 0.5f)
            .SetEase(Ease.InOutQuad)
            .OnComplete(() => 
            {
                DOTween.To(() => virtualCamera.m_Lens.FieldOfView, x => virtualCamera.m_Lens.FieldOfView = x, 53, 0.1f)
                         .SetEase(Ease.InOutQuad);

            });
        
    }

    private void OnDestroy()
    {
        MoveOnClick.PerformCameraEffect -= ShakeCamera;
        ForgeHammerHandler.PerformCameraEffect -= ShakeCamera;
    }
}
