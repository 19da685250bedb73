/*
 * Holds one row, whose LevelPercent pairs 0 with 100 by a double quote.
 */
namespace Garvibex{

public class BuildinFirCallTenData
{
	public string FirCallTenData = "id,item_id,count,LevelPercent^1,92006,1,0\"100";
}
}
