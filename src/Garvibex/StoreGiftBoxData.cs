/*
 * Gift-box table row: a record id, the item id it grants and its price. ParseCSV reads these in
 * that column order.
 */
namespace Garvibex
{
    /// <summary>
    /// 表数据
    /// </summary>
    public class StoreGiftBoxData : CSVData
    {
        private int m_ItemId;
        private int m_Price;

        public StoreGiftBoxData() : base() { }

        public int ItemId
        {
            get
            {
                return m_ItemId;
            }
        }

        public int Price
        {
            get
            {
                return m_Price;
            }
        }

        /// <summary>
        /// Returns true for every row, so a bad row is never reported through the result.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            this.m_Id = csvutility.GetInt;
            this.m_ItemId = csvutility.GetInt;
            this.m_Price = csvutility.GetInt;
            return isSuccess;
        }
    }
}
