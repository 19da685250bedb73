namespace Garvibex.UI
{
	public enum UIPanelType
	{
	    None,
	    QuickGainPanel,
	    LevelPanel,
	    TaskPanel,
	    CharStorePanel,
	    CurrencyPanel,
	    CharInfoPanel,
	    ConfBoxPanel, //ConfiremBox 确认框
	    GetRewardPanel,
	    HighLevelPanel,
	    ItemInfoPanel,
	    NewCharPanel,
	    CallStorePanel = 13,
	    DivinationPanel,
	    ExChangePanel,
	    CharStoreManager = 17,
	    CharSystemPanel = 19,
	    LvUpSystemPanel = 21,
	    PackagePanel,
	    BuyItemPanel,
	    StorePanel,
	    NoticeInfoPanel,
	    SystemNoticePanel,
	    PropersPanel,
	    RandomRewardPanel,
	    GameEndPanel,
	    WorldMain,
	    StarQuestInfoPanel = 33,
	    StarQuestPanel,
	    TotalSignInfoPanel = 36,
	    SignDesPanel,
	    EnergyPanel,
	    FriendPanel,
	    FriendRequestPanel,
	    AddFriendPanel,
	    SettingPanel,
	    UnLockPanel,
	    CodeExChangePanel,
	    PortraitPanel,
	    ChangeNamePanel,
	    BattlePausePanel,
	    MoreButtonMenuPanel,
	    WorldTreePanel = 50,
	    PackageInfoPanel,
	    AddMovePanel,       //购买续移面板
	    WantedPanel,
	    WantedEndPanel,
	    WeekBattlePanel,
	    WeekBattleEndPanel,
	    MessagePanel,
	    SyncSocialPanel,
	    DEBUGPanel,         //debug调试面板
	    GameNoticePanel,    //游戏公告
	    SeedLvUpPanel,      //进化面板
	    CallPreViewPanel,
	    BuyTimePanel,
	    PayPanel,
	    TipMessagePanel,
	    SlotPanel,
	    BuySuccessPanel,    //购买成功页面
	    WFTSDKPayPanel,
	    AdPanel,            //广告页面
	    DiamondExPanel,     //钻石兑换面板
	    NewPlayerGiftPanel, //新手礼包面板
	    SevenDayRewardPanel, // 七天奖励
	    AdventurePanel,
	    ActivePanel,
	    BattleSystemPanel,
	    CallHallPanel,
	    CharRewardPanel,
	    CharacterSystemPanel,
	    EquipmentSystemPanel
	}
}
