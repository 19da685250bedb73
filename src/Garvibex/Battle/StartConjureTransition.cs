using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter conjure transition.
    /// </summary>
    public class StartConjureTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartConjure cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartConjure;
        }
        
        public override string ToString()
        {
            return "Start Conjure Transition";
        }
    }
}
