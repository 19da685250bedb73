using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter eat food transition.
    /// </summary>
    public class StartEatFoodTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartEatFood cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartEatFood;
        }
        
        public override string ToString()
        {
            return "Start EatFood Transition";
        }
    }
}
