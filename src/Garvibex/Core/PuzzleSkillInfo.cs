/*
 * Read-only record of a triggered skill: its ID, the controller that fires it, and a position.
 */
using UnityEngine;
using PelviRio;
using Garvibex.Battle;

namespace Garvibex.Core
{
    /// <summary>
    /// the message class of trigger skill
    /// </summary>
    public class PuzzleSkillInfo
    {
        private int m_skillId;
        private BattleCharController m_controller;
        private Vector3 m_worldPos;

        public PuzzleSkillInfo(int skillid, BattleCharController controller, Vector3 pos)
        {
            this.m_skillId = skillid;
            this.m_controller = controller;
            // The z component is set to 0, so only x and y are kept.
            this.m_worldPos = new Vector3(pos.x, pos.y, 0);
        }

        public int SkillID
        {
            get
            {
                return m_skillId;
            }
        }

        public BattleCharController Controller
        {
            get
            {
                return this.m_controller;
            }
        }

        public Vector3 Pos
        {
            get
            {
                return this.m_worldPos;
            }
        }
    }
}
