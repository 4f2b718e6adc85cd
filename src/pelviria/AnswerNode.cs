/*
 * Holds the data of a dialog node that offers a list of answer strings. It links one parent
 * sentence node to a list of child sentence nodes and keeps fixed sizes for drawing the node.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pelviria
{
    [CreateAssetMenu(fileName = "New Answer Node", 
        menuName = "Scriptable Objects/Nodes/Answer Node")]
    public class AnswerNode : Node
    {
        public List<string> answers = new List<string>();

        public SentenceNode parentSentenceNode;

        public List<SentenceNode> childSentenceNodes = new List<SentenceNode>();

        /// <summary>
        /// The answer count starts at one rather than zero.
        /// </summary>
        private int amountOfAnswers = 1;

        // UI ELEMENTS HEIGHTS AND WIDTHS FOR DRAW FUNCTIONS
        
        private const float lableFieldSpace = 18;

        private const float textFieldWidth = 120;

        private const float answerNodeWidth = 190;
        
        private const float answerNodeHeight = 115;

        /// <summary>
        /// Starts at the 115 base height.
        /// </summary>
        private float currentAnswerNodeHeight = answerNodeHeight;

        private float additionalAnswerNodeHeight = 20;
    }
}
