/*
 * Shows a notice with an optional title and runs its callback once when closed by either OK or
 * exit. The title text is hidden when empty.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine.UI;

    /// <summary>
    /// A notice with a title, a text and one OK button; the callback runs once the notice is closed.
    /// </summary>
    public class TipMessagePanel : UIPanelBase
    {
        public Text m_Title;
        public Text m_Content;
        private Callback m_OkCallBack;

        public void InitPanel(string title, string content, Callback okcallback)
        {
            this.m_Title.text = title;
            this.m_Title.enabled = !string.IsNullOrEmpty(title);
            this.m_Content.text = content;
            this.m_OkCallBack = okcallback;
            base.ShowPanel(UIPanelType.TipMessagePanel, true, true);
        }

        public void OnOKButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            this.CloseTip();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            this.CloseTip();
        }

        private void CloseTip()
        {
            // The callback is cleared before closing and run after, so a callback that opens this
            // panel again with a new callback keeps that new one.
            Callback callback = this.m_OkCallBack;
            this.m_OkCallBack = null;
            base.ClosePanel();
            if (callback != null)
            {
                callback();
            }
        }
    }
}
