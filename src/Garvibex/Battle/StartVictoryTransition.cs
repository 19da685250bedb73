using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter victory transition.
    /// </summary>
    public class StartVictoryTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartVictory cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartVictory;
        }
        
        public override string ToString()
        {
            return "Start StartVictory Transition";
        }
    }
}
