/*
 * Reads one weekly battle row from CSV: the level it belongs to, the daily and weekly completion
 * counts with their rewards, a per-time cash amount, a line value and a race rule.
 */
using System.Collections.Generic;
namespace Garvibex {
    public class WeekBattleData : CSVData
    {
        /// <summary>
        /// 关卡ID ，与RiverLevelData相对应
        /// </summary>
        private int m_Levelid;
        /// <summary>
        /// 每日任务完成的次数
        /// </summary>
        private List<int> m_DailyNeedNum;
        /// <summary>
        /// 每日任务的奖励
        /// </summary>
        private List<UserItemData> m_DailyReward;
        /// <summary>
        /// 每周任务完成的次数
        /// </summary>
        private List<int> m_WeeklyNeedNum;
        /// <summary>
        /// 每周任务的奖励
        /// </summary>
        private List<UserItemData> m_WeeklyReward;
        /// <summary>
        /// 每一次的金钱
        /// </summary>
        private int m_PerCashCount;
        /// <summary>
        /// 增加线路值
        /// </summary>
        private int m_LineNumBeforMove;
        /// <summary>
        /// 竞速规则
        /// </summary>
        private ProperLimiteType m_ProperLimiteType;

        /// <summary>
        /// Leaves the lists null and the numbers 0. WeekBattleDataManager returns such an empty
        /// instance for unknown levels, so callers can see null lists.
        /// </summary>
        public WeekBattleData() { }

        public int Levelid
        {
            get
            {
                return m_Levelid;
            }
        }

        /// <summary>
        /// Each list getter returns the stored list itself, so changes made by a caller change the
        /// table data.
        /// </summary>
        public List<int> DailyNeedNum
        {
            get
            {
                return m_DailyNeedNum;
            }
        }
        public List<UserItemData> DailyReward
        {
            get
            {
                return m_DailyReward;
            }
        }
        public List<int> WeeklyNeedNum
        {
            get
            {
                return m_WeeklyNeedNum;
            }
        }

        public List<UserItemData> WeeklyReward
        {
            get
            {
                return m_WeeklyReward;
            }
        }

        public int PerCashCount
        {
            get
            {
                return m_PerCashCount;
            }
        }

        public int LineNumBeforMove
        {
            get
            {
                return m_LineNumBeforMove;
            }
        }

        public ProperLimiteType ProperLimiteType
        {
            get
            {
                return m_ProperLimiteType;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool result = true;

            CSVUtility utility = new CSVUtility(ItemData);
            // Columns are consumed in this exact order, and the lists each take one column. Moving
            // or adding a line shifts every field after it onto the wrong column.
            m_Id = utility.GetInt;
            m_Levelid = utility.GetInt;
            m_DailyNeedNum = utility.GetIntList;
            m_DailyReward = utility.GetListT<UserItemData>();
            m_WeeklyNeedNum = utility.GetIntList;
            m_WeeklyReward = utility.GetListT<UserItemData>();
            m_PerCashCount = utility.GetInt;
            m_LineNumBeforMove = utility.GetInt;
            // The integer is cast straight to the enum, so a number that matches no defined
            // ProperLimiteType value is kept without error.
            m_ProperLimiteType = (ProperLimiteType)utility.GetInt;

            // Always returns true.
            return result;
        }
    }
}
