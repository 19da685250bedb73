/*
 * Runs one battle level in a Unity scene. It loads the level land, spawns the mates and the enemy,
 * and drives a battle state machine from Update through Act and Reason. Commands from the puzzle
 * board arrive through EliminateCollectEvent and EliminateEndEvent and are queued in
 * m_PlayerActions. PlayOneStepAction takes them one at a time and turns each into BattleAction
 * chains run by BattleActionManager, and SendPanTurnEndEvent hands the turn back to the board. The
 * move or time limit and the collect targets feed the last-round, last-bonus, success and failure
 * queries that the states poll. Wanted levels chain several enemies through
 * WantedLevelMoveNextEnemy.
 */
namespace Garvibex.Battle
{
    using PelviRio;
    using Garvibex.Core;
    using CodeStage.AntiCheat.ObscuredTypes;
    using DG.Tweening;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Acts as both the state-machine system and its host: PerformTransition receives this instance
    /// as the host, so state callbacks work directly on the battle.
    /// </summary>
    public class BattleMain : MonoBehaviour, IFSMSystem, IFSMHost
    {
        public Core.PuzzlePanScene m_PanManager;
        public Camera m_3DCamera;
        public Camera m_PanCamera;
        public Image m_3DMask;
        public Image m_DemoExitLevelMask;
        public float m_DemoMaskStartAlpha;
        public float m_DemoMaskAnimTime = 1f;
        /// <summary>
        /// Board commands waiting to be played. The two eliminate event handlers append to it, and
        /// GetNextStepCharacters removes one entry from the front per step.
        /// </summary>
        private List<Core.CoreCommand> m_PlayerActions = new List<Core.CoreCommand>();
        /// <summary>
        /// False while the action chain built by PlayEliminateAction is running, and set back by
        /// that chain's final call. The success, fail and last-bonus checks all wait for it to be
        /// true.
        /// </summary>
        private bool m_IsPlayerActionEnd = true;
        /// <summary>
        /// Enemy coordinates that get an action in this enemy phase. InitEnemyMove adds at most the
        /// single enemy, and GetNextStepCharacters pops entries from the front.
        /// </summary>
        private List<Coordinate> m_EnemyActions = new List<Coordinate>();
        /// <summary>
        /// Characters still acting in the current step. Each finished character's chain removes its
        /// own entry through PlayerActionEnd(object), and Update's last-round check needs this list
        /// to be empty.
        /// </summary>
        private List<ActionCharacterInfo> m_InActionCharacters = new List<ActionCharacterInfo>();
        private ActionCharacterInfo m_LeaderAction;
        public float m_CharMoveTime = 0.2f;
        public float m_BattlePlayerComeTime = 1f;
        /// <summary>
        /// The command being played this step, taken from the front of m_PlayerActions. It is set
        /// back to null once the step has been dispatched, and IsNeedAttack treats null as no work.
        /// </summary>
        private Core.CoreCommand m_ActionBlockInStep;
        /// <summary>
        /// Set when a skill with an eliminate block skill has been played. While it is set, the
        /// turn-end signal to the board is held back until EliminateEndEvent or GetIsSwitch ends
        /// the mode. m_UseEliminateSkillSwitch keeps the switch flag of the command that started
        /// the mode.
        /// </summary>
        private bool m_InUseEliminateSkillMode;
        private bool m_UseEliminateSkillSwitch;
        /// <summary>
        /// Switch flag carried by the next BattleTurnEndArg; SendPanTurnEndEvent clears it after
        /// firing.
        /// </summary>
        private bool m_IsThisTurnSwitch;
        private List<Coordinate> m_PlayPassiveSkillOnEndTurn = new List<Coordinate>();
        public Transform LevelLandRoot;
        private BattleLevelLandManager m_LevelLandManager;
        private BlockType[] m_OnBattleType;
        private LimitType m_BattleLimit;
        /// <summary>
        /// Remaining moves on move-limited levels. Equip effects, RefreshLimitEvent and
        /// ChangeGameThing add to it, and FireBattleLimitToUI clamps it at 0.
        /// </summary>
        private int m_BattleTurn;
        /// <summary>
        /// Remaining seconds on time-limited levels. Update counts it down, and FireBattleLimitToUI
        /// clamps it at 0.
        /// </summary>
        private float m_BattleTime;
        /// <summary>
        /// Gate for Update's countdown. Entering the player-move state, turn ends and limit
        /// refreshes set it; attacks, last bonus, failure and enemy changes clear it.
        /// </summary>
        private bool m_StartTimer;
        private bool m_HadShowAddMovePanel;
        private bool m_HadGiveUp;
        private bool m_LastBonusEnd;
        private bool m_HadFireLastBonus;
        /// <summary>
        /// Once-per-step guard for SendPanTurnEndEvent. It is cleared when an eliminate step starts
        /// to play.
        /// </summary>
        private bool m_HadSendUnLockPan;
        /// <summary>
        /// True while the limit is used up; the screen stays locked for as long as it is set.
        /// m_LastRoundEnd turns true when the board's round finishes during the last round, or for
        /// time levels when nothing is acting any more, and the failure checks need both flags.
        /// </summary>
        private bool m_InLastRound;
        private bool m_LastRoundEnd;
        private bool m_PanFail;
        private LevelFailReasonType m_PanFailSeason = LevelFailReasonType.None;
        public GameObject m_BattleCenterPos;
        public BattleActionManager m_ActionManager;
        private BattleCenterManager m_CenterManager;
        private Dictionary<Coordinate, MateController> m_MatesMap = new Dictionary<Coordinate, MateController>();
        private EnemyController m_Enemy;
        /// <summary>
        /// Index into WantedEnemyList of the enemy being fought. m_WantedHadBeatIndex is the saved
        /// highest beaten index for the level pool; it is -1 until InitLevel reads the saved value.
        /// </summary>
        private int m_WantedLevelCurrentIndex;
        private int m_WantedHadBeatIndex = -1;
        private bool m_InWantedChangeEnemy;
        private int m_BattleEnemyId;
        private LevelData m_CurrentLevelData;
        private MateController m_MateLeader;
        private bool m_InitBattleOk;
        private bool m_CheckPassiveSkillOk;
        private bool m_InitEnemyMoveOk;
        private bool m_IsEliminateEnd = true;
        private bool m_MoveEndTrigger;
        private bool m_ResetTrigger;
        private IFSMState[] m_States;
        private IFSMState m_CurrentState;
        private IFSMState m_BeforeState;
        private bool m_InSceneAction;
        /// <summary>
        /// Update only counts this down while it is positive; other code reads and sets it through
        /// EnemyBlockSkillTime.
        /// </summary>
        private float m_EnemyBlockSkillTime;
        /// <summary>
        /// Collect targets of the level. An empty list counts as complete in CheckLimit.
        /// </summary>
        private List<BlockLimitData> m_Limit = new List<BlockLimitData>();
        private int m_GameScore;
        private bool isRandomTarget;
        /// <summary>
        /// One optional shield per side. GetShield treats a shield as present only when it has HP
        /// and has been built.
        /// </summary>
        private ShieldObject m_MateShield;
        private ShieldObject m_EnemyShield;

        private void Awake()
        {
            // The board is initialised first because its battle block types are read on the next
            // line, and InitMates builds the mate line-up from them.
            this.m_PanManager.InitPanScene();
            this.m_OnBattleType = this.m_PanManager.Pan.OnBattleTypes;
            LevelManager.Instance.CurrentLevel = Level.Battle;
            // The state machine must exist before Update reads CurrentState. Update starts doing
            // so once m_InitBattleOk is set at the end of the intro.
            this.BuildFSM();
            this.RegisterEvent();
            Singleton<PlatFormManager>.Instance.ShowSDKButton(false);
            this.InitBattle(Singleton<GameManager>.Instance.CurrentLevel);
            // The board camera is announced to the game UI as its main camera.
            RefreshGameUICameraArg host = new RefreshGameUICameraArg {
                mainCamera = this.m_PanCamera
            };
            Singleton<EventSystem>.Instance.FireRefreshGameUICameraEvent(this, host);
        }

        private void Update()
        {
            if (this.m_InitBattleOk)
            {
                this.TouchAct();
                // Counts down only while the value is positive, so it stops near zero and does not
                // keep falling.
                if (this.m_EnemyBlockSkillTime > 0f)
                {
                    this.m_EnemyBlockSkillTime -= Time.deltaTime;
                }
                // While a scene action runs, the state machine is frozen: neither Act nor Reason
                // is called, so no transition can happen.
                if (!this.m_InSceneAction)
                {
                    this.CurrentState.Act(this);
                    this.CurrentState.Reason(this);
                }
                // The countdown pauses during tutorials and while the store panel is open. It runs
                // only on time levels, only while time remains, and only after m_StartTimer has
                // been set.
                if (((this.m_StartTimer && (this.m_BattleTime > 0f)) && ((this.m_BattleLimit == LimitType.time) && !Singleton<Garvibex.UI.GameUIManager>.Instance.InTutorial)) && !Singleton<Garvibex.UI.GameUIManager>.Instance.IsStorePanelShow())
                {
                    this.m_BattleTime -= Time.deltaTime;
                    this.FireBattleLimitToUI();
                    // FireBattleLimitToUI has already clamped the time to 0, so this catches the
                    // moment it runs out. The last round starts, which locks the screen, and the
                    // timer stops.
                    if (this.m_BattleTime <= 0f)
                    {
                        this.ChangeInLastRound(true);
                        this.m_StartTimer = false;
                    }
                }
                // In time levels the last round ends once no character is acting, the player's
                // chain is done, and the board is neither eliminating nor using an item.
                // PanRoundEndEvent can also end it, for either limit type.
                if (((this.m_BattleLimit == LimitType.time) && this.m_InLastRound) && (((this.m_InActionCharacters.Count == 0) && this.m_IsPlayerActionEnd) && (!this.IsPanInEliminate() && !this.IsPanInProperUse())))
                {
                    this.m_LastRoundEnd = true;
                }
            }
        }

        private void OnDestroy()
        {
            this.UnRegisterEvent();
            this.ClearCharacter();
            this.DestroyLevelObjectCache();
        }

        /// <summary>
        /// Gathers every asset name referenced by block instance data for each id in the fixed
        /// range, both ends included. These are the prefab, animation, halo, eliminate and explode
        /// effects and any extra cache prefabs. It then asks the asset manager to drop them from
        /// its pool. Ids without data are skipped, and nothing is cleared when the AssetManager
        /// singleton is null.
        /// </summary>
        private void DestroyLevelObjectCache()
        {
            List<string> objNames = new List<string>();
            int minBlockId = 140001;
            int maxBlockId = 140136;
            for (int i = minBlockId; i <= maxBlockId; i++)
            {
                BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(i);
                if (data != null)
                {
                    objNames.Add(data.Prefab);
                    objNames.Add(data.AniName);
                    objNames.Add(data.ChooseHalo);
                    objNames.AddRange(data.EffectData.EliNames.ToArray());
                    objNames.Add(data.EffectData.ExplodeName);
                    objNames.AddRange(data.BlockFlyCharEffectData.EliNames.ToArray());
                    BlockCacheData cache = BlockCacheDataManager.Instance.GetData(i);
                    if ((cache != null) && (cache.CachePrefab.Count > 0))
                    {
                        objNames.AddRange(cache.CachePrefab.ToArray());
                    }
                }
            }
            if (Singleton<AssetManager>.Instance != null)
            {
                Singleton<AssetManager>.Instance.ClearObjectsInPool(objNames);
            }
        }

        private void TouchAct()
        {
            // Only the first touch is used. While a finger stays down the ray is cast again every
            // frame.
            if (Input.touchCount > 0)
            {
                Ray ray = this.m_3DCamera.ScreenPointToRay(Input.GetTouch(0).position);
                this.TouchAction(ray);
            }
        }

