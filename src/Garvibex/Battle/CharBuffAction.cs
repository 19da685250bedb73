using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Battle
{
    /// <summary>
    /// Triggers a character's buffs at their check time: plays each buff's trigger particle and,
    /// for a damage buff (poison...), takes its value from the character's hp and shows it.
    /// </summary>
    public class CharBuffAction : BattleAction
    {
        private BattleCharController m_Controller;
        private List<BuffUseInfo> m_Buffs = new List<BuffUseInfo>();

        public CharBuffAction(BattleCharController controller, List<BuffUseInfo> buffs)
        {
            m_Controller = controller;
            if (buffs != null)
            {
                // The entries are copied, so later changes to the caller's list do not change what
                // this step applies.
                m_Buffs.AddRange(buffs);
            }
        }

        public CharBuffAction(BattleCharController controller, BuffUseInfo buff)
        {
            m_Controller = controller;
            if (buff != null)
            {
                m_Buffs.Add(buff);
            }
        }

        public override void Run()
        {
            if (m_Controller == null || m_Buffs.Count == 0)
            {
                return;
            }
            m_Controller.DoBuffEffect(m_Buffs);
            bool hpChanged = false;
            for (int i = 0; i < m_Buffs.Count; i++)
            {
                BuffUseInfo buff = m_Buffs[i];
                if (buff.Data != null && buff.Data.Type == BattleBuffType.Damage && buff.BuffValue != 0)
                {
                    // The sign of BuffValue is ignored: a value of -30 or 30 both take 30 hp and
                    // show "-30".
                    int damage = Mathf.Abs(buff.BuffValue);
                    m_Controller.GetDamage(damage);
                    DamageShow show = new DamageShow();
                    show.text = "-" + damage;
                    show.color = Color.red;
                    m_Controller.AddDamageShow(show);
                    // Hp is already reduced at this point; only the bar's movement depends on a UI
                    // controller being present.
                    if (m_Controller.UIController != null)
                    {
                        m_Controller.ChangeHpShow(-damage);
                    }
                    hpChanged = true;
                }
            }
            // The state check runs once after all buffs, and only if some damage was taken.
            if (hpChanged)
            {
                m_Controller.RefreshCharState();
            }
        }
    }
}
