/*
 * Displays one equippable item slot. InitItem stores a PackageItemData and redraws only when it is
 * given a different object. Refresh shows the item's icon and a tip that depends on its state.
 * Clicks are forwarded to the stored data. A slot counts as empty when it has no data or its item
 * Id is 0. The selection highlight only applies when m_SelectImage is assigned.
 */
namespace Garvibex.UI
{
    using UnityEngine;
    using PelviRio.UI;
    using UnityEngine.UI;

    public class EquipItem : DragItem
    {
        public Image m_Image;
        public Image m_SelectImage;
        public RewardItemSprite m_TipText;
        public RewardItemText m_Tiptext;

        private PackageItemData m_Data;

        public PackageItemData Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Drops the reference without redrawing, so the old visuals stay until Refresh or InitItem
        /// runs.
        /// </summary>
        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            // The cast runs before the comparison, so data that is not a PackageItemData throws an
            // InvalidCastException.
            PackageItemData pdata = (PackageItemData) data;
            // This is a reference comparison, so passing the same object again skips Refresh; call
            // Refresh directly after changing that object's state.
            if (m_Data != data)
            {
                m_Data = pdata;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null && m_Data.Data.ItemData.Id != 0)
            {
                m_Image.enabled = true;

                m_Image.sprite = SpriteUtility.GetSprite(m_Data.Data.ItemData.ItemIcon);

                // Only the three listed states show the tip sprite; any other state hides it.
                bool haveline = false;
                switch (m_Data.Data.ItemState)
                {
                    case EquipState.Equipped:
                        haveline = true;
                        m_TipText.SetRewardType(UIRewardType.Complete);
                        m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_HadEquip);
                        m_Tiptext.SetRewardType(UIRewardType.Complete);
                        break;
                    case EquipState.CanCompound:
                        haveline = true;
                        m_TipText.SetRewardType(UIRewardType.CanReward);
                        m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_CanCompound);
                        m_Tiptext.SetRewardType(UIRewardType.CanReward);
                        break;
                    case EquipState.CanCollect:
                        haveline = true;
                        m_TipText.SetRewardType(UIRewardType.InProgress);
                        m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_CanSearch);
                        m_Tiptext.SetRewardType(UIRewardType.InProgress);
                        break;
                    default:
                        break;
                }
                m_TipText.gameObject.SetActive(haveline);

                // Every refresh of a filled slot clears the selection highlight.
                if (m_SelectImage != null)
                {
                    SelectItem(false);
                }
            }
            else
            {
                // An empty slot hides both the icon and the tip sprite.
                m_Image.enabled = false;
                m_TipText.gameObject.SetActive(false);
            }
        }

        public void SelectItem(bool isSelect)
        {
            if (m_SelectImage != null)
            {
                m_SelectImage.enabled = isSelect;
            }
        }

        public void OnClick()
        {
            m_Data.OnClick();
        }
    }
}
