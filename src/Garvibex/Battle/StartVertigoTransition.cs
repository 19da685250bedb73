using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter vertigo transition.
    /// </summary>
    public class StartVertigoTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartVertigo cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartVertigo;
        }
        
        public override string ToString()
        {
            return "Start Vertigo Transition";
        }
    }
}
