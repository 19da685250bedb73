/*
 * Cumulative sign-in reward row: the month it belongs to, the sign-in count it requires, and the
 * items it grants.
 */
using System;
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// 累计签到数据
    /// </summary>
    public class TotalSignData : CSVData
    {
        private DateTime m_DateTime;
        private int m_NeedCount;
        private List<UserItemData> m_Reward = new List<UserItemData>();

        public TotalSignData() : base() { }

        public DateTime DateTime
        {
            get
            {
                return m_DateTime;
            }
        }

        public int NeedCount
        {
            get
            {
                return m_NeedCount;
            }
        }

        public List<UserItemData> Reward
        {
            get
            {
                return m_Reward;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            m_Id = csvutility.GetInt;
            // The month text has only a year and a month, so ParseExact sets the day to the 1st
            // and the time to midnight.
            m_DateTime = csvutility.GetDateTime("yyyy-MM");
            m_NeedCount = csvutility.GetInt;
            // The parsed list replaces the empty list created by the field initializer.
            m_Reward = csvutility.GetListT<UserItemData>();
            return isSuccess;
        }
    }
}
