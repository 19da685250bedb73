namespace Garvibex.Core
{
	public enum ProperStage
	{
	    Ready,
	    Running,
	    End
	}
}
