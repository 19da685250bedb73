using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter heavy attack transition.
    /// </summary>
    public class StartHeavyAttackTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartHeavyAttack cast to int; renumbering that enum
            // changes this value.
            return (int)CharacterTransitions.StartHeavyAttack;
        }
        
        public override string ToString()
        {
            return "Start HeavyAttack Transition";
        }
    }
}
