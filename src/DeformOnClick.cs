/*
 * Runs a two-stage hammering minigame on a skinned mesh. HandleDeformationRoutine slides the
 * object in, then waits for blend shapes 0 and 1 in turn to reach maxHits hits, with a
 * key-triggered flip between the stages. OnTriggerActivated counts hits, raises the current
 * shape's weight and thins the particles. After both stages the object slides away, raises
 * PartFinishedEvent and destroys itself. The routine and the hit handler share currentShapeIndex,
 * currentHits, maxHits and canDeform.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class DeformOnClick : MonoBehaviour, ITriggerHandler
{
    [Header("Deformation Settings")]
    [SerializeField] private int maxHits = 3;
    [SerializeField][Range(0, 1)] private float blendShapeMaxWeight = 1;
    [SerializeField] private int initialParticleCount = 20;
    [SerializeField] private float particleReductionPerHit = 0.05f;

    [Header("Animation Settings")]
    [SerializeField] private float moveBackDistance = 15f;
    [SerializeField] private float moveInDuration = 1.5f;
    [SerializeField] private float moveOutDuration = 2f;

    [Header("Particle Settings")]
    [SerializeField] private ParticleSystem deformationParticles;

    private SkinnedMeshRenderer skinnedMeshRenderer;
    /// <summary>
    /// Holds one accumulated weight per blend shape in the 0 to blendShapeMaxWeight range; it is
    /// multiplied by 100 when written, because blend shape weights use a 0 to 100 scale.
    /// </summary>
    private float[] currentBlendShapeWeights = new float[2];
    private int currentHits;
    private int currentShapeIndex;
    private float blendShapeWeightPerHit;
    private bool canDeform = true;
    private int currentParticleCount;
    
    //Event to invoke after finish display nails
    public static event Action PartFinishedEvent;
    public static event Action ShowAdviceEvent;
    public static event Action HideAdviceEvent;

    private void Awake()
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        currentParticleCount = initialParticleCount;
        //Get reduce weight value per hit
        blendShapeWeightPerHit = blendShapeMaxWeight / maxHits;

        if (deformationParticles == null)
        {
            Debug.LogWarning("Particle System not assigned. Attempting to find one.");
            deformationParticles = FindAnyObjectByType<ParticleSystem>();
        }
    }

    private void Start()
    {
        StartCoroutine(HandleDeformationRoutine());
    }
    
    //Apply damage to model on every hit
    public void OnTriggerActivated(Collider other)
    {
        // Hits beyond the stage limit are ignored until the routine resets currentHits for the
        // next stage.
        if (currentHits >= maxHits)
        {
            return;
        }

        // While the object flips between stages, hits play only the alternate hammer sound and are
        // not counted.
        if (!canDeform)
        {
            AudioManager.Instance.PlaySound(SoundEffectsType.Hammer, 1);
            return;
        }

        AudioManager.Instance.PlaySound(SoundEffectsType.Hammer, 0);
        
        currentHits++;
        ApplyDeformation();
        AdjustParticles();
        deformationParticles?.Play();
    }

    //Show corrupted model
    private void ApplyDeformation()
    {
        currentBlendShapeWeights[currentShapeIndex] += blendShapeWeightPerHit;
        float weightValue = currentBlendShapeWeights[currentShapeIndex] * 100;
        skinnedMeshRenderer.SetBlendShapeWeight(currentShapeIndex, weightValue);
    }

    //Adjust particles
    private void AdjustParticles()
    {
        // Each hit removes ceil(initial × reduction) particles, floored at 0, so 20 × 0.05 = 1 per
        // hit gives 20, 19, 18 and so on.
        currentParticleCount = Mathf.Max(0,
        currentParticleCount - Mathf.CeilToInt(initialParticleCount * particleReductionPerHit));

        if (deformationParticles == null) return;

        var main = deformationParticles.main;
        main.maxParticles = currentParticleCount;
    }

    //Destroy corrupted model after finish
    private System.Collections.IEnumerator HandleDeformationRoutine()
    {
        yield return transform
            .DOMoveZ(transform.position.z + moveBackDistance, moveInDuration)
            .SetEase(Ease.OutCubic)
            .WaitForCompletion();

        for (int i = 0; i < 2; i++)
        {
            currentShapeIndex = i;
            currentHits = 0;

            // Only the second stage waits for the key press and flip first; the first stage starts
            // right after the slide-in.
            if (currentShapeIndex > 0)
            {
                yield return StartCoroutine(WaitForKeyInput());
            }

            yield return new WaitUntil(() => currentHits >= maxHits);
        }

        yield return transform
            .DOMoveZ(transform.position.z + moveBackDistance, moveOutDuration)
            .SetEase(Ease.InExpo)
            .OnComplete(() =>
            {
                PartFinishedEvent?.Invoke();
                Destroy(gameObject);
            })
            .WaitForCompletion();
    }

    private IEnumerator WaitForKeyInput()
    {
        canDeform = false;
        ShowAdviceEvent?.Invoke();
        yield return new WaitUntil(() => Input.GetKey(KeyCode.R));
        HideAdviceEvent?.Invoke();
        // The second stage needs a single hit at full weight, so maxHits becomes 1 and the per-hit
        // weight equals the maximum.
        maxHits = 1;
        blendShapeWeightPerHit = blendShapeMaxWeight;

        yield return transform
        .DORotate(new Vector3(-180, transform.eulerAngles.y, -90), 0.5f)
        .SetEase(Ease.InOutExpo)
        .WaitForCompletion();
        
        // Hits count again only after the flip tween has completed.
        canDeform = true;
    }
}
