/*
 * Singleton table of SevenDayRewardData in which the day number is used as the row id.
 */
using PelviRio;
using System.Collections.Generic;
namespace Garvibex
{
    public class SevenDayRewardDataManager : GameDataBase<SevenDayRewardData>
    {
        private SevenDayRewardDataManager() { }
        private static SevenDayRewardDataManager m_Instance = new SevenDayRewardDataManager();

        public List<UserItemData> GetRewardByDay(int day)
        {
            // Starts as a new empty list, so an unknown day yields an empty list, not null. A
            // found day returns the row's own list object.
            List<UserItemData> ret_val = new List<UserItemData>();
            SevenDayRewardData tmpData =  GetData(day);
            if (tmpData != null)
            {
                ret_val = tmpData.Reward;
            }
            return ret_val;
        }

        public static SevenDayRewardDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
