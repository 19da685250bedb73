using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter attack transition.
    /// </summary>
    public class StartAttackTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartAttack cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartAttack;
        }
        
        public override string ToString()
        {
            return "Start attack transition";
        }
    }
}
