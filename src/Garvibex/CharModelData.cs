/*
 * Holds one row of the character model table: a model name and a set of animation timings.
 * ParseCSV reads them in column order through a CSVUtility cursor, and read-only getters expose
 * them. Every float column that is empty or missing reads as 0, and the two delay columns become
 * float lists.
 */
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// A character model and its animation timings (seconds).
    /// Columns: id,ModelName,AttackPreTime,AttackTime,HitTime,ConjureTime,DieTime,HeavyAttackPreTime,HeavyAttackTime,AtkDelayTime,HeavyDelayTime,Delay_Skill_SkillTime,Delay_Skill_NormalTime,Delay_Normal_NormalTime,ShowInUISize
    /// AtkDelayTime and HeavyDelayTime are times separated by '|'.
    /// </summary>
    public class CharModelData : CSVData
    {
        private string m_modelName;
        private float m_attackPreTime;
        private float m_attackTime;
        private float m_hitTime;
        private float m_conjureTime;
        private float m_dieTime;
        private float m_heavyAttackPreTime;
        private float m_heavyAttackTime;
        /// <summary>
        /// One float for each '|'-separated item of the AtkDelayTime column; e.g. 0.2|0.5 gives
        /// [0.2, 0.5], and empty items are dropped.
        /// </summary>
        private List<float> m_atkDelayTime;
        private List<float> m_heavyDelayTime;
        private float m_Delay_Skill_SkillTime;
        private float m_Delay_Skill_NormalTime;
        private float m_Delay_Normal_NormalTime;
        private float m_ShowInUISize;

        /// <summary>
        /// Empty lists and an empty name until ParseCSV runs, so the getters do not return null
        /// before then.
        /// </summary>
        public CharModelData()
        {
            m_modelName = string.Empty;
            m_atkDelayTime = new List<float>();
            m_heavyDelayTime = new List<float>();
        }

        public string ModelName
        {
            get { return m_modelName; }
        }

        public float AttackPreTime
        {
            get { return m_attackPreTime; }
        }

        public float AttackTime
        {
            get { return m_attackTime; }
        }

        public float HitTime
        {
            get { return m_hitTime; }
        }

        public float ConjureTime
        {
            get { return m_conjureTime; }
        }

        public float DieTime
        {
            get { return m_dieTime; }
        }

        public float HeavyAttackPreTime
        {
            get { return m_heavyAttackPreTime; }
        }

        public float HeavyAttackTime
        {
            get { return m_heavyAttackTime; }
        }

        public List<float> AtkDelayTime
        {
            get { return m_atkDelayTime; }
        }

        public List<float> HeavyDelayTime
        {
            get { return m_heavyDelayTime; }
        }

        public float Delay_Skill_SkillTime
        {
            get { return m_Delay_Skill_SkillTime; }
        }

        public float Delay_Skill_NormalTime
        {
            get { return m_Delay_Skill_NormalTime; }
        }

        public float Delay_Normal_NormalTime
        {
            get { return m_Delay_Normal_NormalTime; }
        }

        public float ShowInUISize
        {
            get { return m_ShowInUISize; }
        }

        /// <summary>
        /// Each getter takes the next column, so these reads follow the table's column order
        /// exactly. Adding a column means adding a read at the same place, or every later field
        /// shifts by one. Returns true for every row.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_modelName = CSV.GetString;
            m_attackPreTime = CSV.GetFloat;
            m_attackTime = CSV.GetFloat;
            m_hitTime = CSV.GetFloat;
            m_conjureTime = CSV.GetFloat;
            m_dieTime = CSV.GetFloat;
            m_heavyAttackPreTime = CSV.GetFloat;
            m_heavyAttackTime = CSV.GetFloat;
            // Both lists come from '|'-separated items; a column that is empty gives an empty
            // list, not a list holding 0.
            m_atkDelayTime = CSV.GetFloatList;
            m_heavyDelayTime = CSV.GetFloatList;
            m_Delay_Skill_SkillTime = CSV.GetFloat;
            m_Delay_Skill_NormalTime = CSV.GetFloat;
            m_Delay_Normal_NormalTime = CSV.GetFloat;
            m_ShowInUISize = CSV.GetFloat;
            return true;
        }
    }
}
