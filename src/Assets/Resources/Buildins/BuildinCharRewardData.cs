/*
 * Holds four rows; each Reward cell is two values joined by a double quote, escaped as \" in the
 * literal.
 */
namespace Garvibex{

public class BuildinCharRewardData
{
	public string CharRewardData = "Id,QuestGroupIndex,Type,TypeArg1,TypeArg2,Reward,QuestName,QuestDes^1,1,6,0,2,90002\"20,187711,187721^2,1,6,0,4,90002\"50,187712,187722^3,2,5,60006,0,90001\"500,187713,187723^4,3,7,0,30,90001\"200,187714,187724";
}
}
