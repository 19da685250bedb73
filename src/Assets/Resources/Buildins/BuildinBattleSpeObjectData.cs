/*
 * Built-in battle special-object table stored as one delimited text string.
 */
namespace Garvibex{

public class BuildinBattleSpeObjectData
{
	public string BattleSpeObjectData = "id,Type,ModelName,BlockLimit^1,1,Dogroom,^2,2,Shield,^3,3,,^4,4,BattleBlock,140001\"5|140002\"10^5,5,,";
}
}
