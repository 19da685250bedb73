using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter hit transition.
    /// </summary>
    public class StartHitTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartHit cast to int; renumbering that enum changes
            // it.
            return (int)CharacterTransitions.StartHit;
        }
        
        public override string ToString()
        {
            return "Start Hit Transition";
        }
    }
}
