/*
 * Acts as the UI hub for the game: panel prefabs are loaded on demand into one of four layered
 * canvases, cached by panel type, and opened through typed helpers that first call CheckScript and
 * then the panel's own init method. A list of opened panel types, plus hide/restore pairs, lets a
 * world-covering panel push the previous covering panel off screen, and the world camera and main
 * UI are toggled through EventSystem events. Reward items are queued and shown one at a time from
 * Update once no blocking panel is active; the same Update ticks the auto-release timers of the
 * lock and loading overlays. Per-type "new" marks come from evaluator functions registered in Init
 * and are broadcast only when their value changes. Tutorials load a plot prefab whose end callback
 * clears the tutorial state.
 */
using UnityEngine;
using System;
using PelviRio;
using System.Collections;
using System.Collections.Generic;
using Garvibex.PlotScene;

namespace Garvibex.UI
{
    /// <summary>
    /// Init must run before the mark, canvas-width and camera logic is used: it registers the mark
    /// evaluators, measures the canvas and subscribes to the camera refresh event.
    /// </summary>
    public class GameUIManager : Singleton<GameUIManager>
    {
        /// <summary>
        /// Default parent canvas for any panel type that none of IsUIInFront, IsUIInHigher or
        /// IsUIInTop claims; its scaleFactor also drives CanvasScaler and CanvasWidth.
        /// </summary>
        public Canvas m_Canvas;

        public Canvas m_FrontCanvas;

        public Canvas m_HigherCanvas;

        public Canvas m_TopCanvas;

        public UnityEngine.UI.Text versionNO;

        /// <summary>
        /// Full-screen overlay toggled by LockScreen; Update can switch it off again after a
        /// timeout.
        /// </summary>
        public GameObject m_ScreenLock;

        public GameObject m_ScreenLoading;

        /// <summary>
        /// Fallback camera for all four canvases, enabled only when the camera refresh event
        /// carries a null camera.
        /// </summary>
        public Camera m_CommonUICamera;
       
        /// <summary>
        /// Panel types in the order they were enqueued through EnQueueUI; the scans treat it as a
        /// stack and never look at index 0.
        /// </summary>
        private List<UIPanelType> m_PanelList = new List<UIPanelType>();

        /// <summary>
        /// Hide/restore pairs: CloseUI is the panel that was moved off screen when OpenUI was
        /// enqueued, and DeQueueUI restores it when OpenUI leaves.
        /// </summary>
        private List<UIRelation> m_PanelRelation = new List<UIRelation>();

        private UIPanelType m_LastChangePanelType;

        /// <summary>
        /// Cache of instantiated panels by type. A key with a null value means "known but not
        /// loaded", and CheckScript or CacheUICor will instantiate it on the next request.
        /// </summary>
        private Dictionary<UIPanelType, UIPanelBase> m_PanelDic = new Dictionary<UIPanelType, UIPanelBase>(new UIPanelTypeCompare());

        /// <summary>
        /// Panel types with a true value here keep their current active state when CheckScript runs
        /// again. This class only reads the dictionary; it is filled through the InOpenPanel
        /// property.
        /// </summary>
        private Dictionary<UIPanelType, bool> m_InOpenPanel = new Dictionary<UIPanelType, bool>(new UIPanelTypeCompare());

        /// <summary>
        /// Last broadcast mark state per mark type, used so that RefreshNewMask fires an event only
        /// when the state changes or the type is seen for the first time.
        /// </summary>
        private Dictionary<NewMaskType, NewMaskShowType> m_NewMaskDic = new Dictionary<NewMaskType, NewMaskShowType>(new NewMaskTypeCompare());

        /// <summary>
        /// Character ids with a new-equipment mark, and the weapon block types of those characters.
        /// Both are rebuilt only inside GetNewEquipNewMaskType, so they are as fresh as the last
        /// NewEquip refresh.
        /// </summary>
        private Dictionary<int, bool> m_CharHadNewEquip = new Dictionary<int, bool>();

        private List<BlockType> m_BlockTypeHadNewEquip = new List<BlockType>();

        private Dictionary<NewMaskType, NewMaskFunc> m_NewMaskFuncDic = new Dictionary<NewMaskType, NewMaskFunc>(new NewMaskTypeCompare());

        /// <summary>
        /// Id of the running tutorial, or 0 when none is running; it is cast straight to
        /// TutorialType, so ids and enum values share the same numbers.
        /// </summary>
        private int m_InTutorialId;

        private Callback m_TutorialCallBack;

        /// <summary>
        /// Rewards waiting to be shown. Update removes at most one item per frame, and only while
        /// no NewCharPanel, GetRewardPanel or TipMessagePanel is active.
        /// </summary>
        private Queue<GetRewardItem> m_RewardList = new Queue<GetRewardItem>();

        private GetRewardItem m_NextRewardItem;

        private bool m_StartLockScreenTimer;

        private float m_LockTimer;

        private bool m_StartLoadingTimeOut;

        private float m_LoadingTimer;

        /// <summary>
        /// Last hide state sent for the world camera. It changes at once, even when the event
        /// itself is sent later by a timer, so repeated requests for the same state are ignored.
        /// </summary>
        private bool m_IsMainCameraHide;
  
        /// <summary>
        /// Canvas width in canvas units. It holds 852 until InitCanvasWidth replaces it with the
        /// measured value.
        /// </summary>
        private float m_CanvasWidth = 852f;

        private Callback m_OpenMainUICallBack;

        /// <summary>
        /// Timer handle for a delayed world-camera hide. RefreshWorldMap stops it when the world
        /// becomes visible again, so a pending hide does not fire after the covering panel has
        /// closed.
        /// </summary>
        private int m_ShowMainUIOffsetPID = -1;

        public UIPanelType LastChangePanelType
        {
            get
            {
                return m_LastChangePanelType;
            }
            set
            {
                m_LastChangePanelType = value;
            }
        }

        /// <summary>
        /// True when the type last stored through LastChangePanelType is one of the world-covering
        /// types listed in IsHideWorldMain.
        /// </summary>
        public bool IsLastChangePanelTypeHideWorld
        {
            get
            {
                return IsHideWorldMain(m_LastChangePanelType);
            }
        }

        public Dictionary<UIPanelType, bool> InOpenPanel { get { return m_InOpenPanel; } }

        public bool InTutorial
        {
            get
            {
                return (m_InTutorialId != 0);
            }
        }

        public TutorialType InTutorialType
        {
            get
            {
                return (TutorialType)m_InTutorialId;
            }
        }

        public float CanvasWidth
        {
            get
            {
                return m_CanvasWidth;
            }
        }

        public float CanvasScaler
        {
            get
            {
                return m_Canvas.scaleFactor;
            }
        }

        /// <summary>
        /// The order matters: the evaluators must be registered before RefreshAllNewMask, or every
        /// lookup misses and no mark is sent. The handler is subscribed before the event fires, so
        /// that this instance can receive its own camera refresh.
        /// </summary>
        public void Init()
        {
            InitCanvasDistance();
            InitCanvasWidth();
            InitNewMask();
            RefreshAllNewMask();
            RegistEvent();

            // Starts the canvas camera setup with Camera.main. RefreshMainCamera falls back to
            // m_CommonUICamera when no main camera exists.
            RefreshGameUICameraArg arg = new RefreshGameUICameraArg();
            arg.mainCamera = Camera.main;
            EventSystem.Instance.FireRefreshGameUICameraEvent(this,arg);
        }

        /// <summary>
        /// Removes the camera handler when the object is destroyed, and checks that
        /// EventSystem.Instance is non-null before detaching.
        /// </summary>
        void OnDestroy()
        {
            base.OnDestroy();
            UnRegistEvent();
        }


        void RegistEvent()
        {
            EventSystem.Instance.RefreshGameUICameraHandler += RefreshMainCamera;
        }

        void UnRegistEvent()
        {
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.RefreshGameUICameraHandler -= RefreshMainCamera;
            }
        }

        /// <summary>
        /// Update has three independent tasks: it drains the reward queue, counts down the loading
        /// overlay, and counts down the lock overlay. The timers count down with Time.deltaTime, so
        /// they are measured in scaled seconds.
        /// </summary>
        void Update()
        {
            if (m_RewardList.Count > 0)
            {
                // The first queued item is peeked into m_NextRewardItem and dequeued only once the
                // panels that could cover it are all inactive. With three queued rewards, each new
                // one appears only after the previous reward panel has been deactivated.
                if (m_NextRewardItem == null)
                {
                    m_NextRewardItem = m_RewardList.Peek();
                }

                if (!IsPanelOpen(UIPanelType.NewCharPanel) && !IsPanelOpen(UIPanelType.GetRewardPanel) && !IsPanelOpen(UIPanelType.TipMessagePanel) && m_NextRewardItem != null)
                {
                    GetRewardItem item = m_RewardList.Dequeue();
                    m_NextRewardItem = null;
                    // Items flagged IsNewNotice go to the new-character panel together with their
                    // piece data; all other items go to the generic reward panel.
                    if (item.data.Data.IsNewNotice)
                    {
                        OpenNewChar(item.data.Data, item.pieceData);
                    }
                    else
                    {
                        OpenGetRewardPanelImmediater(item);
                    }
                }
            }

            if (m_StartLoadingTimeOut)
            {
                m_LoadingTimer -= Time.deltaTime;
                // When the countdown drops below zero, the loading overlay is hidden and the timer
                // is disarmed. For example, ScreenLoading(true, 5) hides the overlay about five
                // seconds later unless something else hides it first.
                if (m_LoadingTimer < 0)
                {
                    m_StartLoadingTimeOut = false;
                    m_LoadingTimer = 0;
                    ScreenLoading(false);
                }
            }

            if (m_StartLockScreenTimer)
            {
                m_LockTimer -= Time.deltaTime;
                // Auto-release for LockScreen(true), which arms a 10 second countdown by default,
                // so a lock that is never released by its caller still clears.
                if (m_LockTimer < 0)
                {
                    m_StartLockScreenTimer = false;
                    m_LockTimer = 0;
                    LockScreen(false);
                }
            }
        }

