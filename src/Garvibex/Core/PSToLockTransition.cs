/*
 * An FSM transition identified only by the PSTransition.ToLock value, with a fixed ToString name.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToLockTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return (int)PSTransition.ToLock;
        }

        public override string ToString()
        {
            return "Puzzle To Lock Transition";
        }
    }
}
