using System;
using System.Linq;
using UnityEngine;

namespace pelviria
{
    /// <summary>
    /// Starts a dialog graph on the displayer and, when it ends, moves the plot to the graph's next arc and
    /// asks for its interaction scene.
    /// </summary>
    public class DialogBehaviour : MonoBehaviour
    {
        [SerializeField] private DialogDisplayer dialogDisplayer;

        public static bool isDialogStarted;
        public static event Action OnDialogStartedAction;
        public static event Action<SceneHandler.InteractionTypes> LoadInterctionScene;

        private DialogNodeGraph currentNodeGraph;

        private void OnEnable()
        {
            DialogDisplayer.OnDialogFinished += FinishDialog;
        }

        private void OnDisable()
        {
            DialogDisplayer.OnDialogFinished -= FinishDialog;
        }

        public void StartDialog(DialogNodeGraph dialogNodeGraph)
        {
            if (isDialogStarted || dialogNodeGraph == null)
                return;

            isDialogStarted = true;
            currentNodeGraph = dialogNodeGraph;

            // The first node is the sentence with no parent but with a child, else the list's first node.
            Node firstNode = dialogNodeGraph.nodesList.OfType<SentenceNode>()
                .FirstOrDefault(node => node.parentNode == null && node.childNode != null) ?? dialogNodeGraph.nodesList.FirstOrDefault();

            dialogDisplayer.ShowDialog(firstNode);
            OnDialogStartedAction?.Invoke();
        }

        private void FinishDialog()
        {
            isDialogStarted = false;

            if (currentNodeGraph.nextArcType != EventManager.PlotArcTypes.NullArch)
                EventManager.ChangePlotArc(currentNodeGraph.nextArcType);

            LoadInterctionScene?.Invoke(currentNodeGraph.interactionType);
        }
    }
}
