/*
 * Holds two rows, which differ only in Id, Type and Count.
 */
namespace Garvibex{

public class BuildinSkillRangeData
{
	public string SkillRangeData = "Id,Type,IsOppositeSide,ChooseRule,Count^1,1,1,1,1^2,2,1,1,0";
}
}
