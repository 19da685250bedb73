namespace Garvibex{

public class BuildinSkillRangeData
{
	public string SkillRangeData = "Id,Type,IsOppositeSide,ChooseRule,Count";
}
}
