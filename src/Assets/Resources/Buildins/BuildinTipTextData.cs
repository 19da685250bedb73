/*
 * Holds five rows whose Text values run from 186001 to 186005.
 */
namespace Garvibex{

public class BuildinTipTextData
{
	public string TipTextData = "Id,Text^1,186001^2,186002^3,186003^4,186004^5,186005";
}
}
