/*
 * FSM state entered when the level is lost: it fires the battle-end event with Fail and waits for
 * a reset request to restart initialisation.
 */
using PelviRio;

namespace Garvibex.Battle
{
    public class BattleFailState : FSMState
    {
        #region CONSTRUCTOR
        public BattleFailState()
        { }

        #endregion

        #region IMPLEMENTED METHODS

        public override int GetUniqueId()
        {
            return (int)BattleState.Fail;
        }

        public override string ToString()
        {
            return "Level Fail State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            BattleMain battle = host as BattleMain;
            battle.FireBattleEndEvent(UI.GameEndType.Fail);
        }

		public override void Reason (IFSMHost host)
		{
            BattleMain battle = host as BattleMain;
            // Clears the flag before the transition so that a single reset request restarts the
            // battle only once.
            if (battle.IsResetTriggered)
            {
                battle.IsResetTriggered = false;
                battle.PerformTransition(new StartInitTransition(), host);
            }
        }

		#endregion
	}
}
