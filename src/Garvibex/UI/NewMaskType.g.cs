namespace Garvibex.UI {
	public enum NewMaskType {
	    None,
	    SystemNotice,   //公告
	    Sign = 2,        //签到
	    CharLvUp,       //角色升级
	    CompoundItem,   //合成物品
	    StarQuest,      //星际里程
	    CharStore,      //角色商店
	    EnergyLvUp,     //活力升级
	    SevenDayReward, //七日登录
	    WorldTree,      //世界树
	    DailyTask,      //每日任务
	    FreeCall,       //免费召唤
	    NewEquip,       //新的装备
	    WantedCanPlay,  //可玩悬赏
	    DivCanCallCard, //可使用占卜卡
	    CharReward,     //角色奖励
	    FriendNotice,   //好友
	    WeekBattleCanPlay,  //可玩周挑战
	    OnBattle,       //助战
	    SpeLoginReward, //周签特殊奖励
	    Slot,           //转盘
	    Ad,             //广告
	    DivFirstOpen,   //第一次打开占星术
	    WantedFirstOpen,//第一次打开悬赏
	    WeekBattleFirstOpen,//第一次打开周挑战
	    NewMaskCount
	}

}
