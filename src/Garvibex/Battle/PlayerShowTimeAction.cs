using System.Collections.Generic;

namespace Garvibex.Battle
{
    /// <summary>
    /// Plays a character's "show time" (the close-up of a burst) with its action; lasts as long as the action.
    /// </summary>
    public class PlayerShowTimeAction : BattleAction
    {
        private BattleActionManager m_Manager;
        private BattleMovePlayer m_Player;
        private CharAction m_Action;

        public PlayerShowTimeAction(BattleActionManager manager, BattleMovePlayer player, CharAction action)
        {
            m_Manager = manager;
            m_Player = player;
            m_Action = action;
            // The action's duration is copied when this is built; later changes to it are not
            // seen.
            m_Duration = action != null ? action.Duration : 0f;
        }

        public override void Run()
        {
            if (m_Manager == null || m_Player == null || m_Action == null)
            {
                return;
            }
            // The manager takes lists, so the single player and action are wrapped in one-element
            // lists. The action is not also run on its own here.
            List<BattleMovePlayer> players = new List<BattleMovePlayer>();
            players.Add(m_Player);
            List<CharAction> actions = new List<CharAction>();
            actions.Add(m_Action);
            m_Manager.PlayerShowTimeAction(players, actions, m_Duration);
        }
    }
}
