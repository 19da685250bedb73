/*
 * Shows an item's icon and description with an optional count; the count text appears only above
 * one, and the UserItemData overload forwards the item and its count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class RewardItemInfo : MonoBehaviour
    {
        public Image m_ItemImage;
        public Text m_ItemDes;
        public Text m_Count;
        /// <summary>
        /// Count defaults to 1, which hides the count text.
        /// </summary>
        public void Init(ItemData data, int Count = 1)
        {
            Sprite itemsprite = SpriteUtility.GetSprite(data.ItemIcon);
            m_ItemImage.sprite = itemsprite;
            m_ItemDes.text = data.ItemDes;
            bool showCount = Count > 1;
            m_Count.enabled = showCount;
            if (showCount)
            {
                m_Count.text = Count.ToString();
            }
        }

        public void Init(UserItemData data)
        {
            Init(data.Data,data.Count);
        }
    }
}
