using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Game start transition.
    /// </summary>
    public class GameStartTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // This fixed id 1 identifies the transition, so it must not collide with other
            // transitions' ids.
            return 1;
        }
        
        public override string ToString()
        {
            return "Game start transition";
        }
    }
}
