/*
 * Recolors a toggle's label text and outline for the on, off and disabled states, then passes the
 * change to ToggleBaseItem. IsOn recolors only on a real change or when forced. SetDisable
 * restores the on/off colors from m_IsOn when the toggle is re-enabled.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class EquipmentToggleItem : ToggleBaseItem
    {
        public Text m_Text;
        public Outline m_OutLine;

        /// <summary>
        /// Text colors for on, off and disabled, paired in order with the outline colors below.
        /// </summary>
        public Color m_OpenColor;
        public Color m_CloseColor;
        public Color m_DisableColor;

        public Color m_OpenOutLine;
        public Color m_CloseOutLine;
        public Color m_DisableOutColor;

        public override void IsOn(bool ison, bool force)
        {
            if (ison != m_IsOn || force)
            {
                m_Text.color = ison ? m_OpenColor : m_CloseColor;
                m_OutLine.effectColor = ison ? m_OpenOutLine : m_CloseOutLine;
                base.IsOn(ison, force);
            }
        }

        public override void SetDisable(bool isdisable)
        {
            if (m_IsDisable != isdisable)
            {
                if (isdisable)
                {
                    m_Text.color = m_DisableColor;
                    m_OutLine.effectColor = m_DisableOutColor;
                }
                else
                {
                    // Re-enabling picks its colors from the current on/off flag, before
                    // base.SetDisable runs.
                    m_Text.color = m_IsOn ? m_OpenColor : m_CloseColor;
                    m_OutLine.effectColor = m_IsOn ? m_OpenOutLine : m_CloseOutLine;
                }

                base.SetDisable(isdisable);
            }
        }
    }
}
