namespace Garvibex.PlotScene
{
	public enum NpcType
	{
	    Npc,
	    Land,
	    BattleLeader,
	    Player = Npc
	}
}
