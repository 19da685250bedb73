/*
 * Holds two rows whose NeedLevelIndex values are 3 and 5.
 */
namespace Garvibex{

public class BuildinUnLockFuncData
{
	public string UnLockFuncData = "Id,UnLockFuncType,NeedLevelIndex,UnLockFuncIcon,UnLockFuncText^1,7,3,icon_Null,Wanted^2,8,5,icon_Null,Weekly battle";
}
}
