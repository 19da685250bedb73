/*
 * An FSM transition identified only by the PSTransition.ToFalling value, with a fixed name from
 * ToString.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToFallingTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return (int)PSTransition.ToFalling;
        }

        public override string ToString()
        {
            return "Puzzle To Falling Transition";
        }
    }
}
