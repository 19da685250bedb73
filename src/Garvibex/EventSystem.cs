/*
 * Lets one part of the program announce that something happened without knowing who cares. Code
 * that wants to notify others calls the matching Fire method, and each handler registered on the
 * paired event runs synchronously, on the caller's thread and in the order it was added, before
 * Fire returns. The events are field-like, so outside code can only add or remove handlers with +=
 * and -=; raising an event has to go through a Fire method of this class. The only state is one
 * delegate list per event, null until the first handler is added, and publisher and subscribers
 * must use the same instance for a Fire call to reach a handler.
 */
using System;

namespace Garvibex
{
	/// <summary>
	/// Holds no logic beyond null-checked delegate calls, and it inherits from
	/// PelviRio.Singleton&lt;EventSystem&gt;. To add a notification, declare an event here and a
	/// Fire method that raises it, because C# lets only the declaring class invoke a field-like
	/// event.
	/// </summary>
	public class EventSystem : PelviRio.Singleton<EventSystem>
	{
		#region event
		#region BattlProcess
		/// <summary>
		/// Events in this region pass a typed argument class, so a handler's second parameter is
		/// that specific Arg type and can read its fields without a cast.
		/// </summary>
		public event EventHandler<EnterEnemyMoveArg> EnterEnemyMoveHandler;
		public event EventHandler<EnterPuzzleMoveArg> EnterPuzzleMoveHandler;
		public event EventHandler<EliminateCollectArg> EliminateCollectHandler;
		public event EventHandler<EliminateArg> EliminateHandler;
		public event EventHandler<EliminateEndArg> EliminateEndHandler;
		/// <summary>
		/// LastBonusHandler is raised by FireEnterLastBonusEvent, whose name does not match the
		/// handler's, so search for that method when tracing who triggers it.
		/// </summary>
		public event EventHandler<EnterLastBonusArg> LastBonusHandler;
		public event EventHandler<EndLastBonusArg> EndLastBonusHandler;
		/// <summary>
		/// SkillToPanEventHandler is raised by FireSkillTOPanEvent, which is spelled with a capital
		/// O, so a search for the exact handler name alone will not find its publisher.
		/// </summary>
		public event EventHandler<SkillToPanEventArg> SkillToPanEventHandler;
		public event EventHandler<SkillReadyToPanArg> SkillReadyToPanHandler;
		public event EventHandler<DamageToEnemyEventArg> DamageToEnemyEventHandler;
		public event EventHandler<BattlePlayerStateChangeArg> BattlePlayerStateChangeEventHandler;
		public event EventHandler<SupporterAttackArg> SupporterAttackHandler;
		public event EventHandler<BattleInitArg> BattleInitHandler;
		public event EventHandler<BattleBossStateArg> BattleBossStateHandler;
		public event EventHandler<RequestFindBattlePlayerArg> RequestFindBattlePlayerHandler;
		public event EventHandler<ReturnFindBattlePlayerArg> ReturnFindBattlePlayerHandler;
		/// <summary>
		/// BattleLimitChangeHandler carries a BattleLimitArg and is raised only by
		/// FireBattleLimitChangeEvent.
		/// </summary>
		public event EventHandler<BattleLimitArg> BattleLimitChangeHandler;
		public event EventHandler<LockPanArg> LockPanHandler;
		public event EventHandler<BattlePassLevelLimitArg> BattlePassLevelLimitHandler;
		public event EventHandler<BattleScoreChangeArg> BattleScoreChangeHandler;
		public event EventHandler<BattleAddScoreArg> BattleAddScoreHandler;
		#endregion
		/// <summary>
		/// These events follow the same pattern as the BattlProcess ones; the regions only group
		/// declarations and change nothing about how they behave.
		/// </summary>
		public event EventHandler<WorldBSOnBattleClickArg> WorldBSOnBattleClickHandler; 
		public event EventHandler<WorldBSToggleEnableArg> WorldBSToggleEnableHandler;
		public event EventHandler<HttpCallBackArg> HttpCBHandler;
		public event EventHandler<ChangeCurrencyTypeArg> ChangeCurrencyTypeHandler;
		public event EventHandler<RefreshCurrentLevelArg> RefreshCurrentLevelHandler;
		public event EventHandler<CollectProperArg> CollectProperHandler;
		public event EventHandler<ReturnSearchInfoArg> ReturnSearchInfoHandler;
		public event EventHandler<RefreshNewMaskArg> RefreshNewMaskHandler;
		public event EventHandler<RefreshRankArg> RefreshRankHandler;
		public event EventHandler<RefreshLimitArg> RefreshLimitHandler;
		public event EventHandler<PanelShowedArg> PanelShowedHandler;
		public event EventHandler<BlockSwitchArg> BlockSwitchHandler;
		public event EventHandler<BlockClickArg> BlockClickHandler;
		public event EventHandler<TutorialEndArg> TutorialEndHandler;
		public event EventHandler<PlayerSkillStateArg> PlayerSkillStateHandler;
		public event EventHandler<BlockProperArg> BlockProperHandler;
		public event EventHandler<CheckCDKEYArg> CheckCDKEYHandler;
		public event EventHandler<ShowAddMoveArg> ShowAddMoveHandler;
		public event EventHandler<CheckLoginTokenArg> CheckLoginTokenHandler;
		public event EventHandler<CheckWXLoginTokenArg> CheckWXLoginTokenHandler;
		public event EventHandler<OnBattleBlockTypeInitedArg> BattleBlockTypeInitedHandler;
		public event EventHandler<CheckReceiptArg> CheckReceiptHandler;
		/// <summary>
		/// ChangeSceneHandler is raised by FireSceneChangeEvent, with the words in swapped order
		/// relative to the handler name.
		/// </summary>
		public event EventHandler<ChangeSceneArg> ChangeSceneHandler;
		public event EventHandler<RefreshWorldTreeFruitArg> RefreshWorldTreeFruitHandler;
		/// <summary>
		/// CouponCodeRespondHandler carries a CouponCodeArg and is raised by
		/// FireCouponCodeRespondEvent.
		/// </summary>
		public event EventHandler<CouponCodeArg> CouponCodeRespondHandler;
		public event EventHandler<BattleTurnEndArg> BattleTurnEndHandler;
		public event EventHandler<ShowMainUIAnimArg> ShowMainUIAnimHandler;
		public event EventHandler<BuySomethingSuccessArg> BuySomethingSuccessHandler;
		public event EventHandler<WantedChangeIndexArg> WantedChangeIndexHandler;
		public event EventHandler<ShowMainUIArg> ShowMainUIHandler;
		public event EventHandler<HideWorldCameraArg> HideWorldCameraHandler;
		public event EventHandler<HideBattleCameraArg> HideBattleCameraHandler;
		public event EventHandler<RefreshGameUICameraArg> RefreshGameUICameraHandler;
		public event EventHandler<CheckOrderBackArg> CheckOrderBackHandler;
		/// <summary>
		/// MSDKCheckOrderHandler takes an MSDKCheckOrderBackArg and is raised by
		/// FireMSDKCheckOrderEvent, which is separate from FireCheckOrderBackEvent, so firing one
		/// never reaches handlers of the other.
		/// </summary>
		public event EventHandler<MSDKCheckOrderBackArg> MSDKCheckOrderHandler;
		public event EventHandler<WFTSDKPrePayArg> WFTSDKPrePayHandler;
		public event EventHandler<LevelFailArg> LevelFailHandler;
		public event EventHandler<AdCallBackArg> AdCallBackHandler;
		#endregion

