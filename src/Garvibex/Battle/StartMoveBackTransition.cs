using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter move back transition.
    /// </summary>
    public class StartMoveBackTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartMoveBack cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartMoveBack;
        }
        
        public override string ToString()
        {
            return "Start MoveBack Transition";
        }
    }
}
