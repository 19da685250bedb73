using System;
using UnityEngine;
using DG.Tweening;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The Character Vertigo state.
    /// </summary>
    public class CharacterVertigoState : FSMState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterVertigoState"/> class.
        /// </summary>
        public CharacterVertigoState() {}
		
		/// <summary>
		/// Gets the unique id.
		/// </summary>
		/// <returns> The unique id. </returns>
		public override int GetUniqueId() { return (int)CharacterState.Vertigo; }
		
		/// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="CharacterVertigoState"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="CharacterVertigoState"/>.</returns>
        public override string ToString() { return "Character Vertigo state."; }

        /// <summary>
        /// Do something before entering.
        /// </summary>
        /// <param name="host"></param>
        public override void DoBeforeEntering(IFSMHost host)
        {
            // The host must be a CharacterFSM. Any other host only logs an error, and the vertigo
            // animator flag is never set.
            CharacterFSM controller = host as CharacterFSM;
            if (controller != null)
            {
                // This flag stays true until DoBeforeLeaving clears it, so both methods must use
                // the same parameter name.
                controller.SetBoolAnimatorParameter("CharacterVertigo", true);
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
                controller.SetBoolAnimatorParameter("CharacterVertigo", false);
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
            // Unlike the enter and leave hooks, a wrong host here is skipped without logging.
            CharacterFSM controller = host as CharacterFSM;
            if (controller != null)
            {
                IFSMTransition transition = null;
                // Only Idle, Die and Hit triggers end vertigo. Any other trigger is left unreset
                // and stays set for later Reason calls.
                switch (controller.TriggerState)
                {
                    case CharacterState.Idle:
                        transition = new StartIdleTransition();
                        break;

                    case CharacterState.Die:
                        transition = new StartDieTransition();
                        break;

                    case CharacterState.Hit:
                        transition = new StartHitTransition();
                        break;
                }

                if (transition != null)
                {
                    // The trigger is cleared before the transition runs, so the consumed trigger
                    // is not acted on again by the next state.
                    controller.ResetTriggerState();
                    controller.PerformTransition(transition, host);
                }
            }
        }
    }
}
