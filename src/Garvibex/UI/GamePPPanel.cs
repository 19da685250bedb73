/*
 * Shows the privacy policy using one of three prepared text blocks, chosen from the current
 * language type, then shows the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class GamePPPanel : UIPanelBase
    {
        public Text m_TC;
        public Text m_SC;
        public Text m_EN;

        public GamePPPanel()
        {

        }

        public void InitPanel()
        {
            LanguageType type = GameUtility.GetLanguageType();
            switch (type)
            {
                case LanguageType.EN:
                    m_SC.enabled = false;
                    m_TC.enabled = false;
                    m_EN.enabled = true;
                    break;
                case LanguageType.TC:
                    m_SC.enabled = false;
                    m_EN.enabled = false;
                    m_TC.enabled = true;
                    break;
                // Every language other than EN and TC falls back to the SC block; each branch
                // enables exactly one of the three texts.
                default:
                    m_SC.enabled = true;
                    m_TC.enabled = false;
                    m_EN.enabled = false;
                    break;
            }

            ShowPanel(UIPanelType.None);
        }
    }
}
