using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter fail transition.
    /// </summary>
    public class StartFailTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartFail cast to int; renumbering that enum changes
            // it.
            return (int)CharacterTransitions.StartFail;
        }
        
        public override string ToString()
        {
            return "Start StartFail Transition";
        }
    }
}
