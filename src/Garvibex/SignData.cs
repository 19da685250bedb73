/*
 * Parses a sign-in row: an id, a date and three UserItemData rewards, one for each sign-in kind
 * described in the field comments.
 */
using PelviRio;
using System;
using UnityEngine;
namespace Garvibex
{
    public class SignData : CSVData
    {
        #region 变量

        /// <summary>
        /// Row date, parsed from its column with the yyyy-MM-dd format.
        /// </summary>
        DateTime m_DateTime;
        /// <summary>
        /// 第一种签到方式奖励
        /// </summary>
        UserItemData m_FirstReward;
        /// <summary>
        ///第二种签到方式奖励
        /// </summary>
        UserItemData m_SecondReward;
        /// <summary>
        /// 第三种签到方式奖励
        /// </summary>
        UserItemData m_ThirdReward;

        #endregion

        #region 属性
        public SignData() { }

        public DateTime DateTime
        {
            get
            {
                return m_DateTime;
            }
        }

        public UserItemData FirstReward
        {
            get
            {
                return m_FirstReward;
            }
        }

        public UserItemData SecondReward
        {
            get
            {
                return m_SecondReward;
            }
        }

        public UserItemData ThirdReward
        {
            get
            {
                return m_ThirdReward;
            }
        }
        #endregion

        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            m_Id = csv_utility.GetInt;
            m_DateTime = csv_utility.GetDateTime("yyyy-MM-dd");
            // Each reward comes from its own column, in first, second, third order.
            m_FirstReward = csv_utility.GetT<UserItemData>();
            m_SecondReward = csv_utility.GetT<UserItemData>();
            m_ThirdReward = csv_utility.GetT<UserItemData>();

            return ret_val;
        }
        #endregion
    }
}
