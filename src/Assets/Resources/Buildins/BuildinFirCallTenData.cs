namespace Garvibex{

public class BuildinFirCallTenData
{
	public string FirCallTenData = "id,item_id,count,LevelPercent";
}
}
