/*
 * Action info for a hero, built from an elimination command. It keeps a copy of the command's
 * elimination records and starts with a Normal attack and an attack count of zero. The attack
 * becomes Skill when the command allows the skill and any record of a type in the hero's
 * LeaderAddedType list has a Skill attack.
 */
using Garvibex.Core;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    public class HeroActionInfo : ActionCharacterInfo
    {
        /// <summary>
        /// Filled once in the constructor; BattleMovePlayer later shares this same list instance.
        /// </summary>
        private List<BlockEliminateInfo> m_EliminateCount = new List<BlockEliminateInfo>();
        public HeroActionInfo(Coordinate pos, CoreEliminateInfoCommand command, MateController hero)
        {
            m_Pos = pos;
            m_AtkType = CoreAttackType.Normal;
            m_AtkCount = 0;
            // AddRange copies the records into this list, so adding to or removing from
            // command.info afterwards does not change it.
            m_EliminateCount.AddRange(command.info);
            m_HeroInfo = true;
            if (command.IsMoLiCanUseSkill)
            {
                for (int i = 0; i < m_EliminateCount.Count; i++)
                {
                    // Indexes command.info with the same i as this list, because this list was
                    // just filled from it in the same order.
                    BlockEliminateInfo info = command.info[i];
                    if (hero.Info.LeaderAddedType.Contains(info.type))
                    {
                        if (info.attackType == CoreAttackType.Skill)
                        {
                            m_AtkType = CoreAttackType.Skill;
                            // The first matching Skill record is enough, so the loop stops there.
                            break;
                        }
                    }
                }
            }
        }

        public List<BlockEliminateInfo> EliminateCount
        {
            get
            {
                return m_EliminateCount;
            }
        }
    }
}
