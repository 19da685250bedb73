/*
 * Holds only a header of 19 column names, split by ','; the table has no rows after it.
 */
namespace Garvibex{

public class BuildinBlockSkillData
{
	public string BlockSkillData = "id,description,SkillType,ToType,ToBuffType,ToArg0,ToArg1,ToTargetType,ToTargetArg0,ToTargetArg2,ShouldFindAll,Centers,PreferType,PreferList,SkillArg,LastRound,FlyName,FlyEndEffect,ProfileName";
}
}
