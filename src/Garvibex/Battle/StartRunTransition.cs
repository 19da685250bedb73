/*
 * Created by the talk and move-back states for a Run trigger and passed to PerformTransition.
 * GetUniqueId returns CharacterTransitions.StartRun as an int.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    public class StartRunTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
        return (int)CharacterTransitions.StartRun;
        }
        
        public override string ToString()
        {
            return "Start Run Transition";
        }
    }
}
