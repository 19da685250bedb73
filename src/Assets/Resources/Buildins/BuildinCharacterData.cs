namespace Garvibex{

public class BuildinCharacterData
{
	public string CharacterData = "Id,Name,Hp,Attack,NormalSkill,PassiveSkill,ActiveSkill,ModelId,ProfileName,IsHero,DefaultWeapon,DefaultEquip,CharDes,CharAtkDes,OnBattleSound,IdleSound,AttackSound^60001,188001,1000,100,0,,,60001,Profile_60001,1,0,0,188101,188101,Sound_OnBattle_60001,Sound_Idle1_60001|Sound_Idle2_60001,Sound_SkillAtk_60001^60002,188002,900,110,0,,,60002,Profile_60002,0,0,0,188102,188102,Sound_OnBattle_60002,Sound_Idle1_60002|Sound_Idle2_60002,Sound_SkillAtk_60002^60003,188003,1100,90,0,,,60003,Profile_60003,0,0,0,188103,188103,Sound_OnBattle_60003,Sound_Idle1_60003|Sound_Idle2_60003,Sound_SkillAtk_60003";
}
}
