/*
 * Shows a skill's effect value and a remaining-turn counter for a buff, block or shield skill.
 * Useage counts the counter down until IsComplete reports it has run out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class BuffText : MonoBehaviour
    {
        public Text m_ValueText;
        public Text m_TimeText;

        /// <summary>
        /// Turns left. Init sets it from the skill's data.
        /// </summary>
        private int m_Time;

        void NewBuffTextObject(BattleBuffData data)
        {
            // Only attack-change buffs update the widget. The three listed ids get fixed
            // percentage labels, and any other id leaves the value text as it was.
            if(data.Type == BattleBuffType.AtkChange)
            {
                if (data.Id == 30005)
                {
                    m_ValueText.text = "30%";
                }
                else if (data.Id == 30007)
                { 
                    m_ValueText.text = "50%";
                }
                else if (data.Id == 30009)
                { 
                    m_ValueText.text = "100%";
                }
				m_Time = data.Time;
                m_TimeText.text = m_Time.ToString();
            }
        }

        public void Init(SkillData data)
        {
            if (data.Type == SkillType.Buff)
            {
                BattleBuffData buffData = BattleBuffDataManager.Instance.GetData(data.TypeArg1);
                if (buffData != null)
                {
                    NewBuffTextObject(buffData);
                }
            }
            else if (data.Type == SkillType.Block)
            {
                BlockSkillData blockData = BlockSkillDataManager.Instance.GetData(data.TypeArg1);
                m_ValueText.text = blockData.ToArg0.ToString();
				m_Time = blockData.LastRound;
                m_TimeText.text = m_Time.ToString();
            }
            else if (data.Type == SkillType.Shield)
            {
                // Shields set only the counter, from TypeArg2; the value text keeps whatever it
                // held.
                m_Time = data.TypeArg2;
                m_TimeText.text = data.TypeArg2.ToString();
            }
        }


        public void Useage()
        {
            m_Time--;
            m_TimeText.text = m_Time.ToString();
        }

        public bool IsComplete()
        {
            // A counter of 2 becomes complete after two Useage calls. Further calls push it
            // negative, and it stays complete.
            return m_Time <= 0;
        }

    }
    
}
