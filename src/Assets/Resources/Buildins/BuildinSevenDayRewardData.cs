/*
 * Holds seven rows, Id 1 to 7, each Reward two values joined by a double quote.
 */
namespace Garvibex{

public class BuildinSevenDayRewardData
{
	public string SevenDayRewardData = "Id,Reward^1,90001\"200^2,90004\"1^3,90001\"300^4,90015\"1^5,90001\"500^6,90002\"10^7,92106\"5";
}
}
