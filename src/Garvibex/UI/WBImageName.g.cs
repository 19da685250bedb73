namespace Garvibex.UI
{
	public enum WBImageName
	{
	    WeekB_PanelBg,      //"WeekBattle_PanelBg"
	    WeekB_PanelTitle,   //"WeekBattle_PanelTitle"
	    WeekB_PanelTitleBG1, //"WeekBattle_PanelTitleBG1"
	    WeekB_PanelTitleBG2, //"WeekBattle_PanelTitleBG2"
	    WeekB_TitleL,       //"WeekBattle_TitleL"
	    WeekB_TitleR,       //"WeekBattle_TitleR"
	    WeekB_CloseBtn,     //"WeekBattle_CloseBtn"
	    WeekB_BossInfo,     // "WeekBattle_BossInfo"
	    WeekB_RankBg,       //"WeekBattle_RankBg"
	    WeekB_RankTitle,    //"WeekBattle_RankTitle"
	    WeekB_RankItem,     //"WeekBattle_RankItem"
	    WeekB_Plate,        //"WeekBattle_Plate"
	    WeekB_EndImage,     //"WeekBattle_EndImage"
	    WeekB_Arrow1,       //"weekBattle_LvArrow1
	    WeekB_Arrow2,       //"weekBattle_LvArrow2"
	}

}
