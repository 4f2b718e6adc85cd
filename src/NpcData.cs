/*
 * Editor-creatable asset holding a character's icon render texture and list of audio clips.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "NewCharacterData",
    menuName = "Create a new Barashka Database")]
public class NpcData : ScriptableObject
{
    public RenderTexture icon;
    public List<AudioClip> audioClips = new List<AudioClip>();
}
