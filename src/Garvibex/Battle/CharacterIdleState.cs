namespace Garvibex.Battle
{
    using PelviRio;
    using UnityEngine;

    /// <summary>
    /// The state represents the sailor on idle.
    /// Some actions will break his idle state, like attack and hit.
    /// </summary>
    public class CharacterIdleState : FSMState
    {
        public CharacterIdleState()
            : base()
        { }

        /// <summary>
        /// The method returns the unique id of current state.
        /// It's only used in Craft class for identifying a FSMState instance.
        /// </summary>
        /// <returns>The unique id.</returns>
        public override int GetUniqueId()
        {
            return (int)CharacterState.Idle;
        }

        /// <summary>
        /// Returns a string that represents the current state.
        /// </summary>
        /// <returns>A string that represents the current state. </returns>
        public override string ToString()
        {
            return "Character idle state.";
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
                // Runs on every StartIdle exit. Startup and ResetState set Idle without this hook,
                // so the bool is not raised then.
                character.SetBoolAnimatorParameter(CharacterFSM.IdleParameterName, true);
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
                character.SetBoolAnimatorParameter(CharacterFSM.IdleParameterName, false);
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
                AnimatorStateInfo stateInfo = character.GetCurrentAnimatorStateInfo(CharacterFSM.DefaultAnimatorLayer);

                // The method called per frame
                if ((stateInfo.fullPathHash == character.IdleAnimatorStateHash))
                {
                    IFSMTransition transition = null;

                    // Every case here has a matching entry for Idle in BuildFSM. Idle, HeavyRun
                    // and Holdon requests are not handled, so they stay pending.
                    switch (character.TriggerState)
                    {
                        case CharacterState.Attack:
                            transition = new StartAttackTransition();
                            break;
                        case CharacterState.Hit:
                            transition = new StartHitTransition();
                            break;
                        case CharacterState.Die:
                            transition = new StartDieTransition();
                            break;
                        case CharacterState.Run:
                            transition = new StartRunTransition();
                            break;
                        case CharacterState.Vertigo:
                            transition = new StartVertigoTransition();
                            break;
                        case CharacterState.Talk:
                            transition = new StartTalkTransition();
                            break;
                        case CharacterState.Conjure:
                            transition = new StartConjureTransition();
                            break;
                        case CharacterState.HeavyAttack:
                            transition = new StartHeavyAttackTransition();
                            break;
                        case CharacterState.FallDown:
                            transition = new StartFallDownTransition();
                            break;
                        case CharacterState.Victory:
                            transition = new StartVictoryTransition();
                            break;
                        case CharacterState.Fail:
                            transition = new StartFailTransition();
                            break;
                        case CharacterState.MoveBack:
                            transition = new StartMoveBackTransition();
                            break;
                        case CharacterState.Show:
                            transition = new StartShowTransition();
                            break;
                        case CharacterState.PreAttack:
                            transition = new StartPreAttackTransition();
                            break;
                    }

                    if (transition != null)
                    {
                        // Cleared before the transition, so the request is consumed even if
                        // PerformTransition rejects the result.
                        character.ResetTriggerState();
                        character.PerformTransition(transition, host);
                    }
                }
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }
    }
}
