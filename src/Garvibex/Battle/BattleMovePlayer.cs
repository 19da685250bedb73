/*
 * Describes one character's move in a battle step: its grid position, its controller, its attack
 * type and count, whether the player can move, and whether it has already moved. The three
 * constructors take the position explicitly, from the controller, or from an ActionCharacterInfo.
 * The last one also takes over a hero's elimination list.
 */
using System.Collections.Generic;
using Garvibex.Core;

namespace Garvibex.Battle
{
    public class BattleMovePlayer
    {
        private Coordinate m_Pos;
        private CoreAttackType m_AtkType;
        private int m_AtkCount;
        private BattleCharController m_Controller;
        private bool m_IsPlayerCanMove;
        private List<BlockEliminateInfo> m_ActionInfo = new List<BlockEliminateInfo>();     //用于保存此次动作攻击了几种颜色
        /// <summary>
        /// Defaults to a single Normal attack; the attack type can be changed later through
        /// AtkType.
        /// </summary>
        public BattleMovePlayer(Coordinate pos, BattleCharController controller, bool playerCanMove = true)
        {
            m_Pos = pos;
            m_Controller = controller;
            m_IsPlayerCanMove = playerCanMove;
            IsMoved = false;
            m_AtkType = CoreAttackType.Normal;
            m_AtkCount = 1;
        }

        public BattleMovePlayer(BattleCharController controller, bool playerCanMove = true)
        {
            // Takes the position from the controller at construction time; later moves of the
            // controller do not update Pos.
            m_Pos = controller.BattlePos;
            m_Controller = controller;
            m_IsPlayerCanMove = playerCanMove;
            IsMoved = false;
            m_AtkType = CoreAttackType.Normal;
            m_AtkCount = 1;
        }

        public BattleMovePlayer(ActionCharacterInfo info, BattleCharController controller, bool playerCanMove = true)
        {
            m_Pos = info.Pos;
            m_AtkType = info.AtkType;
            m_AtkCount = info.AtkCount;
            m_Controller = controller;
            m_IsPlayerCanMove = playerCanMove;
            IsMoved = false;
            // For hero infos, ActionInfo becomes the same List instance as the HeroActionInfo's
            // EliminateCount, so a change to one is seen through the other. For other infos it
            // stays empty.
            if (info.HeroInfo)
            {
                HeroActionInfo heroinfo = (HeroActionInfo)info;
                m_ActionInfo = heroinfo.EliminateCount;
            }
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
            set
            {
                m_AtkType = value;
            }
        }

        public int AtkCount
        {
            get
            {
                return m_AtkCount;
            }
        }

        public BattleCharController Controller
        {
            get
            {
                return m_Controller;
            }
        }

        public bool IsPlayerCanMove
        {
            get
            {
                return m_IsPlayerCanMove;
            }
        }

        public List<BlockEliminateInfo> ActionInfo
        {
            get
            {
                return m_ActionInfo;
            }
        }

        /// <summary>
        /// Starts false in every constructor; other code sets it once this character has acted.
        /// </summary>
        public bool IsMoved { get; set; }
    }
}
