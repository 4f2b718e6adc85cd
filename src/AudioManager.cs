/*
 * Plays sound effects through one shared AudioSource, keyed by SoundEffectsType. The Instance
 * getter finds an AudioManager in the scene or creates one, then calls Initialize. Initialize
 * keeps the object across scene loads, makes sure an AudioSource exists and copies the inspector
 * entries into a lookup dictionary. Both PlaySound overloads look up the type, set the source
 * pitch and play a clip with PlayOneShot. One overload picks the clip at random and the other
 * picks it by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


public class AudioManager : MonoBehaviour
{
  private static AudioManager instance;
  [SerializeField] private List<SoundEffectEntry> soundEffectEntries = new List<SoundEffectEntry>();

  private Dictionary<SoundEffectsType, SoundEffectData> soundEffectsDict = new Dictionary<SoundEffectsType, SoundEffectData>();
  private AudioSource audioSource;
  private bool isInitialized = false;

  public static AudioManager Instance
  {
    get
    {
      if (instance == null)
      {
        instance = FindObjectOfType<AudioManager>();
        if (instance == null)
        {
          GameObject go = new GameObject("AudioManager");
          instance = go.AddComponent<AudioManager>();
        }
        instance.Initialize();
      }
      return instance;
    }
  }
void Initialize()
    {
      // This guard stops repeated calls from rebuilding the dictionary or adding components again.
      if (isInitialized) return;
      DontDestroyOnLoad(gameObject);
      audioSource = GetComponent<AudioSource>();
      if (audioSource == null)
      {
        audioSource = gameObject.AddComponent<AudioSource>();
      }
      foreach (var entry in soundEffectEntries)
      {
        // When two entries share a type, the first one in the list wins and later ones are
        // ignored.
        if (!soundEffectsDict.ContainsKey(entry.type))
        {
          soundEffectsDict[entry.type] = new SoundEffectData(entry.clips, entry.useRandomPitch);
        }
      }
      isInitialized = true;
    }
  
    public void PlaySound(SoundEffectsType type)
    {
      if (soundEffectsDict.TryGetValue(type, out var soundEffectData) && soundEffectData.clips.Count > 0)
      {
        // The int overload of Random.Range excludes the upper bound, so with 3 clips the index is
        // 0, 1 or 2.
        AudioClip clip = soundEffectData.clips[Random.Range(0, soundEffectData.clips.Count)];
        if (soundEffectData.useRandomPitch)
        {
          // The float overload includes both ends, giving a pitch up to five percent lower or
          // higher than normal.
          audioSource.pitch = Random.Range(0.95f, 1.05f);
        }
        else
        {
          audioSource.pitch = 1f;
        }
        audioSource.PlayOneShot(clip);
      }
      else
      {
        Debug.LogWarning($"No sound clips found for {type}");
      }
    }

    public void PlaySound(SoundEffectsType type, int index)
    {
      if (soundEffectsDict.TryGetValue(type, out var soundEffectData))
      {
        // An index outside the clip list only logs a warning; nothing plays.
        if (index >= 0 && index < soundEffectData.clips.Count)
        {
          if (soundEffectData.useRandomPitch)
          {
            audioSource.pitch = Random.Range(0.95f, 1.05f);
          }
          else
          {
            audioSource.pitch = 1f;
          }
          audioSource.PlayOneShot(soundEffectData.clips[index]);
        }
        else
        {
          Debug.LogWarning($"Invalid sound index {index} for {type}");
        }
      }
      else
      {
        Debug.LogWarning($"No sound clips found for {type}");
      }
    }

    [Serializable]
    public class SoundEffectEntry
    {
      public SoundEffectsType type;
      public List<AudioClip> clips;
      public bool useRandomPitch;
    }

    private class SoundEffectData
    {
      public List<AudioClip> clips;
      public bool useRandomPitch;

      public SoundEffectData(List<AudioClip> clips, bool useRandomPitch)
      {
        this.clips = clips;
        this.useRandomPitch = useRandomPitch;
      }
    }
}
