/*
 * Holds two rows; FirstDrop and NormalDrop are each two values joined by a double quote.
 */
namespace Garvibex{

public class BuildinWantedData
{
	public string WantedData = "Id,CharacterId,EnemyTip,FirstDrop,NormalDrop,AddSec,NeedLevel^1,60002,0,90001\"100,90001\"20,10,0^2,60005,0,90001\"200,90001\"30,10,0";
}
}
