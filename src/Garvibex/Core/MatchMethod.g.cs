namespace Garvibex.Core
{
	public enum MatchMethod
	{
	    MatchNone,
	    MatchThree,
	    MatchFourH,
	    MatchFourV,
	    MatchFive,
	    MatchT,
	    MatchL,
	    Trigger,
	    SecondaryExpolde, //二次爆炸	
	    LastBonus
	}
}
