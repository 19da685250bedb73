/*
 * Parses a reward row: an id followed by a list of UserItemData entries. Both
 * SevenDayRewardDataManager and SpeLoginRewardDataManager store rows of this type.
 */
using PelviRio;
using System.Collections.Generic;
namespace Garvibex
{
    /// <summary>
    /// 7天连续登陆奖励,id,(item_id,num)
    /// </summary>
    public class SevenDayRewardData : CSVData
    {
        List<UserItemData> m_Reward;

        public SevenDayRewardData() { }

        public List<UserItemData> Reward
        {
            get
            {
                return m_Reward;
            }
        }

        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            m_Id = csv_utility.GetInt;
            // The columns after the id are read as one UserItemData list.
            m_Reward = csv_utility.GetListT<UserItemData>();
            return ret_val;
        }
        #endregion
    }
}
