/*
 * Counts down 3, 2, 1 and Start on a UI text with four one-second DOTween steps, each scaling the
 * text to 1.5x while fading it out, resetting text, scale and colour when a step's scale tween
 * ends, and destroying its own GameObject once the whole sequence finishes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class StartGameAnim : MonoBehaviour
    {
        public Text m_Text;

        void Start()
        {
            // Stops any tweens already running on the rect transform so they cannot fight the
            // countdown's scale steps.
            m_Text.rectTransform.DOKill();
            ResetText("3");

            Sequence seq = DOTween.Sequence();
            seq.Append(m_Text.rectTransform.DOScale(1.5f, 1f).OnComplete(() =>
            {
                ResetText("2");
            }));
            seq.Join(m_Text.DOFade(0f, 1f));

            seq.Append(m_Text.rectTransform.DOScale(1.5f, 1f).OnComplete(() =>
            {
                ResetText("1");
            }));
            seq.Join(m_Text.DOFade(0f, 1f));

            seq.Append(m_Text.rectTransform.DOScale(1.5f, 1f).OnComplete(() =>
            {
                ResetText("Start");
            }));
            seq.Join(m_Text.DOFade(0f, 1f));

            // This OnComplete belongs to the sequence itself, so the object is destroyed only
            // after the last joined fade has also run.
            seq.Append(m_Text.rectTransform.DOScale(1.5f, 1f)).OnComplete(() =>
            {
                Destroy(this.gameObject);
            });
            seq.Join(m_Text.DOFade(0f, 1f));
        }

        private void ResetText(string count)
        {
            m_Text.text = count;
            m_Text.rectTransform.localScale = Vector3.one;
            m_Text.color = Color.white;
        }
    }
}
