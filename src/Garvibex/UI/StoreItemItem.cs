/*
 * Shows one regular store item in a grid cell, plus the data object that links it to a click
 * callback. InitItem refreshes only when the cell had no data or the item's id or discount flag
 * changed. Refresh fills the icon and name, shows the discounted or normal price, and colors the
 * background, name and price with one reward-state style. A tap forwards the item to the callback
 * held by StoreItemItemData.
 */
using UnityEngine;
using PelviRio.UI;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
	public class StoreItemItem : DragItem
	{
        public RewardItemSprite m_ItemBg;
        public RewardItemText m_ItemNameText;
        public RewardItemText m_PriceText;
        public Image m_ItemImage;
        public Text m_ItemName;
        public Text m_Count;
        public GameObject m_DisCount;
        public Text m_DisCountValue;
		public Text m_Price;

        private StoreItemItemData m_Data;

        public StoreItemItem()
        {

        } // constructor 

        public override void ClearData()
        {
            m_Data = null;
        } // ClearData ()
        
        public override void InitItem(IDragItemData data)
        {
            StoreItemItemData itemdata = (StoreItemItemData)data;
            // Changes in price alone, with the same id and discount flag, do not trigger a
            // refresh.
            if (m_Data == null || (m_Data != null && (m_Data.Data.Id != itemdata.Data.Id || m_Data.Data.IsInDisCount != itemdata.Data.IsInDisCount)))
            {
                m_Data = itemdata;
                Refresh();
            }
        } // InitItem ()

        public override void Refresh()
        {
            if (m_Data != null)
            {
                ItemData itemdata = ItemDataManager.Instance.GetData(m_Data.Data.ItemId);
                if (itemdata != null)
                {
                    this.m_ItemImage.sprite = SpriteUtility.GetSprite(itemdata.ItemIcon);
                    this.m_ItemName.text = itemdata.ItemName;
                }
                // A discounted item shows the discount badge and DisCountPrice; otherwise the
                // badge is hidden and Price is shown.
                if (m_Data.Data.IsInDisCount)
                {
                    this.m_DisCount.SetActive(true);
                    this.m_DisCountValue.text = m_Data.Data.RealDisCountStr;
                    this.m_Price.text = m_Data.Data.DisCountPrice.ToString();
                }
                else
                {
                    this.m_DisCount.SetActive(false);
                    this.m_Price.text = m_Data.Data.Price.ToString();
                }

                // Items whose ItemType is Cash get the CanReward style and all others the
                // InProgress style; a failed item lookup also gives InProgress.
                UIRewardType type = UIRewardType.InProgress;
                if (itemdata != null && itemdata.ItemType == ItemType.Cash)
                {
                    type = UIRewardType.CanReward;
                }
                this.m_ItemBg.SetRewardType(type);
                this.m_ItemNameText.SetRewardType(type);
                this.m_PriceText.SetRewardType(type);
            }
        } // Refresh()

        public void OnClick()
        {
            this.m_Data.OnClick();
        } // OnClick ()
    } // class StoreItemItem

    /// <summary>
    /// Pairs a store item with the callback to run when its cell is tapped; a null callback makes
    /// the tap do nothing.
    /// </summary>
    public class StoreItemItemData : IDragItemData
    {
        private StoreItemData m_Data;
        private Callback<StoreItemData> m_Callback;

        public StoreItemItemData(StoreItemData data, Callback<StoreItemData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }// constructor 

        public StoreItemData Data
        {
            get { return m_Data; }
        }// Data 

        public void OnClick()
        {
            if (m_Callback!=null)
            {
                m_Callback(m_Data);
            }
        }// OnClick ()
    }
}
