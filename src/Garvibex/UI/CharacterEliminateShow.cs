/*
 * Plays a popup for an elimination label. It grows to 1.5, then rises 50 units while its text and
 * image fade out, and then the object is deactivated. DeSpawn is called with the total animation
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class CharacterEliminateShow : MonoBehaviour
    {
        public float m_ScaleDuration;
        public float m_Duration;
        public Text m_Text;
        public Image m_Image;
        public void Init(string text)
        {
            m_Text.text = text;

            // Alpha goes back to 1 on both graphics because the previous run faded them to 0;
            // without this, a reused object would stay invisible.
            Color color = m_Text.color;
            color.a = 1f;
            m_Text.color = color;

            color = m_Image.color;
            color.a = 1f;
            m_Image.color = color;

            Sequence sequenceMerge = DOTween.Sequence();
            sequenceMerge.Append(transform.DOScale(1.5f, m_ScaleDuration));

            float targetY = transform.localPosition.y + 50f;

            Sequence sequenceMove = DOTween.Sequence();
            sequenceMove.Insert(0f, transform.DOLocalMoveY(targetY, m_Duration));
            sequenceMove.Insert(0f, m_Text.DOFade(0f, m_Duration));
            sequenceMove.Insert(0f, m_Image.DOFade(0f, m_Duration));

            sequenceMerge.Append(sequenceMove);
            sequenceMerge.OnComplete(End);
            sequenceMerge.Play();

            PelviRio.Singleton<AssetManager>.Instance.DeSpawn(this.gameObject, (m_ScaleDuration + m_Duration));
        }

        void End()
        {
            gameObject.SetActive(false);
        }
    }

}
