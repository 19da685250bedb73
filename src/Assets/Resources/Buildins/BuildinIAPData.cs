namespace Garvibex{

public class BuildinIAPData
{
	public string IAPData = "Id,ProductName,Price,IAPType,NameId,Des,Count,UniPayCode,EgamePayCode,MiguPayCode,GoogleplayName,OrderCode";
}
}
