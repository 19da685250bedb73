/*
 * Holds nine rows; only 130006 has Match 0, with MatchType -1, while the others have Match 1 and
 * MatchType 0 to 7.
 */
namespace Garvibex{

public class BuildinMatchData
{
	public string MatchData = "id,description,Match,MatchType^130006,不可匹配,0,-1^130007,保持原匹配,1,0^130011,Warrior,1,1^130012,Sniper,1,2^130013,Wizard,1,3^130014,Healer,1,4^130015,Supporter,1,5^130016,Assassin,1,6^130017,Black,1,7";
}
}
