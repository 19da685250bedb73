/*
 * One battle buff row from CSV: name, type, a nested list of string tokens that MathUtility turns
 * into a value, duration, effect ids, character state and check time. GetBuffValue evaluates the
 * token list against a DamageOperationArg. IsDebuff classifies the buff from its type, and for
 * stat-change types also from the sign of an already computed value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Garvibex
{
    public class BattleBuffData : CSVData
    {
        private string m_Name;
        private BattleBuffType m_Type;
        private List<List<string>> m_ValueOperation;     //逻辑语句
        private int m_Time;
        private int m_EffectId;
        private int m_BuffTriggerEffect;
        private BuffCharState m_CharState;
        private BuffCheckTime m_CheckTime;       

        public BattleBuffData() {}

        public string Name
        {
            get { return m_Name; }
        }

        public BattleBuffType Type
        {
            get { return m_Type; }
        }

        public List<List<string>> ValueOperation
        {
            get { return m_ValueOperation; }
        }
        public int Time
        {
            get { return m_Time; }
        }
        public int EffectId
        {
            get { return m_EffectId; }
        }
        public int BuffTriggerEffect
        {
            get { return m_BuffTriggerEffect; }
        }
        public BuffCharState CharState
        {
            get { return m_CharState; }
        }
        public BuffCheckTime CheckTime
        {
            get { return m_CheckTime; }
        }
       
        /// <summary>
        /// Column order is id, name, type, value operation, time, effect id, trigger effect,
        /// character state, check time.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;

            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_Name = CSV.GetString;
            m_Type = (BattleBuffType)CSV.GetInt;
            // A two-level string list, passed unchanged to MathUtility.GetSkillDamage.
            m_ValueOperation = CSV.GetStringDyadicList;
            m_Time = CSV.GetInt;
            m_EffectId = CSV.GetInt;
            m_BuffTriggerEffect = CSV.GetInt;
            m_CharState = (BuffCharState)CSV.GetInt;
            m_CheckTime = (BuffCheckTime)CSV.GetInt;            
            return ret;
        }

        /// <summary>
        /// 获取buff的伤害值
        /// </summary>
        /// <returns></returns>
        public int GetBuffValue(DamageOperationArg arg)
        {
            // The whole computation is delegated; this class only supplies the stored tokens.
            return MathUtility.GetSkillDamage(m_ValueOperation, arg);
        }

        /// <summary>
        /// 判断一个buff是不是负面buff
        /// </summary>
        /// <param name="buffvalue"></param>
        public bool IsDebuff(int buffvalue)
        {
            bool result = false;
            switch (m_Type)
            {
                // Damage, MoveLimit and Mock are always harmful, whatever the value.
                case BattleBuffType.Damage:
                case BattleBuffType.MoveLimit:
                case BattleBuffType.Mock:
                    result = true;
                    break;
                case BattleBuffType.DefChange:
                case BattleBuffType.AtkChange:
                case BattleBuffType.MaxHpChange:
                    // Stat changes are harmful only when the value is negative: AtkChange with −5
                    // is a debuff, while 0 or +5 is not.
                    if (buffvalue < 0)
                    {
                        result = true;
                    }
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }



    }
}