		#region event
		/// <summary>
		/// Events from here on use the plain EventHandler delegate. Their Fire methods accept any
		/// EventArgs and forward it unchanged, so a handler should not rely on the argument
		/// carrying data unless every caller passes the same subtype.
		/// </summary>
		public event EventHandler BattleShieldDestroyHandler;
		public event EventHandler BattleShieldBuildHandler;
		public event EventHandler ResetGameBattleHandler;
		/// <summary>
		/// ResetGamePuzzleHandler is the only event in this region with a typed argument, so its
		/// handlers receive a ResetGamePuzzleArg, unlike the neighbouring plain resets.
		/// </summary>
		public event EventHandler<ResetGamePuzzleArg> ResetGamePuzzleHandler;
		public event EventHandler ResetPanDataHandler;
		public event EventHandler ShowCharCDEndHandler;
		public event EventHandler CheckMateBuffHandler;
		public event EventHandler RefreshUserCurrencyHandler;
		public event EventHandler RefreshDiCashHandler;
		public event EventHandler RefreshDiamondHandler;
		public event EventHandler RefreshNoticeBoxHandler;
		public event EventHandler RefreshFriendsHandler;
		public event EventHandler RefreshRecommendFriendHandler;
		public event EventHandler UnLockLevelHandler;
		public event EventHandler BattleShowTargetEndHandler;
		public event EventHandler BattleInitEndHandler;
		public event EventHandler RefreshPortraitHandler;
		public event EventHandler SkipTutorialHandler;
		public event EventHandler GiveUpBattleHandler;
		public event EventHandler RefreshBattleItemHandler;
		public event EventHandler RefreshAppStoreProductHandler;		
		public event EventHandler PanRoundEndHandler;
		public event EventHandler BattleFailHandler;
		public event EventHandler RefreshSeedPackageHandler;
		public event EventHandler MemoryWarningHandler;
		public event EventHandler RefreshLimitToUIHandler;
		public event EventHandler SocialLoginSuccessHandler;
		public event EventHandler SocialLoginOutHandler;
		public event EventHandler RefreshPackageItemHandler;
		public event EventHandler AndroidBackButtonHandler;
		public event EventHandler DestroyLoadingSceneHandler;
		public event EventHandler BattlePlayBlockHappyHandler;
		public event EventHandler GetSharedRewardHandler;
		public event EventHandler SharedSuccessHandler;
		public event EventHandler RefreshLocalizeHandler;
		public event EventHandler BattleStopBossFlashHandler;
		public event EventHandler ForceCloseTutorialHandler;
		public event EventHandler GameManagerInitEndHandler ;
		public event EventHandler RefreshIAPPriceHandler ;
		#endregion

