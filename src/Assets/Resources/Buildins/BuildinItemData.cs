namespace Garvibex{

public class BuildinItemData
{
	public string ItemData = "Id,ItemName,ItemType,ItemStar,ItemGroup,ItemIcon,ItemEffect,ItemUserLimit,GroupEquip,MatesEquip,EquipAvatarId,ItemDes,ItemGain,ExchangeCount,IsNewNotice,ItemValue^90001,187001,4,1,0,icon_Coin,,,0,0,,187101,,0,0,1^90002,187002,5,1,0,icon_Cash,,,0,0,,187102,,0,0,1^90003,187003,6,1,0,icon_Energy,,,0,0,,187103,,0,0,1^90004,187004,8,1,0,icon_EnergySmall,5,,0,0,,187103,,0,0,1^90005,187005,8,1,0,icon_EnergyMiddle,15,,0,0,,187103,,0,0,1^90006,187006,8,1,0,icon_EnergyBig,30,,0,0,,187103,,0,0,1^90009,187009,14,1,0,icon_Sweep,,,0,0,,0,,0,0,1^90012,187012,10,1,0,icon_DivCash,,,0,0,,0,,0,0,1^90014,187014,9,1,0,icon_Caihongji,6|3,,0,0,,0,,0,0,1^90015,187015,9,1,0,icon_Hummer,2|3,,0,0,,0,,0,0,1^90016,187016,9,1,0,icon_AddMove,3|5,,0,0,,187116,,0,0,1^90017,187017,9,1,0,icon_Paozhu,7|3,,0,0,,0,,0,0,1^90018,187018,9,1,0,icon_Luckystar,5|3,,0,0,,0,,0,0,1^90031,187031,15,1,0,icon_Diamond,,,0,0,,0,,0,0,1^90121,187001,2,1,0,icon_Null,140001|0|0|0,,0,0,,187101,,0,0,1^90122,187001,2,1,0,icon_Null,140002|0|0|0,,0,0,,187101,,0,0,1^90123,187001,2,1,0,icon_Null,140003|0|0|0,,0,0,,187101,,0,0,1^90124,187001,2,1,0,icon_Null,140004|0|0|0,,0,0,,187101,,0,0,1^90125,187001,2,1,0,icon_Null,140005|0|0|0,,0,0,,187101,,0,0,1^90126,187001,2,1,0,icon_Null,140006|0|0|0,,0,0,,187101,,0,0,1";
}
}
