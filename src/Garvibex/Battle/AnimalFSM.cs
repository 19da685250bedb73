using PelviRio;
using UnityEngine;

namespace Garvibex.Battle
{
    /// <summary>
    /// The state machine of a pet (the animal an enemy turns into): idle, run and die, driven like
    /// CharacterFSM by a trigger state that Update turns into a transition.
    /// Triggers may come before Start (the pet is made inactive), they are kept until the machine runs.
    /// </summary>
    public class AnimalFSM : MonoBehaviour, IFSMSystem, IFSMHost
    {
        #region Constants

        /// <summary>
        /// These names must match bool parameters on the pet's Animator. A missing one makes
        /// SetBool a no-op for that state.
        /// </summary>
        public const string IdleParameterName = "AnimalIdle";
        public const string RunParameterName = "AnimalRun";
        public const string DieParameterName = "AnimalDie";

        #endregion Constants

        #region Property & Field

        private Animator m_Animator;
        private IFSMState[] m_States;
        private IFSMState m_CurrentState;
        private AnimalState m_TriggerState = AnimalState.NullState;

        public IFSMState CurrentState
        {
            get { return m_CurrentState; }
        }

        public AnimalState TriggerState
        {
            get { return m_TriggerState; }
        }

        #endregion

        #region Triggers

        public void TriggerIdle()
        {
            SetTrigger(AnimalState.Idle);
        }

        public void TriggerRun()
        {
            SetTrigger(AnimalState.Run);
        }

        public void TriggerDie()
        {
            SetTrigger(AnimalState.Die);
        }

        /// <summary>
        /// Only the last trigger before the next Update is kept. Run and then Die in one frame fire
        /// only Die.
        /// </summary>
        private void SetTrigger(AnimalState state)
        {
            // A dying pet only wakes up again as idle (when it is used again).
            if (m_TriggerState != AnimalState.Die || state == AnimalState.Idle)
            {
                m_TriggerState = state;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// BuildFSM runs even without an Animator. States still change, but
        /// SetBoolAnimatorParameter then does nothing.
        /// </summary>
        public void Start()
        {
            m_Animator = GetComponent<Animator>();
            if (m_Animator == null)
            {
                GameDebug.LogWarning("AnimalFSM: cannot find animator on game object " + gameObject.name);
            }
            BuildFSM();
        }

        public void Update()
        {
            // Before Start builds the states the trigger stays pending. A trigger sent to an
            // inactive pet therefore survives until it runs.
            if (m_CurrentState == null || m_TriggerState == AnimalState.NullState)
            {
                return;
            }
            IFSMTransition transition = null;
            switch (m_TriggerState)
            {
                case AnimalState.Idle:
                    transition = new StartIdleTransition();
                    break;
                case AnimalState.Run:
                    transition = new StartRunTransition();
                    break;
                case AnimalState.Die:
                    transition = new StartDieTransition();
                    break;
            }
            // Cleared before the transition runs, so each trigger fires at most once, whether or
            // not it leads anywhere.
            m_TriggerState = AnimalState.NullState;
            if (transition != null)
            {
                PerformTransition(transition, this);
            }
        }

        public void SetBoolAnimatorParameter(string parameterName, bool value)
        {
            if (m_Animator != null)
            {
                m_Animator.SetBool(parameterName, value);
            }
        }

        #endregion

        #region IFSMSystem Members

        /// <summary>
        /// The old state clears its bool before the new state sets its own, so at most one of the
        /// three bools is left true.
        /// </summary>
        public void PerformTransition(IFSMTransition transition, IFSMHost host)
        {
            if (!InvalidTransition.IsValidTransition(transition) || m_CurrentState == null)
            {
                GameDebug.Log("Invalid transition.");
                return;
            }
            IFSMState resultState = m_CurrentState.GetNextState(transition);
            // A transition that leads back to the current state is ignored. Repeating Run
            // therefore does not flip the Run bool off and on.
            if (!IsValidState(resultState) || resultState == m_CurrentState)
            {
                return;
            }
            m_CurrentState.DoBeforeLeaving(host);
            resultState.DoBeforeEntering(host);
            m_CurrentState = resultState;
        }

        private void BuildFSM()
        {
            AnimalFSMState idleState = new AnimalFSMState(AnimalState.Idle, IdleParameterName);
            AnimalFSMState runState = new AnimalFSMState(AnimalState.Run, RunParameterName);
            AnimalFSMState dieState = new AnimalFSMState(AnimalState.Die, DieParameterName);

            m_States = new IFSMState[3];
            m_States[0] = idleState;
            m_States[1] = runState;
            m_States[2] = dieState;

            idleState.AddTransition(new StartRunTransition(), runState);
            idleState.AddTransition(new StartDieTransition(), dieState);

            runState.AddTransition(new StartIdleTransition(), idleState);
            runState.AddTransition(new StartDieTransition(), dieState);

            // Die only leads to Idle, which matches the rule in SetTrigger.
            dieState.AddTransition(new StartIdleTransition(), idleState);

            // The first state is entered directly, without a transition, so its bool is set from
            // the start.
            m_CurrentState = idleState;
            idleState.DoBeforeEntering(this);
        }

        private bool IsValidState(IFSMState state)
        {
            // A state is valid only if it is one of the three built here. Before BuildFSM no state
            // is valid.
            if (m_States == null || !InvalidState.IsValidState(state))
            {
                return false;
            }
            for (int i = 0; i < m_States.Length; i++)
            {
                if (m_States[i] == state)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
