/*
 * Parses a skill row and works out skill outcomes from it. ParseCSV reads the name and a nested
 * string list of damage operations. It then resolves the range and action columns into
 * SkillRangeData and SkillActionData through their managers' GetSafeData, so those tables are
 * consulted during this parse. GetSkillDamage passes the damage operations and a
 * DamageOperationArg to MathUtility. For Crit skills only, GetCirtSkillTimes parses TypeArg3 into
 * weighted CirtRandomData entries once, then draws a times value on each call. DamageOperationArg
 * gathers attacker and hitter attack values from controllers or plain integers.
 */
using PelviRio;
using UnityEngine;
using System.Collections.Generic;
using Garvibex.Battle;
namespace Garvibex
{
    /// <summary>
    /// id,技能1,[1.0],1,溅射系,0,0,,1,1,1,2,223,0,技能1被动触发,技能1施放光效,技能1溅射,技能1溅射结束时间,suoding.mp3
    /// </summary>
    public class SkillData : CSVData
    {
        string m_Name;
        //6.伤害类型
        List<List<string>> m_DamageOperation;

        /// <summary>
        /// 7.持续范围 构成技能持续的效果点，对应下面索引和排序，如是buff,索引？
        /// </summary>
        SkillRangeData m_Range = new SkillRangeData();

        /// <summary>
        ///8.是否被动技能 
        /// </summary>
        int m_PassiveSkill;

        /// <summary>
        /// 9.效果类型（溅射 添加状态 改变状态...） 需要编个号
        /// </summary>
        SkillType m_Type;
        /// <summary>
        /// 效果参数1
        /// </summary>
        int m_TypeArg1;
        /// <summary>
        /// 效果参数2
        /// </summary>
        int m_TypeArg2;
        /// <summary>
        /// 效果参数3
        /// </summary>
        string m_TypeArg3;

        /// <summary>
        /// 10. 触发类型 分事前 事后两种
        /// </summary>
        SkillTriggerType m_TriggerType;


        /// <summary>
        /// 11.触发参数1
        /// </summary>
        List<int> m_TriggerValue;

        /// <summary>
        /// 12.触发参数2
        /// </summary>
        int m_TriggerPercent;

        /// <summary>
        /// 17触发参数3
        /// </summary>
        int m_TriggerDelayStep;

        /// <summary>
        /// ParseCSV replaces this with the row GetSafeData returns for the action column; the new
        /// instance only holds the value before parsing.
        /// </summary>
        SkillActionData m_SkillAction = new SkillActionData();



        /// <summary>
        /// 13.技能爆炸影响类型
        /// 1代表炸敌方单位，0代表炸All,2过滤己方中毒单位
        /// </summary>
        int m_SkillExplodeType;




        /// <summary>
        /// 14.触发条件id
        /// </summary>
        int m_TriggerDes;

        /// <summary>
        /// 15.技能详细描述
        /// </summary>
        int m_SkillDes;
        /// <summary>
        /// 16声音路径。
        /// </summary>
        string m_SkillAudio;

        /// <summary>
        /// Starts empty rather than null until the icon column is parsed.
        /// </summary>
        string m_SkillIcon = string.Empty;

        /// <summary>
        /// Built from m_TypeArg3 on the first GetCirtSkillTimes call for a Crit skill, then reused.
        /// It stays null for every other skill type.
        /// </summary>
        List<CirtRandomData> m_CirtRandomData;



        public SkillData() { }

        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        public SkillRangeData Range
        {
            get
            {
                return m_Range;
            }
        }

        public int PassiveSkill
        {
            get { return m_PassiveSkill; }
        }

        public SkillType Type
        {
            get { return m_Type; }
        }

        public int TypeArg1
        {
            get { return m_TypeArg1; }
        }
        public int TypeArg2
        {
            get { return m_TypeArg2; }
        }
        public string TypeArg3
        {
            get { return m_TypeArg3; }
        }

        public SkillTriggerType TriggerType
        {
            get { return m_TriggerType; }
        }

        public List<int> TriggerValue
        {
            get { return m_TriggerValue; }
        }

        public int TriggerPercent
        {
            get { return m_TriggerPercent; }
        }

        public int TriggerDelayStep
        {
            get { return m_TriggerDelayStep; }
        }
        public SkillActionData SkillAction
        {
            get { return m_SkillAction; }
        }

        public int SkillExplodeType
        {
            get { return m_SkillExplodeType; }
        }

        /// <summary>
        /// Stored as an integer and turned into text by GameUtility.GetString on every read.
        /// SkillDes below works the same way.
        /// </summary>
        public string TriggerDes
        {
            get { return GameUtility.GetString(m_TriggerDes); }
        }

        public string SkillDes
        {
            get { return GameUtility.GetString(m_SkillDes); }
        }

        public string SkillAudio
        {
            get { return m_SkillAudio; }
        }

        public string SkillIcon
        {
            get { return m_SkillIcon; }
        }



        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            // Columns are read in order, and the range and action columns are ids resolved
            // immediately. Reordering these lines misaligns every later field.
            m_Id = csv_utility.GetInt;
            m_Name = csv_utility.GetString;
            // Kept as a raw two-level string list; MathUtility.GetSkillDamage interprets it on
            // each call.
            m_DamageOperation = csv_utility.GetStringDyadicList;
            // Looks up the range row at parse time. GameDataBase.GetSafeData decides what comes
            // back for an id not yet loaded.
            m_Range = SkillRangeDataManager.Instance.GetSafeData(csv_utility.GetInt);
            m_PassiveSkill = csv_utility.GetInt;
            m_Type = (SkillType)csv_utility.GetInt;
            m_TypeArg1 = csv_utility.GetInt;
            m_TypeArg2 = csv_utility.GetInt;
            m_TypeArg3 = csv_utility.GetString;

