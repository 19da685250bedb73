/*
 * Holds one row whose Reward lists two pairs joined by '|', each pair by a double quote.
 */
namespace Garvibex{

public class BuildinCodeRewardData
{
	public string CodeRewardData = "Id,Code,Reward^1,GREENTEA,90001\"300|90004\"1";
}
}
