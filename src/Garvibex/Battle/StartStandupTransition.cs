using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter standup transition.
    /// </summary>
    public class StartStandupTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartStandup cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartStandup;
        }
        
        public override string ToString()
        {
            return "Start Standup Transition";
        }
    }
}
