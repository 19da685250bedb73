/*
 * Holds the grid position and attack description of a character that is about to act. The
 * constructors fill it from a block-elimination record or from a position alone, and the getters
 * are read-only. HeroActionInfo derives from it, sets HeroInfo to true and carries extra data.
 * BattleMovePlayer reads that flag to decide whether to cast the object down to HeroActionInfo.
 */
using Garvibex.Core;
using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    public class ActionCharacterInfo
    {
        protected Coordinate m_Pos;
        protected CoreAttackType m_AtkType;
        protected int m_AtkCount;
        protected bool m_HeroInfo;

        /// <summary>
        /// Copies the attack type and count from the elimination record, so the character attacks
        /// the way the eliminated blocks describe.
        /// </summary>
        public ActionCharacterInfo(Coordinate pos, BlockEliminateInfo info)
        {
            m_Pos = pos;
            m_AtkType = info.attackType;
            m_AtkCount = info.count;
            m_HeroInfo = false;
        }

        /// <summary>
        /// Without an elimination record, the character makes one Normal attack.
        /// </summary>
        public ActionCharacterInfo(Coordinate pos)
        {
            m_Pos = pos;
            m_AtkType = CoreAttackType.Normal;
            m_AtkCount = 1;
            m_HeroInfo = false;
        }

        /// <summary>
        /// Leaves every field at its default so a subclass such as HeroActionInfo can set the
        /// fields itself.
        /// </summary>
        public ActionCharacterInfo()
        {
        }

        public Coordinate Pos
        {
            get
            {
                return m_Pos;
            }
        }

        public CoreAttackType AtkType
        {
            get
            {
                return m_AtkType;
            }
        }

        public int AtkCount
        {
            get
            {
                return m_AtkCount;
            }
        }

        /// <summary>
        /// True only for HeroActionInfo instances, which BattleMovePlayer then casts to read their
        /// elimination list.
        /// </summary>
        public bool HeroInfo
        {
            get
            {
                return m_HeroInfo;
            }
        }

    }
}
