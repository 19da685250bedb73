using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Enter heavy run transition.
    /// </summary>
    public class StartHeavyRunTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is CharacterTransitions.StartHeavyRun cast to int; renumbering that enum
            // changes it.
            return (int)CharacterTransitions.StartHeavyRun;
        }
        
        public override string ToString()
        {
            return "Start HeavyRun Transition";
        }
    }
}
