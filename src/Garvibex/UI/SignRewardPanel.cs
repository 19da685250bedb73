/*
 * One slot reward tile on the sign page. It shows the item icon, a count only when above one, and
 * at most one of three status overlays. Init stores the item and resets the overlay to None;
 * SignPanel then calls ShowTip with the slot's state. A click opens item info for the stored item.
 */
using PelviRio;
using UnityEngine.UI;
using UnityEngine;

namespace Garvibex.UI
{
    public class SignRewardPanel : MonoBehaviour
    {
        public Image m_ItemImage;
        public Image m_HadGet;
        public Image m_CanGet;
        public Image m_Pass;
        public Text m_ItemCount;

        private UserItemData m_Data;

        public void Init(UserItemData data)
        {
            m_Data = data;

            m_ItemImage.sprite = SpriteUtility.GetSprite(data.Data.ItemIcon);
            // A count of one or less leaves the label empty.
            if (data.Count > 1)
            {
                m_ItemCount.text = data.Count.ToString();
            }
            else
            {
                m_ItemCount.text = string.Empty;
            }
            ShowTip(SignState.None);
        }

        public void ShowTip(SignState state)
        {
            // Clears all overlays first, so None or any unmatched state leaves them all hidden.
            m_HadGet.enabled = false;
            m_CanGet.enabled = false;
            m_Pass.enabled = false;

            if (state == SignState.CanGet)
            {
                m_CanGet.enabled = true;
            }
            else if (state == SignState.HadGet)
            {
                m_HadGet.enabled = true;
            }
            else if (state == SignState.Pass)
            {
                m_Pass.enabled = true;
            }
        }

        /// <summary>
        /// Depends on Init having run, since it uses m_Data.
        /// </summary>
        public void OnItemClick()
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(new EquipItemData(m_Data, EquipState.None));
        }
    }
}
