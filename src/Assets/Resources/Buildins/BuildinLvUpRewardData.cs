/*
 * Holds ten rows for one LearnBlockType with LearnProgress 0 to 9. The first nine pair one value
 * with Id times 100, so row 3 gives 300; the tenth pairs another.
 */
namespace Garvibex{

public class BuildinLvUpRewardData
{
	public string LvUpRewardData = "Id,LearnBlockType,LearnProgress,LvUpReward^1,140006,0,90001\"100^2,140006,1,90001\"200^3,140006,2,90001\"300^4,140006,3,90001\"400^5,140006,4,90001\"500^6,140006,5,90001\"600^7,140006,6,90001\"700^8,140006,7,90001\"800^9,140006,8,90001\"900^10,140006,9,90002\"20";
}
}
