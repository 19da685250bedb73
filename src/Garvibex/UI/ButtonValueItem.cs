/*
 * A button row that carries an integer value and shows it in a label. It can be greyed out, and
 * the label color is kept in step with the button's own color block.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class ButtonValueItem : MonoBehaviour
    {
        private int m_ItemValue;
        public Text m_ButtonText;
        public Text m_ValueText;
        public Button m_Button;

        public int ItemValue
        {
            get
            {
                return m_ItemValue;
            }
        }

        public void SetActive(bool isactive)
        {
            gameObject.SetActive(isactive);
        }

        public void SetButtonValue(int value)
        {
            m_ItemValue = value;
            m_ValueText.text = value.ToString();
        }

        public void SetButtonDisable(bool disable)
        {
            // The label tint comes from the button's ColorBlock, so disabled and normal label
            // colors follow whatever the button itself is set to.
            m_Button.interactable = !disable;
            if (disable == true)
            {
                m_ButtonText.color = m_Button.colors.disabledColor;
            }
            else
            {
                m_ButtonText.color = m_Button.colors.normalColor;
            }
        }
    }
}
