namespace Garvibex{

public class BuildinUnLockFuncData
{
	public string UnLockFuncData = "Id,UnLockFuncType,NeedLevelIndex,UnLockFuncIcon,UnLockFuncText";
}
}
