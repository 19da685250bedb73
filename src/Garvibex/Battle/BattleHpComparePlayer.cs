/*
 * Sort key for players based on hit points, with a second value used when hit points are zero.
 * CompareTo puts players with non-zero Hp first in ascending Hp order, followed by zero-Hp players
 * in descending rebirth value.
 */
using System;
using Garvibex.Core;

namespace Garvibex.Battle
{
    public class BattleHpComparePlayer : IComparable
    {
        private Coordinate m_Pos;
        private int m_Hp;
        private int m_RebirthHp;
        public BattleHpComparePlayer(Coordinate pos, int hp, int rebirthHp = 0)
        {
            m_Pos = pos;
            m_Hp = hp;
            m_RebirthHp = rebirthHp;
        }

        public Coordinate Pos
        {
            get
            {
                return m_Pos;
            }
        }

        public int Hp
        {
            get
            {
                return m_Hp;
            }
        }

        public int Rebirth
        {
            get
            {
                return m_RebirthHp;
            }
        }

        /// <summary>
        /// The rebirth value stands in for Hp once Hp is zero.
        /// </summary>
        public int EffectiveValue
        {
            get
            {
                int value = m_Hp == 0 ? m_RebirthHp : m_Hp;
                return value;
            }
        }

        public int CompareTo(object obj)
        {
            int value = 0;
            BattleHpComparePlayer player = obj as BattleHpComparePlayer;
            // Both players alive: sorts by ascending Hp, so Hp 20 comes before Hp 50.
            if(player.Hp != 0 && m_Hp != 0)
            {
                value = m_Hp - player.Hp;
            }
            else if(player.Hp == 0 && m_Hp == 0)
            {
                // Both at zero Hp: reversed order, so rebirth 40 comes before rebirth 10.
                value = player.m_RebirthHp - m_RebirthHp;
            }else
            {
                // Mixed case: this Hp 30 against another with Hp 0 and rebirth 20 gives 100000 -
                // 50 = 99950, which is negated to -99950, so the living player sorts first.
                value = 100000 - (player.EffectiveValue + EffectiveValue);     
                if(m_Hp != 0)
                {
                    value = -value;
                }
            }
            return value;
        }
    }
}
