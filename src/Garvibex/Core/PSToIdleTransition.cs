/*
 * An FSM transition identified only by the PSTransition.ToIdle value, with a fixed ToString name.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToIdleTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return (int)PSTransition.ToIdle;
        }

        public override string ToString()
        {
            return "Puzzle To Idle Transition";
        }
    }
}
