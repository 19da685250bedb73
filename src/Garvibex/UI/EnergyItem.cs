/*
 * Handles one energy item slot, showing the owned count and store price. When an item is owned, a
 * click uses it to add energy. Otherwise the click opens a way to get one. After a purchase panel
 * closes, CloseBuyItemPanel refreshes the slot; after a use, the package is saved and the slot
 * refreshed.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class EnergyItem : MonoBehaviour
    {
        public int m_ItemId;
        public Image m_Image;
        public Text m_Count;
        public Text m_Price;
        public Image m_AddButton;
        public GameObject m_HadObj;
        public GameObject m_BuyObj;
        private bool m_HadItem;

        private void CloseBuyItemPanel()
        {
            this.Refresh();
        }

        public void OnButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The item id 0x15f94 is not bought from the store. It opens the friend request panel
            // for energy instead, and Refresh skips its price.
            if (m_ItemId == 0x15f94)
            {
                Singleton<GameUIManager>.Instance.OpenFriendRequestPanel(NoticeType.RequestEnergyNotice);
            }
            else
            {
                // If the id has no store entry, the click does nothing beyond the sound.
                StoreItemData dataByItemId = StoreItemDataManager.Instance.GetDataByItemId(this.m_ItemId);
                if (dataByItemId != null)
                {
                    Singleton<GameUIManager>.Instance.OpenBuyItemPanel(dataByItemId, new Callback(this.CloseBuyItemPanel), null, false);
                }
            }
        }

        public void OnClick()
        {
            this.OnButtonClick();
        }

        public void Refresh()
        {
            UserItemData item = Singleton<UserDataManager>.Instance.UserPackageData.GetItem(this.m_ItemId);
            this.m_HadItem = item.Count > 0;
            this.m_Count.text = item.Count.ToString();
            // The add button shows only when the count is zero.
            this.m_AddButton.enabled = !this.m_HadItem;
            if (m_ItemId != 0x15f94)
            {
                this.m_Price.text = StoreItemDataManager.Instance.GetPriceByItem(this.m_ItemId).ToString();
            }
        }

        public void UseItemClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (this.m_HadItem)
            {
                ItemData safeData = ItemDataManager.Instance.GetSafeData(this.m_ItemId);
                // Energy is added only when the item is an energy item and UseItem succeeds,
                // checked in that order. Because of the short-circuit, a non-energy id is never
                // consumed.
                if (((safeData.ItemType == ItemType.EnergyItem) && Singleton<UserDataManager>.Instance.UserPackageData.UseItem(m_ItemId)))
                {
                    Singleton<UserDataManager>.Instance.AddEnergy(safeData.GetEnergyItemValue(), true, true);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                    this.Refresh();
                    Singleton<GameAnalysisManager>.Instance.SendUseEnergyItemEvent(this.m_ItemId);
                }
            }
            else
            {
                this.OnButtonClick();
            }
        }
    }
}
