/*
 * State for talking. The CharacterTalk animator bool is true while in this state, and Reason
 * leaves only on an Idle or Run trigger.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Talk state.
    /// </summary>
    public class CharacterTalkState:FSMState
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public override int GetUniqueId(){
            return (int)CharacterState.Talk;
        }
        
        public override string ToString()
        {
            return "Character Talk state.";
        }
        
        public override void DoBeforeEntering(IFSMHost host)
        {

            // Logs an error instead of throwing when the host is not a CharacterFSM.
            CharacterFSM _FSM=host as CharacterFSM;
            
            if(_FSM!=null)
            {
                _FSM.SetBoolAnimatorParameter("CharacterTalk",true);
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
                _FSM.SetBoolAnimatorParameter("CharacterTalk",false);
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
                IFSMTransition _Transition=null;
                // Other triggers are neither acted on nor cleared, so they stay pending. Clearing
                // before PerformTransition keeps the next state from reacting to the same trigger.
                switch(_FSM.TriggerState)
                {
                    case CharacterState.Idle:
                        _Transition=new StartIdleTransition();
                        break;
                    case CharacterState.Run:
                        _Transition=new StartRunTransition();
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
