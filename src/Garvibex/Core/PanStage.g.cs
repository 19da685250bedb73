namespace Garvibex.Core
{
	public enum PanStage
	{
	    Pending,
	    Running,
	    LastBonus_1,
	    LastBonus_2,
	    Ending,
	    End
	}
}
