/*
 * Holds a text table: a header of 15 column names, then rows split off by '^' with cells split by
 * ','. Its 11 rows carry the same 13 timing and size values, so each differs only in its id and a
 * ModelName of Char_ followed by that id.
 */
namespace Garvibex{

public class BuildinCharModelData
{
	public string CharModelData = "id,ModelName,AttackPreTime,AttackTime,HitTime,ConjureTime,DieTime,HeavyAttackPreTime,HeavyAttackTime,AtkDelayTime,HeavyDelayTime,Delay_Skill_SkillTime,Delay_Skill_NormalTime,Delay_Normal_NormalTime,ShowInUISize^60001,Char_60001,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1^60002,Char_60002,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1^60003,Char_60003,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1^60004,Char_60004,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1^60005,Char_60005,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1^66001,Char_66001,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1^66002,Char_66002,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1^66003,Char_66003,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1^66004,Char_66004,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1^66005,Char_66005,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1^66006,Char_66006,0.3,0.5,0.3,0.5,1,0.3,0.6,0.2,0.2,0.5,0.5,0.5,1";
}
}
