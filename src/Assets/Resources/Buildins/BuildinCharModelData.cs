namespace Garvibex{

public class BuildinCharModelData
{
	public string CharModelData = "id,ModelName,AttackPreTime,AttackTime,HitTime,ConjureTime,DieTime,HeavyAttackPreTime,HeavyAttackTime,AtkDelayTime,HeavyDelayTime,Delay_Skill_SkillTime,Delay_Skill_NormalTime,Delay_Normal_NormalTime,ShowInUISize";
}
}
