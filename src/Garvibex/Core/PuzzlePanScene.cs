/*
 * Drives the on-screen side of a match-three pan. It builds view objects for every cell of a
 * CoreBlockPan, turns picks and clicks into block switches, and replays the pan's logical results
 * (eliminations, falls, belts, rolls, relocation and bonuses) as DOTween animations and timed
 * events. A state machine built in BuildFSM is stepped every frame in Update. Follow-up effects
 * are queued as CheckNodes keyed by CheckTag and driven through CheckTagPerform; each perform
 * method must end its node with SetEnd when its animation finishes. The grids m_blockWrapperArray,
 * m_panBlockArray and m_TransporterArray mirror the model and are kept in step through
 * PlaceWrapper, RefreshBlock and RefreshPanBlock. InitPanScene must run first, because it
 * registers the events and creates the pan, managers, arrays, timer and state machine that every
 * later call uses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PelviRio;
using Garvibex.UI;
using Garvibex.Battle;
using DG.Tweening;

namespace Garvibex.Core
{
    /// <summary>
    /// Implements IFSMHost so the pan states are handed this scene in Reason and Act each frame.
    /// The public float and vector fields tune switch, fall, bounce and effect timing; the
    /// GameObject, Canvas and Image fields are scene references assigned in the inspector.
    /// </summary>
    public class PuzzlePanScene : MonoBehaviour, IFSMHost
    {
        /// <summary>
        /// Asset names passed to AssetManager.LoadInstance. BlockBGName is the overlay image for
        /// pan blocks that are not Empty, Normal or Wall, SpecialWrapperName is the prefab for each
        /// special block, and the Pre_ names are the last-bonus banner and the transporter entrance
        /// and exit markers.
        /// </summary>
        public const string BlockBGName = "BlockBG";
        public const string SpecialWrapperName = "SpecialBlockWrapper";
        public const string RELOCATESTOVE = "Pre_Relocate";
        private const string LASTBONUS = "Pre_LastBonus";
        public const string TRANSIN = "Pre_TransIn";
        public const string TRANSOUT = "Pre_TransOut";

        /// <summary>
        /// Seconds for one leg of a switch tween. A rejected switch plays it twice (there and
        /// back), and TrySwitchFirst waits SwitchTime + 1 seconds before it resets the pan.
        /// </summary>
        public float SwitchTime = 0.2f;
        /// <summary>
        /// HintTime is the idle delay before StartCheckHint shows a valid move. BeltHintTime both
        /// delays the first belt hint and spaces later ones, because HintBelt schedules itself
        /// again after each run.
        /// </summary>
        private float HintTime = 6.0f;
        private float BeltHintTime = 5.0f;
        public float BlockWrapperRefreshTime = 0f;

        /// <summary>
        /// Fall timing used by PerformFall and GetDuration. Each falling block waits Depth ×
        /// FallDelayDump capped at FallMaxDelay, so depth 3 waits 0.12 s and depth 10 waits 0.25 s
        /// instead of 0.4 s. FallDump and FallMaxSpeed shape the per-step times that GetDuration
        /// sums.
        /// </summary>
        public float FallDelayDump = 0.04f;
        public float FallMaxDelay = 0.25f;
        public float FallDump = 0.2f;
        public float FallMaxSpeed = 0.13f;
        /// <summary>
        /// Squash applied over FallstartScaleDuration as a block starts falling. In the transporter
        /// path it is also set again each time the block jumps to a new section.
        /// </summary>
        public Vector3 FallStartScale = new Vector3(0.9f, 1.1f, 1.0f);
        public float FallstartScaleDuration = 0.1f;

        /// <summary>
        /// Pre-fall bounce for blocks in columns that had an explosion. Blocks within
        /// ExplodeMaxOffsetY / ExplodePerBlockOffsetY rows (35 / 8 = 4.375 with these values) above
        /// the highest exploded cell first rise by an offset that shrinks from 35 to 0 with
        /// distance, while scaling to ExplodeScale.
        /// </summary>
        public float ExplodeMaxOffsetY = 35.0f;
        public float ExplodePerBlockOffsetY = 8.0f;
        public Vector3 ExplodeScale = new Vector3(1.03f, 0.9f, 1.0f);
        public float ExplodeOffsetYDuration = 0.1f;

        /// <summary>
        /// Landing bounce. The block passes through FallEndScale, FallEndScale1 and FallEndScale2
        /// while its y is offset by FallEndPosY, FallEndPosY1 and FallEndPosY2 from the landing
        /// point. It then returns to scale one at the exact landing y in 0.09 s.
        /// </summary>
        public Vector3 FallEndScale = new Vector3(1.07f, 0.9f, 1.0f);
        public float FallEndScaleDuration = 0.02f;

        public Vector3 FallEndScale1 = new Vector3(0.86f, 1.086f, 1.0f);
        public float FallEndScale1Duration = 0.14f;
        public Vector3 FallEndScale2 = new Vector3(1.05f, 0.91f, 1.0f);
        public float FallEndScale2Duration = 0.10f;

        public float FallEndPosY = -3.55f;
        public float FallEndPosY1 = 3.05f;
        public float FallEndPosY2 = -3.20f;

        /// <summary>
        /// Seconds PerformLastBonus1 waits after its last reward before switching the pan's spawner
        /// to SpawnMode.LastBonus.
        /// </summary>
        public float TimeBeforeFallingAllBlocks = 5f;
        public float FLDELAY = 0.05f;
        /// <summary>
        /// ExplodeWaitTime delays the removal or refresh of an ordinary matchable block after its
        /// eliminate action. FOURLDELAY is the stagger between the lines of a FourL explosion in
        /// CaculateBaseDelay.
        /// </summary>
        public float ExplodeWaitTime = 0.05f;
        public float FOURLDELAY = 0.05f;

        public float SHAKETIME = 0.5f;
        public float SHAKESTRENGTH = 50f;
        public float SHAKEVERBE = 1000f;
        public float SHAKERANDOM = 90f;

        /// <summary>
        /// CollectProperTime is the flight time of a collected item icon to its button.
        /// BeltMoveTime is the length of each belt step and of each belt texture scroll.
        /// </summary>
        public float CollectProperTime = 0.5f;
        public float EliminateLineTime = 0.5f;
        public float BeltMoveTime = 0.5f;
        public float AutoMoveTime = 0.5f;

        public bool SHAKESNAP = false;

        [HideInInspector]
        public bool isMoving = false;
        /// <summary>
        /// Moving-pan state. Its MovePan transform parents the cell backgrounds, and its MoveBlock
        /// transform is the space BlockPosToFXPos converts from. Init runs only for week-battle
        /// pans, BeginMovePan runs from AtStart when this is not the first pan, and CheckMoveNext
        /// runs each time the pan reaches idle handling.
        /// </summary>
        public MoveVariables moveVars = new MoveVariables();




        //logic
        CoreBlockPan m_pan;
        /// <summary>
        /// Scene-local scheduler ticked in Update. Eliminate actions, scores, node ends and hints
        /// are queued on it, so Reset can drop them all with RemoveAllTimerEvent. Effects started
        /// through UnityTimer or DOTween are not cleared by it.
        /// </summary>
        Timer m_timer;

        /// <summary>
        /// Game phase. It is Pending during Reset, Running while playing, LastBonus_1 and
        /// LastBonus_2 during the bonus, and End after EnterEnd or a battle result. Rage gain,
        /// add-move and add-time flights, and EndFalling all act only while Running.
        /// </summary>
        PanStage m_currentStage;
        PuzzleBlockWrapper[,] m_blockWrapperArray;
        Image[,] m_blockBGArray;
        Image[,] m_panBlockArray;
        GameObject[,] m_TransporterArray;
        /// <summary>
        /// Scrolling children of directional belt images, gathered in InitBelt and slid on every
        /// belt move.
        /// </summary>
        List<RectTransform> m_blockExtraList = new List<RectTransform>();
        Dictionary<int, Vector3> m_objectiveTarget = new Dictionary<int, Vector3>();
        LevelData m_currentLevelData;
        /// <summary>
        /// The two wrappers of the switch in progress. TrySwitchTwoWrapper sets them and
        /// CheckAfterSwitch reads them back when the switch tween ends; index 0 is the wrapper that
        /// moves first.
        /// </summary>
        PuzzleBlockWrapper[] m_switchingPair;
        /// <summary>
        /// Wrapper the player has picked and not yet switched. Pick accepts a new pick only while
        /// this is null, and UnPick clears it.
        /// </summary>
        PuzzleBlockWrapper m_pickedWrapper;
        BattleMain m_battleMain;

        /// <summary>
        /// m_isHint is true while hint animations are showing, which tells UnHint whether to undo
        /// them or only cancel the pending Hint timer. m_isSwitch and m_canMoLiUseSkill are set by
        /// a matching switch and are reported, then cleared, in EndFalling.
        /// </summary>
        bool m_isHint = false;
        bool m_isSwitch = false;
        /// <summary>
        /// Set by HandleBattleTurnEnd so the check nodes are armed at most once per round;
        /// EndFalling and HandleRoundEnd clear it.
        /// </summary>
        bool m_roundEnd = false;
        bool m_canMoLiUseSkill = false;
        bool m_isTutorial = false;
        /// <summary>
        /// Set when PerformBeforeIdle finds no valid move. PerformRelocate then shows the no-move
        /// notice for one second before the black hole appears, and clears the flag.
        /// </summary>
        bool m_isAutoRelocate = false;

        /// <summary>
        /// Combo count. The CurrentCombo setter keeps it in 0..7; Reset and HandleRoundEnd write 0
        /// straight to the field.
        /// </summary>
        int m_currentCombo = 0;
        /// <summary>
        /// Pan root scale computed in InitPanScene from the Scaler height.
        /// </summary>
        float m_rootScale = 0.0f;
        /// <summary>
        /// Cell currently shown as chosen, or Coordinate.Default when none. TrySwitch uses it as
        /// the origin of a switch.
        /// </summary>
        Coordinate m_chooseCoord = Coordinate.Default;
        /// <summary>
        /// While a tutorial runs, Click, Pick and TrySwitch accept only these cells.
        /// </summary>
        List<Coordinate> m_tutorialValidCoords = new List<Coordinate>();
        PuzzleCounter m_puzzleCounter;
        PSFSMSystem m_fsm;

        /// <summary>
        /// One child object per envelope piece, filled by InitEnvelop and switched on or off as a
        /// group by the flash methods.
        /// </summary>
        List<GameObject> m_flashObjs = new List<GameObject>();
        List<GameObject> m_shieldObjs = new List<GameObject>();
        List<GameObject> m_bossFlashObjs = new List<GameObject>();
        List<GameObject> m_PropersFlashObjs = new List<GameObject>();
        /// <summary>
        /// Belt hint sequences still running. Each removes itself from this list on completion,
        /// which UnHintBelt depends on.
        /// </summary>
        List<Sequence> m_beltHintSeq = new List<Sequence>();
        /// <summary>
        /// Per-tag state and behaviour of the post-move checks. A CheckFunc holds the test, the
        /// perform method and whether the check needs a switched turn. A CheckNode holds the status
        /// that CheckTagPerform drives: Ready, InProgress or ended.
        /// </summary>
        Dictionary<CheckTag, CheckNode> m_checkNodes = new Dictionary<CheckTag, CheckNode>();
        Dictionary<CheckTag, CheckFunc> m_checkFuncs = new Dictionary<CheckTag, CheckFunc>();
        /// <summary>
        /// Whether the finished turn included a switch. It is copied from BattleTurnEndArg in
        /// HandleBattleTurnEnd and passed to every SetReady call in this class.
        /// </summary>
        private bool m_blockSwitched = false;

        /// <summary>
        /// View objects for the pan's special blocks. PerformSpecialAction removes entries when
        /// they fly away, and ResetArrays clears the list.
        /// </summary>
        List<PuzzleSpecialBlock> m_specialWrappers = new List<PuzzleSpecialBlock>();

        /// <summary>
        /// UnityTimer id of the pending end-of-bonus event started in EnterEnd, or -1 when none.
        /// Reset stops it so the event cannot fire into a restarted pan.
        /// </summary>
        int m_LastBonusPID = -1;

        /// <summary>
        /// Pan's reference
        /// </summary>
        public Camera PanCamera;
        /// <summary>
        /// The Root For Whole Pan
        /// </summary>
        public GameObject PanMaskRoot;
        /// <summary>
        /// Mask defined by pan configure.
        /// </summary>
        public GameObject PanRoot;
        /// <summary>
        /// The Root For Envelop Image.
        /// </summary>
        public GameObject EnvelopRoot;
        /// <summary>
        /// The Root For PanBlock.(Regard As Pan)
        /// </summary>
        public GameObject PanBlockRoot;
        /// <summary>
        /// The Root Of Block.
        /// </summary>
        public GameObject BlockRoot;
        /// <summary>
        /// Special Block Root.
        /// </summary>
        public GameObject SpecialRoot;
        /// <summary>
        /// The Root for Extra.
        /// </summary>
        public GameObject ExtraRoot;
        /// <summary>
        /// The Root for UI.
        /// </summary>
        public GameObject HUDRoot;
        /// <summary>
        /// Root that TakePassLevelCameraShot captures.
        /// </summary>
        public GameObject BGRoot;

        /// <summary>
        /// Parent of the moving-pan cell markers created in InitPanBlockAndEnvelops.
        /// </summary>
        public GameObject MovePanRoot;

        /// <summary>
        /// Reference rect. Its height sets the pan scale, and the pan root copies its local
        /// position in InitPanScene.
        /// </summary>
        public GameObject Scaler;

        /// <summary>
        /// Start point of the reward flights in PerformLastBonus1.
        /// </summary>
        public GameObject LastBonusRoot;

        /// <summary>
        /// Target of add-move and add-time flights; it pulses when one lands.
        /// </summary>
        public GameObject ScoreRoot;

        /// <summary>
        /// Supplies the UI target items that collected specials, buffs and big blocks fly to.
        /// </summary>
        public BattleTargetPanel TargetPanel;

        /// <summary>
        /// Their sorting orders are raised together by CanvasHighLight while an item is being used
        /// and lowered again afterwards.
        /// </summary>
        public Canvas PanCanvas;
        public Canvas PanRootCanvas;
        public Canvas FXFrontCanvas;
        public Canvas BlockCanvas;

        /// <summary>
        /// PanMask takes the sprite built in InitPanBg and is enabled only while blocks fall.
        /// PanRootMask and PanBGMask receive the same sprite only in week battles.
        /// </summary>
        public Image PanMask;
        public Image PanRootMask;
        public Image PanBGMask;
        /// <summary>
        /// Enabled while an item highlights the pan and turned off on Reset.
        /// </summary>
        public Image ProperPanMask;

        public GameObject BatFenceRoot;
        public GameObject BatFenceNormal;
        public GameObject BatFenceBreak;
        public GameObject BatFenceForm;
        /// <summary>
        /// Notice shown for one second before an automatic reshuffle in PerformRelocate.
        /// </summary>
        public GameObject NoPossibleMove;

        /// <summary>
        /// Point that blocks are pulled into and released from during PerformRelocate; shown only
        /// while that animation runs.
        /// </summary>
        public GameObject BlackHole;

        /// <summary>
        /// Banner shown for two seconds when a player skill starts; AOYI_EN is used when the
        /// language is English.
        /// </summary>
        public GameObject AOYI;
        public GameObject AOYI_EN;

        /// <summary>
        /// Shown by EnterEnd and hidden again 4.5 s later.
        /// </summary>
        public GameObject LastBonusFX;

        /// <summary>
        /// Block Proper is used for pan.
        /// </summary>
        public PuzzleProperManager ProperManager;

        /// <summary>
        /// Bella's Skill Manager
        /// </summary>
        public PuzzleSkillManager SkillManager;

        /// <summary>
        /// Manage The Skill FX.
        /// </summary>
        public PuzzleFXManager FXManager;

        /// <summary>
        /// Manager The Misha's Rage System.
        /// </summary>
        public PuzzleRageManger RageManager;

        /// <summary>
        /// Manager the Mole .
        /// </summary>
        public PuzzleMoleManager MoleManager;

        /// <summary>
        /// Manager the Inject event . 
        /// </summary>
        public PuzzleInjectManager InjectManager;
        /// <summary>
        /// Manager the Energy Event   .
        /// </summary>
        public PuzzleEnergyManager EnergyManager;
        /// <summary>
        /// Manager the Shield System.
        /// </summary>
        public PuzzleShieldManager ShieldManager;
        /// <summary>
        /// Manager the PanRoll
        /// </summary>
        public PuzzlePanRollManager PanRollManager;
        /// <summary>
        /// This and the managers from MoleManager to MovePanManager are replaced with new instances
        /// in InitSpecialManagers, so any inspector value is overwritten.
        /// </summary>
        public PuzzleBatManager BatManager;

        public PuzzleJuiceManager JuiceManager;
        public PuzzleBigBlockManager BigBlockManager;

        /// <summary>
        /// Created in Init before the CoreBlockPan, which receives it in its constructor.
        /// </summary>
        public PuzzleBlocksManager BlocksManager;

        public PuzzlePillManager PillManager;

        public PuzzleMovePanManager MovePanManager;


        public PanStage CurrentStage { get { return m_currentStage; } set { m_currentStage = value; } }

        public LevelData CurrentLevelData { get { return m_currentLevelData; } }

        public Dictionary<CheckTag, CheckFunc> CheckFuncs { get { return m_checkFuncs; } }

        public Dictionary<CheckTag, CheckNode> CheckNodes { get { return m_checkNodes; } }

        public bool IsTutorial { get { return m_isTutorial; } }

        public bool IsSwitch { get { return m_isSwitch; } set { m_isSwitch = value; } }

        public bool CanMoLiUseSkill { get { return m_canMoLiUseSkill; } set { m_canMoLiUseSkill = value; } }

        public bool RoundEnd { get { return m_roundEnd; } set { m_roundEnd = value; } }

        /// <summary>
        /// Clamped setter: assigning 9 stores 7 and assigning -1 stores 0.
        /// </summary>
        public int CurrentCombo { get { return m_currentCombo; } set { m_currentCombo = Mathf.Clamp(value, 0, 7); } }

        public PuzzleCounter PuzzleCounter { get { return m_puzzleCounter; } }

        public Image[,] PanBlockArray { get { return m_panBlockArray; } }
        public GameObject[,] TransporterArray { get { return m_TransporterArray; } }

        public CoreBlockPan Pan { get { return m_pan; } }

        public PuzzleBlockWrapper PickedBlock { get { return m_pickedWrapper; } }

        public BattleMain BattleMain { get { return m_battleMain; } }

        public bool BlockSwitched { get { return m_blockSwitched; } }

        /// <summary>
        /// Read and cleared by PerformRelocate to choose between the automatic and the manual
        /// reshuffle intro.
        /// </summary>
        public bool ISAutoRelocate { get { return m_isAutoRelocate; } set { m_isAutoRelocate = value; } }

        private bool m_isClickDisabled = false;
        public bool IsClickDisabled { get { return m_isClickDisabled; } set { m_isClickDisabled = value; } }

        /// <summary>
        /// Valid only after InitPanScene has run.
        /// </summary>
        public float RootScale { get { return m_rootScale; } }

        public Dictionary<int, Vector3> ObjectiveTarget { get { return m_objectiveTarget; } }


        public PSFSMSystem Fsm { get { return m_fsm; } }


        /// <summary>
        /// Returns the wrapper placed at c. It returns null both for an empty cell and, with an
        /// error log, for a coordinate outside the pan, so callers that use the result must handle
        /// null.
        /// </summary>
        public PuzzleBlockWrapper this[Coordinate c]
        {
            get
            {
                if (CoreUtility.ValidCoordinate(c))
                {
                    return m_blockWrapperArray[c.x, c.y];
                }
                GameDebug.LogError("Error Coordinate , Please Check");
                return null;
            }
        }

        /// <summary>
        /// Entry point. It subscribes to events, builds the model and view through Init, then
        /// scales and centres the pan root and copies that transform to the envelope and FX roots.
        /// </summary>
        public void InitPanScene()
        {
            RegistEvent();
            Init();
            // The envelope's sides are averaged to find its centre, which is subtracted from the
            // grid centre (width − 1) / 2. For example, a width of 9 with Left 1 and Right 5 gives
            // 4 − 3 = 1 block. Multiplied by the height of one block in pixels (Scaler height /
            // PANHEIGHT), this becomes the anchored shift.
            float leftOffset = (m_pan.Envelop.Left + m_pan.Envelop.Right) * 0.5f;
            float downOffset = (m_pan.Envelop.Up + m_pan.Envelop.Down) * 0.5f;

            float horizonOffset = (CoreDefine.PANWIDTH - 1) * 0.5f - leftOffset;
            float verticalOffset = (CoreDefine.PANHEIGHT - 1) * 0.5f - downOffset;
            RectTransform rt = Scaler.GetComponent<RectTransform>();
            float baseScale = rt.rect.height / CoreDefine.PANHEIGHT;
            float horizontalOffset = horizonOffset * baseScale;
            float verticalOffset1 = verticalOffset * baseScale;
            PanMaskRoot.transform.localPosition = Scaler.transform.localPosition;
            // Root scale is the Scaler height divided by 639. A Scaler 639 high keeps scale 1, and
            // one 958.5 high gives 1.5.
            m_rootScale = rt.rect.height / 639;
            PanMaskRoot.transform.localScale = new Vector3(m_rootScale, m_rootScale, 1);
            // The centering shift is skipped when MovePanManager.CheckMove reports a moving pan.
            if (!MovePanManager.CheckMove())
            {
                PanMaskRoot.GetComponent<RectTransform>().anchoredPosition += new Vector2(horizontalOffset, verticalOffset1);
            }

            // The envelope and front FX roots copy the pan root's position and scale so that cell
            // positions line up across layers; the FX root is also offset by −50 in z.
            EnvelopRoot.transform.localPosition = PanMaskRoot.transform.localPosition;
            EnvelopRoot.transform.localScale = PanMaskRoot.transform.localScale;

            FXManager.FrontRoot.transform.localPosition = PanMaskRoot.transform.localPosition + new Vector3(0, 0, -50);
            FXManager.FrontRoot.transform.localScale = PanMaskRoot.transform.localScale;
            TakePassLevelCameraShot();
        }

        /// <summary>
        /// Captures BGRoot only for levels with a positive pan id whose type is Normal or High. The
        /// capture waits one frame, after the transforms set in InitPanScene have been applied.
        /// </summary>
        private void TakePassLevelCameraShot()
        {
            LevelData data = GameManager.Instance.CurrentLevelData;
            if (data != null)
            {
                if (data.LevelPanID > 0)
                {
                    if (data.LevelType == LevelType.Normal || data.LevelType == LevelType.High)
                    {
                        PelviRio.UnityTimer.Instance.WaitForFrame(1, () =>
                        {
                            ScreenShotManager.Instance.GetPassLevelCameraShot(BGRoot, "passlevel");
                        });
                    }
                }
            }
        }
        /// <summary>
        /// To start
        /// </summary>
        public void AtStart(LevelData levelData, int skillID, BattleMain main)
        {
            // Stores the battle and level and marks the pan Running. On the first entry into a pan
            // a demo switch runs through TrySwitchFirst; otherwise the moving pan starts after
            // three frames.
            m_battleMain = main;
            m_currentStage = PanStage.Running;
            m_currentLevelData = levelData;
            if (GameManager.Instance.FirstInPan)
            {
                TrySwitchFirst();
            }
            else
            {
                PelviRio.UnityTimer.Instance.WaitForFrame(3, moveVars.BeginMovePan);
            }
        }

        /// <summary>
        /// Replaces the tutorial cell list; HandlerTutorialEnd clears it.
        /// </summary>
        public void BuildTutorial(List<Coordinate> validCoords)
        {
            m_tutorialValidCoords = validCoords;
        }

        /// <summary>
        /// Six states share the pan. Transitions: idle goes to switching, lock, relocate or
        /// eliminate; switching to idle, eliminate or lock; eliminate only to falling; falling to
        /// idle, eliminate or lock; lock to idle, eliminate, relocate or falling; relocate to
        /// eliminate or idle. The transition objects are shared between the states that use them.
        /// </summary>
        private void BuildFSM()
        {
            PSIdle idle = new PSIdle(m_pan);
            PSSwitching switching = new PSSwitching(m_pan);
            PSEliminate eliminating = new PSEliminate(m_pan);
            PSRelocate relocating = new PSRelocate(m_pan);
            PSFalling falling = new PSFalling(m_pan);
            PSLock locking = new PSLock(m_pan);

            //from idle;
            PSToSwitchTransition toSwitchTransition = new PSToSwitchTransition();
            PSToIdleTransition toIdleTransition = new PSToIdleTransition();
            PSToEliminateTransition toEliminateTransition = new PSToEliminateTransition();
            PSToRelocateTransition toRelocateTransition = new PSToRelocateTransition();
            PSToFallingTransition toFallingTransition = new PSToFallingTransition();
            PSToLockTransition toLockTransition = new PSToLockTransition();
            idle.AddTransition(toSwitchTransition, switching);
            idle.AddTransition(toLockTransition, locking);
            idle.AddTransition(toRelocateTransition, relocating);
            idle.AddTransition(toEliminateTransition, eliminating);
            switching.AddTransition(toIdleTransition, idle);
            switching.AddTransition(toEliminateTransition, eliminating);
            switching.AddTransition(toLockTransition, locking);
            eliminating.AddTransition(toFallingTransition, falling);
            falling.AddTransition(toIdleTransition, idle);
            falling.AddTransition(toEliminateTransition, eliminating);
            falling.AddTransition(toLockTransition, locking);
            locking.AddTransition(toIdleTransition, idle);
            locking.AddTransition(toEliminateTransition, eliminating);
            locking.AddTransition(toRelocateTransition, relocating);
            locking.AddTransition(toFallingTransition, falling);
            relocating.AddTransition(toEliminateTransition, eliminating);
            relocating.AddTransition(toIdleTransition, idle);
            m_fsm = new PSFSMSystem();
            m_fsm.AddState(locking);
            m_fsm.AddState(idle);
            m_fsm.AddState(switching);
            m_fsm.AddState(eliminating);
            m_fsm.AddState(falling);
            m_fsm.AddState(relocating);
        }

        /// <summary>
        /// Registers a tag in both dictionaries. Dictionary.Add throws on a duplicate tag, so
        /// BuildCheckFuncs can run only once per scene; Reset leaves the table in place.
        /// </summary>
        private void AddCheckFuncAndNode(CheckTag tag, CheckDelegate checkFunc, PerformDelegate performFunc, bool shouldCheckAfterSwitch)
        {
            CheckFunc cFunc = new CheckFunc(checkFunc, performFunc, shouldCheckAfterSwitch);
            m_checkFuncs.Add(tag, cFunc);
            CheckNode node = new CheckNode(tag);
            m_checkNodes.Add(tag, node);
        }


        /// <summary>
        /// A true flag marks checks that run only in a turn with a switch (see CheckTagPerform);
        /// ResetCheckNodesReady arms them together. The checks with a false flag are armed by their
        /// own events or by perform methods, such as skill, eliminate, fall and last bonus.
        /// Declaration order here does not set the run order, which is up to the callers of
        /// CheckTagPerform.
        /// </summary>
        public void BuildCheckFuncs()
        {
            AddCheckFuncAndNode(CheckTag.CrystalCheck, CheckCrystal, PerformCrystal, true);
            AddCheckFuncAndNode(CheckTag.SkillCheck, SkillManager.CheckSkill, SkillManager.PerformSkill, false);
            AddCheckFuncAndNode(CheckTag.BombCheck, CheckBomb, PerformBomb, true);
            AddCheckFuncAndNode(CheckTag.BatCheck, BatManager.CheckBatMove, BatManager.PerformBatMove, true);
            AddCheckFuncAndNode(CheckTag.InjectCheck, CheckInjection, PerformInjection, true);
            AddCheckFuncAndNode(CheckTag.PillCheck, PillManager.CheckPill, PillManager.Perform, true);
            AddCheckFuncAndNode(CheckTag.MoleCheck, MoleManager.CheckAutoMove, MoleManager.PerformAutoMove, true);
            AddCheckFuncAndNode(CheckTag.AutoRecoverCheck, MoleManager.CheckAutoRecover, MoleManager.PerformAutoRecover, true);
            AddCheckFuncAndNode(CheckTag.MoleAppearCheck, MoleManager.CheckMoleAppear, MoleManager.PerformMoleAppear, true);
            AddCheckFuncAndNode(CheckTag.BeltCheck, CheckBeltMove, PerformBeltMove, true);
            AddCheckFuncAndNode(CheckTag.EnergyCheck, CheckPerformEnergy, PerformEnergy, false);
            AddCheckFuncAndNode(CheckTag.MovePanCheck, MovePanManager.CheckMove, MovePanManager.Perform, true);
            AddCheckFuncAndNode(CheckTag.RollCheck, CheckPanRoll, PerformPanRoll, true);
            AddCheckFuncAndNode(CheckTag.RelocateCheck, CheckRelocate, PerformRelocate, false);
            AddCheckFuncAndNode(CheckTag.LastBonus, CheckLastBonus, PerformLastBonus, false);
            AddCheckFuncAndNode(CheckTag.EliminateCheck, CheckEliminate, PerformEliminate, false);
            AddCheckFuncAndNode(CheckTag.FallCheck, CheckFall, PerformFall, false);
            AddCheckFuncAndNode(CheckTag.LastBonus_1, CheckLastBonus1, PerformLastBonus1, false);
        }

        /// <summary>
        /// Called at the end of a locked turn. It arms every switch-dependent check plus
        /// EnergyCheck and tells each node whether the turn had a switch; every other node keeps
        /// its status.
        /// </summary>
        private void ResetCheckNodesReady()
        {
            foreach (KeyValuePair<CheckTag, CheckFunc> pair in m_checkFuncs)
            {
                CheckTag tag = pair.Key;
                CheckFunc func = pair.Value;
                if (func.shouldCheckAfterSwitch)
                {
                    m_checkNodes[tag].SetReady(BlockSwitched);
                }
            }
            // EnergyCheck's flag is false, so the loop skips it; it is armed here explicitly.
            m_checkNodes[CheckTag.EnergyCheck].SetReady(BlockSwitched);
        }

        /// <summary>
        /// Ends every node so that no pending check carries over into a restarted pan.
        /// </summary>
        public void ResetCheckNode()
        {
            foreach (KeyValuePair<CheckTag, CheckNode> pair in m_checkNodes)
            {
                pair.Value.SetEnd();
            }
        }

        /// <summary>
        /// Polled for one tag; it returns true while that check is busy. A Ready node whose test
        /// passes goes InProgress and its perform method runs, and that method must later call
        /// SetEnd. A Ready node that fails is ended at once and false is returned. InProgress
        /// returns true, and an ended node returns false.
        /// </summary>
        public bool CheckTagPerform(CheckTag tag)
        {
            bool inProgress = false;
            CheckNode node = CheckNodes[tag];
            if (node.Status == CheckNodeStatus.Ready)
            {
                CheckFunc func = CheckFuncs[tag];
                // A switch-dependent check on a node armed without a switch is ended without
                // calling its test. For example, BombCheck readied with BlockSwitched false never
                // calls CheckBomb.
                bool canCheck = (!func.shouldCheckAfterSwitch || node.IsBlockSwitched);
                if (canCheck && func.checkFunc())
                {
                    node.SetInProgress();
                    func.performFunc(node);
                    inProgress = true;
                }
                else
                {
                    node.SetEnd();
                }
            }
            else if (node.Status == CheckNodeStatus.InProgress)
            {
                inProgress = true;
            }
            return inProgress;
        }

        void Restart(bool isFirstReset = false)
        {
            Reset(isFirstReset);
        }

        /// <summary>
        /// Removes every wrapper and forgets every overlay and transporter reference. The overlay
        /// and transporter objects, which were loaded under PanBlockRoot, are despawned separately
        /// in RemovePanObject.
        /// </summary>
        private void ResetArrays()
        {
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    if (m_blockWrapperArray[i, j] != null)
                    {
                        m_blockWrapperArray[i, j].Remove();
                        m_blockWrapperArray[i, j] = null;
                    }
                    m_blockBGArray[i, j] = null;
                    m_panBlockArray[i, j] = null;
                    m_TransporterArray[i, j] = null;
                }
            }
            m_specialWrappers.Clear();
            GameUtility.RemoveAllChildren(moveVars.MoveBlock);
        }

        /// <summary>
        /// Returns the children of the front FX root, the pan block root and the special root to
        /// the pool.
        /// </summary>
        private void RemovePanObject()
        {
            GameUtility.DeSpawnAllChildren(FXManager.FrontRoot);
            GameUtility.DeSpawnAllChildren(PanBlockRoot);
            GameUtility.DeSpawnAllChildren(SpecialRoot);
        }

        #region Init
        /// <summary>
        /// Builds model and view for the current level, and the order matters. The blocks manager
        /// must exist before the CoreBlockPan that takes it. The FX, skill, rage and proper
        /// managers start before m_pan.Init. The special managers are created before the cells
        /// whose refresh calls them. The check table and state machine come last because they bind
        /// manager methods.
        /// </summary>
        private void Init()
        {
            m_timer = new Timer();
            LevelData levelData = GameManager.Instance.CurrentLevelData;
            LevelPanData panInfoData = LevelPanDataManager.Instance.GetData(levelData.LevelPanID);
            GameDebug.Assert(panInfoData != null, "LevelPanData is Null! Check again please.   id:" + levelData.LevelPanID);
            BlocksManager = new PuzzleBlocksManager(this);
            m_pan = new CoreBlockPan(panInfoData, BlocksManager);
            m_switchingPair = new PuzzleBlockWrapper[2];
            m_blockWrapperArray = new PuzzleBlockWrapper[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_blockBGArray = new Image[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_panBlockArray = new Image[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_TransporterArray = new GameObject[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            FXManager.AtStart(this);
            SkillManager.AtStart(this);
            RageManager.AtStart(this);
            ProperManager.AtStart(this);
            m_puzzleCounter = new PuzzleCounter(this);
            m_pan.Init();
            InitSpecialManagers();
            // moveVars is initialised only for week-battle pan ids.
            if (CoreDefine.IsWeekBattle(panInfoData.Id))
            {
                moveVars.Init(panInfoData, this);
            }
            InitPanBg();
            InitCollectSpot();
            //Init Pan Blocks.
            InitPanBlockAndEnvelops(false);

            InitWrappers();
            InitSpecialWrappers();
            InitBigBlockWrappers();
            BuildCheckFuncs();
            BuildFSM();

            //see all block
            SetBlockMask(false);
        }


        /// <summary>
        /// Two frames after entry, plays one valid switch with audio muted, then restores the audio
        /// setting and resets the pan.
        /// </summary>
        private void TrySwitchFirst()
        {
            PelviRio.UnityTimer.Instance.WaitForFrame(2, () =>
            {
                // The player's audio setting is saved so it can be restored once the demo switch
                // is done.
                bool isAudioOpen = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen;
                PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen = false;
                CoreBlock[] pair = m_pan.ValidMatchPair;
                // Prefers the pair in slots 2 and 3 of ValidMatchPair and falls back to slots 0
                // and 1. If neither pair is complete no switch runs, but the reset below still
                // fires.
                if (pair[2] != null && pair[3] != null)
                {
                    TrySwitchTwoWrapper(pair[2].Wrapper, pair[3].Wrapper, SwitchStage.Switching);
                }
                else if (pair[0] != null && pair[1] != null)
                {
                    TrySwitchTwoWrapper(pair[0].Wrapper, pair[1].Wrapper, SwitchStage.Switching);
                }
                // After the switch time plus one second, FirstInPan is cleared, audio is restored
                // and the loading scene is closed. ResetGamePuzzle with IsFirstReset true then
                // rebuilds the pan through HandleResetGame, so the demo switch leaves no trace.
                PelviRio.UnityTimer.Instance.StartTimer(SwitchTime + 1, () =>
                {
                    GameManager.Instance.FirstInPan = false;
                    PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen = isAudioOpen;
                    PelviRio.Singleton<EventSystem>.Instance.FireDestroyLoadingSceneEvent(this, null);
                    ResetGamePuzzleArg arg = new ResetGamePuzzleArg();
                    arg.IsFirstReset = true;
                    PelviRio.Singleton<EventSystem>.Instance.FireResetGamePuzzleEvent(this, arg);
                    PelviRio.Singleton<EventSystem>.Instance.FireResetGameBattleEvent(this, null);
                });
            });
        }

        /// <summary>
        /// Reloads the pan configuration for the current level without rebuilding any view objects.
        /// </summary>
        public void RefreshPan()
        {
            LevelData levelData = GameManager.Instance.CurrentLevelData;
            LevelPanData panInfoData = LevelPanDataManager.Instance.GetData(levelData.LevelPanID);
            m_pan.ResetPanConfig(panInfoData);
            m_currentLevelData = levelData;
        }

        /// <summary>
        /// Rebuilds the view for the same pan without re-registering events or rebuilding the check
        /// table and state machine. Belts and envelopes are kept (InitPanBlockAndEnvelops runs with
        /// isReset true), while wrappers, overlays, transporters, specials and big wrappers are
        /// recreated.
        /// </summary>
        private void Reset(bool isFirstReset)
        {
            // Stops a pending end-of-bonus event so it cannot fire into the new pan.
            if (m_LastBonusPID != -1)
            {
                PelviRio.UnityTimer.Instance.Stop(m_LastBonusPID);
                m_LastBonusPID = -1;
            }
            m_currentStage = PanStage.Pending;
            // The scene timer is cleared before tweens are killed, so no queued node end or score
            // from the old pan fires later.
            m_timer.RemoveAllTimerEvent();
            // KillAll(true) completes every running tween before killing it, so their completion
            // callbacks run now, before the arrays are cleared. ResetCheckNode below then ends
            // every node those callbacks may have touched.
            DOTween.KillAll(true);
            ResetArrays();
            RemovePanObject();
            m_ValidOnBattleType.Clear();
            m_puzzleCounter.Reset();
            SkillManager.Reset();
            FXManager.Reset();
            RageManager.Reset();
            ProperManager.Reset();
            BatManager.Reset();
            BigBlockManager.Reset();
            BlocksManager.Reset();
            MovePanManager.Reset();
            m_pan.Reset();
            MovePanManager.ResetMask();
            // All nodes are ended, leaving nothing armed from the previous pan.
            ResetCheckNode();
            // Overlays and transporters are recreated, because RemovePanObject despawned them.
            InitPanBlockAndEnvelops(true);
            InitWrappers();
            InitSpecialWrappers();
            InitBigBlockWrappers();
            m_pickedWrapper = null;
            m_isSwitch = false;
            m_roundEnd = false;
            CanMoLiUseSkill = false;
            m_beltHintSeq.Clear();
            // The stage returns to Running only after the whole view has been rebuilt.
            m_currentStage = PanStage.Running;
            m_currentCombo = 0;
            m_fsm.Reset();
            ProperPanMask.enabled = false;
            CanvasHighLight(false);
            PlayBossSkillFlash(false);
            //see all block
            SetBlockMask(false);
        }

        /// <summary>
        /// Walks one cell beyond every edge, from −1 up to width and height inclusive, so that
        /// envelope pieces can surround the border. Only cells inside the pan get overlays,
        /// transporters, belts and moving markers.
        /// </summary>
        private void InitPanBlockAndEnvelops(bool isReset)
        {
            CorePanBlock panBlock = null;
            for (int i = -1; i <= CoreDefine.PANWIDTH; i++)
            {
                for (int j = -1; j <= CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);
                    if (CoreUtility.ValidCoordinate(coord))
                    {
                        panBlock = m_pan.PanBlockArray[i, j];
                        Vector3 localPosition = (Vector3)CoreUtility.CoordinateToPosition(coord);
                        // Empty, Normal and Wall pan blocks have no overlay; every other type gets
                        // a BlockBG image whose sprite RefreshPanBlock sets.
                        if (panBlock.Type != PanBlockType.Empty && panBlock.Type != PanBlockType.Normal && panBlock.Type != PanBlockType.Wall)
                        {
                            GameObject go = AssetManager.Instance.LoadInstance(BlockBGName, PanBlockRoot.transform, localPosition, Vector3.zero, Vector3.one);
                            m_panBlockArray[i, j] = go.GetComponent<Image>();
                            RefreshPanBlock(coord);
                        }
                        // A cell holds at most one transporter marker, and an entrance takes
                        // precedence over an exit.
                        if (CoreDefine.IsTransporterIn(panBlock.TransporterType))
                        {
                            GameObject go = AssetManager.Instance.LoadInstance(TRANSIN, PanBlockRoot.transform, localPosition, Vector3.zero, Vector3.one);
                            m_TransporterArray[i, j] = go;
                        }
                        else if (CoreDefine.IsTransporterOut(panBlock.TransporterType))
                        {
                            GameObject go = AssetManager.Instance.LoadInstance(TRANSOUT, PanBlockRoot.transform, localPosition, Vector3.zero, Vector3.one);
                            m_TransporterArray[i, j] = go;
                        }
                        // Belts live under ExtraRoot, which Reset does not clear, so they are
                        // built only on the first pass.
                        if (!isReset)
                        {
                            InitBelt(coord, localPosition);
                        }
                        MovePanData movePanData = m_pan.MovePanManager.GetMovePanDataInCoordinate(coord);
                        if (movePanData != null)
                        {
                            GameObject movePanObj = AssetManager.Instance.LoadInstance("Pre_PanBlock_Move", MovePanRoot.transform, localPosition);
                            ((RectTransform)movePanObj.transform).sizeDelta = new Vector2(CoreDefine.BLOCKLENTH + 1, CoreDefine.BLOCKLENTH + 1);
                            movePanData.MovePanObj = movePanObj;
                        }
                    }
                    // Envelope pieces go on every coordinate that is not a valid pan cell,
                    // including the outer ring, and on cells that carry a moving pan. They too are
                    // built only once.
                    if (!m_pan.ValidCoords.Contains(coord) || (m_pan.MovePanManager.IsCoordinateHadMovePan(coord)))
                    {
                        if (!isReset)
                        {
                            InitEnvelop(coord);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Spawns the belt image for a cell that has extra data and rotates it.
        /// </summary>
        private void InitBelt(Coordinate coord, Vector3 localPosition)
        {
            if (m_pan.BlockExtraDic.ContainsKey(coord))
            {
                BlockExtraData data = m_pan.BlockExtraDic[coord].ExtraData;
                GameObject go = AssetManager.Instance.LoadInstance(data.Prefab, ExtraRoot.transform, localPosition, Vector3.zero, Vector3.one);
                Image img = go.GetComponent<Image>();
                Quaternion quat = Quaternion.identity;
                // A fixed set of extra-data ids get set rotations and their scroll child is not
                // collected. Every other belt is rotated by its Direction (Right 0°, Up 90°, Left
                // 180°, Down 270°), and its first child is added to m_blockExtraList for
                // scrolling.
                if (data.Id == 230010 || data.Id == 230008)
                {
                    quat = Quaternion.Euler(0, 0, 180);
                }
                else if (data.Id == 230005 || data.Id == 230009)
                {
                    quat = Quaternion.Euler(0, 0, 90);
                }
                else if (data.Id == 230011 || data.Id == 230007)
                {
                    quat = Quaternion.Euler(0, 0, 270);
                }
                else if (data.Id == 230006 || data.Id == 230012)
                {
                    quat = Quaternion.Euler(0, 0, 0);
                }
                else
                {

                    if (data.Direction == Direction.Left)
                    {
                        quat = Quaternion.Euler(0, 0, 180);
                    }
                    else if (data.Direction == Direction.Right)
                    {
                        quat = Quaternion.Euler(0, 0, 0);
                    }
                    else if (data.Direction == Direction.Up)
                    {
                        quat = Quaternion.Euler(0, 0, 90);
                    }
                    else if (data.Direction == Direction.Down)
                    {
                        quat = Quaternion.Euler(0, 0, 270);
                    }
                    m_blockExtraList.Add(img.transform.GetChild(0).GetComponent<RectTransform>());
                }
                img.transform.rotation = quat;
            }
        }

        /// <summary>
        /// The envelope name for a cell may list several comma-separated pieces, and empty entries
        /// such as one after a trailing comma are skipped. Each piece loads prefab "Image_" + name.
        /// </summary>
        private void InitEnvelop(Coordinate coord)
        {
            string[] envelops = m_pan.FetchEnvelopName(coord.x, coord.y).Split(',');
            foreach (string envName in envelops)
            {
                if (!string.IsNullOrEmpty(envName))
                {
                    Vector3 localPosition = (Vector3)CoreUtility.CoordinateToPosition(coord);
                    GameObject go = AssetManager.Instance.LoadInstance("Image_" + envName, EnvelopRoot.transform, localPosition, Vector3.zero, Vector3.one);
                    Image img = go.GetComponent<Image>();
                    // The prefab's first four children must be, in order, the normal, shield, boss
                    // and item flash objects. All start hidden and are kept for the flash methods.
                    GameObject flash = img.transform.GetChild(0).gameObject;
                    flash.SetActive(false);
                    m_flashObjs.Add(flash);
                    GameObject shield = img.transform.GetChild(1).gameObject;
                    shield.SetActive(false);
                    m_shieldObjs.Add(shield);
                    GameObject bossFlash = img.transform.GetChild(2).gameObject;
                    bossFlash.SetActive(false);
                    m_bossFlashObjs.Add(bossFlash);
                    GameObject propersFlash = img.transform.GetChild(3).gameObject;
                    propersFlash.SetActive(false);
                    m_PropersFlashObjs.Add(propersFlash);
                }
            }
        }

        /// <summary>
        /// Creates and places a wrapper for every cell that is neither Empty nor Wall, passing the
        /// block, this scene, the coordinate and the FirstInPan flag.
        /// </summary>
        private void InitWrappers()
        {
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    if (m_pan.PanBlockArray[i, j].Type != PanBlockType.Empty && m_pan.PanBlockArray[i, j].Type != PanBlockType.Wall)
                    {
                        BlockWrapperInitArg arg = new BlockWrapperInitArg();
                        arg.Block = m_pan.BlockArray[i, j];
                        arg.PanScene = this;
                        arg.Coord = new Coordinate(i, j);
                        //在战斗中bellaSkill上场时不需要播放出现动画，getReady气泡包括bellaSkill的名称起到了预警的作用
                        arg.isFirstInPan = GameManager.Instance.FirstInPan;
                        PuzzleBlockWrapper wrapper = PuzzleBlockWrapper.Instantiate(arg);
                        PlaceWrapper(wrapper, arg.Coord);
                    }
                }
            }
        }

        /// <summary>
        /// Loads one view per special block, initialises it from the model and lets it place
        /// itself.
        /// </summary>
        private void InitSpecialWrappers()
        {
            for (int i = 0; i < m_pan.SpecialBlocks.Count; i++)
            {
                PuzzleSpecialBlock wrapper = AssetManager.Instance.LoadInstance(SpecialWrapperName, SpecialRoot.transform, Vector3.zero, Vector3.zero, Vector3.one).GetComponent<PuzzleSpecialBlock>();
                wrapper.Init(m_pan.SpecialBlocks[i]);
                wrapper.Place();
                m_specialWrappers.Add(wrapper);
            }
        }

        /// <summary>
        /// Adds one big-block wrapper per big block, keyed by the big block's Coord.
        /// </summary>
        private void InitBigBlockWrappers()
        {
            foreach (CoreBigBlock bigBlock in m_pan.BigBlockManager.BigBlocks.Keys)
            {
                BigBlockManager.AddWrapper(bigBlock.Coord);
            }
        }

        /// <summary>
        /// Replaces these ten managers with fresh instances bound to this scene on each Init.
        /// </summary>
        private void InitSpecialManagers()
        {
            MoleManager = new PuzzleMoleManager(this);
            InjectManager = new PuzzleInjectManager(this);
            EnergyManager = new PuzzleEnergyManager(this);
            ShieldManager = new PuzzleShieldManager(this);
            PanRollManager = new PuzzlePanRollManager(this);
            BatManager = new PuzzleBatManager(this);
            JuiceManager = new PuzzleJuiceManager(this);
            BigBlockManager = new PuzzleBigBlockManager(this);
            PillManager = new PuzzlePillManager(this);
            MovePanManager = new PuzzleMovePanManager(this);
        }

        private void InitObjectiveTarget()
        {
            m_objectiveTarget.Clear();
        }

        /// <summary>
        /// Places a collect-spot effect for each configured spot, at the cell one row below the
        /// spot raised by 0.3 of a block length.
        /// </summary>
        private void InitCollectSpot()
        {
            for (int i = 0; i < m_pan.PanConfig.CollectSpots.Count; i++)
            {
                Vector3 localPos = (Vector3)CoreUtility.CoordinateToPosition(m_pan.PanConfig.CollectSpots[i] + new Coordinate(0, -1));
                localPos += new Vector3(0, 0.3f * CoreDefine.BLOCKLENTH, 0);
                AssetManager.Instance.LoadInstance("FX_Frisbee_Collectspot", EnvelopRoot.transform, localPos, Vector3.zero, Vector3.one);
            }
        }

        /// <summary>
        /// Builds an Alpha8 mask texture covering the whole grid, one BLOCKLENTH square per cell,
        /// and spawns the visible cell backgrounds under the moving-pan layer.
        /// </summary>
        private void InitPanBg()
        {
            Texture2D emptyTexture = SpriteUtility.GetSprite("Transparent").texture;
            Texture2D bgTexture = SpriteUtility.GetSprite("PanBlock_BG_0").texture;
            Color[] emptyColors = emptyTexture.GetPixels();
            Color[] bgColors = bgTexture.GetPixels(0, 0, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH);
            // Texture size is BLOCKLENTH × width by BLOCKLENTH × height. Cell (x, y) starts at
            // pixel (x × BLOCKLENTH, y × BLOCKLENTH), counted from the texture's bottom-left
            // corner.
            Texture2D texture = new Texture2D(CoreDefine.BLOCKLENTH * CoreDefine.PANWIDTH, CoreDefine.BLOCKLENTH * CoreDefine.PANHEIGHT, TextureFormat.Alpha8, false);
            texture.Apply();
            // The sprite wraps the same texture object, so the pixels written below and the final
            // Apply show up in it.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
            for (int x = 0; x < CoreDefine.PANWIDTH; x++)
            {
                for (int y = 0; y < CoreDefine.PANHEIGHT; y++)
                {
                    Coordinate coord = new Coordinate(x, y);
                    int beginX = coord.x * CoreDefine.BLOCKLENTH;
                    int beginY = coord.y * CoreDefine.BLOCKLENTH;
                    if (CoreUtility.ValidCoordinate(coord))
                    {
                        CorePanBlock block = m_pan.PanBlockArray[coord.x, coord.y];
                        MovePanData movePanData = m_pan.MovePanManager.GetMovePanDataInCoordinate(coord);
                        // Cells with a moving pan and playable cells are filled with background
                        // pixels; Empty and Wall cells get the transparent pixels.
                        if (movePanData != null)
                        {
                            texture.SetPixels(beginX, beginY, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH, bgColors);
                        }
                        else if (block.Type != PanBlockType.Empty && block.Type != PanBlockType.Wall)
                        {
                            // Backgrounds alternate in a checkerboard. (2, 2) sums to 4 and uses
                            // PanBlock_BG_0; (2, 3) sums to 5 and uses PanBlock_BG_1.
                            bool isEven = (coord.x + coord.y) % 2 == 0;
                            string spriteName = isEven ? "PanBlock_BG_0" : "PanBlock_BG_1";
                            texture.SetPixels(beginX, beginY, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH, bgColors);
                            string prefabname = "Pre_" + spriteName;
                            // Each background is one unit larger than a block so that neighbours
                            // overlap.
                            GameObject panBlockBg = AssetManager.Instance.LoadInstance(prefabname, moveVars.MovePan, new Vector3(beginX, beginY));
                            ((RectTransform)panBlockBg.transform).sizeDelta = new Vector2(CoreDefine.BLOCKLENTH + 1, CoreDefine.BLOCKLENTH + 1);
                        }
                        else
                        {
                            texture.SetPixels(beginX, beginY, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH, emptyColors);
                        }
                    }
                }
            }
            // Uploads all pixels written in the loop to the GPU.
            texture.Apply();
            PanMask.sprite = sprite;
            if (moveVars.IsWeekBattle)
            {
                PanRootMask.sprite = sprite;
                PanBGMask.sprite = sprite;
            }
            // For moving pans, the two pixel blocks are kept so that SetPanBgMsdk can repaint
            // single cells later.
            if (m_pan.MovePanManager.CheckMove())
            {
                m_MaskColor = emptyColors;
                m_UnMaskColor = bgColors;
            }
        }

        /// <summary>
        /// Block types allowed in this battle. IsBlockValidType answers from this list. Setting it
        /// refreshes every wrapper's face and, in week battles, resets moveVars.
        /// </summary>
        List<BlockType> m_ValidOnBattleType = new List<BlockType>();
        public void SetValidOnBattleType(List<BlockType> type)
        {
            m_ValidOnBattleType = type;
            RefreshWrapperValid();
        }
        private void RefreshWrapperValid()
        {
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    if (m_blockWrapperArray[i, j] != null)
                    {
                        m_blockWrapperArray[i, j].RefreshIsNoFace();
                    }
                }
            }
            if (moveVars.IsWeekBattle)
            {
                moveVars.Reset(GameManager.Instance.FirstInPan);
            }
        }
        #endregion

        #region Switch
        /// <summary>
        /// Starts a switch between two wrappers. The model is swapped first so the result can be
        /// judged, then the pair is animated. CheckAfterSwitch runs when the animation ends.
        /// </summary>
        public void TrySwitchTwoWrapper(PuzzleBlockWrapper from, PuzzleBlockWrapper to, SwitchStage stage)
        {
            m_switchingPair[0] = from; m_switchingPair[1] = to;
            UnChooseBlock();
            //pretend switch in matrix.(before set transform scale so we can check propers affect)
            m_pan.SwitchTwoBlock(from.Block, to.Block);
            // A switch is allowed when an item switch is active or when the swapped model yields a
            // match.
            bool isProperSwitch = ProperManager.IsSwitchProper();
            bool canMatch = m_pan.CanSwitchThenMatch(from.Block, to.Block);
            bool canSwitch = isProperSwitch || canMatch;

            // Moves the first wrapper to the end of its sibling order so it draws above the other
            // during the tween.
            from.transform.SetAsLastSibling();

            // A rejected switch plays the two wrappers there and back (two legs of SwitchTime)
            // with an error sound and effect. CheckAfterSwitch then swaps the model back.
            if (!canSwitch)
            {
                Sequence switchSeq = DOTween.Sequence();
                Tweener t1 = from.transform.DOLocalMove(to.transform.localPosition, SwitchTime).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
                Tweener t2 = to.transform.DOLocalMove(from.transform.localPosition, SwitchTime).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
                switchSeq.Insert(0, t1);
                switchSeq.Insert(0, t2);
                AudioManager.Instance.Play(AudioType.Audio_SwitchError);
                FXManager.PlaySwitchFailFX(from.Block.Coord, to.Block.Coord);
                switchSeq.OnComplete(() =>
                {
                    CheckAfterSwitch(!canSwitch, canMatch);
                });

            }
            else
            {
                // The successful move is wrapped in a callback so it can start at once or after
                // the item effect.
                Callback callback = () =>
                {
                    Sequence switchSeq = DOTween.Sequence();
                    Tweener t1 = from.transform.DOLocalMove(to.transform.localPosition, SwitchTime).SetEase(Ease.Linear);
                    Tweener t2 = to.transform.DOLocalMove(from.transform.localPosition, SwitchTime).SetEase(Ease.Linear);
                    switchSeq.Insert(0, t1);
                    switchSeq.Insert(0, t2);
                    AudioManager.Instance.Play(AudioType.Audio_SwitchSuccess);
                    switchSeq.OnComplete(() =>
                    {
                        CheckAfterSwitch(!canSwitch, canMatch);
                    });
                };
                // For an item switch the wrappers move only after the item effect's delay, in
                // PlayForceSwitchFX.
                if (isProperSwitch)
                {
                    PlayForceSwitchFX(to, from, callback);
                }
                else
                {
                    callback();
                }
            }


            // Only a natural matching switch counts as a move. It sets the switch flags and, in
            // move-limited levels, fires a −1 move change with a UI refresh. An item switch costs
            // no move.
            if (canMatch && !isProperSwitch)
            {
                IsSwitch = true;
                CanMoLiUseSkill = true;
                if (m_currentLevelData.LimitType == LimitType.move)
                {
                    RefreshLimitArg refreshArg = new RefreshLimitArg();
                    refreshArg.count = -1;
                    refreshArg.type = AddType.Move;
                    PelviRio.Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, refreshArg);
                    PelviRio.Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);
                }
            }

            // The switch event fires for every attempt, rejected ones included.
            BlockSwitchArg arg = new BlockSwitchArg();
            arg.fromCoord = from.Block.Coord;
            arg.toCoord = to.Block.Coord;
            PelviRio.Singleton<EventSystem>.Instance.FireBlockSwitchEvent(this, arg);
        }

        /// <summary>
        /// Waits the EliTime of block effect 79, then starts the wrapper swap. The switch effect
        /// flies from the first argument's cell to the second's in SwitchTime and fades out over
        /// 0.25 s. TrySwitchTwoWrapper passes the target wrapper first.
        /// </summary>
        private void PlayForceSwitchFX(PuzzleBlockWrapper from, PuzzleBlockWrapper to, Callback startCallback)
        {
            BlockEffectData data = BlockEffectDataManager.Instance.GetData(79);
            float delay = data.EliTime;
            Coordinate fromCoord = from.Block.Coord;
            Coordinate toCoord = to.Block.Coord;
            Vector3 fromPos = CoordinateToWorldPosition(fromCoord);
            Vector3 toPos = CoordinateToWorldPosition(toCoord);
            GameObject switchObj = AssetManager.Instance.LoadInstance("FX_Tool_Switch", FXManager.FrontRoot.transform, fromPos, Vector3.zero, Vector3.one);
            // The delay sits on the sequence, so the start callback and the flight both wait for
            // it.
            Sequence sq = DOTween.Sequence();
            sq.SetDelay(delay);
            sq.AppendCallback(() =>
            {
                startCallback.Invoke();
            });
            Tweener t1 = switchObj.transform.DOMove(toPos, SwitchTime).SetEase(Ease.Linear);
            Tweener t2 = switchObj.GetComponent<CanvasGroup>().DOFade(0, 0.25f);
            sq.Append(t1); sq.Append(t2);
            // Alpha is set back to 1 before despawning, so a pooled copy starts visible.
            sq.OnComplete(() =>
                {
                    switchObj.GetComponent<CanvasGroup>().alpha = 1;
                    AssetManager.Instance.DeSpawn(switchObj);
                });
        }
        /// <summary>
        /// Runs when the switch tween ends. A rejected switch undoes the model swap and hands over
        /// to PerformBeforeIdle. Otherwise it decides how the switched pair is eliminated, then
        /// moves the machine to Eliminate or Lock.
        /// </summary>
        public void CheckAfterSwitch(bool needReverse, bool canMatch)
        {
            if (needReverse)
            {
                m_pan.SwitchTwoBlock(m_switchingPair[0].Block, m_switchingPair[1].Block);
                PerformBeforeIdle();
                return;
            }
            // forceSwitch means a ForceSwitch item is armed. isGroup means either block explodes
            // by SameColor or AllBlocks. isSkill means both blocks explode by a method other than
            // None or Self.
            bool forceSwitch = ProperManager.InProperReady && ProperManager.ProperType == BlockProperType.ForceSwitch;
            var type1 = m_switchingPair[0].Block.Data.ExplodeData;
            var type2 = m_switchingPair[1].Block.Data.ExplodeData;
            bool isGroup = (type1.ExplodeType == FindBlockMethods.SameColor
                    || type2.ExplodeType == FindBlockMethods.SameColor
                    || type1.ExplodeType == FindBlockMethods.AllBlocks
                    || type2.ExplodeType == FindBlockMethods.AllBlocks);
            bool isSkill = (type1.ExplodeType != FindBlockMethods.None && type1.ExplodeType != FindBlockMethods.Self)
            && (type2.ExplodeType != FindBlockMethods.None && type2.ExplodeType != FindBlockMethods.Self);
            // An item switch that gives no ordinary match, or that pairs a group block or two
            // skill blocks, is placed without matching; only EliminateCheck is armed.
            bool forceNoMatch = forceSwitch && (!canMatch || isGroup || isSkill);
            if (forceNoMatch)
            {
                PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);
                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
            }
            else if (isGroup)
            {
                PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);
                CoreBlock blue;
                CoreBlock other;
                // For a group pair the SameColor block goes first in the unit. Otherwise, such as
                // with an AllBlocks first block, the second block goes first.
                if (type1.ExplodeType == FindBlockMethods.SameColor)
                {
                    blue = m_switchingPair[0].Block;
                    other = m_switchingPair[1].Block;
                }
                else
                {
                    blue = m_switchingPair[1].Block;
                    other = m_switchingPair[0].Block;
                }
                CoreMatchListUnit unit = new CoreMatchListUnit(blue, other, TriggerType.SwitchMatch);
                m_pan.AddMatchedUnit(unit);
            }
            else if (isSkill)
            {
                PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);
                CoreMatchListUnit unit1 = new CoreMatchListUnit(m_switchingPair[0].Block, m_switchingPair[1].Block, TriggerType.SwitchMatch);
                m_pan.AddMatchedUnit(unit1);
            }
            else
            {
                // Plain switch: each switched cell is checked for its own match. Both units are
                // added when at least one matched, including a unit whose method is MatchNone.
                CoreMatchListUnit unit1 = m_pan.CheckMatchSingle(m_switchingPair[0].Block.Coord);
                CoreMatchListUnit unit2 = m_pan.CheckMatchSingle(m_switchingPair[1].Block.Coord);
                if (unit1.Method != MatchMethod.MatchNone || unit2.Method != MatchMethod.MatchNone)
                {
                    PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);
                    m_pan.AddMatchedUnit(unit1);
                    m_pan.AddMatchedUnit(unit2);
                }
            }
            // A forced switch ends the item once the pair is settled.
            if (forceSwitch)
            {
                ProperManager.SwitchEnd();
            }
            // Eliminate follows only when the swapped model matched and the item rule did not
            // cancel it; every other case, including item-only swaps, goes to Lock.
            if (canMatch && !forceNoMatch)
            {
                m_fsm.PerformTransition(new PSToEliminateTransition(), this);
            }
            else
            {
                m_fsm.PerformTransition(new PSToLockTransition(), this);
            }
        }

        


        /// <summary>
        /// Swaps two wrappers' slots using each one's BlockCoord. It logs and does nothing when
        /// either wrapper is null.
        /// </summary>
        public void SwitchTwoWrapper(PuzzleBlockWrapper wrapper1, PuzzleBlockWrapper wrapper2)
        {
            if (wrapper1 != null && wrapper2 != null)
            {
                Coordinate wrapperCoord1 = wrapper2.BlockCoord;
                Coordinate wrapperCoord2 = wrapper1.BlockCoord;
                PlaceWrapper(wrapper1, wrapperCoord1);
                PlaceWrapper(wrapper2, wrapperCoord2);
            }
            else
            {
                Debug.Log("Try to swith with empty block");
            }
        }

        /// <summary>
        /// Re-seats each wrapper at its BlockCoord. After a model swap that is the other cell of
        /// the pair.
        /// </summary>
        public void PlaceTwoWrapper(PuzzleBlockWrapper wrapper1, PuzzleBlockWrapper wrapper2)
        {
            Coordinate wrapperCoord1 = wrapper1.BlockCoord;
            Coordinate wrapperCoord2 = wrapper2.BlockCoord;
            PlaceWrapper(wrapper1, wrapperCoord1);
            PlaceWrapper(wrapper2, wrapperCoord2);
        }

        /// <summary>
        /// Adapters that give each model check the CheckDelegate shape for the check table.
        /// </summary>
        private bool CheckCrystal()
        {
            return m_pan.CrystalManager.CheckCrystal();
        }
        private bool CheckBomb()
        {
            return m_pan.CheckBomb();
        }
        private bool CheckInjection()
        {
            return m_pan.InjectManager.CheckInjection();
        }
        private bool CheckBeltMove()
        {
            return m_pan.CheckBeltMove();
        }
        private bool CheckPerformEnergy()
        {
            return m_pan.EnergyManager.CheckPerformEnergy();
        }
        private bool CheckPanRoll()
        {
            return m_pan.PanRollManager.CheckPanRoll();
        }
        /// <summary>
        /// Relocation is needed when the pan has no valid move left.
        /// </summary>
        private bool CheckRelocate()
        {
            return !m_pan.CheckValidMove();
        }
        /// <summary>
        /// Fall, LastBonus and LastBonus_1 only report whether their node is Ready, so arming one
        /// of these nodes is enough to run its perform method.
        /// </summary>
        public bool CheckFall()
        {
            return m_checkNodes[CheckTag.FallCheck].Status == CheckNodeStatus.Ready;
        }
        /// <summary>
        /// Elimination continues while the pan reports that eliminations have not ended.
        /// </summary>
        public bool CheckEliminate()
        {
            return !m_pan.CheckEliminateEnd();
        }
        public bool CheckLastBonus()
        {
            return m_checkNodes[CheckTag.LastBonus].Status == CheckNodeStatus.Ready;
        }

        /// <summary>
        /// Shows the bonus effect and plays its sound. After 3.5 s it clears m_LastBonusPID and
        /// fires EndLastBonus, and it hides the effect at 4.5 s. The stage becomes End at once, so
        /// Running-only effects stop.
        /// </summary>
        public void EnterEnd()
        {
            LastBonusFX.SetActive(true);
            AudioManager.Instance.Play(AudioType.Audio_Lion);
            m_LastBonusPID = UnityTimer.Instance.StartTimerInPID(3.5f, () => { m_LastBonusPID = -1; EndLastBonusArg arg = new EndLastBonusArg(); PelviRio.Singleton<EventSystem>.Instance.FireEndLastBonusEvent(this, arg); });
            UnityTimer.Instance.StartTimer(4.5f, () => { LastBonusFX.SetActive(false);});
            m_currentStage = PanStage.End;
        }
        public bool CheckLastBonus1()
        {
            return m_checkNodes[CheckTag.LastBonus_1].Status == CheckNodeStatus.Ready;
        }

        /// <summary>
        /// Ends the battle as a failure; reached when the pan has no move and cannot be relocated.
        /// </summary>
        private void GameEnd()
        {
            m_battleMain.FireBattleEndEvent(GameEndType.Fail);
        }

        #endregion

        #region Perform State

        /// <summary>
        /// Starts the hint timers on entering idle, except in tutorials.
        /// </summary>
        public void PerformIdle()
        {
            if (!m_isTutorial)
            {
                StartCheckHint();
            }
        }

        /// <summary>
        /// Decides what follows a settled pan. With a valid move it enters Idle; if already idle,
        /// only the move-pan step runs. With no move it asks the pan to relocate and enters
        /// Relocate with the no-move notice. If relocation also fails, the battle is lost.
        /// </summary>
        public void PerformBeforeIdle()
        {
            ProperManager.CurrentState = null;
            // Any item state is dropped first, so a finished item cannot carry into the next move.
            if (m_pan.CheckValidMove())
            {
                if (m_fsm.CurrentStateID != (int)PSState.Idle)
                {
                    m_fsm.PerformTransition(new PSToIdleTransition(), this);
                    BlocksManager.CheckGenerateWrapper();
                }
                //执行可移动的操作
                moveVars.CheckMoveNext();
            }
            else if (m_pan.Relocate())
            {
                m_isAutoRelocate = true;
                m_fsm.PerformTransition(new PSToRelocateTransition(), this);
            }
            else
            {
                //Game End
                GameEnd();
            }
        }
        /// <summary>
        /// Sets LastBonus_1, shows the bonus banner and makes every block look happy. The node ends
        /// after 2.1 s, when the banner is despawned.
        /// </summary>
        public void PerformLastBonus(CheckNode node)
        {
            m_currentStage = PanStage.LastBonus_1;
            GameObject lastBonusObj = AssetManager.Instance.LoadInstance(LASTBONUS, HUDRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);
            for (int i = 0; i < m_pan.ValidCoords.Count; i++)
            {
                Coordinate coord = m_pan.ValidCoords[i];
                PuzzleBlockWrapper wrapper = this[coord];
                if (wrapper != null)
                {
                    wrapper.PlayEmotion(EmotionType.Emotion_Happy);
                }
            }
            // The node stays InProgress for the length of the banner.
            UnityTimer.Instance.StartTimer(2.1f, () =>
            {
                node.SetEnd();
                AssetManager.Instance.DeSpawn(lastBonusObj);
            });
            AudioManager.Instance.Play(AudioType.Audio_MasterBonus);
        }

        /// <summary>
        /// Refreshes every injected cell first so each has its new wrapper, then plays the arrival
        /// animation on those wrappers. The list is cleared and the node ends at once, without
        /// waiting for the animation.
        /// </summary>
        public void PerformInjection(CheckNode node)
        {
            for (int i = 0; i < m_pan.InjectManager.InjectedBlocks.Count; i++)
            {
                RefreshCoordinate(m_pan.InjectManager.InjectedBlocks[i].Coord);
            }
            for (int i = 0; i < m_pan.InjectManager.InjectedBlocks.Count; i++)
            {
                PuzzleBlockWrapper wrapper = this[m_pan.InjectManager.InjectedBlocks[i].Coord];
                InjectManager.PlayInjectDestinationAnimation(wrapper);
            }
            AudioManager.Instance.Play(AudioType.Audio_BlackAppear);
            AudioManager.Instance.Play(AudioType.Audio_BlackGenerate);
            m_pan.InjectManager.Clear();
            node.SetEnd();
        }

        public void PerformShieldEffect(CoreBlockCounter counter)
        {
            ShieldManager.CheckPlayShieldEffect(counter);
        }

        /// <summary>
        /// Runs after the pan's crystal handling. Each wrapper whose block is a crystal fades to
        /// 0.2 alpha over 0.5 s, takes its new look through RefreshBlock at the low point, and
        /// fades back. All fades run in parallel, so the node ends after about 1 s.
        /// </summary>
        public void PerformCrystal(CheckNode node)
        {

            float delay = 0.5f;
            //收集水晶球
            m_pan.CrystalManager.HandlerAllCrystal();
            Sequence whole = DOTween.Sequence();
            // The coordinate is captured before the tweens because the fade callbacks run later.
            foreach (PuzzleBlockWrapper wrapper in m_blockWrapperArray)
            {
                if (wrapper != null && wrapper.Block != null)
                {
                    CoreBlock block = wrapper.Block;
                    if (CoreDefine.IsCrystal(block.ID))
                    {
                        Coordinate coord = block.Coord;
                        wrapper.RemoveAnimator();
                        Sequence singe = DOTween.Sequence();
                        singe.Append(wrapper.Image.DOFade(0.2f, delay).OnComplete(() => { RefreshBlock(coord); }));
                        singe.Append(wrapper.Image.DOFade(1.0f, delay).OnComplete(() => { }));
                        whole.Insert(0, singe);
                        FXManager.PlayCrystalSwitchFX(block.Coord);
                    }
                }
            }
            AudioManager.Instance.Play(AudioType.Audio_CrystalVary);
            whole.OnComplete(() =>
            {
                node.SetEnd();
            });
        }

        /// <summary>
        /// Holds EliminateCheck off while belts move. The model moves first, then every wrapper on
        /// a belt loop tweens to its new cell over BeltMoveTime, and the belt textures scroll. On
        /// completion both the elimination and fall checks are re-armed and the node ends.
        /// </summary>
        public void PerformBeltMove(CheckNode node)
        {
            m_checkNodes[CheckTag.EliminateCheck].SetEnd();
            m_pan.BeltManager.PerformBeltMove();
            Sequence sq = DOTween.Sequence();
            for (int i = 0; i < m_pan.BeltManager.Circle.Count; i++)
            {
                Dictionary<Coordinate, CoreBlockExtra> dic = m_pan.BeltManager.Circle[i];
                foreach (KeyValuePair<Coordinate, CoreBlockExtra> pair in dic)
                {
                    PuzzleBlockWrapper wrapper;
                    Coordinate targetCoord = pair.Key;
                    // Cells the model has no block for are skipped.
                    if (m_pan[targetCoord] == null)
                    {
                        continue;
                    }
                    wrapper = m_pan[targetCoord].Wrapper;
                    Vector3 pos = (Vector3)CoreUtility.CoordinateToPosition(targetCoord);
                    if (wrapper != null)
                    {
                        PlaceWrapper(wrapper, targetCoord);
                        Tween t = wrapper.transform.DOLocalMove(pos, BeltMoveTime).OnComplete(() => { wrapper.RefreshPosition(); });
                        sq.Insert(0, t);
                    }
                    else
                    {
                        // A block with no wrapper empties the slot. An empty sequence with
                        // BeltMoveTime delay still gives the whole move that length.
                        PlaceWrapper(null, targetCoord);
                        Sequence sq1 = DOTween.Sequence();
                        sq1.SetDelay(BeltMoveTime);
                        sq.Insert(0, sq1);
                    }
                }
            }
            // Each scroll child slides to x −35.5 and then jumps back to −106.5, so the next move
            // repeats the same slide.
            for (int i = 0; i < m_blockExtraList.Count; i++)
            {
                RectTransform trans = m_blockExtraList[i];
                trans.DOAnchorPosX(-35.5f, BeltMoveTime).OnComplete(() => { trans.anchoredPosition = new Vector2(-106.5f, 0.0f); });
            }
            // Matches and gaps created by the move are picked up by the re-armed checks.
            sq.OnComplete(() =>
            {
                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
                m_checkNodes[CheckTag.FallCheck].SetReady(BlockSwitched);
                node.SetEnd();
            });
            AudioManager.Instance.Play(AudioType.Audio_BeltMove);
        }

        /// <summary>
        /// If the roll is due, the rolling cells are flipped in the model, refreshed and animated,
        /// and elimination and fall are re-armed. Otherwise a countdown hint shows CurrentCD − 1.
        /// </summary>
        public void PerformPanRoll(CheckNode node)
        {
            if (m_pan.PanRollManager.CheckShouldPerformPanRoll())
            {
                m_pan.PanRollManager.RollToOtherSide();
                for (int i = 0; i < m_pan.PanRollManager.RollBlockList.Count; i++)
                {
                    PanRollBlock item = m_pan.PanRollManager.RollBlockList[i];
                    Coordinate coord = item.PanBlock.Coord;
                    RefreshCoordinate(coord);
                    PanRollManager.PlayPanRollAction(coord);
                    PanRollManager.PlayWrapperAction(coord);
                }
                AudioManager.Instance.Play(AudioType.Audio_OverTurn);
                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
                m_checkNodes[CheckTag.FallCheck].SetReady(BlockSwitched);
            }
            else
            {
                for (int i = 0; i < m_pan.PanRollManager.RollBlockList.Count; i++)
                {
                    PanRollBlock item = m_pan.PanRollManager.RollBlockList[i];
                    Coordinate coord = item.PanBlock.Coord;
                    PanRollManager.PlayPanRollHintAction(coord, m_pan.PanRollManager.CurrentCD - 1);
                }
                AudioManager.Instance.Play(AudioType.Audio_BlankHint);
            }
            // Either way the node ends 0.6 s later and EnergyCheck is armed.
            m_timer.AddTimerEvent(0.6f, () =>
            {
                node.SetEnd();
                m_checkNodes[CheckTag.EnergyCheck].SetReady(BlockSwitched);
            });
        }

        /// <summary>
        /// Refreshes every bomb wrapper. If any bomb's LifeCD is at or below zero the battle moves
        /// to level failed; a missing wrapper is logged and skipped. The node ends at once.
        /// </summary>
        public void PerformBomb(CheckNode node)
        {
            bool isEndBattle = false;
            for (int i = 0; i < m_pan.BombBlocks.Count; i++)
            {
                if (m_pan.BombBlocks[i].Data.TurnData.LifeCD <= 0)
                {
                    isEndBattle = true;
                }
                PuzzleBlockWrapper wrapper = this[m_pan.BombBlocks[i].Coord];
                if (wrapper == null)
                {
                    Debug.LogError("Bomb wrapper can't be null");
                    continue;
                }
                wrapper.Refresh();
            }
            if (isEndBattle)
            {
                m_battleMain.PerformTransition(new BattleToLevelFailedTransition(), m_battleMain);
                AudioManager.Instance.Play(AudioType.Audio_BombExplode);
            }
            node.SetEnd();
        }

        /// <summary>
        /// Animates a reshuffle: blocks are pulled into the black hole, re-seated for the new
        /// layout, and flown back out to their new cells.
        /// </summary>
        public void PerformRelocate(CheckNode node)
        {
            Sequence fxSeq = DOTween.Sequence();
            // An automatic reshuffle first shows the no-move notice for 1 s; a manual one waits
            // 0.1 s. The black hole then appears.
            if (ISAutoRelocate)
            {
                NoPossibleMove.SetActive(true);
                Sequence hintSeq = DOTween.Sequence();
                hintSeq.AppendInterval(1).OnComplete(() =>
                {
                    NoPossibleMove.SetActive(false);
                    BlackHole.SetActive(true);
                });
                fxSeq.Append(hintSeq);
                ISAutoRelocate = false;
            }
            else
            {
                Sequence hintSeq = DOTween.Sequence();
                hintSeq.AppendInterval(0.1f).OnComplete(() =>
                {
                    BlackHole.SetActive(true);
                });
                fxSeq.Append(hintSeq);
            }
            // Each block being relocated moves into the black hole over 1 s while shrinking to
            // zero from 0.1 s in. The first tween is appended and the rest are joined, so they run
            // together.
            for (int i = 0; i < m_pan.ValidCoords.Count; i++)
            {
                Coordinate coord = m_pan.ValidCoords[i];
                CoreBlock block = m_pan.GetRelocatedBlock(coord);
                if (block != null && block.Wrapper != null)
                {
                    Sequence moveFxSeq = DOTween.Sequence();
                    Tweener toHoleTween = block.Wrapper.transform.DOMove(BlackHole.transform.position, 1f);
                    Tweener sc = block.Wrapper.transform.DOScale(Vector3.zero, 0.1f);
                    moveFxSeq.Append(toHoleTween).Insert(0.1f, sc);
                    if (i == 0)
                    {
                        fxSeq.Append(moveFxSeq);
                    }
                    else
                    {
                        fxSeq.Join(moveFxSeq);
                    }
                }
            }
            // Wrappers are re-seated at their new cells before the model applies the arrangement.
            // A missing wrapper is generated, with a warning.
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);
                    CoreBlock relocatedBlock = m_pan.GetRelocatedBlock(coord);
                    if (relocatedBlock != null && relocatedBlock.IsActive)
                    {
                        if (relocatedBlock.Wrapper == null)
                        {
                            GameDebug.LogWarning("The wrapper miss when relocating. " + coord);
                            GenerateWrapper(relocatedBlock);
                        }
                        PlaceWrapper(relocatedBlock.Wrapper, coord);
                    }
                }
            }
            // The model commits the new arrangement here, so m_pan[coord] below reads the new
            // layout.
            m_pan.ApplyRelocateArray();
            bool first = true;
            // Each relocatable block grows back and flies to its new cell in parallel, using the
            // same append-then-join pattern.
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);
                    CoreBlock block = m_pan[coord];
                    if (!(block == null || !m_pan.CanRelocate(coord)))
                    {
                        PuzzleBlockWrapper wrapper = block.Wrapper;
                        Sequence moveFxSeq = DOTween.Sequence();
                        Tweener toMoveTween = wrapper.transform.DOScale(Vector3.one, 0.1f);
                        Tweener toPositionTween = wrapper.transform.DOLocalMove((Vector3)CoreUtility.CoordinateToPosition(coord), 1f);
                        moveFxSeq.Append(toMoveTween).Join(toPositionTween);
                        if (first)
                        {
                            first = false;
                            fxSeq.Append(moveFxSeq);
                        }
                        else
                        {
                            fxSeq.Join(moveFxSeq);
                        }
                    }
                }
            }
            // On completion the hole hides, the item state ends and the node ends. EliminateCheck
            // is armed to catch matches created by the shuffle.
            fxSeq.Play().OnComplete(() =>
            {
                BlackHole.SetActive(false);
                ProperManager.RelocateEnd();
                node.SetEnd();
                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
            });
        }

        /// <summary>
        /// Applies the energy attack in the model and refreshes every affected cell.
        /// </summary>
        public void PerformEnergy(CheckNode node)
        {
            m_pan.EnergyManager.PerformEnergy();
            foreach (KeyValuePair<CoreBlock, bool> pair in m_pan.EnergyManager.EnergyDic)
            {
                RefreshCoordinate(pair.Key.Coord);
            }
            AudioManager.Instance.Play(AudioType.Audio_EnergyAttack);
            // After the manager's attack time, sends EnergyDamage to the enemy with effect 40018
            // and ends the node.
            m_timer.AddTimerEvent(EnergyManager.m_energyAttackTime, () =>
            {
                DamageToEnemyEventArg arg = new DamageToEnemyEventArg();
                arg.Damage = m_currentLevelData.EnergyDamage;
                arg.EffectId = 40018;
                PelviRio.Singleton<EventSystem>.Instance.FireDamageToEnemyEvent(this, arg);
                node.SetEnd();
            });
        }

        /// <summary>
        /// Spends the remaining moves or time as bonus blocks. A reward effect flies from
        /// LastBonusRoot to each chosen cell, one after another.
        /// </summary>
        public void PerformLastBonus1(CheckNode node)
        {
            UnHint();
            m_currentStage = PanStage.LastBonus_2;
            Vector3 orignPos = FXManager.FrontRoot.transform.InverseTransformPoint(LastBonusRoot.transform.position);
            orignPos.z = -1;
            List<Coordinate> coords = null;
            // Reward cells come from the remaining turns in move-limited levels, otherwise from
            // the remaining time.
            if (m_currentLevelData.LimitType == LimitType.move)
            {
                coords = m_pan.GetLBRewardBaseMove(m_battleMain.BattleTurn);
            }
            else
            {
                coords = m_pan.GetLBRewardBaseTime(m_battleMain.BattleTime);
            }
            // With no reward cells the node ends at once, and the spawn mode is not changed.
            if (coords.Count == 0)
            {
                m_checkNodes[CheckTag.LastBonus_1].SetEnd();
            }
            else
            {
                Sequence sq = DOTween.Sequence();
                List<GameObject> fxList = new List<GameObject>();
                for (int i = 0; i < coords.Count; i++)
                {
                    Coordinate coord = coords[i];
                    CoreBlock block = m_pan[coord];
                    if (block == null)
                    {
                        Debug.LogError("Error to turn last bonus");
                        continue;
                    }
                    Vector3 to = (Vector3)CoreUtility.CoordinateToPosition(block.Coord);
                    to = BlockPosToFXPos(to);
                    to.z = -1;
                    GameObject fx = AssetManager.Instance.LoadInstance("FX_FlyToPan", FXManager.FrontRoot.transform, orignPos, Vector3.zero, Vector3.one);
                    // Only the first effect is visible at first; each landing reveals the next.
                    fx.gameObject.SetActive(i == 0);
                    fxList.Add(fx);
                    // Counts down the limit shown. With 3 cells, i = 0, 1, 2 give 2, 1, 0. Landing
                    // i reveals fxList[count − limitValue], i.e. fxList[i + 1]; for i = 0 that is
                    // index 1.
                    int limitValue = coords.Count - 1 - i;
                    sq.Append(fx.transform.DOLocalMove(to, 0.2f)).AppendCallback(() =>
                    {
                        AssetManager.Instance.DeSpawn(fx);
                        m_pan.TurnToLastBonusSkill(coord);
                        ChangeWrapper(block);
                        RefreshCoordinate(coord);
                        BattleLimitArg arg = new BattleLimitArg();
                        arg.LimitValue = limitValue;
                        PelviRio.Singleton<EventSystem>.Instance.FireBattleLimitChangeEvent(this, arg);
                        m_puzzleCounter.AddScore(3000, block.Coord);
                        if (limitValue > 0)
                        {
                            // Each landing turns the cell into a bonus skill block, rebuilds its
                            // wrapper, fires the limit change and adds 3000 score at that cell.
                            fxList[coords.Count - limitValue].gameObject.SetActive(true);
                        }
                    });
                }
                // When all flights are done the node ends and the spawner switches after
                // TimeBeforeFallingAllBlocks.
                sq.OnComplete(() =>
                {
                    m_checkNodes[CheckTag.LastBonus_1].SetEnd();
                    prepareSpawnAllTypeBlocks();
                    fxList.Clear();
                });
            }
        }

        /// <summary>
        /// Switches the spawner to SpawnMode.LastBonus after TimeBeforeFallingAllBlocks.
        /// </summary>
        private void prepareSpawnAllTypeBlocks()
        {
            m_timer.AddTimerEvent(TimeBeforeFallingAllBlocks, () => { m_pan.Spawner.SpawnMode = SpawnMode.LastBonus; });
        }
        /// <summary>
        /// !!Attention !!
        /// Never use coord as key to access wrapper. as the coord may be reassigned in next node
        /// </summary>
        public void PerformEliminate(CheckNode node)
        {
            // Turns the pan's eliminate units into timed view actions. Each affected cell gets
            // block, pan-block, buff or special events on m_timer at its own delay. Scores collect
            // per cell in a ScoreMap and are paid at their delays. The node ends at maxTime, the
            // latest block finish.
            float maxTime = 0f;
            List<CoreEliminateUnit> eliminateUnits = m_pan.EliminateUnits;
            CoreBlockCollectCommand command = new CoreBlockCollectCommand(m_pan);
            ScoreMap map = new ScoreMap();
            List<Coordinate> calculatedCoords = new List<Coordinate>();
            // calculatedCoords is shared by all units, so a cell is processed only once across
            // them, except for Skill triggers.
            for (int k = 0; k < eliminateUnits.Count; k++)
            {
                CoreEliminateUnit unit = eliminateUnits[k];
                EliminatedTargets target = unit.EliTarget;
                // Matches from switches, falls, explosions and items score once from the trigger
                // block, using the match method and the current combo. Their NormalPairs are then
                // eliminated at once with the trigger as score origin.
                if (unit.TriggerType == TriggerType.AutoFall
                    || unit.TriggerType == TriggerType.SwitchMatch
                    || unit.TriggerType == TriggerType.Explode
                    || unit.TriggerType == TriggerType.Proper
                    )
                {
                    #region Handle The Normal Eliminate One
                    CoreBlock block = unit.TriggerBlock[0];
                    int hintScore = m_puzzleCounter.GetMatchScore(unit.Method, block.Data.MatchData.MatchType, m_currentCombo);
                    map.AddScore(block.Coord, hintScore, 0);
                    for (int i = 0; i < target.NormalPairs.Count; i++)
                    {
                        Coordinate coord = target.NormalPairs[i];
                        if (target.EliminatedInfos.ContainsKey(coord))
                        {
                            EliminatedCoordInfo info = target.EliminatedInfos[coord];
                            // For item triggers the flag is false, so EliminateCoordInfo uses
                            // GetBlockScore instead of GetBlockTargetScore.
                            bool handleProperScore = !(unit.TriggerType == TriggerType.Proper);
                            ScoreArg scoreArg = new ScoreArg(block.Coord, 0f, handleProperScore);
                            EliminateCoordInfo(info, 0f, scoreArg, map, ref maxTime, calculatedCoords, unit.EliTarget.GenerateBlocks, unit.TriggerType);
                        }
                        else
                        {
                            Debug.LogError("Error to find info");
                        }
                    }
                    #endregion
                }
                else  //设计为split行为
                {
                    #region Handle Split Eliminate
                    // Other triggers handle each cell on its own: the score origin is the cell
                    // itself and the delay follows the method that reached it.
                    for (int i = 0; i < target.NormalPairs.Count; i++)
                    {
                        Coordinate coord = target.NormalPairs[i];
                        if (target.EliminatedInfos.ContainsKey(coord))
                        {
                            EliminatedCoordInfo info = target.EliminatedInfos[coord];
                            ScoreArg scoreArg = new ScoreArg(info.Coord, 0f, false);
                            float delay = 0f;
                            if (info.TriggerInfo != null && info.TriggerInfo.Method != FindBlockMethods.None)
                            {
                                delay = GetOffsetDelay(info.TriggerInfo.Method);
                            }
                            EliminateCoordInfo(info, delay, scoreArg, map, ref maxTime, calculatedCoords, unit.EliTarget.GenerateBlocks, unit.TriggerType);
                        }
                    }
                    #endregion
                }
                // Collected counts of every unit are merged into one command, fired after all
                // units.
                command.counter.MergeCounter(unit.EliTarget.Counter);
                // Units without explosion chains stop here.
                if (target.TriggerExpPairs.Count == 0)
                {
                    continue;
                }
                //caculate the explode delay;
                Dictionary<TriggerInfo, float> delayInfo = CaculateBaseDelay(target, unit.SwitchType);
                #region HandleSkillEffect
                // Five-type switches play one same-colour effect centred on the five block: the
                // first trigger block if it is a five, otherwise the second.
                if (unit.SwitchType == SwitchType.FiveL || unit.SwitchType == SwitchType.FiveFour || unit.SwitchType == SwitchType.FiveT
                    || unit.SwitchType == SwitchType.FiveFive || unit.SwitchType == SwitchType.Five
                     )
                {
                    SkillFXArg fiveArg = new SkillFXArg();
                    fiveArg.Center = CoreDefine.IsFive(unit.TriggerBlock[0].ID) ? unit.TriggerBlock[0].Coord : unit.TriggerBlock[1].Coord;
                    fiveArg.Children = unit.FiveMatchableBlocks;
                    fiveArg.MatchType = MatchType.SwitchMatch;
                    fiveArg.Method = FindBlockMethods.SameColor;
                    FXManager.PlaySkillFX(fiveArg);
                }
                #endregion
                // Walks every explosion layer; each trigger has a list of reached cells and a
                // delay computed above.
                for (int i = 0; i < target.TriggerExpPairs.Count; i++)
                {
                    //caculate current extra delay
                    TriggerExplodePair pair = target.TriggerExpPairs[i];
                    foreach (KeyValuePair<TriggerInfo, List<Coordinate>> subPair in pair.Pair)
                    {
                        #region Handle triggererBlock
                        TriggerInfo triggerInfo = subPair.Key;
                        List<Coordinate> coords = subPair.Value;
                        CoreBlock triggerBlock = null;
                        EliminatedCoordInfo triggerInfo1 = null;
                        if (target.EliminatedInfos.ContainsKey(triggerInfo.Coord))
                        {
                            triggerInfo1 = target.EliminatedInfos[triggerInfo.Coord];
                            triggerBlock = triggerInfo1.GetBlock();
                        }
                        else
                        {
                            triggerInfo1 = new EliminatedCoordInfo(triggerInfo.Coord, new List<BlockStatePair>(), triggerInfo);
                        }
                        // Every trigger is expected to have an entry from CaculateBaseDelay.
                        float delay = delayInfo[triggerInfo];
                        //if group FIVE FIRST EXPLODE BLOCK AS THE CENTER THEN GARBAGE MAYBE ERROR, IN THIS CASE SKIP THE FIRST BLOCK FX;
                        if (!(i == 0 && CoreDefine.IsGroupFive(unit.SwitchType) && triggerBlock != null && (unit.TriggerBlock[0] != null
                                && unit.TriggerBlock[0].Coord == triggerInfo.Coord || unit.TriggerBlock[1] != null && unit.TriggerBlock[1].Coord == triggerInfo.Coord))
                            )
                        {
                            // The chain effect receives every reached cell whose block matches the
                            // trigger's colour, or any matchable block for SwitchMatch, or all
                            // reached cells when the trigger has no colour.
                            SkillFXArg arg = new SkillFXArg();
                            arg.Center = triggerInfo.Coord;
                            List<ICollectable> list = new List<ICollectable>();
                            for (int j = 0; j < coords.Count; j++)
                            {
                                PuzzleBlockWrapper wr = this[coords[j]];
                                CoreBlock blockz = null;
                                if (wr != null)
                                {
                                    blockz = wr.Block;
                                }
                                if (triggerInfo.Match == MatchType.None || blockz != null && (blockz.MatchType == triggerInfo.Match || triggerInfo.Match == MatchType.SwitchMatch && CoreDefine.IsMatchable(blockz.MatchType)))
                                {
                                    list.Add(target.EliminatedInfos[coords[j]].GetExceptPanBlock());
                                }
                            }
                            arg.Children = list;
                            // A missing or non-matching trigger block gets a random colour from
                            // the types on this battle.
                            if (triggerBlock == null || !triggerBlock.CanMatch)
                            {
                                BlockType[] types = m_pan.OnBattleTypes;
                                BlockType type = types[UnityEngine.Random.Range(0, types.Length)];
                                arg.MatchType = BlockInstanceDataManager.Instance.GetData((int)type).MatchData.MatchType;
                            }
                            else
                            {
                                arg.MatchType = triggerBlock.MatchType;
                            }
                            arg.Method = triggerInfo.Method;
                            TimerEvent<SkillFXArg> tevent0 = new TimerEvent<SkillFXArg>(delay, FXManager.PlaySkillFX, arg);
                            m_timer.AddTimerEvent(tevent0);
                        }
                        #endregion
                        // Trigger blocks earn their explode score except in FourL, Five and LL
                        // switches. The trigger's own cell is then eliminated at its delay.
                        int score = 0;
                        if (unit.SwitchType != SwitchType.FourL && unit.SwitchType != SwitchType.Five &&
                            unit.SwitchType != SwitchType.LL &&
                            triggerBlock != null)
                        {
                            score = m_puzzleCounter.GetExpScore(triggerBlock.ID);
                        }
                        map.AddScore(triggerInfo.Coord, score, delay);
                        ScoreArg triggerScoreArg = new ScoreArg(triggerInfo.Coord, delay, true);
                        float offsetDelay = delay + GetOffsetDelay(triggerInfo.Method, CoreUtility.Distance(triggerInfo.Coord, triggerInfo.Coord));
                        EliminateCoordInfo(triggerInfo1, offsetDelay, triggerScoreArg, map, ref maxTime,
                                            calculatedCoords, unit.EliTarget.GenerateBlocks, unit.TriggerType);
                        // Each reached cell is eliminated at the trigger delay plus the method's
                        // travel time for its distance from the trigger, and that is also when its
                        // score is paid.
                        for (int j = 0; j < coords.Count; j++)
                        {
                            #region handle normal Explode
                            Coordinate nextCoord = coords[j];
                            EliminatedCoordInfo info = target.EliminatedInfos[nextCoord];
                            float expOffsetDelay = delay + GetOffsetDelay(triggerInfo.Method, CoreUtility.Distance(triggerInfo.Coord, nextCoord));
                            ScoreArg expScoreArg = new ScoreArg(triggerInfo.Coord, expOffsetDelay, false);
                            EliminateCoordInfo(info, expOffsetDelay, expScoreArg, map, ref maxTime,
                                                calculatedCoords, unit.EliTarget.GenerateBlocks, unit.TriggerType);
                            #endregion
                        }
                    }
                }
            }
            // Scores are paid per cell at the first delay recorded for that cell.
            foreach (KeyValuePair<Coordinate, ScoreInCoord> pair in map.map)
            {
                TimerEvent<int, Coordinate> acceptScore = new TimerEvent<int, Coordinate>(pair.Value.Delay, m_puzzleCounter.AddScore, pair.Value.Score, pair.Key);
                m_timer.AddTimerEvent(acceptScore);
            }
            // Plays the combo eliminate sound.
            PerformCombo();
            // Rage grows by the matchable count only while Running, so bonus eliminations add no
            // rage.
            if (m_currentStage == PanStage.Running)
            {
                RageManager.AddRage(command.counter.MatchableCount);
            }
            // One collect event and one eliminate event go out for all units together.
            FireCollectCommand(command);
            EliminateArg eliminateArg = new EliminateArg();
            eliminateArg.Counter = command.counter.Counter;
            PelviRio.Singleton<EventSystem>.Instance.FireEliminateEvent(this, eliminateArg);
            // The node ends once the slowest block action has had its full ExpTime.
            m_timer.AddTimerEvent(maxTime, () => { node.SetEnd(); });
            PerformShieldEffect(command.counter);
            // Blocks left in PreExplode state get their swell animation refreshed.
            List<Coordinate> existCoords = m_pan.GetAllBlockCoordinates();
            for (int i = 0; i < existCoords.Count; i++)
            {
                PuzzleBlockWrapper wrapper = this[existCoords[i]];
                if (wrapper != null && wrapper.Block.EliminateState == EliminateState.PreExplode)
                {
                    wrapper.CheckRefreshExplodeSwellAction();
                }
            }
        }
        /// <summary>
        /// Block and PanBlock delay same.
        /// Caculate all matched action delay. Do actual delay in next !! IMPORTANT
        /// </summary>
        /// <param name="target"></param>
        /// <param name="switchType"></param>
        /// <returns></returns>
        private Dictionary<TriggerInfo, float> CaculateBaseDelay(EliminatedTargets target, SwitchType switchType)
        {
            // Assigns each trigger a start delay, layer by layer. First-layer triggers get fixed
            // delays by switch shape.
            Dictionary<TriggerInfo, float> info = new Dictionary<TriggerInfo, float>();
            if (target.TriggerExpPairs.Count == 0)
            {
                return info;
            }
            TriggerExplodePair first = target.TriggerExpPairs[0];
            bool firstFive = false;
            // FourT fires Row at 0, X at 0.1 and Column at 0.2 s.
            if (switchType == SwitchType.FourT)
            {
                foreach (KeyValuePair<TriggerInfo, List<Coordinate>> item in first.Pair)
                {
                    if (item.Key.Method == FindBlockMethods.Column)
                    {
                        info.Add(item.Key, 0.2f);
                    }
                    else if (item.Key.Method == FindBlockMethods.X)
                    {
                        info.Add(item.Key, 0.1f);
                    }
                    else if (item.Key.Method == FindBlockMethods.Row)
                    {
                        info.Add(item.Key, 0f);
                    }
                }
            }
            else if (switchType == SwitchType.FourL)
            {
                // FourL staggers columns at (i + 1) × FOURLDELAY and rows at i × FOURLDELAY. With
                // 0.05 and two of each, that is 0.05 and 0.10 for columns and 0 and 0.05 for rows;
                // any other method only logs a warning.
                List<TriggerInfo> colInfo = new List<TriggerInfo>();
                List<TriggerInfo> rowInfo = new List<TriggerInfo>();
                foreach (KeyValuePair<TriggerInfo, List<Coordinate>> item in first.Pair)
                {
                    if (item.Key.Method == FindBlockMethods.Column)
                    {
                        colInfo.Add(item.Key);
                    }
                    else if (item.Key.Method == FindBlockMethods.Row)
                    {
                        rowInfo.Add(item.Key);
                    }
                    else
                    {
                        Debug.LogWarning("Please check four l ");
                    }
                }
                for (int i = 0; i < colInfo.Count; i++)
                {
                    info.Add(colInfo[i], (i + 1) * FOURLDELAY);
                }
                for (int i = 0; i < rowInfo.Count; i++)
                {
                    info.Add(rowInfo[i], i * FOURLDELAY);
                }
            }
            else if (CoreDefine.IsGroupFive(switchType))
            {
                // Group fives start every first-layer trigger at FIVEFLYTIME and mark the chain,
                // so later layers use FIVETIME.
                foreach (KeyValuePair<TriggerInfo, List<Coordinate>> item in first.Pair)
                {
                    info.Add(item.Key, PuzzleFxDefine.FIVEFLYTIME);
                }
                firstFive = true;
            }
            else
            {
                // Any other shape starts its first layer at 0.
                foreach (KeyValuePair<TriggerInfo, List<Coordinate>> item in first.Pair)
                {
                    info.Add(item.Key, 0);
                }
            }

            // Each later layer starts from the delay of its last parent and adds the travel time
            // from that parent to the new trigger, clamped to 0..0.6 s. A parent at 0.5 plus 0.3
            // of travel gives 0.6, not 0.8. After a group five every later trigger gets FIVETIME
            // flat.
            for (int i = 1; i < target.TriggerExpPairs.Count; i++)
            {
                float baseDelay = 0f;
                List<TriggerInfo> last = target.TriggerExpPairs[i].Parents;
                if (last.Count != 0)
                {
                    TriggerInfo lastParent = last[last.Count - 1];
                    if (info.ContainsKey(lastParent))
                    {
                        baseDelay = info[lastParent];
                    }
                    else
                    {
                        Debug.LogError("Caculate the delay error , please Check !");
                    }
                    foreach (KeyValuePair<TriggerInfo, List<Coordinate>> item in target.TriggerExpPairs[i].Pair)
                    {
                        if (!info.ContainsKey(item.Key))
                        {
                            float offsetDelay = 0;
                            if (firstFive)
                            {
                                offsetDelay = PuzzleFxDefine.FIVETIME;
                            }
                            else
                            {
                                int distance = CoreUtility.Distance(item.Key.Coord, lastParent.Coord);
                                float theOffsetDelay = GetOffsetDelay(lastParent.Method, distance);
                                offsetDelay = Mathf.Clamp(baseDelay + theOffsetDelay, 0f, 0.6f);
                            }
                            info.Add(item.Key, offsetDelay);
                        }
                        else
                        {
                            Debug.LogError("Trigger Coord is exis !");
                        }
                    }
                }
                else
                {
                    // A layer with no parents starts at 0. A trigger already present keeps its
                    // first delay and logs an error.
                    foreach (KeyValuePair<TriggerInfo, List<Coordinate>> item in target.TriggerExpPairs[i].Pair)
                    {
                        if (!info.ContainsKey(item.Key))
                        {
                            info.Add(item.Key, 0f);
                        }
                        else
                        {
                            Debug.LogError("Trigger Coord is exis !");
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Travel time over distance cells. Line and square methods scale linearly by LINETIME or
        /// SQUARETIME, so distance 0 gives 0. SameColor and AllBlocks take a fixed FIVEFLYTIME +
        /// 0.2. Other methods log an error and give 0.
        /// </summary>
        public float GetOffsetDelay(FindBlockMethods method, int distance = 0)
        {
            float delay = 0;
            if (CoreDefine.IsLineMethod(method))
            {
                delay = distance * PuzzleFxDefine.LINETIME;
            }
            else if (CoreDefine.IsSquareMethod(method))
            {
                delay = distance * PuzzleFxDefine.SQUARETIME;
            }
            else if (method == FindBlockMethods.SameColor || method == FindBlockMethods.AllBlocks)
            {
                delay = PuzzleFxDefine.FIVEFLYTIME + 0.2f;
            }
            else
            {
                Debug.LogError("Trigger Time Not support!");
            }
            return delay;
        }

        /// <summary>
        /// Per-shape delay by block id: five 0, four 0.05, T 0.025 and L 0.1 s; other ids log an
        /// error and get 0.
        /// </summary>
        private float GetEliminateDelay(int id)
        {
            float delay = 0f;
            if (CoreDefine.IsFive(id))
            {
                delay = 0f;
            }
            else if (CoreDefine.IsFour(id))
            {
                delay = 0.05f;
            }
            else if (CoreDefine.IsT(id))
            {
                delay = 0.025f;
            }
            else if (CoreDefine.IsL(id))
            {
                delay = 0.1f;
            }
            else
            {
                Debug.LogError("delay not found");
            }
            return delay;
        }
        /// <summary>
        /// All the Block The Manager Need to destroy all expid or just collect ;
        /// All the panblock as Without a trigger time means eldiminate all the time 
        /// </summary>
        /// <param name="info"></param>
        private void EliminateCoordInfo(EliminatedCoordInfo info, float delay, ScoreArg arg, ScoreMap map, ref float longestTime, List<Coordinate> caculatedCoords, List<CoreBlock> generateBlocks, TriggerType triggerType)
        {
            // Schedules every element at one cell, and each element, whatever its kind, also
            // schedules its explode sound. Repeated cells are skipped unless the trigger is Skill.
            if (!caculatedCoords.Contains(info.Coord) || triggerType == TriggerType.Skill)
            {
                caculatedCoords.Add(info.Coord);
                for (int i = 0; i < info.EliminatedElements.Count; i++)
                {
                    BlockStatePair pair = info.EliminatedElements[i];
                    bool flies = pair.IsDestroy;
                    ICollectable cObject = pair.Block;
                    //Block
                    if (CoreDefine.IsBlock(cObject.ID))
                    {
                        CoreBlock block = cObject as CoreBlock;
                        if (block != null)
                        {
                            // A block finishes at delay + ExpTime. A blank cell whose big block is
                            // destroyed with no life left uses the big block's ExpTime instead.
                            // longestTime keeps the maximum across all calls.
                            float tempLongestTime = block.Data.ExpTime + delay;
                            TimerEvent tevent = new TimerEvent<CoreBlock, bool, List<CoreBlock>, TriggerType>(delay, PerformBlockAction, block, flies, generateBlocks, triggerType);
                            m_timer.AddTimerEvent(tevent);
                            if (CoreDefine.IsMatchable(block.ID))
                            {
                                int score = 0;
                                // With Ignore set, matchable blocks use target scoring. Scores are
                                // recorded at arg.Delay, which may differ from the element's own
                                // action delay.
                                if (arg.Ignore)
                                {
                                    score = m_puzzleCounter.GetBlockTargetScore(block.ID, flies);
                                }
                                else
                                {
                                    score = m_puzzleCounter.GetBlockScore(block.ID, flies);
                                }
                                map.AddScore(block.Coord, score, arg.Delay);
                            }
                            else if (CoreDefine.IsBlankBlock(block.ID))
                            {
                                // Only the timing changes for blank cells; their score comes from
                                // PerformBlockAction.
                                CoreBlankBlock blank = block as CoreBlankBlock;
                                if (flies && blank.BigBlock != null && blank.BigBlock.Life == 0)
                                {
                                    tempLongestTime = blank.BigBlock.Data.ExpTime + delay;
                                }
                            }
                            longestTime = tempLongestTime > longestTime ? tempLongestTime : longestTime;
                        }
                    }
                    //Pan Block
                    else if (CoreDefine.IsPanBlock(cObject.ID))
                    {
                        CorePanBlock panBlock = cObject as CorePanBlock;
                        if (panBlock != null)
                        {
                            // Pan blocks and buffs are scored here when scheduled, and specials
                            // when their action runs.
                            TimerEvent tevent = new TimerEvent<CorePanBlock, bool>(delay, PerformPanBlockAction, panBlock, flies);
                            m_timer.AddTimerEvent(tevent);
                            int score = m_puzzleCounter.GetPanBlockScore(panBlock.ID, flies);
                            map.AddScore(panBlock.Coord, score, arg.Delay);
                        }
                    }
                    else if (CoreDefine.IsBuff(cObject.ID))
                    {
                        CoreBlockBuff panBuff = cObject as CoreBlockBuff;
                        if (panBuff != null)
                        {
                            TimerEvent tevent = new TimerEvent<CoreBlockBuff, bool>(delay, PerformBuffAction, panBuff, flies);
                            m_timer.AddTimerEvent(tevent);
                            int score = m_puzzleCounter.GetBuffScore(panBuff.ID, flies);
                            map.AddScore(panBuff.Coord, score, arg.Delay);
                        }
                    }
                    else if (CoreDefine.IsSpecial(cObject.ID))
                    {
                        CoreSpecialBlock specialBlock = cObject as CoreSpecialBlock;
                        if (specialBlock != null)
                        {
                            TimerEvent tevent = new TimerEvent<CoreSpecialBlock>(delay, PerformSpecialAction, specialBlock);
                            m_timer.AddTimerEvent(tevent);
                        }
                    }
                    // The sound follows the same delay as the element's action.
                    TimerEvent sevent = new TimerEvent<ICollectable, bool>(delay, PlayExplodeSound, cObject, flies);
                    m_timer.AddTimerEvent(sevent);
                }
            }
        }

        /// <summary>
        /// Replaces the cell's wrapper with one for the generated block, pulses it to 1.2 scale and
        /// back over 0.4 s, and plays its generate sound.
        /// </summary>
        private void PerformGenerateAction(CoreBlock block)
        {
            ChangeWrapper(block);
            PuzzleBlockWrapper wrapper = this[block.Coord];
            wrapper.transform.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);
            PlayGenerateSound(block);
        }

        /// <summary>
        /// Needs the Bear_TwoFour target item; without it nothing happens, not even scoring. Each
        /// wrapper of this block moves to the FX root and animates to the target, then the block's
        /// special score is added.
        /// </summary>
        private void PerformSpecialAction(CoreSpecialBlock specialBlock)
        {
            UIPassLevelLimitItem targetitem = TargetPanel.GetUILimintItemByType(CollectType.Bear_TwoFour);
            if (targetitem == null)
            {
                Debug.Log("PerformSpecialAction: targetItem is null");
                return;
            }
            Vector3 targetPos = targetitem.transform.position;
            List<PuzzleSpecialBlock> removed = new List<PuzzleSpecialBlock>();
            // Matching wrappers are collected and removed after the loop, so the list does not
            // change while it is being iterated.
            for (int i = 0; i < m_specialWrappers.Count; i++)
            {
                PuzzleSpecialBlock specialWrapper = m_specialWrappers[i];
                if (specialWrapper.Block == specialBlock)
                {
                    removed.Add(specialWrapper);
                    Sequence shakeScaleSeq = DOTween.Sequence();
                    specialWrapper.transform.SetParent(FXManager.FrontRoot.transform);
                    Vector3 oldScale = specialWrapper.transform.localScale;
                    shakeScaleSeq.Append(specialWrapper.transform.DOScale(oldScale * 1.2f, 0.1f));
                    shakeScaleSeq.Join(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, 15), 0.1f));
                    shakeScaleSeq.Append(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, -12), 0.1f));
                    shakeScaleSeq.Append(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, 8), 0.1f));
                    shakeScaleSeq.Append(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, -5), 0.1f));
                    shakeScaleSeq.Append(specialWrapper.transform.DOLocalRotate(Vector3.zero, 0.1f));
                    shakeScaleSeq.Insert(0.1f, specialWrapper.transform.DOScale(oldScale * 1.1f, 0.4f));
                    // After a 0.5 s wobble and growth, the wrapper follows a curved path to the
                    // target over 0.8 s while shrinking to half its size.
                    Vector3[] path = TweenUtility.GetBezierMovePath(specialWrapper.transform.position, targetPos, true);
                    shakeScaleSeq.Append(specialWrapper.transform.DOPath(path, 0.8f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InCubic));
                    shakeScaleSeq.Join(specialWrapper.transform.DOScale(oldScale * 0.5f, 0.8f).SetEase(Ease.InCubic));
                    shakeScaleSeq.OnComplete(() =>
                    {
                        targetitem.DoTargetShow();
                        AssetManager.Instance.DeSpawn(specialWrapper.gameObject);
                    });
                    // The prepended 0.2 s wait goes in front of the whole wobble.
                    shakeScaleSeq.PrependInterval(0.2f);
                    shakeScaleSeq.Play();
                }
            }
            // Removed from the list now, although their objects are despawned only when the flight
            // ends.
            for (int i = 0; i < removed.Count; i++)
            {
                m_specialWrappers.Remove(removed[i]);
            }
            int score = m_puzzleCounter.GetSpecialScore(specialBlock.ID);
            m_puzzleCounter.AddScore(score, specialBlock.Coord);
        }

        /// <summary>
        /// Shows one hit on a buff and redraws its cell. The wrapper's buff view is refreshed first
        /// and its block kept as observer.
        /// </summary>
        private void PerformBuffAction(CoreBlockBuff buff, bool isDestroy)
        {
            Coordinate coord = buff.Coord;
            Vector3 pos = CoordinateToFXPostion(coord);
            //if current block has buff set current block to collect after eliminated. buffer list screen the same
            //Refresh buff is in wrapper
            CoreBlock observer = null;
            PuzzleBlockWrapper wrapper = this[coord];
            if (wrapper != null)
            {
                wrapper.CheckBuff();
                observer = wrapper.Block;
            }
            // A destroyed buff flies to its target item, if one is shown, and plays its own
            // effect.
            if (isDestroy)
            {
                UIPassLevelLimitItem targetitem = TargetPanel.GetUILimintItemByType((CollectType)buff.ID);
                if (targetitem != null && isDestroy)
                {
                    FXManager.CollectBuff(buff, pos, targetitem.transform.position, targetitem.DoTargetShow);
                }
                FXManager.PlayEliminateFXWithBuff(buff.Data.EffectData, pos, false);
                // If the block under it is also gone, the block's effect plays too, using the
                // final-life id for multi-life blocks.
                if (observer != null && m_pan[coord] == null)
                {
                    if (CoreDefine.IsMutilLifeBlock(observer.ID))
                    {
                        int lastId = CoreDefine.GetLastIdAfterEliminate(observer.ID);
                        BlockInstanceData mData = BlockInstanceDataManager.Instance.GetData(lastId);
                        FXManager.PlayEliminateFXWithBuff(mData.EffectData, pos, observer.IsBuffEffected);
                    }
                    else
                    {
                        FXManager.PlayEliminateFXWithBuff(observer.Data.EffectData, pos, observer.IsBuffEffected);
                    }
                }
            }
            else if (observer != null)
            {
                // A buff that only loses life plays the block's effect and steps a multi-life
                // block to its next data.
                FXManager.PlayEliminateFXWithBuff(observer.Data.EffectData, pos, observer.IsBuffEffected);
                RefreshBlockDataAfterEliminate(observer);
            }

            RefreshBlock(coord);
        }
        /// <summary>
        /// Plays the pan block's eliminate effect at its cell, then redraws the overlay from the
        /// model's current type.
        /// </summary>
        private void PerformPanBlockAction(CorePanBlock panBlock, bool isDestroy)
        {
            Coordinate coord = panBlock.Coord;
            //play first the destoryed flag then refresh ;
            Vector3 pos = CoordinateToFXPostion(coord);
            FXManager.PlayEliminateFX(panBlock.PanData.EffectData, pos);
            RefreshPanBlock(coord);
        }

        /// <summary>
        /// Plays one block's elimination: effects, flights to targets or UI, score, and finally
        /// removal or refresh of its wrapper. It runs from m_timer at the delay set in
        /// EliminateCoordInfo.
        /// </summary>
        private void PerformBlockAction(CoreBlock block, bool isDestroy, List<CoreBlock> generateblocks, TriggerType triggerType)
        {
            Coordinate coord = block.Coord;
            Vector3 pos = CoordinateToWorldPosition(coord);
            // Ordinary blocks play their eliminate effect here; skill and rage blocks and
            // auto-move triggers are excluded.
            if (!CoreDefine.IsSkill(block.ID) && triggerType != TriggerType.AutoMove && !CoreDefine.IsRageBlock(block.ID))
            {
                Vector3 fxPos = FXManager.FrontRoot.transform.InverseTransformPoint(pos);
                // A multi-life block whose cell is now empty shows its final-life effect; the
                // block's data then steps to its next life.
                if (CoreDefine.IsMutilLifeBlock(block.ID) && m_pan[coord] == null)
                {
                    int lastId = CoreDefine.GetLastIdAfterEliminate(block.ID);
                    BlockInstanceData data1 = BlockInstanceDataManager.Instance.GetData(lastId);
                    FXManager.PlayEliminateFX(data1.EffectData, fxPos);
                }
                else
                {
                    FXManager.PlayEliminateFX(block.Data.EffectData, fxPos);
                }
                RefreshBlockDataAfterEliminate(block);
            }
            // Blocks that give an item fly an icon from the cell to that item's button after
            // EliTime. The button pulses on arrival and a collect event for one item fires.
            if (CoreDefine.IsPropers(block.Data.BlockCollectID))
            {
                m_timer.AddTimerEvent(block.Data.EffectData.EliTime, () =>
                {

                    UIBattleItem item = ProperManager.GetItemById(block.Data.BlockCollectID);
                    Vector3 from = CoordinateToFXPostion(block.Coord);
                    Vector3 to = FXManager.FrontRoot.transform.InverseTransformPoint(item.m_Button.transform.position);
                    GameObject obj = AssetManager.Instance.LoadInstance("FX_BlockCollect", FXManager.FrontRoot.transform, from, Vector3.zero, Vector3.one);

                    obj.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
                    Image img = obj.GetComponent<Image>();
                    img.sprite = SpriteUtility.GetSprite(item.m_ItemImage.sprite.name);
                    // The flight uses a curved path in the FX root's local space.
                    Vector3[] path = TweenUtility.GetBezierMovePath(from, to, true);
                    int id = block.Data.BlockCollectID;
                    Sequence sq = DOTween.Sequence();
                    sq.Append(obj.transform.DOScale(Vector3.one, CollectProperTime));
                    sq.Insert(0, obj.transform.DOLocalPath(path, CollectProperTime, PathType.CatmullRom, PathMode.Ignore, 10));
                    sq.OnComplete(() =>
                    {
                        AssetManager.Instance.DeSpawn(obj);
                        item.m_Button.transform.DOScale(1.1f, 0.3f).SetLoops(2, LoopType.Yoyo);
                        CollectProperArg arg = new CollectProperArg();
                        arg.Count = 1;
                        arg.Id = id;
                        PelviRio.Singleton<EventSystem>.Instance.FireCollectProperEvent(this, arg);
                    });
                    sq.Play();
                });
            }
            else if (CoreDefine.IsCollectBlock(block.ID))
            {
                // Collect blocks sink 60% of the way toward the cell below over ExpTime while
                // shrinking to 0.35, under the FX root. Their wrapper is removed by the timed call
                // further down.
                PuzzleBlockWrapper wrapper = this[coord];

                float time = BlockInstanceDataManager.Instance.GetData(block.ID).ExpTime;
                Coordinate targetC = coord - new Coordinate(0, 1);
                Vector3 fromPos = CoordinateToWorldPosition(coord);
                Vector3 toPos = CoordinateToWorldPosition(targetC);
                Vector3 middlePos = Vector3.Lerp(fromPos, toPos, 0.6f);
                float middleScale = 0.35f;
                Sequence sq = DOTween.Sequence();
                Tweener t1 = wrapper.transform.DOMove(middlePos, time);
                Tweener t2 = wrapper.transform.DOScale(middleScale, time);
                sq.Append(t1).Join(t2);
                wrapper.transform.SetParent(FXManager.FrontRoot.transform);
            }
            else if (CoreDefine.IsAdd(block.ID) && m_currentStage == PanStage.Running)
            {
                // Add blocks act only while Running. A move bonus is added at once; a time bonus
                // is added when the flight lands.
                Sequence sq = DOTween.Sequence();
                string tFxPath = string.Empty;
                if (CoreDefine.IsAddMove(block.ID))
                {
                    tFxPath = "FX_AddMoveFly";
                }
                else
                {
                    tFxPath = "FX_AddTimeFly";
                }
                Vector3[] positions = new Vector3[3];
                positions[0] = CoordinateToWorldPosition(block.Coord);
                positions[2] = ScoreRoot.transform.position;
                // The flight passes a point at 0.2 of the sum of start and end, 3 units lower.
                // Start (0, 0) and end (5, 10) give (1, −1).
                positions[1] = (positions[0] + positions[2]) * 0.2f + new Vector3(0, -3, 0);
                GameObject flyObj = AssetManager.Instance.LoadInstance(tFxPath, FXFrontCanvas.transform, Vector3.zero, Vector3.zero, Vector3.one);
                flyObj.transform.localScale *= 2;
                flyObj.transform.position = positions[0];
                Image img = flyObj.GetComponent<Image>();
                if (img != null)
                {
                    string name = block.Data.GetAddSubImage();
                    if (name != string.Empty)
                    {
                        img.sprite = SpriteUtility.GetSprite(name);
                    }
                }
                Callback addCallback = () =>
                {
                    RefreshLimitArg arg = new RefreshLimitArg();
                    arg.type = block.Data.AddType;
                    arg.count = block.Data.AddArg;
                    PelviRio.Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, arg);
                };
                if (block.Data.AddType == AddType.Move)
                {
                    addCallback();
                }
                Tweener t1 = flyObj.transform.DOPath(positions, 1f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InSine).OnComplete(() =>
                {
                    if (block.Data.AddType == AddType.Time)
                    {
                        addCallback();
                    }
                    PelviRio.Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);
                    AssetManager.Instance.DeSpawn(flyObj);
                });
                sq.Append(t1);
                // The score display pulses after the flight.
                Tweener t2 = ScoreRoot.transform.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);
                sq.Append(t2);
            }
            else if (m_pan.MoleManager.MoleCollectDic.Count != 0 && m_pan.MoleManager.MoleCollectDic.ContainsKey(block) && isDestroy)
            {
                // A block carried by a mole is replaced by the block the mole holds for it, and is
                // then treated as not destroyed.
                BlockInitArg arg = new BlockInitArg(m_pan);
                arg.Coord = block.Coord;
                arg.Id = m_pan.MoleManager.MoleCollectDic[block];
                m_pan.GenerateBlock(arg, true);
                isDestroy = false;
                m_pan.MoleManager.MoleCollectDic.Remove(block);
            }
            else if (CoreDefine.IsMole(block.ID))
            {
                // A mole takes a hit and counts as destroyed only when its life reaches 0.
                PuzzleBlockMoleWrapper wrapper = (PuzzleBlockMoleWrapper)this[block.Coord];
                wrapper.Eliminated();
                isDestroy = wrapper.Block.Life == 0;
            }
            else if (CoreDefine.IsBlankBlock(block.ID))
            {
                // Blank cells drive their big block's wrapper: a hit switches it to the eliminate
                // state, destruction to the dead state.
                CoreBigBlock bigBlock = ((CoreBlankBlock)block).BigBlock;
                if (bigBlock != null)
                {
                    PuzzleBlockBigWrapper wrapper = BigBlockManager.GetBigBlockWrapperByCoord(bigBlock.Coord);
                    if (wrapper != null)
                    {
                        if (!isDestroy)
                        {
                            wrapper.SetBigBlockState(BigBlockState.BigBlock_Eliminate);
                        }
                        else
                        {
                            wrapper.SetBigBlockState(BigBlockState.BigBlock_Dead);
                            // A dead big block may leave a gift block, which gets its own effect.
                            bigBlock.GenerateGift();
                            if (bigBlock.GiftBlock != null)
                            {
                                FXManager.PlayBigBlockGenerateBlock(bigBlock);
                            }
                            if (wrapper.Image != null)
                            {
                                UIPassLevelLimitItem targetitem = TargetPanel.GetUILimintItemByType((CollectType)bigBlock.ID);
                                if (targetitem != null)
                                {
                                    // The big block flies to its target item 0.5 s later, from its
                                    // position at that moment.
                                    UnityTimer.Start(this, 0.5f, () =>
                                    {
                                        pos = BlockPosToFXPos(wrapper.transform.localPosition);
                                        FXManager.CollcetBigBlock(wrapper.Image.sprite, pos, targetitem.transform.position, targetitem.DoTargetShow);
                                    });
                                }
                            }

                        }
                    }
                }
            }
            else if (CoreDefine.IsRageBlock(block.ID))
            {
                // A rage block plays its effect and eliminate animation only when its last life is
                // gone.
                if (block.Life == 0)//when reach the last
                {
                    Vector3 fxPos = FXManager.FrontRoot.transform.InverseTransformPoint(pos);
                    FXManager.PlayEliminateFX(block.Data.EffectData, fxPos);
                    PuzzleBlockRageWrapper wrapper = (PuzzleBlockRageWrapper)this[block.Coord];
                    wrapper.Eliminated();
                }
            }
            // Non-matchable blocks score here; a mole that still has life scores 0.
            if (!CoreDefine.IsMatchable(block.ID))
            {
                int score = m_puzzleCounter.GetBlockScore(block.ID, isDestroy);
                if (CoreDefine.IsMole(block.ID) && block.Life > 0)
                {
                    score = 0;
                }
                m_puzzleCounter.AddScore(score, block.Coord);
            }
            // Matchable blocks fly a character effect unless the shield blocks their id.
            if (CoreDefine.IsMatchable(block.ID) && !ShieldManager.IsBlockedByShield(block.ID))
            {
                FXManager.PlayFlyCharBlockFX(block);
            }

            // Destroyed blocks: a generated replacement on this cell takes over the wrapper;
            // otherwise the wrapper is removed after a delay that depends on the kind.
            if (isDestroy)
            {
                CoreBlock temp = null;
                if (generateblocks.Count != 0)
                {
                    for (int i = 0; i < generateblocks.Count; i++)
                    {
                        CoreBlock generateBlock = generateblocks[i];
                        if (generateBlock != null && generateBlock.Coord == block.Coord)
                        {
                            temp = generateBlock;
                            break;
                        }
                    }
                }
                if (temp != null)
                {
                    PerformGenerateAction(temp);
                }
                else if (CoreDefine.IsMatchable(block.ID) && !CoreDefine.IsSkill(block.ID))
                {
                    // Ordinary matchable blocks are removed after ExplodeWaitTime.
                    TimerEvent tevent = new TimerEvent<PuzzleBlockWrapper>(ExplodeWaitTime, RemoveWrapper, block.Wrapper);
                    m_timer.AddTimerEvent(tevent);
                }
                else if (CoreDefine.IsCollectBlock(block.ID) || CoreDefine.IsMole(block.ID) && isDestroy)
                {
                    // Collect blocks and destroyed moles wait their ExpTime, the length of their
                    // sink or death animation.
                    float time = BlockInstanceDataManager.Instance.GetData(block.ID).ExpTime;
                    TimerEvent tevent = new TimerEvent<PuzzleBlockWrapper>(time, RemoveWrapper, block.Wrapper);
                    m_timer.AddTimerEvent(tevent);
                }
                else
                {
                    // Anything else loses its wrapper at once.
                    RemoveWrapper(block.Wrapper);
                }
            }
            else
            {
                // Surviving blocks are redrawn: matchable ones after ExplodeWaitTime, others at
                // once unless a blank cell is now empty.
                if (CoreDefine.IsMatchable(block.ID) && !CoreDefine.IsSkill(block.ID))
                {
                    TimerEvent tevent = new TimerEvent<Coordinate>(ExplodeWaitTime, RefreshCoordinate, coord);
                    m_timer.AddTimerEvent(tevent);
                }
                else if (m_pan[coord] != null || !CoreDefine.IsBlankBlock(block.ID))
                {
                    RefreshBlock(coord);
                }
            }
        }

        /// <summary>
        /// Sometimes the panblock change to normal,Need to call Method. To clear Color  For Example Juice;
        /// </summary>
        /// <param name="panBlock"></param>
        public void CheckPanBlockNegativeCollect(CorePanBlock panBlock, int id)
        {
            // When a juice cell turns into another type, its juice is counted back as a negative
            // collect.
            PanBlockType panType = (PanBlockType)id;
            if (panBlock.Type == PanBlockType.Juice && panType != PanBlockType.Juice)
            {
                PerformCollectCounter(panBlock, true);
            }
        }

        /// <summary>
        /// Fires a collect event for a single item, counting it as destroyed and negative when
        /// asked.
        /// </summary>
        private void PerformCollectCounter(ICollectable block, bool isNegative = false)
        {
            CoreBlockCollectCommand command = new CoreBlockCollectCommand(m_pan);
            command.counter.AddBlock(block.ID, true, isNegative);
            FireCollectCommand(command);
        }

        /// <summary>
        /// Sinks the wrapper 80% of the way toward the cell below over the block's ExpTime while it
        /// shrinks to 0.35. The wrapper is then removed.
        /// </summary>
        private void PerformCollectSpotAction(PuzzleBlockWrapper wrapper)
        {
            CoreBlock block = wrapper.Block;
            Coordinate coord = block.Coord;
            float time = BlockInstanceDataManager.Instance.GetData(block.ID).ExpTime;
            Coordinate targetC = coord - new Coordinate(0, 1);
            Vector3 fromPos = CoordinateToWorldPosition(coord);
            Vector3 toPos = CoordinateToWorldPosition(targetC);
            Vector3 middlePos = Vector3.Lerp(fromPos, toPos, 0.8f);
            float middleScale = 0.35f;
            Sequence sq = DOTween.Sequence();
            Tweener t1 = wrapper.transform.DOMove(middlePos, time);
            Tweener t2 = wrapper.transform.DOScale(middleScale, time);
            sq.Append(t1).Join(t2).OnComplete(() =>
            {
                wrapper.Remove(false);
            });
            // The wrapper is moved under the FX root before the sequence starts running.
            wrapper.transform.SetParent(FXManager.FrontRoot.transform);
        }

        /// <summary>
        /// Animates every block the model dropped this step, with a start squash, an optional
        /// pre-fall bounce, the fall path, and a landing bounce. The node ends when all falls
        /// finish.
        /// </summary>
        public void PerformFall(CheckNode node)
        {
            // The model generates new blocks and computes FalledBlocks, one path per block, before
            // any animation starts.
            m_pan.Generate();
            List<int> verticalIndexs = new List<int>();
            // verticalIndexs lists the columns of exploded square cells and maxY the highest of
            // their rows; both feed the pre-fall bounce.
            int maxY = 0;
            for (int i = 0; i < m_pan.ExplodeSquareCoords.Count; i++)
            {
                int x = m_pan.ExplodeSquareCoords[i].x;
                maxY = Mathf.Max(maxY, m_pan.ExplodeSquareCoords[i].y);
                if (!verticalIndexs.Contains(x))
                {
                    verticalIndexs.Add(x);
                }
            }
            if (m_pan.FalledBlocks.Count > 0)
            {
                // The mask is on only while blocks fall and is turned off in the completion
                // callback.
                SetBlockMask(true);
                Sequence fullSeq = DOTween.Sequence();
                // Keys are copied to a list because paths are looked up while iterating.
                List<CoreBlock> blocks = new List<CoreBlock>(m_pan.FalledBlocks.Keys);
                for (int i = 0; i < blocks.Count; i++)
                {
                    CoreBlock block = blocks[i];
                    FallPath path = m_pan.FalledBlocks[block];
                    path.DoBeforeHandler();
                    Sequence seq = DOTween.Sequence();
                    // Blocks not in Falling state get no wrapper and are skipped.
                    PuzzleBlockWrapper wrapper = FetchWrapper(block);
                    if (wrapper == null)
                    {
                        continue;
                    }
                    Vector3[] vec3s = path.Vector3s.ToArray();
                    // The wrapper starts at the path's first point.
                    wrapper.transform.localPosition = vec3s[0];

                    // Deeper blocks start later. Depth 3 waits 0.12 s, and anything past depth 6
                    // waits the 0.25 s cap.
                    float delay = Mathf.Clamp(path.Depth * FallDelayDump, 0, FallMaxDelay);
                    // Step count excludes the first and last points. A path of 1 point gives n =
                    // −1, a total of 0, and so the 0.04 fallback.
                    float duration = GetDuration(vec3s.Length - 2);
                    if (duration <= 0)
                    {
                        duration = 0.04f;
                    }
                    Tweener t1 = wrapper.transform.DOScale(FallStartScale, FallstartScaleDuration);
                    // On landing, a block that should be collected now is counted, sunk and
                    // scored; any other block is re-seated at its BlockCoord and ends its fall.
                    Callback fallEndFunc = () =>
                    {
                        bool shouldCollect = block.ShouldCollectNow();
                        if (shouldCollect)
                        {
                            PerformCollectCounter(block);
                            PerformCollectSpotAction(block.Wrapper);
                            int score = m_puzzleCounter.GetBlockScore(block.ID, true);
                            m_puzzleCounter.AddScore(score, block.Coord);
                        }
                        else
                        {
                            // A wrapper whose block was cleared meanwhile is left untouched.
                            if (wrapper.Block == null)
                            {
                                return;
                            }
                            PlaceWrapper(wrapper, wrapper.BlockCoord);
                            wrapper.EndFallAction();
                        }
                    };
                    List<int[]> transPair = path.TransPair;
                    if (transPair.Count == 0)
                    {
                        // Without transporters the path is speed-based, so DOTween reads the
                        // computed value as speed rather than seconds.
                        Tweener t2 = wrapper.transform.DOLocalPath(vec3s, duration, PathType.Linear, PathMode.Full3D, 10).SetDelay(delay).SetEase(Ease.InSine).SetSpeedBased(true);
                        Coordinate headCoord = path.Coords[0];
                        Coordinate tailCoord = path.Coords[path.Coords.Count - 1];
                        float tempDistance = ExplodeMaxOffsetY / ExplodePerBlockOffsetY;
                        if (verticalIndexs.Contains(tailCoord.x))
                        {
                            // Only columns with an explosion bounce, and only blocks whose head is
                            // within tempDistance rows above maxY.
                            float distance = headCoord.y - maxY;
                            if (distance <= tempDistance)
                            {
                                // The offset shrinks with distance. One row above maxY lerps at 0
                                // and gives 35; three rows lerps at 2 / 4.375 ≈ 0.46 and gives
                                // about 19.
                                float offSet = Mathf.Lerp(ExplodeMaxOffsetY, 0, (headCoord.y - maxY - 1) / tempDistance);
                                Tweener t3 = wrapper.transform.DOLocalMoveY(vec3s[0].y + offSet, ExplodeOffsetYDuration);
                                Tweener t6 = wrapper.transform.DOScale(ExplodeScale, ExplodeOffsetYDuration / 2);
                                seq.Append(t3);
                                seq.Join(t6);
                            }
                            else
                            {
                                // Farther blocks in those columns wait the bounce time instead.
                                seq.PrependInterval(ExplodeOffsetYDuration);
                            }
                        }
                        seq.Append(t2).OnComplete(() => { fallEndFunc(); });
                    }
                    else
                    {
                        // Path through transporters. Exit nodes are not added; the gap from the
                        // previous point is recorded instead, later points are shifted back so the
                        // path stays continuous, and moveDic maps the point before each jump to
                        // the shifted origin.
                        List<Coordinate> teleport = new List<Coordinate>();
                        List<Coordinate> moveList = new List<Coordinate>();
                        Dictionary<Coordinate, Coordinate> moveDic = new Dictionary<Coordinate, Coordinate>();
                        List<Coordinate> caculateCoords = new List<Coordinate>();
                        Coordinate fromCoord = path.Nodes[0].Coord;
                        Coordinate distanceCoord = new Coordinate(0, 0);
                        Coordinate realityDistanceCoord = new Coordinate(0, 0);
                        Vector2 offSet1 = CoreUtility.CoordinateToPosition(path.Nodes[0].Coord);
                        TransporterType type = TransporterType.None;
                        int lastMoveIndex = 0;
                        for (int j = 0; j < path.Nodes.Count; j++)
                        {
                            Coordinate tempCoord = path.Nodes[j].Coord;
                            Coordinate tempDis = tempCoord - realityDistanceCoord;
                            if (path.IsDownTransIn(tempCoord))
                            {
                                moveList.Add(tempDis);
                            }
                            else if (path.IsTransIn(tempCoord))
                            {
                                teleport.Add(tempDis);
                                type = m_pan.PanBlockArray[tempCoord.x, tempCoord.y].TransporterType;
                            }
                            if (path.IsUpTransOut(type, tempCoord))
                            {
                                Coordinate lastValidCoords = caculateCoords[caculateCoords.Count - 1] + realityDistanceCoord;
                                realityDistanceCoord = tempCoord - lastValidCoords;
                                distanceCoord += realityDistanceCoord;
                                fromCoord += realityDistanceCoord;
                                Coordinate lastValidCoord = caculateCoords[caculateCoords.Count - 1];
                                if (!moveDic.ContainsKey(lastValidCoord))
                                {
                                    moveDic.Add(caculateCoords[caculateCoords.Count - 1], fromCoord);
                                    lastMoveIndex = caculateCoords.Count - 1;
                                }
                                else
                                {
                                    Debug.Log("Error !");
                                }
                            }
                            else
                            {
                                caculateCoords.Add(tempDis);
                            }
                        }
                        // moveIndexDic turns each jump into a waypoint index and the parent
                        // offset, relative to the first node, that applies from there.
                        Dictionary<int, Vector3> moveIndexDic = new Dictionary<int, Vector3>();
                        foreach (KeyValuePair<Coordinate, Coordinate> pair in moveDic)
                        {
                            int index = caculateCoords.IndexOf(pair.Key);
                            Coordinate caculateTargetCoord = pair.Value;
                            moveIndexDic.Add(index, CoreUtility.CoordinateToPosition(caculateTargetCoord) - offSet1);
                        }
                        List<Vector3> caculateMovePath = new List<Vector3>();
                        for (int j = 0; j < caculateCoords.Count; j++)
                        {
                            var c = caculateCoords[j];
                            Vector3 xjh = CoreUtility.CoordinateToPosition(c);
                            caculateMovePath.Add(xjh);
                        }
                        // A temporary parent carries the jumps. When the wrapper reaches a jump
                        // waypoint the parent snaps to its offset and the wrapper is squashed
                        // again.
                        GameObject father = new GameObject();
                        father.transform.SetParent(wrapper.transform.parent);
                        father.transform.localPosition = Vector3.zero;
                        father.transform.localScale = Vector3.one;
                        wrapper.transform.SetParent(father.transform);
                        // Two steps per transporter pair are left out of the timing.
                        float caculateDuration = GetDuration(vec3s.Length - 2 - transPair.Count * 2);
                        Tweener t7 = wrapper.transform.DOLocalPath(caculateMovePath.ToArray(), caculateDuration, PathType.Linear, PathMode.Full3D, 10).OnWaypointChange((int m) =>
                        {
                            if (moveIndexDic.ContainsKey(m))
                            {
                                father.transform.localPosition = moveIndexDic[m];
                                wrapper.transform.localScale = FallStartScale;
                            }
                        }).SetDelay(delay).SetEase(Ease.InSine).OnComplete(() =>
                        {
                            // Unless the pan has ended, the wrapper is set to the final point and
                            // the parent to the last jump offset. The wrapper is then reparented,
                            // keeping its world position, and the temporary parent is destroyed.
                            if (m_currentStage != PanStage.End)
                            {
                                if (moveDic.Count > 0)
                                {
                                    wrapper.transform.localPosition = caculateMovePath[caculateMovePath.Count - 1];
                                    int tempMoveIndex = lastMoveIndex;
                                    father.transform.localPosition = moveIndexDic[tempMoveIndex];

                                }
                                wrapper.transform.SetParent(father.transform.parent);
                                UnityEngine.Object.Destroy(father);
                            }
                        });
                        seq.Append(t7).OnComplete(() => { fallEndFunc(); });
                    }

                    // Only blocks that stay on the pan get the landing bounce.
                    bool shouldCollectNow = block.ShouldCollectNow();
                    if (!shouldCollectNow)
                    {
                        Tweener t3 = wrapper.transform.DOScale(FallEndScale, FallEndScaleDuration);
                        Tweener t5 = wrapper.transform.DOScale(FallEndScale1, FallEndScale1Duration);
                        Tweener t7 = wrapper.transform.DOScale(FallEndScale2, FallEndScale2Duration);
                        Tweener t9 = wrapper.transform.DOScale(Vector3.one, 0.09f);
                        // Landing y is the last point of the path.
                        float offSetY = vec3s[vec3s.Length - 1].y;
                        Tweener tt1 = wrapper.transform.DOLocalMoveY(offSetY + FallEndPosY, FallEndScaleDuration);
                        Tweener tt2 = wrapper.transform.DOLocalMoveY(offSetY + FallEndPosY1, FallEndScale1Duration);
                        Tweener tt3 = wrapper.transform.DOLocalMoveY(offSetY + FallEndPosY2, FallEndScale2Duration);
                        Tweener tt4 = wrapper.transform.DOLocalMoveY(offSetY, 0.09f);
                        seq.Join(t1);
                        seq.Append(t3);
                        seq.Join(tt1);
                        Sequence finalSeq = DOTween.Sequence();
                        finalSeq.Append(t5).Join(tt2).Append(t7).Join(tt3).Append(t9).Join(tt4);
                        // The bounce steps after the first are delayed by the fall sequence's
                        // length so they follow the landing.
                        finalSeq.PrependInterval(seq.Duration());
                        finalSeq.Play();
                    }
                    // All block sequences start together, each holding its own delay.
                    fullSeq.Insert(0, seq);
                    wrapper.StartFallAction();
                }
                // The node ends and the mask turns off when every fall is done.
                fullSeq.Play().OnComplete(() => { SetBlockMask(false); node.SetEnd(); });
                AudioManager.Instance.Play(AudioType.Audio_BlockFall);
            }
            else
            {
                // With nothing to drop the node ends at once.
                Debug.Log("have no fall block");
                node.SetEnd();
            }
        }

        #region PlaceWrapper&RefreshBlock

        /// <summary>
        /// can only call this method to refresh all objects
        /// </summary>
        /// <param name="coord"></param>
        public void RefreshCoordinate(Coordinate coord)
        {
            // Redraws the overlay first, then the block wrapper.
            RefreshPanBlock(coord);
            RefreshBlock(coord);
        }
        /// <summary>
        /// Only called in refresh ,To handle the wrapper and block belongs to only one partner every time.
        /// If we call this method we must check the destination Itself,Which means if we want to assign some wrapper to another place.
        /// We must call Refresh Immediately
        /// </summary>
        /// <param name="wrapper"></param>
        /// <param name="coord"></param>
        public void PlaceWrapper(PuzzleBlockWrapper wrapper, Coordinate coord)
        {
            // Keeps one wrapper per slot. Placing the wrapper already there does nothing, and a
            // displaced occupant is deactivated and queued for removal with BlocksManager. An
            // active wrapper's old slot is cleared when it moves, and placing null empties the
            // slot after retiring its occupant.
            if (!CoreUtility.ValidCoordinate(coord))
            {
                GameDebug.LogError("Error Assign Wrapper , Please Check");
                return;
            }
            PuzzleBlockWrapper current = this[coord];
            if (current == wrapper)
            {
                return;
            }
            if (current != null)
            {
                current.IsActive = false;
                BlocksManager.AddRemoveWrapperList(current);
            }
            m_blockWrapperArray[coord.x, coord.y] = wrapper;
            if (wrapper != null)
            {
                // The old slot is cleared only if the wrapper was active at a valid, different
                // coordinate.
                if (wrapper.IsActive && CoreUtility.ValidCoordinate(wrapper.Coord) && coord != wrapper.Coord)
                {
                    m_blockWrapperArray[wrapper.Coord.x, wrapper.Coord.y] = null;
                }
                wrapper.SetCoord(coord);
                wrapper.IsActive = true;
            }
        }

        /// <summary>
        /// Stores the overlay reference and snaps the object to its cell; null just clears the
        /// slot.
        /// </summary>
        public void PlacePanBlockImg(Image img, Coordinate coord)
        {
            m_panBlockArray[coord.x, coord.y] = img;
            if (img != null)
            {
                img.transform.localPosition = (Vector3)CoreUtility.CoordinateToPosition(coord);
            }
        }

        public void PlaceTransporterObj(GameObject obj, Coordinate coord)
        {
            m_TransporterArray[coord.x, coord.y] = obj;
            if (obj != null)
            {
                obj.transform.localPosition = (Vector3)CoreUtility.CoordinateToPosition(coord);
            }
        }

        /// <summary>
        /// Re-snaps an overlay to its cell after the cell layout has moved.
        /// </summary>
        public void RefreshPanBlockImgPosition(Coordinate coord)
        {
            Image img = m_panBlockArray[coord.x, coord.y];
            if (img != null)
            {
                img.transform.localPosition = (Vector3)CoreUtility.CoordinateToPosition(coord);
            }
        }

        /// <summary>
        /// Refresh the pan and specified block according to block reference
        /// </summary>
        /// <param name="coord"></param>
        public void RefreshBlock(Coordinate coord)
        {
            // Makes the view at coord match the model. An invalid coordinate is logged but
            // processing continues.
            if (!CoreUtility.ValidCoordinate(coord))
            {
                GameDebug.LogError("Error Assign Wrapper , Please Check");
            }
            CoreBlock block = m_pan[coord];
            if (block == null)
            {
                // No block: the wrapper is removed only if it belongs to this cell, i.e. its
                // BlockCoord equals coord.
                if (this[coord] != null && this[coord].BlockCoord == coord)
                {
                    RemoveWrapper(this[coord]);
                }
                return;
            }
            PuzzleBlockWrapper wrapper = block.Wrapper;
            // A block with no wrapper gets a new one, after any stale wrapper owning this cell is
            // removed.
            if (wrapper == null)
            {
                if (this[coord] != null && this[coord].BlockCoord == coord)
                {
                    RemoveWrapper(this[coord]);
                }
                wrapper = GenerateWrapper(block);
                PlaceWrapper(wrapper, coord);
                wrapper.Refresh();
            }
            else if (block.Data.Prefab == wrapper.PrefabName)
            {
                // Same prefab: re-seat if needed, then refresh face, content and position.
                if (wrapper.Coord != coord)
                {
                    PlaceWrapper(wrapper, coord);
                }
                wrapper.RefreshIsNoFace();
                wrapper.Refresh();
                wrapper.RefreshPosition();
            }
            else
            {
                // Different prefab: the old wrapper is replaced by a fresh one.
                RemoveWrapper(wrapper);
                wrapper = GenerateWrapper(block);
                PlaceWrapper(wrapper, coord);
                wrapper.Refresh();
            }
        }

        /// <summary>
        /// Multi-life blocks copy their next life stage's data into their existing data object.
        /// </summary>
        public void RefreshBlockDataAfterEliminate(CoreBlock block)
        {
            if (CoreDefine.IsMutilLifeBlock(block.ID))
            {
                int nextId = CoreDefine.GetNextIdAfterEliminate(block.ID);
                BlockInstanceData nextData = BlockInstanceDataManager.Instance.GetData(nextId);
                block.Data.CopyDataFrom(nextData);
            }
        }

        /// <summary>
        /// Despawns the overlay for Empty, Normal and Wall cells. Otherwise it creates the overlay
        /// on demand and sets its sprite from the pan data name.
        /// </summary>
        public void RefreshPanBlock(Coordinate coord)
        {
            Image img = m_panBlockArray[coord.x, coord.y];
            CorePanBlock panBlock = m_pan.PanBlockArray[coord.x, coord.y];
            if (panBlock.Type == PanBlockType.Empty || panBlock.Type == PanBlockType.Normal || panBlock.Type == PanBlockType.Wall)
            {
                if (img != null)
                {
                    AssetManager.Instance.DeSpawn(img.gameObject);
                    m_panBlockArray[coord.x, coord.y] = null;
                }
            }
            else
            {
                string spriteName = panBlock.PanData.Name;
                // Juice plays its appear effect only when the overlay is first created.
                if (CoreDefine.IsJuice(panBlock.ID))
                {
                    if (img == null)
                    {
                        JuiceManager.PlayJuiceAppearFx(coord);
                    }
                }
                else if (CoreDefine.IsPanRoll(panBlock.ID))
                {
                    // Roll cells take their sprite from the roll manager, which tracks the current
                    // side.
                    spriteName = PanRollManager.GetCurrentPanSpriteName(coord);
                }

                if (img == null)
                {
                    Vector3 localPosition = (Vector3)CoreUtility.CoordinateToPosition(coord);
                    GameObject go = AssetManager.Instance.LoadInstance(BlockBGName, PanBlockRoot.transform, localPosition, Vector3.zero, Vector3.one);
                    m_panBlockArray[coord.x, coord.y] = go.GetComponent<Image>();
                    img = m_panBlockArray[coord.x, coord.y];
                }
                img.sprite = SpriteUtility.GetSprite(spriteName);
            }
        }

        /// <summary>
        /// Paints one cell of the mask texture with the transparent pixels (mask true) or the
        /// background pixels (false) and uploads it. The pixel arrays exist only for moving pans,
        /// as set in InitPanBg.
        /// </summary>
        public void SetPanBgMsdk(Coordinate coord, bool bemask)
        {
            if (coord != null)
            {
                Sprite tempSprite = PanMask.sprite;
                int beginX = coord.x * CoreDefine.BLOCKLENTH;
                int beginY = coord.y * CoreDefine.BLOCKLENTH;
                if (bemask)
                {
                    tempSprite.texture.SetPixels(beginX, beginY, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH, m_MaskColor);
                    tempSprite.texture.Apply();
                }
                else
                {
                    tempSprite.texture.SetPixels(beginX, beginY, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH, m_UnMaskColor);
                    tempSprite.texture.Apply();
                }
            }
        }

        /// <summary>
        /// Pixel blocks for SetPanBgMsdk, one cell each.
        /// </summary>
        Color[] m_MaskColor;
        Color[] m_UnMaskColor;
        #endregion

        #endregion

        #region Update

        /// <summary>
        /// Per-frame order: the timer fires first so nodes ended this frame are seen by the state
        /// machine, then items update, then the current state reasons (may transition) and acts,
        /// and finally the roll manager updates.
        /// </summary>
        private void Update()
        {
            m_timer.Update();
            ProperManager.Update();
            m_fsm.CurrentState.Reason(this);
            m_fsm.CurrentState.Act(this);
            PanRollManager.Update();
        }

        /// <summary>
        /// Converts a cell to world space through the pan root; the overload adds an offset in the
        /// pan's local space first.
        /// </summary>
        public Vector3 CoordinateToWorldPosition(Coordinate coord)
        {
            return PanMaskRoot.transform.TransformPoint((Vector3)CoreUtility.CoordinateToPosition(coord));
        }
        public Vector3 CoordinateToWorldPosition(Coordinate coord, Vector2 offset)
        {
            Vector2 pos = CoreUtility.CoordinateToPosition(coord);
            pos += offset;
            return PanMaskRoot.transform.TransformPoint(pos);
        }


        /// <summary>
        /// Converts a cell to the front FX root's local space, where effects are spawned.
        /// </summary>
        public Vector3 CoordinateToFXPostion(Coordinate coord)
        {
            Vector3 pos = CoordinateToWorldPosition(coord);
            return FXManager.FrontRoot.transform.InverseTransformPoint(pos);
        }

        /// <summary>
        /// Converts a position local to the moving block layer into FX space.
        /// </summary>
        public Vector3 BlockPosToFXPos(Vector3 pos)
        {
            Vector3 worldPos = moveVars.MoveBlock.transform.TransformPoint(pos);
            return FXManager.FrontRoot.transform.InverseTransformPoint(worldPos);
        }

        /// <summary>
        /// The next two helpers convert between world space and FX space.
        /// </summary>
        public Vector3 WorldPosToFXPostion(Vector3 worldPos)
        {
            return FXManager.FrontRoot.transform.InverseTransformPoint(worldPos);
        }

        public Vector3 FXPosToWorldPos(Vector3 fxPos)
        {
            return FXManager.FrontRoot.transform.TransformPoint(fxPos);
        }
        /// <summary>
        /// Wraps one command in a collect event.
        /// </summary>
        private void FireCollectCommand(CoreCommand command)
        {
            EliminateCollectArg arg = new EliminateCollectArg();
            arg.Commands.Add(command);
            PelviRio.Singleton<EventSystem>.Instance.FireEliminateCollectEvent(this, arg);
        }

        /// <summary>
        /// Sums the step times from n down to 0, each clamped between 0.2 × FallMaxSpeed and
        /// FallMaxSpeed. With the defaults, step 0 gives 0.13 and every later step the 0.026 floor,
        /// so the total is 0.13 + 0.026n. n = 3 gives 0.208, and n &lt; 0 gives 0.
        /// </summary>
        public float GetDuration(int n)
        {
            float total = 0;
            for (int i = n; i >= 0; i--)
            {
                total += Mathf.Clamp(-FallDump * i * i + FallMaxSpeed, FallMaxSpeed * 0.2f, FallMaxSpeed);
            }
            return total;
        }

        /// <summary>
        /// Closes a cascade while Running. It plays the combo effect, records the combo, and fires
        /// EliminateEnd with the skill command and switch flags, clearing those flags.
        /// </summary>
        public void EndFalling()
        {
            if (m_currentStage == PanStage.Running)
            {
                //Update Combo
                FXManager.PlayComboFX(CurrentCombo);
                PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.EliminateCombomMax = m_currentCombo;
                EliminateEndArg arg = new EliminateEndArg();
                CoreEliminateInfoCommand cmd = null;
                // When a rage skill fires, the command has one entry per normal block type, each
                // carrying SkillCostBlock as its count. Otherwise the spawner supplies the
                // command, given the rage manager's Used value.
                if (RageManager.FetchRageSkill())
                {
                    cmd = new CoreEliminateInfoCommand();
                    int skillId = GameConfigDataManager.Instance.SkillCostBlock;
                    var types = CoreDefine.GetNormalBlock();
                    for (int i = 0; i < types.Count; i++)
                    {
                        BlockEliminateInfo theInfo = new BlockEliminateInfo();
                        theInfo.attackType = CoreAttackType.Skill;
                        theInfo.count = skillId;
                        theInfo.type = types[i];
                        cmd.info.Add(theInfo);
                    }
                    Debug.Log("Perform Range !");
                }
                else
                {
                    cmd = m_pan.SkillSpawner.FetchCommands(RageManager.Used);
                }
                arg.Command = cmd;
                arg.IsSwtich = IsSwitch;
                arg.IsMoLiCanUseSkill = CanMoLiUseSkill;
                IsSwitch = false;
                RoundEnd = false;
                CanMoLiUseSkill = false;
                PelviRio.Singleton<EventSystem>.Instance.FireEliminateEndEvent(this, arg);
                // After the event, wrappers queued for removal are checked.
                BlocksManager.CheckWrapperRemoved();
            }
        }

        /// <summary>
        /// True only while the machine is idle.
        /// </summary>
        private bool CanUnLock()
        {
            if (m_fsm.CurrentStateID == (int)PSState.Idle)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called By Button to determine it's interactable;
        /// </summary>
        /// <returns></returns>
        public bool CanUseProper()
        {
            // Items can be used only while Running and idle, and not while another item is
            // running.
            if (m_currentStage == PanStage.Running && m_fsm.CurrentStateID == (int)PSState.Idle)
            {
                if (ProperManager.CurrentState != null && ProperManager.CurrentState.Stage == ProperStage.Running)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears any hint, then arms the move hint after HintTime and the belt hint after
        /// BeltHintTime.
        /// </summary>
        public void StartCheckHint()
        {
            UnHint();
            m_timer.AddTimerEvent(HintTime, Hint);
            m_timer.AddTimerEvent(BeltHintTime, HintBelt);
        }

        /// <summary>
        /// Must Call Only When the wrapper is Enter children mode
        /// </summary>
        /// <param name="wrapper"></param>
        public void RemoveWrapper(PuzzleBlockWrapper wrapper)
        {
            // Empties the slot only if this wrapper still owns it and is active; otherwise it logs
            // a duplicate. The object is removed either way, with blank wrappers going through
            // their own Remove.
            if (wrapper != null)
            {
                //先置空如果不用置空要比较是否相等
                if (CoreUtility.ValidCoordinate(wrapper.Coord) && wrapper == this[wrapper.Coord] && wrapper.IsActive)
                {
                    PlaceWrapper(null, wrapper.Coord);
                }
                else
                {
                    GameDebug.LogWarning("Duplicate wrapper, blockCoord:" + wrapper.Block.Coord.ToString() + " coord: " + wrapper.Coord);
                }
                if (CoreDefine.IsBlankBlock(wrapper.Block.ID))
                {
                    ((PuzzleBlockBlankWrapper)wrapper).Remove(false);
                }
                else
                {
                    wrapper.Remove(false);
                }
            }
        }
        /// <summary>
        /// Only called When Image move.
        /// </summary>
        /// <param name="coord"></param>
        public void RemoveWrapperAndBlock(Coordinate coord)
        {
            // Removes the block from the model, after its pre-removal checks, and then removes its
            // wrapper.
            PuzzleBlockWrapper wrapper = this[coord];
            if (wrapper != null)
            {
                m_pan.CheckBeforeRemove(wrapper.Block);
                m_pan.RemoveBlock(wrapper.Block);
                RemoveWrapper(wrapper);
            }
        }

        /// <summary>
        /// The new wrapper is registered with BlocksManager but not placed; callers place it.
        /// </summary>
        public PuzzleBlockWrapper GenerateWrapper(CoreBlock block)
        {
            BlockWrapperInitArg arg = new BlockWrapperInitArg();
            arg.Block = block;
            arg.PanScene = this;
            arg.Coord = block.Coord;
            PuzzleBlockWrapper wrapper = PuzzleBlockWrapper.Instantiate(arg);
            BlocksManager.AddGenerateWrapperList(wrapper);
            return wrapper;
        }

        /// <summary>
        /// Replaces the wrapper at the block's cell with a fresh one for that block.
        /// </summary>
        public void ChangeWrapper(CoreBlock block)
        {
            if (block == null)
            {
                Debug.LogWarning("Block is null ,please check !");
                return;
            }
            Coordinate coord = block.Coord;
            RemoveWrapper(this[coord]);
            PuzzleBlockWrapper wrapper = GenerateWrapper(block);
            PlaceWrapper(wrapper, coord);
        }

        /// <summary>
        /// Returns a wrapper only for falling blocks. Newly generated blocks always get a fresh
        /// one, others reuse theirs or get one if missing.
        /// </summary>
        private PuzzleBlockWrapper FetchWrapper(CoreBlock block)
        {
            PuzzleBlockWrapper wrapper = null;
            if (block == null)
            {
                return null;
            }
            if (block.State == BlockState.Falling)
            {
                if (m_pan.GeneratedBlocks.ContainsValue(block))
                {
                    wrapper = GenerateWrapper(block);
                }
                else if (block.Wrapper != null)
                {
                    wrapper = block.Wrapper;
                }
                if (wrapper == null)
                {
                    wrapper = GenerateWrapper(block);
                }
            }
            return wrapper;
        }

       

        /// <summary>
        /// Finds the first special view at coord and returns it only if it is not moving. A moving
        /// match returns null without looking further.
        /// </summary>
        public PuzzleSpecialBlock GetSpecialBlockWrapperNotInMoving(Coordinate coord)
        {
            PuzzleSpecialBlock specialBlock = null;
            for (int i = 0; i < m_specialWrappers.Count; i++)
            {
                if (m_specialWrappers[i].Block.Coord == coord)
                {
                    if (!m_specialWrappers[i].IsInMoving)
                    {
                        specialBlock = m_specialWrappers[i];
                    }
                    break;
                }
            }
            return specialBlock;
        }
        

        /// <summary>
        /// Currently plays the combo eliminate sound.
        /// </summary>
        private void PerformCombo()
        {
            PlayEliminateSound();
        }

        /// <summary>
        /// Score pending at one cell and the delay at which it is paid.
        /// </summary>
        public class ScoreInCoord
        {
            public Coordinate Coord;
            public float Delay;
            public int Score;

            public ScoreInCoord(Coordinate coord, float delay, int score)
            {
                Coord = coord;
                Delay = delay;
                Score = score;
            }
        }

        /// <summary>
        /// Scores merged per cell before they are paid.
        /// </summary>
        public class ScoreMap
        {
            /// <summary>
            /// delay is useful to identify two merged action. Coord by hash key.
            /// </summary>
            public Dictionary<Coordinate, ScoreInCoord> map = new Dictionary<Coordinate, ScoreInCoord>();

            public ScoreMap()
            {

            }

            /// <summary>
            /// Zero scores are ignored. A repeat cell adds to its score and keeps its first delay,
            /// so (c, 50, 0.2) then (c, 30, 0.5) pays 80 at 0.2 s.
            /// </summary>
            public void AddScore(Coordinate coord, int score, float delay)
            {
                if (score == 0)
                {
                    return;
                }
                if (map.ContainsKey(coord))
                {
                    map[coord].Score += score;
                }
                else
                {
                    ScoreInCoord scoreInCoord = new ScoreInCoord(coord, delay, score);
                    map.Add(scoreInCoord.Coord, scoreInCoord);
                }
            }
        }

        /// <summary>
        /// Ignore true makes EliminateCoordInfo use target scoring; Delay is when that score is
        /// paid.
        /// </summary>
        public class ScoreArg
        {
            public Coordinate Coord;
            public float Delay;
            public bool Ignore;

            public ScoreArg(Coordinate coord, float delay, bool ignore)
            {
                Coord = coord;
                Delay = delay;
                Ignore = ignore;
            }
        }

        #endregion
        #region AudioPlay
        /// <summary>
        /// The sound name is Audio_Eliminate followed by combo + 1, so combo 2 plays
        /// Audio_Eliminate3; with the clamp the suffix runs from 1 to 8.
        /// </summary>
        private void PlayEliminateSound()
        {
            string temp = (CurrentCombo + 1).ToString();
            string audioName = AudioType.Audio_Eliminate.ToString() + temp;
            AudioManager.Instance.Play(audioName);
        }
        /// <summary>
        /// Destroyed elements play their data's ElimSound according to their kind. A mole that
        /// survives plays Audio_Stun, and anything else passes an empty name.
        /// </summary>
        private void PlayExplodeSound(ICollectable block, bool isDestroy)
        {
            string audioName = string.Empty;
            if (isDestroy)
            {
                if (CoreDefine.IsBlock(block.ID))
                {
                    BlockInstanceData data = BlockInstanceDataManager.Instance.GetSafeData(block.ID);
                    audioName = data.ElimSound;
                }
                else if (CoreDefine.IsPanBlock(block.ID))
                {
                    PanBlockData data = PanBlockDataManager.Instance.GetSafeData(block.ID);
                    audioName = data.ElimSound;
                }
                else if (CoreDefine.IsBuff(block.ID))
                {
                    BlockBuffData data = BlockBuffDataManager.Instance.GetSafeData(block.ID);
                    audioName = data.ElimSound;
                }
                else if (CoreDefine.IsSpecial(block.ID))
                {
                    CoreBlockSpecialData data = BlockSpecialDataManager.Instance.GetSafeData(block.ID);
                    audioName = data.ElimSound;
                }
            }
            else
            {
                if (CoreDefine.IsMole(block.ID))
                {
                    audioName = AudioType.Audio_Stun.ToString();
                }
            }
            AudioManager.Instance.Play(audioName);
        }
        /// <summary>
        /// Plays the block's generate sound; non-block ids pass an empty name.
        /// </summary>
        private void PlayGenerateSound(CoreBlock block)
        {
            string audioName = string.Empty;
            if (CoreDefine.IsBlock(block.ID))
            {
                BlockInstanceData data = BlockInstanceDataManager.Instance.GetSafeData(block.ID);
                audioName = data.GenSound;
            }
            AudioManager.Instance.Play(audioName);
        }
        private void PlayGroupSwitchSound(SwitchType type)
        {
            AudioType audioName = AudioType.None;
            if (audioName != AudioType.None)
            {
                AudioManager.Instance.Play(audioName);
            }
        }
        #endregion

        #region SomeEffects
        /// <summary>
        /// Shows every envelope flash and, for two seconds, the skill banner in the current
        /// language with the fever sound. The flashes stay on until StopEnvelopFlash.
        /// </summary>
        private void PlayEnvelopFlash()
        {
            for (int i = 0; i < m_flashObjs.Count; i++)
            {
                m_flashObjs[i].SetActive(true);
            }
            Sequence seq = DOTween.Sequence();
            if (GameUtility.GetLanguageType() == LanguageType.EN)
            {
                AOYI_EN.SetActive(true);
            }
            else
            {
                AOYI.SetActive(true);
            }
            AudioManager.Instance.Play(AudioType.Audio_Fever);
            // The language is checked again on hide, so the same banner is turned off.
            seq.AppendInterval(2).OnComplete(() =>
            {
                if (GameUtility.GetLanguageType() == LanguageType.EN)
                {
                    AOYI_EN.SetActive(false);
                }
                else
                {
                    AOYI.SetActive(false);
                }
            });
        }


        /// <summary>
        /// Shows or hides the shield flashes; showing them also turns the boss flashes off.
        /// </summary>
        public void PlayShieldFlash(bool isPlay)
        {
            for (int i = 0; i < m_shieldObjs.Count; i++)
            {
                m_shieldObjs[i].SetActive(isPlay);
            }
            if (isPlay)
            {
                PlayBossSkillFlash(false);
            }
        }


        /// <summary>
        /// Shows or hides the boss flashes on every envelope piece.
        /// </summary>
        public void PlayBossSkillFlash(bool isPlay)
        {
            for (int i = 0; i < m_bossFlashObjs.Count; i++)
            {
                m_bossFlashObjs[i].SetActive(isPlay);
            }
        }

        /// <summary>
        /// Hides the envelope flashes when the player skill ends.
        /// </summary>
        private void StopEnvelopFlash()
        {
            for (int i = 0; i < m_flashObjs.Count; i++)
            {
                m_flashObjs[i].SetActive(false);
            }
        }

        /// <summary>
        /// Shows or hides the item flashes with the item highlight.
        /// </summary>
        private void PlayPropersFlash(bool isPlay)
        {
            for (int i = 0; i < m_PropersFlashObjs.Count; i++)
            {
                m_PropersFlashObjs[i].SetActive(isPlay);
            }
        }


        /// <summary>
        /// Highlights the cells in ValidMatchPair slots 0 to 2 that are set, and marks m_isHint so
        /// UnHint undoes them.
        /// </summary>
        private void Hint()
        {
            CoreBlock[] pair = m_pan.ValidMatchPair;
            m_isHint = true;
            if (pair[0] != null)
            {
                this[pair[0].Coord].Hint();
            }
            if (pair[1] != null)
            {
                this[pair[1].Coord].Hint();
            }
            if (pair[2] != null)
            {
                this[pair[2].Coord].Hint();
            }
        }

        /// <summary>
        /// Undoes a shown hint, or cancels a pending one, and always stops belt hints.
        /// </summary>
        public void UnHint()
        {
            if (m_isHint)
            {
                CoreBlock[] pair = m_pan.ValidMatchPair;
                m_isHint = false;
                if (pair[0] != null)
                {
                    this[pair[0].Coord].UnHint();
                }
                if (pair[1] != null)
                {
                    this[pair[1].Coord].UnHint();
                }
                if (pair[2] != null)
                {
                    this[pair[2].Coord].UnHint();
                }
            }
            else
            {
                // No hint is showing, so the pending Hint timer is removed instead.
                m_timer.RemoveTimerEvent(Hint);
            }
            UnHintBelt();
        }

        /// <summary>
        /// Runs markers along every belt loop in world space and schedules itself again after
        /// BeltHintTime. Pans without belts return at once.
        /// </summary>
        private void HintBelt()
        {
            if (m_pan.BeltManager.BlockExtraDic.Count == 0)
            {
                return;
            }
            List<List<Vector3>> hintPath = new List<List<Vector3>>();
            for (int i = 0; i < m_pan.BeltManager.Circle.Count; i++)
            {
                List<Vector3> hints = new List<Vector3>();
                Dictionary<Coordinate, CoreBlockExtra> dic = m_pan.BeltManager.Circle[i];
                foreach (KeyValuePair<Coordinate, CoreBlockExtra> pair in dic)
                {
                    Coordinate coord = pair.Key;
                    Vector3 pos = CoordinateToWorldPosition(coord);
                    hints.Add(pos);
                }
                hintPath.Add(hints);
            }
            for (int i = 0; i < m_pan.BeltManager.Circle.Count; i++)
            {
                List<Vector3> loop = hintPath[i];
                // Each loop is closed by repeating its first point.
                loop.Add(loop[0]);
                Sequence seq = DOTween.Sequence();
                GameObject hintObj0 = AssetManager.Instance.LoadInstance("Pre_BeltHint",
                FXManager.FrontRoot.transform, Vector3.zero,Vector3.zero,Vector3.one);
                GameObject hintObj1 = AssetManager.Instance.LoadInstance("Pre_BeltHint",
                FXManager.FrontRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);
                GameObject hintObj2 = AssetManager.Instance.LoadInstance("Pre_BeltHint",
                    FXManager.FrontRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);
                // Markers start rotated 90° when the first step's y change exceeds its x change,
                // so an upward step (0, 1) gives 90°.
                Vector3 dir = loop[1] - loop[0];
                Quaternion quan = Quaternion.identity;
                if (dir.y > dir.x)
                {
                    quan = Quaternion.Euler(0, 0, 90);
                }
                else
                {
                    quan = Quaternion.Euler(0, 0, 0);
                }
                hintObj0.transform.position = loop[0];
                hintObj1.transform.position = loop[0];
                hintObj2.transform.position = loop[0];
                hintObj0.transform.localRotation = quan;
                hintObj1.transform.localRotation = quan;
                hintObj2.transform.localRotation = quan;
                // Three markers per loop start 0, 0.05 and 0.07 s apart and take 0.1 s per point.
                // A loop of 8 cells plus the closing point runs 0.9 s.
                Tweener t1 = hintObj0.transform.DOPath(loop.ToArray(), loop.Count * 0.1f, PathType.Linear, PathMode.TopDown2D, 10)
                    .SetLookAt(0)
                    .SetEase(Ease.Linear).OnComplete(() => { });
                Tweener t2 = hintObj1.transform.DOPath(loop.ToArray(), loop.Count * 0.1f, PathType.Linear, PathMode.TopDown2D, 10).SetDelay(0.05f)
                    .SetLookAt(0)
                    .SetEase(Ease.Linear).OnComplete(() => { });
                Tweener t3 = hintObj2.transform.DOPath(loop.ToArray(), loop.Count * 0.1f, PathType.Linear, PathMode.TopDown2D, 10).SetDelay(0.07f)
                    .SetLookAt(0)
                    .SetEase(Ease.Linear).OnComplete(() => { });
                seq.Join(t1);
                seq.Join(t2);
                seq.Join(t3);
                // On completion the markers are despawned and the sequence removes itself from the
                // list.
                seq.Play().OnComplete(() =>
                {
                    AssetManager.Instance.DeSpawn(hintObj0);
                    AssetManager.Instance.DeSpawn(hintObj1);
                    AssetManager.Instance.DeSpawn(hintObj2);
                    m_beltHintSeq.Remove(seq);
                });
                m_beltHintSeq.Add(seq);
            }
            m_timer.AddTimerEvent(BeltHintTime, HintBelt);
        }

        private void UnHintBelt()
        {
            if (m_beltHintSeq.Count != 0)
            {
                // Kill(true) completes each sequence, whose completion callback removes it from
                // the list, so the loop shrinks to empty.
                while (m_beltHintSeq.Count > 0)
                {
                    m_beltHintSeq[0].Kill(true);
                }
                m_beltHintSeq.Clear();
            }
            // Also cancels the next scheduled belt hint.
            m_timer.RemoveTimerEvent(HintBelt);
        }

        /// <summary>
        /// Destroys the overlay object and clears its slot.
        /// </summary>
        public void RemovePanBlock(Coordinate coord)
        {
            Image img = m_panBlockArray[coord.x, coord.y];
            if (img != null)
            {
                Destroy(img.gameObject);
                m_panBlockArray[coord.x, coord.y] = null;
            }
        }

        #endregion

        #region Unity Interaction

        /// <summary>
        /// Raises or lowers the pan for item use. In tutorials the highlight can be turned off but
        /// not on.
        /// </summary>
        public void ProperHighLightPan(bool ishighlight)
        {
            if (!IsTutorial || !ishighlight)
            {
                CanvasHighLight(ishighlight);
                ProperPanMask.enabled = ishighlight;
                PlayPropersFlash(ishighlight);
            }
        }

        /// <summary>
        /// Raised orders put the pan, blocks and effects at 15 to 25; the normal orders are −5 to
        /// 2.
        /// </summary>
        private void CanvasHighLight(bool ishighlight)
        {
            if (ishighlight)
            {
                PanCanvas.sortingOrder = 18;
                BlockCanvas.sortingOrder = 20;
                PanRootCanvas.sortingOrder = 15;
                FXFrontCanvas.sortingOrder = 25;
            }
            else
            {
                PanCanvas.sortingOrder = -2;
                BlockCanvas.sortingOrder = 0;
                PanRootCanvas.sortingOrder = -5;
                FXFrontCanvas.sortingOrder = 2;
            }
        }

        /// <summary>
        /// Turns the mask image on or off.
        /// </summary>
        public void SetBlockMask(bool show)
        {
            PanMask.enabled = show;
        }

        public bool IsBlockValidType(BlockType type)
        {
            return m_ValidOnBattleType.Contains(type);
        }

        #endregion
        #region Block Interactable


        /// <summary>
        /// A null event argument restarts as a non-first reset.
        /// </summary>
        private void HandleResetGame(object sender, ResetGamePuzzleArg e)
        {
            if (e != null)
            {
                this.Restart(e.IsFirstReset);
            }
            else
            {
                this.Restart(false);
            }
        }


        /// <summary>
        /// Applies click items: Fan, LuckStar and FiveBlock act only in Idle and on allowed
        /// tutorial cells. The click event fires in every case.
        /// </summary>
        public void Click(ICollectable block)
        {
            Coordinate coord = block.Coord;
            if (m_fsm.CurrentStateID == (int)PSState.Idle)
            {
                if (!m_isTutorial || (m_isTutorial && m_tutorialValidCoords.Contains(block.Coord)))
                {
                    if (ProperManager.InProperReady)
                    {
                        if (ProperManager.ProperType == BlockProperType.Fan)
                        {
                            ProperManager.PerformFanProper(coord);
                        }
                        else if (ProperManager.ProperType == BlockProperType.LuckStar)
                        {
                            ProperManager.PerformLuckStar(coord);
                        }
                        else if (ProperManager.ProperType == BlockProperType.FiveBlock)
                        {
                            ProperManager.PerformFiveStar(coord);
                        }
                    }
                }
            }
            BlockClickArg arg = new BlockClickArg();
            arg.coord = coord;
            PelviRio.Singleton<EventSystem>.Instance.FireBlockClickEvent(this, arg);
        }

        /// <summary>
        /// A pick is accepted only with no current pick, a pickable cell and Idle. If a chosen
        /// neighbour exists, TrySwitch starts the switch; otherwise this cell becomes chosen and
        /// picked.
        /// </summary>
        public void Pick(CoreBlock block)
        {
            Coordinate coord = block.Coord;
            if (m_pickedWrapper == null && Pan.CanPick(coord) && m_fsm.CurrentStateID == (int)PSState.Idle)
            {
                if (!IsTutorial || (IsTutorial && m_tutorialValidCoords.Contains(block.Coord)))
                {
                    if (TrySwitch(coord))
                    {
                        m_pickedWrapper = null;
                        UnChooseBlock();
                    }
                    else
                    {
                        // A missing wrapper is created from the model first; with no block the
                        // pick is dropped.
                        m_pickedWrapper = this[coord];
                        if (m_pickedWrapper == null)
                        {
                            if (Pan[coord] != null)
                            {
                                RefreshBlock(coord);
                                m_pickedWrapper = this[coord];
                            }
                            else
                            {
                                return;
                            }
                        }
                        m_pickedWrapper.Pick();
                        ChooseBlock(this[coord]);
                    }
                    UnHint();
                }
            }
        }

        /// <summary>
        /// Releases the picked wrapper and restarts hints if idle outside a tutorial. The chosen
        /// cell remains, which is what lets a following Pick switch with it.
        /// </summary>
        public void UnPick()
        {
            if (m_pickedWrapper != null)
            {
                m_pickedWrapper.UnPick();
                m_pickedWrapper = null;
            }
            if (m_fsm.CurrentStateID == (int)PSState.Idle && !IsTutorial)
            {
                StartCheckHint();
            }
        }

        /// <summary>
        /// Choosing the cell that is already chosen does nothing; otherwise the old choice is
        /// cleared first.
        /// </summary>
        public void ChooseBlock(PuzzleBlockWrapper node)
        {
            if (m_chooseCoord == node.Block.Coord)
            {
                return;
            }
            UnChooseBlock();
            m_chooseCoord = node.Block.Coord;
            node.ChooseBlock();
            FXManager.PlayBlockChooseFX(node.Block.Coord);
        }

        /// <summary>
        /// Refreshes and releases the chosen wrapper if it still exists, then hides the choose
        /// effect.
        /// </summary>
        public void UnChooseBlock()
        {
            if (m_chooseCoord != Coordinate.Default && this[m_chooseCoord] != null)
            {
                this[m_chooseCoord].Refresh();
                this[m_chooseCoord].UnChooseBlock();
            }
            m_chooseCoord = Coordinate.Default;
            FXManager.HideBlockChooseFX();
        }

        /// <summary>
        /// Switches from the chosen cell to a valid neighbour while Running, when the pan allows
        /// the target and the item state allows switching. It returns whether a switch started.
        /// </summary>
        public bool TrySwitch(Coordinate to)
        {
            bool valid = false;
            if (m_currentStage == PanStage.Running && m_chooseCoord != Coordinate.Default)
            {
                Coordinate from = m_chooseCoord;
                if (CoreUtility.ValidCoordinate(to) && CoreUtility.IsNextToCoordinate(from, to) && m_pan.CanSwitch(to)
                    && ProperManager.CanSwitchBlock())
                {
                    if (!m_isTutorial || (m_isTutorial && m_tutorialValidCoords.Contains(to)))
                    {
                        PuzzleBlockWrapper wrapper = this[to];
                        TrySwitchTwoWrapper(this[m_chooseCoord], wrapper, SwitchStage.Switching);
                        // The machine enters Switching after the switch animation has started.
                        m_fsm.PerformTransition(new PSToSwitchTransition(), this);
                        valid = true;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Resets the combo and notifies the pan, skill and rage managers of the round end, then
        /// fires PanRoundEnd.
        /// </summary>
        public void HandleRoundEnd()
        {
            m_currentCombo = 0;
            m_pan.RoundEnd();
            SkillManager.RoundEnd();
            RageManager.RoundEnd();
            RoundEnd = false;
            PelviRio.Singleton<EventSystem>.Instance.FirePanRoundEndEvent(this, null);
        }

        /// <summary>
        /// Hints are cleared while the enemy moves.
        /// </summary>
        private void HandleEnterEnemyMove(object sender, EnterEnemyMoveArg e)
        {
            UnHint();
        }

        /// <summary>
        /// The battle sender is stored and the tutorial flag set before AtStart.
        /// </summary>
        private void HandleBattleInit(object sender, BattleInitArg e)
        {
            BattleMain main = sender as BattleMain;
            m_isTutorial = e.IsTutorial;
            AtStart(e.LevelData, 0, main);
        }

        /// <summary>
        /// After battle init, the pan settles through the normal idle decision.
        /// </summary>
        private void HandlerBattleInitEnd(object sender, System.EventArgs e)
        {
            PerformBeforeIdle();
        }

        /// <summary>
        /// Starts skill spawning only if the skill node is not already Ready, then arms it and
        /// loads the skill.
        /// </summary>
        private void HandleSkillToPanEvent(object sender, SkillToPanEventArg e)
        {
            PelviRio.GameDebug.Log("Handle Skill to pan");
            if (m_checkNodes[CheckTag.SkillCheck].Status != CheckNodeStatus.Ready)
            {
                SkillManager.StartSkillSpawn(SkillDataManager.Instance.GetData(e.Info.SkillID));
            }
            m_checkNodes[CheckTag.SkillCheck].SetReady(BlockSwitched);
            SkillManager.LoadSkill(e);
        }

        /// <summary>
        /// Enemy block skills of type TurnBlock light the boss flashes in advance.
        /// </summary>
        private void HandleSkillReadyToPan(object sender, SkillReadyToPanArg arg)
        {
            if (arg.Atker.CharGroup == CharacterGroup.Enemy)
            {
                if (arg.skill.Type == SkillType.Block)
                {
                    BlockSkillData data = BlockSkillDataManager.Instance.GetData(arg.skill.TypeArg1);
                    if (data != null)
                    {
                        if (data.SkillType == BSType.TurnBlock)
                        {
                            PlayBossSkillFlash(true);
                        }
                    }
                }
            }
        }

        private void StopBossFlash(System.Object obj, System.EventArgs arg)
        {
            PlayBossSkillFlash(false);
        }
        /// <summary>
        /// Flashes the envelope when a player skill starts, and stops it and finishes the skill
        /// when it ends.
        /// </summary>
        private void HandlerPlayerSkillStateChange(object sender, PlayerSkillStateArg arg)
        {
            if (arg.IsEnd)
            {
                GameDebug.Log("Skill End!");
                SkillManager.FinishPlaySkill();
                StopEnvelopFlash();
            }
            else
            {
                GameDebug.Log("Skill Start");
                PlayEnvelopFlash();
            }
        }

        /// <summary>
        /// Arms the check nodes once per round, only while locked. The turn's switch flag is stored
        /// first so every node is readied with it.
        /// </summary>
        private void HandleBattleTurnEnd(object sender, BattleTurnEndArg e)
        {
            if (!RoundEnd && m_fsm.CurrentStateID == (int)PSState.Lock)
            {
                RoundEnd = true;
                m_blockSwitched = e.IsThisTurnSwitch;
                ResetCheckNodesReady();
            }
        }

        /// <summary>
        /// Arms the first last-bonus stage.
        /// </summary>
        private void HandleLastBonus(object sender, EnterLastBonusArg arg)
        {
            Debug.Log("Enter Lst bonus");
            m_checkNodes[CheckTag.LastBonus].SetReady(BlockSwitched);
        }

        /// <summary>
        /// Leaves tutorial mode, drops the allowed cells and starts hints.
        /// </summary>
        private void HandlerTutorialEnd(object sender, TutorialEndArg arg)
        {
            Debug.Log("Tutorial End");
            m_isTutorial = false;
            m_tutorialValidCoords.Clear();
            StartCheckHint();
        }

        /// <summary>
        /// Refreshes item counts in the item manager.
        /// </summary>
        public void HandlerItemCount(System.Object obj, System.EventArgs arg)
        {
            ProperManager.HandleRefreshCount();
        }

        /// <summary>
        /// Loads the chosen item into the item manager.
        /// </summary>
        private void HandlerBlockProper(object sender, BlockProperArg arg)
        {
            ProperManager.LoadProper(arg.Proper, arg.Item);
        }

        /// <summary>
        /// Shield build and destroy events show or hide the shield flashes.
        /// </summary>
        private void HandleShieldBuild(System.Object obj, System.EventArgs arg)
        {
            PlayShieldFlash(true);
        }

        private void HandleShieldDestory(System.Object obj, System.EventArgs arg)
        {
            PlayShieldFlash(false);
        }

        /// <summary>
        /// Only logs when leaving the battle scene.
        /// </summary>
        private void HandleLeaveBattle(System.Object obj, ChangeSceneArg arg)
        {
            if (arg.From == Level.Battle)
            {
                Debug.Log("Despawn All");
            }
        }

        /// <summary>
        /// Plays the sad emotion on every wrapper, ends the stage and records a failure if needed.
        /// </summary>
        private void HandleBattlePlayBlockHappy(System.Object obj, System.EventArgs arg)
        {
            foreach (var wrapper in m_blockWrapperArray)
            {
                if (wrapper != null)
                {
                    wrapper.PlayEmotion(EmotionType.Emotion_Sad);
                }
            }
            CurrentStage = PanStage.End;
            CheckRecordFailCount();
        }

        /// <summary>
        /// Same handling on battle failure: sad emotion, stage End and failure record.
        /// </summary>
        private void HandleBattleFailed(System.Object obj, System.EventArgs arg)
        {
            foreach (var wrapper in m_blockWrapperArray)
            {
                if (wrapper != null)
                {
                    wrapper.PlayEmotion(EmotionType.Emotion_Sad);
                }
            }
            CurrentStage = PanStage.End;
            CheckRecordFailCount();
        }
        /// <summary>
        /// 记录挑战总次数
        /// </summary>
        private void CheckRecordFailCount()
        {
            // Counts a failure only while the last level is being played, and writes level data to
            // disk immediately.
            if (GameManager.Instance.IsPlayingLastLevel())
            {
                Singleton<UserDataManager>.Instance.UserLevelData.IncreaseFailCount();
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.LevelData);
            }
        }
        private void HandlerBattleEnd(System.Object obj, ShowGameEndArg arg)
        {

        }

        #region Event
        /// <summary>
        /// Subscribes every handler. It unsubscribes first so a second call cannot double them.
        /// </summary>
        private void RegistEvent()
        {
            UnRegistEvent();
            PelviRio.Singleton<EventSystem>.Instance.BattleInitHandler += new System.EventHandler<BattleInitArg>(HandleBattleInit);
            PelviRio.Singleton<EventSystem>.Instance.BattleInitEndHandler += new System.EventHandler(HandlerBattleInitEnd);
            PelviRio.Singleton<EventSystem>.Instance.ResetGamePuzzleHandler += new System.EventHandler<ResetGamePuzzleArg>(HandleResetGame);
            PelviRio.Singleton<EventSystem>.Instance.EnterEnemyMoveHandler += new System.EventHandler<EnterEnemyMoveArg>(HandleEnterEnemyMove);
            PelviRio.Singleton<EventSystem>.Instance.SkillToPanEventHandler += new System.EventHandler<SkillToPanEventArg>(HandleSkillToPanEvent);
            PelviRio.Singleton<EventSystem>.Instance.LastBonusHandler += new System.EventHandler<EnterLastBonusArg>(HandleLastBonus);
            PelviRio.Singleton<EventSystem>.Instance.BattleTurnEndHandler += new System.EventHandler<BattleTurnEndArg>(HandleBattleTurnEnd);
            PelviRio.Singleton<EventSystem>.Instance.TutorialEndHandler += new System.EventHandler<TutorialEndArg>(HandlerTutorialEnd);
            PelviRio.Singleton<EventSystem>.Instance.PlayerSkillStateHandler += new System.EventHandler<PlayerSkillStateArg>(HandlerPlayerSkillStateChange);
            PelviRio.Singleton<EventSystem>.Instance.BlockProperHandler += new System.EventHandler<BlockProperArg>(HandlerBlockProper);
            PelviRio.Singleton<EventSystem>.Instance.RefreshBattleItemHandler += new System.EventHandler(HandlerItemCount);
            PelviRio.Singleton<EventSystem>.Instance.BattleShieldDestroyHandler += new System.EventHandler(HandleShieldDestory);
            PelviRio.Singleton<EventSystem>.Instance.BattleShieldBuildHandler += new System.EventHandler(HandleShieldBuild);
            PelviRio.Singleton<EventSystem>.Instance.ChangeSceneHandler += new System.EventHandler<ChangeSceneArg>(HandleLeaveBattle);
            PelviRio.Singleton<EventSystem>.Instance.SkillReadyToPanHandler += new System.EventHandler<SkillReadyToPanArg>(HandleSkillReadyToPan);
            PelviRio.Singleton<EventSystem>.Instance.BattleFailHandler += new System.EventHandler(HandleBattleFailed);
            PelviRio.Singleton<EventSystem>.Instance.BattlePlayBlockHappyHandler += new System.EventHandler(HandleBattlePlayBlockHappy);
            PelviRio.Singleton<EventSystem>.Instance.BattleStopBossFlashHandler += new System.EventHandler(this.StopBossFlash);
        }

        /// <summary>
        /// Each −= builds a new delegate for the same method and target, which delegate equality
        /// matches, so the earlier subscription is removed. The bat manager's events are dropped
        /// here too.
        /// </summary>
        private void UnRegistEvent()
        {
            if (PelviRio.Singleton<EventSystem>.Instance != null)
            {
                PelviRio.Singleton<EventSystem>.Instance.EnterEnemyMoveHandler -= new System.EventHandler<EnterEnemyMoveArg>(HandleEnterEnemyMove);
                PelviRio.Singleton<EventSystem>.Instance.ResetGamePuzzleHandler -= new System.EventHandler<ResetGamePuzzleArg>(HandleResetGame);
                PelviRio.Singleton<EventSystem>.Instance.BattleInitHandler -= new System.EventHandler<BattleInitArg>(HandleBattleInit);
                PelviRio.Singleton<EventSystem>.Instance.BattleInitEndHandler -= new System.EventHandler(HandlerBattleInitEnd);
                PelviRio.Singleton<EventSystem>.Instance.SkillToPanEventHandler -= new System.EventHandler<SkillToPanEventArg>(HandleSkillToPanEvent);
                PelviRio.Singleton<EventSystem>.Instance.LastBonusHandler -= new System.EventHandler<EnterLastBonusArg>(HandleLastBonus);
                PelviRio.Singleton<EventSystem>.Instance.TutorialEndHandler -= new System.EventHandler<TutorialEndArg>(HandlerTutorialEnd);
                PelviRio.Singleton<EventSystem>.Instance.BattleTurnEndHandler -= new System.EventHandler<BattleTurnEndArg>(HandleBattleTurnEnd);
                PelviRio.Singleton<EventSystem>.Instance.PlayerSkillStateHandler -= new System.EventHandler<PlayerSkillStateArg>(HandlerPlayerSkillStateChange);
                PelviRio.Singleton<EventSystem>.Instance.BlockProperHandler -= new System.EventHandler<BlockProperArg>(HandlerBlockProper);
                PelviRio.Singleton<EventSystem>.Instance.RefreshBattleItemHandler -= new System.EventHandler(HandlerItemCount);
                PelviRio.Singleton<EventSystem>.Instance.BattleShieldDestroyHandler -= new System.EventHandler(HandleShieldDestory);
                PelviRio.Singleton<EventSystem>.Instance.BattleShieldBuildHandler -= new System.EventHandler(HandleShieldBuild);
                PelviRio.Singleton<EventSystem>.Instance.ChangeSceneHandler -= new System.EventHandler<ChangeSceneArg>(HandleLeaveBattle);
                PelviRio.Singleton<EventSystem>.Instance.SkillReadyToPanHandler -= new System.EventHandler<SkillReadyToPanArg>(HandleSkillReadyToPan);
                PelviRio.Singleton<EventSystem>.Instance.BattleFailHandler -= new System.EventHandler(HandleBattleFailed);
                PelviRio.Singleton<EventSystem>.Instance.BattlePlayBlockHappyHandler -= new System.EventHandler(HandleBattlePlayBlockHappy);
                PelviRio.Singleton<EventSystem>.Instance.BattleStopBossFlashHandler -= new System.EventHandler(this.StopBossFlash);
                // The bat manager exists only after InitSpecialManagers, so it may still be null
                // on the first call.
                if (BatManager != null)
                {
                    BatManager.UnregisterEvents();
                }
            }
        }
        /// <summary>
        /// Drops every subscription so the event system holds no reference to a destroyed scene.
        /// </summary>
        private void OnDestroy()
        {
            UnRegistEvent();
        }
        #endregion
        #endregion
    }
}
