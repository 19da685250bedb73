/*
 * Holds one row, whose LevelPercent pairs 0 with 100 by a double quote.
 */
namespace Garvibex{

public class BuildinFirCallOneData
{
	public string FirCallOneData = "id,item_id,count,LevelPercent^1,92106,5,0\"100";
}
}
