using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The battle is won: go to the pass level state.
    /// </summary>
    public class BattleToPassLevelTransition : IFSMTransition
    {
        /// <summary>
        /// BattlePlayerMoveState performs this once the battle's success check holds.
        /// </summary>
        public int GetUniqueId()
        {
            return (int)BattleTransitions.ToPassLevel;
        }

        public override string ToString()
        {
            return "Battle To Pass Level Transition";
        }
    }
}
