/*
 * Base asset for dialog graph nodes, keeping links to connected nodes, its owning graph, and
 * hidden editor state: its rectangle plus drag and selection flags.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pelviria
{
    public class Node : ScriptableObject
    {
        [HideInInspector] public List<Node> connectedNodesList;
        [HideInInspector] public DialogNodeGraph nodeGraph;

        [HideInInspector] public Rect rect;
        
        [HideInInspector] public bool isDragging;
        [HideInInspector] public bool isSelected;

        protected float standartHeight;

        public enum IconType { Blank, PlayerIcon, NpcIcon}
    }
}
