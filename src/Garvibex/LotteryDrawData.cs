/*
 * Parses one lottery prize row: an item id, a count, and a list of (level needed, percent) pairs.
 * It works out the prize's current weight from the player's level index. Each RealPercent read
 * checks the level index in UserDataManager. The cached percent is recomputed only when that index
 * has changed, so the scan over the pairs runs once per level change rather than on every read.
 */
using PelviRio;
using UnityEngine;
using System.Collections.Generic;
namespace Garvibex
{
    /// <summary>
    /// id,item_id,count,(levelneed,percent);
    /// </summary>
    public class LotteryDrawData : CSVData
    {
        int m_ItemId = 0;
        int m_Count = 0;
        /// <summary>
        /// Cached weight for the level index held in m_CurrentLevelIndex; it is filled only by
        /// GetRealPercent.
        /// </summary>
        int m_RealPercent;
        List<LevelPercent> m_LevelPercent = new List<LevelPercent>();
        /// <summary>
        /// Level index the cached percent belongs to. It starts at -1, so the first RealPercent
        /// read recomputes unless the player's index is itself -1.
        /// </summary>
        private int m_CurrentLevelIndex = -1;

        public LotteryDrawData()
        {
        }

        public int ItemId
        {
            get
            {
                return m_ItemId;
            }
        }

        public int Count
        {
            get
            {
                return m_Count;
            }
        }

        public int RealPercent
        {
            get
            {
                // Refreshes the cache before returning it, so the value always matches the
                // player's current level index.
                GetRealPercent();
                return m_RealPercent;
            }

            set
            {
                if (RealPercent > 0)
                {
                    m_RealPercent = value;
                }
            }
        }

        public List<LevelPercent> LevelPercent
        {
            get
            {
                return m_LevelPercent;
            }
        }

        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            m_Id = csv_utility.GetInt;
            m_ItemId = csv_utility.GetInt;
            m_Count = csv_utility.GetInt;
            // The remaining columns become the LevelPercent pairs, each parsed by
            // LevelPercent.ParseCSV as level needed, then percent.
            m_LevelPercent = csv_utility.GetListT<LevelPercent>();
            return ret_val;
        }
        #endregion
        private void GetRealPercent()
        {
            // Recomputes only when the player's level index differs from the one the cache was
            // built for.
            if (m_CurrentLevelIndex != UserDataManager.Instance.UserLevelData.CurrentLevelIndex)
            {
                m_CurrentLevelIndex = UserDataManager.Instance.UserLevelData.CurrentLevelIndex;
                m_RealPercent = GetLevelPercent(m_CurrentLevelIndex);
            }
        }

        /// <summary>
        /// The percent of the highest LevelNeed reached at that level index.
        /// </summary>
        public int GetLevelPercent(int levelIndex)
        {
            // Keeps the pair with the largest LevelNeed that is not above levelIndex, so the order
            // of the pairs does not matter. Pairs (0,10), (5,20) and (9,30) with levelIndex 7 give
            // 20. On an equal LevelNeed the first pair wins, and if no pair qualifies the result
            // is 0.
            int tmpPercent = 0;
            int tmpLevelNeed = -1;
            for (int i = 0; i < m_LevelPercent.Count; i++)
            {
                if (levelIndex >= m_LevelPercent[i].LevelNeed && tmpLevelNeed < m_LevelPercent[i].LevelNeed)
                {
                    tmpLevelNeed = m_LevelPercent[i].LevelNeed;
                    tmpPercent = m_LevelPercent[i].Percent;
                }
            }
            return tmpPercent;
        }
    }
    /// <summary>
    /// level ,percent
    /// </summary>
    public class LevelPercent : CSVData
    {
        int m_LevelNeed;
        int m_Percent;

        public LevelPercent() { }

        public int LevelNeed
        {
            get
            {
                return m_LevelNeed;
            }
        }

        public int Percent
        {
            get
            {
                return m_Percent;
            }
        }
        #region  override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            // Level needed comes first and the percent second, matching the order GetLevelPercent
            // compares and returns.
            m_LevelNeed = csv_utility.GetInt;
            m_Percent = csv_utility.GetInt;
            return ret_val;

        }
        #endregion
    }
}
