/*
 * Fades a gradient background in 2.5 s after start. When the nails mini-game ends, it fades the
 * background out and sends the hammer off. The subscription follows this object's enable state.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class SceneTransitionEffect : MonoBehaviour
{
    [Range(0, 1)]
    [SerializeField] private float backgroundIntencity = 0.8f;
    [SerializeField] private SpriteRenderer gradientBackground;
    [SerializeField] private ForgeHammerHandler hammer;
    [SerializeField] private MiniGameProgressBar miniGameProgressBar;
    void Start()
    {
        StartCoroutine(SceneReveal());
    }

    private void DoFadeOut()
    {
        StartCoroutine(SceneHide());
    }

    private IEnumerator SceneReveal()
    {
        yield return new WaitForSeconds(2.5f);
        gradientBackground.DOFade(backgroundIntencity, 1f);
    }
    

    private IEnumerator SceneHide()
    {
        gradientBackground.DOFade(0.0f, 1f);
        Transform hammerTransform = hammer.transform;
        // Only the ForgeHammerHandler component is destroyed. Its transform stays and is tweened
        // to 50 units right of this object over 1.5 s.
        Destroy(hammer);
        hammerTransform.DOMoveX(transform.position.x + 50f, 1.5f).SetEase(Ease.InExpo);
    
        yield return null;
    }

    private void OnEnable()
    {
        NailsHandler.EndNailsMiniGame += DoFadeOut;
    }

    private void OnDisable()
    {
        NailsHandler.EndNailsMiniGame -= DoFadeOut;
    }
}
