/*
 * Declares the SkillRangeType values and parses a skill range row: an id, a range type, a side
 * flag, a SkillChooseRule and a unit count. SkillData takes its range row from
 * SkillRangeDataManager by id while it parses.
 */
using PelviRio;
/// <summary>
/// The numbers match the integer type column of the range table, so renumbering a member changes
/// how existing rows are read.
/// </summary>
public enum SkillRangeType
{
    SelectAll = 1,
    Self = 2,
    Single = 3,
    /// <summary>
    /// 在角色身前的第几只宠物
    /// </summary>
    LittleMate = 4
}
namespace Garvibex
{
    /// <summary>
    /// id,1全选，2_1自身，3随机，4_1_0角色身前的第几只宠物_1_0,1,1,技能您当前正在使用所有角色发动
    /// </summary>
    public class SkillRangeData : CSVData
    {
        SkillRangeType m_Type;
        /// <summary>
        /// 己方；
        /// </summary>
        bool m_IsOppositeSide;
        /// <summary>
        /// 选择类型
        /// </summary>
        SkillChooseRule m_ChooseRule;
        /// <summary>
        /// 选择生效几个单位
        /// </summary>
        int m_Count;

        public SkillRangeData() { }

        public SkillRangeType Type
        {
            get { return m_Type; }
        }

        public bool IsOppositeSide
        {
            get { return m_IsOppositeSide; }
        }

        public SkillChooseRule ChooseRule
        {
            get { return m_ChooseRule; }
        }

        public int Count
        {
            get { return m_Count; }
        }

        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            m_Id = csv_utility.GetInt;
            // The type column is cast straight to SkillRangeType, with no check against the four
            // named values.
            m_Type = (SkillRangeType)csv_utility.GetInt;
            m_IsOppositeSide = csv_utility.GetBool;
            m_ChooseRule = (SkillChooseRule)csv_utility.GetInt;
            // Count is stored exactly as read; zero or negative values are not rejected here.
            m_Count = csv_utility.GetInt;
            return ret_val;
        }
        #endregion
    }
}
