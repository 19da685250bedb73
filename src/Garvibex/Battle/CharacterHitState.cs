namespace Garvibex.Battle
{
    using PelviRio;
    using UnityEngine;

    /// <summary>
    /// The animator controller will trigger craft states aotu matically by animation clips.
    /// Base state just monitor the specified event when performing some states.
    /// </summary>
    public class CharacterHitState : FSMState
    {
        /// <summary>
        /// True while a recorded hit is being replayed. While it is set, Reason only advances
        /// playback and ignores requests.
        /// </summary>
        bool m_ReHit;

        public CharacterHitState()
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
            return (int)CharacterState.Hit;
        }

        /// <summary>
        /// Returns a string that represents the current state.
        /// </summary>
        /// <returns>A string that represents the current state. </returns>
        public override string ToString()
        {
            return "Character hit state.";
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
                // Animate hit by playback recording if the hit is interrupted by another character's hit
                character.SetBoolAnimatorParameter(CharacterFSM.HitParameterName, true);
                // The argument is StartRecording's frame count. With 0, recording continues until
                // StopRecording, which ReHit calls before replaying it.
                character.animator.StartRecording(CharacterFSM.DefaultAnimatorLayer);
                this.m_ReHit = false;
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
                character.SetBoolAnimatorParameter(CharacterFSM.HitParameterName, false);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, CharacterController is expected.");
            }
        }

        /// <summary>
        /// Called from CharacterFSM.TriggerHit for a hit landing early in the hit clip. Stops
        /// recording and replays from time 0. Recording is not restarted, so a further ReHit
        /// replays the same recording.
        /// </summary>
        public void ReHit(Animator animator)
        {
            this.m_ReHit = true;
            animator.StopRecording();
            animator.StartPlayback();
            animator.playbackTime = 0.0f;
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

                if (this.m_ReHit)
                {
                    // Playback advances by frame time until the recorded length is passed, then
                    // the animator returns to live control. A 0.5 s recording at 0.02 s per frame
                    // replays over 25 frames.
                    float time = character.animator.playbackTime + Time.deltaTime;
                    if (time > character.animator.recorderStopTime)
                    {
                        time = 0.0f;
                        character.animator.StopPlayback();
                        this.m_ReHit = false;
                    }
                    else
                    {
                        character.animator.playbackTime = time;
                    }
                }
                else if (stateInfo.normalizedTime > 0.9f && stateInfo.IsName(CharacterFSM.HitAnimatorState))
                {
                    // if hit with before transitioning to Vertigo state, go back to Vertigo, otherwise, go back to Idle
                    if (character.BeforeState.GetUniqueId() == (int)CharacterState.Vertigo)
                    {
                        // Hit goes back to Vertigo or Holdon if it interrupted one of them,
                        // otherwise to Idle. BeforeState is set here because Hit is entered only
                        // through PerformTransition. The pending request is not cleared on this
                        // path.
                        character.PerformTransition(new StartVertigoTransition(), host);
                    }
                    else if (character.BeforeState.GetUniqueId() == (int)CharacterState.Holdon)
                    {
                        character.PerformTransition(new StartHoldonTransition(), host);
                    }
                    else
                    {
                        character.PerformTransition(new StartIdleTransition(), host);
                    }
                }
                else
                {
                    // Before the clip ends, only Attack and Die requests interrupt. A Hit request
                    // is not handled here and stays pending.
                    IFSMTransition transition = null;
                    switch (character.TriggerState)
                    {
                        case CharacterState.Attack:
                            transition = new StartAttackTransition();
                            break;
                        case CharacterState.Die:
                            transition = new StartDieTransition();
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
