/*
 * Pops up a character speech bubble for a dialog type, with a random line and its voice sound.
 * When auto-hide is requested, the bubble shrinks away after the stay time. Update counts time
 * only while the timer flag is on. StopDialog hides the bubble at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    using PelviRio;

    public class DialogPanel : MonoBehaviour
    {
        public Text m_CharDiglog;
        public Image m_DiglogImg;
        private float m_DiglogStayTime = 5f;
        private float m_DiglogTimer;
        public float m_ShowDiglogTime = 0.5f;
        private bool m_StartDiglogTimer;

        private void Update()
        {
            if (this.m_StartDiglogTimer)
            {
                this.m_DiglogTimer += Time.deltaTime;
                if (this.m_DiglogTimer > this.m_DiglogStayTime)
                {
                    this.m_DiglogImg.rectTransform.DOScale(0f, this.m_ShowDiglogTime);
                    this.m_StartDiglogTimer = false;
                }
            }
        }

        /// <summary>
        /// DOKill(false) stops any running scale tween without completing it. Setting the scale to
        /// zero then gives the OutBack pop-in a fixed start. Example: staytime 3 with the default
        /// show time 0.5 grows the bubble over 0.5 s and starts shrinking it just after 3 s.
        /// </summary>
        public void ShowDialog(DialogType type, bool needAutohide, float staytime)
        {
            this.m_DiglogStayTime = staytime;
            this.m_DiglogImg.rectTransform.DOKill(false);
            this.m_DiglogImg.rectTransform.localScale = Vector3.zero;
            DialogValue value2 = DialogDataManager.Instance.RandomOne(type);
            this.m_CharDiglog.text = value2.Dialog;
            Singleton<AudioManager>.Instance.PlayCharSound(value2.Sound);
            this.m_DiglogImg.rectTransform.DOScale(Vector3.one, this.m_ShowDiglogTime).SetEase(Ease.OutBack);
            this.m_DiglogTimer = 0f;
            this.m_StartDiglogTimer = needAutohide;
        }

        public void StopDialog()
        {
            this.m_StartDiglogTimer = false;
            this.m_DiglogImg.rectTransform.DOKill(false);
            this.m_DiglogImg.rectTransform.localScale = Vector3.zero;
        }
    }
}
