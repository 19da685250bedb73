using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The player moves on the board. Each board command (eliminate, collect) is played by the mates one step
    /// at a time; the battle itself switches to the enemy's move when an enemy skill triggers. This state
    /// also starts the wanted level's next enemy, the last bonus, the add-move offer, and ends the battle.
    /// </summary>
    public class BattlePlayerMoveState : FSMState
    {
        #region CONSTRUCTOR
        public BattlePlayerMoveState()
        { }

        #endregion

        #region IMPLEMENTED METHODS

        public override int GetUniqueId()
        {
            return (int)BattleState.PlayerMove;
        }

        public override string ToString()
        {
            return "Player Move State";
        }

        public override void Reason(IFSMHost host)
        {
            BattleMain battle = host as BattleMain;
            if (battle == null)
            {
                GameDebug.LogError("The state is attached to wrong host, BattleMain is expected.");
                return;
            }

            // Failure is checked first, so if fail and success both hold on the same call, the
            // level fails.
            if (battle.IsFail())
            {
                battle.PerformTransition(new BattleToLevelFailedTransition(), host);
            }
            else if (battle.IsWeekBattle() ? battle.IsSuccess_WB() : battle.IsSuccess())
            {
                battle.PerformTransition(new BattleToPassLevelTransition(), host);
            }
        }

        public override void Act(IFSMHost host)
        {
            BattleMain battle = host as BattleMain;
            if (battle == null)
            {
                return;
            }

            // The branches are in priority order, and each Act does at most one of them. A pending
            // next enemy comes before everything else.
            if (battle.IsNeedNextEnemy())
            {
                battle.WantedLevelMoveNextEnemy();
            }
            else if (battle.IsWeekBattle())
            {
                // A week battle starts its last bonus only once it is over, and it never offers
                // the add-move panel.
                if (IsWeekBattleOver(battle) && battle.IsStartLastBonus_WB())
                {
                    battle.FireStartLastBonus();
                }
                else
                {
                    PlayNextStep(battle);
                }
            }
            else if (battle.IsStartLastBonus())
            {
                battle.FireStartLastBonus();
            }
            else if (battle.IsStartShowAddMove())
            {
                battle.FireShowAddMovePanel();
            }
            else
            {
                PlayNextStep(battle);
            }
        }

        #endregion

        /// <summary>
        /// Plays the next board command once the characters of the last one are done.
        /// </summary>
        private void PlayNextStep(BattleMain battle)
        {
            // All three must hold: commands are queued, no character is acting, and the last
            // action has ended. Otherwise the next Act checks again.
            if (battle.PlayerActionsCount > 0 && battle.InActionCharactersCount == 0 && battle.IsPlayerActionEnd)
            {
                battle.PlayOneStepAction();
            }
        }

        /// <summary>
        /// A week battle has no enemy to beat: it ends when its moves or time run out and the board is quiet.
        /// </summary>
        private bool IsWeekBattleOver(BattleMain battle)
        {
            bool limitOver = false;
            // A limit type other than move or time never ends a week battle here.
            if (battle.BattleLimit == LimitType.move)
            {
                // At or below 0, so moves that overshoot past 0 still count as used up.
                limitOver = battle.BattleTurn <= 0;
            }
            else if (battle.BattleLimit == LimitType.time)
            {
                limitOver = battle.BattleTime <= 0f;
            }
            return limitOver && battle.IsEliminateEnd && battle.PlayerActionsCount == 0
                && battle.InActionCharactersCount == 0 && battle.IsPlayerActionEnd;
        }
    }
}
