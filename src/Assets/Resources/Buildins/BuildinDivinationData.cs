/*
 * Holds three rows; LevelPercent pairs 0 with 50, 30 and 20, which sum to 100.
 */
namespace Garvibex{

public class BuildinDivinationData
{
	public string DivinationData = "id,item_id,count,LevelPercent^1,91306,1,0\"50^2,92106,1,0\"30^3,90001,200,0\"20";
}
}
