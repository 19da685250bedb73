/*
 * Parses a level-up reward row: a row id, the BlockType being learned, a progress value and one
 * UserItemData reward. LvUpRewardDataManager finds rows by the BlockType and progress pair.
 */
using PelviRio;
using UnityEngine;
namespace Garvibex
{
    /// <summary>
    /// 知识升级奖励,id(1,2,_ItemType_ItemId;_ItemType_ItemId;_ItemType_ItemId,5)
    /// </summary>
    public class LvUpRewardData : CSVData
    {
        private BlockType m_LearnBlockType;
        private int m_LearnProgress;
        private UserItemData m_LvUpReward;

        public LvUpRewardData() { }

        public BlockType LearnBlockType
        {
            get { return m_LearnBlockType; }
        }
        public int LearnProgress
        {
            get { return m_LearnProgress; }
        }
        public UserItemData LvUpReward
        {
            get { return m_LvUpReward; }
        }

        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            m_Id = csv_utility.GetInt;
            // The integer column is cast straight to BlockType. C# keeps any number with no named
            // member as an unnamed enum value.
            m_LearnBlockType = (BlockType)csv_utility.GetInt;
            m_LearnProgress = csv_utility.GetInt;
            m_LvUpReward = csv_utility.GetT<UserItemData>();
            return ret_val;
        }
        #endregion
    }
}
