/*
 * Slides a tutorial panel in and out with two coroutines. ShowTutorial plays a sound, moves the
 * panel in over one second and waits that second, then sets the task text from the sentence node
 * and fades it in. HideTutorial waits five seconds, plays the sound, slides the panel away, stops
 * the text effects and fades the text out. Both rely on the text effect cached in Awake.
 */
using System.Collections;
using DG.Tweening;
using EasyTextEffects;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

namespace pelviria
{
    public class TutorialDisplay : MonoBehaviour, ITutorialDisplay
    {
        [SerializeField] private TMP_Text taskText;

        [SerializeField] private RectTransform image;

        private TextEffect taskEffect;

        private void Awake()
        {
            taskEffect = taskText.GetComponent<TextEffect>();
        }

        public IEnumerator ShowTutorial(SentenceNode node)
        {
            AudioManager.Instance.PlaySound(SoundEffectsType.TutorialSound, 0);

            image.DOAnchorPos(new Vector2(-146, 211), 1).SetEase(Ease.OutExpo);

            yield return new WaitForSeconds(1);

            taskText.text = node.GetSentenceText();

            taskEffect.Refresh();

            // Not awaited, so the coroutine ends while the text is still fading in.
            taskText.DOFade(1, 1);
        }

        public IEnumerator HideTutorial()
        {
            yield return new WaitForSeconds(5);

            AudioManager.Instance.PlaySound(SoundEffectsType.TutorialSound, 1);

            image.DOAnchorPos(new Vector2(-800, 211), 1.5f).SetEase(Ease.InExpo);

            taskEffect.StopAllEffects();

            taskText.DOFade(0, 0.5f);
        }
    }
}