		#region fire
		/// <summary>
		/// An event with no subscribers holds null, and calling a null delegate throws
		/// NullReferenceException. The check therefore turns a fire with no listeners into a silent
		/// no-op, and every Fire method below repeats this pattern.
		/// </summary>
		public void FireBattleFailEvent(object obj, EventArgs arg)
		{
			if (BattleFailHandler != null) {
				// Calls each subscribed handler in the order it was added. If one handler throws,
				// the handlers after it are skipped and the exception leaves this method into the
				// caller.
				BattleFailHandler(obj, arg);
			}
		}
		public void FirePanRoundEndEvent(object obj, EventArgs arg)
		{
			if (PanRoundEndHandler != null) {
				// Delegates are immutable, so a handler that adds or removes handlers while this
				// call runs changes only the next fire. Every handler present when the call
				// started still runs this time.
				PanRoundEndHandler(obj, arg);
			}
		}
		/// <summary>
		/// obj is passed through as the sender without checks, so a handler that inspects the
		/// sender sees exactly what the caller supplied, which may be null.
		/// </summary>
		public void FireSceneChangeEvent(object obj, ChangeSceneArg arg)
		{
			if (ChangeSceneHandler != null) {
				ChangeSceneHandler(obj, arg);
			}
		}
		public void FireBattleBlockTypeInitedEvent(object obj, OnBattleBlockTypeInitedArg arg)
		{
			if (BattleBlockTypeInitedHandler != null) {
				BattleBlockTypeInitedHandler(obj, arg);
			}
		}
		/// <summary>
		/// The caller continues only after every handler returns, so any work a handler does adds
		/// directly to the time this call takes.
		/// </summary>
		public void FireBattleAddScoreEvent(object obj, BattleAddScoreArg arg)
		{
			if (BattleAddScoreHandler != null) {
				BattleAddScoreHandler(obj, arg);
			}
		}
		public void FireBlockProperEvent(object obj, BlockProperArg arg)
		{
			if (BlockProperHandler != null) {
				BlockProperHandler(obj, arg);
			}
		}
		public void FirePlayerSkillStateEvent(object obj, PlayerSkillStateArg arg)
		{
			if (PlayerSkillStateHandler != null) {
				PlayerSkillStateHandler(obj, arg);
			}
		}
		/// <summary>
		/// If a handler fires another event from inside this call, the nested handlers run to
		/// completion before control returns to the next handler here. The order of side effects
		/// follows call nesting, not a queue.
		/// </summary>
		public void FireEliminateEvent(object obj, EliminateArg arg)
		{
			if (EliminateHandler != null) {
				EliminateHandler(obj, arg);
			}
		}

