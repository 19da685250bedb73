/*
 * Feature unlock row: which UnLockFuncType it covers, the level index the player must reach, and
 * an icon and text for display. ParseCSV reads these in that column order after the record id.
 */
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// 表数据
    /// </summary>
    public class UnLockFuncData : CSVData
    {
        private UnLockFuncType m_UnLockFuncType;
        /// <summary>
        /// UnLockFuncDataManager.IsFuncUnLock compares this against the player's current level
        /// index.
        /// </summary>
        private int m_NeedLevelIndex;
        private string m_UnLockFuncIcon;
        private string m_UnLockFuncText;

        public UnLockFuncData() : base() { }

        public UnLockFuncType UnLockFuncType
        {
            get
            {
                return m_UnLockFuncType;
            }
        }

        public int NeedLevelIndex
        {
            get
            {
                return m_NeedLevelIndex;
            }
        }

        public string UnLockFuncIcon
        {
            get
            {
                return m_UnLockFuncIcon;
            }
        }

        public string UnLockFuncText
        {
            get
            {
                return m_UnLockFuncText;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            this.m_Id = csvutility.GetInt;
            // The integer is cast to UnLockFuncType without a check, so a number with no named
            // member still loads.
            this.m_UnLockFuncType = (UnLockFuncType)csvutility.GetInt;
            this.m_NeedLevelIndex = csvutility.GetInt;
            this.m_UnLockFuncIcon = csvutility.GetString;
            this.m_UnLockFuncText = csvutility.GetString;
            return isSuccess;
        }
    }
}
