/*
 * Shows a confirmation dialog with a message and OK/Cancel callbacks. Every Open overload
 * overwrites all callback fields, so a callback left from an earlier opening cannot fire. The
 * first three overloads reset the button labels through RefreshButtonText. The four-argument
 * overload sets custom labels instead.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class ConfBoxPanel : UIPanelBase
    {
        public Text m_Text;
        public Text m_OkButtonText;
        public Text m_CancelButtonText;
        private Callback m_OkCallBack;
        private Callback<object> m_OkCallBackT1;
        private object m_Callbackarg1;
        private Callback m_CancelCallBack;

        public void Open(string text, Callback okcallback)
        {
            this.m_Text.text = text;
            this.m_OkCallBack = okcallback;
            this.m_OkCallBackT1 = null;
            this.m_CancelCallBack = null;
            this.RefreshButtonText();
            base.ShowPanel(UIPanelType.ConfBoxPanel, true, false);
        }

        /// <summary>
        /// The other overloads do not clear m_Callbackarg1, but it is read only when m_OkCallBackT1
        /// has been set here.
        /// </summary>
        public void Open(string text, Callback<object> Okcallback, object arg1)
        {
            this.m_Text.text = text;
            this.m_OkCallBack = null;
            this.m_OkCallBackT1 = Okcallback;
            this.m_Callbackarg1 = arg1;
            this.m_CancelCallBack = null;
            this.RefreshButtonText();
            base.ShowPanel(UIPanelType.ConfBoxPanel, true, false);
        }

        public void Open(string text, Callback okcallback, Callback cancelcallback)
        {
            this.m_Text.text = text;
            this.m_OkCallBack = okcallback;
            this.m_OkCallBackT1 = null;
            this.m_CancelCallBack = cancelcallback;
            this.RefreshButtonText();
            base.ShowPanel(UIPanelType.ConfBoxPanel, true, false);
        }

        public void Open(string text, string okbutton, string cancelbutton, Callback okcallback)
        {
            this.m_Text.text = text;
            this.m_OkCallBack = okcallback;
            this.m_OkCallBackT1 = null;
            this.m_CancelCallBack = null;
            this.m_OkButtonText.text = okbutton;
            this.m_CancelButtonText.text = cancelbutton;
            base.ShowPanel(UIPanelType.ConfBoxPanel, true, false);
        }

        /// <summary>
        /// The panel is closed before the cancel callback runs. With no cancel callback, Cancel
        /// only closes the panel.
        /// </summary>
        public void OnCancelButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            base.ClosePanel();
            if (this.m_CancelCallBack != null)
            {
                this.m_CancelCallBack();
            }
        }

        /// <summary>
        /// If both OK callbacks were set, the plain one wins. This handler does not call
        /// ClosePanel.
        /// </summary>
        public void OnOKButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (this.m_OkCallBack != null)
            {
                this.m_OkCallBack();
            }
            else if (this.m_OkCallBackT1 != null)
            {
                this.m_OkCallBackT1(this.m_Callbackarg1);
            }
        }

        /// <summary>
        /// An empty localized string keeps the label already on the button, which may be a custom
        /// label left by an earlier four-argument Open.
        /// </summary>
        private void RefreshButtonText()
        {
            string str = GameUtility.GetString(StringType.ConBox_NormalOkText);
            string str2 = GameUtility.GetString(StringType.ConBox_NormalCancelText);
            if (!string.IsNullOrEmpty(str))
            {
                this.m_OkButtonText.text = str;
            }
            if (!string.IsNullOrEmpty(str2))
            {
                this.m_CancelButtonText.text = str2;
            }
        }
    }
}
