namespace Garvibex.Battle
{
    using PelviRio;
    using UnityEngine;

    /// <summary>
    /// The animator controller will trigger craft states aotu matically by animation clips.
    /// Base state just monitor the specified event when performing some states.
    /// </summary>
    public class CharacterDisappearState : FSMState
    {
        public CharacterDisappearState()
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
            return (int)CharacterState.Disappear;
        }

        /// <summary>
        /// Returns a string that represents the current state.
        /// </summary>
        /// <returns>A string that represents the current state. </returns>
        public override string ToString()
        {
            return "Character Disappear state.";
        }

        /// <summary>
        /// There is no entry hook. The Die bool raised on entering Die stays true for the whole of
        /// Disappear and is lowered only here.
        /// </summary>
        public override void DoBeforeLeaving(IFSMHost host)
        {
            CharacterFSM character = host as CharacterFSM;

            if (character != null)
            {
                character.SetBoolAnimatorParameter(CharacterFSM.DieParameterName, false);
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
                // StartIdle is the only registered exit, so leaving Disappear depends on a
                // DisappearReason override. The base version does nothing, and the character then
                // stays here.
                character.DisappearReason();
            }
        }
    }
}
