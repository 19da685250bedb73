/*
 * FSM state for the enemy's turn in a battle driven by BattleMain. On entering it prepares the
 * enemy move and fires the enter-enemy-move event. Act first runs the one-time enemy
 * initialisation and then plays one action step at a time, only while no character is acting.
 * Reason moves to failure or to a passed level once the player's action has ended, or back to the
 * player's turn once every enemy action, character action and enemy block skill has finished.
 */
using Garvibex.Core;
using Garvibex.UI;
using PelviRio;
using UnityEngine;

namespace Garvibex.Battle
{
    public class BattleEnemyMoveState : FSMState
    {
        #region CONSTRUCTOR
        public BattleEnemyMoveState()
        { }

        #endregion

        #region IMPLEMENTED METHODS

        public override int GetUniqueId()
        {
            return (int)BattleState.EnemyMove;
        }

        public override string ToString()
        {
            return "Enemy Move State";
        }

        /// <summary>
        /// The host is cast to BattleMain; the state only works with a BattleMain host.
        /// </summary>
        public override void DoBeforeEntering(IFSMHost host)
        {
            BattleMain battle = host as BattleMain;
            battle.BeforeEnemyMove();
            EnterEnemyMoveArg arg = new EnterEnemyMoveArg();
            Singleton<EventSystem>.Instance.FireEnterEnemyMoveEvent(this, arg);
        }

        public override void Reason(IFSMHost host)
        {
            BattleMain battle = host as BattleMain;

            // Failure is checked before success, so if both hold after the player's action, the
            // level is failed.
            if (battle.IsFail() && battle.IsPlayerActionEnd)
            {
                battle.PerformTransition(new BattleToLevelFailedTransition(), host);
            }
            else if (battle.IsSuccess() && battle.IsPlayerActionEnd)
            {
                battle.PerformTransition(new BattleToPassLevelTransition(), host);
            }
            else if (battle.InitEnemyMoveOk && battle.EnemyActionsCount == 0
                && battle.InActionCharactersCount == 0 && battle.IsPlayerActionEnd
                && battle.EnemyBlockSkillTime <= 0)
            {
                battle.EnemiesMoveEnd(false);
                battle.PerformTransition(new BattleStartPlayerMoveTransition(), host);
            }
        }

		public override void Act(IFSMHost host)
		{
			BattleMain battle = host as BattleMain;

            // Initialisation waits until an enemy exists and runs until BattleMain reports
            // InitEnemyMoveOk.
            if (!battle.InitEnemyMoveOk && battle.Enemy != null)
            {
	            battle.BeforeEnemyMoveInit();
            }
            else if(battle.InitEnemyMoveOk && battle.InActionCharactersCount == 0)
            {
                battle.PlayOneStepAction();
            }
        }

        #endregion
    }
}
