using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter pre attack transition.
    /// </summary>
    public class StartPreAttackTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // Uses CharacterTransitions.PreAttack, which has no Start prefix, cast to int as the
            // id.
            return (int)CharacterTransitions.PreAttack;
        }
        
        public override string ToString()
        {
            return "Start PreAttack Transition";
        }
    }
}
