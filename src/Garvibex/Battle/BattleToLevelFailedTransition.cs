using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The battle is lost: go to the level fail state.
    /// </summary>
    public class BattleToLevelFailedTransition : IFSMTransition
    {
        /// <summary>
        /// BattlePlayerMoveState performs this when IsFail holds.
        /// </summary>
        public int GetUniqueId()
        {
            return (int)BattleTransitions.ToLevelFailed;
        }

        public override string ToString()
        {
            return "Battle To Level Failed Transition";
        }
    }
}
