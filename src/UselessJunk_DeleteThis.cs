/*
 * Plays a clip many times over. It loads the clip into the AudioSource, starts and stops it once,
 * waits 0.1 s, then fires playedXTimes layered one-shot copies 0.01 s apart.
 */
using System.Collections;
using UnityEngine;

public class UselessJunk_DeleteThis : MonoBehaviour
{
    [SerializeField] private int playedXTimes;
    [SerializeField] private AudioClip music;
    [SerializeField] private AudioSource audioSource;

    private void Start()
    {
        StartCoroutine(PlayMusicMultipleTimes());
    }

    public IEnumerator PlayMusicMultipleTimes()
    {
        audioSource.clip = music;
        audioSource.Play();
        audioSource.Stop();

        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < playedXTimes; i++)
        {
            audioSource.PlayOneShot(music);

            yield return new WaitForSeconds(0.01f);
        }
    }
}
