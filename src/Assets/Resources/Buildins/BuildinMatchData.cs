namespace Garvibex{

public class BuildinMatchData
{
	public string MatchData = "id,description,Match,MatchType^130006,不可匹配,0,-1^130007,保持原匹配,1,0";
}
}
