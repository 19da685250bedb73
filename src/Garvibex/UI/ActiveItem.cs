/*
 * Shows one activity in the activity panel's scrolling grid and holds the data that entry is bound
 * to. ActiveItemData wraps an ActiveData together with a click callback. ActiveItem receives that
 * object through InitItem, redraws its text and icon from it, and passes clicks back through it to
 * the callback its owner supplied. Selection highlighting is set from outside by calling Select.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class ActiveItem : DragItem
    {
        public Text m_UnOpenText;
        public Text m_ActiveName;
        public Image m_ActiveImage;
        public Image m_ActiveIcon;
        ActiveItemData m_Data;

        public ActiveItemData Data
        {
            get
            {
                return m_Data;
            }
        }

        /// <summary>
        /// The cast has no check, so the grid must give this item only ActiveItemData. Binding the
        /// same instance again skips the redraw.
        /// </summary>
        public override void InitItem(IDragItemData data)
        {
            ActiveItemData itemData = (ActiveItemData)data;
            if (m_Data != itemData)
            {
                m_Data = itemData;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                // The locked notice shows only while the activity is not open. IsClose picks its
                // wording: the holiday tip when closed, otherwise the not-yet-open tip.
                m_UnOpenText.enabled = !m_Data.Data.IsOpen;
                StringType type = m_Data.Data.IsClose ? StringType.Active_NoHoildayTip : StringType.Active_NoOpenTip;
                m_UnOpenText.text = GameUtility.GetString(type);
                m_ActiveName.text = m_Data.Data.ActiveName;

                // An empty icon name hides the icon image and loads no sprite. Otherwise the
                // localized sprite is loaded and the image is resized to the sprite's native size.
                if (string.IsNullOrEmpty(m_Data.Data.ActiveIcon))
                {
                    m_ActiveIcon.enabled = false;
                }
                else
                {
                    m_ActiveIcon.enabled = true;
                    SpriteUtility.GetLocalizeSprite(m_ActiveIcon, m_Data.Data.ActiveIcon, true);
                    m_ActiveIcon.SetNativeSize();
                }
            }
        }

        /// <summary>
        /// Swaps the background sprite between the selected and the normal sprite name.
        /// </summary>
        public void Select(bool isselect)
        {
            string tex = isselect ? "Active_SelectActive" : "Active_ActiveBg";
            m_ActiveImage.sprite = SpriteUtility.GetSprite(tex);
        }

        /// <summary>
        /// Does nothing beyond forwarding; ActiveItemData skips the call when it has no callback.
        /// </summary>
        public void OnClick()
        {
            m_Data.OnClick();
        }
    }

    public class ActiveItemData : IDragItemData
    {
        ActiveData m_Data;
        Callback<ActiveData> m_Callback;

        public ActiveItemData(ActiveData data, Callback<ActiveData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        public ActiveData Data
        {
            get
            {
                return m_Data;
            }
        }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Data);
            }
        }
    }
}
