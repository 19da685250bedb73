/*
 * Draws one reward slot: the item icon, and a count badge only when the count is above one, so a
 * count of 1 hides the badge and 3 shows "3".
 */
using Garvibex.Battle;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class RewardItem : MonoBehaviour
    {
        public Image m_CountBg;
        public Text m_Count;
        public Image m_ItemImage;

        public void Init(UserItemData data)
        {
            bool showCount = data.Count > 1;
            m_CountBg.enabled = showCount;
            m_Count.enabled = showCount;
            if (showCount)
            {
                m_Count.text = data.Count.ToString();
            }
            m_ItemImage.sprite = SpriteUtility.GetSprite(data.Data.ItemIcon);
        }
    }
}
