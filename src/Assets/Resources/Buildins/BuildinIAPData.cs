/*
 * Holds five rows of 12 cells. In each, UniPayCode, EgamePayCode, MiguPayCode and OrderCode are
 * empty, and GoogleplayName repeats ProductName, so every row ends with a comma.
 */
namespace Garvibex{

public class BuildinIAPData
{
	public string IAPData = "Id,ProductName,Price,IAPType,NameId,Des,Count,UniPayCode,EgamePayCode,MiguPayCode,GoogleplayName,OrderCode^1,garvibex_coin_1000,6,1,187001,187101,1000,,,,garvibex_coin_1000,^2,garvibex_coin_6000,30,1,187001,187101,6000,,,,garvibex_coin_6000,^3,garvibex_gift_1,1,3,187001,187101,1,,,,garvibex_gift_1,^4,garvibex_gift_6,6,4,187001,187101,1,,,,garvibex_gift_6,^5,garvibex_energy_45,6,2,187003,187103,1,,,,garvibex_energy_45,";
}
}