        /// <summary>
        /// A hit on an object tagged BattleCharacter whose controller is in the enemy group shows
        /// the enemy's HP bar; hits on mates do nothing.
        /// </summary>
        private void TouchAction(Ray ray)
        {
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit) && (hit.transform.tag == "BattleCharacter"))
            {
                BattleCharController bc = hit.transform.GetComponent<BattleCharController>();
                if (((bc != null) && (bc.CharGroup == CharacterGroup.Enemy)) && (this.m_Enemy != null))
                {
                    this.m_Enemy.ShowHpUI(true);
                }
            }
        }

        private void SceneActEnd()
        {
            this.m_InSceneAction = false;
        }

        private void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.ResetGameBattleHandler += new EventHandler(this.ResetBattleEvent);
            Singleton<EventSystem>.Instance.ResetPanDataHandler += new EventHandler(this.ResetPanScene);
            Singleton<EventSystem>.Instance.EliminateCollectHandler += new EventHandler<EliminateCollectArg>(this.EliminateCollectEvent);
            Singleton<EventSystem>.Instance.EliminateEndHandler += new EventHandler<EliminateEndArg>(this.EliminateEndEvent);
            Singleton<EventSystem>.Instance.RequestFindBattlePlayerHandler += new EventHandler<RequestFindBattlePlayerArg>(this.RequestFindBattlePlayerEvent);
            Singleton<EventSystem>.Instance.BattleAddScoreHandler += new EventHandler<BattleAddScoreArg>(this.BattleAddScoreEvent);
            Singleton<EventSystem>.Instance.EndLastBonusHandler += new EventHandler<EndLastBonusArg>(this.EndLastBonusEvent);
            Singleton<EventSystem>.Instance.RefreshLimitHandler += new EventHandler<RefreshLimitArg>(this.RefreshLimitEvent);
            Singleton<EventSystem>.Instance.BattleShowTargetEndHandler += new EventHandler(this.BattleShowTargetEndEvent);
            Singleton<EventSystem>.Instance.GiveUpBattleHandler += new EventHandler(this.GiveUpBattleEvent);
            Singleton<EventSystem>.Instance.DamageToEnemyEventHandler += new EventHandler<DamageToEnemyEventArg>(this.DamageToEnemyEvent);
            Singleton<EventSystem>.Instance.PanRoundEndHandler += new EventHandler(this.PanRoundEndEvent);
            Singleton<EventSystem>.Instance.RefreshLimitToUIHandler += new EventHandler(this.RefreshLimitToUIEvent);
            Singleton<EventSystem>.Instance.HideBattleCameraHandler += new EventHandler<HideBattleCameraArg>(this.HideBattleCameraEvent);
            Singleton<EventSystem>.Instance.LevelFailHandler += new EventHandler<LevelFailArg>(this.LevelFailEvent);
        }

        /// <summary>
        /// Removal works because delegates created from the same instance method compare equal.
        /// Each subscription in RegisterEvent needs its matching line here, or the handler stays
        /// attached to the singleton after this component is gone.
        /// </summary>
        private void UnRegisterEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.ResetGameBattleHandler -= new EventHandler(this.ResetBattleEvent);
                Singleton<EventSystem>.Instance.ResetPanDataHandler -= new EventHandler(this.ResetPanScene);
                Singleton<EventSystem>.Instance.EliminateCollectHandler -= new EventHandler<EliminateCollectArg>(this.EliminateCollectEvent);
                Singleton<EventSystem>.Instance.EliminateEndHandler -= new EventHandler<EliminateEndArg>(this.EliminateEndEvent);
                Singleton<EventSystem>.Instance.RequestFindBattlePlayerHandler -= new EventHandler<RequestFindBattlePlayerArg>(this.RequestFindBattlePlayerEvent);
                Singleton<EventSystem>.Instance.BattleAddScoreHandler -= new EventHandler<BattleAddScoreArg>(this.BattleAddScoreEvent);
                Singleton<EventSystem>.Instance.EndLastBonusHandler -= new EventHandler<EndLastBonusArg>(this.EndLastBonusEvent);
                Singleton<EventSystem>.Instance.RefreshLimitHandler -= new EventHandler<RefreshLimitArg>(this.RefreshLimitEvent);
                Singleton<EventSystem>.Instance.BattleShowTargetEndHandler -= new EventHandler(this.BattleShowTargetEndEvent);
                Singleton<EventSystem>.Instance.GiveUpBattleHandler -= new EventHandler(this.GiveUpBattleEvent);
                Singleton<EventSystem>.Instance.DamageToEnemyEventHandler -= new EventHandler<DamageToEnemyEventArg>(this.DamageToEnemyEvent);
                Singleton<EventSystem>.Instance.PanRoundEndHandler -= new EventHandler(this.PanRoundEndEvent);
                Singleton<EventSystem>.Instance.RefreshLimitToUIHandler -= new EventHandler(this.RefreshLimitToUIEvent);
                Singleton<EventSystem>.Instance.HideBattleCameraHandler -= new EventHandler<HideBattleCameraArg>(this.HideBattleCameraEvent);
                Singleton<EventSystem>.Instance.LevelFailHandler -= new EventHandler<LevelFailArg>(this.LevelFailEvent);
            }
        }

        /// <summary>
        /// Index 0 is the starting state. The player-move and enemy-move states can each reach
        /// init, each other, pass and fail, while pass and fail can only return to init.
        /// PerformTransition only follows a transition when GetNextState resolves it to one of
        /// m_States.
        /// </summary>
        private void BuildFSM()
        {
            this.m_States = new IFSMState[6];
            this.m_States[0] = new BattleInitState();
            this.m_States[1] = new BattlePlayerMoveState();
            this.m_States[2] = new BattleEnemyMoveState();
            this.m_States[3] = new BattlePassLevelState();
            this.m_States[4] = new BattleFailState();
            this.m_States[0].AddTransition(new StartPlayerMoveTransition(), this.m_States[1]);
            this.m_States[1].AddTransition(new StartInitTransition(), this.m_States[0]);
            this.m_States[1].AddTransition(new BattleStartEnemyMoveTransition(), this.m_States[2]);
            this.m_States[1].AddTransition(new BattleToPassLevelTransition(), this.m_States[3]);
            this.m_States[1].AddTransition(new BattleToLevelFailedTransition(), this.m_States[4]);
            this.m_States[2].AddTransition(new StartInitTransition(), this.m_States[0]);
            this.m_States[2].AddTransition(new StartPlayerMoveTransition(), this.m_States[1]);
            this.m_States[2].AddTransition(new BattleToPassLevelTransition(), this.m_States[3]);
            this.m_States[2].AddTransition(new BattleToLevelFailedTransition(), this.m_States[4]);
            this.m_States[3].AddTransition(new StartInitTransition(), this.m_States[0]);
            this.m_States[4].AddTransition(new StartInitTransition(), this.m_States[0]);
            this.CurrentState = this.m_States[0];
        }

        /// <summary>
        /// Clears per-battle state and loads the level data. m_InitBattleOk stays false until
        /// DoInitBattleOk runs at the end of the intro, so Update does nothing until then. An
        /// unknown level id only logs an error and leaves the battle uninitialised.
        /// </summary>
        public void InitBattle(int level)
        {
            this.m_InitBattleOk = false;
            this.ClearData();
            this.m_CurrentLevelData = LevelDataManager.Instance.GetData(level);
            if (this.m_CurrentLevelData != null)
            {
                this.InitGameLimit();
                this.InitLevel();
                // Normal levels get one track, while High, Wanted and WeekBattle share another;
                // any other level type keeps the music that is already playing.
                if (this.m_CurrentLevelData.LevelType == LevelType.Normal)
                {
                    Singleton<AudioManager>.Instance.ChangeBackgroundMusic(AudioType.Background_NormalBattle);
                }
                else if (((this.m_CurrentLevelData.LevelType == LevelType.High) || (this.m_CurrentLevelData.LevelType == LevelType.Wanted)) || (this.m_CurrentLevelData.LevelType == LevelType.WeekBattle))
                {
                    Singleton<AudioManager>.Instance.ChangeBackgroundMusic(AudioType.Background_HighBattle);
                }
            }
            else
            {
                GameDebug.LogError("LevelData not Found! levelid:" + level);
            }
        }

        /// <summary>
        /// Runs on the first start and on every reset. The land manager is not touched here, so
        /// LoadLevelLand keeps the land that is already loaded.
        /// </summary>
        private void ClearData()
        {
            this.m_PlayerActions.Clear();
            this.m_InSceneAction = false;
            this.m_IsEliminateEnd = true;
            this.m_ActionBlockInStep = null;
            this.m_BattleTurn = 0;
            this.m_BattleTime = 0f;
            this.m_GameScore = 0;
            this.m_EnemyActions.Clear();
            this.m_InActionCharacters.Clear();
            this.m_MatesMap.Clear();
            this.m_Enemy = null;
            this.m_LastBonusEnd = false;
            this.m_HadFireLastBonus = false;
            this.m_Limit.Clear();
            this.m_HadShowAddMovePanel = false;
            this.m_HadGiveUp = false;
            this.m_LastRoundEnd = false;
            // Goes through ChangeInLastRound so the screen lock is released as well as the flag
            // being cleared.
            this.ChangeInLastRound(false);
            this.m_IsPlayerActionEnd = true;
            this.m_InUseEliminateSkillMode = false;
            this.m_UseEliminateSkillSwitch = false;
            this.m_StartTimer = false;
            this.m_WantedLevelCurrentIndex = 0;
            this.m_WantedHadBeatIndex = -1;
            this.m_InWantedChangeEnemy = false;
            this.m_ActionManager.Clear();
            Singleton<GameManager>.Instance.IsGameEnd = false;
            this.m_PanFail = false;
        }

        private void ClearCharacter()
        {
            if (this.m_3DMask.enabled)
            {
                this.m_ActionManager.ShowTimeEnd();
            }
            // m_MatesMap is not emptied here; ClearData does that on the next InitBattle. A null
            // entry is only logged.
            foreach (KeyValuePair<Coordinate, MateController> pair in this.m_MatesMap)
            {
                if (pair.Value != null)
                {
                    pair.Value.UnRegistEvent();
                    pair.Value.DestroySelf();
                    continue;
                }
                GameDebug.LogError("the Coordinate Mate is NULL" + pair.Key);
            }
            if (this.m_Enemy != null)
            {
                this.m_Enemy.DestroySelf();
                this.m_Enemy = null;
            }
            if (this.m_MateShield != null)
            {
                this.m_MateShield.Destroy();
                this.m_MateShield = null;
            }
            if (this.m_EnemyShield != null)
            {
                this.m_EnemyShield.Destroy();
                this.m_EnemyShield = null;
            }
        }

        /// <summary>
        /// Nothing else is set up when the land fails to load. For Wanted levels the saved beaten
        /// index is read before characters spawn, so the reward code later compares against it.
        /// </summary>
        private void InitLevel()
        {
            if (this.LoadLevelLand(this.m_CurrentLevelData.LevelLand))
            {
                if (this.m_CurrentLevelData.LevelType == LevelType.Wanted)
                {
                    this.m_WantedHadBeatIndex = Singleton<UserDataManager>.Instance.UserInfoData.GetWantedBeatIndex(this.m_CurrentLevelData.LevelPool);
                }
                this.InitGameObject();
                this.InitCamera();
                this.InitBattleCharacter();
            }
        }

        /// <summary>
        /// Returns true at once when a land manager already exists, so a reset reuses the land
        /// loaded the first time. Otherwise it instantiates the prefab under LevelLandRoot with an
        /// identity local transform. It returns false, after logging, if the prefab or its
        /// BattleLevelLandManager is missing.
        /// </summary>
        private bool LoadLevelLand(string levelLand)
        {
            bool flag = false;
            if (this.m_LevelLandManager != null)
            {
                return true;
            }
            GameObject land = Singleton<AssetManager>.Instance.LoadInstance(levelLand);
            if (land != null)
            {
                land.transform.SetParent(this.LevelLandRoot.transform);
                land.transform.localPosition = Vector3.zero;
                land.transform.localEulerAngles = Vector3.zero;
                land.transform.localScale = Vector3.one;
                this.m_LevelLandManager = land.GetComponent<BattleLevelLandManager>();
                if (this.m_LevelLandManager != null)
                {
                    flag = true;
                    this.m_LevelLandManager.InitLand(this);
                    return flag;
                }
                GameDebug.LogError("Can't find BattleLevelLandManager check LandObject,Name = " + levelLand);
                return flag;
            }
            GameDebug.LogError("Can't find LevelLand PrefabName = " + levelLand);
            return flag;
        }

        /// <summary>
        /// Spawns the characters, then runs one of two intros. In the normal path the targets are
        /// built at once, the player entrance starts after 1 s, and one frame later the init event
        /// is raised with tutorial info and equip effects are applied. The equip effects must come
        /// after InitTarget because DecBattleLimit effects count against m_Limit through Useage.
        /// The first-in-pan path builds no targets, applies no equip effects and never flags a
        /// tutorial.
        /// </summary>
        private void InitBattleCharacter()
        {
            this.InitEnemyInfo(this.m_CurrentLevelData);
            List<BlockType> convertBlockTypeList = this.InitMates();
            this.InitEnemy();
            if (!Singleton<GameManager>.Instance.FirstInPan)
            {
                this.InitTarget(convertBlockTypeList);
                Singleton<UnityTimer>.Instance.StartTimer(1f, delegate {
                    this.m_ActionManager.BattlePlayerComeBattle(this.m_BattlePlayerComeTime, null);
                });
                Singleton<UnityTimer>.Instance.WaitForFrame(1, delegate {
                    BattleInitArg arg = new BattleInitArg {
                        LevelData = this.m_CurrentLevelData
                    };
                    TutorialData tutorial = TutorialDataManager.Instance.GetCanStartTutorialData(this.m_CurrentLevelData.Id, TutorialStartType.StartBattle);
                    // A tutorial is flagged only when one can start for this level at battle start
                    // and the user has not completed it yet.
                    arg.IsTutorial = (tutorial != null) && !Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(tutorial.Id);
                    if (tutorial != null)
                    {
                        arg.TutorialId = tutorial.Id;
                    }
                    Singleton<EventSystem>.Instance.FireBattleInitEvent(this, arg);
                    this.InitAllEquipEffect();
                });
            }
            else
            {
                this.m_ActionManager.BattlePlayerComeBattle(this.m_BattlePlayerComeTime, null);
                Singleton<UnityTimer>.Instance.WaitForFrame(1, delegate {
                    BattleInitArg arg = new BattleInitArg {
                        LevelData = this.m_CurrentLevelData,
                        IsTutorial = false
                    };
                    Singleton<EventSystem>.Instance.FireBattleInitEvent(this, arg);
                });
            }
        }

        private void DoInitBattleOk()
        {
            this.m_InitBattleOk = true;
        }

        /// <summary>
        /// For Wanted levels the enemy comes from WantedEnemyList at the current index, while that
        /// index is below the playable count. Past that point, and for other level types, the
        /// level's single Enemy id is used. An id of 0 leaves m_BattleEnemyId unchanged, so the
        /// previous enemy id is used again.
        /// </summary>
        private void InitEnemyInfo(LevelData levelData)
        {
            int enemyCharacterId = 0;
            if ((levelData.LevelType == LevelType.Wanted) && (levelData.GetWantedCanPlayEnemyCount() > this.m_WantedLevelCurrentIndex))
            {
                enemyCharacterId = levelData.WantedEnemyList[this.m_WantedLevelCurrentIndex].CharacterId;
            }
            else
            {
                enemyCharacterId = levelData.Enemy;
            }
            if (enemyCharacterId != 0)
            {
                this.m_BattleEnemyId = enemyCharacterId;
            }
        }

        /// <summary>
        /// Moves the battle formation root onto the land's move root. It copies the position and
        /// only the yaw, with pitch and roll at zero, then lets the center manager lay out its
        /// character positions. A missing move root or center object only logs an error, leaving
        /// m_CenterManager unset.
        /// </summary>
        private void InitGameObject()
        {
            this.m_ActionManager.Init(this);
            GameObject moveRoot = this.m_LevelLandManager.m_MoveRoot;
            if (moveRoot == null)
            {
                GameDebug.LogError("the move root is null,check it!");
            }
            else if (this.m_BattleCenterPos == null)
            {
                GameDebug.LogError("the config BattleCenterPos is null,check it!");
            }
            else
            {
                this.m_CenterManager = this.m_BattleCenterPos.GetComponent<BattleCenterManager>();
                this.m_CenterManager.m_BattleMoveObj.position = moveRoot.transform.position;
                this.m_CenterManager.m_BattleMoveObj.localEulerAngles = new Vector3(0f, moveRoot.transform.localEulerAngles.y, 0f);
                this.m_CenterManager.InitAllPosition();
                this.m_CenterManager.FixPos();
            }
        }

        private void SetBattleCamera()
        {
            Transform cameraTransform = this.m_CenterManager.GetCameraTransform();
            if (cameraTransform != null)
            {
                this.m_3DCamera.transform.position = cameraTransform.position;
                this.m_3DCamera.transform.rotation = cameraTransform.rotation;
            }
        }

        /// <summary>
        /// Builds the mate line-up and returns the block types the board should treat as valid. The
        /// leader sits at (0,0) and brings its LeaderAddedType. Other slots are filled column by
        /// column from y = 1, first with the user's on-battle characters, then with filler mates
        /// made from unused battle block types until three non-leader mates exist. The saved
        /// characters count toward those three.
        /// </summary>
        private List<BlockType> InitMates()
        {
            Dictionary<Coordinate, CharacterInfo> matesMap = new Dictionary<Coordinate, CharacterInfo>();
            List<GameCharacterData> totalData = new List<GameCharacterData>();
            List<BlockType> totalBlockTypeList = new List<BlockType>(this.m_OnBattleType);
            List<BlockType> convertBlockTypeList = new List<BlockType>();
            // The demo path does not take the leader's types out of the filler pool, whereas the
            // normal path below does.
            if (Singleton<UserDataManager>.Instance.IsPlayerFirstInGame)
            {
                totalData = Singleton<UserDataManager>.Instance.UserCharacterData.GetDemoLevelOnBattleCharacter();
                MateInfo demoMate = new MateInfo(Singleton<UserDataManager>.Instance.UserCharacterData.GetDemoHero());
                matesMap.Add(new Coordinate(0, 0), demoMate);
                convertBlockTypeList.AddRange(demoMate.LeaderAddedType);
            }
            else
            {
                totalData = Singleton<UserDataManager>.Instance.UserCharacterData.OnBattleCharacter;
                MateInfo mateInfo = new MateInfo(Singleton<UserDataManager>.Instance.UserCharacterData.HeroData);
                matesMap.Add(new Coordinate(0, 0), mateInfo);
                for (int i = 0; i < mateInfo.LeaderAddedType.Count; i++)
                {
                    totalBlockTypeList.Remove(mateInfo.LeaderAddedType[i]);
                }
                convertBlockTypeList.AddRange(mateInfo.LeaderAddedType);
            }
            int mateCountInList = 0;
            // Example: battle types [A,B,C,D,E], a leader adding [A] and one saved mate of type C.
            // The pool becomes [B,D,E]. The first slot gets C, then fillers B and D take the next
            // free slots, making the count 3. The else-branch then breaks and the result is
            // [A,C,B,D]. The break leaves only the inner loop, so each later column breaks again
            // at once.
            for (int x = 0; x < this.CenterManager.CoordinateCountX; x++)
            {
                for (int y = 1; y < this.CenterManager.CoordinateCountY; y++)
                {
                    Coordinate coordinate = new Coordinate(x, y);
                    if (mateCountInList < totalData.Count)
                    {
                        MateInfo info = new MateInfo(totalData[mateCountInList]);
                        matesMap.Add(coordinate, info);
                        mateCountInList++;
                        totalBlockTypeList.Remove(info.blockType);
                        if (!convertBlockTypeList.Contains(info.blockType))
                        {
                            convertBlockTypeList.Add(info.blockType);
                        }
                    }
                    else if ((mateCountInList < 3) && (totalBlockTypeList.Count > 0))
                    {
                        MateInfo otherMateInfo = new MateInfo(totalBlockTypeList[0]);
                        matesMap.Add(coordinate, otherMateInfo);
                        mateCountInList++;
                        totalBlockTypeList.RemoveAt(0);
                        if (!convertBlockTypeList.Contains(otherMateInfo.blockType))
                        {
                            convertBlockTypeList.Add(otherMateInfo.blockType);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // Coordinates already present in m_MatesMap are not instantiated again. The leader
            // field is filled from the first key in this map's enumeration order that is found in
            // m_MatesMap, and it is not overwritten once set.
            foreach (KeyValuePair<Coordinate, CharacterInfo> pair in matesMap)
            {
                if (!this.m_MatesMap.ContainsKey(pair.Key))
                {
                    this.m_ActionManager.InstantiateCharacter(pair.Key, pair.Value, CharacterGroup.Mate);
                }
                if ((this.m_MateLeader == null) && this.m_MatesMap.ContainsKey(pair.Key))
                {
                    this.m_MateLeader = this.m_MatesMap[pair.Key];
                }
            }
            // The board learns the valid types before the list goes to InitTarget, which marks
            // targets whose type is outside it.
            this.m_PanManager.SetValidOnBattleType(convertBlockTypeList);
            return convertBlockTypeList;
        }

        /// <summary>
        /// Applies each equipped mate's effects, then the group and mate effects for the level
        /// scene. Only one score event is fired at the end, because AddScore effects change
        /// m_GameScore without notifying anyone.
        /// </summary>
        private void InitAllEquipEffect()
        {
            foreach (KeyValuePair<Coordinate, MateController> keyPair in this.m_MatesMap)
            {
                if (keyPair.Value.Info.EquipData != null)
                {
                    EquipEffect effect = keyPair.Value.Info.EquipData.GetEquipEffect();
                    for (int i = 0; i < effect.Effect.Count; i++)
                    {
                        this.InitEquipEffectByData(effect.Effect[i]);
                    }
                }
            }
            List<EquipEffectData> result = Singleton<UserDataManager>.Instance.UserCharacterData.GetGroupAndMatesEffectData(this.m_CurrentLevelData.LevelScene);
            for (int j = 0; j < result.Count; j++)
            {
                this.InitEquipEffectByData(result[j]);
            }
            BattleScoreChangeArg arg = new BattleScoreChangeArg {
                Score = this.m_GameScore
            };
            Singleton<EventSystem>.Instance.FireBattleScoreChangeEvent(this, arg);
        }

        /// <summary>
        /// Step and time bonuses apply only when they match the level's limit type; for example, +5
        /// AddBattleTime on a move level is ignored. DecBattleLimit effects count as collected
        /// blocks of their type through Useage.
        /// </summary>
        private void InitEquipEffectByData(EquipEffectData data)
        {
            switch (data.Type)
            {
                case EquipEffectType.AddScore:
                    this.m_GameScore += data.Value;
                    break;

                case EquipEffectType.AddBattleStep:
                    if (this.m_BattleLimit == LimitType.move)
                    {
                        this.m_BattleTurn += data.Value;
                    }
                    break;

                case EquipEffectType.AddBattleTime:
                    if (this.m_BattleLimit == LimitType.time)
                    {
                        this.m_BattleTime += data.Value;
                    }
                    break;

                case EquipEffectType.DecBattleLimit:
                    {
                        DecBattleLimitData limitData = (DecBattleLimitData) data;
                        this.Useage((CollectType) limitData.LimitBlockType, limitData.Value);
                        break;
                    }
            }
        }

        /// <summary>
        /// The enemy is placed at the enemy group's default coordinate and parented under this
        /// object. It stays hidden for 0.35 s while a spawn particle plays at that spot. All of
        /// this runs only when m_Enemy is non-null after instantiation.
        /// </summary>
        private void InitEnemy()
        {
            EnemyInfo info = new EnemyInfo(CharacterDataManager.Instance.GetSafeData(this.m_BattleEnemyId));
            this.m_ActionManager.InstantiateCharacter(new Coordinate(), info, CharacterGroup.Enemy);
            if (this.m_Enemy != null)
            {
                Transform tf = this.CenterManager.GetCharacterWorldPosByCoordinate(new Coordinate(), CharacterGroup.Enemy);
                this.m_Enemy.transform.SetParent(base.transform);
                this.m_Enemy.transform.position = tf.position;
                this.m_Enemy.transform.rotation = tf.rotation;
                this.m_Enemy.gameObject.SetActive(false);
                ParticleFactory.CreatParticle(40034, null, tf.position, tf.eulerAngles, true);
                Singleton<UnityTimer>.Instance.StartTimer(0.35f, delegate {
                    this.m_Enemy.gameObject.SetActive(true);
                });
            }
        }

        /// <summary>
        /// Targets with a concrete type become BlockLimitData directly. Targets typed None are
        /// random, but only when there is at least one of them and they are fewer than the battle
        /// type count. In that case indices are drawn with GetMultiRandom using the None count and
        /// the bounds length-1 and 0. Each None target takes the battle type at its index and keeps
        /// its own count. Otherwise the None targets are left out of m_Limit.
        /// </summary>
        private void InitTarget(List<BlockType> validtype)
        {
            List<CollectData> isRandomTypeList = new List<CollectData>();
            for (int i = 0; i < this.m_CurrentLevelData.CollectTarget.Count; i++)
            {
                CollectData data = this.m_CurrentLevelData.CollectTarget[i];
                if (data.Type == CollectType.None)
                {
                    isRandomTypeList.Add(data);
                }
                if (data.Type != CollectType.None)
                {
                    this.m_Limit.Add(new BlockLimitData(data.Type, data.Count, this.IsCollectTypeNoFace(validtype, data.Type)));
                }
            }
            if (((this.m_OnBattleType != null) && (isRandomTypeList.Count > 0)) && (isRandomTypeList.Count < this.m_OnBattleType.Length))
            {
                this.isRandomTarget = true;
                List<int> randomIndexs = MathUtility.GetMultiRandom(isRandomTypeList.Count, this.m_OnBattleType.Length - 1, 0);
                for (int j = 0; j < randomIndexs.Count; j++)
                {
                    if (j < isRandomTypeList.Count)
                    {
                        CollectType type = (CollectType) this.m_OnBattleType[randomIndexs[j]];
                        this.m_Limit.Add(new BlockLimitData(type, isRandomTypeList[j].Count, this.IsCollectTypeNoFace(validtype, type)));
                    }
                }
            }
            this.FireLimitChange();
        }

        /// <summary>
        /// True only for normal block types missing from the valid list, meaning types that neither
        /// a mate nor the leader brought in. Special collect types always give false.
        /// </summary>
        private bool IsCollectTypeNoFace(List<BlockType> validtype, CollectType collectype)
        {
            bool result = false;
            if (CoreDefine.IsNormal((BlockType) collectype))
            {
                result = validtype.Exists(delegate (BlockType s) {
                    return s == ((BlockType) collectype);
                }) == false;
            }
            return result;
        }

        /// <summary>
        /// Uses the full viewport and takes the field of view and pose from the center manager's
        /// camera point. A missing point leaves the camera as it was.
        /// </summary>
        public void InitCamera()
        {
            Transform pos = null;
            pos = this.m_CenterManager.GetCameraTransform();
            if (pos != null)
            {
                this.m_3DCamera.fieldOfView = this.m_CenterManager.BattleCameraFieldOfView;
                this.m_3DCamera.rect = new Rect(0f, 0f, 1f, 1f);
                this.m_3DCamera.transform.position = pos.position;
                this.m_3DCamera.transform.rotation = pos.rotation;
            }
        }

        /// <summary>
        /// Runs when the board has finished showing targets. Each mate passive skill triggered at
        /// battle start rolls its TriggerPercent, and each success becomes its own action list. All
        /// lists run in parallel in one SpawnAction, staggered by each caster's
        /// DelayNormalNormalTime. Example: two successes by casters with a 0.4 s delay start at 0 s
        /// and 0.4 s. With no success the end step runs immediately.
        /// </summary>
        private void InitMateStartGamePassiveSkill()
        {
            List<List<BattleAction>> actions = new List<List<BattleAction>>();
            float delay = 0f;
            foreach (KeyValuePair<Coordinate, MateController> mPair in this.m_MatesMap)
            {
                List<int> skillIds = mPair.Value.CharInfo.PassiveSkill;
                for (int i = 0; i < skillIds.Count; i++)
                {
                    if (skillIds[i] != 0)
                    {
                        SkillData data = SkillDataManager.Instance.GetSafeData(skillIds[i]);
                        if ((data.TriggerType == SkillTriggerType.StartBattle) && MathUtility.IsRandomSuccess(data.TriggerPercent))
                        {
                            List<BattleAction> skillActions = new List<BattleAction>();
                            BattleMovePlayer from = new BattleMovePlayer(mPair.Value, true);
                            List<BattleMovePlayer> targetPlayers = this.m_ActionManager.FindActionTarget(from, data);
                            SkillDamage damage = this.m_ActionManager.GetSkillDamage(data, from, null, 0, true, false);
                            if ((actions.Count != 0) && (delay != 0f))
                            {
                                skillActions.Add(new DelayTimeAction(delay));
                            }
                            skillActions.AddRange(this.SkillAction(damage, from, targetPlayers, data, false));
                            delay += mPair.Value.CharInfo.DelayNormalNormalTime;
                            actions.Add(skillActions);
                        }
                    }
                }
            }
            if (actions.Count > 0)
            {
                List<BattleAction> acts = new List<BattleAction>();
                acts.Add(new SpawnAction(this.m_ActionManager, actions));
                acts.Add(new CallFuncAction(new Callback(this.InitMateStartGamePassiveSkillEnd)));
                this.m_ActionManager.RunAction(acts);
            }
            else
            {
                this.InitMateStartGamePassiveSkillEnd();
            }
        }

        /// <summary>
        /// Move levels are marked ready right here, even when a tutorial starts. Time levels become
        /// ready only through ShowTimeLevelStartAnim, run now or after the tutorial through
        /// TutorialEnd. The init-end event fires in every case.
        /// </summary>
        private void InitMateStartGamePassiveSkillEnd()
        {
            TutorialData data = TutorialDataManager.Instance.GetCanStartTutorialData(this.m_CurrentLevelData.Id, TutorialStartType.StartBattle);
            if (data != null)
            {
                Singleton<Garvibex.UI.GameUIManager>.Instance.StartTutorial(data, new Callback(this.TutorialEnd));
            }
            else if (this.m_BattleLimit == LimitType.time)
            {
                this.ShowTimeLevelStartAnim();
            }
            if (this.m_BattleLimit == LimitType.move)
            {
                this.DoInitBattleOk();
            }
            Singleton<EventSystem>.Instance.FireBattleInitEndEvent(this, null);
        }

        /// <summary>
        /// Plays the next step. In the state whose id is 2, GetNextStepCharacters takes the front
        /// player command. BlockCollect counts toward the targets, EliminateInfo makes the matching
        /// mates act, and any other type is simply dropped. In the state whose id is 3, each enemy
        /// taken from m_EnemyActions plays its move.
        /// </summary>
        public void PlayOneStepAction()
        {
            this.m_InActionCharacters.Clear();
            this.m_InActionCharacters = this.GetNextStepCharacters();
            if ((this.CurrentState.GetUniqueId() == 2) && (this.m_ActionBlockInStep != null))
            {
                if (this.m_ActionBlockInStep.Type == Core.CoreCommandType.BlockCollect)
                {
                    this.CollectAction();
                }
                else if (this.m_ActionBlockInStep.Type == Core.CoreCommandType.EliminateInfo)
                {
                    this.m_HadSendUnLockPan = false;
                    // IsNeedAttack only checks that a step and an enemy exist. Without an enemy
                    // nothing is animated. The turn is closed through PlayerMoveEnd when the board
                    // switched; otherwise control passes to the enemy when its skill triggers.
                    if (this.IsNeedAttack())
                    {
                        // The countdown pauses while the attack chain plays. m_IsPlayerActionEnd
                        // is set back by the chain's last action.
                        this.m_StartTimer = false;
                        this.m_IsPlayerActionEnd = false;
                        this.PlayEliminateAction();
                    }
                    else
                    {
                        this.m_InActionCharacters.Clear();
                        this.m_IsThisTurnSwitch = this.GetIsSwitch(this.m_ActionBlockInStep);
                        if (this.m_IsThisTurnSwitch)
                        {
                            this.PlayerMoveEnd(this.m_ActionBlockInStep.DoCommandBattleTurn, this.m_ActionBlockInStep.IsSendUnLockPan);
                        }
                        else if (this.IsEnemySkillTrigger(this.m_BattleTurn, false, false))
                        {
                            this.ChangeToEnemyMove();
                        }
                    }
                    this.m_ActionBlockInStep = null;
                }
                else
                {
                    this.m_ActionBlockInStep = null;
                }
            }
            else if (this.CurrentState.GetUniqueId() == 3)
            {
                this.m_InActionCharacters.ForEach(delegate (ActionCharacterInfo s) {
                    this.PlayAction(new BattleMovePlayer(s, this.m_Enemy, true));
                });
            }
        }

        /// <summary>
        /// Turns one eliminate step into a timed animation. Skill users (mates attacking with a
        /// skill, able to move and holding a skill) go first, one after another; the remaining
        /// acting mates then play normal moves. Every character gets its own action list, and all
        /// lists run in parallel in one SpawnAction, with start times staggered by accumulated
        /// delays. Afterwards the enemy state is refreshed, facings are reset, the turn is closed
        /// according to the skill kind, the targets are republished and m_IsPlayerActionEnd is set.
        /// </summary>
        private void PlayEliminateAction()
        {
            List<BattleAction> actions = new List<BattleAction>();
            List<BattleMovePlayer> bchars = new List<BattleMovePlayer>();
            bool isSkillTan = false;
            bool isSkillZhen = false;
            for (int i = 0; i < this.m_InActionCharacters.Count; i++)
            {
                if (this.m_MatesMap.ContainsKey(this.m_InActionCharacters[i].Pos))
                {
                    BattleMovePlayer from = new BattleMovePlayer(this.m_InActionCharacters[i], this.m_MatesMap[this.m_InActionCharacters[i].Pos], true);
                    if (((from.AtkType == CoreAttackType.Skill) && from.Controller.IsPlayerCanMove) && from.Controller.IsPlayerHadSkill())
                    {
                        bchars.Add(from);
                        MateController info = (MateController) from.Controller;
                        int skill = 0;
                        // The leader uses MatchAtkSkill and other mates use MatchSkill. That
                        // skill's block effect decides how the turn ends below: isSkillTan for an
                        // eliminate block skill, isSkillZhen for a turn-block skill, tested in
                        // that order.
                        if (info.Info.isLeader)
                        {
                            skill = info.Info.MatchAtkSkill;
                        }
                        else
                        {
                            skill = info.Info.MatchSkill;
                        }
                        if (this.IsSkillHadEliminateBlockType(skill))
                        {
                            isSkillTan = true;
                        }
                        else if (this.IsSkillHadTurnBlockType(skill))
                        {
                            isSkillZhen = true;
                        }
                    }
                }
            }
            List<List<BattleAction>> actionsList = new List<List<BattleAction>>();
            float delay = 0f;
            if (this.m_Enemy != null)
            {
                for (int j = 0; j < bchars.Count; j++)
                {
                    List<BattleAction> acts = new List<BattleAction>();
                    BattleMovePlayer player = bchars[j];
                    // The first skill user opens the show-time and receives the whole skill-user
                    // list; later users wait for the accumulated delay instead.
                    if (j == 0)
                    {
                        acts.Add(new CallFuncAction(new Callback<object>(this.m_ActionManager.ShowTimeStart), bchars));
                    }
                    else
                    {
                        acts.Add(new DelayTimeAction(delay));
                    }
                    // For the last skill user three lists run in parallel: its move, its skill,
                    // and a timer that ends the show-time when its first Attack or HeavyAttack
                    // action would begin. Example: a 0.2 s move followed by a 0.3 s action before
                    // the Attack gives tim = 0.5 s.
                    if (j == (bchars.Count - 1))
                    {
                        List<BattleAction> actsMove = this.PlayerMoveAction(player);
                        float tim = 0f;
                        for (int t = 0; t < actsMove.Count; t++)
                        {
                            CharAction act = actsMove[t] as CharAction;
                            if ((act != null) && ((act.ActionType == CharActionType.Attack) || (act.ActionType == CharActionType.HeavyAttack)))
                            {
                                break;
                            }
                            tim += actsMove[t].Duration;
                        }
                        List<BattleAction> otherActs = new List<BattleAction>();
                        otherActs.Add(new DelayTimeAction(tim));
                        otherActs.Add(new CallFuncAction(new Callback(this.m_ActionManager.ShowTimeEnd)));
                        List<List<BattleAction>> spaceActs = new List<List<BattleAction>>();
                        spaceActs.Add(actsMove);
                        spaceActs.Add(otherActs);
                        spaceActs.Add(this.PlayerSkillDoAction(player));
                        acts.Add(new SpawnAction(this.m_ActionManager, spaceActs));
                    }
                    else
                    {
                        // Earlier skill users play skill and move together while the show-time
                        // stays open.
                        acts.Add(new SpawnAction(this.m_ActionManager, new List<List<BattleAction>> { this.PlayerSkillDoAction(player), this.PlayerMoveAction(player) }));
                    }
                    acts.Add(new CharAction(player.Controller, CharActionType.Idle));
                    acts.Add(new CallFuncAction(new Callback<object>(this.PlayerActionEnd), player.Pos));
                    // Example: two skill users, the first with DelaySkillSkillTime 0.5 and the
                    // second with DelaySkillNormalTime 0.3, start at 0 s and 0.5 s. Normal
                    // attackers then start from 0.8 s, each adding its own DelayNormalNormalTime.
                    if (j == (bchars.Count - 1))
                    {
                        delay += player.Controller.CharInfo.DelaySkillNormalTime;
                    }
                    else
                    {
                        delay += player.Controller.CharInfo.DelaySkillSkillTime;
                    }
                    actionsList.Add(acts);
                }
                // Acting mates not already handled as skill users. A Skill attack from a mate
                // without a skill falls back to a Normal attack.
                for (int i = 0; i < this.m_InActionCharacters.Count; i++)
                {
                    if (!bchars.Exists(delegate (BattleMovePlayer s) {
                        return s.Pos == this.m_InActionCharacters[i].Pos;
                    }) && this.m_MatesMap.ContainsKey(this.m_InActionCharacters[i].Pos))
                    {
                        BattleMovePlayer from = new BattleMovePlayer(this.m_InActionCharacters[i], this.m_MatesMap[this.m_InActionCharacters[i].Pos], true);
                        if ((from.AtkType == CoreAttackType.Skill) && !from.Controller.IsPlayerHadSkill())
                        {
                            from.AtkType = CoreAttackType.Normal;
                        }
                        List<BattleAction> acts = new List<BattleAction> {
                        new DelayTimeAction(delay)
                    };
                        acts.AddRange(this.PlayerMoveAction(from));
                        acts.Add(new CharAction(from.Controller, CharActionType.Idle));
                        acts.Add(new CallFuncAction(new Callback<object>(this.PlayerActionEnd), from.Pos));
                        delay += from.Controller.CharInfo.DelayNormalNormalTime;
                        actionsList.Add(acts);
                    }
                }
            }
            actions.Add(new SpawnAction(this.m_ActionManager, actionsList));
            if (this.m_Enemy != null)
            {
                actions.Add(new RefreshCharStateAction(this.m_Enemy));
            }
            actions.Add(new CallFuncAction(new Callback(this.m_ActionManager.ResetAllCharRot)));
            // Cleared so SendPanTurnEndEvent may fire once for this step.
            this.m_HadSendUnLockPan = false;
            // An eliminate block skill enters the mode and remembers this command's switch flag.
            // The turn end is not sent now but later, by EliminateEndEvent or GetIsSwitch. While
            // the mode is already active the first stored flag is kept.
            if (isSkillTan)
            {
                if (!this.m_InUseEliminateSkillMode)
                {
                    this.m_InUseEliminateSkillMode = true;
                    this.m_UseEliminateSkillSwitch = this.m_ActionBlockInStep.IsSwtiched;
                }
            }
            else if (isSkillZhen)
            {
                // A turn-block skill closes the player turn after the animation, using the
                // command's turn and its sent flag.
                actions.Add(new CallFuncAction(new Callback<int, bool>(this.PlayerMoveEnd), this.m_ActionBlockInStep.DoCommandBattleTurn, this.m_ActionBlockInStep.IsSendUnLockPan));
            }
            else
            {
                // When the board switched, PlayerMoveEnd is queued after the animation. If the
                // enemy skill will not trigger, the board is unlocked now, or, if that was already
                // done, only the countdown restarts. Without a switch the same unlock-or-restart
                // happens directly.
                this.m_IsThisTurnSwitch = this.GetIsSwitch(this.m_ActionBlockInStep);
                if (this.m_IsThisTurnSwitch)
                {
                    actions.Add(new CallFuncAction(new Callback<int, bool>(this.PlayerMoveEnd), this.m_ActionBlockInStep.DoCommandBattleTurn, this.m_ActionBlockInStep.IsSendUnLockPan));
                    if (!this.IsEnemySkillTrigger(this.m_ActionBlockInStep.DoCommandBattleTurn, true, true))
                    {
                        if (!this.m_ActionBlockInStep.IsSendUnLockPan)
                        {
                            this.m_ActionBlockInStep.IsSendUnLockPan = true;
                            this.SendPanTurnEndEvent();
                        }
                        else
                        {
                            this.m_StartTimer = true;
                        }
                    }
                }
                else if (!this.m_ActionBlockInStep.IsSendUnLockPan)
                {
                    this.m_ActionBlockInStep.IsSendUnLockPan = true;
                    this.SendPanTurnEndEvent();
                }
                else
                {
                    this.m_StartTimer = true;
                }
            }
            actions.Add(new CallFuncAction(new Callback(this.FireLimitChange)));
            actions.Add(new DelayTimeAction(0.1f));
            actions.Add(new CallFuncAction(new Callback(this.PlayerActionEnd)));
            this.m_ActionManager.RunAction(actions);
        }

        /// <summary>
        /// Applies each collected type and count to the targets in counter order. It stops at the
        /// first call after which all targets are complete, so later entries of that counter are
        /// not counted. The step is then cleared.
        /// </summary>
        private void CollectAction()
        {
            Core.CoreBlockCollectCommand c = (Core.CoreBlockCollectCommand) this.m_ActionBlockInStep;
            foreach (KeyValuePair<int, int> pair in c.counter.Counter)
            {
                if (this.Useage((CollectType) pair.Key, pair.Value))
                {
                    break;
                }
            }
            this.m_ActionBlockInStep = null;
        }

        /// <summary>
        /// Plays one character's move, then resets every character's facing and removes this
        /// character from m_InActionCharacters.
        /// </summary>
        private void PlayAction(BattleMovePlayer player)
        {
            List<BattleAction> actions = new List<BattleAction>();
            actions.AddRange(this.PlayerMoveAction(player));
            actions.Add(new CallFuncAction(new Callback(this.m_ActionManager.ResetAllCharRot)));
            actions.Add(new CallFuncAction(new Callback<object>(this.PlayerActionEnd), player.Pos));
            this.m_ActionManager.RunAction(actions);
        }

        /// <summary>
        /// Only mates with a non-zero MatchSkill produce actions. The skill always lands, because
        /// miss and resist are cleared and it is not treated as a normal attack. Only the effect
        /// part is built here, with no approach or strike.
        /// </summary>
        private List<BattleAction> PlayerSkillDoAction(BattleMovePlayer player)
        {
            List<BattleAction> actions = new List<BattleAction>();
            if (player.Controller.CharGroup == CharacterGroup.Mate)
            {
                MateController info = (MateController) player.Controller;
                if (info.Info.MatchSkill != 0)
                {
                    List<BattleAction> temp = new List<BattleAction>();
                    SkillData data = SkillDataManager.Instance.GetSafeData(info.Info.MatchSkill);
                    List<BattleMovePlayer> targetPlayers = this.m_ActionManager.FindActionTarget(player, data);
                    SkillDamage damage = this.m_ActionManager.GetSkillDamage(data, player, null, 0, true, true);
                    damage.IsMiss = false;
                    damage.IsResist = false;
                    damage.IsNormalAtk = false;
                    temp.AddRange(this.SkillDoAction(damage, player, targetPlayers, data, false));
                    actions.AddRange(temp);
                }
            }
            return actions;
        }

        /// <summary>
        /// Builds one character's turn actions; a character that cannot move gets none. When a
        /// TurnStart passive skill fires, only the first id returned is used, and it replaces the
        /// normal attack. Otherwise the skill is chosen by group and attack type, and a skill id of
        /// 0 yields no actions.
        /// </summary>
        private List<BattleAction> PlayerMoveAction(BattleMovePlayer player)
        {
            List<BattleAction> actions = new List<BattleAction>();
            if (player.Controller.IsPlayerCanMove)
            {
                int skillId = 0;
                bool isNormalAtk = false;
                bool isResist = false;
                bool isMiss = false;
                List<int> passiveSkill = player.Controller.FindIfPassiveSkillUse(SkillTriggerType.TurnStart);
                if (passiveSkill.Count > 0)
                {
                    SkillData data = SkillDataManager.Instance.GetSafeData(passiveSkill[0]);
                    List<BattleMovePlayer> targetPlayers = this.m_ActionManager.FindActionTarget(player, data);
                    SkillDamage damage = this.m_ActionManager.GetSkillDamage(data, player, null, 0, true, true);
                    actions.AddRange(this.SkillAction(damage, player, targetPlayers, data, false));
                }
                else
                {
                    CharacterGroup group = player.Controller.CharGroup;
                    if (group == CharacterGroup.Mate)
                    {
                        MateController info = (MateController) player.Controller;
                        // Normal uses the character's normal skill, Skill uses MatchAtkSkill only
                        // when the mate holds a skill, and Group uses MatchSkill.
                        switch (player.AtkType)
                        {
                            case CoreAttackType.Normal:
                                skillId = info.CharInfo.NormalSkill;
                                isNormalAtk = true;
                                break;

                            case CoreAttackType.Skill:
                                if (info.IsPlayerHadSkill())
                                {
                                    skillId = info.Info.MatchAtkSkill;
                                }
                                break;

                            case CoreAttackType.Group:
                                skillId = info.Info.MatchSkill;
                                break;
                        }
                        // Miss and resist come from the current step only when it is an Attack
                        // command. This reads m_ActionBlockInStep, so a mate must only get here
                        // while a step is set.
                        if (this.m_ActionBlockInStep.Type == Core.CoreCommandType.Attack)
                        {
                            Core.CoreAttackCommand command = (Core.CoreAttackCommand) this.m_ActionBlockInStep;
                            isMiss = command.IsMiss;
                            isResist = command.IsResist;
                        }
                    }
                    else if (group == CharacterGroup.Enemy)
                    {
                        EnemyController info = (EnemyController) player.Controller;
                        // The enemy uses an active skill when one is usable this turn, taking the
                        // mate shield into account; otherwise it falls back to its normal attack.
                        skillId = info.FindActiveSkillCanUse(this.m_BattleTurn, this.m_BattleTime, false, this.m_BattleLimit, false, this.HadShield(CharacterGroup.Mate), true);
                        if (skillId == 0)
                        {
                            skillId = player.Controller.CharInfo.NormalSkill;
                            isNormalAtk = true;
                        }
                    }
                    if (skillId != 0)
                    {
                        SkillData data = SkillDataManager.Instance.GetSafeData(skillId);
                        List<BattleMovePlayer> targetPlayers = this.m_ActionManager.FindActionTarget(player, data);
                        SkillDamage damage = this.m_ActionManager.GetSkillDamage(data, player, null, 0, true, isNormalAtk);
                        damage.IsMiss = isMiss;
                        damage.IsResist = isResist;
                        actions.AddRange(this.SkillAction(damage, player, targetPlayers, data, isNormalAtk));
                    }
                }
            }
            return actions;
        }

        /// <summary>
        /// Builds the approach, hit and return actions for one skill use. Nothing is produced when
        /// the user cannot move or CheckTarget rejects the target count. Only targetMap[0] decides
        /// facing and shield interception. An opposing first target turns the user toward it around
        /// the vertical axis only.
        /// </summary>
        public List<BattleAction> SkillAction(SkillDamage damage, BattleMovePlayer player, List<BattleMovePlayer> targetMap, SkillData skilldata, bool isNormalAtk = false)
        {
            List<BattleAction> actions = new List<BattleAction>();
            if (player.Controller.IsPlayerCanMove && this.CheckTarget(targetMap.Count, skilldata.Type))
            {
                BattleMovePlayer target = null;
                if (targetMap.Count > 0)
                {
                    target = targetMap[0];
                    if (player.Controller.CharGroup != target.Controller.CharGroup)
                    {
                        player.Controller.transform.LookAt(target.Controller.transform);
                        player.Controller.transform.localEulerAngles = new Vector3(0f, player.Controller.transform.localEulerAngles.y, 0f);
                    }
                }
                // MultipleDamage is adjusted once per hit inside SkillDoAction, so it is skipped
                // here.
                if (skilldata.Type != SkillType.MultipleDamage)
                {
                    damage = this.m_ActionManager.FixDamageWithAtker(damage, player.Controller);
                }
                bool atkShield = false;
                if (target != null)
                {
                    // A live shield on the target's side takes the attack. The user strikes the
                    // shield position and the shield loses a use. Block skills get a
                    // shield-specific action, and other skills damage the shield. With a shield in
                    // the way, SkillDoAction is not called.
                    ShieldObject shield = this.GetShield(target.Controller.CharGroup);
                    if ((target.Controller.CharGroup != player.Controller.CharGroup) && (shield != null))
                    {
                        actions.AddRange(this.m_ActionManager.AtkPlayerAction(player, shield.AtkPos, skilldata));
                        shield.UseageInLogic();
                        if (skilldata.Type != SkillType.Block)
                        {
                            actions.AddRange(this.m_ActionManager.ShieldDamageAction(shield));
                        }
                        else
                        {
                            actions.AddRange(this.m_ActionManager.ShieldBlockSkillAction(player, targetMap, skilldata, isNormalAtk, shield));
                        }
                        atkShield = true;
                    }
                }
                if (!atkShield)
                {
                    actions.AddRange(this.m_ActionManager.AtkPlayerAction(player, target, skilldata));
                    actions.AddRange(this.SkillDoAction(damage, player, targetMap, skilldata, isNormalAtk));
                }
                // Characters that moved out walk back to their home coordinate over m_CharMoveTime
                // and are re-faced, unless IsTriggerDead reports true.
                if (player.IsMoved && !player.Controller.IsTriggerDead())
                {
                    Transform backTf = this.CenterManager.GetCharacterWorldPosByCoordinate(player.Pos, player.Controller.CharGroup);
                    actions.Add(new CharMoveAction(this.m_ActionManager, player.Controller, backTf.position, this.m_CharMoveTime, this.m_CharMoveTime, CharActionType.MoveBack));
                    actions.Add(new CallFuncAction(new Callback<object>(this.m_ActionManager.ResetCharRot), player));
                }
            }
            return actions;
        }

        /// <summary>
        /// Dispatches on skill type to the action manager. Rebirth and any type not listed add no
        /// effect, and every path still ends with a camera reset. HolyDamage is always played as a
        /// non-normal attack.
        /// </summary>
        private List<BattleAction> SkillDoAction(SkillDamage damage, BattleMovePlayer player, List<BattleMovePlayer> targetMap, SkillData skilldata, bool isNormalAtk)
        {
            List<BattleAction> actions = new List<BattleAction>();
            switch (skilldata.Type)
            {
                case SkillType.Damage:
                case SkillType.Crit:
                    actions.AddRange(this.m_ActionManager.DamageSkillAction(damage, player, targetMap, skilldata, isNormalAtk));
                    break;

                case SkillType.Buff:
                    actions.AddRange(this.m_ActionManager.BuffSkillAction(player, targetMap, skilldata, isNormalAtk, true));
                    break;

                case SkillType.AddHp:
                    actions.AddRange(this.m_ActionManager.HealSkillAction(damage, player, targetMap, skilldata, isNormalAtk));
                    break;

                case SkillType.Block:
                    actions.AddRange(this.m_ActionManager.BlockSkillAction(player, targetMap, skilldata, isNormalAtk));
                    break;

                case SkillType.TogetherAtk:
                    actions.AddRange(this.m_ActionManager.TogetherAtkAction(player, targetMap, skilldata, isNormalAtk));
                    break;

                case SkillType.MultipleDamage:
                    {
                        // TypeArg1 hits spaced TypeArg2 milliseconds apart, each with its own
                        // attacker-adjusted damage. For example, 3 hits at 200 start at 0 s, 0.2 s
                        // and 0.4 s, all inside one SpawnAction.
                        float delay = 0f;
                        List<List<BattleAction>> actoins = new List<List<BattleAction>>();
                        for (int i = 0; i < skilldata.TypeArg1; i++)
                        {
                            SkillDamage damageTemp = this.m_ActionManager.FixDamageWithAtker(damage, player.Controller);
                            List<BattleAction> temp = new List<BattleAction>();
                            temp.Add(new DelayTimeAction(delay));
                            temp.AddRange(this.m_ActionManager.DamageSkillAction(damageTemp, player, targetMap, skilldata, isNormalAtk));
                            delay += ((float) skilldata.TypeArg2) * 0.001f;
                            actoins.Add(temp);
                        }
                        actions.Add(new SpawnAction(this.m_ActionManager, actoins));
                        break;
                    }
                case SkillType.Rebirth:
                    break;

                case SkillType.DeBuffClear:
                    actions.AddRange(this.m_ActionManager.DeBuffClearSkillAction(player, targetMap, skilldata));
                    break;

                case SkillType.ChangeGameThing:
                    actions.AddRange(this.m_ActionManager.ChangeGameThingSkillAction(player, skilldata));
                    break;

                case SkillType.HolyDamage:
                    actions.AddRange(this.m_ActionManager.DamageSkillAction(damage, player, targetMap, skilldata, false));
                    break;

                case SkillType.Shield:
                    actions.AddRange(this.m_ActionManager.ShieldSkillAction(player, skilldata));
                    break;
            }
            actions.Add(new CallFuncAction(new Callback(this.m_ActionManager.ResetCamera)));
            return actions;
        }

        /// <summary>
        /// Block and ChangeGameThing always pass, TogetherAtk passes when an enemy exists, and any
        /// other type needs at least one target.
        /// </summary>
        private bool CheckTarget(int targetCount, SkillType type)
        {
            bool flag = false;
            if (((type == SkillType.Block) || (type == SkillType.ChangeGameThing)) || (((type == SkillType.TogetherAtk) && (this.m_Enemy != null)) || (targetCount > 0)))
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Removes only the first entry at this coordinate, which marks that character as finished
        /// for InActionCharactersCount and for Update's last-round check.
        /// </summary>
        private void PlayerActionEnd(object pos)
        {
            for (int i = 0; i < this.m_InActionCharacters.Count; i++)
            {
                if (this.m_InActionCharacters[i].Pos == ((Coordinate) pos))
                {
                    this.m_InActionCharacters.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Ends the whole step; the success, fail and bonus checks read it through
        /// IsPlayerActionEnd.
        /// </summary>
        private void PlayerActionEnd()
        {
            this.m_IsPlayerActionEnd = true;
        }

        /// <summary>
        /// The enemy phase is set up in two calls: this clears m_InitEnemyMoveOk, and
        /// BeforeEnemyMoveInit queues the enemy and runs enemy buffs before setting it again. A
        /// caller polling InitEnemyMoveOk therefore waits for both.
        /// </summary>
        public void BeforeEnemyMove()
        {
            this.m_InitEnemyMoveOk = false;
        }

        public void BeforeEnemyMoveInit()
        {
            this.InitEnemyMove();
            this.CheckBuffEffect(CharacterGroup.Enemy);
            this.m_InitEnemyMoveOk = true;
        }

        /// <summary>
        /// The enemy is queued only when it can move and an active skill is usable now, so in this
        /// method a plain attack never gives the enemy an action.
        /// </summary>
        private void InitEnemyMove()
        {
            this.m_EnemyActions.Clear();
            if (((this.m_Enemy != null) && this.m_Enemy.IsPlayerCanMove) && (this.m_Enemy.FindActiveSkillCanUse(this.m_BattleTurn, this.m_BattleTime, false, this.m_BattleLimit, false, this.HadShield(CharacterGroup.Mate), false) != 0))
            {
                this.m_EnemyActions.Add(this.m_Enemy.BattlePos);
            }
        }

        /// <summary>
        /// Closes the player's turn: every mate ends its turn, mate buff timers tick, and the
        /// enemy's delayed skills refresh. If the enemy skill triggers on the given turn the
        /// machine moves to the enemy phase. Otherwise enemy BeforeTurnStart buffs run and the
        /// enemy phase is closed at once through EnemiesMoveEnd.
        /// </summary>
        public void PlayerMoveEnd(int battleturn, bool hadsendPanEnd)
        {
            foreach (KeyValuePair<Coordinate, MateController> mate in this.m_MatesMap)
            {
                mate.Value.EndTurn();
            }
            this.CheckBuffTime(CharacterGroup.Mate);
            if (this.m_Enemy != null)
            {
                this.m_Enemy.RefreshDelaySkill();
            }
            if (!this.IsEnemySkillTrigger(battleturn, false, false))
            {
                this.CheckBuffEffect(CharacterGroup.Enemy);
                this.EnemiesMoveEnd(hadsendPanEnd);
            }
            else
            {
                this.ChangeToEnemyMove();
            }
        }

        private void ChangeToEnemyMove()
        {
            this.PerformTransition(new BattleStartEnemyMoveTransition(), this);
        }

        /// <summary>
        /// Ends the enemy half: the enemy's turn and buff timers, then mate BeforeTurnStart buffs
        /// and a mate-buff event. The board is unlocked unless it already was, in which case only
        /// the countdown restarts.
        /// </summary>
        public void EnemiesMoveEnd(bool hadSendUnlockPan = false)
        {
            if (this.m_Enemy != null)
            {
                this.m_Enemy.EndTurn();
            }
            this.CheckBuffTime(CharacterGroup.Enemy);
            this.CheckBuffEffect(CharacterGroup.Mate);
            Singleton<EventSystem>.Instance.FireCheckMateBuffEvent(this, null);
            if (!hadSendUnlockPan)
            {
                this.SendPanTurnEndEvent();
            }
            else
            {
                this.m_StartTimer = true;
            }
        }

        private void CheckBuffTime(CharacterGroup charGroup)
        {
            if (charGroup == CharacterGroup.Mate)
            {
                foreach (KeyValuePair<Coordinate, MateController> mate in this.m_MatesMap)
                {
                    mate.Value.CheckBuffTime();
                }
            }
            else if ((charGroup == CharacterGroup.Enemy) && (this.m_Enemy != null))
            {
                this.m_Enemy.CheckBuffTime();
            }
        }

        /// <summary>
        /// Scans every grid coordinate of the group, row 0 included, and runs all BeforeTurnStart
        /// buff lists in parallel. It returns without waiting for them to finish.
        /// </summary>
        private void CheckBuffEffect(CharacterGroup charGroup)
        {
            List<List<BattleAction>> buffActions = new List<List<BattleAction>>();
            for (int x = 0; x < this.m_CenterManager.CoordinateCountX; x++)
            {
                for (int y = 0; y < this.m_CenterManager.CoordinateCountY; y++)
                {
                    BattleMovePlayer beChar = this.m_ActionManager.FindCharacterOnCorrdinate(new Coordinate(x, y), charGroup, false);
                    if (beChar.Controller != null)
                    {
                        List<BuffUseInfo> buffs = beChar.Controller.FindBuffCheck(BuffCheckTime.BeforeTurnStart);
                        if (buffs.Count > 0)
                        {
                            buffActions.Add(this.m_ActionManager.BuffAction(beChar, buffs));
                        }
                    }
                }
            }
            if (buffActions.Count > 0)
            {
                this.m_ActionManager.RunAction(new SpawnAction(this.m_ActionManager, buffActions));
            }
        }

        private void CheckPassiveSkillEndTurn(CharacterGroup charGroup)
        {
            this.m_PlayPassiveSkillOnEndTurn.Clear();
            List<BattleAction> actions = new List<BattleAction>();
            for (int x = 0; x < this.m_CenterManager.CoordinateCountX; x++)
            {
                for (int y = 0; y < this.m_CenterManager.CoordinateCountY; y++)
                {
                    BattleMovePlayer beChar = this.m_ActionManager.FindCharacterOnCorrdinate(new Coordinate(x, y), charGroup, false);
                    if (beChar.Controller != null)
                    {
                        List<int> passiveSkill = beChar.Controller.FindIfPassiveSkillUse(SkillTriggerType.TurnEnd);
                        if (passiveSkill.Count > 0)
                        {
                            actions.AddRange(this.m_ActionManager.SkillPassiveAction(beChar, null, passiveSkill, 0));
                            this.m_PlayPassiveSkillOnEndTurn.Add(beChar.Pos);
                            actions.Add(new CallFuncAction(new Callback<object>(this.PlayPassiveSkillEnd), beChar.Pos));
                        }
                    }
                }
            }
            if (this.m_PlayPassiveSkillOnEndTurn.Count > 0)
            {
                this.m_ActionManager.RunAction(actions);
            }
            else
            {
                this.m_CheckPassiveSkillOk = true;
            }
        }

        private void PlayPassiveSkillEnd(object coordinate)
        {
            Coordinate coord = (Coordinate) coordinate;
            this.m_PlayPassiveSkillOnEndTurn.Remove(coord);
            if (this.m_PlayPassiveSkillOnEndTurn.Count == 0)
            {
                this.m_CheckPassiveSkillOk = true;
            }
        }

        /// <summary>
        /// Destroys the characters and returns the machine to init, unless it is in the state whose
        /// id is 1. It then initialises the current level again, and LoadLevelLand keeps the
        /// existing land.
        /// </summary>
        public void ResetBattleEvent(object obj, EventArgs arg)
        {
            this.ClearCharacter();
            if (this.CurrentState.GetUniqueId() != 1)
            {
                this.PerformTransition(new StartInitTransition(), this);
            }
            this.InitBattle(Singleton<GameManager>.Instance.CurrentLevel);
        }

        /// <summary>
        /// Rebuilds the board and rereads its battle types, which later InitMates calls use.
        /// </summary>
        public void ResetPanScene(object obj, EventArgs arg)
        {
            this.m_PanManager.RefreshPan();
            this.m_OnBattleType = this.m_PanManager.Pan.OnBattleTypes;
        }

        /// <summary>
        /// Marks elimination as running until EliminateEndEvent. An Attack command that arrives
        /// while the queue's last entry is also an Attack is never appended. It is folded into that
        /// entry only when it is a normal attack on the same first block type; for example, normal
        /// attacks of 3 and 2 on that type become one command with count 5.
        /// </summary>
        private void EliminateCollectEvent(object sender, EliminateCollectArg e)
        {
            this.m_IsEliminateEnd = false;
            for (int i = 0; i < e.Commands.Count; i++)
            {
                if ((this.m_PlayerActions.Count > 0) && ((e.Commands[i].Type == Core.CoreCommandType.Attack) && (this.m_PlayerActions[this.m_PlayerActions.Count - 1].Type == Core.CoreCommandType.Attack)))
                {
                    Core.CoreAttackCommand cmd = (Core.CoreAttackCommand) e.Commands[i];
                    Core.CoreAttackCommand tempCmd = (Core.CoreAttackCommand) this.m_PlayerActions[this.m_PlayerActions.Count - 1];
                    if ((cmd.AttackType == CoreAttackType.Normal) && (cmd.BlockTypes[0] == tempCmd.BlockTypes[0]))
                    {
                        tempCmd.Count += cmd.Count;
                    }
                    continue;
                }
                this.m_PlayerActions.Add(e.Commands[i]);
            }
        }

        private void EliminateEndEvent(object sender, EliminateEndArg e)
        {
            // Leaves eliminate-skill mode when this command used no eliminate skill and the enemy
            // skill will not trigger. The stored switch flag is restored and the board is
            // unlocked, with the command marked as already sent.
            if ((this.m_InUseEliminateSkillMode && !this.IsCommandUseElminateSkill(e.Command)) && !this.IsEnemySkillTrigger(e.Command.DoCommandBattleTurn, true, true))
            {
                this.m_IsThisTurnSwitch = this.m_UseEliminateSkillSwitch;
                this.m_InUseEliminateSkillMode = false;
                e.Command.IsSendUnLockPan = true;
                this.SendPanTurnEndEvent();
            }
            this.m_IsEliminateEnd = true;
            // Stamps the command with the current turn count and the board's switch flags before
            // queueing it; PlayerMoveEnd later uses that turn.
            e.Command.DoCommandBattleTurn = this.m_BattleTurn;
            e.Command.IsSwtiched = e.IsSwtich;
            e.Command.IsMoLiCanUseSkill = e.IsMoLiCanUseSkill;
            this.m_PlayerActions.Add(e.Command);
        }

        /// <summary>
        /// Answers a range query with the controllers of the matching characters, sent through a
        /// separate return event instead of a return value.
        /// </summary>
        private void RequestFindBattlePlayerEvent(object obj, RequestFindBattlePlayerArg arg)
        {
            List<BattleCharController> reslut = new List<BattleCharController>();
            List<BattleMovePlayer> targetChars = this.m_ActionManager.FindSimpleActionTarget(arg.Group, arg.RangeData, false);
            for (int i = 0; i < targetChars.Count; i++)
            {
                reslut.Add(targetChars[i].Controller);
            }
            ReturnFindBattlePlayerArg event_arg = new ReturnFindBattlePlayerArg {
                target = reslut
            };
            Singleton<EventSystem>.Instance.FireReturnFindBattlePlayerEvent(this, event_arg);
        }

        private void BattleAddScoreEvent(object obj, BattleAddScoreArg arg)
        {
            this.ChangeScore(arg.Score);
        }

        private void EndLastBonusEvent(object sender, EndLastBonusArg e)
        {
            this.m_LastBonusEnd = true;
        }

        /// <summary>
        /// Adds moves or seconds and re-evaluates the last round. For example, buying 5 moves at 0
        /// turns makes m_BattleTurn 5 and leaves the last round, which unlocks the screen. A
        /// purchase also resets the add-move offer and the board failure, so the offer can appear
        /// again.
        /// </summary>
        private void RefreshLimitEvent(object obj, RefreshLimitArg arg)
        {
            if (arg.type == AddType.Move)
            {
                this.m_BattleTurn += arg.count;
                this.RefreshLastRound();
            }
            else if (arg.type == AddType.Time)
            {
                this.m_BattleTime += arg.count;
                this.RefreshLastRound();
            }
            if (arg.BuyAddMove)
            {
                this.m_HadShowAddMovePanel = false;
                this.m_PanFail = false;
            }
        }

        private void BattleShowTargetEndEvent(object obj, EventArgs arg)
        {
            this.InitMateStartGamePassiveSkill();
        }

        /// <summary>
        /// Only time levels need work here; move levels were already marked ready in
        /// InitMateStartGamePassiveSkillEnd.
        /// </summary>
        public void TutorialEnd()
        {
            if (this.m_BattleLimit == LimitType.time)
            {
                this.ShowTimeLevelStartAnim();
            }
        }

        /// <summary>
        /// Locks input for the start animation, then marks the battle ready and unlocks after a
        /// fixed 4 s; until then Update does nothing.
        /// </summary>
        private void ShowTimeLevelStartAnim()
        {
            Singleton<Garvibex.UI.GameUIManager>.Instance.LockScreen(true, true);
            Singleton<Garvibex.UI.GameUIManager>.Instance.ShowTimeLevelStartAnim();
            Singleton<UnityTimer>.Instance.StartTimer(4f, delegate {
                this.DoInitBattleOk();
                Singleton<Garvibex.UI.GameUIManager>.Instance.LockScreen(false, true);
            });
        }

        public void FirePlayerSkillEnd(object isend)
        {
            // Takes an object so it can serve as a one-argument callback; the value must be a
            // boxed bool.
            bool end = (bool) isend;
            PlayerSkillStateArg arg = new PlayerSkillStateArg {
                IsEnd = end
            };
            Singleton<EventSystem>.Instance.FirePlayerSkillStateEvent(this, arg);
        }

        private void GiveUpBattleEvent(object obj, EventArgs arg)
        {
            this.m_HadGiveUp = true;
        }

        /// <summary>
        /// A positive value damages the enemy, shows red text, plays the hit and adds the damage to
        /// the score. Zero or a negative value heals by its absolute amount, but only while the
        /// enemy has HP left, so 0 shows "+0".
        /// </summary>
        private void DamageToEnemyEvent(object obj, DamageToEnemyEventArg arg)
        {
            int damage = arg.Damage;
            if (this.m_Enemy != null)
            {
                if (damage > 0)
                {
                    int effectId = arg.EffectId;
                    DamageShow sd = new DamageShow {
                        color = Color.red,
                        text = string.Format("-{0}", damage)
                    };
                    this.m_Enemy.AddDamageShow(sd);
                    this.m_Enemy.GetDamage(damage);
                    this.m_Enemy.ShowHitEffect(effectId, SkillHitPos.HitPos);
                    this.m_Enemy.TriggerHit();
                    this.m_Enemy.ChangeHpShow(-damage);
                    this.ChangeScore(damage);
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_Hit);
                    this.m_Enemy.RefreshCharState();
                }
                else if (this.Enemy.CurrentHp > 0)
                {
                    int effectId2 = arg.EffectId;
                    DamageShow sd = new DamageShow {
                        color = Color.green,
                        text = string.Format("+{0}", Mathf.Abs(damage))
                    };
                    this.m_Enemy.AddDamageShow(sd);
                    this.m_Enemy.GetHeal(-damage);
                    this.m_Enemy.ShowHitEffect(effectId2, SkillHitPos.CharPos);
                    this.m_Enemy.ChangeHpShow(-damage);
                }
            }
        }

        /// <summary>
        /// The board's round end closes the last round only after that round has begun.
        /// </summary>
        private void PanRoundEndEvent(object obj, EventArgs arg)
        {
            if (this.m_InLastRound)
            {
                this.m_LastRoundEnd = true;
            }
        }

        private void RefreshLimitToUIEvent(object obj, EventArgs arg)
        {
            this.FireBattleLimitToUI();
        }

        private void HideBattleCameraEvent(object obj, HideBattleCameraArg arg)
        {
            // The 3D camera and the action manager's UI camera are shown or hidden together.
            this.m_3DCamera.enabled = arg.isshow;
            this.m_ActionManager.m_UICamera.enabled = arg.isshow;
        }

        /// <summary>
        /// Records a board failure and its reason. IsFail and IsStartShowAddMove read the flag, and
        /// FireShowAddMovePanel passes the reason on.
        /// </summary>
        private void LevelFailEvent(object obj, LevelFailArg arg)
        {
            this.m_PanFail = true;
            this.m_PanFailSeason = arg.failReason;
        }

        /// <summary>
        /// Keeps the last-round flag in step with the remaining limit. Moves above 0 leave it and 0
        /// or fewer enter it; for time, above 0 leaves it and restarts the countdown. Example: 0
        /// seconds plus 10 added leaves the last round and restarts the timer.
        /// </summary>
        private void RefreshLastRound()
        {
            if (this.m_CurrentLevelData.LimitType == LimitType.move)
            {
                if (this.m_InLastRound && (this.m_BattleTurn > 0))
                {
                    this.ChangeInLastRound(false);
                }
                else if (!this.m_InLastRound && (this.m_BattleTurn <= 0))
                {
                    this.ChangeInLastRound(true);
                }
            }
            else if (this.m_CurrentLevelData.LimitType == LimitType.time)
            {
                if (this.m_InLastRound && (this.m_BattleTime > 0f))
                {
                    this.ChangeInLastRound(false);
                    this.m_StartTimer = true;
                }
                else if (!this.m_InLastRound && (this.m_BattleTime <= 0f))
                {
                    this.ChangeInLastRound(true);
                }
            }
        }

        /// <summary>
        /// Entering the last round locks the screen and leaving unlocks it. Leaving also clears
        /// m_LastRoundEnd, so an earlier round end does not count later.
        /// </summary>
        private void ChangeInLastRound(bool isIn)
        {
            Singleton<Garvibex.UI.GameUIManager>.Instance.LockScreen(isIn, true);
            this.m_InLastRound = isIn;
            if (!isIn)
            {
                this.m_LastRoundEnd = false;
            }
        }

        /// <summary>
        /// Fires the turn-end event to the board at most once per step. After the last bonus has
        /// fired it sets the guard and does nothing else, so neither the countdown nor the board
        /// resumes.
        /// </summary>
        public void SendPanTurnEndEvent()
        {
            if (!this.m_HadSendUnLockPan)
            {
                this.m_HadSendUnLockPan = true;
                if (!this.m_HadFireLastBonus)
                {
                    this.m_StartTimer = true;
                    BattleTurnEndArg arg = new BattleTurnEndArg {
                        IsThisTurnSwitch = this.m_IsThisTurnSwitch
                    };
                    Singleton<EventSystem>.Instance.FireBattleTurnEndEvent(this, arg);
                    this.m_IsThisTurnSwitch = false;
                }
            }
        }

        /// <summary>
        /// True when the skill is a Block skill whose block skill data is of the Eliminate kind.
        /// Otherwise it follows the skill's PassiveSkill chain, recursing until it finds a match or
        /// a 0.
        /// </summary>
        private bool IsSkillHadEliminateBlockType(int skillid)
        {
            bool result = false;
            SkillData data = SkillDataManager.Instance.GetSafeData(skillid);
            if (data.Type == SkillType.Block)
            {
                BlockSkillData blockData = BlockSkillDataManager.Instance.GetData(data.TypeArg1);
                if ((blockData != null) && (blockData.SkillType == BSType.Eliminate))
                {
                    result = true;
                }
            }
            if ((!result && (data.PassiveSkill != 0)) && this.IsSkillHadEliminateBlockType(data.PassiveSkill))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Same chain walk as IsSkillHadEliminateBlockType, looking for a TurnBlock block skill.
        /// </summary>
        private bool IsSkillHadTurnBlockType(int skillid)
        {
            bool result = false;
            SkillData data = SkillDataManager.Instance.GetSafeData(skillid);
            if (data.Type == SkillType.Block)
            {
                BlockSkillData blockData = BlockSkillDataManager.Instance.GetData(data.TypeArg1);
                if ((blockData != null) && (blockData.SkillType == BSType.TurnBlock))
                {
                    result = true;
                }
            }
            if ((!result && (data.PassiveSkill != 0)) && this.IsSkillHadTurnBlockType(data.PassiveSkill))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// True when any skill-type eliminate entry matches a mate that can move, by its own type
        /// or the leader's added types, and that mate's skill has an eliminate block skill. The
        /// break leaves only the mate loop, and the outer loop keeps running.
        /// </summary>
        private bool IsCommandUseElminateSkill(Core.CoreCommand command)
        {
            bool result = false;
            if (command.Type == Core.CoreCommandType.EliminateInfo)
            {
                Core.CoreEliminateInfoCommand c = command as Core.CoreEliminateInfoCommand;
                if (c != null)
                {
                    for (int i = 0; i < c.info.Count; i++)
                    {
                        foreach (KeyValuePair<Coordinate, MateController> mate in this.m_MatesMap)
                        {
                            if (mate.Value.IsPlayerCanMove && (((mate.Value.Info.blockType == c.info[i].type) || (mate.Value.Info.isLeader && mate.Value.Info.LeaderAddedType.Contains(c.info[i].type))) && (c.info[i].attackType == CoreAttackType.Skill)))
                            {
                                int skill = 0;
                                if (mate.Value.Info.isLeader)
                                {
                                    skill = mate.Value.Info.MatchAtkSkill;
                                }
                                else
                                {
                                    skill = mate.Value.Info.MatchSkill;
                                }
                                if (this.IsSkillHadEliminateBlockType(skill))
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// In the state whose id is 2 the front player command becomes the current step. Only
        /// EliminateInfo yields acting mates; Attack, Collect and BlockCollect return an empty list
        /// but stay in m_ActionBlockInStep. In the state whose id is 3 at most one enemy entry is
        /// taken per call.
        /// </summary>
        private List<ActionCharacterInfo> GetNextStepCharacters()
        {
            List<ActionCharacterInfo> infoList = new List<ActionCharacterInfo>();
            if ((this.CurrentState.GetUniqueId() == 2) && (this.PlayerActionsCount > 0))
            {
                this.m_ActionBlockInStep = this.m_PlayerActions[0];
                this.m_PlayerActions.RemoveAt(0);
                switch (this.m_ActionBlockInStep.Type)
                {
                    case Core.CoreCommandType.Attack:
                    case Core.CoreCommandType.Collect:
                    case Core.CoreCommandType.BlockCollect:
                        break;

                    case Core.CoreCommandType.EliminateInfo:
                        infoList = this.GetMatesByEliminateInfo();
                        break;

                    default:
                        break;
                }
                return infoList;
            }
            if ((this.CurrentState.GetUniqueId() == 3) && (this.EnemyActionsCount > 0))
            {
                infoList.Add(new ActionCharacterInfo(this.m_EnemyActions[0]));
                this.m_EnemyActions.RemoveAt(0);
            }
            return infoList;
        }

        /// <summary>
        /// Each movable mate is added once for an entry of its own block type. The leader is also
        /// added once, as HeroActionInfo carrying the whole command, for the first entry of one of
        /// its added types.
        /// </summary>
        private List<ActionCharacterInfo> GetMatesByEliminateInfo()
        {
            List<ActionCharacterInfo> infoList = new List<ActionCharacterInfo>();
            if (this.m_ActionBlockInStep.Type == Core.CoreCommandType.EliminateInfo)
            {
                bool leaderAdd = false;
                Core.CoreEliminateInfoCommand command = (Core.CoreEliminateInfoCommand) this.m_ActionBlockInStep;
                for (int i = 0; i < command.info.Count; i++)
                {
                    foreach (KeyValuePair<Coordinate, MateController> mate in this.m_MatesMap)
                    {
                        if (mate.Value.IsPlayerCanMove)
                        {
                            if ((mate.Value.Info.blockType == command.info[i].type) && !this.ActionCharacterListExist(infoList, mate.Key))
                            {
                                infoList.Add(new ActionCharacterInfo(mate.Key, command.info[i]));
                            }
                            if ((mate.Value.Info.isLeader && mate.Value.Info.LeaderAddedType.Contains(command.info[i].type)) && !leaderAdd)
                            {
                                infoList.Add(new HeroActionInfo(mate.Key, command, mate.Value));
                                leaderAdd = true;
                            }
                        }
                    }
                }
            }
            return infoList;
        }

        private bool ActionCharacterListExist(List<ActionCharacterInfo> list, Coordinate para)
        {
            return list.Exists(delegate (ActionCharacterInfo s) {
                return s.Pos == para;
            });
        }

        private int GetCountInActionStep()
        {
            int count = 0;
            if ((this.m_ActionBlockInStep != null) && (this.m_ActionBlockInStep.Type == Core.CoreCommandType.Attack))
            {
                Core.CoreAttackCommand command = (Core.CoreAttackCommand) this.m_ActionBlockInStep;
                count = command.Count;
            }
            return count;
        }

        /// <summary>
        /// The turn, check-time and check-only flags are passed straight to the enemy's skill
        /// lookup, together with the live mate shield. Without an enemy the result is false.
        /// </summary>
        public bool IsEnemySkillTrigger(int battleturn, bool checktime, bool onlycheck)
        {
            bool isTrigger = false;
            if ((this.m_Enemy != null) && (this.m_Enemy.FindActiveSkillCanUse(battleturn, this.m_BattleTime, checktime, this.m_BattleLimit, onlycheck, this.HadShield(CharacterGroup.Mate), false) != 0))
            {
                isTrigger = true;
            }
            return isTrigger;
        }

        public void ChangeGameThing(SkillData data)
        {
            // LimitMove adds TypeArg2 moves, or TypeArg2 × 5 seconds on time levels, so 2 becomes
            // 10 s. It then re-evaluates the last round and updates the UI. Score adds TypeArg2 to
            // the score.
            switch (((SkillType11Arg1) data.TypeArg1))
            {
                case SkillType11Arg1.LimitMove:
                    if (this.m_BattleLimit == LimitType.move)
                    {
                        this.m_BattleTurn += data.TypeArg2;
                    }
                    else if (this.m_BattleLimit == LimitType.time)
                    {
                        this.m_BattleTime += data.TypeArg2 * 5;
                    }
                    this.RefreshLastRound();
                    this.FireBattleLimitToUI();
                    break;

                case SkillType11Arg1.Score:
                    this.ChangeScore(data.TypeArg2);
                    break;
            }
        }

        /// <summary>
        /// Accepts negative changes as well, and always fires the new total.
        /// </summary>
        public void ChangeScore(int changevalue)
        {
            this.m_GameScore += changevalue;
            BattleScoreChangeArg arg = new BattleScoreChangeArg {
                Score = this.m_GameScore
            };
            Singleton<EventSystem>.Instance.FireBattleScoreChangeEvent(this, arg);
        }

        /// <summary>
        /// Only move levels can report this, and only when at most one move is left.
        /// </summary>
        public bool WillFaillNextStep()
        {
            bool result = false;
            if ((this.m_BattleLimit == LimitType.move) && (this.m_BattleTurn <= 1))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// True on Wanted levels when a next entry exists, the player's level index meets its
        /// NeedLevel, the step has finished, the current enemy is dead or absent, and no switch is
        /// already in progress.
        /// </summary>
        public bool IsNeedNextEnemy()
        {
            bool result = false;
            if ((this.m_WantedLevelCurrentIndex + 1) < this.m_CurrentLevelData.WantedEnemyList.Count)
            {
                WantedData temp = this.m_CurrentLevelData.WantedEnemyList[this.m_WantedLevelCurrentIndex + 1];
                if ((((temp != null) && (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= temp.NeedLevel)) && (this.m_CurrentLevelData.LevelType == LevelType.Wanted)) && this.IsPlayerActionEnd)
                {
                    if (((this.m_Enemy == null) || (this.m_Enemy.CurrentHp <= 0)) && !this.m_InWantedChangeEnemy)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Offers more moves or time once, when the battle or the board has failed. The targets
        /// must not be complete, the step must be done and the board's state machine must be in
        /// state 1. It is never offered after the last bonus or on Wanted levels.
        /// </summary>
        public bool IsStartShowAddMove()
        {
            bool result = false;
            if (this.IsBattleLevelFail() || this.IsPanFail())
            {
                if ((!this.m_HadShowAddMovePanel && !this.IsLevelLimitComplete()) && (this.IsPlayerActionEnd && (this.m_PanManager.Fsm.CurrentStateID == 1)))
                {
                    if (!this.m_HadFireLastBonus && (this.m_CurrentLevelData.LevelType != LevelType.Wanted))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Failure needs a spent limit, or no mates, together with a finished last round. A spent
        /// limit alone only puts the battle into the last round.
        /// </summary>
        private bool IsBattleLevelFail()
        {
            bool result = false;
            if ((this.m_MatesMap.Count == 0) || (((this.m_BattleLimit == LimitType.move) && (this.m_BattleTurn <= 0)) || ((this.m_BattleLimit == LimitType.time) && (this.m_BattleTime <= 0f))))
            {
                if (this.m_InLastRound && this.m_LastRoundEnd)
                {
                    result = true;
                }
            }
            return result;
        }

        private bool IsPanFail()
        {
            bool result = false;
            if (this.m_PanFail)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Starts the last bonus once the targets and the enemy condition are met and the step is
        /// done; it happens only once per battle.
        /// </summary>
        public bool IsStartLastBonus()
        {
            bool result = false;
            if (((this.IsLevelLimitComplete() && !this.m_LastBonusEnd) && !this.m_HadFireLastBonus) && this.IsPlayerActionEnd)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Week-battle variant: ignores targets and the enemy, and only needs the step done and no
        /// bonus started or finished.
        /// </summary>
        public bool IsStartLastBonus_WB()
        {
            bool result = false;
            if ((!this.m_LastBonusEnd && !this.m_HadFireLastBonus) && this.IsPlayerActionEnd)
            {
                result = true;
            }
            return result;
        }

        private bool IsLevelLimitComplete()
        {
            bool result = false;
            if (this.EnemyDead() && this.CheckLimit())
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// On Wanted levels only the last playable enemy counts, and not while a switch is in
        /// progress. Example: with 3 playable enemies, index 1 gives false because 1 &lt; 2.
        /// Otherwise the enemy counts as dead when it is absent, has 0 HP, or the level does not
        /// require a kill.
        /// </summary>
        private bool EnemyDead()
        {
            bool result = false;
            bool isFirstIndex = true;
            if (this.m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                if (this.m_InWantedChangeEnemy)
                {
                    isFirstIndex = false;
                }
                else
                {
                    if (this.m_WantedLevelCurrentIndex < (this.m_CurrentLevelData.GetWantedCanPlayEnemyCount() - 1))
                    {
                        isFirstIndex = false;
                    }
                }
            }
            if (isFirstIndex)
            {
                if (((this.m_Enemy == null) || (this.m_Enemy.CurrentHp <= 0)) || !this.m_CurrentLevelData.NeedKillEnemy)
                {
                    result = true;
                }
            }
            return result;
        }

        public bool IsWeekBattle()
        {
            return (this.m_CurrentLevelData.LevelType == LevelType.WeekBattle);
        }

        /// <summary>
        /// Success needs the completed targets, a finished last bonus and a finished step.
        /// </summary>
        public bool IsSuccess()
        {
            bool result = false;
            if ((this.IsLevelLimitComplete() && this.m_LastBonusEnd) && this.IsPlayerActionEnd)
            {
                result = true;
            }
            return result;
        }

        public bool IsSuccess_WB()
        {
            bool result = false;
            if ((this.IsWeekBattle() && this.m_LastBonusEnd) && this.IsPlayerActionEnd)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// After a battle or board failure the battle counts as failed only when the player has
        /// given up, or on Wanted levels when the last round has ended. It never does after the
        /// last bonus, and only once the step is done. A true result also stops the countdown as a
        /// side effect.
        /// </summary>
        public bool IsFail()
        {
            bool result = false;
            if (this.IsBattleLevelFail() || this.IsPanFail())
            {
                if (!this.m_HadFireLastBonus && (this.m_HadGiveUp || ((this.m_CurrentLevelData.LevelType == LevelType.Wanted) && this.m_LastRoundEnd)))
                {
                    if (this.IsPlayerActionEnd)
                    {
                        this.m_StartTimer = false;
                        result = true;
                    }
                }
            }
            return result;
        }

        private bool IsPanInEliminate()
        {
            // Board states 2, 3 and 4 count as eliminating for Update's last-round check.
            bool flag = false;
            if (((this.m_PanManager.Fsm.CurrentStateID == 2) || (this.m_PanManager.Fsm.CurrentStateID == 3)) || (this.m_PanManager.Fsm.CurrentStateID == 4))
            {
                flag = true;
            }
            return flag;
        }

        private bool IsPanInProperUse()
        {
            bool flag = this.m_PanManager.ProperManager.InProperUse;
            return flag;
        }

        public bool IsEnemyNeedMove()
        {
            bool result = false;
            return result;
        }

        public BattleMovePlayer FindEnemy()
        {
            // Returns a new wrapper even when m_Enemy is null.
            BattleMovePlayer result = null;
            result = new BattleMovePlayer(this.m_Enemy, true);
            return result;
        }

        private bool IsNeedAttack()
        {
            bool isNeed = false;
            if ((this.m_ActionBlockInStep != null) && (this.m_Enemy != null))
            {
                isNeed = true;
            }
            return isNeed;
        }

        /// <summary>
        /// TypeArg1 selects the shield object data and TypeArg2 is its HP. An active shield is only
        /// topped up: with 80 HP left, a 120 skill resets it to 120, while with 150 left it stays
        /// unchanged. A shield that GetShield does not treat as active (no HP, or not built yet) is
        /// replaced by a new one, which BuildShield places later.
        /// </summary>
        public void CreatShield(SkillData data, CharacterGroup group)
        {
            BattleSpeObjectData battleData = BattleSpeObjectDataManager.Instance.GetData(data.TypeArg1);
            if (battleData != null)
            {
                if (group == CharacterGroup.Mate)
                {
                    if (this.HadShield(CharacterGroup.Mate))
                    {
                        if (this.m_MateShield.ShieldHp < data.TypeArg2)
                        {
                            this.m_MateShield.ResetHp(data.TypeArg2);
                        }
                    }
                    else
                    {
                        this.m_MateShield = new ShieldObject(battleData, data.TypeArg2, group);
                    }
                }
                else if (this.HadShield(CharacterGroup.Enemy))
                {
                    if (this.m_EnemyShield.ShieldHp < data.TypeArg2)
                    {
                        this.m_EnemyShield.ResetHp(data.TypeArg2);
                    }
                }
                else
                {
                    this.m_EnemyShield = new ShieldObject(battleData, data.TypeArg2, group);
                }
            }
            else
            {
                GameDebug.LogWarning(string.Format("the sheild skill's typeArg1 is not a speobj id, skillid:{0}", data.Id));
            }
        }

        /// <summary>
        /// A shield counts only with HP above 0 and both its attack position and its scene object
        /// set.
        /// </summary>
        private ShieldObject GetShield(CharacterGroup group)
        {
            ShieldObject shield = null;
            if (group == CharacterGroup.Mate)
            {
                if (((this.m_MateShield != null) && (this.m_MateShield.ShieldHp > 0)) && ((this.m_MateShield.AtkPos != null) && (this.m_MateShield.SpeObject != null)))
                {
                    shield = this.m_MateShield;
                }
            }
            else if (((group == CharacterGroup.Enemy) && (this.m_EnemyShield != null)) && ((this.m_EnemyShield.ShieldHp > 0) && ((this.m_EnemyShield.AtkPos != null) && (this.m_EnemyShield.SpeObject != null))))
            {
                shield = this.m_EnemyShield;
            }
            return shield;
        }

        private bool HadShield(CharacterGroup group)
        {
            return (this.GetShield(group) != null);
        }

        /// <summary>
        /// Places the side's shield object at its position only when it has not been built yet.
        /// </summary>
        public void BuildShield(CharacterGroup group)
        {
            if (group == CharacterGroup.Mate)
            {
                if ((this.m_MateShield != null) && (this.m_MateShield.SpeObject == null))
                {
                    this.m_MateShield.Build(this.m_CenterManager.m_MatesSpeObjPos);
                }
            }
            else if (((group == CharacterGroup.Enemy) && (this.m_EnemyShield != null)) && (this.m_EnemyShield.SpeObject == null))
            {
                this.m_EnemyShield.Build(this.m_CenterManager.m_EnemySpeObjPos);
            }
        }

        /// <summary>
        /// Consumes eliminate-skill mode: when it is active, the mode ends and the switch flag
        /// stored when it began is returned instead of the command's own flag.
        /// </summary>
        private bool GetIsSwitch(Core.CoreCommand inActionBlock)
        {
            bool isSwitch = inActionBlock.IsSwtiched;
            if (this.m_InUseEliminateSkillMode)
            {
                this.m_InUseEliminateSkillMode = false;
                isSwitch = this.m_UseEliminateSkillSwitch;
            }
            return isSwitch;
        }

        /// <summary>
        /// True when any collect target matches the id according to CoreDefine.IsTargetMatch.
        /// </summary>
        public bool IsLimite(int id)
        {
            for (int i = 0; i < this.m_Limit.Count; i++)
            {
                if (CoreDefine.IsTargetMatch(id, (int) this.m_Limit[i].Type))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The enemy plays its move through PlayAction, and the mates play their Fail animation
        /// after a fixed 1.83 s, whether or not an enemy exists.
        /// </summary>
        public void EnemySkillAction()
        {
            if (this.m_Enemy != null)
            {
                this.PlayAction(new BattleMovePlayer(new ActionCharacterInfo(new Coordinate()), this.m_Enemy, true));
            }
            Singleton<UnityTimer>.Instance.StartTimer(1.83f, delegate {
                this.m_ActionManager.PlayMatesAction(CharActionType.Fail);
            });
        }

        /// <summary>
        /// Fades the exit mask from m_DemoMaskStartAlpha to opaque over m_DemoMaskAnimTime, then
        /// loads the world level.
        /// </summary>
        public void ExitDemoLevel()
        {
            this.m_DemoExitLevelMask.enabled = true;
            this.m_DemoExitLevelMask.color = new Color(1f, 1f, 1f, this.m_DemoMaskStartAlpha);
            this.m_DemoExitLevelMask.DOFade(1f, this.m_DemoMaskAnimTime).OnComplete(delegate {
                LevelManager.Instance.LoadLevel(Level.World, null);
            });
        }

        /// <summary>
        /// The level's LimitValue becomes moves on move levels; any other limit type treats it as
        /// seconds.
        /// </summary>
        private void InitGameLimit()
        {
            this.m_BattleLimit = this.m_CurrentLevelData.LimitType;
            if (this.m_BattleLimit == LimitType.move)
            {
                this.m_BattleTurn = this.m_CurrentLevelData.LimitValue;
            }
            else
            {
                this.m_BattleTime = this.m_CurrentLevelData.LimitValue;
            }
            this.FireBattleLimitToUI();
        }

        /// <summary>
        /// Clamps both counters at 0 before reporting, so the UI and the later checks never see
        /// negative moves or time.
        /// </summary>
        private void FireBattleLimitToUI()
        {
            this.m_BattleTurn = (this.m_BattleTurn < 0) ? 0 : this.m_BattleTurn;
            this.m_BattleTime = (this.m_BattleTime < 0f) ? 0f : this.m_BattleTime;
            BattleLimitArg event_arg = new BattleLimitArg();
            if (this.m_BattleLimit == LimitType.move)
            {
                event_arg.type = LimitType.move;
                event_arg.LimitValue = this.m_BattleTurn;
            }
            else if (this.m_BattleLimit == LimitType.time)
            {
                event_arg.type = LimitType.time;
                event_arg.LimitValue = this.m_BattleTime;
            }
            Singleton<EventSystem>.Instance.FireBattleLimitChangeEvent(this, event_arg);
        }

        public void FireBattleEndEvent(Garvibex.UI.GameEndType type)
        {
            // The end sequence runs as a coroutine on this component, so destroying the component
            // stops it.
            base.StartCoroutine(this.FireLevelEndIE(type));
            Singleton<Garvibex.UI.GameUIManager>.Instance.CloseBuyItemPanel();
        }

        private IEnumerator FireLevelEndIE(Garvibex.UI.GameEndType type)
        {
            Texture2D bgtex = null;
            if (this.m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                // A Wanted failure steps the index back one. Example: failing at index 2 gives 1,
                // which still plays the happy reaction; failing at index 1 gives 0, which plays
                // the fail reaction. The end panel gets the adjusted index.
                if (type == Garvibex.UI.GameEndType.Fail)
                {
                    this.m_WantedLevelCurrentIndex--;
                    if (this.m_WantedLevelCurrentIndex > 0)
                    {
                        Singleton<EventSystem>.Instance.FireBattlePlayBlockHappyEvent(this, null);
                        this.m_ActionManager.PlayMatesAction(CharActionType.Victory);
                    }
                    else
                    {
                        Singleton<EventSystem>.Instance.FireBattleFailEvent(this, null);
                        this.m_ActionManager.PlayMatesAction(CharActionType.Fail);
                    }
                    yield return new WaitForSeconds(1f);
                }
                Singleton<Garvibex.UI.GameUIManager>.Instance.OpenWantedEndPanel(this.m_WantedHadBeatIndex, this.m_WantedLevelCurrentIndex, this.m_GameScore, bgtex);
            }
            else if (this.m_CurrentLevelData.LevelType == LevelType.WeekBattle)
            {
                this.m_ActionManager.PlayMatesAction(CharActionType.Victory);
                // In a Unity coroutine, yielding a plain number resumes on the next frame; the
                // value is not used as a count.
                yield return 9;
                Singleton<Garvibex.UI.GameUIManager>.Instance.OpenWeekBattleEndPanel(this.m_Limit, this.m_GameScore, bgtex);
            }
            else
            {
                ShowGameEndArg arg = new ShowGameEndArg {
                    type = type,
                    data = this.m_CurrentLevelData,
                    totalScore = this.m_GameScore
                };
                if (type == Garvibex.UI.GameEndType.Success)
                {
                    bool isDouble = false;
                    if (ActiveDataManager.Instance.IsActiveOpen(ActiveType.DoubleDrop, false))
                    {
                        isDouble = true;
                        arg.isDoubleDrop = true;
                    }
                    // The level's cash is added and saved before the panel opens. DoubleDrop only
                    // flags the argument and doubles the random High-level reward; CashCount
                    // itself is added unchanged here.
                    Singleton<UserDataManager>.Instance.AddCash(this.m_CurrentLevelData.CashCount, true, true);
                    arg.CashCount = this.m_CurrentLevelData.CashCount;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                    yield return 2;
                    if (this.m_CurrentLevelData.LevelType == LevelType.Normal)
                    {
                        Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.NormalLevel, true);
                    }
                    else if (this.m_CurrentLevelData.LevelType == LevelType.High)
                    {
                        Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.HighLevel, false);
                        Singleton<UserDataManager>.Instance.UserInfoData.StartHighLevel(this.m_CurrentLevelData.LevelPool);
                    }
                    yield return 2;
                    if (this.m_CurrentLevelData.LevelType == LevelType.High)
                    {
                        arg.RandomReward = this.GetRandomReward(isDouble);
                    }
                    // A chance to offer a random boss level, rolled with the active's ActiveArg1
                    // as the percentage.
                    ActiveData _randomBoss = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.RandomBoss, false);
                    if ((_randomBoss != null) && MathUtility.IsRandomSuccess(_randomBoss.ActiveArg1))
                    {
                        arg.RandomBossLevelId = _randomBoss.GetRandomBossLevelId();
                    }
                    yield return 5;
                    Singleton<Garvibex.UI.GameUIManager>.Instance.OpenGameEndPanel(arg, bgtex);
                }
                else if (type == Garvibex.UI.GameEndType.Fail)
                {
                    Singleton<EventSystem>.Instance.FireBattleFailEvent(this, null);
                    this.m_ActionManager.PlayMatesAction(CharActionType.Fail);
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_Cry);
                    yield return new WaitForSeconds(1f);
                    Singleton<Garvibex.UI.GameUIManager>.Instance.OpenGameEndPanel(arg, bgtex);
                }
            }
        }

        /// <summary>
        /// Doubles the drawn item's count when DoubleDrop is on, for example 3 to 6, adds it to the
        /// user's items and returns it for the end panel.
        /// </summary>
        private UserItemData GetRandomReward(bool isDouble)
        {
            UserItemData data = null;
            data = HighLevelRewardDataManager.Instance.GetRandomOne(this.m_CurrentLevelData.Id);
            if (isDouble && (data != null))
            {
                data.Count = (ObscuredInt) (((int) data.Count) * 2);
            }
            Singleton<UserDataManager>.Instance.AddItem(data);
            return data;
        }

        /// <summary>
        /// Starts the switch to the next Wanted enemy. The beaten entry's AddSec is added to the
        /// time, the current enemy dies and the index moves on. After 3 s the new enemy spawns,
        /// input unlocks and the countdown resumes. Example: at index 0, beatindex is 0, the index
        /// becomes 1 and the event reports 2.
        /// </summary>
        public void WantedLevelMoveNextEnemy()
        {
            this.m_InWantedChangeEnemy = true;
            this.m_StartTimer = false;
            Singleton<Garvibex.UI.GameUIManager>.Instance.LockScreen(true, true);
            RefreshLimitArg refreshTime = new RefreshLimitArg {
                type = AddType.Time,
                count = this.m_CurrentLevelData.WantedEnemyList[this.m_WantedLevelCurrentIndex].AddSec
            };
            this.RefreshLimitEvent(this, refreshTime);
            this.FireBattleLimitToUI();
            string aniObj = string.Format("Ani_Addtime{0}", refreshTime.count);
            GameObject obj = Singleton<AssetManager>.Instance.LoadInstance(aniObj, this.m_PanManager.transform, new Vector3(0f, 333f, 0f), Vector3.zero, Vector3.one);
            if (obj != null)
            {
                Singleton<AssetManager>.Instance.DeSpawn(obj, 2f);
            }
            if (this.m_Enemy != null)
            {
                this.m_Enemy.TriggerDie();
                this.m_Enemy = null;
            }
            int beatindex = this.m_WantedLevelCurrentIndex;
            this.m_WantedLevelCurrentIndex++;
            Singleton<UnityTimer>.Instance.StartTimer(3f, delegate {
                this.InitEnemyInfo(this.m_CurrentLevelData);
                this.InitEnemy();
                Singleton<Garvibex.UI.GameUIManager>.Instance.LockScreen(false, true);
                this.m_StartTimer = true;
                this.m_InWantedChangeEnemy = false;
            });
            WantedChangeIndexArg wantedIndex = new WantedChangeIndexArg {
                index = this.m_WantedLevelCurrentIndex + 1
            };
            Singleton<EventSystem>.Instance.FireWantedChangeIndexEvent(this, wantedIndex);
            Singleton<UnityTimer>.Instance.StartTimer(0.5f, delegate {
                // The first time this index is beaten it is saved and the first-drop reward is
                // given; beating an index again gives the normal drop. The data is written in both
                // cases.
                if (beatindex > this.m_WantedHadBeatIndex)
                {
                    Singleton<UserDataManager>.Instance.UserInfoData.SetWantedBeatIndex(this.m_CurrentLevelData.LevelPool, beatindex);
                    Singleton<UserDataManager>.Instance.AddItem(this.m_CurrentLevelData.WantedEnemyList[beatindex].FirstDrop);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                }
                else
                {
                    Singleton<UserDataManager>.Instance.AddItem(this.m_CurrentLevelData.WantedEnemyList[beatindex].NormalDrop);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                }
            });
        }

        /// <summary>
        /// Kills the enemy when the level requires a kill, and on Wanted levels grants the reward
        /// for the current index using the same first-drop or normal-drop rule. It then stops the
        /// countdown and sets m_HadFireLastBonus, which stops later turn-end signals and add-move
        /// offers.
        /// </summary>
        public void FireStartLastBonus()
        {
            if ((this.m_Enemy != null) && this.m_CurrentLevelData.NeedKillEnemy)
            {
                this.m_Enemy.TriggerDie();
                this.m_Enemy = null;
            }
            if (this.m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                WantedChangeIndexArg arg1 = new WantedChangeIndexArg {
                    complete = true
                };
                Singleton<EventSystem>.Instance.FireWantedChangeIndexEvent(this, arg1);
                Singleton<UnityTimer>.Instance.StartTimer(0.5f, delegate {
                    if (this.m_WantedLevelCurrentIndex > this.m_WantedHadBeatIndex)
                    {
                        Debug.Log("firstreward");
                        Singleton<UserDataManager>.Instance.UserInfoData.SetWantedBeatIndex(this.m_CurrentLevelData.LevelPool, this.m_WantedLevelCurrentIndex);
                        Singleton<UserDataManager>.Instance.AddItem(this.m_CurrentLevelData.WantedEnemyList[this.m_WantedLevelCurrentIndex].FirstDrop);
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                    }
                    else
                    {
                        Debug.Log("normalreward");
                        Singleton<UserDataManager>.Instance.AddItem(this.m_CurrentLevelData.WantedEnemyList[this.m_WantedLevelCurrentIndex].NormalDrop);
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                    }
                });
            }
            this.m_ActionManager.PlayMatesAction(CharActionType.Victory);
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_Yeah);
            this.m_StartTimer = false;
            this.m_HadFireLastBonus = true;
            EnterLastBonusArg arg = new EnterLastBonusArg();
            Singleton<EventSystem>.Instance.FireEnterLastBonusEvent(this, arg);
        }

        /// <summary>
        /// Unlocks the screen locked by the last round and marks the offer as shown. A board
        /// failure also passes its reason along.
        /// </summary>
        public void FireShowAddMovePanel()
        {
            Singleton<Garvibex.UI.GameUIManager>.Instance.LockScreen(false, true);
            this.m_HadShowAddMovePanel = true;
            ShowAddMoveArg arg = new ShowAddMoveArg {
                type = this.m_BattleLimit,
                lvType = this.m_CurrentLevelData.LevelType
            };
            if (this.m_PanFail)
            {
                arg.failtype = this.m_PanFailSeason;
            }
            Singleton<EventSystem>.Instance.FireShowAddMoveEvent(this, arg);
        }

        /// <summary>
        /// Adds the count to every target of this type and returns whether all targets are now
        /// complete, even when none matched. The targets are republished only when one matched.
        /// </summary>
        public bool Useage(CollectType type, int count)
        {
            bool flag = false;
            bool hadThisType = false;
            for (int i = 0; i < this.m_Limit.Count; i++)
            {
                if (this.m_Limit[i].Type == type)
                {
                    hadThisType = true;
                    this.m_Limit[i].Collect(count);
                    this.CheckCollectTargets(type, count);
                }
            }
            if (this.CheckLimit())
            {
                flag = true;
            }
            if (hadThisType)
            {
                this.FireLimitChange();
            }

            return flag;
        }

        /// <summary>
        /// Only week battles earn cash and score per collected block. Example: a PerCashCount of 5
        /// and 3 blocks gives 15 cash, or 30 with DoubleDrop, and adds 3 to both week scores.
        /// </summary>
        private void CheckCollectTargets(CollectType type, int count)
        {
            if (this.m_CurrentLevelData.LevelType == LevelType.WeekBattle)
            {
                if (ActiveDataManager.Instance.IsActiveOpen(ActiveType.DoubleDrop, false))
                {
                    Singleton<UserDataManager>.Instance.AddCash(((this.m_CurrentLevelData.WeekBattle.PerCashCount * 2) * count), true, true);
                }
                else
                {
                    Singleton<UserDataManager>.Instance.AddCash((this.m_CurrentLevelData.WeekBattle.PerCashCount * count), true, true);
                }
                Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleScore += count;
                Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleWeekScore += count;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
            }
        }

        /// <summary>
        /// Returns true for an empty list, so a level with no collect targets only needs the enemy
        /// condition.
        /// </summary>
        private bool CheckLimit()
        {
            bool allDone = true;
            for (int i = 0; i < this.m_Limit.Count; i++)
            {
                if (!this.m_Limit[i].LimitComplete())
                {
                    allDone = false;
                    break;
                }
            }
            return allDone;
        }

        /// <summary>
        /// The UI gets the live target list, not a copy, together with the enemy's kill state when
        /// the level requires a kill.
        /// </summary>
        private void FireLimitChange()
        {
            BattlePassLevelLimitArg arg = new BattlePassLevelLimitArg();
            if (this.m_CurrentLevelData.NeedKillEnemy)
            {
                if ((this.m_Enemy == null) || (this.m_Enemy.CurrentHp <= 0))
                {
                    arg.type = Garvibex.UI.EnemyKillType.Dead;
                }
                else
                {
                    arg.type = Garvibex.UI.EnemyKillType.Alive;
                }
            }
            else
            {
                arg.type = Garvibex.UI.EnemyKillType.None;
            }
            arg.Data = this.m_Limit;
            Singleton<EventSystem>.Instance.FireBattlePassLevelLimitEvent(this, arg);
        }

        public void SuccessBattle()
        {
        }

        private void EnterState(IFSMState state)
        {
            // Only time levels react: entering player move starts the countdown, and entering any
            // other state stops it.
            if (this.m_BattleLimit == LimitType.time)
            {
                switch (((BattleState) state.GetUniqueId()))
                {
                    case BattleState.PlayerMove:
                        if (this.m_BattleLimit == LimitType.time)
                        {
                            this.m_StartTimer = true;
                        }
                        break;

                    case BattleState.InitBattle:
                    case BattleState.EnemyMove:
                    case BattleState.PassLevel:
                    case BattleState.LevelFail:
                        this.m_StartTimer = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Ignores a transition that resolves to the current state. Otherwise it records the
        /// previous state, calls the old state's leave hook before the new state's enter hook,
        /// updates the timer, and only then switches CurrentState.
        /// </summary>
        public void PerformTransition(IFSMTransition transition, IFSMHost host)
        {
            if (InvalidTransition.IsValidTransition(transition))
            {
                IFSMState state = this.CurrentState.GetNextState(transition);
                if (this.IsValidState(state))
                {
                    if (state != this.CurrentState)
                    {
                        this.BeforeState = this.CurrentState;
                        this.CurrentState.DoBeforeLeaving(host);
                        state.DoBeforeEntering(host);
                        this.EnterState(state);
                        this.CurrentState = state;
                    }
                }
                else if (state != null)
                {
                    GameDebug.LogError(string.Format("The state is invaild, Transition: {0}", transition.ToString()));
                }
                else
                {
                    GameDebug.LogError("The state is null");
                }
            }
            else
            {
                GameDebug.Log("Invalid transition.");
            }
        }

        public bool IsValidState(IFSMState state)
        {
            bool flag = false;
            // A state is valid only when it is one of the instances stored in m_States.
            if (InvalidState.IsValidState(state))
            {
                foreach (IFSMState ifState in this.m_States)
                {
                    if (ifState == state)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            return flag;
        }

        public BattleLevelLandManager LevelLandManager
        {
            get
            {
                return this.m_LevelLandManager;
            }
            set
            {
                this.m_LevelLandManager = value;
            }
        }

        public int PlayerActionsCount
        {
            get
            {
                return this.m_PlayerActions.Count;
            }
        }

        public bool IsPlayerActionEnd
        {
            get
            {
                return this.m_IsPlayerActionEnd;
            }
        }

        public int EnemyActionsCount
        {
            get
            {
                return this.m_EnemyActions.Count;
            }
        }

        public int InActionCharactersCount
        {
            get
            {
                return this.m_InActionCharacters.Count;
            }
        }

        public LimitType BattleLimit
        {
            get
            {
                return this.m_BattleLimit;
            }
        }

        public int BattleTurn
        {
            get
            {
                return this.m_BattleTurn;
            }
        }

        public float BattleTime
        {
            get
            {
                return this.m_BattleTime;
            }
        }

        /// <summary>
        /// Lets the states start or stop Update's countdown directly.
        /// </summary>
        public bool StartTime
        {
            get
            {
                return this.m_StartTimer;
            }
            set
            {
                this.m_StartTimer = value;
            }
        }

        public BattleCenterManager CenterManager
        {
            get
            {
                return this.m_CenterManager;
            }
        }

        public Dictionary<Coordinate, MateController> MatesMap
        {
            get
            {
                return this.m_MatesMap;
            }
        }

        public EnemyController Enemy
        {
            get
            {
                return this.m_Enemy;
            }
            set
            {
                this.m_Enemy = value;
            }
        }

        public bool InWantedChangeEnemy
        {
            get
            {
                return this.m_InWantedChangeEnemy;
            }
        }

        public MateController MateLeader
        {
            get
            {
                return this.m_MateLeader;
            }
        }

        public bool InitBattleOk
        {
            get
            {
                return this.m_InitBattleOk;
            }
        }

        public bool CheckPassiveSkillOk
        {
            get
            {
                return this.m_CheckPassiveSkillOk;
            }
        }

        public bool InitEnemyMoveOk
        {
            get
            {
                return this.m_InitEnemyMoveOk;
            }
        }

        public bool IsGroupMoveEnd
        {
            get
            {
                return this.m_MoveEndTrigger;
            }
            set
            {
                this.m_MoveEndTrigger = value;
            }
        }

        public bool IsResetTriggered
        {
            get
            {
                return this.m_ResetTrigger;
            }
            set
            {
                this.m_ResetTrigger = value;
            }
        }

        public IFSMState CurrentState
        {
            get
            {
                return this.m_CurrentState;
            }
            private set
            {
                this.m_CurrentState = value;
            }
        }

        public IFSMState BeforeState
        {
            get
            {
                return this.m_BeforeState;
            }
            private set
            {
                this.m_BeforeState = value;
            }
        }

        /// <summary>
        /// Setting this true freezes the state machine in Update until it is cleared again.
        /// </summary>
        public bool InSceneAction
        {
            get
            {
                return this.m_InSceneAction;
            }
            set
            {
                this.m_InSceneAction = value;
            }
        }

        public float EnemyBlockSkillTime
        {
            get
            {
                return this.m_EnemyBlockSkillTime;
            }
            set
            {
                this.m_EnemyBlockSkillTime = value;
            }
        }

        public bool IsEliminateEnd
        {
            get
            {
                return this.m_IsEliminateEnd;
            }
        }

        /// <summary>
        /// Set by InitTarget when at least one target type was drawn at random.
        /// </summary>
        public bool IsRandomTarget
        {
            get
            {
                return this.isRandomTarget;
            }
        }
    }
}
