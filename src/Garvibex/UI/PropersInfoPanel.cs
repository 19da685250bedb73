/*
 * Fills an item info popup with the item's icon and description, then shows it with panel type
 * None.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class PropersInfoPanel : UIPanelBase
    {
        
        public Image m_ProperImage;
        public Text m_PropersInfo;
        public Text m_CanUseCount;
        public GameObject m_CanUseTextGroup;

        public void ShowInfoPanel(ItemData item, int canUseCount)
        {
            m_ProperImage.sprite = SpriteUtility.GetSprite(item.ItemIcon);
            m_PropersInfo.text = item.ItemDes;
            // The can-use count is shown only for 1 to 99. A value of 0, a negative or 100 and
            // above hides the whole group, while 5 shows "5".
            if (canUseCount > 99 || canUseCount <= 0)
            {
                m_CanUseTextGroup.SetActive(false);
            }
            else
            {
                m_CanUseTextGroup.SetActive(true);
                m_CanUseCount.text = canUseCount.ToString();
            }

            ShowPanelDirect(UIPanelType.None, false);
        }
}
}
