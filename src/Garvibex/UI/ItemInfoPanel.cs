/*
 * Shows an item's name and details. It accepts either a user item, or an equipment item converted
 * to a user item with the same id and count.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemInfoPanel : UIPanelBase
    {
        public Text m_ItemName;
        public RewardItemInfo m_ItemInfo;
        private UserItemData m_data;

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            base.ClosePanel();
        }

        public void RefreshPanel(EquipItemData data)
        {
            this.RefreshPanel(new UserItemData(data.EquipItemId, data.EquipItemCount));
        }

        public void RefreshPanel(UserItemData data)
        {
            // The contents are refilled only for non-null data that is not the same object as last
            // time. The panel is shown in every case, including null.
            if ((data != null) && (this.m_data != data))
            {
                this.m_data = data;
                this.m_ItemName.text = data.Data.ItemName;
                this.m_ItemInfo.Init(data.Data, 1);
            }
            base.ShowPanel(UIPanelType.ItemInfoPanel, true, true);
        }
    }
}
