/*
 * Holds one player's profile, settings, social link, friend lists, caches of friend scores and
 * rankings, and daily and weekly game counters, and moves the persisted part to and from a
 * SimpleJson object through ReadFromFile and WriteToFile under the short key strings declared
 * below. Many getters and mutators call CheckTime first. CheckTime compares two stored stamps with
 * the current time and, when a day has passed, clears the daily caches and counters and asks
 * UserDataManager to save the InfoData. Score and rank getters return a cached list, or return
 * null and send a fetch command through NetworkManager, so data appears only after the matching
 * Add method stores the reply. Week battle dates are not saved; CheckWeekBattle recomputes them
 * from ActiveData.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using Garvibex.UI;
using UnityEngine;
using DG.Tweening;
using SimpleJson;
namespace Garvibex
{
	/// <summary>
	/// ReadFromFile calls ClearData before reading, so any key missing from a save leaves that
	/// field at the default ClearData assigns.
	/// </summary>
	public class UserInfoData : IUserData
	{
		/// <summary>
		/// Upper bound checked by IsFriendMax, and also the cap on the lists built by
		/// GetAskEnergyFriends and GetRequestUnLockFriends.
		/// </summary>
		public readonly ObscuredInt MaxFriendCount=99;
		public readonly ObscuredInt MaxGetEnergyOnDay=30;

		//*********net data**********//
		#region net data
		public ObscuredString UDID{
			get{ return m_UDID; }
			set{ m_UDID=value; }
		}
		public ObscuredString Name{ 
			get{
				return m_Name;
			}
			// Assignments are dropped while m_InChangeSocialName is true. ChangeSocialData raises
			// that flag after it writes m_Name directly and sends a ChangeNameCmd; only the
			// InChangeSocialName setter or ClearData lowers it again.
			set{ 
				if(!m_InChangeSocialName)
				{
					m_Name=value;
				}
			}
		}
		/// <summary>
		/// Id
		/// </summary>  
		public ObscuredInt IconIndex{ get{ return m_IconIndex; }set{ m_IconIndex=value; } }  
		#endregion

		//*********play data**********//
		#region play data
		public List<FriendInfo> Friends{ get{ return m_Friends;} }
		public List<FriendInfo> RecommendFriend{ get{ return m_RecommendFriend;} }
		public bool IsMusicOpen{get{return m_IsMusicOpen;} set{m_IsMusicOpen=value;}}
		public bool IsAudioOpen{get{return m_IsAudiOpen;} set{m_IsAudiOpen=value;}}
		public bool IsAppPushOpen{get{return m_IsAppPushOpen;} set{m_IsAppPushOpen=value;}}
		public bool HadGetPassLevel1Reward{get{return m_HadGetPassLevel1Reward;} set{m_HadGetPassLevel1Reward=value;}}

		public string OnEnergyReplyTime{
			get{ 
				return m_OnEnergyReplyTime;
			}
			set{ m_OnEnergyReplyTime=value; }
		}
		public int OnEnergyLastReplySec{
			get{
				return m_OnEnergyLastReplySec;
			}
			set{
				m_OnEnergyLastReplySec = value;
			} 
		}
		/// <summary>
		/// The backing field is an ObscuredInt, so the getter unwraps it to int before casting to
		/// the enum, and the setter stores the enum's integer value.
		/// </summary>
		public SocialType Socialtype{
			get{ 
				return (SocialType)(int)m_SocialType;
			}
			set{ 
				m_SocialType = (int)value; 
			}
		} 
		public string SocialUDID{
			get{
				return m_SocialUDID;
			}
			set{
				m_SocialUDID = value;
			}
		}
		/// <summary>
		/// Both accessors run CheckTime first. Once a day has passed and server time is available,
		/// ClearFlagNeedNetTime has already reset the flag to false by the time it is read or
		/// overwritten, and the check may also trigger a save.
		/// </summary>
		public bool HadGetSevenDayRewardToady
		{
			get{ 
				CheckTime();
				return m_HadGetSevenDayRewardToady;
			}
			set{ 
				CheckTime();
				m_HadGetSevenDayRewardToady = value;
			}
		}
		public bool HadGetSpeLoginRewardToady
		{
			get{ 
				CheckTime();
				return m_HadGetSpeLoginRewardToady;
			}
			set{ 
				CheckTime();
				m_HadGetSpeLoginRewardToady = value;
			}
		}
		/// <summary>
		/// The CheckTime call here can reset the flag through ClearAllFlag after a day change, even
		/// without server time; that reset also empties the random store item list.
		/// </summary>
		public bool HadRandomCashStore
		{
			get{
				CheckTime();
				return m_HadRandomCashStore;
			}
			set{
				CheckTime();
				m_HadRandomCashStore = value;
			}
		}
		public bool DivLotteryDrawNeedRefresh{
			get{
				return m_DivLotteryDrawNeedRefresh;
			}
			set{
				m_DivLotteryDrawNeedRefresh = value;
			} 
		}
		//******wantedbeat********//
		public int WantedStartTime{ 
			get{ 
				CheckTime();
				return m_WantedStartTime;
			}
			// Besides storing the value, the setter asks GameUIManager to recompute the
			// WantedCanPlay new-mark, so any change to the count updates that indicator.
			set{
				CheckTime();
				m_WantedStartTime = value;
				PelviRio.Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.WantedCanPlay);
			}
		}
		public int WantedBuyTime{ 
			get{ 
				CheckTime();
				return m_WantedBuyTime;
			}
			set{ 
				CheckTime();
				m_WantedBuyTime = value;
			}
		}
		//******weekbattle********//
		public int WeekBattleId{
			get{ 
				return m_WeekBattleId;
			}
			set{ 
				m_WeekBattleId = value;
			}
		}
		/// <summary>
		/// Packs the battle id and the week index into one id for rank requests. For example, id 5
		/// in week index 2 gives 5 * 100 + 2 = 502. This stays distinct only while the index is
		/// below 100.
		/// </summary>
		public int WeekBattleRankId{
			get{ 
				return m_WeekBattleId * 100 + m_WeekBattleIndex;
			}
		}
		/// <summary>
		/// Like the wanted-beat count, this count is zeroed by ClearFlagNeedNetTime after a day
		/// change, and the setter refreshes the WeekBattleCanPlay new-mark.
		/// </summary>
		public int WeekBattleStartTime{ 
			get{ 
				CheckTime();
				return m_WeekBattleStartTime;
			}
			set{
				CheckTime();
				m_WeekBattleStartTime = value;
				PelviRio.Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.WeekBattleCanPlay);
			}
		}
		public int WeekBattleBuyTime{ 
			get{ 
				CheckTime();
				return m_WeekBattleBuyTime;
			}
			set{ 
				CheckTime();
				m_WeekBattleBuyTime = value;
			}
		}
		public int WeekBattleScore{ 
			get{ 
				return m_WeekBattleScore;
			}
			set{ 
				m_WeekBattleScore = value;
			}
		}
		public int WeekBattleWeekScore{ 
			get{ 
				return m_WeekBattleWeekScore;
			}
			set{ 
				m_WeekBattleWeekScore = value;
			}
		}
		//******Reward********//
		public int SharedRewardGetCount{ 
			// The getter runs CheckTime, which can zero the count after a day change with server
			// time; the setter stores the value without that check.
			get{ 
				CheckTime();
				return m_SharedRewardGetCount;
			}
			set{
				m_SharedRewardGetCount = value;
			}
		}
		/// <summary>
		/// Stored as an int. ClearData fills it from GameUtility.GetSystemLanguage, so a save
		/// without the key keeps the device language rather than zero.
		/// </summary>
		public LanguageType Language{ 
			get{ 
				return (LanguageType)(int)m_Language;
			}
			set{ 
				m_Language = (int)value;
			}
		}
		public string SocialHeadUrl{
			get{ return m_SocialHeadUrl; }
			set{ m_SocialHeadUrl=value; }
		}
		public bool HadUseSocialHead{
			get{ return m_HadUseSocialHead; }
			set{ m_HadUseSocialHead=value; }
		}
		/// <summary>
		/// Runtime-only sprite. It is set by SetFriendSocialPortrait when the downloaded image
		/// belongs to the player, and it is not written to the save.
		/// </summary>
		public Sprite SocialHead{ get{ return m_SocialHead; }set{ m_SocialHead = value; } }

		/// <summary>
		/// Read-only here. WriteToFile fills the backing stamp the first time it saves with server
		/// time available.
		/// </summary>
		public string DataCreatTime{ get{ return m_DataCreatTime; } }
		public bool HadFirCallOne{ get{ return m_HadFirCallOne; }set{ m_HadFirCallOne = value; } }
		public bool HadFirCallTen{ get{ return m_HadFirCallTen; }set{ m_HadFirCallTen = value; } }

		//statistics
		public int AdHadPlayTime
		{
			// The getter runs CheckTime, so after a day change with server time the count reads as
			// zero. GetAdReward is the method that increments it.
			get
			{ 
				CheckTime();
				return m_AdHadPlayTime;
			}
			// The setter stores the value without CheckTime, so a write right after a day boundary
			// can be wiped by the next CheckTime.
			set
			{ 
				m_AdHadPlayTime = value;
			}
		}
		public int AdAddMoveTime
		{
			get
			{ 
				return m_AdAddMoveTime;
			}
			set
			{ 
				m_AdAddMoveTime = value;
			}
		}
		public string LastAdPlayTime
		{
			get
			{ 
				return m_LastAdPlayTime;
			}
			set
			{ 
				m_LastAdPlayTime = value;
			}
		}
		public int HadGetEnergyCount
		{
			get
			{ 
				return m_HadGetEnergyCount;
			}
			set
			{ 
				m_HadGetEnergyCount = value;
			}
		}
		public int CallTenCount
		{
			get
			{ 
				return m_CallTenCount;
			}
			set
			{ 
				m_CallTenCount = value;
			}
		}
		public int CostEnergyCount
		{
			get
			{ 
				return m_CostEnergyCount;
			}
			set
			{ 
				m_CostEnergyCount = value;
			}
		}
		public int EliminateFiveCount
		{
			get
			{ 
				return m_EliminateFiveCount;
			}
			set
			{ 
				m_EliminateFiveCount = value;
			}
		}
		public int CostCoinCount
		{
			get
			{ 
				return m_CostCoinCount;
			}
			set
			{ 
				m_CostCoinCount = value;
			}
		}
		public int PlantTreeCount
		{
			get
			{ 
				return m_PlantTreeCount;
			}
			set
			{ 
				m_PlantTreeCount = value;
			}
		}
		/// <summary>
		/// Keeps the highest combo ever reported rather than the last one.
		/// </summary>
		public int EliminateCombomMax
		{
			get
			{ 
				return m_EliminateCombomMax;
			}
			set
			{ 
				// The setter never lowers the value. For example, with 7 stored, assigning 5
				// leaves 7 and assigning 9 stores 9. The same rule holds for the other Max
				// counters below except LevelFailMax, which takes any value.
				m_EliminateCombomMax = System.Math.Max(m_EliminateCombomMax,value);
			}
		}
		public int WantedBeatMax
		{
			get
			{ 
				return m_WantedBeatMax;
			}
			set
			{ 
				m_WantedBeatMax = System.Math.Max(m_WantedBeatMax,value);
			}
		}
		public int WeekBattle1CollectMax
		{
			get
			{ 
				return m_WeekBattle1CollectMax;
			}
			set
			{ 
				m_WeekBattle1CollectMax = System.Math.Max(m_WeekBattle1CollectMax,value);
			}
		}
		public int WeekBattle2CollectMax
		{
			get
			{ 
				return m_WeekBattle2CollectMax;
			}
			set
			{ 
				m_WeekBattle2CollectMax = System.Math.Max(m_WeekBattle2CollectMax,value);
			}
		}
		public int CallTenGetEquipMax
		{
			get
			{ 
				return m_CallTenGetEquipMax;
			}
			set
			{ 
				m_CallTenGetEquipMax = System.Math.Max(m_CallTenGetEquipMax,value);
			}
		}
		public int LevelFailMax
		{
			get
			{ 
				return m_LevelFailMax;
			}
			set
			{ 
				m_LevelFailMax = value;;
			}
		}
		/// <summary>
		/// Write-only. Setting it false lets the Name setter accept values again after
		/// ChangeSocialData blocked it.
		/// </summary>
		public bool InChangeSocialName
		{
			set
			{
				m_InChangeSocialName = value;
			}
		}
		/// <summary>
		/// Counts completed tutorial ids, so each distinct tutorial passed through CompleteTutorial
		/// adds one.
		/// </summary>
		public int Progress
		{
			get
			{
				return m_CompleteTutorial.Count;
			}
		}
		#endregion

		#region net string
		/// <summary>
		/// These strings are the JSON property names shared by ReadFromFile and WriteToFile.
		/// Renaming one makes existing saves lose that field on the next load.
		/// </summary>
		private static readonly string UDIDKEY = "id";
		private static readonly string NAMEKEY = "name";
		private static readonly string SOCIALTYPEKEY = "type";
		private static readonly string SOCIALUDIDKEY= "sid";
		private static readonly string ICONKEY = "icon";
		private static readonly string ACTIONKEY="act";
		private static readonly string SERVERTIMEACTIONKEY="tact";
		private static readonly string REQUESTENERGYKEY = "reen";
		private static readonly string REQUESTADDKEY ="refr";
		private static readonly string ASKENERGYKEY ="asken";
		private static readonly string COMPLETETUTORIALKEY ="comt";
		private static readonly string MUSICOPENKEY="music";
		private static readonly string AUDIOOPENKEY="audio";
		private static readonly string APPPUSHKEY="app";
		private static readonly string DIVCARDTYPEKEY = "divtype";
		private static readonly string DIVCARDFAMKEY = "dicfam";
		private static readonly string ENERGYREPLYTIMEKEY ="appquit";
		private static readonly string ENERGYREPLYLASTSECKEY = "lastsec";
		private static readonly string REQUESTUNLOCKKEY="reunlock";
		private static readonly string HIGHLEVELTIMEKEY="hitime";
		private static readonly string HIGHLEVELBUYTIMEKEY="hibuy";
		private static readonly string CASHITEMBUYKEY="caitem";
		private static readonly string CASHITEMUSEKEY="caitemuse";
		private static readonly string DAYILYTASKKEY="daily";
		private static readonly string DAYILYTASKCOMPLETEKEY="daycom";
		private static readonly string CDKEYKEY="cdkey";
		private static readonly string PASSLEVEL1KEY="passlevel1";
		private static readonly string WORLDTREEPLANTKEY="tree";
		private static readonly string MINGFRUITPLANTTIMEKEY="fruittime";
		private static readonly string GETSEVENDAYTODAYKEY="getseven";
		private static readonly string GETSPELOGINTODAYKEY="getlogin";
		private static readonly string HADRANDOMCASHSTOREKEY="randomcs";
		private static readonly string CASHSTOREITEMKEY="csitem";
		private static readonly string DEVICETIMEKEY="detime";
		private static readonly string WANTEDBEATINDEXDICKEY="wdindexdic";
		private static readonly string WANTEDSTARTTIMEKEY="wdtime";
		private static readonly string WANTEDBUYTIMEKEY="wdbuy";
		private static readonly string WANTEDSCOREKEY="wdscored";
		/// <summary>
		/// Despite its name, this key stores m_WeekBattleId in both ReadFromFile and WriteToFile.
		/// </summary>
		private static readonly string WEEKBATTLEMAXOFFSETKEY="wboffset";
		private static readonly string WEEKBATTLEINDEXKEY="wbindex";
		private static readonly string WEEKBATTLESTARTTIMEKEY="wbtime";
		private static readonly string WEEKBATTLEBUYTIMEKEY="wbbuy";
		private static readonly string WEEKBATTLESCOREKEY="wbscore";
		private static readonly string WEEKBATTLEWEEKSCOREKEY="wbwscore";
		private static readonly string WEEKBATTLEDAILYREWARDKEY="wbdreward";
		private static readonly string WEEKBATTLEWEEKLYREWARDKEY="wbwreward";
		private static readonly string SHAREDREWARDGETKEY="shct";
		private static readonly string LANGUAGEKEY="la";
		private static readonly string HADCHANGESOCIALDATAKEY="csd";
		private static readonly string HADUSESOCIALHEADKEY="ush";
		private static readonly string WXREFRESHTOKENKEY="wxt";
		private static readonly string WXREFRESHTOKENTIMEKEY="wxtt";
		private static readonly string VERSIONKEY="ver";
		private static readonly string SLOTKEY="slot";
		private static readonly string HADFIRSTOPENPANEL="firpanel";
		private static readonly string DATACREATETIMEKEY="ctime";
		private static readonly string HADFIRCALLONEKEY="fircallo";
		private static readonly string HADFIRCALLTENKEY="fircallt";
		private static readonly string ADHADPLAYTIMEKEY="adplay";
		private static readonly string ADADDMOVETIMEKEY="admove";
		private static readonly string LASTPLAYADTIMEKEY="adtime";
		private static readonly string HADGETENERGYCOUNTKEY="getenergy";
		private static readonly string CALLTENCOUNTKEY="ctc";
		private static readonly string COSTENERGYCOUNTKEY="costenergy";
		private static readonly string ELIMINATEFIVECOUNTKEY="elifive";
		private static readonly string COSTCOINCOUNTKEY="costcoin";
		private static readonly string PLANTTREECOUNTKEY="planttree";
		private static readonly string ELIMINATECOMBOMKEY="elicombom";
		private static readonly string WANTEDBEATMAXKEY="wdmax";
		private static readonly string WEEKBATTLE1COLLECTKEY="weekb1c";
		private static readonly string WEEKBATTLE2COLLECTKEY="weekb2c";
		private static readonly string CALLTENGETEQUIPKEY="ctequipmax";
		private static readonly string LEVELFAILCOUNTKEY="levelfailc";
		#endregion
		#region net data
		/// <summary>
		/// Empty until the server assigns an id; HadUDID treats empty as "not registered" and sends
		/// a FetchUDIDCmd.
		/// </summary>
		private ObscuredString m_UDID=string.Empty;
		private ObscuredString m_Name=string.Empty;
		private ObscuredInt m_SocialType=0;
		private ObscuredString m_SocialUDID=string.Empty;
		private ObscuredInt m_IconIndex=0;
		/// <summary>
		/// Local-time stamp of the last CheckTime refresh. It starts as "0" until CheckTime stores
		/// a real stamp, and it decides when ClearAllFlag runs.
		/// </summary>
		private ObscuredString m_ActionTimeStamp="0";
		/// <summary>
		/// Second stamp that CheckTime advances only while TimeManager reports server time. It
		/// decides when ClearFlagNeedNetTime runs.
		/// </summary>
		private ObscuredString m_ActionTimeStampHadServerTime="0";
		//***friends***//
		private List<string> m_RequestEnergyFriends=new List<string>();
		private List<string> m_RequestAddFriend=new List<string>();
		private List<string> m_RequestAskEnergyFriends=new List<string>();
		private List<int> m_CompleteTutorial=new List<int>();
		private ObscuredBool m_IsMusicOpen=true;
		private ObscuredBool m_IsAudiOpen=true;
		private ObscuredBool m_IsAppPushOpen=true;
		private ObscuredInt m_DivCardType=0;
		private ObscuredInt m_DivCardFam=0;
		private ObscuredString m_OnEnergyReplyTime=string.Empty;
		private ObscuredInt m_OnEnergyLastReplySec=0;
		private ObscuredInt m_Language=0;
		/// <summary>
		/// Friend UDIDs already asked to help with an unlock, grouped by unlock level.
		/// SendRequestUnLock fills it, and the daily resets do not clear it.
		/// </summary>
		private Dictionary<int,List<string>> m_RequestUnLockFriends=new Dictionary<int, List<string>>();
		/// <summary>
		/// Number of plays started per high-level pool. StartHighLevel counts up,
		/// ClearHighLevelPlayTime sets a pool to zero, and ClearFlagNeedNetTime empties the whole
		/// map.
		/// </summary>
		private Dictionary<int,int> m_HighLevelTime=new Dictionary<int, int>();
		/// <summary>
		/// Number of extra plays bought per high-level pool. BuyHighLevelTime increments it and the
		/// daily server-time reset empties it.
		/// </summary>
		private Dictionary<ObscuredInt,ObscuredInt> m_HighLevelBuyTime=new Dictionary<ObscuredInt, ObscuredInt>();
		/// <summary>
		/// Counts bought per cash-store id. Together with m_CashItemUseCount it gives the temporary
		/// stock, bought minus used, that GetTempItem reports.
		/// </summary>
		private Dictionary<int,int> m_CashItemBuyCount=new Dictionary<int, int>();
		private Dictionary<int,int> m_CashItemUseCount=new Dictionary<int, int>();
		/// <summary>
		/// Per-day progress per DailyTaskType value. AddDailyTaskCount increments it and
		/// ClearFlagNeedNetTime empties it.
		/// </summary>
		private Dictionary<ObscuredInt,ObscuredInt> m_DailyTaskDic=new Dictionary<ObscuredInt, ObscuredInt>();
		/// <summary>
		/// Ids of daily tasks whose reward has been taken today; membership alone is tested.
		/// </summary>
		private List<ObscuredInt> m_HadCompleteDailyTask=new List<ObscuredInt>();
		private ObscuredBool m_IsGameHadCDKEY=false;
		private ObscuredBool m_HadGetPassLevel1Reward=false;
		/// <summary>
		/// Planted fruit per tree slot. IsAnyFruitCanGet and GetFruitGrowEndTime scan slots 0 to 4,
		/// and slot 0 is the one IsMingFruitCanPlant checks.
		/// </summary>
		private Dictionary<int,WorldTreePlantData> m_WorldTreePlantData=new Dictionary<int, WorldTreePlantData>();
		/// <summary>
		/// Number of slot-0 plantings today. It is compared with
		/// GameConfigDataManager.MingFruitCanPlantTime and reset by ClearFlagNeedNetTime.
		/// </summary>
		private ObscuredInt m_MingFruitPlantTime=0;
		private ObscuredBool m_HadGetSevenDayRewardToady=false;
		private ObscuredBool m_HadGetSpeLoginRewardToady=false;
		private ObscuredBool m_HadRandomCashStore=false;
		private List<ObscuredInt> m_RandomCashStoreItem=new List<ObscuredInt>();
		private ObscuredString m_DeviceStartTime=string.Empty;

		/// <summary>
		/// Per-level score and rank replies from the server. They are runtime-only caches;
		/// ClearAllFlag empties them so the next Get call fetches again.
		/// </summary>
		private Dictionary<int,List<FriendScore>> m_FriendsScore=new Dictionary<int,List<FriendScore>>();
		private Dictionary<int,List<UserScore>> m_Rank=new Dictionary<int, List<UserScore>>();

		private Dictionary<int,List<FriendScore>> m_FriendsWantedScore=new Dictionary<int,List<FriendScore>>();
		private Dictionary<int,List<UserScore>> m_WantedRank=new Dictionary<int, List<UserScore>>();

		private List<FriendInfo> m_Friends=new List<FriendInfo>();
		private List<FriendInfo> m_RecommendFriend=new List<FriendInfo>();
		private bool m_DivLotteryDrawNeedRefresh=true;

		/// <summary>
		/// Maps each wanted index to a beat index. GetWantedBeatIndex returns -1 for a missing key.
		/// </summary>
		private Dictionary<ObscuredInt,ObscuredInt> m_WantedBeatIndex=new Dictionary<ObscuredInt, ObscuredInt>();
		private ObscuredInt m_WantedStartTime=0;
		private ObscuredInt m_WantedBuyTime=0;
		/// <summary>
		/// Best score per wanted index. SetWantedScore keeps the maximum of the stored and new
		/// scores.
		/// </summary>
		private Dictionary<ObscuredInt,ObscuredInt> m_WantedScore=new Dictionary<ObscuredInt, ObscuredInt>();

		/// <summary>
		/// A null value means "not fetched yet". The Get methods send a fetch when they find null,
		/// and ClearAllFlag sets both lists back to null.
		/// </summary>
		private List<FriendScore> m_FriendsWeekBattleScore;
		private List<UserScore> m_WeekBattleRank;
		private ObscuredInt m_WeekBattleId=0;
		private ObscuredInt m_WeekBattleIndex=0;
		private ObscuredInt m_WeekBattleStartTime=0;
		/// <summary>
		/// Computed by RefreshWeekBattleDateTime from ActiveData and never saved. Until
		/// CheckWeekBattle runs they hold DateTime.MinValue after ClearData, or the default value
		/// before it.
		/// </summary>
		private DateTime m_WeekBattleStartDateTime;
		private DateTime m_WeekBattleEndDateTime;
		private ObscuredInt m_WeekBattleBuyTime=0;
		private ObscuredInt m_WeekBattleScore=0;
		private ObscuredInt m_WeekBattleWeekScore=0;
		/// <summary>
		/// One entry per reward tier, created as zeros by CheckWeekBattleReward. A value of 1 marks
		/// a claimed tier; any other value means unclaimed.
		/// </summary>
		private List<ObscuredInt> m_WeekBattleDailyReward=new List<ObscuredInt>();
		private List<ObscuredInt> m_WeekBattleWeeklyReward=new List<ObscuredInt>();

		private ObscuredInt m_SharedRewardGetCount=0;
		private ObscuredBool m_HadChangeSocialData=false;
		private ObscuredBool m_HadUseSocialHead=false;
		private ObscuredString m_WXRefreshToken=string.Empty;
		private ObscuredString m_WXRefreshTokenTime=string.Empty;
		private ObscuredString m_DataVersion=string.Empty;
		/// <summary>
		/// Running total that GetSlotReward adds to. It is zeroed by ClearFlagNeedNetTime and read
		/// back through GetSlotType.
		/// </summary>
		private ObscuredInt m_SlotHadGetType=0;
		/// <summary>
		/// NewMaskType values of panels already opened once. Absence means IsPanelFirstOpen reports
		/// true.
		/// </summary>
		private List<ObscuredInt> m_HadFirstOpenPanel=new List<ObscuredInt>();
		private ObscuredString m_DataCreatTime=string.Empty;
		private ObscuredBool m_HadFirCallOne=false;
		private ObscuredBool m_HadFirCallTen=false;
		private ObscuredString m_SocialHeadUrl=string.Empty;
		/// <summary>
		/// Portraits downloaded for social ids that matched no entry in m_Friends. SetFriends moves
		/// an entry onto a friend when that friend arrives.
		/// </summary>
		private Dictionary<string,Sprite> m_SocialFriendPortrait=new Dictionary<string, Sprite>();
		private Sprite m_SocialHead;
		/// <summary>
		/// Runtime-only guard for the Name setter. It is not saved, and ClearData resets it.
		/// </summary>
		private bool m_InChangeSocialName=false;
		//statistics
		private ObscuredInt m_AdHadPlayTime=0;//播放视屏
		private ObscuredInt m_AdAddMoveTime=0;//增加步数视频数量
		private ObscuredString m_LastAdPlayTime=string.Empty;//广告播放时间
		private ObscuredInt m_HadGetEnergyCount=0;//获得精力数量

		private ObscuredInt m_CallTenCount=0;
		private ObscuredInt m_CostEnergyCount=0;
		private ObscuredInt m_EliminateFiveCount=0;
		private ObscuredInt m_CostCoinCount=0;
		private ObscuredInt m_PlantTreeCount=0;//种植果实累加
		private ObscuredInt m_EliminateCombomMax=0;//最大连击数
		private ObscuredInt m_WantedBeatMax=0;
		private ObscuredInt m_WeekBattle1CollectMax=0;
		private ObscuredInt m_WeekBattle2CollectMax=0;
		private ObscuredInt m_CallTenGetEquipMax=0;
		private ObscuredInt m_LevelFailMax=0;
		#endregion

		#region play data
		#endregion


		/// <summary>
		/// Rebuilds the object from a save. ClearData runs first, the JsonUtility helpers fill the
		/// scalars and the obscured lists and dictionaries, and the remaining collections are
		/// parsed by hand below. The method returns true unconditionally. A value of an unexpected
		/// JSON type makes a cast throw, and a non-numeric key or value makes int.Parse throw; in
		/// both cases the object is left partly filled.
		/// </summary>
		public bool ReadFromFile(SimpleJson.JsonObject data)
		{
			// Clearing first matters because the hand-parsed collections below append with Add, so
			// without it entries from a previous load would stay and be duplicated.
			ClearData();
            JsonUtility.TryGetString(data, UDIDKEY, out m_UDID);
            JsonUtility.TryGetString(data, NAMEKEY, out m_Name);
            JsonUtility.TryGetInt(data, SOCIALTYPEKEY, out m_SocialType, 0);
            JsonUtility.TryGetString(data, SOCIALUDIDKEY, out m_SocialUDID);
            JsonUtility.TryGetInt(data, ICONKEY, out m_IconIndex, 0);
            JsonUtility.TryGetString(data, ACTIONKEY, out m_ActionTimeStamp);
            JsonUtility.TryGetString(data, SERVERTIMEACTIONKEY, out m_ActionTimeStampHadServerTime);
            JsonUtility.TryGetBool(data, MUSICOPENKEY, out m_IsMusicOpen);
            JsonUtility.TryGetBool(data, AUDIOOPENKEY, out m_IsAudiOpen);
            JsonUtility.TryGetBool(data, APPPUSHKEY, out m_IsAppPushOpen);
            JsonUtility.TryGetInt(data, DIVCARDTYPEKEY, out m_DivCardType, 0);
            JsonUtility.TryGetInt(data, DIVCARDFAMKEY, out m_DivCardFam, 0);
            JsonUtility.TryGetBool(data, CDKEYKEY, out m_IsGameHadCDKEY);
            JsonUtility.TryGetBool(data, PASSLEVEL1KEY, out m_HadGetPassLevel1Reward);
            JsonUtility.TryGetString(data, ENERGYREPLYTIMEKEY, out m_OnEnergyReplyTime);
            JsonUtility.TryGetInt(data, ENERGYREPLYLASTSECKEY, out m_OnEnergyLastReplySec, 0);
            JsonUtility.TryGetInt(data, MINGFRUITPLANTTIMEKEY, out m_MingFruitPlantTime, 0);
            JsonUtility.TryGetBool(data, GETSEVENDAYTODAYKEY, out m_HadGetSevenDayRewardToady);
            JsonUtility.TryGetBool(data, GETSPELOGINTODAYKEY, out m_HadGetSpeLoginRewardToady);
            JsonUtility.TryGetBool(data, HADRANDOMCASHSTOREKEY, out m_HadRandomCashStore);
            JsonUtility.AnalysisIntList(data, CASHSTOREITEMKEY, m_RandomCashStoreItem);
            JsonUtility.AnalysisIntDic(data, HIGHLEVELBUYTIMEKEY, m_HighLevelBuyTime);
            JsonUtility.AnalysisIntDic(data, DAYILYTASKKEY, m_DailyTaskDic);
            JsonUtility.AnalysisIntList(data, DAYILYTASKCOMPLETEKEY, m_HadCompleteDailyTask);
            JsonUtility.TryGetString(data, DEVICETIMEKEY, out m_DeviceStartTime);

            JsonUtility.AnalysisIntDic(data, WANTEDBEATINDEXDICKEY, m_WantedBeatIndex);
            JsonUtility.TryGetInt(data, WANTEDSTARTTIMEKEY, out m_WantedStartTime, 0);
            JsonUtility.TryGetInt(data, WANTEDBUYTIMEKEY, out m_WantedBuyTime, 0);
            JsonUtility.AnalysisIntDic(data, WANTEDSCOREKEY, m_WantedScore);

            JsonUtility.TryGetInt(data, WEEKBATTLEMAXOFFSETKEY, out m_WeekBattleId, 0);
            JsonUtility.TryGetInt(data, WEEKBATTLEINDEXKEY, out m_WeekBattleIndex, 0);
            JsonUtility.TryGetInt(data, WEEKBATTLESTARTTIMEKEY, out m_WeekBattleStartTime, 0);
            JsonUtility.TryGetInt(data, WEEKBATTLEBUYTIMEKEY, out m_WeekBattleBuyTime, 0);
            JsonUtility.TryGetInt(data, WEEKBATTLESCOREKEY, out m_WeekBattleScore, 0);
            JsonUtility.TryGetInt(data, WEEKBATTLEWEEKSCOREKEY, out m_WeekBattleWeekScore, 0);
            JsonUtility.AnalysisIntList(data, WEEKBATTLEDAILYREWARDKEY, m_WeekBattleDailyReward);
            JsonUtility.AnalysisIntList(data, WEEKBATTLEWEEKLYREWARDKEY, m_WeekBattleWeeklyReward);

            JsonUtility.TryGetInt(data, SHAREDREWARDGETKEY, out m_SharedRewardGetCount, 0);
            JsonUtility.TryGetInt(data, LANGUAGEKEY, out m_Language, 0);
            JsonUtility.TryGetBool(data, HADCHANGESOCIALDATAKEY, out m_HadChangeSocialData);
            JsonUtility.TryGetBool(data, HADUSESOCIALHEADKEY, out m_HadUseSocialHead);
            JsonUtility.TryGetString(data, WXREFRESHTOKENKEY, out m_WXRefreshToken);
            JsonUtility.TryGetString(data, WXREFRESHTOKENTIMEKEY, out m_WXRefreshTokenTime);
            JsonUtility.TryGetString(data, VERSIONKEY, out m_DataVersion);
            JsonUtility.TryGetInt(data, SLOTKEY, out m_SlotHadGetType, 0);
            JsonUtility.AnalysisIntList(data, HADFIRSTOPENPANEL, m_HadFirstOpenPanel);
            JsonUtility.TryGetString(data, DATACREATETIMEKEY, out m_DataCreatTime);
            JsonUtility.TryGetBool(data, HADFIRCALLONEKEY, out m_HadFirCallOne);
            JsonUtility.TryGetBool(data, HADFIRCALLTENKEY, out m_HadFirCallTen);

            JsonUtility.TryGetInt(data, ADHADPLAYTIMEKEY, out m_AdHadPlayTime, 0);
            JsonUtility.TryGetInt(data, ADADDMOVETIMEKEY, out m_AdAddMoveTime, 0);
            JsonUtility.TryGetString(data, LASTPLAYADTIMEKEY, out m_LastAdPlayTime);
            JsonUtility.TryGetInt(data, HADGETENERGYCOUNTKEY, out m_HadGetEnergyCount, 0);
            JsonUtility.TryGetInt(data, CALLTENCOUNTKEY, out m_CallTenCount, 0);
            JsonUtility.TryGetInt(data, COSTENERGYCOUNTKEY, out m_CostEnergyCount, 0);
            JsonUtility.TryGetInt(data, ELIMINATEFIVECOUNTKEY, out m_EliminateFiveCount, 0);
            JsonUtility.TryGetInt(data, COSTCOINCOUNTKEY, out m_CostCoinCount, 0);
            JsonUtility.TryGetInt(data, PLANTTREECOUNTKEY, out m_PlantTreeCount, 0);
            JsonUtility.TryGetInt(data, ELIMINATECOMBOMKEY, out m_EliminateCombomMax, 0);
            JsonUtility.TryGetInt(data, WANTEDBEATMAXKEY, out m_WantedBeatMax, 0);
            JsonUtility.TryGetInt(data, WEEKBATTLE1COLLECTKEY, out m_WeekBattle1CollectMax, 0);
            JsonUtility.TryGetInt(data, WEEKBATTLE2COLLECTKEY, out m_WeekBattle2CollectMax, 0);
            JsonUtility.TryGetInt(data, CALLTENGETEQUIPKEY, out m_CallTenGetEquipMax, 0);
            JsonUtility.TryGetInt(data, LEVELFAILCOUNTKEY, out m_LevelFailMax, 0);

            // Absent keys leave these null. The casts below pass null through unchanged, so each
            // block is simply skipped for a missing key.
            object oen;
            object oadd;
            object orasken;
            object oulfriends;
            object ocompelete;
            object ohilevel;
            object ocashitembuy;
            object ocashitemuse;

            data.TryGetValue(REQUESTENERGYKEY, out oen);
            data.TryGetValue(REQUESTADDKEY, out oadd);
            data.TryGetValue(ASKENERGYKEY, out orasken);
            data.TryGetValue(REQUESTUNLOCKKEY, out oulfriends);
            data.TryGetValue(COMPLETETUTORIALKEY, out ocompelete);
            data.TryGetValue(HIGHLEVELTIMEKEY, out ohilevel);
            data.TryGetValue(CASHITEMBUYKEY, out ocashitembuy);
            data.TryGetValue(CASHITEMUSEKEY, out ocashitemuse);

            // Array elements are converted with ToString, so numeric UDIDs in the save become
            // their text form.
            List<object> energyfs = (List<object>)oen;
            if (energyfs != null)
            {
                for (int i = 0; i < energyfs.Count; i++)
                {
                    m_RequestEnergyFriends.Add(energyfs[i].ToString());
                }
            }
            List<object> addfs = (List<object>)oadd;
            if (addfs != null)
            {
                for (int i = 0; i < addfs.Count; i++)
                {
                    m_RequestAddFriend.Add(addfs[i].ToString());
                }
            }
            List<object> raskenergyfs = (List<object>)orasken;
            if (raskenergyfs != null)
            {
                for (int i = 0; i < raskenergyfs.Count; i++)
                {
                    m_RequestAskEnergyFriends.Add(raskenergyfs[i].ToString());
                }
            }

            // Each key is an unlock level as text and each value is an array of UDIDs. For
            // example, {"3":["a","b"]} becomes m_RequestUnLockFriends[3] = ["a","b"]. A null array
            // still stores an empty list for that level.
            JsonObject ulfsdata = (JsonObject)oulfriends;
            if (ulfsdata != null)
            {
                List<string> keys = new List<string>(ulfsdata.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    object tempsdata = ulfsdata[keys[i]];
                    List<object> tempfriends = (List<object>)tempsdata;
                    List<string> totempfriends = new List<string>();
                    if (tempfriends != null)
                    {
                        for (int j = 0; j < tempfriends.Count; j++)
                        {
                            totempfriends.Add(tempfriends[j].ToString());
                        }
                    }
                    // int.Parse throws on a key that is not an integer, which aborts the rest of
                    // the load.
                    m_RequestUnLockFriends[int.Parse(keys[i])] = totempfriends;
                }
            }

            // Tutorial ids go through ToString and int.Parse, so both numeric and string elements
            // are accepted.
            List<object> completedatas = (List<object>)ocompelete;
            if (completedatas != null)
            {
                for (int i = 0; i < completedatas.Count; i++)
                {
                    m_CompleteTutorial.Add(int.Parse(completedatas[i].ToString()));
                }
            }
            // Values may be stored as numbers or as strings; WriteToFile writes them as strings,
            // and ToString followed by int.Parse reads either form.
            JsonObject hitime = (JsonObject)ohilevel;
            if (hitime != null)
            {
                List<string> keys = new List<string>(hitime.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    // Example: an entry "2":"4" restores four plays started in pool 2.
                    int time = int.Parse(hitime[keys[i]].ToString());
                    m_HighLevelTime[int.Parse(keys[i])] = time;
                }
            }
            JsonObject caitembuy = (JsonObject)ocashitembuy;
            if (caitembuy != null)
            {
                List<string> keys = new List<string>(caitembuy.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    int count = int.Parse(caitembuy[keys[i]].ToString());
                    m_CashItemBuyCount[int.Parse(keys[i])] = count;
                }
            }
            JsonObject caitemuse = (JsonObject)ocashitemuse;
            if (caitemuse != null)
            {
                List<string> keys = new List<string>(caitemuse.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    int count = int.Parse(caitemuse[keys[i]].ToString());
                    m_CashItemUseCount[int.Parse(keys[i])] = count;
                }
            }

            object data_WorldTreePlant;
            // World tree entries are an array of objects, each handed to
            // WorldTreePlantData.ReadFromFile for its own fields.
            if (data.TryGetValue(WORLDTREEPLANTKEY, out data_WorldTreePlant))
            {
                List<object> tempWorldTreePlant = (List<object>)data_WorldTreePlant;
                if (tempWorldTreePlant != null)
                {
                    for (int i = 0; i < tempWorldTreePlant.Count; i++)
                    {
                        // Each element must be a JSON object; any other element type makes this
                        // cast throw.
                        JsonObject tempdata = (JsonObject)tempWorldTreePlant[i];
                        WorldTreePlantData data1 = new WorldTreePlantData();
                        data1.ReadFromFile(tempdata);
                        // Entries are keyed by their own Index, so when two saved entries share an
                        // index only the later one remains.
                        m_WorldTreePlantData[data1.Index] = data1;
                    }
                }
            } 
			return true;
		}
		/// <summary>
		/// Appends every persisted field to data with the mirror of the keys ReadFromFile reads. It
		/// uses Add rather than the indexer, so data is expected to start without these keys.
		/// Friends, score and rank caches, portraits and the week battle dates are runtime-only and
		/// are not written.
		/// </summary>
		public void WriteToFile(SimpleJson.JsonObject data)
		{
			data.Add(UDIDKEY.ToString(), m_UDID.ToString());
			data.Add(NAMEKEY.ToString(), m_Name.ToString());
			data.Add(SOCIALTYPEKEY.ToString(), (int)m_SocialType);
			data.Add(SOCIALUDIDKEY.ToString(), (string)m_SocialUDID);
			data.Add(ICONKEY.ToString(), (int)m_IconIndex);
			data.Add(ACTIONKEY.ToString(), (string)m_ActionTimeStamp);
			data.Add(SERVERTIMEACTIONKEY.ToString(), (string)m_ActionTimeStampHadServerTime);
			data.Add(MUSICOPENKEY.ToString(), (bool)m_IsMusicOpen);
			data.Add(AUDIOOPENKEY.ToString(), (bool)m_IsAudiOpen);
			data.Add(APPPUSHKEY.ToString(), (bool)m_IsAppPushOpen);
			data.Add(DIVCARDTYPEKEY.ToString(),(int)m_DivCardType);
			data.Add(DIVCARDFAMKEY.ToString(),(int)m_DivCardFam);
			data.Add(CDKEYKEY.ToString(),(bool)m_IsGameHadCDKEY);
			data.Add (PASSLEVEL1KEY.ToString (), (bool)m_HadGetPassLevel1Reward);
			data.Add(ENERGYREPLYTIMEKEY.ToString(),(string)m_OnEnergyReplyTime);
			data.Add(ENERGYREPLYLASTSECKEY.ToString(),(int)m_OnEnergyLastReplySec);

			data.Add(MINGFRUITPLANTTIMEKEY.ToString(),(int)m_MingFruitPlantTime);	
			data.Add(GETSEVENDAYTODAYKEY.ToString(), (bool)m_HadGetSevenDayRewardToady);
			data.Add(GETSPELOGINTODAYKEY.ToString(), (bool)m_HadGetSpeLoginRewardToady);
			data.Add(HADRANDOMCASHSTOREKEY.ToString(),(bool)m_HadRandomCashStore);
			data.Add(CASHSTOREITEMKEY.ToString(),JsonUtility.AddListToJsonArray(m_RandomCashStoreItem));

			data.Add (HIGHLEVELBUYTIMEKEY.ToString (),JsonUtility.AddDicToJsonObject(m_HighLevelBuyTime));	
			data.Add(DAYILYTASKKEY.ToString(),JsonUtility.AddDicToJsonObject(m_DailyTaskDic));	
			data.Add(DEVICETIMEKEY.ToString (), (string)m_DeviceStartTime);
			data.Add(DAYILYTASKCOMPLETEKEY.ToString(),JsonUtility.AddListToJsonArray(m_HadCompleteDailyTask));

			data.Add(WANTEDBEATINDEXDICKEY.ToString(),JsonUtility.AddDicToJsonObject(m_WantedBeatIndex));
			data.Add(WANTEDSTARTTIMEKEY.ToString (), (int)m_WantedStartTime);
			data.Add(WANTEDBUYTIMEKEY.ToString (), (int)m_WantedBuyTime);
			data.Add(WANTEDSCOREKEY.ToString(),JsonUtility.AddDicToJsonObject(m_WantedScore));

			data.Add(WEEKBATTLEMAXOFFSETKEY.ToString (), (int)m_WeekBattleId);
			data.Add(WEEKBATTLEINDEXKEY.ToString (), (int)m_WeekBattleIndex);
			data.Add(WEEKBATTLESTARTTIMEKEY.ToString (), (int)m_WeekBattleStartTime);
			data.Add(WEEKBATTLEBUYTIMEKEY.ToString (), (int)m_WeekBattleBuyTime);
			data.Add(WEEKBATTLESCOREKEY.ToString (), (int)m_WeekBattleScore);
			data.Add(WEEKBATTLEWEEKSCOREKEY.ToString (), (int)m_WeekBattleWeekScore);
			data.Add(WEEKBATTLEDAILYREWARDKEY.ToString(),JsonUtility.AddListToJsonArray(m_WeekBattleDailyReward));
			data.Add(WEEKBATTLEWEEKLYREWARDKEY.ToString(),JsonUtility.AddListToJsonArray(m_WeekBattleWeeklyReward));

			data.Add(SHAREDREWARDGETKEY.ToString(),(int)m_SharedRewardGetCount);
			data.Add(LANGUAGEKEY.ToString (), (int)m_Language);
			data.Add(HADCHANGESOCIALDATAKEY.ToString(), (bool)m_HadChangeSocialData);
			data.Add(HADUSESOCIALHEADKEY.ToString(), (bool)m_HadUseSocialHead);
			data.Add(WXREFRESHTOKENKEY.ToString (), (string)m_WXRefreshToken);
			data.Add(WXREFRESHTOKENTIMEKEY.ToString (), (string)m_WXRefreshTokenTime);
			// The version written is the running build's major version from BuildUtility, not the
			// m_DataVersion read from the save.
			data.Add(VERSIONKEY.ToString (), BuildUtility.GetMajorVersion());
			data.Add(SLOTKEY.ToString (), (int)m_SlotHadGetType);
			data.Add(HADFIRSTOPENPANEL.ToString (),JsonUtility.AddListToJsonArray(m_HadFirstOpenPanel));

			// The creation stamp is filled once, lazily: on the first save after GameManager
			// reports InitOk while server time is known. Until then an empty string is written,
			// and afterwards the stored value is reused.
			if(Singleton<GameManager>.Instance.InitOk&&String.IsNullOrEmpty(m_DataCreatTime)&&Singleton<TimeManager>.Instance.HadServerTime())
			{
				m_DataCreatTime = Singleton<TimeManager>.Instance.GetTimeNowStamp();
			}
			data.Add(DATACREATETIMEKEY.ToString (), (string)m_DataCreatTime);
			data.Add(HADFIRCALLONEKEY.ToString (), (bool)m_HadFirCallOne);
			data.Add(HADFIRCALLTENKEY.ToString (), (bool)m_HadFirCallTen);
			data.Add(ADHADPLAYTIMEKEY.ToString (), (int)m_AdHadPlayTime);
			data.Add(ADADDMOVETIMEKEY.ToString (), (int)m_AdAddMoveTime);
			data.Add(LASTPLAYADTIMEKEY.ToString (), (string)m_LastAdPlayTime);
			data.Add(HADGETENERGYCOUNTKEY.ToString (), (int)m_HadGetEnergyCount);
			data.Add(CALLTENCOUNTKEY.ToString (), (int)m_CallTenCount);
			data.Add(COSTENERGYCOUNTKEY.ToString (), (int)m_CostEnergyCount);
			data.Add(ELIMINATEFIVECOUNTKEY.ToString (), (int)m_EliminateFiveCount);
			data.Add(COSTCOINCOUNTKEY.ToString (), (int)m_CostCoinCount);
			data.Add(PLANTTREECOUNTKEY.ToString (), (int)m_PlantTreeCount);
			data.Add(ELIMINATECOMBOMKEY.ToString (), (int)m_EliminateCombomMax);
			data.Add(WANTEDBEATMAXKEY.ToString (), (int)m_WantedBeatMax);
			data.Add(WEEKBATTLE1COLLECTKEY.ToString (), (int)m_WeekBattle1CollectMax);
			data.Add(WEEKBATTLE2COLLECTKEY.ToString (), (int)m_WeekBattle2CollectMax);
			data.Add(CALLTENGETEQUIPKEY.ToString (), (int)m_CallTenGetEquipMax);
			data.Add(LEVELFAILCOUNTKEY.ToString (), (int)m_LevelFailMax);
			// String lists are copied element by element into JsonArray instances, matching the
			// List<object> shape that ReadFromFile casts back.
			JsonArray jsonenergyf=new JsonArray();
			for(int i=0;i<m_RequestEnergyFriends.Count;i++)
			{
				jsonenergyf.Add(m_RequestEnergyFriends[i]);
			}
			data.Add(REQUESTENERGYKEY.ToString(),jsonenergyf);

			JsonArray jsonaddf=new JsonArray();
			for(int i=0;i<m_RequestAddFriend.Count;i++)
			{
				jsonaddf.Add(m_RequestAddFriend[i]);
			}
			data.Add(REQUESTADDKEY.ToString(),jsonaddf);

			JsonArray jsonaskenergyf=new JsonArray();
			for(int i=0;i<m_RequestAskEnergyFriends.Count;i++)
			{
				jsonaskenergyf.Add(m_RequestAskEnergyFriends[i]);
			}
			data.Add(ASKENERGYKEY.ToString(),jsonaskenergyf);

			// Unlock requests become an object keyed by level as text, with each value an array of
			// UDIDs, which is the layout ReadFromFile expects.
			JsonObject jsonunlockf=new JsonObject();
			foreach(KeyValuePair<int,List<string>> tempdic in m_RequestUnLockFriends)
			{
				JsonArray tempunlockfs = new JsonArray();
				for(int i=0;i<tempdic.Value.Count;i++)
				{
					tempunlockfs.Add(tempdic.Value[i]);
				}
				jsonunlockf.Add(tempdic.Key.ToString(),tempunlockfs);
			}
			data.Add(REQUESTUNLOCKKEY.ToString(),jsonunlockf);

			JsonArray jsoncompletedatas=new JsonArray();
			for(int i=0;i<m_CompleteTutorial.Count;i++)
			{
				jsoncompletedatas.Add(m_CompleteTutorial[i]);
			}
			data.Add(COMPLETETUTORIALKEY.ToString(),jsoncompletedatas);

			JsonObject jsonhilevel=new JsonObject();
			foreach(KeyValuePair<int,int> tempdic in m_HighLevelTime)
			{
				// Counts are written as strings; ReadFromFile parses them back with int.Parse.
				jsonhilevel.Add(tempdic.Key.ToString(),tempdic.Value.ToString());
			}
			data.Add(HIGHLEVELTIMEKEY.ToString(),jsonhilevel);

			JsonObject jsoncaitembuy=new JsonObject();
			foreach(KeyValuePair<int,int> tempdic in m_CashItemBuyCount)
			{
				jsoncaitembuy.Add(tempdic.Key.ToString(),tempdic.Value.ToString());
			}
			data.Add(CASHITEMBUYKEY.ToString(),jsoncaitembuy);

			JsonObject jsoncaitemguse=new JsonObject();
			foreach(KeyValuePair<int,int> tempdic in m_CashItemUseCount)
			{
				jsoncaitemguse.Add(tempdic.Key.ToString(),tempdic.Value.ToString());
			}
			data.Add(CASHITEMUSEKEY.ToString(),jsoncaitemguse);

			// Each plant serializes itself into its own object, and the array order follows
			// dictionary enumeration rather than slot order.
			JsonArray jsontreePlant = new JsonArray ();
			foreach (KeyValuePair<int,WorldTreePlantData> pair in m_WorldTreePlantData)
			{
				JsonObject item = new JsonObject ();
				pair.Value.WriteToFile (item);
				jsontreePlant.Add (item);
			}
			data.Add (WORLDTREEPLANTKEY, jsontreePlant);
		}
		/// <summary>
		/// Resets the persisted fields and the friend, score and rank caches to their initial
		/// values, and also drops the social head sprite and the name-change guard. ReadFromFile
		/// relies on it before loading.
		/// </summary>
		public void ClearData()
		{
			//*****net data******//
			m_UDID=string.Empty;
			m_Name=string.Empty;
			m_SocialType=0;
			m_SocialUDID=string.Empty;
			m_IconIndex=0;
			m_ActionTimeStamp="0";
			m_ActionTimeStampHadServerTime="0";
			m_RequestEnergyFriends.Clear();
			m_RequestAddFriend.Clear();
			m_RequestAskEnergyFriends.Clear();
			m_CompleteTutorial.Clear();
			m_IsMusicOpen=true;
			m_IsAudiOpen=true;
			m_IsAppPushOpen=true;
			m_DivCardType=0;
			m_DivCardFam=0;
			m_OnEnergyReplyTime=string.Empty;
			m_OnEnergyLastReplySec=0;
			m_RequestUnLockFriends.Clear();
			m_HighLevelTime.Clear();
			m_HighLevelBuyTime.Clear();
			m_CashItemBuyCount.Clear();
			m_CashItemUseCount.Clear();
			m_DailyTaskDic.Clear();
			m_HadCompleteDailyTask.Clear();
			m_IsGameHadCDKEY=false;

			m_HadGetPassLevel1Reward = false;
			m_WorldTreePlantData.Clear ();
			m_MingFruitPlantTime=0;
			m_HadGetSevenDayRewardToady=false;
			m_HadGetSpeLoginRewardToady=false;
			m_HadRandomCashStore=false;
			m_RandomCashStoreItem.Clear();
			m_DeviceStartTime=string.Empty;
			m_FriendsScore.Clear();
			m_Rank.Clear();
			m_Friends.Clear();
			m_FriendsWantedScore.Clear();
			m_WantedRank.Clear();
			m_RecommendFriend.Clear();
			m_DivLotteryDrawNeedRefresh=false;
			m_WantedBeatIndex.Clear();
			m_WantedStartTime=0;
			m_WantedBuyTime=0;
			m_WantedScore.Clear();
			m_FriendsWeekBattleScore=null;
			m_WeekBattleId=0;
			m_WeekBattleIndex=0;
			m_WeekBattleStartTime=0;
			m_WeekBattleStartDateTime=DateTime.MinValue;
			m_WeekBattleEndDateTime=DateTime.MinValue;
			m_WeekBattleBuyTime=0;
			m_WeekBattleScore=0;
			m_WeekBattleWeekScore=0;
			m_WeekBattleDailyReward.Clear();
			m_WeekBattleWeeklyReward.Clear();
			m_SharedRewardGetCount=0;
			m_HadChangeSocialData=false;
			m_HadUseSocialHead=false;
			m_WXRefreshToken=string.Empty;
			m_WXRefreshTokenTime=string.Empty;
			m_DataVersion=string.Empty;
			// Language does not fall back to zero here; it takes the device language, so a fresh
			// profile starts in the system language.
			m_Language=(int)GameUtility.GetSystemLanguage();
			m_SlotHadGetType=0;
			m_HadFirstOpenPanel.Clear();
			m_DataCreatTime=string.Empty;
			m_HadFirCallOne=false;
			m_HadFirCallTen=false;
			m_SocialHeadUrl=string.Empty;
			m_SocialHead=null;
			m_InChangeSocialName=false;
			//statistics

			m_AdHadPlayTime=0;
			m_AdAddMoveTime=0;
			m_LastAdPlayTime=string.Empty;
			m_HadGetEnergyCount=0;

			m_CallTenCount=0;
			m_CostEnergyCount=0;
			m_EliminateFiveCount=0;
			m_CostCoinCount=0;
			m_PlantTreeCount=0;
			m_EliminateCombomMax=0;
			m_WantedBeatMax=0;
			m_WeekBattle1CollectMax=0;
			m_WeekBattle2CollectMax=0;
			m_CallTenGetEquipMax=0;
			m_LevelFailMax=0;
		}
		
		public void SetDefaultValue()
		{
		}

		/// <summary>
		/// True until the first CompleteTutorial call stores an id.
		/// </summary>
		public bool IsFirstInGame()
		{
			return m_CompleteTutorial.Count==0;
		}
		public string GetDeviceStartTime()
		{
			return m_DeviceStartTime;
		}
		/// <summary>
		/// Stores the value in text form and saves the InfoData at once.
		/// </summary>
		public void SetDeviceStartTime(double time)
		{
			m_DeviceStartTime = time.ToString ();
			Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
		}
		/// <summary>
		/// Routes a downloaded portrait by social id. The player's own image becomes m_SocialHead
		/// and fires the refresh-portrait event; a known friend gets it on its FriendInfo; any
		/// other id is parked in m_SocialFriendPortrait until SetFriends can attach it.
		/// </summary>
		public void SetFriendSocialPortrait(string SocialId,byte[] img)
		{
			// The comparison uses the composite id from GetSocialUserID, which combines the social
			// type and the social UDID.
			if(SocialId==GetSocialUserID())
			{
				m_SocialHead = GameUtility.GetSpriteFromBytes(img);
				Singleton<EventSystem>.Instance.FireRefreshPortraitEvent(this,null);
				//send back
				if(m_HadUseSocialHead)
				{
					// The server is told about the portrait only when the player has chosen the
					// social head, with IsUseSocialHead = 1 and the stored head URL.
					ChangePortraitCmd cmd= new ChangePortraitCmd();
					cmd.UDID=UDID;
					cmd.IconIndex=IconIndex;
					cmd.IsUseSocialHead=1;
					cmd.SocialHeadUrl=m_SocialHeadUrl;
					NetworkManager.Instance.Send(cmd);
				}
			}
			else
			{
				// Only the first friend whose CurrentSocialID matches receives the sprite.
				bool hadset = false;
				for(int i=0;i<m_Friends.Count;i++)
				{
					if(m_Friends[i].CurrentSocialID==SocialId)
					{
						m_Friends[i].SocialPortrait = GameUtility.GetSpriteFromBytes(img);
						hadset=true;
						break;
					}
				}
				// With no matching friend, the sprite is cached. A later call for the same id
				// overwrites the cached entry.
				if(!hadset)
				{
					m_SocialFriendPortrait[SocialId] = GameUtility.GetSpriteFromBytes(img);
				}
			}
		}

		/// <summary>
		/// Looks a portrait up in this order. The player's own UDID goes to GetMyPortrait. A
		/// matching friend's social portrait is used next, or that friend's icon sprite. Without a
		/// friend match, the cached portrait stored under the given udid is used, and finally the
		/// sprite for the iconindex argument.
		/// </summary>
		public Sprite GetUserPortrait(string udid,int iconindex)
		{
			Sprite sp=null;
			if(udid==(string)m_UDID)
			{
				sp=GetMyPortrait();
			}
			else
			{
				//find from friend
				for(int i=0;i<m_Friends.Count;i++)
				{
					if(m_Friends[i].UDID==udid)
					{
						if(m_Friends[i].SocialPortrait!=null)
						{
							sp=m_Friends[i].SocialPortrait;
						}
						else
						{
							//icon
							sp=SpriteUtility.GetPortrait(m_Friends[i].IconIndex);
						}
						break;
					}
				}
				// The fallback is reached only when no friend matched, because a matched friend
				// always yields an icon sprite unless SpriteUtility returns null.
				if(sp==null)
				{
					if(m_SocialFriendPortrait.ContainsKey(udid))
					{
						sp=m_SocialFriendPortrait[udid];					
					}
					else
					{
						sp=SpriteUtility.GetPortrait(iconindex);
					}
				}
			}
			return sp;
		}
		/// <summary>
		/// The social head is used only when the sprite is loaded and the player opted in.
		/// Otherwise the built-in portrait for m_IconIndex is used.
		/// </summary>
		public Sprite GetMyPortrait()
		{
			Sprite sp=null;
			if(m_SocialHead!=null&&m_HadUseSocialHead)
			{
				sp=m_SocialHead;
			}
			else
			{
				sp=SpriteUtility.GetPortrait(m_IconIndex);
			}
			return sp;
		}

		/// <summary>
		/// Not a pure query. When no UDID is stored it sends a FetchUDIDCmd to register the player
		/// and returns false, so every call before the reply arrives sends another request.
		/// </summary>
		public bool HadUDID()
		{
			bool hasUDID = true;
			if(string.IsNullOrEmpty(m_UDID))
			{
				hasUDID = false;
				//login
				
				FetchUDIDCmd cmd=new FetchUDIDCmd();
				// Without a stored name, one is generated from a language-specific prefix and a
				// number from MathUtility.GetIntRandom(1000000). Languages other than CN, TC and
				// EN leave cmd.Name at whatever FetchUDIDCmd initialises it to.
				if(string.IsNullOrEmpty(m_Name))
				{
					if (Language == LanguageType.CN)
					{
						cmd.Name = "猫之茗" + MathUtility.GetIntRandom (1000000).ToString ();
					}
					else if (Language == LanguageType.TC)
					{
						cmd.Name = "貓之茗" + MathUtility.GetIntRandom (1000000).ToString ();
					}
					else if (Language == LanguageType.EN)
					{
						cmd.Name = "magicboom" + MathUtility.GetIntRandom (1000000).ToString ();
					}
				}
				else
				{
					cmd.Name=m_Name;
				}
				// Registration also reports the current level index and total stars from the level
				// data, plus the channel details from PlatFormManager.
				cmd.IconIndex=IconIndex;
				cmd.Progress= Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex; 
				cmd.TotalStar = Singleton<UserDataManager>.Instance.UserLevelData.GetALLStarCount ();
				cmd.ChannelId=string.Empty;
				cmd.ExtraStr=Singleton<PlatFormManager>.Instance.GetSDKExtra ();
				cmd.ChannelInt= Singleton<PlatFormManager>.Instance.GetChannelType();
				NetworkManager.Instance.Send(cmd);
			}
			return hasUDID;
		}

		/// <summary>
		/// Both parts must be set: a non-None social type and a non-empty social UDID.
		/// </summary>
		public bool HadSocialUDID()
		{
			bool hadSocialUDID = false;
			if(Socialtype!=SocialType.None&&!string.IsNullOrEmpty(m_SocialUDID))
			{
				hadSocialUDID = true;
			}
			return hadSocialUDID;
		}

		/// <summary>
		/// Built from the current social type and UDID. SetFriendSocialPortrait compares downloaded
		/// ids against this value.
		/// </summary>
		public string GetSocialUserID()
		{
			return GameUtility.GetSocialUserId(Socialtype, SocialUDID);
		}
		/// <summary>
		/// Guest id built from the device's unique identifier with SocialType.None, independent of
		/// the stored social fields.
		/// </summary>
		public string GetGuestSocialUserID()
		{
			return GameUtility.GetSocialUserId(SocialType.None, SystemInfo.deviceUniqueIdentifier);
		}
		/// <summary>
		/// True only for a guest (social type None) whom UserDataManager reports as first in game.
		/// IsNeedSyncDataToSocialUDID covers the other guest case.
		/// </summary>
		public bool IsNewAccountToSocialUDID()
		{
			bool isnew=false;
			if(Socialtype==SocialType.None)
			{
				if(Singleton<UserDataManager>.Instance.IsPlayerFirstInGame)
				{
					isnew=true;
				}
			}
			return isnew;
		}
		/// <summary>
		/// True for a guest who has already played, as reported by UserDataManager. For a guest,
		/// exactly one of this method and IsNewAccountToSocialUDID is true.
		/// </summary>
		public bool IsNeedSyncDataToSocialUDID()
		{
			bool issync=false;
			if(Socialtype==SocialType.None)
			{
				if(!Singleton<UserDataManager>.Instance.IsPlayerFirstInGame)
				{
					issync=true;
				}
			}
			return issync;
		}
		/// <summary>
		/// Reports a change when either the social type or the social UDID differs from the stored
		/// values.
		/// </summary>
		public bool IsChangeSocialUDID(SocialType type,string socialudid)
		{
			bool ischange=false;
			if(type!=Socialtype||socialudid!=SocialUDID)
			{
				ischange=true;
			}
			return ischange;
		}
		/// <summary>
		/// Both parameters are ignored here; the result is always false.
		/// </summary>
		public bool CanForceSyncData (SocialType type, string socialudid)
		{
			bool isneed = false;

			return isneed;
		}
		/// <summary>
		/// Goes through the properties, so both fields are reset without a save.
		/// </summary>
		public void ClearSocialUDID()
		{
			SocialUDID = string.Empty;
			Socialtype = SocialType.None;
		}

		/// <summary>
		/// Runs its body only once per profile, guarded by m_HadChangeSocialData. It switches the
		/// player to the social head and saves the InfoData.
		/// </summary>
		public void ChangeSocialData(string name)
		{
			GameDebug.Log("socialname:"+name);
			// The guard is raised before anything else, so a second call with a different name
			// changes nothing.
			if(!m_HadChangeSocialData)
			{
				GameDebug.Log("!hadchange socialdata");
				m_HadChangeSocialData=true;
				// When the social name differs from the current one, the name is written directly
				// to the field, bypassing the Name setter guard. A ChangeNameCmd is sent, and the
				// guard is then raised so that later Name assignments are ignored.
				if(!((string)m_Name).Equals(name))
				{
					m_Name = name;
					ChangeNameCmd cmd = new ChangeNameCmd();
					cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
					cmd.NewName = Singleton<UserDataManager>.Instance.UserInfoData.Name;
					NetworkManager.Instance.Send(cmd);
					m_InChangeSocialName = true;
				}
				// The social head is enabled whether or not the name changed.
				m_HadUseSocialHead=true;
				Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
			}
		}
		/// <summary>
		/// Stores the token with the current time stamp and saves at once. GetWXRefreshToken uses
		/// that stamp to age the token.
		/// </summary>
		public void SaveWXRefreshToken(string token)
		{
			m_WXRefreshToken=token;
			m_WXRefreshTokenTime=Singleton<TimeManager>.Instance.GetTimeNowStamp ();
			GameDebug.Log("save refreshToken");
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
		}
		/// <summary>
		/// Returns the stored token only while the time reported by GetLeftTime for its stamp is
		/// under 25 days in either direction. A token saved 30 days ago therefore gives an empty
		/// string, just like a missing token.
		/// </summary>
		public string GetWXRefreshToken()
		{
			string token = string.Empty;
			if(!string.IsNullOrEmpty(m_WXRefreshToken))
			{
				TimeSpan gaptime = Singleton<TimeManager>.Instance.GetLeftTime (m_WXRefreshTokenTime);
				// Both bounds are checked because the sign of the GetLeftTime span depends on
				// which side of now the stamp lies.
				if(gaptime.TotalDays<25&&gaptime.TotalDays>-25)
				{
					token = m_WXRefreshToken;
				}
				else
				{
					GameDebug.Log("the wxrefreshToken is invalid");
				}
			}
			else
			{
				GameDebug.Log("the wxrefreshToken is NULL,Try Login");
			}
			return token;
		}
		/// <summary>
		/// Only the token is cleared. Its stamp is kept, and nothing is saved here.
		/// </summary>
		public void ClearRefreshToken()
		{
			m_WXRefreshToken=string.Empty;
		}
		/// <summary>
		/// Indexes the configured SharedReward list by the number of shares already rewarded today.
		/// For example, with the list [10, 20, 30], a count of 1 returns 20 and a count of 3
		/// returns 0, meaning nothing is left.
		/// </summary>
		public int CanGetSharedReward()
		{
			int canGetReward = 0; 
			CheckTime ();
			List<int> rewardarr = GameConfigDataManager.Instance.SharedReward;
			if(m_SharedRewardGetCount<rewardarr.Count)
			{
				canGetReward=rewardarr[m_SharedRewardGetCount];
			}
			return canGetReward;
		}
		/// <summary>
		/// Merges server friends into m_Friends by UDID, skipping any already present. Each new
		/// friend takes a parked portrait from m_SocialFriendPortrait when one exists, or otherwise
		/// starts a download if it uses a social head. The merged list is then sorted and the
		/// refresh-friends event fires.
		/// </summary>
		public void SetFriends(List<FriendInfo> friends)
		{
			for(int i=0;i<friends.Count;i++)
			{
				// Duplicates are detected by UDID only, so a friend already listed keeps its old
				// data. RefreshFriendInfo is the method that updates existing entries.
				if(!m_Friends.Exists(s => s.UDID == friends[i].UDID))
				{
					m_Friends.Add (friends [i]);
					//get new friend portrait
					if(m_SocialFriendPortrait.ContainsKey(friends[i].CurrentSocialID))
					{
						friends[i].SocialPortrait = m_SocialFriendPortrait[friends[i].CurrentSocialID];
						m_SocialFriendPortrait.Remove(friends[i].CurrentSocialID);
					}
					else if(friends[i].IsUseSocialHead==1&&!string.IsNullOrEmpty(friends[i].SocialHeadUrl))
					{
						// The download result comes back through SetFriendSocialPortrait, which
						// finds this friend by CurrentSocialID because the friend has already been
						// added above.
						Singleton<PlatFormManager>.Instance.StartGetPortrait(friends[i].SocialHeadUrl,friends[i].CurrentSocialID);
					}
				}
			}
			// Sorted with FriendInfo's own ordering, so list positions shift after every merge.
			m_Friends.Sort ();
			Singleton<EventSystem>.Instance.FireRefreshFriendsEvent(this,null);
		}

		public bool IsFriend(string UDID)
		{
			bool isf = false;
			for(int i=0;i<m_Friends.Count;i++)
			{
				if(m_Friends[i].UDID==UDID)
				{
					isf=true;
					break;
				}
			}
			return isf;
		}
		/// <summary>
		/// Replaces the whole recommendation list and notifies listeners. The caller's list is
		/// copied, not kept.
		/// </summary>
		public void SetRecommendFriend(List<FriendInfo> recommend)
		{
			m_RecommendFriend.Clear();
			
			m_RecommendFriend.AddRange (recommend);
			
			Singleton<EventSystem>.Instance.FireRefreshRecommendFriendEvent(this,null);
		}
		/// <summary>
		/// Removes only the first entry with the UDID and fires no event.
		/// </summary>
		public void DelRecommendFriend(string UDID)
		{
			for(int i=0;i<m_RecommendFriend.Count;i++)
			{
				if(m_RecommendFriend[i].UDID==UDID)
				{
					m_RecommendFriend.RemoveAt(i);
					break;
				}
			}
		}
		/// <summary>
		/// True when the count reaches MaxFriendCount, currently 99.
		/// </summary>
		public bool IsFriendMax()
		{
			return m_Friends.Count >= MaxFriendCount;
		}
		/// <summary>
		/// Builds a friend from a notice. It skips UDIDs that are already present and stamps the
		/// active date with the current time; no refresh event is fired here.
		/// </summary>
		public void AddFriend(UserNoticeData data)
		{
			if(!m_Friends.Exists(s => s.UDID == data.FromUDID))
			{
				FriendInfo Friend=new FriendInfo();
				Friend.UDID=data.FromUDID;
				Friend.Name=data.FromName;
				Friend.IconIndex=data.FromIconIndex;
				Friend.Progress=data.FromProgress;				
				Friend.ActiveDate=Singleton<TimeManager>.Instance.GetTimeNow();
				m_Friends.Add(Friend);
				m_Friends.Sort();
			}
		}
		/// <summary>
		/// Adds a placeholder with an empty name, icon 1 and zero progress. RefreshFriendInfo later
		/// fills the real values.
		/// </summary>
		public void AddFriend(string udid)
		{
			if(!m_Friends.Exists(s => s.UDID == udid))
			{
				FriendInfo Friend=new FriendInfo();
				Friend.UDID=udid;
				Friend.Name=string.Empty;
				Friend.IconIndex=1;
				Friend.Progress=0;
				Friend.TotalStar=0;
				Friend.ActiveDate=Singleton<TimeManager>.Instance.GetTimeNow();
				m_Friends.Add(Friend);
				m_Friends.Sort();
			}
		}
		/// <summary>
		/// Overwrites the first matching friend with the command's fields and re-sorts. An unknown
		/// UDID is ignored.
		/// </summary>
		public void RefreshFriendInfo(AddFriendCmd cmd)
		{
			for(int i=0;i<m_Friends.Count;i++)
			{
				if(m_Friends[i].UDID==cmd.UDID)
				{
					m_Friends[i].Name=cmd.Name;
					m_Friends[i].IconIndex=cmd.IconIndex;
					m_Friends[i].Progress=cmd.Progress;
					m_Friends[i].TotalStar=cmd.TotalStar;
					m_Friends[i].ActiveTime=cmd.ActiveTime;
					m_Friends[i].ActiveDate=cmd.ActiveDate;
					m_Friends.Sort();
					break;
				}
			}
		}

		/// <summary>
		/// For each id, removes the first matching friend. The refresh event fires once, after all
		/// removals.
		/// </summary>
		public void DelFriend(List<string> friendid)
		{
			for(int j=0;j<friendid.Count;j++)
			{
				for(int i=0;i<m_Friends.Count;i++)
				{
					if(m_Friends[i].UDID==friendid[j])
					{
						m_Friends.RemoveAt(i);
						break;
					}
				}
			}
			Singleton<EventSystem>.Instance.FireRefreshFriendsEvent(this,null);
		}

		/// <summary>
		/// Fetches only when the list is empty, so an existing list is reused until
		/// RefreshRecommendFriends or ClearAllFlag empties it.
		/// </summary>
		public void TryGetRecommendFriends()
		{
			if(m_RecommendFriend.Count==0)
			{
				FetchRecommendFriendCmd cmd=new FetchRecommendFriendCmd();
				cmd.UDID=Singleton<UserDataManager>.Instance.UserInfoData.UDID;
				
				NetworkManager.Instance.Send(cmd);
			}
		}

		/// <summary>
		/// Clears the recommendations only when every entry already has an add request sent, so a
		/// new batch can be fetched. It returns at the first entry not yet requested.
		/// </summary>
		public void RefreshRecommendFriends()
		{
			for(int i=0;i<m_RecommendFriend.Count;i++)
			{
				if(!IsRequestAddSend(m_RecommendFriend[i].UDID))
				{
					return;
				}
			}
			m_RecommendFriend.Clear();
		}

		/// <summary>
		/// Runs CheckTime first, so after a day change the caller receives an empty list and can
		/// call TryGetRecommendFriends to refill it.
		/// </summary>
		public List<FriendInfo>GetReCommendFriends()
		{
			CheckTime();
			return m_RecommendFriend;
		}

		/// <summary>
		/// Daily reset keyed to the local stamp. It empties sent requests, recommendations, every
		/// score and rank cache, temporary cash items, the random store, wanted scores, and the
		/// day's week battle score, daily rewards and ten-pull count.
		/// </summary>
		private void ClearAllFlag()
		{
			GameDebug.Log("clear flags!");
			m_RequestEnergyFriends.Clear ();
			m_RequestAddFriend.Clear ();
			m_RequestAskEnergyFriends.Clear ();
			m_RecommendFriend.Clear ();
			m_FriendsScore.Clear();
			m_Rank.Clear();
			m_FriendsWantedScore.Clear();
			m_WantedRank.Clear();
			m_FriendsWeekBattleScore=null;
			m_WeekBattleRank=null;
			m_CashItemBuyCount.Clear();
			m_CashItemUseCount.Clear();
			m_HadRandomCashStore=false;
			m_RandomCashStoreItem.Clear();
			m_WantedScore.Clear();
			m_WeekBattleScore=0;
			m_WeekBattleDailyReward.Clear ();
			m_CallTenCount=0;
		}
		/// <summary>
		/// Daily reset that runs only while server time is known. It zeroes the rewards, counters
		/// and pools that must not be refreshed by changing the device clock: login rewards, fruit
		/// plantings, high-level plays, daily tasks, wanted and week battle counts, the shared
		/// reward index, the lottery card, the slot total and the ad counters.
		/// </summary>
		private void ClearFlagNeedNetTime()
		{
			m_HadGetSevenDayRewardToady=false;
			m_HadGetSpeLoginRewardToady=false;

			m_MingFruitPlantTime=0;
			m_HighLevelTime.Clear();
			m_HighLevelBuyTime.Clear();
			m_DailyTaskDic.Clear();
			m_HadCompleteDailyTask.Clear();
			 
			m_WantedBeatIndex.Clear();
			m_WantedStartTime=0;
			m_WantedBuyTime=0;

			m_WeekBattleStartTime=0;
			m_WeekBattleBuyTime=0;
			m_SharedRewardGetCount=0;

			m_DivCardType=0;
			m_DivCardFam=0;

			m_SlotHadGetType=0;

			m_AdHadPlayTime=0;
			m_AdAddMoveTime=0;
			m_HadGetEnergyCount=0;
		}
		/// <summary>
		/// Drives the daily resets. If GameUtility.IsDateBBigThanADay reports a day between the
		/// stored local stamp and now, ClearAllFlag runs. Otherwise the stamp is simply refreshed
		/// once it is more than 30 minutes old. For example, with a stamp of 10:00 the time 10:20
		/// changes nothing, while 10:45 moves the stamp to 10:45 and saves. A second stamp repeats
		/// this check for ClearFlagNeedNetTime when server time is available.
		/// </summary>
		public void CheckTime()
		{
			bool ischange=false;
			DateTime actiondate = Singleton<TimeManager>.Instance.GetTime(m_ActionTimeStamp);
			DateTime now=Singleton<TimeManager>.Instance.GetTimeNow();
			// ClearAllFlag has to run before the stamp is rewritten; otherwise the next comparison
			// would no longer see the day change.
			if(GameUtility.IsDateBBigThanADay(actiondate,now))
			{
				ClearAllFlag();
				ischange=true;
			}
			else if((now-actiondate).TotalMinutes>30)
			{
				// The 30-minute refresh keeps the stamp close to now without clearing anything,
				// and each refresh triggers a save.
				ischange=true;
			}
			if(ischange)
			{
				m_ActionTimeStamp = Singleton<TimeManager>.Instance.GetTimeStamp(now);
			}

			// ischange is shared with the first block, so a refresh of the local stamp also forces
			// the server-time stamp to be rewritten, even when that stamp alone was still recent.
			if(Singleton<TimeManager>.Instance.HadServerTime())
			{
				DateTime actionwithservertimedate= Singleton<TimeManager>.Instance.GetTime(m_ActionTimeStampHadServerTime);
				DateTime msnow=Singleton<TimeManager>.Instance.GetTimeNow();
				if(GameUtility.IsDateBBigThanADay(actionwithservertimedate,msnow))
				{
					ClearFlagNeedNetTime();
					ischange=true;
				}
				else if((msnow-actionwithservertimedate).TotalMinutes>30)
				{
					ischange=true;
				}
				if(ischange)
				{
					m_ActionTimeStampHadServerTime = Singleton<TimeManager>.Instance.GetTimeStamp(msnow);
				}
			}
			// A single save covers both stamps and whatever the resets cleared.
			if(ischange)
			{
				Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
			}

		}
		//***************play data****************//
		#region play data
		public void SendEnergyRequest(string UDID)
		{
			// CheckTime runs before the add, so a list left over from the previous day is cleared
			// first and today's request is kept.
			CheckTime();
			m_RequestEnergyFriends.Add(UDID);
		}
		public void SendAddRequest(string UDID)
		{
			CheckTime();
			m_RequestAddFriend.Add(UDID);
		}
		public void SendAskEnergyRequest(string UDID)
		{
			CheckTime();
			m_RequestAskEnergyFriends.Add(UDID);
		}
		/// <summary>
		/// Adds without a duplicate check and without CheckTime. This map is not part of the daily
		/// resets; only ClearData empties it.
		/// </summary>
		public void SendRequestUnLock(string UDID,int unlocklevel)
		{
			if(m_RequestUnLockFriends.ContainsKey(unlocklevel))
			{
				m_RequestUnLockFriends[unlocklevel].Add(UDID);
			}
			else
			{
				List<string> requestf = new List<string>();
				requestf.Add(UDID);
				m_RequestUnLockFriends[unlocklevel]=requestf;
			}	
		}
		/// <summary>
		/// These membership tests run CheckTime first, so after a day change every friend reads as
		/// not yet requested.
		/// </summary>
		public bool IsRequestEnergySend(string UDID)
		{
			CheckTime();
			return m_RequestEnergyFriends.Contains(UDID);		
		}
		public bool IsRequestAddSend(string UDID)
		{
			CheckTime();
			return m_RequestAddFriend.Contains(UDID);						
		}
		public bool IsRequsetAskEnergySend(string UDID)
		{
			CheckTime();
			return m_RequestAskEnergyFriends.Contains(UDID);
		}
		/// <summary>
		/// Lists friends who have not been asked for energy today. It skips entries whose UDID is
		/// the literal "index" and stops once MaxFriendCount entries are collected.
		/// </summary>
		public List<FriendInfo> GetAskEnergyFriends()
		{
			List<FriendInfo> tempfs = new List<FriendInfo>();
			for(int i=0;i<m_Friends.Count;i++)
			{
				// IsRequsetAskEnergySend runs CheckTime on every iteration, so the first call of a
				// new day clears the list before the rest of the loop runs.
				if(!IsRequsetAskEnergySend(m_Friends[i].UDID)&&m_Friends[i].UDID!="index")
				{
					tempfs.Add(m_Friends[i]);
					if(tempfs.Count>=MaxFriendCount)
					{
						break;
					}
				}
			}
			return tempfs;
		}
		/// <summary>
		/// Same filter as GetAskEnergyFriends, but against the friends already asked for this
		/// unlock id. A missing id uses an empty list, so every friend qualifies.
		/// </summary>
		public List<FriendInfo> GetRequestUnLockFriends(int unlockid)
		{
			List<FriendInfo> tempfs = new List<FriendInfo>();
			List<string> request = new List<string>();
			if(m_RequestUnLockFriends.ContainsKey(unlockid))
			{
				request = m_RequestUnLockFriends[unlockid];
			}
			for(int i=0;i<m_Friends.Count;i++)
			{
				if(!request.Contains(m_Friends[i].UDID)&&m_Friends[i].UDID!="index")
				{
					tempfs.Add(m_Friends[i]);

					if(tempfs.Count>=MaxFriendCount)
					{
						break;
					}
				}
			}
			return tempfs;
		}
		/// <summary>
		/// Records a tutorial id once and saves immediately. Repeated ids neither duplicate the
		/// entry nor trigger another save.
		/// </summary>
		public void CompleteTutorial(int id)
		{
			if(!IsTutorialComplete(id))
			{
				m_CompleteTutorial.Add(id);
				Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
			}
		}
		public bool IsTutorialComplete(int id)
		{
			return m_CompleteTutorial.Contains(id);
		}
		public bool IsTutorialComplete(TutorialType type)
		{
			return IsTutorialComplete ((int)type);
		}

		/// <summary>
		/// Caches at most 30 scores per level. A longer list is sorted in place with FriendScore's
		/// ordering and its first 30 are kept; for example, a 45-entry reply keeps positions 0 to
		/// 29. A shorter list is stored as the caller's own instance.
		/// </summary>
		public void AddFriendsScore(int levelid, List<FriendScore> scores)
		{
			CheckTime();
			// The caller's list is sorted in place before trimming, so the caller observes the new
			// order.
			if (scores.Count > 30)
			{
				scores.Sort();
				m_FriendsScore[levelid] = scores.GetRange(0,30);
			}
			else
			{
				m_FriendsScore[levelid] = scores;
			}
		}
		/// <summary>
		/// Returns the cached scores for the level, or null. On a miss it sends
		/// FetchFriendsScoreCmd, and the reply is expected to reach AddFriendsScore, so callers
		/// must ask again later.
		/// </summary>
		public List<FriendScore>GetFriendsScore(int levelid)
		{
			List<FriendScore>scores=null;
			CheckTime();
			// A player with no friends or no UDID gets null without a request, and the HadUDID
			// check may itself send a registration command.
			if(m_Friends.Count>0&&HadUDID())
			{			
				if(m_FriendsScore.ContainsKey(levelid))
				{
					scores=m_FriendsScore[levelid];
				}			
				else
				{ 
					FetchFriendsScoreCmd cmd = new FetchFriendsScoreCmd();
					cmd.LevelId=levelid.ToString();
					cmd.Friends=GetFriendsUDID();
					if(cmd.Friends.Count>0)
					{
						NetworkManager.Instance.Send(cmd);
					} 
				}
			}
			return scores;
		}

		/// <summary>
		/// UDIDs of all friends except the literal "index" entry. An empty result stops the fetch
		/// commands from being sent.
		/// </summary>
		public List<string> GetFriendsUDID()
		{
			List<string> udids=new List<string>();
			for(int i=0;i<m_Friends.Count;i++)
			{
				if(m_Friends[i].UDID!="index")
				{
					udids.Add(m_Friends[i].UDID);
				}
			}
			return udids;
		}
		/// <summary>
		/// Returns the first friend with the UDID, or null.
		/// </summary>
		public FriendInfo GetFriendInfoByUDID(string udid)
		{
			FriendInfo info=null;
			for(int i=0;i<m_Friends.Count;i++)
			{
				if(m_Friends[i].UDID==udid)
				{
					info=m_Friends[i];
					break;
				}
			}
			return info;
		}

		/// <summary>
		/// Stores the reply without trimming, replacing any earlier list for the level.
		/// </summary>
		public void AddRank(int levelid, List<UserScore> scores)
		{
			CheckTime();
			m_Rank[levelid] = scores;
		}
		/// <summary>
		/// Returns null and sends FetchRankCmd when the level is not cached. Unlike the friend
		/// score getters, it does not require friends or a UDID.
		/// </summary>
		public List<UserScore>GetRank(int levelid)
		{
			List<UserScore>scores=null;
			CheckTime();
			if(m_Rank.ContainsKey(levelid))
			{
				scores=m_Rank[levelid];
			}			
			else
			{				
				FetchRankCmd cmd = new FetchRankCmd();
				cmd.LevelId=levelid.ToString();
				NetworkManager.Instance.Send(cmd);							
			}
			return scores;
		}
		/// <summary>
		/// Same 30-entry cap and in-place sort as AddFriendsScore, keyed by wanted index.
		/// </summary>
		public void AddWantedFriendScore(List<FriendScore> scores,int wantedindex)
		{
			CheckTime();
			if (scores.Count > 30)
			{
				scores.Sort();
				m_FriendsWantedScore[wantedindex] = scores.GetRange(0,30);
			}
			else
			{
				m_FriendsWantedScore[wantedindex] = scores;
			}
		}
		/// <summary>
		/// Mirrors GetFriendsScore for wanted indexes: null plus a fetch on a miss.
		/// </summary>
		public List<FriendScore>GetFriendsWantedScore(int wantedindex)
		{
			List<FriendScore>scores=null;
			CheckTime();
			if(m_Friends.Count>0&&HadUDID())
			{			
				if(m_FriendsWantedScore.ContainsKey(wantedindex))
				{
					scores=m_FriendsWantedScore[wantedindex];
				}			
				else
				{ 
					FetchFriendsWantedScoreCmd cmd = new FetchFriendsWantedScoreCmd();
					cmd.Friends=GetFriendsUDID();
					cmd.Index=wantedindex;
					if(cmd.Friends.Count>0)
					{
						NetworkManager.Instance.Send(cmd);
					} 
				}
			}
			return scores;
		} 
		public void AddWantedRank(List<UserScore>scores,int wantedindex)
		{
			CheckTime();
			m_WantedRank[wantedindex] = scores;
		}
		/// <summary>
		/// Null plus FetchWantedRankCmd on a miss; the cache is cleared daily by ClearAllFlag.
		/// </summary>
		public List<UserScore>GetWantedRank(int wantedindex)
		{
			List<UserScore>scores=null;
			CheckTime();
			if(m_WantedRank.ContainsKey(wantedindex))
			{
				scores=m_WantedRank[wantedindex];
			}			
			else
			{				
				FetchWantedRankCmd cmd = new FetchWantedRankCmd();
				cmd.Index=wantedindex;
				NetworkManager.Instance.Send(cmd);							
			}
			return scores;
		}
		/// <summary>
		/// Returns -1 when no beat index has been stored for the wanted index.
		/// </summary>
		public int GetWantedBeatIndex(ObscuredInt wantedindex)
		{
			int beatindex = -1;
			if(m_WantedBeatIndex.ContainsKey(wantedindex))
			{
				beatindex=m_WantedBeatIndex[wantedindex];
			}
			return beatindex;
		}
		/// <summary>
		/// Overwrites without comparison. The map is emptied daily by ClearFlagNeedNetTime.
		/// </summary>
		public void SetWantedBeatIndex(ObscuredInt wantedindex,ObscuredInt beatindex)
		{
			m_WantedBeatIndex [wantedindex] = beatindex;
		}
		public int GetWantedScore(ObscuredInt wantedindex)
		{
			int score = 0;
			if(m_WantedScore.ContainsKey(wantedindex))
			{
				score=m_WantedScore[wantedindex];
			}
			return score;
		}
		/// <summary>
		/// Keeps the best score. For example, with 120 stored, a score of 90 leaves 120 and a score
		/// of 150 stores 150. The first score for an index is stored as given.
		/// </summary>
		public void SetWantedScore(ObscuredInt wantedindex,int score)
		{
			if (m_WantedScore.ContainsKey (wantedindex)) 
			{
				m_WantedScore [wantedindex] = Mathf.Max(m_WantedScore [wantedindex],score);
			}
			else
			{
				m_WantedScore [wantedindex] = score;
			}

		}

		/// <summary>
		/// Single-list version of the 30-entry cap, because week battle scores are not keyed by
		/// level.
		/// </summary>
		public void AddWeekBattleFriendScore(List<FriendScore> scores)
		{
			CheckTime();
			if (scores.Count > 30)
			{
				scores.Sort();
				m_FriendsWeekBattleScore = scores.GetRange(0,30);
			}
			else
			{
				m_FriendsWeekBattleScore = scores;
			}
		}
		/// <summary>
		/// Returns null and fetches with the current WeekBattleRankId when nothing is cached. The
		/// lookup goes through UserDataManager's UserInfoData instance.
		/// </summary>
		public List<FriendScore>GetFriendsWeekBattleScore()
		{
			List<FriendScore>scores=null;
			CheckTime();
			if(m_Friends.Count>0&&HadUDID())
			{			
				if(m_FriendsWeekBattleScore!=null)
				{
					scores=m_FriendsWeekBattleScore;
				}			
				else
				{ 
					FetchFriendsWeekBattleScoreCmd cmd = new FetchFriendsWeekBattleScoreCmd();
					cmd.Friends=GetFriendsUDID();
					// The rank id combines the battle id and the week index, so each week of a
					// battle is fetched separately.
					cmd.WeekBattleRankId=Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleRankId.ToString();
					if(cmd.Friends.Count>0)
					{
						NetworkManager.Instance.Send(cmd);
					} 
				}
			}
			return scores;
		}
		public void AddWeekBattleRank(List<UserScore> scores)
		{
			CheckTime();
			m_WeekBattleRank = scores;
		}
		/// <summary>
		/// Null plus FetchWeekBattleRankCmd on a miss; ClearAllFlag resets the cache to null.
		/// </summary>
		public List<UserScore>GetWeekBattleRank()
		{
			List<UserScore>scores=null;
			CheckTime();
			if(m_WeekBattleRank!=null)
			{
				scores=m_WeekBattleRank;
			}			
			else
			{				
				FetchWeekBattleRankCmd cmd = new FetchWeekBattleRankCmd();
				cmd.WeekBattleRankId=Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleRankId.ToString();
				NetworkManager.Instance.Send(cmd);							
			}
			return scores;
		}
		/// <summary>
		/// True once the time left until the computed start is zero or less. Before CheckWeekBattle
		/// runs, the start is DateTime.MinValue.
		/// </summary>
		public bool IsWeekBattleStart()
		{
			return Singleton<TimeManager>.Instance.GetLeftTime(m_WeekBattleStartDateTime).TotalSeconds <=0;
		}
		/// <summary>
		/// Same test against the computed end, which lies at most 7 days after the start.
		/// </summary>
		public bool IsWeekBattleEnd()
		{
			return Singleton<TimeManager>.Instance.GetLeftTime(m_WeekBattleEndDateTime).TotalSeconds<=0;			
		}
		/// <summary>
		/// Time remaining until the computed end as reported by GetLeftTime, without clamping.
		/// </summary>
		public TimeSpan GetWeekBattleLeftDateTime()
		{
			TimeSpan span=Singleton<TimeManager>.Instance.GetLeftTime(m_WeekBattleEndDateTime);
			return span;
		}
		/// <summary>
		/// A daily tier is claimable when its index exists in the reward list, the day's score
		/// meets needNums[index], and the tier is not marked 1. For example, with needNums [100,
		/// 300] and a score of 250, index 0 is claimable if unclaimed and index 1 is not. needNums
		/// must be at least as long as the reward list, or indexing throws.
		/// </summary>
		public bool CouldGetDailyReward(int index, List<int> needNums)
		{
			CheckTime();
			if(index>=m_WeekBattleDailyReward.Count)
			{
				return false;
			}
			// The daily score compared here is zeroed by ClearAllFlag, while the weekly score
			// below is not.
			if(m_WeekBattleScore>=needNums[index])
			{
				return m_WeekBattleDailyReward[index]!=1;
			}
			return false;
		}
		/// <summary>
		/// Weekly counterpart of CouldGetDailyReward. It compares the weekly score and does not
		/// call CheckTime.
		/// </summary>
		public bool CouldGetWeeklyReward(int index, List<int> needNums)
		{
			if(index>=m_WeekBattleWeeklyReward.Count)
			{
				return false;
			}
			if(m_WeekBattleWeekScore>=needNums[index])
			{
				return m_WeekBattleWeeklyReward[index]!=1;
			}
			return false;
		}
		/// <summary>
		/// Reports only whether the tier exists and is unclaimed; needNums is not consulted.
		/// </summary>
		public bool IsDailyRewardEnabled(int index,List<int>needNums)
		{
			CheckTime();
			bool isenabled = false;
			if(m_WeekBattleDailyReward.Count>index)
			{
				if(m_WeekBattleDailyReward[index]!=1)
				{
					isenabled = true;
				}
			}
			return isenabled;
		}
		public bool IsWeeklyRewardEnabled(int index,List<int>needNums)
		{
			bool isenabled = false;
			if(m_WeekBattleWeeklyReward.Count>index)
			{
				if(m_WeekBattleWeeklyReward[index]!=1)
				{
					isenabled = true;
				}
			}
			return isenabled;
		}
		/// <summary>
		/// Sizes both reward lists with one zero per tier. A list that already has entries is left
		/// untouched, even when the tier count differs.
		/// </summary>
		public void CheckWeekBattleReward(List<int> dailyNeedNums, List<int> weeklyNeedNums)
		{
			if(dailyNeedNums==null||weeklyNeedNums==null)
			{
				return;
			}
			// Fills only an empty list, so claimed marks survive repeated calls within the same
			// period.
			if (m_WeekBattleDailyReward.Count==0)
			{
				for(int i=0;i<dailyNeedNums.Count;i++)
				{
					m_WeekBattleDailyReward.Add(0);
				}
			}
			if (m_WeekBattleWeeklyReward.Count==0)
			{
				for(int i=0;i<weeklyNeedNums.Count;i++)
				{
					m_WeekBattleWeeklyReward.Add(0);
				}
			}
		}
		public List<ObscuredInt> GetWeekBattleDailyReward()
		{
			CheckTime();
			return m_WeekBattleDailyReward;
		}
		public List<ObscuredInt> GetWeekBattleWeeklyReward()
		{
			return m_WeekBattleWeeklyReward;
		}
		/// <summary>
		/// Replaces the daily tier states with the given values, for example from the server.
		/// </summary>
		public void SetWeekBattleDailyReward(List<int>dailyReward)
		{
			m_WeekBattleDailyReward.Clear ();
			for(int i=0;i<dailyReward.Count;i++)
			{
				m_WeekBattleDailyReward.Add(dailyReward[i]);
			}
		}
		public void SetWeekBattleWeeklyReward(List<int>dailyReward)
		{
			m_WeekBattleWeeklyReward.Clear ();
			for(int i=0;i<dailyReward.Count;i++)
			{
				m_WeekBattleWeeklyReward.Add(dailyReward[i]);
			}
		}
		/// <summary>
		/// Marks a tier claimed and saves. The index must be inside the list or the assignment
		/// throws.
		/// </summary>
		public void GainWeekBattleDailyReward(int index)
		{		
			m_WeekBattleDailyReward [index] = 1;
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
		}
		public void GainWeekBattleWeeklyReward(int index)
		{		
			m_WeekBattleWeeklyReward [index] = 1;
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
		}

		/// <summary>
		/// Syncs the stored battle with the active event. If the id and the computed week index
		/// both match, only the dates are refreshed and scores are kept. A new week of the same
		/// battle, or a different battle, resets the scores and reward lists through
		/// ChangeCurrentWeekBattle. Only a different id also flags the level data, saves it and
		/// refreshes the WeekBattleCanPlay mark.
		/// </summary>
		public void CheckWeekBattle(ActiveData data)
		{
			bool HadNewWeekBattle = false;
			// The ObscuredInt is unwrapped to int before comparing it with the plain id.
			if((int)m_WeekBattleId==data.Id)
			{
				TimeSpan timespan=Singleton<TimeManager>.Instance.GetLeftTime(data.StartTime);
				// The week index is the elapsed time since the start in whole weeks. For example,
				// if GetLeftTime gives -15.5 days, then 15.5 / 7 = 2.2, which the cast truncates
				// to 2.
				int index = (int)(-timespan.TotalDays/7);
				if((int)m_WeekBattleIndex==index)
				{
					RefreshWeekBattleDateTime(data.StartTime,data.EndTime);
					return;
				}
			}
			else
			{
				// The new-battle flag lives in the level data, so that file is saved separately
				// from the InfoData.
				Singleton<UserDataManager>.Instance.UserLevelData.HadNewWeekBattle=true;
				Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.LevelData);
				HadNewWeekBattle = true;
			}
			// Reached both for a new battle and for a new week of the same battle, because of the
			// early return above.
			m_WeekBattleId = data.Id;
			ChangeCurrentWeekBattle(data.StartTime,data.EndTime);
			if(HadNewWeekBattle)
			{
				Singleton<UI.GameUIManager>.Instance.RefreshNewMask (UI.NewMaskType.WeekBattleCanPlay);
			}
		}
		/// <summary>
		/// Computes the current week's window. The start is moved forward by whole weeks already
		/// elapsed, and the end is forced to lie after the start and no more than 7 days later.
		/// Neither result is saved.
		/// </summary>
		private void RefreshWeekBattleDateTime(DateTime startDateTime,DateTime endDateTime)
		{
			TimeSpan timespan=Singleton<TimeManager>.Instance.GetLeftTime(startDateTime);
			// Before the event starts the elapsed value is negative, the index truncates to 0 or
			// below, and the original start is kept.
			m_WeekBattleIndex=(int)(-timespan.TotalDays/7);
			if((int)m_WeekBattleIndex>0)
			{
				startDateTime = startDateTime.AddDays((int)m_WeekBattleIndex*7);
			}
			m_WeekBattleStartDateTime = startDateTime;
			//endtime
			if(endDateTime.Ticks<=startDateTime.Ticks)
			{
				// An end at or before the shifted start becomes start plus 7 days. A later end is
				// clamped; for example, a start on day 14 with a configured end on day 30 gives an
				// end on day 21.
				m_WeekBattleEndDateTime = startDateTime.AddDays(7);
			}
			else
			{
				if((endDateTime-startDateTime).TotalDays>7)
				{
					endDateTime=startDateTime.AddDays(7);
				}
				m_WeekBattleEndDateTime=endDateTime;
			}
			GameDebug.Log("StartDateTime","WeekBattleId",m_WeekBattleStartDateTime.ToString());
			GameDebug.Log("EndDateTime","WeekBattleId",m_WeekBattleEndDateTime.ToString());
			GameDebug.Log("WeekBattleRankId","WeekBattleId",WeekBattleRankId.ToString());
		}
		/// <summary>
		/// RefreshWeekBattleDateTime must run first so that the new week index is already stored
		/// before scores and reward tiers are cleared.
		/// </summary>
		private void ChangeCurrentWeekBattle(DateTime startDateTime,DateTime endDateTime)
		{
			RefreshWeekBattleDateTime(startDateTime,endDateTime);
			m_WeekBattleScore=0;
			m_WeekBattleWeekScore=0;
			m_WeekBattleDailyReward.Clear ();
			m_WeekBattleWeeklyReward.Clear ();		
		}

		/// <summary>
		/// Counts one more play in the pool for today and saves immediately.
		/// </summary>
		public void StartHighLevel(int highLevelPool)
		{
			CheckTime();
			if(m_HighLevelTime.ContainsKey(highLevelPool))
			{
				m_HighLevelTime[highLevelPool]++;
			}
			else
			{
				m_HighLevelTime[highLevelPool]=1;
			}
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
		}
		/// <summary>
		/// CheckTime runs first, so after a day change with server time the count reads zero.
		/// </summary>
		public int GetHighLevelStartTime(int highLevelPool)
		{
			CheckTime();
			int start = 0;
			if(m_HighLevelTime.ContainsKey(highLevelPool))
			{
				start=m_HighLevelTime[highLevelPool];
			}	
			return start;
		}
		/// <summary>
		/// Zeroes an existing pool without adding missing ones and without saving.
		/// </summary>
		public void ClearHighLevelPlayTime(int highLevelPool)
		{
			if(m_HighLevelTime.ContainsKey(highLevelPool))
			{
				m_HighLevelTime[highLevelPool]=0;
			}
		}
		/// <summary>
		/// Returns the extra plays bought for the pool today, defaulting to zero.
		/// </summary>
		public int GetHighLevelBuyTime(int highLevelPool)
		{
			CheckTime();
			int buytime = 0;
			if(m_HighLevelBuyTime.ContainsKey(highLevelPool))
			{
				buytime=m_HighLevelBuyTime[highLevelPool];
			}	
			return buytime;			
		}
		/// <summary>
		/// Increments the purchase count for the pool, creating it at 1, then saves.
		/// </summary>
		public void BuyHighLevelTime(int highLevelPool)
		{
			CheckTime();			
			if(m_HighLevelBuyTime.ContainsKey(highLevelPool))
			{
				m_HighLevelBuyTime[highLevelPool]++;
			}
			else
			{
				m_HighLevelBuyTime[highLevelPool]=1;
			}
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
		}
		/// <summary>
		/// A card exists when its stored type is non-zero. GetDivCardInfo creates one on demand,
		/// and ClearDivCardInfo or the daily server-time reset removes it.
		/// </summary>
		public bool IsHadDivCard()
		{
			CheckTime();
			return !(m_DivCardType==0);
		}
		/// <summary>
		/// Returns the stored card, rolling a new one only when the type is zero. A fresh card is
		/// saved immediately and raises DivLotteryDrawNeedRefresh, while an existing card is
		/// returned unchanged.
		/// </summary>
		public void GetDivCardInfo(out ItemType type,out BlockType fam)
		{
			CheckTime ();
			if (m_DivCardType==0) 
			{
				
				// A roll of 3 is swapped for ItemType.Equipment; any other roll is stored as the
				// ItemType value itself.
				int rantype = MathUtility.GetIntRandom (4, 1);
				if(rantype==3)
				{
					m_DivCardType=(int)ItemType.Equipment;
				}
				else
				{
					m_DivCardType=rantype;
				}

				int randam = MathUtility.GetIntRandom(7,1);
				// The family is the roll offset from BlockType.Black, then remapped: Assassin
				// becomes BlackAssassin and BlackAssassin becomes Knight. Because of the else-if,
				// a value remapped to BlackAssassin is not remapped again.
				m_DivCardFam=randam+(int)BlockType.Black;
				if((int)m_DivCardFam==(int)BlockType.Assassin)
				{
					m_DivCardFam=(int)BlockType.BlackAssassin;
				}
				else if((int)m_DivCardFam==(int)BlockType.BlackAssassin)
				{
					m_DivCardFam=(int)BlockType.Knight;
				}
				// Saved before the refresh flag is set, so a persisted card survives a restart
				// within the same day.
				Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
				DivLotteryDrawNeedRefresh=true;
			}
			type=(ItemType)(int)m_DivCardType;
			fam=(BlockType)(int)m_DivCardFam;
			
		}
		/// <summary>
		/// Converts the card from GetDivCardInfo into fixed label strings, which may roll a card as
		/// a side effect. Types or families without a case give an empty label.
		/// </summary>
		public void GetDivCardString(out string type,out string fam)
		{
			ItemType cardType = ItemType.None;
			BlockType cardFam = BlockType.None;
			GetDivCardInfo (out cardType,out cardFam);
			string typeStr = string.Empty;
			if (cardType==ItemType.Weapon) {
				typeStr="武器";		
			} else if (cardType==ItemType.Equipment) {
				typeStr="装备";						
			} else if (cardType==ItemType.Character) {
				typeStr="角色";						
			}
			string famStr = string.Empty;
			// BlackAssassin and Knight, both reachable from the roll, have no case here and
			// therefore yield an empty family label.
			switch(cardFam)
			{
			case BlockType.Warrior:
				famStr="绿家";
				break;
			case BlockType.Sniper:
				famStr="黄家";
				break;
			case BlockType.Wizard:
				famStr="白家";
				break;
			case BlockType.Healer:
				famStr="青家";
				break;
			case BlockType.Supporter:
				famStr="红家";
				break;
			case BlockType.Assassin:
				famStr="黑家";
				break;
			case BlockType.Black:
				famStr="魔族";
				break;
			}
			type=typeStr;
			fam=famStr;
		}
		public void ClearDivCardInfo()
		{
			m_DivCardType=0;
			m_DivCardFam=0;
		}
		/// <summary>
		/// Returns the live dictionary after CheckTime; changes made by the caller modify the
		/// stored counts.
		/// </summary>
		public Dictionary<int,int> GetCashItemCanBuyCount()
		{
			CheckTime();
			return m_CashItemBuyCount;
		}
		/// <summary>
		/// Adds to the bought count for the cash id without saving; callers save separately.
		/// </summary>
		public void BuyCashItem(int id, int count)
		{
			CheckTime();
			if(m_CashItemBuyCount.ContainsKey(id))
			{
				m_CashItemBuyCount[id]+=count;
			}
			else
			{
				m_CashItemBuyCount[id]=count;
			}
		}
		/// <summary>
		/// Lists each cash id with stock remaining today as an item marked EquipState.Today. For
		/// example, 3 bought and 1 used gives an item with count 2. Ids without store data, or with
		/// nothing left, are skipped.
		/// </summary>
		public List<EquipItemData> GetTempItem()
		{
			CheckTime();
			List<EquipItemData> itemdatas = new List<EquipItemData>();
			foreach(KeyValuePair<int,int> kv in m_CashItemBuyCount)
			{
				int temp=kv.Value;
				if(m_CashItemUseCount.ContainsKey(kv.Key))
				{
					temp-=m_CashItemUseCount[kv.Key];
				}
				// The used count can only reach the bought count through UseTempItem, so the
				// remainder is never negative from this class's own updates.
				if(temp>0)
				{
					var cashdata=StoreCashDataManager.Instance.GetData(kv.Key);
					if(cashdata!=null)
					{
						itemdatas.Add(new EquipItemData(new UserItemData(cashdata.ItemId,temp),EquipState.Today,-1));
					}
				}
			}
			return itemdatas;
		}
		/// <summary>
		/// Maps the item id to its cash id and returns bought minus used. It returns 0 when nothing
		/// was bought today.
		/// </summary>
		public int GetTempItemCount(int itemid)
		{
			int count = 0;
			CheckTime();
			int cashid = StoreCashDataManager.Instance.GetCashDataIdByItemId(itemid);
			if(m_CashItemBuyCount.ContainsKey(cashid))
			{
				count= m_CashItemBuyCount[cashid];
				if(m_CashItemUseCount.ContainsKey(cashid))
				{
					count-=m_CashItemUseCount[cashid];
				}
			}
			return count;
		}
		/// <summary>
		/// Consumes one unit when the used count is below the bought count, then saves. For
		/// example, 2 bought and 2 used returns false and changes nothing.
		/// </summary>
		public bool UseTempItem(int itemid)
		{
			bool d = false;
			CheckTime();
			int cashid = StoreCashDataManager.Instance.GetCashDataIdByItemId(itemid);
			if(m_CashItemBuyCount.ContainsKey(cashid))
			{
				int canuse = m_CashItemBuyCount[cashid];
				int hadused = 0;
				if(m_CashItemUseCount.ContainsKey(cashid))
				{
					hadused=m_CashItemUseCount[cashid];
				}
				// The incremented used count is written back before saving, so GetTempItem and
				// GetTempItemCount report one less.
				if(canuse>hadused)
				{
					d=true;
					hadused++;
					m_CashItemUseCount[cashid]=hadused;
					Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
				}
			}
			return d;
		}

		/// <summary>
		/// Returns the live list after CheckTime, which empties it after a day change through
		/// ClearAllFlag.
		/// </summary>
		public List<ObscuredInt> GetCashStoreRandomItem()
		{
			CheckTime();
			return m_RandomCashStoreItem;
		}
		/// <summary>
		/// Replaces the random store selection with the given ids, without saving.
		/// </summary>
		public void SetCashStoreRandomItem(List<int> randomid)
		{
			m_RandomCashStoreItem.Clear();
			for(int i=0;i<randomid.Count;i++)
			{
				m_RandomCashStoreItem.Add(randomid[i]);
			}
		}
		/// <summary>
		/// Marks the redeem code as used and saves; the flag is cleared only by ClearData.
		/// </summary>
		public void GetCDKEY()
		{
			m_IsGameHadCDKEY = true;
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
		}
		public bool IsHadCDKEY()
		{
			return m_IsGameHadCDKEY;
		}

		/// <summary>
		/// Returns the slot's plant data, or null for an empty slot.
		/// </summary>
		public WorldTreePlantData GetWorldTreePlantData(int index)
		{
			WorldTreePlantData data = null;
			if (m_WorldTreePlantData.ContainsKey (index)) {
				data = m_WorldTreePlantData [index];
			} 
			return data;
		}
		/// <summary>
		/// For an occupied slot, removes it, saves, notifies listeners with the slot index and
		/// refreshes the WorldTree mark. An empty slot is ignored.
		/// </summary>
		public void RemoveWorldTreePlant(int index)
		{
			if(m_WorldTreePlantData.ContainsKey(index))
			{
				m_WorldTreePlantData.Remove(index);
				Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
				RefreshWorldTreeFruitArg arg = new RefreshWorldTreeFruitArg ();
				arg.index = index;
				Singleton<EventSystem>.Instance.FireRefreshWorldTreeFruitEvent (this, arg);
				Singleton<UI.GameUIManager>.Instance.RefreshNewMask (UI.NewMaskType.WorldTree);
			}
		}
		/// <summary>
		/// Plants into the slot with the current time as start, replacing any existing data. It
		/// saves, fires the fruit event and refreshes both the WorldTree and CharReward marks.
		/// </summary>
		public void InsertWorldTreePlant(int index,int itemid)
		{
			WorldTreePlantData data = new WorldTreePlantData ();
			data.Index = index;
			data.ItemId = itemid;
			data.StartPlantTime= Singleton<TimeManager>.Instance.GetTimeNow();
			m_WorldTreePlantData [index] = data;
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
			RefreshWorldTreeFruitArg arg = new RefreshWorldTreeFruitArg ();
			arg.index = index;
			Singleton<EventSystem>.Instance.FireRefreshWorldTreeFruitEvent (this, arg);
			Singleton<UI.GameUIManager>.Instance.RefreshNewMask (UI.NewMaskType.WorldTree);
			// The plant counter goes up after the save call, so its new value is persisted only on
			// the next write.
			m_PlantTreeCount++;
			Singleton<UI.GameUIManager>.Instance.RefreshNewMask (UI.NewMaskType.CharReward);
		}
		/// <summary>
		/// For an occupied slot, swaps the item but keeps the original start time and grow state;
		/// an empty slot falls back to InsertWorldTreePlant.
		/// </summary>
		public void ReplaceWorldTreePlant(int index,int itemid)
		{
			if(m_WorldTreePlantData.ContainsKey(index))
			{
				m_WorldTreePlantData[index].ItemId=itemid;
				Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
				RefreshWorldTreeFruitArg arg = new RefreshWorldTreeFruitArg ();
				arg.index = index;
				Singleton<EventSystem>.Instance.FireRefreshWorldTreeFruitEvent (this, arg);
				m_PlantTreeCount++;
				Singleton<UI.GameUIManager>.Instance.RefreshNewMask (UI.NewMaskType.CharReward);
			}
			else
			{
				InsertWorldTreePlant(index,itemid);
			}
		}
		/// <summary>
		/// Marks the slot's fruit as harvestable and saves. An empty slot is ignored.
		/// </summary>
		public void SetFruitGrowEnd(int index)
		{
			if(m_WorldTreePlantData.ContainsKey(index))
			{
				m_WorldTreePlantData[index].CanGet=true;
				Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
			}
		}
		/// <summary>
		/// Number of slot-0 plantings today, read after CheckTime so a new day starts at zero.
		/// </summary>
		public int GetMingFruitPlantTime()
		{
			CheckTime();
			return m_MingFruitPlantTime;
		}
		/// <summary>
		/// Counts one more slot-0 planting today and saves.
		/// </summary>
		public void AddMingFruitPlantTime()
		{
			CheckTime ();
			m_MingFruitPlantTime++;
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
		}
		/// <summary>
		/// True when any of slots 0 to 4 is flagged harvestable, or has grown for at least its
		/// seed's GrowTime in minutes. For example, GrowTime 60 with 75 minutes elapsed counts as
		/// ready.
		/// </summary>
		public bool IsAnyFruitCanGet()
		{
			bool canget = false;
			// Only slots 0 to 4 are scanned; plants stored under other indexes are ignored.
			for(int i=0;i<5;i++)
			{
				WorldTreePlantData data = GetWorldTreePlantData(i);
				if(data!=null)
				{
					if(data.CanGet)
					{
						canget=true;
						break;
					}
					else 
					{
						TimeSpan span = Singleton<TimeManager>.Instance.GetLeftTime(data.StartPlantTime);
						ItemData item = ItemDataManager.Instance.GetData(data.ItemId);
						if(item!=null)
						{
							SeedData seed = item.GetSeedData();
							if(seed!=null)
							{
								int realtime=seed.GrowTime;
								// The elapsed minutes are the negated GetLeftTime span from the
								// planting time, truncated to whole minutes.
								int leftTime = (int)(-span.TotalMinutes);
								if(leftTime>=realtime)
								{
									canget=true;
									break;
								}
							}
						}
					}
				}
			}
			return canget;
		}
		/// <summary>
		/// Slot 0 accepts a planting when it is empty and today's slot-0 plantings are below the
		/// configured MingFruitCanPlantTime.
		/// </summary>
		public bool IsMingFruitCanPlant()
		{
			bool issrc0 = false;
			
			WorldTreePlantData ming = GetWorldTreePlantData(0);
			if(ming==null)
			{
				int mingcount=GetMingFruitPlantTime();
				if(mingcount<GameConfigDataManager.Instance.MingFruitCanPlantTime)
				{
					issrc0=true;
				}
			}
			return issrc0;
		}
		/// <summary>
		/// Lists the minutes left for each unripe fruit in slots 0 to 4, skipping harvestable slots
		/// and items without seed data. For example, GrowTime 60 with 20 minutes elapsed gives 40.
		/// Overdue fruit gives a negative value.
		/// </summary>
		public List<int> GetFruitGrowEndTime()
		{
			List<int> times=new List<int>();
			for(int i=0;i<5;i++)
			{
				WorldTreePlantData data = GetWorldTreePlantData(i);
				if(data!=null)
				{
					if(data.CanGet)
					{
						continue;
					}
					else 
					{
						TimeSpan span = Singleton<TimeManager>.Instance.GetLeftTime(data.StartPlantTime);
						ItemData item = ItemDataManager.Instance.GetData(data.ItemId);
						if(item!=null)
						{
							SeedData seed = item.GetSeedData();
							if(seed!=null)
							{
								int realtime=seed.GrowTime;
								int leftTime = (int)(-span.TotalMinutes);
								// The list holds only values, not slot indexes, so positions do
								// not identify slots when some slots are skipped.
								int time = realtime-leftTime;
								times.Add(time);
							}
						}
					}
				}
			}
			return times;
		}

		/// <summary>
		/// Counts one more occurrence of the task type for today, saves only when asked, and always
		/// refreshes the DailyTask mark.
		/// </summary>
		public void AddDailyTaskCount(DailyTaskType type,bool save = false)
		{
			CheckTime();
			int key = (int)type;
			if(m_DailyTaskDic.ContainsKey(key))
			{
				m_DailyTaskDic[key]++;
			}
			else
			{
				m_DailyTaskDic[key]=1;
			}
			// Without save the increment lives only in memory until some other method writes the
			// InfoData.
			if(save)
			{
				Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);	
			}
			Singleton<GameUIManager>.Instance.RefreshNewMask (NewMaskType.DailyTask);
		}
		/// <summary>
		/// The Sign task always reports 1, so it counts as done whenever its NeedCount is 1 or
		/// less. Other types read today's stored count, defaulting to zero.
		/// </summary>
		public int GetDailyTaskCount(DailyTaskType type)
		{
			int a = 0;
			int key=(int)type;
			//sign 
			if(type==DailyTaskType.Sign)
			{
				// Sign is never stored in the dictionary; this constant alone stands for it.
				a=1;
			}
			else if(m_DailyTaskDic.ContainsKey(key))
			{
				a = (int)m_DailyTaskDic[key];
			}
			return a;
		}
		/// <summary>
		/// Records the reward as taken, without duplicates, then always saves and refreshes the
		/// DailyTask mark.
		/// </summary>
		public void GetDailyTaskReward(int id)
		{
			if(!m_HadCompleteDailyTask.Contains(id))
			{
				m_HadCompleteDailyTask.Add(id);
			}
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);	
			Singleton<GameUIManager>.Instance.RefreshNewMask (NewMaskType.DailyTask);
		}
		/// <summary>
		/// Membership test only. It does not call CheckTime, so it can show yesterday's claims
		/// until something else runs the daily reset.
		/// </summary>
		public bool IsDailyTaskRewardComplete(int id)
		{
			bool isc = false;
			if(m_HadCompleteDailyTask.Contains(id))
			{
				isc=true;
			}
			return isc;
		}
		/// <summary>
		/// True when any configured task has reached its NeedCount and its reward is not yet taken.
		/// CheckTime runs before the scan so that counts from a previous day do not count.
		/// </summary>
		public bool IsAnyDailyTaskComplete()
		{
			bool isany=false;
			List<DailyTaskData> tasks=DailyTaskDataManager.Instance.GetAllData();
			CheckTime();
			for(int i=0;i<tasks.Count;i++)
			{
				int count=GetDailyTaskCount(tasks[i].TaskType);
				bool isget = IsDailyTaskRewardComplete(tasks[i].Id);
				if(!isget&&count>=tasks[i].NeedCount)
				{
					isany = true;
					break;
				}
			}
			return isany;
		}
		/// <summary>
		/// Returns today's running slot total after CheckTime.
		/// </summary>
		public int GetSlotType()
		{
			CheckTime ();
			return m_SlotHadGetType;
		}
		/// <summary>
		/// Adds getValue to the running total rather than replacing it, then saves.
		/// </summary>
		public void GetSlotReward(int getValue)
		{
			CheckTime ();
			m_SlotHadGetType += getValue;
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
		}

		/// <summary>
		/// True until FirstOpenPanel records the mask type.
		/// </summary>
		public bool IsPanelFirstOpen(NewMaskType type)
		{
			ObscuredInt t = (int)type;
			return !m_HadFirstOpenPanel.Contains (t);
		}
		/// <summary>
		/// Records the first opening once; only a new entry saves and refreshes that type's mark.
		/// </summary>
		public void FirstOpenPanel(NewMaskType type)
		{
			ObscuredInt t = (int)type;
			if (!m_HadFirstOpenPanel.Contains (t))
			{
				m_HadFirstOpenPanel.Add(t);
				Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
				Singleton<GameUIManager>.Instance.RefreshNewMask (type);
			}
		}
		/// <summary>
		/// Removes the record so the panel counts as unopened again. Nothing happens when it was
		/// not recorded.
		/// </summary>
		public void UnOpenPanel(NewMaskType type)
		{
			ObscuredInt t = (int)type;
			if (m_HadFirstOpenPanel.Remove (t)) 
			{
				Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
				Singleton<GameUIManager>.Instance.RefreshNewMask (type);
			}
		}
		/// <summary>
		/// Ads are allowed when no ad has played, or when the last play is at least 5 minutes away
		/// from now in either direction. For example, a play 3 minutes ago blocks, and one 6
		/// minutes ago allows.
		/// </summary>
		public bool isAdCanPlay()
		{
			bool cp = true;
			if(!String.IsNullOrEmpty (m_LastAdPlayTime)) 
			{
				// Math.Abs makes the cooldown symmetric, so a stamp lying in the future also
				// blocks until it is 5 minutes away.
				if(Math.Abs(Singleton<TimeManager>.Instance.GetLeftTime (m_LastAdPlayTime).TotalMinutes)<5)
				{	
					cp=false;
				}
			}
			return cp;
		}
		/// <summary>
		/// Adds 5 minutes to the GetLeftTime span of the last play. If that span is -2 minutes, the
		/// result is 3 minutes of remaining wait. With no recorded play the span is zero.
		/// </summary>
		public TimeSpan GetAdCanPlaySpan()
		{
			TimeSpan d=new TimeSpan();
			if(!String.IsNullOrEmpty(m_LastAdPlayTime))
			{
				d = Singleton<TimeManager>.Instance.GetLeftTime(m_LastAdPlayTime);
				// This is the same 5-minute window that isAdCanPlay checks.
				d+=new TimeSpan(0,5,0);
			}
			return d;
		}
		/// <summary>
		/// CheckTime runs before the increment, so the first ad of a new day starts from a freshly
		/// zeroed count. The play time is stamped and the InfoData saved immediately.
		/// </summary>
		public void GetAdReward()
		{
			CheckTime();
			m_AdHadPlayTime++;
			m_LastAdPlayTime=Singleton<TimeManager>.Instance.GetTimeNowStamp();
			Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
		}
		#endregion
	}
}
