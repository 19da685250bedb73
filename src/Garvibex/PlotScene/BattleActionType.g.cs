namespace Garvibex.PlotScene
{
	public enum BattleActionType
	{
	    Null,
	    MatesComeBattle,
	    EnemyComeBattle,
	    EnemySkillAction,
	    ExitDemoLevel,
	    LoadMask
	}
}
