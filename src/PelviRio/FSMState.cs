using System.Collections.Generic;

namespace PelviRio
{
    /// <summary>
    /// Base of the game's states. It maps each transition (by its unique id) to the state it leads to;
    /// the subclasses give the id and the behaviour.
    /// </summary>
    public abstract class FSMState : IFSMState
    {
        /// <summary>
        /// Entries are keyed by transition id, so two transition objects with the same id share one
        /// entry.
        /// </summary>
        private Dictionary<int, IFSMState> m_Transitions = new Dictionary<int, IFSMState>();

        public abstract int GetUniqueId();

        public void AddTransition(IFSMTransition transition, IFSMState state)
        {
            // Invalid input is logged and ignored, so the map never holds a null or invalid entry.
            if (!InvalidTransition.IsValidTransition(transition))
            {
                GameDebug.LogError(string.Format("FSMState {0}: cannot add an invalid transition.", GetUniqueId()));
                return;
            }
            if (!InvalidState.IsValidState(state))
            {
                GameDebug.LogError(string.Format("FSMState {0}: cannot add an invalid state for transition {1}.", GetUniqueId(), transition.GetUniqueId()));
                return;
            }
            // Adding the same transition again replaces the state it leads to.
            m_Transitions[transition.GetUniqueId()] = state;
        }

        /// <summary>
        /// The state that the transition leads to from this state, or the invalid state if there is none.
        /// </summary>
        public IFSMState GetNextState(IFSMTransition transition)
        {
            IFSMState state;
            // This never returns null; callers test the result with InvalidState.IsValidState.
            if (InvalidTransition.IsValidTransition(transition) && m_Transitions.TryGetValue(transition.GetUniqueId(), out state))
            {
                return state;
            }
            return InvalidState.Instance;
        }

        /// <summary>
        /// These hooks do nothing by default; subclasses override only the ones they need.
        /// </summary>
        public virtual void DoBeforeEntering(IFSMHost host)
        {
        }

        public virtual void DoBeforeLeaving(IFSMHost host)
        {
        }

        public virtual void Reason(IFSMHost host)
        {
        }

        public virtual void Act(IFSMHost host)
        {
        }
    }
}