            m_TriggerType = (SkillTriggerType)csv_utility.GetInt;
            m_TriggerValue = csv_utility.GetIntList;
            m_TriggerPercent = csv_utility.GetInt;
            m_TriggerDelayStep = csv_utility.GetInt;
            // The action column is likewise an id resolved immediately through
            // SkillActionDataManager.
            m_SkillAction = SkillActionDataManager.Instance.GetSafeData(csv_utility.GetInt);

            m_SkillExplodeType = csv_utility.GetInt;

            m_TriggerDes = csv_utility.GetInt;
            m_SkillDes = csv_utility.GetInt;
            m_SkillAudio = csv_utility.GetString;
            m_SkillIcon = csv_utility.GetString;

            return ret_val;
        }
        #endregion
        /// <summary>
        /// 计算技能伤害
        /// </summary>
        /// <param name="arg">攻击者与受击者的攻击力及当前技能伤害</param>
        /// <returns></returns>
        public int GetSkillDamage(DamageOperationArg arg)
        {
            // Delegates entirely to MathUtility with the raw damage operations; nothing is cached
            // between calls.
            return MathUtility.GetSkillDamage(m_DamageOperation, arg);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="SkillValue">主角技能点*主角等级</param>
        /// <returns></returns>
        public string GetSkillDes(int SkillValue)
        {
            string tmpStr = SkillDes;

            return tmpStr;
        }

        public int GetCirtSkillTimes()
        {
            // Non-Crit skills always get 1, as does a Crit skill when no running sum reaches the
            // draw.
            int ret_val = 1;
            if (m_Type == SkillType.Crit)
            {
                if (null == m_CirtRandomData)
                {
                    // Wraps TypeArg3 as a one-column row so CSVUtility can parse it as a list of
                    // (times, percent) pairs.
                    CSVUtility tmpCsv = new CSVUtility(new string[] { m_TypeArg3 });
                    m_CirtRandomData = tmpCsv.GetListT<CirtRandomData>();
                }

                int rate = 0;
                for (int i = 0; i < m_CirtRandomData.Count; i++)
                {
                    rate += m_CirtRandomData[i].Percent;
                }

                // Weighted pick over Percent. Entries (2,70) and (3,30) total 100, and a draw of
                // 80 passes 70 and stops at 100, giving 3 times.
                int tmpRand = MathUtility.GetIntRandom(rate);
                int sumPercent = 0;
                for (int i = 0; i < m_CirtRandomData.Count; i++)
                {
                    sumPercent += m_CirtRandomData[i].Percent;
                    if (tmpRand <= sumPercent)
                    {
                        ret_val = m_CirtRandomData[i].Times;
                        break;
                    }
                }
            }
            return ret_val;
        }
    }



    /// <summary>
    /// Holds the attack values for one damage calculation, read when the object is built.
    /// </summary>
    public class DamageOperationArg
    {
        int m_AtkerCurrentAtk;
        int m_HiterCurrentAtk;
        int m_CurrentSkillDamage;

        public DamageOperationArg(BattleCharController atker, BattleCharController hiter, int currentSkillDamage)
        {
            // A null controller is skipped, so its attack stays at the default 0.
            if (atker != null)
            {
                // Attack is copied into an int once here, so later changes on the controller are
                // not reflected.
                m_AtkerCurrentAtk = atker.CharInfo.Attack;
            }

            if (hiter != null)
            {
                m_HiterCurrentAtk = hiter.CharInfo.Attack;
            }

            m_CurrentSkillDamage = currentSkillDamage;
        }

        /// <summary>
        /// Leaves all three values at 0.
        /// </summary>
        public DamageOperationArg() { }

        public DamageOperationArg(int AtkerAtk, int HiterAtk, int CurrentSkillDamage)
        {
            m_AtkerCurrentAtk = AtkerAtk;
            m_HiterCurrentAtk = HiterAtk;
            m_CurrentSkillDamage = CurrentSkillDamage;
        }

        public DamageOperationArg(int AtkerAtk, BattleCharController hiter, int CurrentSkillDamage)
        {
            m_AtkerCurrentAtk = AtkerAtk;

            if (hiter != null)
            {
                m_HiterCurrentAtk = hiter.CharInfo.Attack;
            }

            m_CurrentSkillDamage = CurrentSkillDamage;
        }

        public int AtkerCurrenAtk
        {
            get
            {
                return m_AtkerCurrentAtk;
            }
        }

        public int HiterCurrentAtk
        {
            get { return m_HiterCurrentAtk; }
        }

        public int CurrentSkillDamage
        {
            get { return m_CurrentSkillDamage; }
        }
    }

    /// <summary>
    /// One (times, percent) pair parsed from a Crit skill's TypeArg3.
    /// </summary>
    public class CirtRandomData : CSVData
    {
        int m_Times;
        int m_Percent;

        public CirtRandomData() { }

        public int Times
        {
            get { return m_Times; }
        }

        public int Percent
        {
            get { return m_Percent; }
        }


        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            // Times is read first and Percent second, matching the pairs GetCirtSkillTimes weights
            // by Percent.
            m_Times = csv_utility.GetInt;
            m_Percent = csv_utility.GetInt;

            return ret_val;
        }
        #endregion
    }
}
