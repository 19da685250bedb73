using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The level is won: the battle ends with success (rewards and the end panel are BattleMain's).
    /// A reset (retry) takes the battle back to its init state.
    /// </summary>
    public class BattlePassLevelState : FSMState
    {
        #region CONSTRUCTOR
        public BattlePassLevelState()
        { }

        #endregion

        #region IMPLEMENTED METHODS

        public override int GetUniqueId()
        {
            return (int)BattleState.PassLevel;
        }

        public override string ToString()
        {
            return "Pass Level State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            BattleMain battle = host as BattleMain;
            if (battle == null)
            {
                GameDebug.LogError("The state is attached to wrong host, BattleMain is expected.");
                return;
            }
            // Runs only for a BattleMain host. With any other host the error is logged and neither
            // the win nor the end event happens.
            battle.SuccessBattle();
            battle.FireBattleEndEvent(UI.GameEndType.Success);
        }

        public override void Reason(IFSMHost host)
        {
            BattleMain battle = host as BattleMain;
            if (battle != null && battle.IsResetTriggered)
            {
                // The flag is cleared before the transition, so one retry request starts init once
                // and is not repeated on every later Reason call.
                battle.IsResetTriggered = false;
                battle.PerformTransition(new StartInitTransition(), host);
            }
        }

        #endregion
    }
}
