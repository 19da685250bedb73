using UnityEngine;

namespace Garvibex.Battle
{
    /// <summary>
    /// Moves a character (running) to a point or to the front of another character.
    /// The move takes moveTime; the next step starts after the given duration (e.g. half way for an attack).
    /// </summary>
    public class CharMoveAction : BattleAction
    {
        private BattleActionManager m_Manager;
        private BattleCharController m_Player;
        private BattleCharController m_Target;
        private Vector3 m_TargetPos;
        private float m_MoveTime;
        private CharActionType m_RunType;

        public CharMoveAction(BattleActionManager manager, BattleCharController player, Vector3 target, float moveTime, float duration, CharActionType runType)
        {
            m_Manager = manager;
            m_Player = player;
            m_TargetPos = target;
            m_MoveTime = moveTime;
            m_RunType = runType;
            // Duration is separate from moveTime. With moveTime 1 and duration 0.5, the next step
            // starts while the character is still half way.
            m_Duration = duration > 0f ? duration : 0f;
        }

        public CharMoveAction(BattleActionManager manager, BattleCharController player, BattleCharController target, float moveTime, float duration, CharActionType runType)
        {
            m_Manager = manager;
            m_Player = player;
            m_Target = target;
            m_MoveTime = moveTime;
            m_RunType = runType;
            m_Duration = duration > 0f ? duration : 0f;
        }

        public override void Run()
        {
            // Without a manager or a moving character, the step does nothing but still waits its
            // duration.
            if (m_Manager == null || m_Player == null)
            {
                return;
            }
            // A target character wins over the point. The point constructor leaves m_Target null,
            // while the other constructor leaves m_TargetPos at zero.
            if (m_Target != null)
            {
                m_Manager.CharMove(m_Player, m_Target, m_MoveTime, m_RunType);
            }
            else
            {
                m_Manager.CharMove(m_Player, m_TargetPos, m_MoveTime, m_RunType);
            }
        }
    }
}
