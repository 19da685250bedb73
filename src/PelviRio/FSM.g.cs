namespace PelviRio
{
	public interface IFSMSystem {

	    IFSMState CurrentState { get; }

	    void PerformTransition(IFSMTransition transition, IFSMHost host);
	}

	public interface IFSMTransition
	{
	    int GetUniqueId();
	}
}
