/*
 * Shows a short-lived message: each Open stops any running fade, restores full opacity, sets the
 * text, shows the panel, then fades it out over two seconds with an InCubic ease and closes the
 * panel when the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class MessagePanel : UIPanelBase
    {
        public CanvasGroup m_Group;
        public Text m_Text;

        private float m_TotalTime = 2f;

        public void Open(string message)
        {
            m_Group.DOKill(true);
            m_Group.alpha = 1;
            m_Text.text = message;
            this.ShowPanelDirect(UIPanelType.MessagePanel, false);
            m_Group.DOFade(0, m_TotalTime).SetEase(Ease.InCubic).OnComplete(CloseAnimEnd);
        }
        private void CloseAnimEnd()
        {
            this.ClosePanelDirect(true);
        }
    }

}
