using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The battle goes back to its init state (reset, retry).
    /// </summary>
    public class StartInitTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            // Its id comes from BattleTransitions, not from CharacterTransitions like the
            // character transitions.
            return (int)BattleTransitions.StartInit;
        }

        public override string ToString()
        {
            return "Start Init Transition";
        }
    }
}
