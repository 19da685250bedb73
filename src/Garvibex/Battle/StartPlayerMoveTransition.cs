using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The battle goes to the player's move.
    /// </summary>
    public class StartPlayerMoveTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            // Its id comes from BattleTransitions, not from CharacterTransitions like the
            // character transitions.
            return (int)BattleTransitions.StartPlayerMove;
        }

        public override string ToString()
        {
            return "Start Player Move Transition";
        }
    }
}
