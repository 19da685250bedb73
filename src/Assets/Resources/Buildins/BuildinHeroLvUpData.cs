namespace Garvibex{

public class BuildinHeroLvUpData
{
	public string HeroLvUpData = "Id,LearnBlockType,NeedCash,NeedLevel,NeedHour";
}
}
