/*
 * Serializable value that bundles one dialog line: speaker name, text, player and NPC render
 * textures, and an icon type.
 */
namespace pelviria
{
    using System;
    using UnityEngine;

    [Serializable]
    public struct Sentence
    {
        public string characterName;
        public string text;
        
        public RenderTexture playerIcon;
        public RenderTexture npcIcon;
        public Node.IconType iconType;
        
        /// <summary>
        /// Takes npcIcon before playerIcon, the reverse of the field order, so positional callers
        /// must pass them in that order.
        /// </summary>
        public Sentence(string characterName, string text, RenderTexture npcIcon, RenderTexture playerIcon, Node.IconType iconType)
        {
            this.playerIcon = playerIcon;
            this.npcIcon = npcIcon;
            this.iconType = iconType;
            this.characterName = characterName;
            this.text = text;
        }
    }
}
