/*
 * Parses a slot row: an id, a SlotType, an item id, an item count and a weight used by the
 * weighted draws.
 */
using PelviRio;
namespace Garvibex
{
    public class SlotData : CSVData
    {
        /// <summary>
        /// 槽类型,一个槽
        /// </summary>
        SlotType m_SlotType;
        int m_ItemId = 0;
        int m_ItemCount = 0;
        /// <summary>
        /// Weight for the RandomOne draws in SlotDataManager and AdDataManager. It counts relative
        /// to the sum of all rows' weights, not a fixed 100.
        /// </summary>
        int m_ItemPercent = 0;

        public SlotData() { }

        public SlotType SlotType
        {
            get { return m_SlotType; }
        }

        public int ItemId
        {
            get { return m_ItemId; }
        }

        public int ItemCount
        {
            get { return m_ItemCount; }
        }

        public int ItemPercent
        {
            get { return m_ItemPercent; }
        }


        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            m_Id = csv_utility.GetInt;
            m_SlotType = (SlotType)csv_utility.GetInt;
            m_ItemId = csv_utility.GetInt;
            m_ItemCount = csv_utility.GetInt;
            m_ItemPercent = csv_utility.GetInt;
            return ret_val;
        }
        #endregion

    }
}
