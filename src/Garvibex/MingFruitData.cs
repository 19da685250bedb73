/*
 * Parses a fruit reward row: an item id, a reward time value and a percent weight.
 * MingFruitDataManager draws only among rows that share the requested GetRewardTime, weighting
 * each by Percent.
 */
using PelviRio;
namespace Garvibex
{
    public class MingFruitData : CSVData
    {


        public MingFruitData() { }

        int m_ItemId;
        int m_GetRewardTime;
        int m_Percent;

        public int ItemId
        {
            get { return m_ItemId; }
        }

        public int GetRewardTime
        {
            get { return m_GetRewardTime; }
        }

        public int Percent
        {
            get { return m_Percent; }
        }

        #region  override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            // Columns in order: id, item id, reward time, percent.
            m_Id = csv_utility.GetInt;
            m_ItemId = csv_utility.GetInt;
            m_GetRewardTime = csv_utility.GetInt;
            m_Percent = csv_utility.GetInt;
            return ret_val;

        }


        #endregion
    }
}
