using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter fall down transition.
    /// </summary>
    public class StartFallDownTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartFallDown cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartFallDown;
        }
        
        public override string ToString()
        {
            return "Start FallDown Transition";
        }
    }
}
