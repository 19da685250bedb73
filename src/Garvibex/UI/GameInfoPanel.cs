/*
 * Shows the game info screen: InitPanel writes the build version, shows an extra text line only
 * for channel 320238 and moves the company logo to fit it, sets the QQ line from the game config,
 * then shows the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class GameInfoPanel : UIPanelBase
    {
        public Text m_Version;
        public Text m_AiyouxiText;
        public RectTransform m_CompanyLogo;
        public Text m_QQ;
        public Text m_Mail;
        public Text m_MailValue;
        public Text m_PhoneNum;

        public GameInfoPanel()
        {

        }

        public void InitPanel()
        {
            m_Version.text = BuildUtility.GetGameVersion();
            m_AiyouxiText.enabled = PlatFormManager.Instance.GetChannelType() == 320238;

            if (m_AiyouxiText.enabled)
            {
                // With the extra line visible, the logo sits at y -102 instead of -120.
                m_CompanyLogo.anchoredPosition = new Vector2(1, -102);
            }
            else
            {
                m_CompanyLogo.anchoredPosition = new Vector2(1, -120);
            }

            m_QQ.enabled = GameConfigDataManager.Instance.ShowQQ;

            ShowPanel(UIPanelType.None);
        }

        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            ClosePanel();
        }
    }

}
