namespace Garvibex{

public class BuildinSkillData
{
	public string SkillData = "Id,Name,DamageOperation,Range,PassiveSkill,Type,TypeArg1,TypeArg2,TypeArg3,TriggerType,TriggerValue,TriggerPercent,TriggerDelayStep,SkillAction,SkillExplodeType,TriggerDes,SkillDes,SkillAudio,SkillIcon";
}
}
