/*
 * A tutorial view that shows a sentence node and hides it again, each as a coroutine.
 */
using System.Collections;

namespace pelviria
{
    public interface ITutorialDisplay
    {
        IEnumerator ShowTutorial(SentenceNode node);

        IEnumerator HideTutorial();
    }
}