		/// <summary>
		/// Adding the same method twice makes it run twice per fire, and each -= removes only one
		/// occurrence, so a subscriber that registers repeatedly must unregister the same number of
		/// times.
		/// </summary>
		public void FireTutorialEndEvent(object obj, TutorialEndArg arg)
		{
			if (TutorialEndHandler != null) {
				TutorialEndHandler(obj, arg);
			}
		}
		public void FireBlockSwitchEvent(object obj, BlockSwitchArg arg)
		{
			if (BlockSwitchHandler != null) {
				BlockSwitchHandler(obj, arg);
			}
		}

		public void FireBlockClickEvent(object obj, BlockClickArg arg)
		{
			if (BlockClickHandler != null) {
				BlockClickHandler(obj, arg);
			}
		}

		public void FireRefreshLimitEvent(object obj, RefreshLimitArg arg)
		{
			if (RefreshLimitHandler != null) {
				RefreshLimitHandler(obj, arg);
			}
		}
		/// <summary>
		/// Nothing here switches threads, so handlers run on whatever thread calls this method and
		/// must themselves handle any thread-affinity needs.
		/// </summary>
		public void FireHttpCBEvent(object obj, HttpCallBackArg arg)
		{
			if (HttpCBHandler != null) {
				HttpCBHandler(obj, arg);
			}
		}
		public void FireCollectProperEvent(object obj, CollectProperArg arg)
		{
			if (CollectProperHandler != null) {
				CollectProperHandler(obj, arg);
			}
		}
		public void FireEnterLastBonusEvent(object obj, EnterLastBonusArg arg)
		{
			if (LastBonusHandler != null) {
				LastBonusHandler(obj, arg);
			}
		}

		public void FireEndLastBonusEvent(object obj, EndLastBonusArg arg)
		{
			if (EndLastBonusHandler != null) {
				EndLastBonusHandler(obj, arg);
			}
		}

		public void FireEnterEnemyMoveEvent(object obj, EnterEnemyMoveArg arg)
		{
			if (EnterEnemyMoveHandler != null) {
				EnterEnemyMoveHandler(obj, arg);
			}
		}

		/// <summary>
		/// Like the other typed Fire methods, this does not check arg for null, so a null argument
		/// reaches every handler as null.
		/// </summary>
		public void FireEnterPuzzleMoveEvent(object obj, EnterPuzzleMoveArg arg)
		{
			if (EnterPuzzleMoveHandler != null) {
				EnterPuzzleMoveHandler(obj, arg);
			}
		}

		public void FireEliminateCollectEvent(object obj, EliminateCollectArg arg)
		{
			if (EliminateCollectHandler != null) {
				EliminateCollectHandler(obj, arg);
			}
		}

		public void FireEliminateEndEvent(object obj, EliminateEndArg arg)
		{
			if (EliminateEndHandler != null) {
				EliminateEndHandler(obj, arg);
			}
		}

		public void FireSkillTOPanEvent(object obj, SkillToPanEventArg arg)
		{
			if (SkillToPanEventHandler != null) {
				SkillToPanEventHandler(obj, arg);
			}
		}

		public void FireSkillReadyToPanEvent(object obj, SkillReadyToPanArg arg)
		{
			if (SkillReadyToPanHandler != null) {
				SkillReadyToPanHandler(obj, arg);
			}
		}

		public void FireDamageToEnemyEvent(object obj, DamageToEnemyEventArg arg)
		{
			if (DamageToEnemyEventHandler != null) {
				DamageToEnemyEventHandler(obj, arg);
			}
		}

		public void FireBattlePlayerStateChangeEvent(object obj, BattlePlayerStateChangeArg arg)
		{
			if (BattlePlayerStateChangeEventHandler != null) {
				BattlePlayerStateChangeEventHandler(obj, arg);
			}
		}

		/// <summary>
		/// Takes a plain EventArgs even though ResetGamePuzzle has a typed argument, so the two
		/// reset notifications give handlers different payloads.
		/// </summary>
		public void FireResetGameBattleEvent(object obj, EventArgs arg)
		{
			if (ResetGameBattleHandler != null) {
				ResetGameBattleHandler(obj, arg);
			}
		}

		public void FireResetGamePuzzleEvent(object obj, ResetGamePuzzleArg arg)
		{
			if (ResetGamePuzzleHandler != null) {
				ResetGamePuzzleHandler(obj, arg);
			}
		}

