using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The battle is being set up (BattleMain.InitBattle loads the land and the characters, the mates come in,
    /// the start-of-battle passive skills play). When the battle says it is ready and the mates are in place,
    /// the player's move begins.
    /// </summary>
    public class BattleInitState : FSMState
    {
        #region CONSTRUCTOR
        public BattleInitState()
        { }

        #endregion

        #region IMPLEMENTED METHODS

        public override int GetUniqueId()
        {
            return (int)BattleState.InitBattle;
        }

        public override string ToString()
        {
            return "Init Battle State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            BattleMain battle = host as BattleMain;
            if (battle == null)
            {
                GameDebug.LogError("The state is attached to wrong host, BattleMain is expected.");
                return;
            }
            // The mates come in again after a reset.
            battle.IsGroupMoveEnd = false;
        }

        /// <summary>
        /// Both flags are needed. InitBattleOk comes only after the start passives or the start
        /// animation, and IsGroupMoveEnd was cleared on entry, so a stale true cannot skip the
        /// entrance.
        /// </summary>
        public override void Reason(IFSMHost host)
        {
            BattleMain battle = host as BattleMain;
            if (battle == null)
            {
                // No log here, because DoBeforeEntering already reports a wrong host.
                return;
            }
            if (battle.InitBattleOk && battle.IsGroupMoveEnd)
            {
                battle.PerformTransition(new StartPlayerMoveTransition(), host);
            }
        }

        #endregion
    }
}
