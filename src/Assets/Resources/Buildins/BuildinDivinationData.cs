namespace Garvibex{

public class BuildinDivinationData
{
	public string DivinationData = "id,item_id,count,LevelPercent";
}
}
