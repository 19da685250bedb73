using System.Collections.Generic;
using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The state machine of the puzzle pan's turn (ids in PSState). The first state added is the
    /// initial state, and Reset goes back to it. PuzzlePanScene drives it from its Update.
    /// </summary>
    public class PSFSMSystem : IFSMSystem
    {
        private List<IFSMState> m_states = new List<IFSMState>();
        private IFSMState m_currentState;
        /// <summary>
        /// Reset to zero by PSFalling when a cascade ends, and by Reset.
        /// </summary>
        private int m_eliminateWaves = 0;
        private bool m_backToIdle = false;

        public IFSMState CurrentState
        {
            get { return m_currentState; }
        }

        public int CurrentStateID
        {
            // With no state added the id is NullTrans.
            get { return m_currentState != null ? m_currentState.GetUniqueId() : (int)PSState.NullTrans; }
        }

        /// <summary>
        /// Eliminate waves performed since the last cascade ended (kept by PSEliminate and PSFalling).
        /// </summary>
        internal int EliminateWaves
        {
            get { return m_eliminateWaves; }
            set { m_eliminateWaves = value; }
        }

        /// <summary>
        /// Set when a cascade ended without eliminating anything: PSLock hands the pan back to the player.
        /// </summary>
        internal bool BackToIdle
        {
            get { return m_backToIdle; }
            set { m_backToIdle = value; }
        }

        public void AddState(IFSMState state)
        {
            if (!InvalidState.IsValidState(state))
            {
                GameDebug.LogError("PSFSMSystem: cannot add an invalid state.");
                return;
            }
            for (int i = 0; i < m_states.Count; i++)
            {
                // Ids must be unique: a second state with the same id is logged and dropped.
                if (m_states[i].GetUniqueId() == state.GetUniqueId())
                {
                    GameDebug.LogError(string.Format("PSFSMSystem: state {0} is already added.", state));
                    return;
                }
            }
            m_states.Add(state);
            if (m_currentState == null)
            {
                m_currentState = state;
            }
        }

        public void PerformTransition(IFSMTransition transition, IFSMHost host)
        {
            if (!InvalidTransition.IsValidTransition(transition))
            {
                GameDebug.Log("PSFSMSystem: invalid transition.");
                return;
            }
            if (m_currentState == null)
            {
                GameDebug.LogError("PSFSMSystem: no state to leave.");
                return;
            }
            IFSMState resultState = m_currentState.GetNextState(transition);
            // The target must be one of this machine's own states, not only a valid one.
            if (!InvalidState.IsValidState(resultState) || !m_states.Contains(resultState))
            {
                GameDebug.LogError(string.Format("PSFSMSystem: {0} has no {1}.", m_currentState, transition));
                return;
            }
            // A transition to the current state does nothing, so its hooks are not run again.
            if (resultState == m_currentState)
            {
                return;
            }
            IFSMState lastState = m_currentState;
            // The current state is switched before the hooks run. A hook that performs a
            // transition therefore leaves from the new state.
            m_currentState = resultState;
            lastState.DoBeforeLeaving(host);
            resultState.DoBeforeEntering(host);
        }

        /// <summary>
        /// Back to the initial state, without calling the states' leave/enter hooks.
        /// </summary>
        public void Reset()
        {
            m_eliminateWaves = 0;
            m_backToIdle = false;
            if (m_states.Count > 0)
            {
                m_currentState = m_states[0];
            }
        }
    }
}
