// Stand-in for the game engine's audio (UnityEngine.AudioClip, AudioSource), written from the game's calls; there is no sound device.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        double until = double.NegativeInfinity;

        /// For a host to read: every clip started by Play or PlayOneShot, in order.
        public readonly List<AudioClip> played = new List<AudioClip>();
        /// For a host to read: how many PlayOneShot calls there were.
        public int oneShots { get; private set; }

        /// True from Play until Stop or until the clip's length has passed in scaled time.
        public bool isPlaying => Time.now < until;

        public void Play()
        {
            if (clip == null) return;
            played.Add(clip);
            until = Time.now + clip.length;
        }

        public void Stop() => until = double.NegativeInfinity;

        public void PlayOneShot(AudioClip clip)
        {
            oneShots++;
            if (clip != null) played.Add(clip);
        }
    }
}
