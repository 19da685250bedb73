using UnityEngine;

namespace Garvibex.UI
{
	public enum TutorialType
	{
	    None,
	    StartGame = 170001,
	    DemoLevel = 171000,
	    EquipWeapon = 172001,   //装备武器,
	    GetHonghunPiece = 172008,
	    Hummer = 171009, //玩法介绍
	    Luckystar = 171012,
	    Caihongji = 171014,
	    Paozhu = 171017,
	    FirstStore = 179001,   //第一次打开商店
	    FirstDivination = 179002,   //第一次打开占卜
	    FirstCharStore = 179004,//第一次打开角色商店
	    ChangeName = 172006, //角色改名
	}
}
