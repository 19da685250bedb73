/*
 * Shows a gift box entry in a grid cell as its price only, plus the data object that links the
 * entry to a click callback. InitItem refreshes when a different data object is assigned, and a
 * tap forwards the entry to the callback held by StoreGiftBoxItemData.
 */
using UnityEngine;
using PelviRio.UI;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class StoreGiftBoxItem : DragItem
    {
        public Text m_ItemValue;

        private StoreGiftBoxItemData m_Data;

        public override void ClearData()
        {
            m_Data = null;
        } // ClearData ()

        public override void InitItem(IDragItemData data)
        {
            StoreGiftBoxItemData itemdata = (StoreGiftBoxItemData)data;
            // The check compares references, so reassigning the same data object skips the
            // refresh.
            if (this.m_Data != itemdata)
            {
                m_Data = itemdata;
                Refresh();
            }
        } // InitItem ()

        public override void Refresh()
        {
            if (m_Data != null)
            {
                // The price is formatted into a string with no extra text.
                this.m_ItemValue.text = string.Format("{0}", m_Data.Data.Price);
            }
        } // Refresh()

        public void OnClick()
        {
            this.m_Data.OnClick();
        } // OnClick ()
    } // class StoreGiftBoxItem

    /// <summary>
    /// Pairs a gift box entry with the callback to run when its cell is tapped; a null callback
    /// makes the tap do nothing.
    /// </summary>
    public class StoreGiftBoxItemData : IDragItemData
    {
        private StoreGiftBoxData m_Data;
        private Callback<StoreGiftBoxData> m_Callback;

        public StoreGiftBoxItemData(StoreGiftBoxData data, Callback<StoreGiftBoxData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }// constructor

        public StoreGiftBoxData Data
        {
            get { return m_Data; }
        } // Data 

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Data);
            }
        } // OnClick ()
    } // class StoreGiftBoxItemData
}
