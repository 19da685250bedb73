using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter hold on transition.
    /// </summary>
    public class StartHoldonTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartHoldon cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartHoldon;
        }
        
        public override string ToString()
        {
            return "Start StartHoldon Transition";
        }
    }
}
