/*
 * An FSM transition identified only by the PSTransition.ToSwitching value, with a fixed name from
 * ToString.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToSwitchTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return (int)PSTransition.ToSwitching;
        }

        public override string ToString()
        {
            return "Puzzle To Switching Transition";
        }
    }
}
