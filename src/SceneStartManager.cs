/*
 * A second after Start, plays the timeline and launches the UI fade-in and first-music coroutines
 * on their own components, so each one runs under that component's lifetime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

public class SceneStartManager : MonoBehaviour
{
    public PlayableDirector playableDirector;
    public UIFadeOut2 UIFadeOut2;
    public MusicPlayManager MusicPlayManager;
    private void Start()
    {
        StartCoroutine(StartTheScene());
    }
    public IEnumerator StartTheScene()
    {
        yield return new WaitForSeconds(1f);
        playableDirector.Play();
        UIFadeOut2.StartCoroutine(UIFadeOut2.FadeIn());
        MusicPlayManager.StartCoroutine(MusicPlayManager.FirstPlay());
    }
}
