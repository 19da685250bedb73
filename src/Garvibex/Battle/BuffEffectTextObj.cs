/*
 * Shows a skill's buff text as a model with a BuffText script and counts it down as the battle
 * runs. Buff and Block skills tick in UseageInLogic, while Shield skills tick only when damage is
 * absorbed through UseUnDamage. The model is despawned once the script reports it is complete.
 * Refresh re-initialises the script after the skill data changes.
 */
using Garvibex.UI;
using PelviRio;
using UnityEngine;

namespace Garvibex.Battle
{
    public class BuffEffectTextObj : BattleSpeObject
    {
        private SkillData m_skillData;
        private BuffText m_Script;
        public BuffEffectTextObj(SkillData data)
        {
            // The object data always comes from record 5, whatever the skill is.
            m_Data = BattleSpeObjectDataManager.Instance.GetData(5);
            m_skillData = data;
        }

        public SkillData skillData
        {
            get
            {
                return m_skillData;
            }
        }

        public BuffText Script
        {
            get
            {
                return m_Script;
            }
        }
        /// <summary>
        /// Does not call the base Build. The model name is built from the skill id, so skill Id 12
        /// loads "BuffText_12". The model is parented under buildPos at zero local position and
        /// unit scale.
        /// </summary>
        public override GameObject Build(Transform buildPos)
        {
            string modleName = string.Format("BuffText_{0}",m_skillData.Id);
            m_GameObject = AssetManager.Instance.LoadInstance(modleName);
            if (m_GameObject != null)
            {
                m_GameObject.transform.SetParent(buildPos);
                m_GameObject.transform.localPosition = Vector3.zero;
                m_GameObject.transform.localScale = Vector3.one;
                m_Script = m_GameObject.GetComponent<BuffText>();
                if(m_Script != null)
                {
                    m_Script.Init(m_skillData);
                }
            }
            return m_GameObject;
        }

        public override void UseageInLogic()
        {
            if (m_Script != null)
            {
                // A Buff ticks only if its buff record exists and has Time greater than 0.
                if (m_skillData.Type == SkillType.Buff)
                {
                    BattleBuffData data = BattleBuffDataManager.Instance.GetData(m_skillData.TypeArg1);
                    if(data != null)
                    {
                        if(data.Time > 0)
                        {
                            m_Script.Useage();
                        }
                    }           
                }else if(m_skillData.Type == SkillType.Block)
                {
                    m_Script.Useage();
                }
                // Checked after every logic step, including steps where no tick happened.
                if (m_Script.IsComplete())
                {
                    Destroy();
                }
            }
        }

        /// <summary>
        /// Ticks only for Shield skills, so each absorbed hit counts down the shield text.
        /// </summary>
        public void UseUnDamage()
        {
            if (m_skillData.Type == SkillType.Shield)
            {
                m_Script.Useage();
                if (m_Script.IsComplete())
                {
                    Destroy();
                }
            }
        }

        public void Refresh()
        {
            // Re-runs Init on the existing script only; it does nothing before Build has found a
            // BuffText script.
            if(m_Script != null && m_skillData != null)
            {
                m_Script.Init(m_skillData);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
