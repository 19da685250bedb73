/*
 * Animates a floating damage number. The text shrinks to 0.75, then rises 50 units while fading
 * out, and then the object goes back through AssetManager.DeSpawn.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class CharacterDamageShow : MonoBehaviour
    {
        public float m_ScaleDuration;
        public float m_Duration;
        public Font RedFont;
        public Font BlueFont;

        public void Init()
        {
            Sequence sequenceMerge = DOTween.Sequence();
            sequenceMerge.Append(transform.DOScale(0.75f, m_ScaleDuration));
            // The Text must be on the same GameObject as this component.
            Text text = GetComponent<Text>();

            // The target comes from the current position, so the number rises 50 above wherever it
            // was placed.
            float targetY = transform.localPosition.y + 50f;

            Sequence sequenceMove = DOTween.Sequence();
            sequenceMove.Insert(0f, transform.DOLocalMoveY(targetY, m_Duration));
            sequenceMove.Insert(0f, text.DOFade(0f, m_Duration));

            sequenceMerge.Append(sequenceMove);
            sequenceMerge.OnComplete(End);
            sequenceMerge.Play();
        }

        void End()
        {
            PelviRio.Singleton<AssetManager>.Instance.DeSpawn(this.gameObject);
        }

    }
}
