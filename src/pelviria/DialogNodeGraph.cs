/*
 * Asset that stores a dialog graph as a flat list of nodes, with blank icon data for the player
 * and NPC, the next plot arc type and an interaction type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pelviria
{
    [CreateAssetMenu(fileName = "New Node Graph", menuName = "Scriptable Objects/Nodes/Node Graph")]
    public class DialogNodeGraph : ScriptableObject
    {
        public List<Node> nodesList = new List<Node>();
        
        public NpcData blankPlayerIcon;
        public NpcData blankNpcIcon;

        public EventManager.PlotArcTypes nextArcType;
        
        public SceneHandler.InteractionTypes interactionType;
    }
}