		public void FireResetPanDataEvent(object obj, EventArgs arg)
		{
			if (ResetPanDataHandler != null) {
				ResetPanDataHandler(obj, arg);
			}
		}

		public void FireShowCharCDEndEvent(object obj, EventArgs arg)
		{
			if (ShowCharCDEndHandler != null) {
				ShowCharCDEndHandler(obj, arg);
			}
		}

		public void FireBattleInitEvent(object obj, BattleInitArg arg)
		{
			if(BattleInitHandler != null)
			{
				BattleInitHandler(obj, arg);
			}
		}

		public void FireSupporterAttackEvent(object obj, SupporterAttackArg arg)
		{
			if(SupporterAttackHandler != null)
			{
				SupporterAttackHandler(obj, arg);
			}
		}

		public void FireCouponCodeRespondEvent(object obj,CouponCodeArg arg)
		{
			if (CouponCodeRespondHandler != null) {
				CouponCodeRespondHandler(obj, arg);
			}
		}

		public void FireCheckMateBuffEvent(object obj, EventArgs arg)
		{
			if (CheckMateBuffHandler != null) {
				CheckMateBuffHandler(obj, arg);
			}
		}
		public void FireBattleShieldDestroyEvent(object obj, EventArgs arg)
		{
			if (BattleShieldDestroyHandler != null) {
				BattleShieldDestroyHandler(obj, arg);
			}
		}
		public void FireBattleShieldBuildEvent(object obj, EventArgs arg)
		{
			if (BattleShieldBuildHandler != null) {
				BattleShieldBuildHandler(obj, arg);
			}
		}
		public void FireBattleBossStateEvent(object obj, BattleBossStateArg arg)
		{
			if(BattleBossStateHandler != null)
			{
				BattleBossStateHandler(obj, arg);
			}
		}
        /// <summary>
        /// This event and the one raised by FireReturnFindBattlePlayerEvent are independent. Firing
        /// a request never raises the return event by itself, so any pairing depends on a handler
        /// calling the second Fire method.
        /// </summary>
        public void FireRequestFindBattlePlayerEvent(object obj, RequestFindBattlePlayerArg arg)
		{
			if(RequestFindBattlePlayerHandler != null)
			{
				RequestFindBattlePlayerHandler(obj, arg);
			}
		}
        public void FireReturnFindBattlePlayerEvent(object obj, ReturnFindBattlePlayerArg arg)
		{
			if(ReturnFindBattlePlayerHandler != null)
			{
				ReturnFindBattlePlayerHandler(obj, arg);
			}
		}
		public void FireBattleLimitChangeEvent(object obj, BattleLimitArg arg)
		{
			if(BattleLimitChangeHandler != null)
			{
				BattleLimitChangeHandler(obj, arg);
			}
		}
		/// <summary>
		/// Each typed Fire method compiles only with its exact Arg class, so passing another Arg
		/// type is a compile error rather than a silent mismatch.
		/// </summary>
		public void FireLockPanEvent(object obj, LockPanArg arg)
		{
			if(LockPanHandler != null)
			{
				LockPanHandler(obj, arg);
			}
		}
		public void FireBattlePassLevelLimitEvent(object obj, BattlePassLevelLimitArg arg)
		{
			if(BattlePassLevelLimitHandler != null)
			{
				BattlePassLevelLimitHandler(obj, arg);
			}
		}
		public void FireBattleScoreChangeEvent(object obj, BattleScoreChangeArg arg)
		{
			if(BattleScoreChangeHandler != null)
			{
				BattleScoreChangeHandler(obj, arg);
			}
		}
		public void FireWorldBSOnBattleClickEvent(object obj, WorldBSOnBattleClickArg arg)
		{
			if(WorldBSOnBattleClickHandler != null)
			{
				WorldBSOnBattleClickHandler(obj, arg);
			}
		}
		public void FireWorldBSToggleEnableEvent(object obj, WorldBSToggleEnableArg arg)
		{
			if(WorldBSToggleEnableHandler != null)
			{
				WorldBSToggleEnableHandler(obj, arg);
			}
		}
		public void FireChangeCurrencyTypeEvent(object obj, ChangeCurrencyTypeArg arg)
		{
			if(ChangeCurrencyTypeHandler != null)
			{
				ChangeCurrencyTypeHandler(obj, arg);
			}
		}
		public void FireRefreshCurrentLevelEvent(object obj, RefreshCurrentLevelArg arg)
		{
			if(RefreshCurrentLevelHandler != null)
			{
				RefreshCurrentLevelHandler(obj, arg);
			}
		}
		public void FireHideWorldCameraEvent(object obj, HideWorldCameraArg arg)
		{
			if(HideWorldCameraHandler != null)
			{
				HideWorldCameraHandler(obj, arg);
			}
		}
		public void FireReturnSearchInfoEvent(object obj, ReturnSearchInfoArg arg)
		{
			if(ReturnSearchInfoHandler != null)
			{
				ReturnSearchInfoHandler(obj, arg);
			}
		}
		public void FireRefreshNewMaskEvent(object obj, RefreshNewMaskArg arg)
		{
			if(RefreshNewMaskHandler != null)
			{
				RefreshNewMaskHandler(obj, arg);
			}
		}
		public void FireRefreshRankEvent(object obj, RefreshRankArg arg)
		{
			if(RefreshRankHandler != null)
			{
				RefreshRankHandler(obj, arg);
			}
		}
		/// <summary>
		/// Firing with no subscribers does nothing and records nothing, so a handler added after
		/// this call never sees this occurrence.
		/// </summary>
		public void FirePanelShowedEvent(object obj, PanelShowedArg arg)
		{
			if(PanelShowedHandler != null)
			{
				PanelShowedHandler(obj, arg);
			}
		}
		public void FireShowMainUIEvent(object obj, ShowMainUIArg arg)
		{
			if(ShowMainUIHandler != null)
			{
				ShowMainUIHandler(obj, arg);
			}
		}
		public void FireCheckCDKEYEvent(object obj, CheckCDKEYArg arg)
		{
			if(CheckCDKEYHandler != null)
			{
				CheckCDKEYHandler(obj, arg);
			}
		}
		public void FireShowAddMoveEvent(object obj, ShowAddMoveArg arg)
		{
			if(ShowAddMoveHandler != null)
			{
				ShowAddMoveHandler(obj, arg);
			}
		}
		public void FireCheckWXLoginTokenEvent(object obj, CheckWXLoginTokenArg arg)
		{
			if(CheckWXLoginTokenHandler != null)
			{
				CheckWXLoginTokenHandler(obj, arg);
			}
		}
		public void FireCheckLoginTokenEvent(object obj, CheckLoginTokenArg arg)
		{
			if(CheckLoginTokenHandler != null)
			{
				CheckLoginTokenHandler(obj, arg);
			}
		}
		public void FireCheckReceiptEvent(object obj, CheckReceiptArg arg)
		{
			if(CheckReceiptHandler != null)
			{
				CheckReceiptHandler(obj, arg);
			}
		}
		public void FireRefreshWorldTreeFruitEvent(object obj, RefreshWorldTreeFruitArg arg)
		{
			if(RefreshWorldTreeFruitHandler != null)
			{
				RefreshWorldTreeFruitHandler(obj, arg);
			}
		}
		public void FireBattleTurnEndEvent(object obj, BattleTurnEndArg arg)
		{
			if(BattleTurnEndHandler != null)
			{
				BattleTurnEndHandler(obj, arg);
			}
		}
		public void FireShowMainUIAnimEvent(object obj, ShowMainUIAnimArg arg)
		{
			if(ShowMainUIAnimHandler != null)
			{
				ShowMainUIAnimHandler(obj, arg);
			}
		}
		public void FireBuySomethingSuccessEvent(object obj, BuySomethingSuccessArg arg)
		{
			if(BuySomethingSuccessHandler != null)
			{
				BuySomethingSuccessHandler(obj, arg);
			}
		}
		public void FireWantedChangeIndexEvent(object obj, WantedChangeIndexArg arg)
		{
			if(WantedChangeIndexHandler != null)
			{
				WantedChangeIndexHandler(obj, arg);
			}
		}
		public void FireHideBattleCameraEvent(object obj, HideBattleCameraArg arg)
		{
			if(HideBattleCameraHandler != null)
			{
				HideBattleCameraHandler(obj, arg);
			}
		}
		public void FireRefreshGameUICameraEvent(object obj, RefreshGameUICameraArg arg)
		{
			if(RefreshGameUICameraHandler != null)
			{
				RefreshGameUICameraHandler(obj, arg);
			}
		}
		public void FireCheckOrderBackEvent(object obj, CheckOrderBackArg arg)
		{
			if(CheckOrderBackHandler != null)
			{
				CheckOrderBackHandler(obj, arg);
			}
		}
		public void FireMSDKCheckOrderEvent(object obj, MSDKCheckOrderBackArg arg)
		{
			if(MSDKCheckOrderHandler != null)
			{
				MSDKCheckOrderHandler(obj, arg);
			}
		}
		/// <summary>
		/// The this qualifier reads the same field as the unqualified check in the other Fire
		/// methods and changes nothing about the behaviour.
		/// </summary>
		public void FireWFTSDKPrePayEvent(object obj, WFTSDKPrePayArg arg)
		{
			if(this.WFTSDKPrePayHandler != null)
			{
				WFTSDKPrePayHandler(obj, arg);
			}
		}

