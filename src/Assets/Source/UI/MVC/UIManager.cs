using PelviRio;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// UI元件类型
    /// </summary>
    public enum UIItemType : byte
    {
        /// <summary>
        /// 地图元件
        /// </summary>
        Cell,
        /// <summary>
        /// 棋盘
        /// </summary>
        Board,

        /// <summary>
        /// 能量颜色设置
        /// </summary>
        EnergyColorSet
    }

    /// <summary>
    /// UI面板类型
    /// </summary>
    public enum UIPanelType : byte
    {
        /// <summary>
        /// 主界面
        /// </summary>
        Home_Panel,

        /// <summary>
        /// 主界面关卡选择
        /// </summary>
        LevelSelect_Panel,

        /// <summary>
        /// 领取奖励Bonus，标题面板小飞猪调用
        /// </summary>
        Bonus_Panel,
        /// <summary>
        /// 返回档案页面
        /// </summary>
        Profile_Panel,

        /// <summary>
        /// 地图界面
        /// </summary>
        Map_Panel,

        /// <summary>
        /// ListenCount界面
        /// </summary>
        ListenCount_Panel,

        ListenCount_Success_Panel,

        /// <summary>
        /// MetalPlates界面
        /// </summary>
        MetalPlates_Panel,

        MetalPlates_Success_Panel,


        /// <summary>
        /// Simon Phase界面
        /// </summary>
        SimonPhase_Panel,

        /// <summary>
        /// Synchro成功结算界面
        /// </summary>
        Synchro_Success_Panel,

        MetalStringBoard_Panel,

        MetalHeight_Panel,

        ComboGame_Panel,

        PatternSequenceGame_Panel,
        
        SimonSequenceGame_Panel,

        PlusMoveSettle_Panel,

        SlidePatternBoard_Panel,


        //================================================
        // 一般内容
        //================================================

        Puzzle_Panel,

        //==================================================
        //公用
        //==================================================
        /// <summary>
        /// 看广告界面
        /// </summary>
        WatchAds_Panel,
        /// <summary>
        /// 看广告成功界面
        /// </summary>
        WatchAds_Success,

        BonusAds_Panel,
        
        PuzzleAds_Panel,
	
        PassAds_Panel,

        FreeAds_Panel,

        /// <summary>
        /// 大厅任务按钮
        /// </summary>
        MainHallTask_Panel,

        /// <summary>
        /// 地图任务按钮
        /// </summary>
        MainMapTask_Panel,

        /// <summary>
        /// 提示界面
        /// </summary>
        Tip_Panel,

        /// <summary>
        /// 提示界面从地图入口打开
        /// </summary>
        Tip_Map_Panel,

        /// <summary>
        /// 大厅商店按钮
        /// </summary>
        MainShop_Panel,

        /// <summary>
        /// 地图商店按钮
        /// </summary>
        MapShop_Panel,

        LevelDailyTask_Panel,

        LevelDailyTask_Complete_Panel,

        /// <summary>
        /// 大厅自动集齐
        /// </summary>
        OneClickPuzzleHome_Panel,

        /// <summary>
        /// 地图自动集齐
        /// </summary>
        OneClickPuzzleMap_Panel,

        /// <summary>
        /// 币不足
        /// </summary>
        CoinNotEnough_Panel,
        /// <summary>
        /// 购买币确认
        /// </summary>
        BuyCoinConfirm_Pannel,

        /// <summary>
        /// 成就红点
        /// </summary>
        Achievement_Panel,

        /// <summary>
        /// 成就点击界面
        /// </summary>
        AchievementComplete_Panel,

        /// <summary>
        /// 退出游戏
        /// </summary>
        ExitGame_Panel,

        /// <summary>
        /// 更多游戏界面
        /// </summary>
        MoreGames_Panel,

        /// <summary>
        /// 地图更多游戏界面
        /// </summary>
        MoreGamesMap_Panel,

        Setting_Panel,

        Award_Complete_Panel,

        OfflineRewardPanel,

        OfflineRewardPanelMap,

        OfflineRewardPanel_Tips,

        OfflineRewardPanelMap_Tips,

        /// <summary>
        /// 全新关卡(自动解锁下一关)
        /// </summary>
        FreshLevel_Complete_Panel,

        FirstPuzzle_Complete_Panel,

        /// <summary>
        /// 每日免费礼包
        /// </summary>
        DailyEarnings_Panel,

        DailyEarningsAds_Panel,

        
        /// <summary>
        /// 打包模式
        /// </summary>
        PackMode_Panel,

        /// <summary>
        /// 游戏公告
        /// </summary>
        GameNotice_Panel,

        /// <summary>
        /// 新手礼包
        /// </summary>
        Welfare_Panel,

        /// <summary>
        /// Welfare中的Tips
        /// </summary>
        Welfare_Tip_Panel,

        /// <summary>
        /// 推送设置界面
        /// </summary>
        NotificationSetting_Panel,

        /// <summary>
        /// 添加emailPanel
        /// </summary>
        EmailSetting_Panel,

        /// <summary>
        /// 商店通知
        /// </summary>
        ShopAnnounce_Panel,

        ///不再提示通知，是否开启信息中心推送通知
        SettingMessageTip_Panel,

        Simple_WatchAds_Panel,

        Simple_WatchAds_Success_Panel,

        Sample_Puzzle_Complete_Panel,

        Sample_OneClickPuzzle_Panel,

        Sample_LevelDailyTask_Complete_Panel,

        Switch_Panel,

        /// <summary>
        /// 首杀钻石奖励领取界面
        /// </summary>
        LevelKill_Panel,

        Youtube_Panel,

        Diamond_Panel,

        BuyDiamondConfirm_Panel,

        DiamondNotEnough_Panel,

        Promote_Panel,

        Pigbacker_Panel,

        Epic_Panel,

        OpenChest_Panel,

        LevelGiftBag_Panel,

        LevelBuy_Panel,

        ReadyPlayerRecover_Panel,

        NewFunc_Panel,

        FreeChest_Panel,

        CashOutConfirm_Panel,

        CashOutReadNotice_Panel,

        PigbankChange_Panel,
        /// <summary>
        /// 更多面板
        /// </summary>
        Setting_More_Panel,
        
        GameMore_Panel,

        PigBank_Panel,

        BackPack_Panel,
    }

    /// <summary>
    /// 红色小气泡的字体类型
    /// </summary>
    public enum NewMaskType : byte
    {
        /// <summary>
        /// 普通面板小人物
        /// </summary>
        NORAML,

        /// <summary>
        /// 专辑代表面板
        /// </summary>
        PUZZLE,

        /// <summary>
        /// 专辑款面板
        /// </summary>
        PUZZLE_ALBUM,

        /// <summary>
        /// 专辑小面板
        /// </summary>
        PUZZLE_ALBUM_SMALL,

        ACHIEVE,

        MEMBER,

        DAILYEARN,

        EPIC,

        LEVELKILLSTAR,

    }

    public class NewMaskTypeCompare : IEqualityComparer<NewMaskType>
    {
        public bool Equals(NewMaskType x, NewMaskType y)
        {
            return x == y;
        }

        public int GetHashCode(NewMaskType obj)
        {
            return (int)obj;
        }
    }

    /// <summary>
    ///  记录启用跟隐藏的UI关系
    /// </summary>
    public class UIRelation
    {
        public UIPanelType CloseUI;
        public UIPanelType OpenUI;
    }

    /// <summary>
    /// 完成任务的奖励物品, 如果是获得碎片太多, 还会填充一个数量 >1 的碎片数据
    /// </summary>
    public class GetRewardItem
    { 
        public UserItemData data;
        public UserItemData pieceData;  // pieceData 是一个name相同 count > 1 的碎片数据
        public bool isDoubleDrop = false;  // 如果是doubleDrop
    }
}
