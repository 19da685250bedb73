/*
 * State for running. Entering sets the CharacterRun animator bool and leaving clears it. Reason
 * maps six trigger requests (Idle, Attack, Talk, HeavyAttack, FallDown, Victory) to their
 * transitions and ignores the rest.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Run state.
    /// </summary>
    public class CharacterRunState:FSMState
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public override int GetUniqueId(){
            return (int)CharacterState.Run;
        }
        
        public override string ToString()
        {
            return "Character Run state.";
        }
        
        public override void DoBeforeEntering(IFSMHost host)
        {
            // Wrong hosts are logged and otherwise ignored, on entry and on exit alike.
            CharacterFSM _FSM=host as CharacterFSM;
            
            if(_FSM!=null)
            {
                _FSM.SetBoolAnimatorParameter("CharacterRun",true);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }
        
        public override void DoBeforeLeaving(IFSMHost host)
        {
            CharacterFSM _FSM=host as CharacterFSM;
            
            if(_FSM!=null)
            {
                _FSM.SetBoolAnimatorParameter("CharacterRun",false);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }
        
        public override void Reason(IFSMHost host) 
        {
            // A host that is not a CharacterFSM is skipped here without any log.
            CharacterFSM _FSM=host as CharacterFSM;
            
            if(_FSM!=null)
            {
                IFSMTransition _Transition=null;
                // Only these six triggers leave Run. Any other trigger is neither acted on nor
                // cleared, so it stays set for later.
                switch(_FSM.TriggerState)
                {
                    case CharacterState.Idle:
                        _Transition=new StartIdleTransition();
                        break;
                    case CharacterState.Attack:
                        _Transition=new StartAttackTransition();
                        break;
                    case CharacterState.Talk:
                        _Transition=new StartTalkTransition();
                        break;
                    case CharacterState.HeavyAttack:
                        _Transition=new StartHeavyAttackTransition();
                        break;	
                    case CharacterState.FallDown:
                        _Transition=new StartFallDownTransition();
                        break;
                    case CharacterState.Victory:
                        _Transition=new StartVictoryTransition();
                        break;
                }
                // Resetting before PerformTransition keeps the entered state from seeing the same
                // trigger again.
                if(_Transition!=null)
                {
                    _FSM.ResetTriggerState();
                    _FSM.PerformTransition(_Transition,host);
                }
            }
        
        }
    }
}
