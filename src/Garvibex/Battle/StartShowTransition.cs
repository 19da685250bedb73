using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter show transition.
    /// </summary>
    public class StartShowTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartShow cast to int; renumbering that enum changes
            // it.
            return (int)CharacterTransitions.StartShow;
        }
        
        public override string ToString()
        {
            return "Start StartShow Transition";
        }
    }
}
