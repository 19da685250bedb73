/*
 * Holds two rows; NeedCoin and NeedStar are 0 in the first row and 500 and 30 in the second.
 */
namespace Garvibex{

public class BuildinUnLockLevelData
{
	public string UnLockLevelData = "Id,UnLockLevelScene,UnLockType,NeedCoin,NeedStar,NeedLevelLandIndex^1,1,1,0,0,0^2,2,2,500,30,1";
}
}
