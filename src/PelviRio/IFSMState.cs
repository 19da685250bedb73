namespace PelviRio
{
    /// <summary>
    /// One state of a finite state machine: it knows which state each transition leads to.
    /// </summary>
    public interface IFSMState
    {
        int GetUniqueId();

        void AddTransition(IFSMTransition transition, IFSMState state);

        /// <summary>
        /// FSMState returns InvalidState.Instance, never null, when the transition leads nowhere.
        /// </summary>
        IFSMState GetNextState(IFSMTransition transition);

        void DoBeforeEntering(IFSMHost host);

        void DoBeforeLeaving(IFSMHost host);

        void Reason(IFSMHost host);

        void Act(IFSMHost host);
    }
}
