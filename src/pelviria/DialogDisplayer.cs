/*
 * Plays a dialog as one coroutine that ShowDialog starts. It opens the window and writes each
 * sentence's speaker and text, then waits for a left click. For an answer node it shows one button
 * per answer and waits until a button's listener stores its index, then follows the child at that
 * index. A node of another type, a missing child or an index past childSentenceNodes ends the
 * walk. The window then closes and OnDialogFinished fires, which DialogBehaviour uses to move the
 * plot on.
 */
using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace pelviria
{
    /// <summary>
    /// Shows a dialog node by node: a sentence goes on after a left click, an answer node after a button is
    /// chosen. The dialog ends where a node has no next one.
    /// </summary>
    public class DialogDisplayer : MonoBehaviour
    {
        [SerializeField] private GameObject dialogWindow;
        [SerializeField] private TMP_Text characterNameText;
        [SerializeField] private TMP_Text sentenceText;
        [SerializeField] private Button[] answerButtons;
        [SerializeField] private TMP_Text[] answerTexts;

        public static event Action OnDialogFinished;

        private int chosenAnswer;

        private void Awake()
        {
            for (int i = 0; i < answerButtons.Length; i++)
            {
                // A fresh copy per pass is needed because the loop's i is one shared variable;
                // capturing it would make every button store answerButtons.Length.
                int answerIndex = i;
                answerButtons[i].onClick.AddListener(() => chosenAnswer = answerIndex);
            }
        }

        public void ShowDialog(Node firstNode)
        {
            StartCoroutine(DisplayDialog(firstNode));
        }

        private IEnumerator DisplayDialog(Node node)
        {
            dialogWindow.SetActive(true);
            // Hides every button before the first node; a null answer node is fine here, as no
            // text is read when zero buttons are shown.
            SetAnswerButtons(0, null);

            while (node != null)
            {
                if (node is SentenceNode sentenceNode)
                {
                    characterNameText.text = sentenceNode.GetSentenceCharacterName();
                    sentenceText.text = sentenceNode.GetSentenceText();

                    yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

                    node = sentenceNode.childNode;
                }
                else if (node is AnswerNode answerNode)
                {
                    // Reset before each answer node so an index left from an earlier choice can't
                    // end this wait at once.
                    chosenAnswer = -1;
                    SetAnswerButtons(answerNode.answers.Count, answerNode);

                    yield return new WaitUntil(() => chosenAnswer >= 0);

                    SetAnswerButtons(0, answerNode);
                    node = answerNode.childSentenceNodes.ElementAtOrDefault(chosenAnswer);
                }
                else
                {
                    node = null;
                }
            }

            dialogWindow.SetActive(false);
            OnDialogFinished?.Invoke();
        }

        /// <summary>
        /// Shows only as many buttons as there are answers, each with its answer's text.
        /// </summary>
        private void SetAnswerButtons(int shownButtons, AnswerNode answerNode)
        {
            for (int i = 0; i < answerButtons.Length; i++)
            {
                answerButtons[i].gameObject.SetActive(i < shownButtons);

                // Only the first answerButtons.Length answers can appear: with three answers and
                // two buttons, the third is never shown or chosen.
                if (i < shownButtons)
                    answerTexts[i].text = answerNode.answers[i];
            }
        }
    }
}
