using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter die transition.
    /// </summary>
    public class StartDieTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartDie cast to int; renumbering that enum changes
            // it.
            return (int)CharacterTransitions.StartDie;
        }
        
        public override string ToString()
        {
            return "Start Die Transition";
        }
    }
}
