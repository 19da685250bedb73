/*
 * Singleton table of LvUpRewardData that finds a level-up reward either by row id or by a
 * BlockType and progress pair. The pair lookups scan rows in enumeration order and stop at the
 * first match. If two rows share a pair, only the first one found is ever used.
 */
using PelviRio;
using UnityEngine;
namespace Garvibex
{
    public class LvUpRewardDataManager : GameDataBase<LvUpRewardData>
    {
        private LvUpRewardDataManager() { }
        private static LvUpRewardDataManager m_Instance = new LvUpRewardDataManager();

        /// <summary>
        /// Returns null when no row has both the same type and exactly this progress value.
        /// </summary>
        public UserItemData GetReward(BlockType type, int progress)
        {
            UserItemData ret_val = null;
            foreach (var item in m_DataList)
            {
                LvUpRewardData tmpLvUpData = item.Value as LvUpRewardData;
                if (tmpLvUpData.LearnBlockType == type && tmpLvUpData.LearnProgress == progress)
                {
                    ret_val = tmpLvUpData.LvUpReward;
                    break;
                }
            }
            return ret_val;
        }

        public UserItemData GetReward(int id)
        {
            UserItemData ret_val = null;
            LvUpRewardData tmpLvUpData = GetData(id);
            // A missing id yields null from GetData here, so the reward is read only when a row
            // was found.
            if (tmpLvUpData != null) { ret_val = tmpLvUpData.LvUpReward; }
            return ret_val;
        }

        /// <summary>
        /// Returns 0 when no row has both the same type and exactly this progress value.
        /// </summary>
        public int GetRewardId(BlockType type, int progress)
        {
            int ret_val = 0;
            foreach (var item in m_DataList)
            {
                LvUpRewardData tmpLvUpData = item.Value as LvUpRewardData;
                if (tmpLvUpData.LearnBlockType == type && tmpLvUpData.LearnProgress == progress)
                {
                    ret_val = tmpLvUpData.Id;
                    break;
                }
            }
            return ret_val;
        }

        public static LvUpRewardDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }


    }
}
