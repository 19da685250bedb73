using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter change transition.
    /// </summary>
    public class StartChangeTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartChange cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartChange;
        }
        
        public override string ToString()
        {
            return "Start Change Transition";
        }
    }
}
