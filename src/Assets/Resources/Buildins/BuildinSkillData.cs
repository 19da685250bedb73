/*
 * Holds three rows of 19 cells, where empty cells sit between adjacent commas. The third row's
 * TriggerValue lists six values joined by '|', each 3 below the one before, from 17 down to 2.
 */
namespace Garvibex{

public class BuildinSkillData
{
	public string SkillData = "Id,Name,DamageOperation,Range,PassiveSkill,Type,TypeArg1,TypeArg2,TypeArg3,TriggerType,TriggerValue,TriggerPercent,TriggerDelayStep,SkillAction,SkillExplodeType,TriggerDes,SkillDes,SkillAudio,SkillIcon^100001,Strike,AtkerAtk,1,0,1,0,0,,0,,100,0,1,0,0,0,,^100002,Shot,AtkerAtk,1,0,1,0,0,,0,,100,0,2,0,0,0,,^200001,Sweep,AtkerAtk,2,0,1,0,0,,9,17|14|11|8|5|2,100,0,2,0,0,0,,";
}
}
