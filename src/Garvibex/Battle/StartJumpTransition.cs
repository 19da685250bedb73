using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter jump transition.
    /// </summary>
    public class StartJumpTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartJump cast to int; renumbering that enum changes
            // it.
            return (int)CharacterTransitions.StartJump;
        }
        
        public override string ToString()
        {
            return "Start Jump Transition";
        }
    }
}
