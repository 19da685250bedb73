/*
 * State for the show animation. Entering sets the CharacterShow bool and leaving clears it. Reason
 * goes to Idle either when the clip nears its end or earlier, when an Idle trigger arrives.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Show state.
    /// </summary>
    public class CharacterShowState:FSMState
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public override int GetUniqueId(){
            return (int)CharacterState.Show;
        }
        
        public override string ToString()
        {
            return "Character Show state.";
        }
        
        public override void DoBeforeEntering(IFSMHost host)
        {
            CharacterFSM _FSM=host as CharacterFSM;
            
            if(_FSM!=null)
            {
                _FSM.SetBoolAnimatorParameter("CharacterShow",true);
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
                _FSM.SetBoolAnimatorParameter("CharacterShow",false);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }
        
        public override void Reason(IFSMHost host) 
        {
            CharacterFSM _FSM=host as CharacterFSM;
            
            if(_FSM!=null)
            {
                // Checking IsName as well stops the previous clip's progress from counting. This
                // automatic exit does not reset TriggerState, so any pending request survives into
                // Idle.
                AnimatorStateInfo _StateInfo=_FSM.GetCurrentAnimatorStateInfo(CharacterFSM.DefaultAnimatorLayer);
                // wait show animation finish
                if(_StateInfo.normalizedTime>0.9f&&_StateInfo.IsName("CharacterShow"))
                {
                    _FSM.PerformTransition(new StartIdleTransition(),host);
                }
                else
                {
                    // Before the clip ends, only an Idle trigger cuts it short, and that path
                    // clears the trigger first. Other triggers are kept untouched.
                    IFSMTransition _Transition=null;
                    switch(_FSM.TriggerState)
                    {
                        case CharacterState.Idle:
                            _Transition=new StartIdleTransition();
                            break;
                    }
                    if(_Transition!=null)
                    {
                        _FSM.ResetTriggerState();
                        _FSM.PerformTransition(_Transition,host);
                    }
                }
            }
        
        }
    }
}
