namespace Garvibex.Battle
{
    using PelviRio;
    using UnityEngine;

    /// <summary>
    /// The animator controller will trigger craft states aotu matically by animation clips.
    /// Base state just monitor the specified event when performing some states.
    /// </summary>
    public class CharacterHeavyRunState : FSMState
    {
        public CharacterHeavyRunState()
            : base()
        {
        }

        /// <summary>
        /// The method returns the unique id of current state.
        /// It's only used in Craft class for identifying a FSMState instance.
        /// </summary>
        /// <returns>The unique id.</returns>
        public override int GetUniqueId()
        {
            return (int)CharacterState.HeavyRun;
        }

        /// <summary>
        /// Returns a string that represents the current state.
        /// </summary>
        /// <returns>A string that represents the current state. </returns>
        public override string ToString()
        {
            return "Character HeavyRun state.";
        }

        /// <summary>
        /// The debug method called before entering the current state.
        /// The host(vessel or civilian) performs the transition will be passed in.
        /// </summary>
        /// <param name="host">The host changes its state.</param>
        public override void DoBeforeEntering(IFSMHost host)
        {
            CharacterFSM character = host as CharacterFSM;

            if (character != null)
            {
                // The HeavyRun bool is true exactly while this state is current.
                character.SetBoolAnimatorParameter(CharacterFSM.HeavyRunParameterName, true);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }

        /// <summary>
        /// The debug method called before leaving then current state.
        /// The host(vessel or civilian) performs the transition will be passed in.
        /// </summary>
        /// <param name="host">The host changes its state.</param>
        public override void DoBeforeLeaving(IFSMHost host)
        {
            CharacterFSM character = host as CharacterFSM;

            if (character != null)
            {
                character.SetBoolAnimatorParameter(CharacterFSM.HeavyRunParameterName, false);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }

        /// <summary>
        /// This method should check various conditions that change the host's state.
        /// The method just modifies the triggerState member value which databinds to other animator.
        /// </summary>
        /// <param name="host">The host changes its state</param>
        public override void Reason(IFSMHost host)
        {
            CharacterFSM character = host as CharacterFSM;

            if (character != null)
            {
                // Idle and HeavyAttack requests leave HeavyRun, matching its BuildFSM entries.
                // There is no time-based exit, so the state holds until one of them arrives. Other
                // requests stay pending.
                IFSMTransition transition = null;
                switch (character.TriggerState)
                {
                    case CharacterState.Idle:
                        transition = new StartIdleTransition();
                        break;
                    case CharacterState.HeavyAttack:
                        transition = new StartHeavyAttackTransition();
                        break;
                }

                if (transition != null)
                {
                    // Cleared before the transition, so the request is consumed whatever
                    // PerformTransition does.
                    character.ResetTriggerState();
                    character.PerformTransition(transition, host);
                }
            }
        }
    }
}
