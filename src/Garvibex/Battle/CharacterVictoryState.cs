using System;
using UnityEngine;
using DG.Tweening;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The Character Victory state.
    /// </summary>
    public class CharacterVictoryState : FSMState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterVictoryState"/> class.
        /// </summary>
        public CharacterVictoryState() {}
		
		/// <summary>
		/// Gets the unique id.
		/// </summary>
		/// <returns> The unique id. </returns>
		public override int GetUniqueId() { return (int)CharacterState.Victory; }
		
		/// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="CharacterVictoryState"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="CharacterVictoryState"/>.</returns>
        public override string ToString() { return "Character Victory state."; }

        /// <summary>
        /// Do something before entering.
        /// </summary>
        /// <param name="host"></param>
        public override void DoBeforeEntering(IFSMHost host)
        {
            // The host must be a CharacterFSM. Any other host only logs an error, and the victory
            // flag is never set.
            CharacterFSM controller = host as CharacterFSM;
            if (controller != null)
            {
                // This stays true until DoBeforeLeaving sets the same parameter back to false.
                controller.SetBoolAnimatorParameter("CharacterVictory", true);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }

        /// <summary>
        /// Do things before leaving.
        /// </summary>
        /// <param name="host">The state's host.</param>
        public override void DoBeforeLeaving(IFSMHost host)
        {
            CharacterFSM controller = host as CharacterFSM;
            if (controller != null)
            {
                controller.SetBoolAnimatorParameter("CharacterVictory", false);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }

        /// <summary>
        /// Method prepare to scan the conditions to go.
        /// </summary>
        public override void Reason(IFSMHost host)
        {
            // A wrong host is skipped here without logging.
            CharacterFSM controller = host as CharacterFSM;
            if (controller != null)
            {
                IFSMTransition transition = null;
                CharacterState state = controller.TriggerState;
                // Victory can only leave to Idle. Die, Hit or any other trigger is ignored and
                // left set.
                switch (state)
                {
                    case CharacterState.Idle:
                        transition = new StartIdleTransition();
                        break;
                }

                if (transition != null)
                {
                    // The trigger is cleared before the transition, so it is consumed exactly
                    // once.
                    controller.ResetTriggerState();
                    controller.PerformTransition(transition, host);
                }
            }
        }
    }
}
