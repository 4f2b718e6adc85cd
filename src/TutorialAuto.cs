/*
 * Plays one tutorial automatically at start. It picks the graph's starting sentence node and has
 * the TutorialDisplay show and then hide it, waiting for each step. It then destroys its own
 * GameObject.
 */
using pelviria;
using System.Collections;
using UnityEngine;

public class TutorialAuto : MonoBehaviour
{
    [SerializeField] private TutorialDisplay tutorialDisplay;
    [SerializeField] private DialogNodeGraph tutorialNodeGraph;

    private Node currentNode;
    

    private void Start()
    {
        StartCoroutine(SeekTutorialCoroutine());
    }


    private IEnumerator SeekTutorialCoroutine()
    {
        DefineFirstNode(tutorialNodeGraph);

        // If no node was found, or the fallback node is not a SentenceNode, nothing is shown but
        // the object is still destroyed.
        if(currentNode is SentenceNode)
        {
            yield return tutorialDisplay.ShowTutorial(currentNode as SentenceNode);

            yield return tutorialDisplay.HideTutorial();
        }

       
        Destroy(gameObject);
    }

    private void DefineFirstNode(DialogNodeGraph dialogNodeGraph)
    {
        if (dialogNodeGraph.nodesList.Count == 0)
        {
            Debug.LogWarning("The list of nodes in the DialogNodeGraph is empty");
            return;
        }

        foreach (Node node in dialogNodeGraph.nodesList)
        {
           
            if (node is SentenceNode sentenceNode)
            {
                // A start node is a sentence with no parent but a child; when none exists, the
                // first node in the list is used.
                if (sentenceNode.parentNode == null && sentenceNode.childNode != null)
                {
                    currentNode = sentenceNode;
                    return;
                }
            }
        }

        currentNode = dialogNodeGraph.nodesList[0];
    }
}
