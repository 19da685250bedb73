/*
 * Shows one cash-priced store entry in a reusable grid cell, plus the data object that links the
 * entry to a click callback. InitItem refreshes the cell only when it had no data or the entry's
 * id or remaining purchase count changed. Refresh fills the icon, name, count and price and
 * switches between a buyable state and a sold-out state. A tap on the cell forwards the entry to
 * the callback held by StoreCashItemData.
 */
using UnityEngine;
using PelviRio.UI;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class StoreCashItem : DragItem
    {
        public Image m_ItemImage;
		public Text m_ItemName;
		public Text m_Count;
        public Text m_Price;
        public Text m_CanBuyCount;
        public Image m_BuyOutText;
        public Button m_Button;

        private StoreCashItemData m_Data;

        public StoreCashItem()
        {

        } // constructor 

        public override void ClearData()
        {
            m_Data = null;
        } // ClearData ()
        
        public override void InitItem(IDragItemData data)
        {
            StoreCashItemData itemdata = (StoreCashItemData)data;
            // Comparing id and CanBuyCount, not the object, lets a cell reused for the same entry
            // skip the refresh unless the remaining purchases changed.
            if (m_Data == null || (m_Data != null && (m_Data.Data.Id != itemdata.Data.Id || m_Data.Data.CanBuyCount != itemdata.Data.CanBuyCount)))
            {
                m_Data = itemdata;
                Refresh();
            }
        } // InitItem ()

        public override void Refresh()
        {
            if (m_Data != null)
            {
                // When the item lookup fails the icon and name keep their earlier contents, while
                // the other fields are still updated.
                ItemData itemdata = ItemDataManager.Instance.GetData(m_Data.Data.ItemId);
                if (itemdata != null)
                {
                    this.m_ItemImage.sprite = SpriteUtility.GetSprite(itemdata.ItemIcon);
                    this.m_ItemName.text = itemdata.ItemName;
                }
                if (m_Data.Data.Count > 1)
                {
                    this.m_Count.text = m_Data.Data.Count.ToString();
                }
                else
                {
                    this.m_Count.text = string.Empty;
                }
                this.m_Price.text = m_Data.Data.Price.ToString();
                // A remaining count of 0 or less counts as sold out: the button is disabled, the
                // sold-out image is shown and the sold-out text replaces the tip.
                bool buyout = m_Data.Data.CanBuyCount <= 0;
                this.m_Button.enabled = !buyout;
                this.m_BuyOutText.enabled = buyout;
                if (buyout)
                {
                    this.m_CanBuyCount.text = GameUtility.GetString(StringType.Store_CashItemBuyOut);
                }
                else
                {
                    // The remaining count fills the format string; for example 3 remaining
                    // purchases are inserted as 3.
                    this.m_CanBuyCount.text = string.Format(GameUtility.GetString(StringType.Store_CashItemBuyTip), m_Data.Data.CanBuyCount);
                }
            }
        } // Refresh()

        public void OnClick()
        {
            this.m_Data.OnClick();
        } // OnClick ()
    } // class StoreCashItem

    /// <summary>
    /// Pairs a cash store entry with the callback to run when its cell is tapped; a null callback
    /// makes the tap do nothing.
    /// </summary>
    public class StoreCashItemData : IDragItemData
    {
        private StoreCashData m_Data;
        private Callback<StoreCashData> m_Callback;

        public StoreCashItemData(StoreCashData data, Callback<StoreCashData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }// constructor 

        public StoreCashData Data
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
