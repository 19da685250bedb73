/*
 * An FSM transition identified only by the PSTransition.ToRelocate value, with a fixed name from
 * ToString.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToRelocateTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return (int)PSTransition.ToRelocate;
        }

        public override string ToString()
        {
            return "Puzzle To Relocate Transition";
        }
    }
}
