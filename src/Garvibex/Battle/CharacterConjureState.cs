/*
 * Conjure animation state for a CharacterFSM host, with id 8, which keeps the CharacterConjure
 * animator bool true while active. Unlike the attack state it never ends by clip time; it leaves
 * only when the pending trigger is Idle, Run, Attack, HeavyAttack or HeavyRun.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    public class CharacterConjureState : FSMState
    {
        public override int GetUniqueId()
        {
            return 8;
        }

        public override string ToString()
        {
            return "Character Conjure state.";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            var character = host as CharacterFSM;
            if (character != null)
            {
                character.SetBoolAnimatorParameter("CharacterConjure", true);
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
                character.SetBoolAnimatorParameter("CharacterConjure", false);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }

        public override void Reason(IFSMHost host)
        {
            var character = host as CharacterFSM;
            // For a host that is not a CharacterFSM, Reason does nothing and logs nothing.
            if (character != null)
            {
                IFSMTransition transition = null;
                // Hit, Die and other triggers have no case, so the conjure state keeps running and
                // the trigger stays pending.
                switch (character.TriggerState)
                {
                    case CharacterState.Idle:
                        transition = new StartIdleTransition();
                        break;
                    case CharacterState.Run:
                        transition = new StartRunTransition();
                        break;
                    case CharacterState.Attack:
                        transition = new StartAttackTransition();
                        break;
                    case CharacterState.HeavyAttack:
                        transition = new StartHeavyAttackTransition();
                        break;
                    case CharacterState.HeavyRun:
                        transition = new StartHeavyRunTransition();
                        break;

                }

                if (transition != null)
                {
                    character.ResetTriggerState();
                    character.PerformTransition(transition, host);
                }

                
            }
        }
    }
}
