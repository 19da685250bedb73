namespace Garvibex{

public class BuildinCodeRewardData
{
	public string CodeRewardData = "Id,Code,Reward";
}
}