        /// <summary>
        /// Chooses the parent canvas by checking IsUIInFront, then IsUIInHigher, then IsUIInTop;
        /// the first check that matches wins. Unlisted types go to m_Canvas.
        /// </summary>
        private bool CheckScript(UIPanelType Type, bool isActive = false)
        {
            Transform parent = m_Canvas.transform;
            if (IsUIInFront(Type))
            {
                parent = m_FrontCanvas.transform;
            }
            else if (IsUIInHigher(Type))
            {
                parent = m_HigherCanvas.transform;
            }
            else if (IsUIInTop(Type))
            {
                parent = m_TopCanvas.transform;
            }

            return CheckScript(Type, parent, isActive);
        }

        /// <summary>
        /// Makes sure a cached instance of the panel exists under the given parent, and returns
        /// false only when loading fails. isActive defaults to false, so without it the instance is
        /// deactivated unless m_InOpenPanel marks the type as open. Callers that pass true get an
        /// active object at once.
        /// </summary>
        public bool CheckScript(UIPanelType Type,Transform cavas ,bool isActive = false)
        {
            bool re = false;
            if (!m_PanelDic.ContainsKey(Type))
            {
                // Adds the key with a null value so that the indexer read below cannot throw for a
                // type seen for the first time.
                m_PanelDic[Type] = null;
            }

            UIPanelBase panelScipte = m_PanelDic[Type];
            string showname = null;

            // Week-battle panels load a prefab whose name comes from the ActiveArg2 of the current
            // week-battle active data, followed by "Panel" or "EndPanel". Every other type loads
            // the prefab named after the enum value.
            if (Type == UIPanelType.WeekBattlePanel || Type == UIPanelType.WeekBattleEndPanel)
            {
                showname = ActiveDataManager.Instance.GetData(UserDataManager.Instance.UserInfoData.WeekBattleId).ActiveArg2;
                showname += Type== UIPanelType.WeekBattlePanel?"Panel":"EndPanel";
            }
            else
            {
                showname = Type.ToString();
            }

            // A cached instance whose object name differs from the required prefab name is
            // destroyed and reloaded. This is how a week-battle panel is swapped when the active
            // week battle points to a different prefab.
            if (panelScipte != null && !panelScipte.name.Equals(showname))
            {
                GameObject.Destroy(panelScipte.gameObject);
                panelScipte = null;
            }


            if (panelScipte == null)
            {
                panelScipte = AssetManager.Instance.LoadUIScript<UIPanelBase>(showname, cavas);
                // The load result is stored even when it is null, so a failed load leaves a null
                // entry and is retried on the next request.
                m_PanelDic[Type] = panelScipte;
            }

            if (panelScipte != null)
            {
                re = true;
                if (!m_InOpenPanel.ContainsKey(Type) || !m_InOpenPanel[Type])
                {
                    panelScipte.gameObject.SetActive(isActive);
                }
                // Moving the panel to the last sibling draws it above the other panels on the same
                // canvas.
                panelScipte.transform.SetAsLastSibling();
            }
            return re;
        }

        /// <summary>
        /// A panel counts as open only when it is cached and its own GameObject is active. A panel
        /// moved off screen by ShowScreenPanel still counts as open.
        /// </summary>
        private bool IsPanelOpen(UIPanelType Type)
        {
            bool re = false;
            if (m_PanelDic.ContainsKey(Type) && m_PanelDic[Type] != null && m_PanelDic[Type].gameObject.activeSelf)
            {
                re = true;
            }
            return re;
        }

        /// <summary>
        /// Loads the panel, inactive by default, before setting the callback, so the callback can
        /// be set before the panel is shown.
        /// </summary>
        public void SetPanelCloseCallBack<T>(UIPanelType type, Callback callback) where T : UIPanelBase
        {
            if (CheckScript(type))
            {
                GetPanelScript<T>(type).SetCloseCallBack(callback);
            }
        }

        public void OpenPanel<T>(UIPanelType type) where T : UIPanelBase
        {
            if (CheckScript(type))
            {
                GetPanelScript<T>(type).InitPanelWithOutArg();
            }
        }

        /// <summary>
        /// Closes only an instance that is already cached and active, and never loads one; an
        /// unknown type returns null from GetPanelScript and is ignored.
        /// </summary>
        public void ClosePanel<T>(UIPanelType type) where T : UIPanelBase
        {
            T panel = GetPanelScript<T>(type);
            if (panel != null && panel.gameObject.activeSelf)
            {
                panel.ClosePanelDirect();
            }
        }
        public delegate NewMaskShowType NewMaskFunc();

        /// <summary>
        /// Uses Dictionary.Add, so a second call would throw on the duplicate keys; Init is the
        /// only caller here. The three FirstOpen evaluators produce FxMask, and all others produce
        /// PointMask or NoMask.
        /// </summary>
        private void InitNewMask()
        {
            m_NewMaskFuncDic.Add(NewMaskType.CharLvUp, GetCharLvUpNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.CharReward, GetCharRewardNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.CharStore, GetCharStoreNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.CompoundItem, GetCompoundItemNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.DailyTask, GetDailyTaskNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.DivCanCallCard, GetDivCardNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.FreeCall, GetFreeCallNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.FriendNotice, GetFriendNoticeNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.NewEquip, GetNewEquipNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.OnBattle, GetOnBattleNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.SevenDayReward, GetSevenDayRewardNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.Sign, GetSignNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.StarQuest, GetStarQuestNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.SystemNotice, GetSystemNoticeNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.WantedCanPlay, GetWantedNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.WeekBattleCanPlay, GetWeekBattleNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.WorldTree, GetWorldTreeNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.SpeLoginReward, GetSpeLoginRewardNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.Slot, GetSlotNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.Ad, GetAdNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.DivFirstOpen,GetDivFirstOpenNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.WantedFirstOpen,GetWantedFirstOpenNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.WeekBattleFirstOpen,GetWeekBattleFirstOpenNewMaskType);
        }

        /// <summary>
        /// Walks the integer values 0 to 24 cast to NewMaskType. Values with no registered
        /// evaluator fail the ContainsKey check in RefreshNewMask and are skipped.
        /// </summary>
        public void RefreshAllNewMask()
        {
            for(int i =0 ; i< 25; ++i)
            {
                RefreshNewMask((NewMaskType)i);
            }
        }

        /// <summary>
        /// A type that has never been refreshed reads as having no mark.
        /// </summary>
        public bool GetIsNewMask(NewMaskType type)
        {
            bool re = false;
            if (m_NewMaskDic.ContainsKey(type))
            {
                re = m_NewMaskDic[type]!= NewMaskShowType.NoMask;
            }
            return re;
        }