		public void FireAdCallBackEvent(object obj, AdCallBackArg arg)
		{
			if (AdCallBackHandler != null) {
				AdCallBackHandler(obj, arg);
			}
		}
		/// <summary>
		/// Each subscription keeps the handler's target object referenced from this instance's
		/// delegate list, so a subscriber stays reachable until it removes its handler with -=.
		/// </summary>
		public void FireRefreshUserCurrencyEvent(object obj,EventArgs arg)
		{
			if(RefreshUserCurrencyHandler != null)
			{
				RefreshUserCurrencyHandler(obj, arg);
			}
		}
		/// <summary>
		/// The caller picks the EventArgs instance; an empty EventArgs and null reach handlers
		/// unchanged, since nothing here substitutes a default.
		/// </summary>
		public void FireRefreshDiCashEvent(object obj,EventArgs arg)
		{
			if(RefreshDiCashHandler != null)
			{
				RefreshDiCashHandler(obj, arg);
			}
		}
		public void FireRefreshDiamondEvent(object obj,EventArgs arg)
		{
			if(RefreshDiamondHandler != null)
			{
				RefreshDiamondHandler(obj, arg);
			}
		}
		public void FireRefreshNoticeBoxEvent(object obj,EventArgs arg)
		{
			if(RefreshNoticeBoxHandler != null)
			{
				RefreshNoticeBoxHandler(obj, arg);
			}
		}
		public void FireRefreshFriendsEvent(object obj,EventArgs arg)
		{
			if(RefreshFriendsHandler != null)
			{
				RefreshFriendsHandler(obj, arg);
			}
		}
		public void FireRefreshRecommendFriendEvent(object obj,EventArgs arg)
		{
			if(RefreshRecommendFriendHandler != null)
			{
				RefreshRecommendFriendHandler(obj, arg);
			}
		}
		public void FireUnLockLevelEvent(object obj,EventArgs arg)
		{
			if(UnLockLevelHandler != null)
			{
				UnLockLevelHandler(obj, arg);
			}
		}
		public void FireBattleShowTargetEndEvent(object obj,EventArgs arg)
		{
			if(BattleShowTargetEndHandler != null)
			{
				BattleShowTargetEndHandler(obj, arg);
			}
		}
		public void FireBattleInitEndEvent(object obj,EventArgs arg)
		{
			if(BattleInitEndHandler != null)
			{
				BattleInitEndHandler(obj, arg);
			}
		}
		public void FireRefreshPortraitEvent(object obj,EventArgs arg)
		{
			if(RefreshPortraitHandler != null)
			{
				RefreshPortraitHandler(obj, arg);
			}
		}
		public void FireSkipTutorialEvent(object obj,EventArgs arg)
		{
			if(SkipTutorialHandler != null)
			{
				SkipTutorialHandler(obj, arg);
			}
		}
		public void FireGiveUpBattleEvent(object obj,EventArgs arg)
		{
			if(GiveUpBattleHandler != null)
			{
				GiveUpBattleHandler(obj, arg);
			}
		}
		public void FireRefreshBattleItemEvent(object obj,EventArgs arg)
		{
			if(RefreshBattleItemHandler != null)
			{
				RefreshBattleItemHandler(obj, arg);
			}
		}
		public void FireRefreshAppStoreProductEvent(object obj,EventArgs arg)
		{
			if(RefreshAppStoreProductHandler != null)
			{
				RefreshAppStoreProductHandler(obj, arg);
			}
		}
		public void FireRefreshSeedPackageEvent(object obj,EventArgs arg)
		{
			if(RefreshSeedPackageHandler != null)
			{
				RefreshSeedPackageHandler(obj, arg);
			}
		}
		/// <summary>
		/// All subscribed handlers finish before this returns, so whatever they do in response has
		/// already happened when the caller resumes.
		/// </summary>
		public void FireMemoryWarningEvent(object obj,EventArgs arg)
		{
			if(MemoryWarningHandler != null)
			{
				MemoryWarningHandler(obj, arg);
			}
		}
		public void FireRefreshLimitToUIEvent(object obj,EventArgs arg)
		{
			if(RefreshLimitToUIHandler != null)
			{
				RefreshLimitToUIHandler(obj, arg);
			}
		}
		public void FireSocialLoginSuccessEvent(object obj,EventArgs arg)
		{
			if(SocialLoginSuccessHandler != null)
			{
				SocialLoginSuccessHandler(obj, arg);
			}
		}
		public void FireSocialLoginOutEvent(object obj,EventArgs arg)
		{
			if(SocialLoginOutHandler != null)
			{
				SocialLoginOutHandler(obj, arg);
			}
		}
		public void FireRefreshPackageItemEvent(object obj,EventArgs arg)
		{
			if(RefreshPackageItemHandler != null)
			{
				RefreshPackageItemHandler(obj, arg);
			}
		}
		public void FireAndroidBackButtonEvent(object obj,EventArgs arg)
		{
			if(AndroidBackButtonHandler != null)
			{
				AndroidBackButtonHandler(obj, arg);
			}
		}
		public void FireDestroyLoadingSceneEvent(object obj, EventArgs arg)
		{
			if(DestroyLoadingSceneHandler != null)
			{
				// A handler that unsubscribes itself, or another handler, during this call does
				// not stop the handlers already queued in the current invocation list from
				// running.
				DestroyLoadingSceneHandler(obj, arg);
			}
		}
		public void FireBattlePlayBlockHappyEvent(object obj, EventArgs arg)
		{
			if(BattlePlayBlockHappyHandler != null)
			{
				BattlePlayBlockHappyHandler(obj, arg);
			}
		}
		public void FireGetSharedRewardEvent(object obj, EventArgs arg)
		{
			if(GetSharedRewardHandler != null)
			{
				GetSharedRewardHandler(obj, arg);
			}
		}
		public void FireSharedSuccessEvent(object obj, EventArgs arg)
		{
			if(SharedSuccessHandler != null)
			{
				SharedSuccessHandler(obj, arg);
			}
		}
		/// <summary>
		/// LevelFailHandler is declared among the typed events, so handlers receive a LevelFailArg,
		/// while BattleFailHandler, raised by FireBattleFailEvent, carries only a plain EventArgs.
		/// </summary>
		public void FireLevelFailEvent(object obj, LevelFailArg arg)
		{
			if(LevelFailHandler != null)
			{
				LevelFailHandler(obj, arg);
			}
		}
		public void FireRefreshLocalizeEvent(object obj, EventArgs arg)
		{
			if(RefreshLocalizeHandler != null)
			{
				RefreshLocalizeHandler(obj, arg);
			}
		}
		public void FireBattleStopBossFlashEvent(object obj,EventArgs arg)
		{
			if(BattleStopBossFlashHandler != null)
			{
				BattleStopBossFlashHandler(obj, arg);
			}
		}
		public void FireForceCloseTutorialEvent(object obj,EventArgs arg)
		{
			if(ForceCloseTutorialHandler != null)
			{
				ForceCloseTutorialHandler(obj, arg);
			}
		}
		/// <summary>
		/// The sender and argument are passed through untouched, the same as in every other Fire
		/// method here; handlers identify the source only through what the caller supplies.
		/// </summary>
		public void FireGameManagerInitEndEvent(object obj,EventArgs arg)
		{
			if(GameManagerInitEndHandler != null)
			{
				GameManagerInitEndHandler(obj, arg);
			}
		}
		/// <summary>
		/// Like every Fire method here, this returns nothing and does not report whether any
		/// handler ran, so a caller that needs confirmation has to get it from a handler's own side
		/// effects.
		/// </summary>
		public void FireRefreshIAPPriceEvent(object obj,EventArgs arg)
		{
			if(RefreshIAPPriceHandler != null)
			{
				RefreshIAPPriceHandler(obj, arg);
			}
		}
		#endregion
	}
}
