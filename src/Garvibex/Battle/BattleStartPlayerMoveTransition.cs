using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The battle goes to the player's move (same id as StartPlayerMoveTransition).
    /// </summary>
    public class BattleStartPlayerMoveTransition : IFSMTransition
    {
        /// <summary>
        /// Shares its id with StartPlayerMoveTransition, so changing this enum value affects both.
        /// </summary>
        public int GetUniqueId()
        {
            return (int)BattleTransitions.StartPlayerMove;
        }

        public override string ToString()
        {
            return "Battle Start Player Move Transition";
        }
    }
}