        public NewMaskShowType GetNewMaskShowType(NewMaskType type)
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (m_NewMaskDic.ContainsKey(type))
            {
                showType = m_NewMaskDic[type];
            }
            return showType;
        }

        /// <summary>
        /// Runs the registered evaluator for the type and stores its result through the overload
        /// below. Types with no evaluator are ignored.
        /// </summary>
        public void RefreshNewMask(NewMaskType type)
        {
            if (m_NewMaskFuncDic.ContainsKey(type))
            {
                RefreshNewMask(type, m_NewMaskFuncDic[type]());
            }
        }

        /// <summary>
        /// The event fires only when the stored state changes or the type is stored for the first
        /// time. Repeated refreshes with the same value therefore send nothing, while a change from
        /// PointMask to NoMask sends HadNew false.
        /// </summary>
        public void RefreshNewMask(NewMaskType type, NewMaskShowType showtype)
        {
            bool dirty = false;
            if (m_NewMaskDic.ContainsKey(type))
            {
                if (m_NewMaskDic[type] != showtype)
                {
                    m_NewMaskDic[type] = showtype;
                    dirty = true;
                }
            }
            else
            {
                m_NewMaskDic[type] = showtype;
                dirty = true;
            }

            if (dirty)
            {
                RefreshNewMaskArg arg = new RefreshNewMaskArg();
                arg.type = type;
                arg.HadNew = (showtype == NewMaskShowType.NoMask)?false:true;
                arg.showType = showtype;
                EventSystem.Instance.FireRefreshNewMaskEvent(this, arg);
            }
        }

        /// <summary>
        /// Marks character level-up in two cases. If a block is being learned, the mark shows
        /// unless the timing check below sets isTimeUp. If nothing is being learned, the mark shows
        /// when the first unlearned block in the data list is allowed at the player's level.
        /// </summary>
        private NewMaskShowType GetCharLvUpNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.LvUp))
            {
                HeroData heroData = UserDataManager.Instance.UserCharacterData.HeroData;
                List<HeroLvUpData> heroLvUpDataList = HeroLvUpDataManager.Instance.GetAllData();
                HeroLvUpData needShowSelect = null;
                HeroLvUpData inProDuration = HeroLvUpDataManager.Instance.GetDataByBlockType(heroData.InProgressLearnBlock);
                // Takes the first entry whose block is neither learned already nor in progress.
                // needShowSelect is always null at that point, so the loop stops at the first such
                // entry.
                for (int i = 0; i < heroLvUpDataList.Count; ++i)
                {
                    if (heroData.AddBlockType.Contains(heroLvUpDataList[i].LearnBlockType))
                    {
                        continue;
                    }

                    if (heroData.InProgressLearnBlock == heroLvUpDataList[i].LearnBlockType)
                    {
                        continue;
                    }

                    if (needShowSelect == null)
                    {
                        needShowSelect = heroLvUpDataList[i];
                        break;
                    }
                }

                bool isTimeUp = false;
                if (heroData.InProgressLearnBlock != BlockType.None && inProDuration != null)
                {
                    // m is the required time in minutes for the current LearnProgress step, and c
                    // is the negated TotalMinutes returned by GetLeftTime for StartLearnTime. For
                    // example, with NeedHour 2 (m = 120), StartLearnMin 300, c = 30 and NowMin 50,
                    // nowMin is 80, which is below 120: isTimeUp becomes true and no mark is
                    // shown. With NowMin 100, nowMin is 130 and the mark is shown.
                    int m = (int)(inProDuration.NeedHour[(int)heroData.LearnProgress] * 60);
                    if (heroData.StartLearnMin > 0)
                    {
                        TimeSpan span = TimeManager.Instance.GetLeftTime(heroData.StartLearnTime);
                        int c = (int)(-span.TotalMinutes);
                        if (c < heroData.StartLearnMin)
                        {
                            int nowMin = heroData.NowMin + c;
                            if (nowMin < m)
                            {
                                isTimeUp = true;
                            }
                        }
                    }

                    // The mark is shown here whenever the checks above did not set isTimeUp, which
                    // includes every case where StartLearnMin is 0 or less.
                    if (!isTimeUp)
                    {
                        re = NewMaskShowType.PointMask;
                    }
                }
                else if (needShowSelect != null && UserDataManager.Instance.UserLevelData.CurrentLevelIndex >= needShowSelect.NeedLevel)
                {
                    re = NewMaskShowType.PointMask;
                }
            }
            return re;
        }

        private NewMaskShowType GetCharRewardNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (CharRewardDataManager.Instance.IsAnyRewardCanGet())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }
        /// <summary>
        /// Looks only at usable characters that the player does not own yet, and marks when the
        /// owned piece count is above zero and reaches the NeedCount of the piece data. The first
        /// such character ends the search.
        /// </summary>
        private NewMaskShowType GetCharStoreNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.CharStore))
            {
                List<int> list = CharacterDataManager.Instance.GetAllCanUseCharacter();
                for (int i = 0; i < list.Count; ++i)
                {
                    int dataid = list[i];
                    GameCharacterData data = UserDataManager.Instance.UserCharacterData.GetCharacterHad(dataid);
                    if (data == null)
                    {
                        UserItemData item = UserDataManager.Instance.UserPackageData.GetPieceCountByCharId(dataid);
                        if (item != null && item.Count > 0 && item.Count >= item.Data.GetPieceData().NeedCount)
                        {
                            re = NewMaskShowType.PointMask;
                            break;
                        }
                    }
                }
            }
            return re;
        }

        private NewMaskShowType GetCompoundItemNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UserDataManager.Instance.UserPackageData.IsHadItemCanCompound())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }
        private NewMaskShowType GetDailyTaskNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UserDataManager.Instance.UserInfoData.IsAnyDailyTaskComplete())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }
        private NewMaskShowType GetDivCardNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.Divination) && !UserDataManager.Instance.UserInfoData.IsHadDivCard())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }
        private NewMaskShowType GetFreeCallNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UserDataManager.Instance.UserCurrencyData.IsFreeCallReady())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }
        private NewMaskShowType GetFriendNoticeNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UserDataManager.Instance.UserNoticeBoxData.HadNewFriendNotice())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }

        /// <summary>
        /// Besides the returned mark, this evaluator rebuilds the per-character and per-block
        /// caches read by IsCharHadNewEquip and IsBlockTypeHadNewEquip. It clears them first, so
        /// characters that no longer qualify drop out.
        /// </summary>
        private NewMaskShowType GetNewEquipNewMaskType()
        {
            m_CharHadNewEquip.Clear();
            m_BlockTypeHadNewEquip.Clear();
            NewMaskShowType re = NewMaskShowType.NoMask;
            // On-battle and off-battle characters are scanned with the same logic. A block type is
            // recorded once, and BlockType.None is never recorded.
            List<GameCharacterData> onList = UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
            for (int i = 0; i < onList.Count; ++i)
            {
                bool isHadNewEquip = UserDataManager.Instance.UserPackageData.IsCharacterHadNewEquip(onList[i]);
                if (isHadNewEquip)
                {
                    m_CharHadNewEquip[(int)onList[i].DataId] = true;
                    BlockType blockType = onList[i].GetWeaponBlockType();
                    if (blockType != BlockType.None && !m_BlockTypeHadNewEquip.Contains(blockType))
                    {
                        m_BlockTypeHadNewEquip.Add(blockType);
                    }
                    re = NewMaskShowType.PointMask;
                }
            }

            List<GameCharacterData> list = UserDataManager.Instance.UserCharacterData.OffBattleCharacter;
            for (int i = 0; i < list.Count; ++i)
            {
                bool isHadNewEquip = UserDataManager.Instance.UserPackageData.IsCharacterHadNewEquip(list[i]);
                if (isHadNewEquip)
                {
                    m_CharHadNewEquip[(int)list[i].DataId] = true;
                    BlockType blockType = list[i].GetWeaponBlockType();
                    if (blockType != BlockType.None && !m_BlockTypeHadNewEquip.Contains(blockType))
                    {
                        m_BlockTypeHadNewEquip.Add(blockType);
                    }
                    re = NewMaskShowType.PointMask;
                }
            }
            return re;
        }

        private NewMaskShowType GetOnBattleNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UserDataManager.Instance.UserCharacterData.IsOnBattleHadNewMask())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }

        private NewMaskShowType GetSevenDayRewardNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UserDataManager.Instance.UserCurrencyData.IsSevenDayRewardCanGet())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }
        private NewMaskShowType GetSignNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UserDataManager.Instance.UserCurrencyData.IsHadSign())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }
        private NewMaskShowType GetStarQuestNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            // Marks when any quest returned by GetNowQuestData is in the CanReward state; an empty
            // dictionary gives no mark.
            Dictionary<LevelScene, UserStarQuestData> quest = StarQuestDataManager.Instance.GetNowQuestData();
            foreach (var item in quest)
            {
                if (item.Value.Type == UIRewardType.CanReward)
                {
                    re = NewMaskShowType.PointMask;
                    break;
                }
            }
            return re;
        }

        private NewMaskShowType GetSystemNoticeNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UserDataManager.Instance.UserNoticeBoxData.HadNewSystemNotice())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }
        /// <summary>
        /// Marks when the Wanted feature is unlocked and the configured WantedCanPlayTime is
        /// greater than the stored WantedStartTime.
        /// </summary>
        private NewMaskShowType GetWantedNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.Wanted))
            {
                int startTime = UserDataManager.Instance.UserInfoData.WantedStartTime;
                int m_WantedCanPlayTime = GameConfigDataManager.Instance.WantedCanPlayTime;
                if (m_WantedCanPlayTime > startTime)
                {
                    re = NewMaskShowType.PointMask;
                }
            }
            return re;
        }

        /// <summary>
        /// Same comparison as the Wanted evaluator, using the week-battle values, and it also
        /// requires CheckWeekBattleData to pass.
        /// </summary>
        private NewMaskShowType GetWeekBattleNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.WeekBattle))
            {
                if (ActiveDataManager.Instance.CheckWeekBattleData())
                {
                    int startTime = UserDataManager.Instance.UserInfoData.WeekBattleStartTime;
                    int m_WantedCanPlayTime = GameConfigDataManager.Instance.WeekBattleCanPlayTime;
                    if (m_WantedCanPlayTime > startTime)
                    {
                        re = NewMaskShowType.PointMask;
                    }
                }
            }
            return re;
        }
        /// <summary>
        /// IsAnyFruitCanGet is asked only when no fruit can be planted; either condition is enough
        /// for a mark.
        /// </summary>
        private NewMaskShowType GetWorldTreeNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            bool isHadNewFruit = UserDataManager.Instance.UserInfoData.IsMingFruitCanPlant();
            if (!isHadNewFruit)
            {
                isHadNewFruit = UserDataManager.Instance.UserInfoData.IsAnyFruitCanGet();
            }
            if (isHadNewFruit)
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }

        private NewMaskShowType GetSpeLoginRewardNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UserDataManager.Instance.UserCurrencyData.IsSpeLoginRewardCanGet())
            {
                re = NewMaskShowType.PointMask;
            }
            return re;
        }

        /// <summary>
        /// Only the windows from hour 14 up to 17 (value 1) and from hour 19 up to 22 (value 10)
        /// can mark, and only when that value is greater than GetSlotType. For example, at 15:00 a
        /// slot type of 0 marks and 1 does not; at 20:00 a slot type of 1 marks and 10 does not.
        /// Outside both windows the range stays 0 and nothing is marked.
        /// </summary>
        private NewMaskShowType GetSlotNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (ActiveDataManager.Instance.IsActiveOpen(ActiveType.Slot,true))
            {
                int range = 0;
                DateTime now = TimeManager.Instance.GetTimeNow();
                if (now.Hour >= 14 && now.Hour < 17)
                {
                    range = 1;
                }
                else if (now.Hour >= 19 && now.Hour < 22)
                {
                    range = 10;
                }
                if (range != 0)
                {
                    int slotType = UserDataManager.Instance.UserInfoData.GetSlotType();
                    if (range > slotType)
                    {
                        re = NewMaskShowType.PointMask;
                    }
                }
            }
            return re;
        }

        /// <summary>
        /// Needs both conditions: the play count must be below the configured AdCanPlayTime, and
        /// isAdCanPlay must report true.
        /// </summary>
        private NewMaskShowType GetAdNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            int adPlayed = UserDataManager.Instance.UserInfoData.AdHadPlayTime;
            int canPlay = GameConfigDataManager.Instance.AdCanPlayTime;
            if (adPlayed < canPlay)
            {
                if (UserDataManager.Instance.UserInfoData.isAdCanPlay())
                {
                    re = NewMaskShowType.PointMask;
                }
            }
            return re;
        }

        private NewMaskShowType GetDivFirstOpenNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (IsFirstOpenPanelMask(NewMaskType.DivFirstOpen) && UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.Divination))
            {
                re = NewMaskShowType.FxMask;
            }
            return re;

        }

        /// <summary>
        /// The Wanted first-open effect shows after unlock if either a new wanted enemy exists or
        /// the panel has not been opened before, going by IsPanelFirstOpen.
        /// </summary>
        private NewMaskShowType GetWantedFirstOpenNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.Wanted))
            {
                if (UserDataManager.Instance.UserLevelData.HadNewWantedEnemy || IsFirstOpenPanelMask(NewMaskType.WantedFirstOpen))
                {
                    re = NewMaskShowType.FxMask;
                }
            }
            return re;
        }

        private NewMaskShowType GetWeekBattleFirstOpenNewMaskType()
        {
            NewMaskShowType re = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.WeekBattle))
            {
                if (ActiveDataManager.Instance.CheckWeekBattleData())
                {
                    if (UserDataManager.Instance.UserLevelData.HadNewWeekBattle)
                    {
                        re = NewMaskShowType.FxMask;
                    }
                }
            }
            return re;
        }

        /// <summary>
        /// Despite its name, nextlv holds the current energy level, and the data for nextlv + 1 is
        /// the target. Both rows must exist, so at the last level the result is false. For example,
        /// if the next row needs Coin 500 and the player has 600 coins, the result is true; a Level
        /// row is compared with CurrentLevelIndex instead.
        /// </summary>
        public bool IsEnergyCanLvUp()
        {
            bool isCanLvUp = false;
            int nextlv = (int)UserDataManager.Instance.UserCurrencyData.EnergyLv;
            EnergyLvData nowData = EnergyLvDataManager.Instance.GetData(nextlv);
            EnergyLvData nextLvData = EnergyLvDataManager.Instance.GetData(nextlv + 1);
            if (nowData != null && nextLvData != null)
            {
                if (nextLvData.UnLockType == UnLockEnergyLvType.Coin && UserDataManager.Instance.UserCurrencyData.Coin >= nextLvData.UnLockValue
                    || nextLvData.UnLockType == UnLockEnergyLvType.Level && UserDataManager.Instance.UserLevelData.CurrentLevelIndex >= nextLvData.UnLockValue)
                {
                    isCanLvUp = true;
                }
            }

            return isCanLvUp;
        }

        /// <summary>
        /// Answers from the cache filled by GetNewEquipNewMaskType, so it reports false until that
        /// evaluator has run.
        /// </summary>
        public bool IsCharHadNewEquip(int charid)
        {
            bool isHadNew = false;
            if (m_CharHadNewEquip.ContainsKey(charid))
            {
                isHadNew = m_CharHadNewEquip[charid];
            }
            return isHadNew;
        }

        public bool IsBlockTypeHadNewEquip(BlockType type)
        {
            bool isHadNew = false;
            isHadNew = m_BlockTypeHadNewEquip.Contains(type);
            return isHadNew;
        }

        public bool IsFirstOpenPanelMask(NewMaskType type)
        {
            return UserDataManager.Instance.UserInfoData.IsPanelFirstOpen(type);
        }

        /// <summary>
        /// Puts every panel recorded as hidden back on screen before both tracking lists are
        /// emptied, so no panel stays off screen after the reset.
        /// </summary>
        public void ClearUIList()
        {
            m_PanelList.Clear();
            for (int i = 0; i < m_PanelRelation.Count; ++i)
            {
                ShowScreenPanel(m_PanelRelation[i].CloseUI, true);
            }
            m_PanelRelation.Clear();
        }

        /// <summary>
        /// Restores the panel that was hidden when this type was enqueued, after data.CloseTime
        /// when animation data is given. It then removes the last occurrence of the type from the
        /// stack and re-evaluates the world view. The restore part runs only for world-covering
        /// types and only while more than one entry remains.
        /// </summary>
        public void DeQueueUI(UIPanelType type ,UIAnimationData data)
        {
            if (IsHideWorldMain(type))
            {
                if (m_PanelList.Count > 1)
                {
                    for (int i = 0; i < m_PanelRelation.Count; ++i)
                    {
                        if (m_PanelRelation[i].OpenUI == type)
                        {
                            UIPanelType showtype = m_PanelRelation[i].CloseUI;
                            if (data != null)
                            {
                                UnityTimer.Instance.StartTimer(data.CloseTime, () =>
                                {
                                    ShowScreenPanel(showtype, true);
                                });
                            }
                            else
                            {
                                ShowScreenPanel(showtype, true); 
                            }
                            // Only the first matching relation is used and removed. If the same
                            // type was enqueued twice, each dequeue releases one relation.
                            m_PanelRelation.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            // Searches from the top, so if the type appears more than once, the most recent entry
            // is removed.
            if (m_PanelList.Count > 0)
            {
                for (int i = m_PanelList.Count - 1; i >= 0; --i)
                {
                    if (m_PanelList[i] == type)
                    {
                        m_PanelList.RemoveAt(i);
                        break;
                    }
                }
            }
            RefreshWorldMap(data);
        }

        /// <summary>
        /// When a world-covering type is pushed, the topmost world-covering panel above index 0 is
        /// moved off screen and paired with the new type. For example, with [X, StorePanel],
        /// pushing CharSystemPanel hides StorePanel, records the pair (StorePanel, CharSystemPanel)
        /// and gives [X, StorePanel, CharSystemPanel]. Returns true only when a panel was hidden.
        /// </summary>
        public bool EnQueueUI(UIPanelType type,UIAnimationData data = null)
        {
            bool Re = false;
            if (IsHideWorldMain(type))
            {
                if (m_PanelList.Count > 1)
                {
                    for (int i = m_PanelList.Count - 1; i > 0; --i)
                    {
                        if (IsHideWorldMain(m_PanelList[i]))
                        {
                            ShowScreenPanel(m_PanelList[i], false);
                            UIRelation relation = new UIRelation();
                            relation.CloseUI = m_PanelList[i];
                            relation.OpenUI = type;
                            m_PanelRelation.Add(relation);
                            Re = true;
                            break;
                        }
                    }
                }
            }
            m_PanelList.Add(type);
            RefreshWorldMap(data);
            return Re;
        }

        /// <summary>
        /// Runs only in the World level. If any entry above index 0 covers the world, it hides the
        /// main UI and, after data.OpenTime when given, the world camera. Otherwise it shows the
        /// world again and cancels any pending delayed hide. An empty stack changes nothing.
        /// </summary>
        private void RefreshWorldMap(UIAnimationData data)
        {
            if (LevelManager.Instance.CurrentLevel == Level.World)
            {
                if (m_PanelList.Count > 1)
                {
                    bool isAllPanelHadHideWorldMap = false;
                    for (int i = m_PanelList.Count - 1; i > 0; --i)
                    {
                        if (IsHideWorldMain(m_PanelList[i]))
                        {
                            ShowMainUIAnim(false);
                            if (data != null)
                            {
                                HideWorldCamera(true, data.OpenTime);
                            }
                            else
                            {
                                HideWorldCamera(true);
                            }
                            isAllPanelHadHideWorldMap = true;
                            break;
                        }
                    }
                    if (!isAllPanelHadHideWorldMap)
                    {
                        // HideWorldCamera returns true only when the state really changes, so the
                        // main UI animation is not restarted while the world is already visible.
                        if (HideWorldCamera(false))
                        {
                            UnityTimer.Instance.Stop(m_ShowMainUIOffsetPID);
                            ShowMainUIAnim(true);
                        }
                    }
                }
                else if (m_PanelList.Count == 1)
                {
                    if (HideWorldCamera(false))
                    {
                        UnityTimer.Instance.Stop(m_ShowMainUIOffsetPID);
                        ShowMainUIAnim(true);
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as RefreshWorldMap: index 0 is skipped, so a world-covering type sitting alone
        /// at the bottom does not count.
        /// </summary>
        public bool IsThereHadUICanHideWorld()
        {
            bool Re = false;
            for (int i = m_PanelList.Count - 1; i > 0; --i)
            {
                if (IsHideWorldMain(m_PanelList[i]))
                {
                    Re = true;
                    break;
                }
            }
            return Re;
        }

        /// <summary>
        /// Acts only in the World level and only on a real change of state. With a positive delay,
        /// the event is sent from a timer whose handle is kept in m_ShowMainUIOffsetPID so that it
        /// can be stopped later.
        /// </summary>
        private bool HideWorldCamera(bool ishide,float delay = 0)
        {
            bool re = false;
            if (LevelManager.Instance.CurrentLevel == Level.World && m_IsMainCameraHide != ishide)
            {
                m_IsMainCameraHide = ishide;
                if (delay > 0)
                {
                    m_ShowMainUIOffsetPID = UnityTimer.Instance.StartTimerInPID(delay, () =>
                    {
                        FireHideWorldCameraEvent(ishide);
                    });
                }
                else
                {
                    FireHideWorldCameraEvent(ishide);
                }
                re = true;
            }
            return re;
        }

        /// <summary>
        /// Always sends two events with opposite flags: hiding the world camera also asks for the
        /// main UI to be hidden, and the reverse.
        /// </summary>
        private void FireHideWorldCameraEvent(bool ishide)
        {
            HideWorldCameraArg arg = new HideWorldCameraArg();
            arg.isHide = ishide;
            EventSystem.Instance.FireHideWorldCameraEvent(this, arg);

            ShowMainUIArg arg2 = new ShowMainUIArg();
            arg2.isShow = !ishide;
            EventSystem.Instance.FireShowMainUIEvent(this,arg2);
        }

        /// <summary>
        /// Handler for RefreshGameUICameraEvent. A non-null camera becomes the render camera of all
        /// four canvases and the fallback camera is switched off; a null camera switches the
        /// fallback on and assigns it instead.
        /// </summary>
        public void RefreshMainCamera(object obj , RefreshGameUICameraArg gameUICameraArg)
        {
            Camera cam = gameUICameraArg.mainCamera;
            if(cam != null){
                m_Canvas.worldCamera = cam;
                m_FrontCanvas.worldCamera = cam;
                m_TopCanvas.worldCamera = cam;
                m_HigherCanvas.worldCamera = cam;
                m_CommonUICamera.enabled = false;
            } else {
                m_CommonUICamera.enabled = true;
                m_Canvas.worldCamera = m_CommonUICamera;
                m_FrontCanvas.worldCamera = m_CommonUICamera;
                m_TopCanvas.worldCamera = m_CommonUICamera;
                m_HigherCanvas.worldCamera = m_CommonUICamera;
            }
        }

        

        void InitVersion()
        {
            string versionEx = string.Empty;
        
            versionEx = "-R";
           
            versionNO.text = string.Format("{0}.{1}{2}-{3}", BuildUtility.GetMajorVersion(), BuildUtility.GetResVersion(), versionEx, BuildUtility.GetVersionCode());
        }

        /// <summary>
        /// Gives the three upper canvases distinct plane distances, each 0.1 further in the
        /// negative direction: front -1, higher -1.1, top -1.2.
        /// </summary>
        void InitCanvasDistance()
        {
            m_FrontCanvas.planeDistance = -1f;
            m_HigherCanvas.planeDistance = -1.1f;
            m_TopCanvas.planeDistance = -1.2f;
        }

        /// <summary>
        /// Converts the pixel width of the main canvas to canvas units. For example, 1704 pixels at
        /// a scale factor of 2 gives 852.
        /// </summary>
        void InitCanvasWidth()
        {
            m_CanvasWidth = m_Canvas.pixelRect.width / CanvasScaler;
        }

        void InitPanelDic()
        {
            m_PanelDic.Add(UIPanelType.NewCharPanel, null);
            m_PanelDic.Add(UIPanelType.GetRewardPanel, null);
        }

        /// <summary>
        /// Returns null when the type is not cached, not loaded, or not of type T, so callers that
        /// skip CheckScript must test for null.
        /// </summary>
        private T GetPanelScript<T>(UIPanelType type) where T : UIPanelBase
        {
            T re = null;
            if (m_PanelDic.ContainsKey(type))
            {
                re = m_PanelDic[type] as T;
            }
            return re;
        }

        /// <summary>
        /// Hides a panel by moving it to a far local position instead of deactivating it, so its
        /// state and active flag stay as they are; passing true moves it back to the origin.
        /// </summary>
        private void ShowScreenPanel(UIPanelType type, bool isShow)
        {
            Vector3 v = new Vector3(1000000, 1000000, 0);
            if (isShow)
            {
                v = Vector3.zero;
            }
            if (m_PanelDic.ContainsKey(type))
            {
                UIPanelBase panel = m_PanelDic[type];
                if (panel != null)
                {
                    panel.transform.localPosition = v;
                }
            }
        }

        /// <summary>
        /// Releases both overlays and the confirm box, then closes every shown panel directly.
        /// Close callbacks are cleared first, so closing everything does not run the callbacks that
        /// would normally follow a close.
        /// </summary>
        public void CloseAllUI()
        {
            LockScreen(false);
            ScreenLoading(false);
            CloseConBox();
            foreach (var item in m_PanelDic)
            {
                if (item.Value != null && item.Value.IsPanelShow)
                {
                    item.Value.SetCloseCallBack(null);
                    item.Value.ClosePanelDirect();
                }
            }

        }

        /// <summary>
        /// Destroys only cached panels that are neither shown nor active. Their keys are collected
        /// first and set to null after the loop, so the dictionary is not changed while it is being
        /// enumerated; a later CheckScript then reloads them.
        /// </summary>
        public void ClearAllUI()
        {
            List<UIPanelType> list = new List<UIPanelType>();
            foreach (var item in m_PanelDic)
            {
                if (item.Value != null && !item.Value.IsPanelShow && !item.Value.gameObject.activeSelf)
                {
                    GameObject.Destroy(item.Value.gameObject);
                    list.Add(item.Key);
                }
            }
            for (int i = 0; i < list.Count; ++i)
            {
                m_PanelDic[list[i]] = null;
            }
        }

        public void CacheUI(UIPanelType type)
        {
            StartCoroutine(CacheUICor(type));
        }

        /// <summary>
        /// Pre-instantiates a panel that is not loaded yet: it loads it active, waits one frame,
        /// then deactivates it. A panel that is already cached is left untouched.
        /// </summary>
        private IEnumerator CacheUICor(UIPanelType type)
        {
            if (!m_PanelDic.ContainsKey(type))
            {
                m_PanelDic[type] = null;
            }

            if (m_PanelDic[type] == null)
            {
                if (CheckScript(type, true))
                {
                    yield return 1;
                    m_PanelDic[type].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Does nothing while a tutorial runs. Character items open CharInfoPanel and every other
        /// item type opens ItemInfoPanel, which is the only type on the top canvas.
        /// </summary>
        public void OpenItemInfo(EquipItemData data)
        {
            if (!InTutorial)
            {
                if (data.ItemData.ItemType == ItemType.Character)
                {
                    if (CheckScript(UIPanelType.CharInfoPanel))
                    {
                        GetPanelScript<CharInfoPanel>(UIPanelType.CharInfoPanel).RefreshPanel(data);
                    }
                }
                else
                {
                    if (CheckScript(UIPanelType.ItemInfoPanel))
                    {
                        GetPanelScript<ItemInfoPanel>(UIPanelType.ItemInfoPanel).RefreshPanel(data);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the item data in an EquipItemData with EquipState.None and -1; an unknown id opens
        /// nothing.
        /// </summary>
        public void OpenItemInfo(int itemid)
        {
            ItemData data = ItemDataManager.Instance.GetData(itemid);
            if (data != null)
            {
                OpenItemInfo(new EquipItemData(data,EquipState.None,-1));
            }
        }

        public void OpenNewChar(ItemData data,UserItemData changeTopieceData,Callback closecallback = null)
        {
            if (CheckScript(UIPanelType.NewCharPanel))
            {
                GetPanelScript<NewCharPanel>(UIPanelType.NewCharPanel).RefreshPanel(data, changeTopieceData, closecallback);
            }
        }

        /// <summary>
        /// A single id becomes both CurrentLevel and LastNormalLevel before the normal level panel
        /// opens. Two or more ids open the high-level panel with the whole list, and an empty list
        /// does nothing.
        /// </summary>
        public void StartLevel(List<int> levelid)
        {
            if (levelid.Count == 1)
            {
                GameManager.Instance.CurrentLevel = levelid[0];
                GameManager.Instance.LastNormalLevel = GameManager.Instance.CurrentLevel;
                OpenLevelPanel();
            }
            else if (levelid.Count > 0)
            {
                OpenHighLevelPanel(levelid);
            }
        }

        public void StartLevel(int levelid)
        {
            GameManager.Instance.CurrentLevel = levelid;
            GameManager.Instance.LastNormalLevel = GameManager.Instance.CurrentLevel;
            OpenLevelPanel();
        }

        /// <summary>
        /// If the panel cannot be loaded, the screen lock is released, so a lock set before the
        /// request does not remain.
        /// </summary>
        private void OpenHighLevelPanel(List<int> levelid)
        {
            if (CheckScript(UIPanelType.HighLevelPanel))
            {
                GetPanelScript<HighLevelPanel>(UIPanelType.HighLevelPanel).InitPanel(levelid);
            }
            else
            {
                LockScreen(false);
            }
        }

        public void OpenLevelPanel()
        {
            if (CheckScript(UIPanelType.LevelPanel))
            {
                GetPanelScript<LevelPanel>(UIPanelType.LevelPanel).InitPanel();
            }
            else
            {
                LockScreen(false);
            }
        }

        public void OpenQuickGainPanel(int itemid, UIPanelType type)
        {
            if (CheckScript(UIPanelType.QuickGainPanel))
            {
                GetPanelScript<QuickGainPanel>(UIPanelType.QuickGainPanel).InitPanel(itemid,type);
            }
        }

        /// <summary>
        /// Requires server time. If the store is already showing, it only switches to the requested
        /// tab; otherwise it loads and initialises the store. The result is true whenever server
        /// time exists, whichever branch ran.
        /// </summary>
        public bool OpenStorePanel(StoreType DefaultType = StoreType.Cash)
        {
            bool  b = false;
            if (TimeManager.Instance.HadServerTime())
            {
                if (IsStorePanelShow())
                {
                    GetPanelScript<StorePanel>(UIPanelType.StorePanel).m_ToggleManager.ToggleClick((int)DefaultType);
                }
                else if (CheckScript(UIPanelType.StorePanel))
                {
                    GetPanelScript<StorePanel>(UIPanelType.StorePanel).InitPanel(DefaultType);
                }
                b = true;
            }
            else
            {
                ShowMessage(StringType.NeedNetWork);
            }
            return b;
        }

        public bool IsStorePanelShow()
        {
            return IsPanelOpen(UIPanelType.StorePanel);
        }

        /// <summary>
        /// Informs an open store of the purchase and then queues the coin reward, so the reward
        /// appears only after the blocking panels close.
        /// </summary>
        public void OpenStoreBuySuccess(StoreCoinData data, int addcount)
        {
            if (IsPanelOpen(UIPanelType.StorePanel))
            {
                GetPanelScript<StorePanel>(UIPanelType.StorePanel).BuySuccessCallBack(data);
            }

            OpenGetRewardPanel(new UserItemData(GameUtility.CoinItemId, addcount));
        }

        /// <summary>
        /// Every item is queued only if the reward panel can be loaded; the display itself happens
        /// later in Update.
        /// </summary>
        public void OpenGetRewardPanel(List<UserItemData> data, bool isdoubledrop = false)
        {
            if (CheckScript(UIPanelType.GetRewardPanel))
            {
                for (int i = 0; i < data.Count; ++i)
                {
                    GetRewardItem item = new GetRewardItem();
                    item.data = data[i];
                    item.isDoubleDrop = isdoubledrop;
                    m_RewardList.Enqueue(item);
                }
            }
        }

        private void OpenGetRewardPanelImmediater(GetRewardItem data)
        {
            if (CheckScript(UIPanelType.GetRewardPanel))
            {
                GetPanelScript<GetRewardPanel>(UIPanelType.GetRewardPanel).InitPanel(data);
            }
        }

        /// <summary>
        /// A gift box is replaced by its contents. With a count above 1, each content count is
        /// multiplied, so three boxes holding 5 coins each queue 15 coins. Other items are queued
        /// directly without piece data.
        /// </summary>
        public void OpenGetRewardPanel(UserItemData data, bool isdoubledrop = false)
        {
            //当前获取物品为宝箱
            if (data.Data.ItemType == ItemType.GiftBox)
            {
                if (data.Count > 1)
                {
                    List<UserItemData> list = data.Data.GetGiftBoxHad();
                    list.ForEach((s) =>
                    {
                        s.Count = s.Count * data.Count;
                    });

                    OpenGetRewardPanel(list,isdoubledrop);
                }
                else
                {
                    OpenGetRewardPanel(data.Data.GetGiftBoxHad(),isdoubledrop);
                }
            }
            else
            {
                if (CheckScript(UIPanelType.GetRewardPanel))
                {
                    GetRewardItem item = new GetRewardItem();
                    item.data = data;
                    item.pieceData = null;
                    item.isDoubleDrop = isdoubledrop;
                    m_RewardList.Enqueue(item);
                }
            }
        }

        /// <summary>
        /// While the new-character panel is active, the reward panel is shown at once, bypassing
        /// the queue; otherwise it is queued, because Update would hold it until NewCharPanel
        /// closes.
        /// </summary>
        public void OpenGetRewardForSharedReward(UserItemData data)
        {
            if (IsPanelOpen(UIPanelType.NewCharPanel))
            {
                GetRewardItem item = new GetRewardItem();
                item.data = data;
                item.pieceData = null;
                item.isDoubleDrop = false;
                OpenGetRewardPanelImmediater(item);
            }
            else
            {
                OpenGetRewardPanel(data);
            }
        }

        /// <summary>
        /// Queues without calling CheckScript first, unlike the other enqueue paths.
        /// </summary>
        public void OpenGetRewardPanel(UserItemData data, UserItemData changetopiece)
        {
            GetRewardItem item = new GetRewardItem();
            item.data = data;
            item.pieceData = changetopiece;
            item.isDoubleDrop = false;
            m_RewardList.Enqueue(item);
        }

        /// <summary>
        /// With no callback given, the OK button simply closes the box.
        /// </summary>
        public void OpenConBox(string message)
        {
            OpenConBox(message, new Callback(CloseConBox));
        }

        public void OpenConBox(StringType stringtype, Callback okcallback)
        {
            OpenConBox(GameUtility.GetString(stringtype), okcallback);
        }

        /// <summary>
        /// A confirm box that is already showing is reused and given the new message and callback;
        /// otherwise it is loaded first.
        /// </summary>
        public void OpenConBox(string message, Callback okcallback)
        {
            ConfBoxPanel m_Box = GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel);
            if (m_Box != null && m_Box.IsPanelShow)
            {
                m_Box.Open(message, okcallback);
            }
            else if (CheckScript(UIPanelType.ConfBoxPanel))
            {
                GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel).Open(message, okcallback);
            }
        }

        public void OpenConBox(string message, Callback<object> okcallback, object arg)
        {
            if (CheckScript(UIPanelType.ConfBoxPanel))
            {
                GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel).Open(message, okcallback, arg);
            }
        }

        public void OpenConBox(string message, Callback okcallback ,Callback cancelcallback)
        {
            if (CheckScript(UIPanelType.ConfBoxPanel))
            {
                GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel).Open(message, okcallback, cancelcallback);
            }
        }

        public void OpenExitGameConBox(string message, Callback okcallback)
        {
            OpenConBox(message, GameUtility.GetString(StringType.ConBox_ExitGameOkText), GameUtility.GetString(StringType.ConBox_ExitGameCancelText), okcallback);
        }

        public void OpenConBox(string msg, string okbuttontext, string cancelbuttontext, Callback okcallback)
        {
            if (CheckScript(UIPanelType.ConfBoxPanel))
            {
                GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel).Open(msg, okbuttontext, cancelbuttontext, okcallback);
            }
        }

        public void CloseConBox()
        {
            ConfBoxPanel panel = GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel);
            if (panel != null)
            {
                panel.ClosePanel();
            }
        }

        public void ShowMessage(string message)
        {
            if (CheckScript(UIPanelType.MessagePanel))
            {
                GetPanelScript<MessagePanel>(UIPanelType.MessagePanel).Open(message);
            }
        }

        public void ShowMessage(StringType type)
        {
            string s = GameUtility.GetString(type);
            ShowMessage(s);
        }

        /// <summary>
        /// Sets the close callback before showing and initialising the panel, so the callback is in
        /// place if the panel closes during its own setup.
        /// </summary>
        public void OnOpenEnergyPanel(Callback closecallback)
        {
            if (CheckScript(UIPanelType.EnergyPanel))
            {
                EnergyPanel panel = GetPanelScript<EnergyPanel>(UIPanelType.EnergyPanel);
                panel.SetCloseCallBack(closecallback);
                panel.ShowPanel(UIPanelType.EnergyPanel, true, true);
                panel.InitPanel();
            }
        }

        public void OpenBuyItemPanel(StoreItemData data, Callback buySuccessCallBack = null, Callback closeCallBack = null,bool openfrombattle = false)
        {
            if (CheckScript(UIPanelType.BuyItemPanel))
            {
                BuyItemPanel panel = GetPanelScript<BuyItemPanel>(UIPanelType.BuyItemPanel);
                panel.SetCloseCallBack(closeCallBack);
                panel.InitPanel(data, buySuccessCallBack, openfrombattle);
            }
        }

        public void OpenBuyItemPanel(StoreCashData data, Callback buySuccessCallBack = null, Callback closeCallBack = null)
        {
            if (CheckScript(UIPanelType.BuyItemPanel))
            {
                BuyItemPanel panel = GetPanelScript<BuyItemPanel>(UIPanelType.BuyItemPanel);
                panel.SetCloseCallBack(closeCallBack);
                panel.InitPanel(data, buySuccessCallBack);
            }
        }

        public void OpenBuyItemPanel(StoreGiftBoxData data, Callback buySuccessCallBack = null, Callback closeCallBack = null)
        {
            if (CheckScript(UIPanelType.BuyItemPanel))
            {
                BuyItemPanel panel = GetPanelScript<BuyItemPanel>(UIPanelType.BuyItemPanel);
                panel.SetCloseCallBack(closeCallBack);
                panel.InitPanel(data, buySuccessCallBack);
            }
        }

        /// <summary>
        /// Clears the close callback before closing, so closing from code does not run the callback
        /// supplied when the panel was opened.
        /// </summary>
        public void CloseBuyItemPanel()
        {
            BuyItemPanel panel = GetPanelScript<BuyItemPanel>(UIPanelType.BuyItemPanel);
            if (panel != null)
            {
                panel.SetCloseCallBack(null);
                panel.ClosePanel();
            }
        }

        public void OpenFriendRequestPanel(NoticeType type)
        {
            if (CheckScript(UIPanelType.FriendRequestPanel))
            {
                FriendRequestPanel panel = GetPanelScript<FriendRequestPanel>(UIPanelType.FriendRequestPanel);
                panel.InitPanel(type);
                panel.ShowPanel(UIPanelType.FriendRequestPanel, true, true);
            }
        }

        public void OpenRandomRewardPanel(UserItemData data, string text, bool isDoubleDrop, Callback closecallback = null)
        {
            if (CheckScript(UIPanelType.RandomRewardPanel))
            {
                RandomRewardPanel panel = GetPanelScript<RandomRewardPanel>(UIPanelType.RandomRewardPanel);
                panel.InitPanel(data, text, isDoubleDrop);
                panel.SetCloseCallBack(closecallback);
            }
        }

        public bool IsRewardPanelShow()
        {
            return IsPanelOpen(UIPanelType.GetRewardPanel);
        }

        public void OpenRandomRewardPanel(List<UserItemData> datalist, string text, bool isDoubleDrop, Callback closecallback = null)
        {
            if (CheckScript(UIPanelType.RandomRewardPanel))
            {
                RandomRewardPanel panel = GetPanelScript<RandomRewardPanel>(UIPanelType.RandomRewardPanel);
                panel.InitPanel(datalist, text, isDoubleDrop);
                panel.SetCloseCallBack(closecallback);
            }
        }

        public void OpenCoinNotEnoughPanel(OpenConxBoxType type = OpenConxBoxType.Default, int wantbuyitem = 0)
        {
            OpenConBox(StringType.CoinNotEnough, new Callback(CoinNotEnoughOkClick));
        }

        /// <summary>
        /// The confirm box closes only if the store actually opened; without server time, the store
        /// path shows a network message and leaves the box up.
        /// </summary>
        private void CoinNotEnoughOkClick()
        {
            if (OpenStorePanel(StoreType.Coin))
            {
                CloseConBox();
            }
        }

        public void OpenCashNotEnoughPanel(OpenConxBoxType type = OpenConxBoxType.Default, int wantbuyitem = 0)
        {
            OpenConBox(StringType.CashNotEnough, new Callback(CashNotEnoughOkClick));
        }

        private void CashNotEnoughOkClick()
        {
            if (OpenStorePanel(StoreType.Item))
            {
                CloseConBox();
            }
        }

        /// <summary>
        /// Activates the panel explicitly, because CheckScript leaves it inactive by default, and
        /// then passes the server values.
        /// </summary>
        public void OpenSyncSocialPanel(int serverprogress, int servercoin, int servercash)
        {
            if (CheckScript(UIPanelType.SyncSocialPanel))
            {
                SyncSocialPanel panel = GetPanelScript<SyncSocialPanel>(UIPanelType.SyncSocialPanel);
                panel.gameObject.SetActive(true);
                panel.Init(serverprogress,servercoin,servercash);
            }
        }

        public void CloseSyncSocialPanel()
        {
            SyncSocialPanel panel = GetPanelScript<SyncSocialPanel>(UIPanelType.SyncSocialPanel);
            if (panel != null)
            {
                panel.Close();
            }
        }

        public void OpenCallStorePanel(Callback closeCallback = null)
        {
            if (CheckScript(UIPanelType.CallStorePanel,true))
            {
                CallStorePanel panel = GetPanelScript<CallStorePanel>(UIPanelType.CallStorePanel);
                panel.InitPanel();
                panel.SetCloseCallBack(closeCallback);
            }
        }

        /// <summary>
        /// Returns true only when the panel was loaded and initialised. While the feature is
        /// locked, a message with the required level index is shown instead.
        /// </summary>
        public bool OpenDivinationPanel(Callback closeCallback = null)
        {
            bool opened = false;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.Divination))
            {
                if (CheckScript(UIPanelType.DivinationPanel, true))
                {
                    DivinationPanel panel = GetPanelScript<DivinationPanel>(UIPanelType.DivinationPanel);
                    panel.InitPanel();
                    panel.SetCloseCallBack(closeCallback);
                    opened = true;
                }
            }
            else
            {
                UnLockFuncData unfunc = UnLockFuncDataManager.Instance.FindDataByType(UnLockFuncType.Divination);
                ShowMessage(GameUtility.GetFormatString(StringType.UnLockFuncCloseTip, unfunc.NeedLevelIndex));
            }
            return opened;
        }

        public void OpenCharSystemPanel()
        {
            OpenCharSystemPanel(null);
        }

        public void OpenCharSystemPanel(Callback exitCallback)
        {
            if (CheckScript(UIPanelType.CharSystemPanel))
            {
                GetPanelScript<CharSystemPanel>(UIPanelType.CharSystemPanel).InitPanel(exitCallback);
            }
        }

        /// <summary>
        /// Server time is not required during a tutorial, so the tutorial can open this panel
        /// offline.
        /// </summary>
        public bool OpenLvUpSystemPanel(Callback closeCallback = null)
        {
            bool re = false;
            if (TimeManager.Instance.HadServerTime()||InTutorial)
            {
                if (CheckScript(UIPanelType.LvUpSystemPanel))
                {
                    LvUpSystemPanel panel = GetPanelScript<LvUpSystemPanel>(UIPanelType.LvUpSystemPanel);
                    panel.ShowPanelDirect(UIPanelType.LvUpSystemPanel,false);
                    panel.SetCloseCallBack(closeCallback);
                    
                    re = true;
                }
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.NeedNetWork);
            }

            return re;
        }

        public void OpenDebugPanel()
        {
        }

        public void OpenGameNoticePanel(UserNoticeData data)
        {
            if (CheckScript(UIPanelType.GameNoticePanel))
            {
                GameNoticePanel panel = GetPanelScript<GameNoticePanel>(UIPanelType.GameNoticePanel);
                panel.InitPanel(data);
            }
        }

        public void OpenSeedLvUpPanel(EquipItemData data, Callback successCallBack)
        {
            if (CheckScript(UIPanelType.SeedLvUpPanel))
            {
                SeedLvUpPanel panel = GetPanelScript<SeedLvUpPanel>(UIPanelType.SeedLvUpPanel);
                panel.InitPanel(data, successCallBack);
            }
        }

        public void OpenSeedLvUpPanel(WorldTreeFruit fruit)
        {
            if (CheckScript(UIPanelType.SeedLvUpPanel))
            {
                SeedLvUpPanel panel = GetPanelScript<SeedLvUpPanel>(UIPanelType.SeedLvUpPanel);
                panel.InitPanel(fruit);
            }
        }

        public void OpenCallPreViewPanel(CallStoreType type)
        {
            if (CheckScript(UIPanelType.CallPreViewPanel, true))
            {
                CallPreViewPanel panel = GetPanelScript<CallPreViewPanel>(UIPanelType.CallPreViewPanel);
                panel.InitPanel(type);
            }
        }
        /// <summary>
        /// Spawns the start effect under the front canvas, plays its sound, and hands the instance
        /// back to AssetManager.DeSpawn with 4.5 seconds; nothing happens if loading fails.
        /// </summary>
        public void ShowTimeLevelStartAnim()
        {
            GameObject time = AssetManager.Instance.LoadInstance("FX_Timebegin", m_FrontCanvas.transform, Vector3.zero, Vector3.zero, Vector3.one);
            if (time != null)
            {
                AudioManager.Instance.Play(AudioType.Audio_CountGo);
                AssetManager.Instance.DeSpawn(time, 4.5f);
            }
        }

        /// <summary>
        /// Compares the level index with the unlock data directly. The panel opens only when
        /// RandomWantedLevel returns a value above 0, and that value is stored as CurrentLevel
        /// first.
        /// </summary>
        public bool OpenWantedPanel()
        {
            bool re = false;
            UnLockFuncData unfuncData = UnLockFuncDataManager.Instance.FindDataByType(UnLockFuncType.Wanted);
            if (UserDataManager.Instance.UserLevelData.CurrentLevelIndex >= unfuncData.NeedLevelIndex)
            {
                GameManager.Instance.CurrentLevel =  LevelDataManager.Instance.RandomWantedLevel();
                if (GameManager.Instance.CurrentLevel > 0)
                {
                    OpenPanel<WantedPanel>(UIPanelType.WantedPanel);
                    re = true;
                }
            }
            else
            {
                string s = string.Format(GameUtility.GetString(StringType.UnLockFuncCloseTip), unfuncData.NeedLevelIndex);
                ShowMessage(s);
            }

            return re;
        }
        /// <summary>
        /// Requires server time, the feature unlock and valid week-battle data. Unlike the Wanted
        /// path, a random level of 0 is accepted here.
        /// </summary>
        public bool OpenWeekBattlePanel()
        {
            bool re = false;
            if (!TimeManager.Instance.HadServerTime())
            {
                ShowMessage(GameUtility.GetString(StringType.NeedNetWork));
                return re;
            }
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.WeekBattle))
            {
                if (ActiveDataManager.Instance.CheckWeekBattleData())
                {
                    GameManager.Instance.CurrentLevel = LevelDataManager.Instance.RandomWeekBattleLevel();
                    if (GameManager.Instance.CurrentLevel >= 0)
                    {
                        OpenPanel<WeekBattlePanel>(UIPanelType.WeekBattlePanel);
                        re = true;
                    }
                }
                else
                {
                    ActiveData nextesdata = ActiveDataManager.Instance.GetNextActiveDataByType(ActiveType.WeekBattle, true);
                    if (nextesdata != null)
                    {
                        // Shows the time left before the next week battle as whole hours plus
                        // minutes; for example, a span of 26 h 5 min is formatted as "26" and "5".
                        TimeSpan span = TimeManager.Instance.GetLeftTime(nextesdata.StartTime);
                        string s = string.Format(GameUtility.GetString(StringType.WeekBattle_LeftStartTime), ((int)span.TotalHours).ToString(), span.Minutes.ToString());
                        ShowMessage(s);
                    }
                    else
                    {
                        ShowMessage(GameUtility.GetString(StringType.UnOpen));
                    }
                }
            }
            else
            {
                UnLockFuncData unfuncData = UnLockFuncDataManager.Instance.FindDataByType(UnLockFuncType.WeekBattle);
                string s = string.Format(GameUtility.GetString(StringType.UnLockFuncCloseTip), unfuncData.NeedLevelIndex);
                ShowMessage(s);
            }
            return re;
        }

        public void OpenBuyTimePanel(int hadbuytime, int canbuytime, UIPanelType type, Callback successcallback)
        {
            if (CheckScript(UIPanelType.BuyTimePanel))
            {
                BuyTimePanel panel = GetPanelScript<BuyTimePanel>(UIPanelType.BuyTimePanel);
                panel.InitPanel(hadbuytime, canbuytime, type, successcallback);
            }
        }

        public void OpenBuyTimePanel(int hadbuytime, int canbuytime,int highlevelpool,  UIPanelType type, Callback successcallback)
        {
            if (CheckScript(UIPanelType.BuyTimePanel))
            {
                BuyTimePanel panel = GetPanelScript<BuyTimePanel>(UIPanelType.BuyTimePanel);
                panel.InitPanel(hadbuytime, canbuytime, highlevelpool, type, successcallback);
            }
        }

        public void OpenWantedEndPanel(int beforebeatindex, int beatindex, int score,Texture2D bgtex)
        {
            if (CheckScript(UIPanelType.WantedEndPanel))
            {
                WantedEndPanel panel = GetPanelScript<WantedEndPanel>(UIPanelType.WantedEndPanel);
                panel.InitPanel(beforebeatindex, beatindex, score, bgtex);
            }
        }

        public void OpenWeekBattleEndPanel(List<BlockLimitData> limitList, int score, Texture2D bgtex)
        {
            if (CheckScript(UIPanelType.WeekBattleEndPanel))
            {
                WeekBattleEndPanel panel = GetPanelScript<WeekBattleEndPanel>(UIPanelType.WeekBattleEndPanel);
                panel.InitPanel(limitList, score, bgtex);
            }
        }
        
        public void OpenGameEndPanel(ShowGameEndArg arg, Texture2D bgtex = null)
        {
            if (CheckScript(UIPanelType.GameEndPanel, true))
            {
                UIGameEndPanel panel = GetPanelScript<UIGameEndPanel>(UIPanelType.GameEndPanel);
                panel.InitPanel(arg, bgtex);
            }
        }

        public void OpenPayPanel(string orderid, string productname)
        {
            if (CheckScript(UIPanelType.PayPanel,true))
            {
                PayPanel panel = GetPanelScript<PayPanel>(UIPanelType.PayPanel);
                panel.InitPanel(orderid, productname);
            }
        }

        public void OpenTipMessagePanel(string title, string content, Callback okcallback = null)
        {
            if (CheckScript(UIPanelType.TipMessagePanel, true))
            {
                TipMessagePanel panel = GetPanelScript<TipMessagePanel>(UIPanelType.TipMessagePanel);
                panel.InitPanel(title, content, okcallback);
            }
        }

        public void OpenTipMessagePanel(StringType title,StringType content, Callback okcallback = null)
        {
            OpenTipMessagePanel(GameUtility.GetString(title), GameUtility.GetString(content), okcallback);
        }

        public void OpenWorldTreePanel()
        {
            OpenPanel<WorldTreePanel>(UIPanelType.WorldTreePanel);
        }

        public void OpenSlotPanel()
        {
            if (TimeManager.Instance.HadServerTime())
            {
                if (ActiveDataManager.Instance.IsActiveOpen(ActiveType.Slot, true))
                {
                    OpenPanel<SlotPanel>(UIPanelType.SlotPanel);
                }
                else
                {
                    ShowMessage(StringType.UnOpen);
                }
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.NeedNetWork);
            }
        }
        
        public void OpenBuySuccessPanel(string icon, int count, bool showcoinanim)
        {
            if (CheckScript(UIPanelType.BuySuccessPanel, true))
            {
                BuySuccessPanel panel = GetPanelScript<BuySuccessPanel>(UIPanelType.BuySuccessPanel);
                panel.InitPanel(icon, count, showcoinanim);
            }
        }

        public void OpenAdPanel()
        {
            if (TimeManager.Instance.HadServerTime())
            {
                OpenPanel<AdPanel>(UIPanelType.AdPanel);
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.NeedNetWork);
            }
        }

        /// <summary>
        /// The tutorial id is stored first so that InTutorial is already true while the grant and
        /// panel logic below runs. The tutorial is marked complete before the plot starts, so a
        /// tutorial that fails to load is still recorded as complete.
        /// </summary>
        public void StartTutorial(TutorialData data, Callback EndCallback)
        {
            m_InTutorialId = data.Id;

            // Each listed tutorial type grants its fixed item or currency amounts once at start;
            // types not listed here grant nothing.
            if (InTutorialType == TutorialType.Hummer)
            {
                UserItemData item = new UserItemData(90015, 2);
                UserDataManager.Instance.AddItem(item);
            }             
            else if (InTutorialType == TutorialType.Luckystar)
            {
                UserItemData item = new UserItemData(90018, 2);
                UserDataManager.Instance.AddItem(item);
            }
            else if (InTutorialType == TutorialType.Caihongji)
            {
                UserItemData item = new UserItemData(90014, 2);
                UserDataManager.Instance.AddItem(item);
            }
            else if (InTutorialType == TutorialType.Paozhu)
            {
                UserItemData item = new UserItemData(90017, 2);
                UserDataManager.Instance.AddItem(item);
            }
            else if (InTutorialType == TutorialType.EquipWeapon)
            {
                UserDataManager.Instance.AddCash(150);
                UserDataManager.Instance.AddCoin(20);
            }
            else if (InTutorialType == TutorialType.GetHonghunPiece)
            {
                UserItemData item = new UserItemData(95101, 10);
                UserDataManager.Instance.AddItem(item);
            }
            else if (InTutorialType == TutorialType.FirstDivination)
            {
                UserItemData item = new UserItemData(99102, 10);
                UserDataManager.Instance.AddItem(item);
            }

            UserDataManager.Instance.UserInfoData.CompleteTutorial(m_InTutorialId);

            m_TutorialCallBack = EndCallback;

            // If the plot prefab or its PlotManager is missing, the error is logged, the tutorial
            // id is cleared and the end callback is called directly. No TutorialEnd event is sent
            // on these paths.
            GameObject panel = AssetManager.Instance.LoadInstance(data.PlotName);
            if (panel != null)
            {
                panel.transform.SetParent(this.transform);
                PlotManager manager = panel.GetComponent<PlotManager>();
                if (manager != null)
                {
                    // Closes any open confirm box before the plot starts, so the box does not
                    // remain on screen during the tutorial.
                    CloseConBox();
                    manager.StartPlot(data.Id,TutorialEndCallBack);
                }
                else
                {
                    m_InTutorialId = 0;
                    GameDebug.LogError("Plot Prefab Not Have PlotManager!, Name:" + data.PlotName);
                    if (EndCallback != null)
                    {
                        EndCallback();
                    }
                }
            }
            else
            {
                m_InTutorialId = 0;
                GameDebug.LogError("Plot Prefab Can't Found! Name:" + data.PlotName);
                if (EndCallback != null)
                {
                    EndCallback();
                }
            }
        }

        /// <summary>
        /// Runs once per started tutorial. The event carries the id of the tutorial that just
        /// ended, because the id is cleared only after the event. After ForceCloseTutorial the
        /// stored callback is null, so only the id is cleared.
        /// </summary>
        private void TutorialEndCallBack()
        {
            if (m_TutorialCallBack != null)
            {
                // One specific tutorial id calls ForStartGame on the character data before the end
                // callback runs.
                if (m_InTutorialId == 170001)
                {
                    UserDataManager.Instance.UserCharacterData.ForStartGame();
                }
                m_TutorialCallBack();
                m_TutorialCallBack = null;
                TutorialEndArg arg = new TutorialEndArg();
                arg.ID  = m_InTutorialId;
                EventSystem.Instance.FireTutorialEndEvent(this,arg);
            }
            m_InTutorialId = 0;
        }

        /// <summary>
        /// Clears the tutorial state without calling the stored end callback; the separate
        /// force-close event is sent instead.
        /// </summary>
        public void ForceCloseTutorial()
        {
            m_InTutorialId = 0;
            m_TutorialCallBack = null;
            EventSystem.Instance.FireForceCloseTutorialEvent(this,null);
        }

        /// <summary>
        /// Locking with SafeUnlock arms a 10 second auto-unlock in Update. Unlocking does not
        /// disarm that timer; when it expires it calls LockScreen(false) again. Locking with
        /// SafeUnlock false leaves a timer that is already running untouched.
        /// </summary>
        public void LockScreen(bool islock, bool SafeUnlock = true)
        {
            m_ScreenLock.SetActive(islock);
            if (islock && SafeUnlock)
            {
                m_StartLockScreenTimer = true;
                m_LockTimer = 10;
            }
        }

        /// <summary>
        /// The timeout is armed, and the overlay moved to the top sibling, only for a loading
        /// request with a positive timeout. Any other call disarms the timeout.
        /// </summary>
        public void ScreenLoading(bool isLoading ,int timeOutSec = 0)
        {
            if (isLoading && timeOutSec > 0)
            {
                m_StartLoadingTimeOut = true;
                m_LoadingTimer = timeOutSec;
                m_ScreenLoading.transform.SetAsLastSibling();
            }
            else
            {
                m_StartLoadingTimeOut = false;
            }
            m_ScreenLoading.SetActive(isLoading);
        }

        public void ChangeAllRewardUIType(List<RewardItemSprite> list, UIRewardType type)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null)
                {
                    list[i].SetRewardType(type);
                }
            }
        }

        public void ChangeAllRewardUIType(List<RewardItemText> list, UIRewardType type)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null)
                {
                    list[i].SetRewardType(type);
                }
            }
        }

        /// <summary>
        /// Pads the grid with empty placeholder items up to needcount. For example, with 3 entries
        /// and needcount 8, five placeholders are added; a grid that already has enough entries is
        /// left unchanged.
        /// </summary>
        public void AddNullItemToGird(PelviRio.UI.UGUI_Gird gird, int needcount, Callback<EquipItemData> callback = null)
        {
            if (gird.DataCount < needcount)
            { 
                int nullcount = needcount - gird.DataCount;
                for (int i = 0; i < nullcount; ++i)
                {
                    PackageItemData p = new PackageItemData(new ItemData(), callback);
                    gird.AddData(p);
                }
            }
        }

        public void ShowMainUIAnim(bool isshow)
        {
        
            ShowMainUIAnimArg arg = new ShowMainUIAnimArg();
            arg.IsShow = isshow;
            EventSystem.Instance.FireShowMainUIAnimEvent(this,arg);
        }

        /// <summary>
        /// Stores a single pending callback; a second call before entering the world replaces the
        /// first.
        /// </summary>
        public void OpenMainUIInNextWorld(Callback openPanelCb)
        {
            m_OpenMainUICallBack = openPanelCb;
        }

        /// <summary>
        /// Runs the pending callback at most once and then clears it.
        /// </summary>
        public void CheckOpenMainUIWhenEnterWorld()
        {
            if (m_OpenMainUICallBack != null)
            {
                m_OpenMainUICallBack();
                m_OpenMainUICallBack = null;
            }
        }

        /// <summary>
        /// Types listed here cover the world map. EnQueueUI, DeQueueUI and RefreshWorldMap use this
        /// list to hide other covering panels and the world camera.
        /// </summary>
        public bool IsHideWorldMain(UIPanelType type)
        {
            bool re = false;
            switch (type)
            {
                 case UIPanelType.CallStorePanel:
                case UIPanelType.DivinationPanel:
                    case UIPanelType.CharSystemPanel:
                    case UIPanelType.LvUpSystemPanel:
                    case UIPanelType.PackagePanel:
                    case UIPanelType.StorePanel:
                    case UIPanelType.SystemNoticePanel:
                    case UIPanelType.LevelPanel:
                    case UIPanelType.TaskPanel:
                    case UIPanelType.CharStorePanel:
                    case UIPanelType.HighLevelPanel:
                    case UIPanelType.WorldTreePanel:
                    case UIPanelType.WantedPanel:
                    case UIPanelType.WeekBattlePanel:
                    case UIPanelType.StarQuestPanel:
                    case UIPanelType.FriendPanel:
                    case UIPanelType.AdventurePanel:
                    re = true;
                    break;
            }
            return re;
        }

        /// <summary>
        /// Types listed here go to the front canvas. CheckScript tests this list first, so a type
        /// listed here would win over the higher and top lists.
        /// </summary>
        public bool IsUIInFront(UIPanelType type)
        {
            bool re = false;
            switch (type)
            {
                case UIPanelType.WantedEndPanel:
                case UIPanelType.WeekBattleEndPanel:
                case UIPanelType.MessagePanel:
                case UIPanelType.SyncSocialPanel:
                case UIPanelType.SeedLvUpPanel:
                case UIPanelType.CallPreViewPanel:
                case UIPanelType.BuySuccessPanel:
                case UIPanelType.CharSystemPanel:
                case UIPanelType.LvUpSystemPanel:
                case UIPanelType.BuyItemPanel:
                case UIPanelType.StorePanel:
                case UIPanelType.EnergyPanel:
                case UIPanelType.FriendRequestPanel:
                case UIPanelType.AddFriendPanel:
                case UIPanelType.QuickGainPanel:
                case UIPanelType.CharInfoPanel:
                case UIPanelType.NewCharPanel:
                case UIPanelType.GameEndPanel:
                case UIPanelType.DiamondExPanel:
                    re = true;
                    break;
            }
            return re;
        }

        /// <summary>
        /// Types listed here go to the higher canvas, provided they are not also in the front list.
        /// </summary>
        public bool IsUIInHigher(UIPanelType type)
        {
            bool re = false;
            switch (type)
            {
                case UIPanelType.DEBUGPanel:
                case UIPanelType.BuyTimePanel:
                case UIPanelType.PayPanel:
                case UIPanelType.TipMessagePanel:
                case UIPanelType.WFTSDKPayPanel:
                case UIPanelType.ConfBoxPanel:
                case UIPanelType.GetRewardPanel:
                case UIPanelType.RandomRewardPanel:
                    re = true;
                    break;
            }
            return re;
        }

        /// <summary>
        /// Only ItemInfoPanel goes to the top canvas.
        /// </summary>
        public bool IsUIInTop(UIPanelType type)
        {
            bool re = false;
            switch (type)
            {
                case UIPanelType.ItemInfoPanel:
                    re = true;
                    break;
            }
            return re;
        }
    }
}
