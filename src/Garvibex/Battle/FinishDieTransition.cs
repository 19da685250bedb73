using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Finish die transition.
    /// </summary>
    public class FinishDieTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            // The id is the FinishDie value; another transition using the same value could not be
            // told apart from this one by id.
            return (int)CharacterTransitions.FinishDie;
        }
        
        public override string ToString()
        {
            return "Finish Die Transition";
        }
    }
}
