/*
 * Attack animation state for a CharacterFSM host, with id 1. Entering sets the CharacterAttack
 * animator bool and leaving clears it. Reason runs the exit checks: the state ends when the attack
 * clip is nearly done or when a pending trigger asks for another state. A host that is not a
 * CharacterFSM only logs an error.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    public class CharacterAttackState : FSMState
    {
        public override int GetUniqueId()
        {
            return 1;
        }

        public override string ToString()
        {
            return "Character attack state.";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            var character = host as CharacterFSM;
            if (character != null)
            {
                character.SetBoolAnimatorParameter("CharacterAttack", true);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }

        public override void DoBeforeLeaving(IFSMHost host)
        {
            var character = host as CharacterFSM;
            if (character != null)
            {
                character.SetBoolAnimatorParameter("CharacterAttack", false);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }

        public override void Reason(IFSMHost host)
        {
            var character = host as CharacterFSM;
            if (character != null)
            {
                var animatorState = character.GetCurrentAnimatorStateInfo(CharacterFSM.DefaultAnimatorLayer);
                // Past 90% of the clip, and only while the animator is in BL.CharacterAttack, the
                // attack ends on its own and returns to idle; the name check stops time from
                // another animator state from counting.
                if (animatorState.normalizedTime > 0.9f && animatorState.IsName("BL.CharacterAttack"))
                {
                    character.ResetTriggerState();
                    character.PerformTransition(new StartIdleTransition(), host);
                }
                else
                {
                    IFSMTransition transition = null;
                    // Otherwise a pending trigger decides: Run, Idle, Hit, Die, Victory and
                    // MoveBack each lead out. Any other trigger, including another attack, keeps
                    // the attack playing, and that trigger is not reset.
                    switch (character.TriggerState)
                    {
                        case CharacterState.Run:
                            transition = new StartRunTransition();
                            break;
                        case CharacterState.Idle:
                            transition = new StartIdleTransition();
                            break;
                        case CharacterState.Hit:
                            transition = new StartHitTransition();
                            break;
                        case CharacterState.Die:
                            transition = new StartDieTransition();
                            break;
                        case CharacterState.Victory:
                            transition = new StartVictoryTransition();
                            break;
                        case CharacterState.MoveBack:
                            transition = new StartMoveBackTransition();
                            break;
                    }

                    if (transition != null)
                    {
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
