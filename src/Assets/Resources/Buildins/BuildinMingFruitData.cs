/*
 * Holds eight rows of one ItemId, with GetRewardTime 0 to 7 and Percent 100 in each.
 */
namespace Garvibex{

public class BuildinMingFruitData
{
	public string MingFruitData = "Id,ItemId,GetRewardTime,Percent^1,93001,0,100^2,93001,1,100^3,93001,2,100^4,93001,3,100^5,93001,4,100^6,93001,5,100^7,93001,6,100^8,93001,7,100";
}
}
