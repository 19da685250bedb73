namespace Garvibex{

public class BuildinWorldTreeUnLockData
{
	public string WorldTreeUnLockData = "Id,UnLockLevel";
}
}
