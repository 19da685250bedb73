using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter fly transition.
    /// </summary>
    public class StartFlyTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartFly cast to int; renumbering that enum changes
            // it.
            return (int)CharacterTransitions.StartFly;
        }
        
        public override string ToString()
        {
            return "Start Fly Transition";
        }
    }
}
