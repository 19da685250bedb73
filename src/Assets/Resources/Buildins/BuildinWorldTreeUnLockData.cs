/*
 * Holds three rows whose UnLockLevel values are 0, 0 and 5.
 */
namespace Garvibex{

public class BuildinWorldTreeUnLockData
{
	public string WorldTreeUnLockData = "Id,UnLockLevel^1,0^2,0^3,5";
}
}
