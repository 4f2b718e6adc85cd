/*
 * Each press of the Q key plays the AudioSource attached to the same GameObject.
 */
using UnityEngine;

public class TestAudioPlayer : MonoBehaviour
{
    private AudioSource m_AudioSource;

    private void Start()
    {
        m_AudioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_AudioSource.Play();
        }
    }
}
