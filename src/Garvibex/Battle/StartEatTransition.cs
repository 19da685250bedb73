using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter eat transition.
    /// </summary>
    public class StartEatTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartEat cast to int; renumbering that enum changes
            // it.
            return (int)CharacterTransitions.StartEat;
        }
        
        public override string ToString()
        {
            return "Start Eat Transition";
        }
    }
}
