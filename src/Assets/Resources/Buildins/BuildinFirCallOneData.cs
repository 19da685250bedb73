namespace Garvibex{

public class BuildinFirCallOneData
{
	public string FirCallOneData = "id,item_id,count,LevelPercent";
}
}
