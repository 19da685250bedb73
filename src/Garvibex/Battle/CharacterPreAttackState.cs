/*
 * State that plays the pre-attack animation and then moves on by itself. The CharacterPreAttack
 * bool is set on entry and cleared on exit, and Reason hands over to the hold-on state once the
 * clip is nearly done.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// PreAttack state.
    /// </summary>
    public class CharacterPreAttackState:FSMState
    {
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        public override int GetUniqueId(){
            return (int)CharacterState.PreAttack;
        }
        
        public override string ToString()
        {
            return "Character PreAttack state.";
        }
        
        public override void DoBeforeEntering(IFSMHost host)
        {

            CharacterFSM _FSM=host as CharacterFSM;
            
            if(_FSM!=null)
            {
                _FSM.SetBoolAnimatorParameter("CharacterPreAttack",true);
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
                _FSM.SetBoolAnimatorParameter("CharacterPreAttack",false);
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
                // The IsName check stops a leftover normalizedTime from the previous clip from
                // ending this state early. A value above 0.9 means over 90% of the clip has
                // played. TriggerState is never read or reset here, so a pending request waits for
                // a later state.
                AnimatorStateInfo _StateInfo=_FSM.GetCurrentAnimatorStateInfo(CharacterFSM.DefaultAnimatorLayer);
                // wait for preattack animation finish
                if(_StateInfo.normalizedTime>0.9f&&_StateInfo.IsName("CharacterPreAttack"))
                {
                    _FSM.PerformTransition(new StartHoldonTransition(),host);
                }
            }
        
        }
    }
}
