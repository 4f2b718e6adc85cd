using UnityEngine;

namespace pelviria
{
    [CreateAssetMenu(fileName = "New Sentence Node",
        menuName = "Scriptable Objects/Nodes/Sentence Node")]
    public class SentenceNode : Node
    {
        public Sentence sentence;

        /// <summary>
        /// A sentence may follow an answer node and lead to one.
        /// </summary>
        public Node parentNode;
        public Node childNode;

        public string GetSentenceCharacterName()
        {
            return sentence.characterName;
        }

        public string GetSentenceText()
        {
            return sentence.text;
        }
    }
}
