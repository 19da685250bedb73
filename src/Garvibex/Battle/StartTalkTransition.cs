/*
 * Created by the run state when TriggerState is Talk and passed to PerformTransition. GetUniqueId
 * returns CharacterTransitions.StartTalk as an int.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    public class StartTalkTransition:IFSMTransition
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public int GetUniqueId ()
        {
            return (int)CharacterTransitions.StartTalk;
        }
        
        public override string ToString()
        {
            return "Start Talk Transition";
        }
    }
}
