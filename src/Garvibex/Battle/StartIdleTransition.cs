using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter idle transition.
    /// </summary>
    public class StartIdleTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartIdle cast to int; renumbering that enum changes
            // it.
            return (int)CharacterTransitions.StartIdle;
        }
        
        public override string ToString()
        {
            return "Start Idle transition";
        }
    }
}
