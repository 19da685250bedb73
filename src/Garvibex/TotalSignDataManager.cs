/*
 * Serves the total-sign reward entries held in the inherited m_DataList, keeping only those in the
 * same month as TimeManager's current time. One query returns all of that month's entries; the
 * other returns the unclaimed one with the smallest NeedCount, using each entry's key to ask the
 * user's currency data whether it was claimed.
 */
using System;
using System.Collections.Generic;

namespace Garvibex
{
    public class TotalSignDataManager : GameDataBase<TotalSignData>
    {
        private TotalSignDataManager() { }
        /// <summary>
        /// Created eagerly; the private constructor keeps this the only instance.
        /// </summary>
        private static TotalSignDataManager m_Instance = new TotalSignDataManager();

        public static TotalSignDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// 获取当月所有总签到数据
        /// </summary>
        /// <returns></returns>
        public List<TotalSignData> GetAllDataInMonth()
        {
            List<TotalSignData> back_data = new List<TotalSignData>();
            DateTime now = TimeManager.Instance.GetTimeNow();
            foreach (var pair in m_DataList)
            {
                TotalSignData data = (TotalSignData)pair.Value;
                if (GameUtility.IsDateSameMonth(now, data.DateTime))
                {
                    back_data.Add(data);
                }
            }
            return back_data;
        }

        /// <summary>
        /// 获取当前未领取的最低要求
        /// </summary>
        /// <returns></returns>
        public TotalSignData GetMinDataUnGet()
        {
            TotalSignData back_data = null;
            DateTime now = TimeManager.Instance.GetTimeNow();
            foreach (var pair in m_DataList)
            {
                TotalSignData data = (TotalSignData)pair.Value;
                if (GameUtility.IsDateSameMonth(now, data.DateTime))
                {
                    if (!UserDataManager.Instance.UserCurrencyData.IsSignRewardGet(pair.Key, Garvibex.UI.SignType.Total))
                    {
                        // Strict greater-than keeps the earlier entry on equal NeedCount; entries
                        // needing 5 then 3 yield the 3.
                        if ((back_data != null && back_data.NeedCount > data.NeedCount) || (back_data == null))
                            back_data = data;
                    }
                }
            }
            // Null when this month has no entries or all are claimed.
            return back_data;
        }
    }
}
