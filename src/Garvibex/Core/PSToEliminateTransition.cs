/*
 * An FSM transition identified only by PSTransition.ToEliminating; PSRelocate passes a new one to
 * Fsm.PerformTransition.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToEliminateTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return (int)PSTransition.ToEliminating;
        }

        public override string ToString()
        {
            return "Puzzle To Eliminating Transition";
        }
    }
}
