using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The battle goes to the enemy's move.
    /// </summary>
    public class BattleStartEnemyMoveTransition : IFSMTransition
    {
        /// <summary>
        /// The transition carries no data. It is told apart only by this id.
        /// </summary>
        public int GetUniqueId()
        {
            return (int)BattleTransitions.StartEnemyMove;
        }

        public override string ToString()
        {
            return "Battle Start Enemy Move Transition";
        }
    }
}
