/*
 * Value object for one damage result: an amount plus flags for miss, resist, crit, reduction and
 * normal attack. The copy constructor copies all six fields.
 */
using PelviRio;
using UnityEngine;
namespace Garvibex.Battle
{
    public class SkillDamage
    {
        private int m_Value;            //伤害
        private bool m_IsMiss;          //miss
        private bool m_IsResist;        //抵抗
        private bool m_IsCrit;          //暴击
        private bool m_IsReduction;   //削减
        /// <summary>
        /// Starts true with every constructor, including the parameterless one, unless set
        /// otherwise or copied.
        /// </summary>
        private bool m_IsNormalAtk = true;  //是否是普通攻击
        /// <summary>
        /// Only the amount and the miss flag are set here; resist, crit and reduction start false.
        /// </summary>
        public SkillDamage(int value, bool ismiss = false)
        {
            m_Value = value;
            m_IsMiss = ismiss;
        }

        /// <summary>
        /// Copies through the public getters, so the new object keeps no link to the source.
        /// </summary>
        public SkillDamage(SkillDamage copy)
        {
            m_Value = copy.Value;
            m_IsMiss = copy.IsMiss;
            m_IsCrit = copy.IsCrit;
            m_IsResist = copy.IsResist;
            m_IsReduction = copy.IsReduction;
            m_IsNormalAtk = copy.IsNormalAtk;
        }

        /// <summary>
        /// Gives a value of 0, no flags set except the normal-attack flag.
        /// </summary>
        public SkillDamage()
        {

        }
        public int Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        public bool IsMiss
        {
            get
            {
                return m_IsMiss;
            }
            set
            {
                m_IsMiss = value;
            }
        }

        public bool IsResist
        {
            get
            {
                return m_IsResist;
            }
            set
            {
                m_IsResist = value;
            }
        }

        public bool IsCrit
        {
            get
            {
                return m_IsCrit;
            }
            set
            {
                m_IsCrit = value;
            }
        }

        public bool IsReduction
        {
            get
            {
                return m_IsReduction;
            }
            set
            {
                m_IsReduction = value;
            }
        }

        public bool IsNormalAtk
        {
            get
            {
                return m_IsNormalAtk;
            }
            set
            {
                m_IsNormalAtk = value;
            }
        }
    }
}
