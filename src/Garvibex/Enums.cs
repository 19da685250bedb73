/*
 * Defines the game's shared vocabulary as enums, plus two small data structs and two interfaces
 * for loading data and saving per-user data. Many enums start from explicit numeric bases: 140001
 * for block kinds, 160001 for board cells, 200000 for bear pieces, 230001 for belts and 700001 for
 * block buffs. CollectType reuses several of these numbers, so one integer can name a block, a
 * cell, a bear or a buff. Most Count or End members sit one past the last real value, and some
 * enums add alias names that share an existing value.
 */
namespace Garvibex
{
  /// <summary>
  /// Members have no explicit values, so None is 0, the default of a fresh field, and ExChangeSkill
  /// is 9.
  /// </summary>
  public enum BattleBuffType
  {
    None,
    Damage,
    MoveLimit,
    AtkChange,
    DefChange,
    MaxHpChange,
    UnDamage,
    Mock,
    QualityDouble,
    ExChangeSkill,
  }

  public enum BattleSpeObjType
  {
    None,
    Barracks,
    Shield,
    Food,
    BattleBlock,
    BuffText,
  }

  /// <summary>
  /// Values 700001 to 700004 match CollectType.Ice through Berry, so a cast integer means the same
  /// buff in both. BuffEnd (700005) is one past Berry, and None stays 0, outside that range.
  /// </summary>
  public enum BlockBuffType
  {
    None,
    Ice = 700001,
    Toxic = 700002, 
    Chain = 700003,
    Berry = 700004,
    BuffEnd = 700005,
  };

  /// <summary>
  /// Twelve belts take 230001 to 230012: four single-direction names, then eight two-direction
  /// names. Belt_Count is 230013, one past the last, so a belt range check is value &gt;= Belt_Left
  /// and value &lt; Belt_Count.
  /// </summary>
  public enum BlockExtraType
  {
    None,
    Belt_Left = 230001,
    Belt_Right = 230002,
    Belt_Up = 230003,
    Belt_Down = 230004,
    Belt_UpRight = 230005,
    Belt_RightDown = 230006,
    Belt_DownLeft = 230007,
    Belt_LeftUp = 230008,
    Belt_LeftDown = 230009,
    Belt_DownRight = 230010,
    Belt_RightUp = 230011,
    Belt_UpLeft = 230012,
    Belt_Count = 230013,
  }

  public enum BlockProperType
  {
    None,
    Refresh,
    Fan,
    AddMove,
    ForceSwitch,
    LuckStar,
    FiveBlock,
    FireCracker,
  }

  /// <summary>
  /// The four bears take 200000 to 200003, matching the Bear values in CollectType. Count is set to
  /// 4 outright, so it equals the number of bears rather than one past Bear_TweOne, and it cannot
  /// bound a value range the way Belt_Count or BuffEnd can.
  /// </summary>
  public enum BlockSpecialType
  {
    Bear_TwoFour = 200000,
    Bear_FourTwo,
    Bear_OneTwo,
    Bear_TweOne,
    Count = 4,
  };

  public enum BlockTriggerType
  {
    None,
    LineFive,
    Square,
  }
  
  /// <summary>
  /// Each member after an explicit value counts up by one, so Warrior is 140001 and Assassin is
  /// 140006. The skill blocks run in groups of six per match shape: MatchT 140007-140012, MatchL
  /// 140013-140018, MatchV 140019-140024, MatchH 140025-140030. Numbers 140031-140048 have no name.
  /// </summary>
  public enum BlockType
  {
    None,
    Warrior = 140001,
    Sniper,
    Wizard,
    Healer,
    Supporter,
    Assassin,
    Skill_Warrior_MatchT,
    Skill_Sniper_MatchT,
    Skill_Wizard_MatchT,
    Skill_Healer_MatchT,
    Skill_Supporter_MatchT,
    Skill_Assassin_MatchT,
    Skill_Warrior_MatchL,
    Skill_Sniper_MatchL,
    Skill_Wizard_MatchL,
    Skill_Healer_MatchL,
    Skill_Supporter_MatchL,
    Skill_Assassin_MatchL,
    Skill_Warrior_MatchV,
    Skill_Sniper_MatchV,
    Skill_Wizard_MatchV,
    Skill_Healer_MatchV,
    Skill_Supporter_MatchV,
    Skill_Assassin_MatchV,
    Skill_Warrior_MatchH,
    Skill_Sniper_MatchH,
    Skill_Wizard_MatchH,
    Skill_Healer_MatchH,
    Skill_Supporter_MatchH,
    Skill_Assassin_MatchH,
    /// <summary>
    /// MatchFive, IceBall, Frozen and Frisbee1 restart the count, so Cookie_3 is 140055, Cookie_1
    /// is 140057 and 140058 is unnamed.
    /// </summary>
    MatchFive = 140049,
    IceBall = 140051,
    Frozen = 140054,
    Cookie_3,
    Cookie_2,
    Cookie_1,
    Frisbee1 = 140059,
    Frisbee2,
    Frisbee3,
    Frisbee4,
    Bone,
    MoleNormal,
    MoleNinja,
    /// <summary>
    /// These per-class groups keep the order Warrior, Sniper, Wizard, Healer, Support, Assassin.
    /// For example, Bomb_Warrior is 140066, Bomb_Assassin is 140071 and Gift_Warrior is 140072, so
    /// the offset from a group's first member lines up with that order.
    /// </summary>
    Bomb_Warrior,
    Bomb_Sniper,
    Bomb_Wizard,
    Bomb_Healer,
    Bomb_Support,
    Bomb_Assassin,
    Gift_Warrior,
    Gift_Sniper,
    Gift_Wizard,
    Gift_Healer,
    Gift_Support,
    Gift_Assassion,
    Block_Infect_Source,
    Block_Infect_Target,
    Time_Warrior,
    Time_Sniper,
    Time_Wizard,
    Time_Healer,
    Time_Support,
    Time_Assassin,
    Move_Warrior,
    Move_Sniper,
    Move_Wizard,
    Move_Healer,
    Move_Support,
    Move_Assassin,
    Crystal,
    Block_Inject_SourceTwo,
    Block_Inject_TargetTwo,
    Energy,
    Shield_Green,
    Shield_Yellow,
    Shield_White,
    Shield_Blue,
    Shield_Red,
    Shield_Purple,
    Crystal_Warrior,
    Crystal_Sniper,
    Crystal_Wizard,
    Crystal_Healer,
    Crystal_Support,
    Crystal_Assassin,
    Cookie_4,
    Cookie_5,
    Cloud_1,
    Cloud_2,
    Cloud_3,
    Bat,
    BlankBlock,
    Lantern,
    Gift_SniperLuckStar,
    Pilll_Green,
    Pill_Yellow,
    Pill_White,
    Pill_Blue,
    Pill_Red,
    Pill_Purple,
    Block_Rage,
    Block_Owl,
    /// <summary>
    /// Black (140125) and its variants come after the six-class groups, so adding an offset to a
    /// Warrior value never reaches them. Pill_Black is 140135, and BlockEnd is set to 140136, one
    /// past it.
    /// </summary>
    Black,
    Skill_Black_MatchT,
    Skill_Black_MatchL,
    Skill_Black_MatchV,
    Skill_Black_MatchH,
    Gift_Black,
    Time_Black,
    Move_Black,
    Shield_Black,
    Crystal_Black,
    Pill_Black,
    BlockEnd = 140136,
    /// <summary>
    /// BlackAssassin (140137) and Knight (140138) lie beyond BlockEnd, so a value &lt; BlockEnd
    /// check leaves them out.
    /// </summary>
    BlackAssassin,
    Knight,
    /// <summary>
    /// NONE and Normal alias None (0), and NormalBlock_Black aliases Black. When names share a
    /// value, ToString or Enum.GetName may return either name, so compare values, not strings.
    /// </summary>
    NONE = None,
    Normal = None,
    NormalBlock_Black = Black,
  }

  public enum BuffCharState
  {
    None,
    Stun,
    Stop,
  }

  public enum BuffCheckTime
  {
    None,
    BeforeTurnStart,
    TurnEnd,
    BeHit
  }

  public enum BulletMoveType
  {
    None,
    BeeLine,
    Spline,
    Multi
  }

  /// <summary>
  /// A value type, so assignment copies both fields; changing Count on a copy leaves the original
  /// unchanged.
  /// </summary>
  public struct CacheData
  {
    public string Cache;
    public int Count;
  }

  public enum CharQuestType
  {
    None,
    CollectItem,
    CollectWeaponForChar,
    CollectEquipForChar,
    CollectSameGroupItem,
    CollectChar,
    CollectCharCount,
    CostEnergyCount,
    HadFriendCount,
    EliminateFiveCount,
    CostCoinCount,
    LearnBlockTypeCount,
    PlantTreeCount,
    CollectHighLevelWeapon,
    EliminateCombom,
    WantedBeatEnemyCount,
    WeekBattle1Collect,
    WeekBattle2Collect,
    CallTenGetEquip,
    LevelFailCount
  }

  /// <summary>
  /// From Blank (140114) through Pill_Black (140135), the numbers equal BlockType's BlankBlock
  /// through Pill_Black. Below that they differ: Skill_Warrior_MatchT is 140006 here but 140007 in
  /// BlockType, and there is no Assassin group. A cast between the two maps by number, not by name.
  /// Normal, Jam and Juice match PanBlockType Normal, Jamx1 and Juice.
  /// </summary>
  public enum CollectType
  {
    Random = 0,
    Warrior = 140001,
    Sniper = 140002,
    Wizard = 140003,
    Healer = 140004,
    Supporter = 140005,
    Skill_Warrior_MatchT = 140006,
    Skill_Sniper_MatchT = 140007,
    Skill_Wizard_MatchT = 140008,
    Skill_Healer_MatchT = 140009,
    Skill_Supporter_MatchT = 140010,
    Skill_Warrior_MatchL = 140011,
    Skill_Sniper_MatchL = 140012,
    Skill_Wizard_MatchL = 140013,
    Skill_Healer_MatchL = 140014,
    Skill_Supporter_MatchL = 140015,
    Skill_Warrior_MatchV = 140016,
    Skill_Sniper_MatchV = 140017,
    Skill_Wizard_MMatchV = 140018,
    Skill_Healer_MatchV = 140019,
    Skill_Supporter_MatchV = 140020,
    Skill_Warrior_MatchH = 140021,
    Skill_Sniper_MatchH = 140022,
    Skill_Wizard_MatchH = 140023,
    Skill_Healer_MatchH = 140024,
    Skill_Supporter_MatchH = 140025,
    MatchFive = 140049,
    IceBall = 140051,
    Stone = 140052,
    /// <summary>
    /// Seed to Food count up from 140056, so Food is 140063. These numbers carry other names in
    /// BlockType: 140059 is Smoke here but Frisbee1 there, and Energy is 140060 here but 140095
    /// there.
    /// </summary>
    Seed = 140056,
    SeedEffect,
    Recover,
    Smoke,
    Energy,
    Barracks,
    Frisbee,
    Food,
    Blank = 140114,
    Lantern,
    Pilll_Green = 140117,
    Pill_Yellow,
    Pill_White,
    Pill_Blue,
    Pill_Red,
    Pill_Purple,
    Block_Rage,
    Block_Owl,
    NormalBlock_Black,
    Skill_Black_MatchT,
    Skill_Black_MatchL,
    Skill_Black_MatchV,
    Skill_Black_MatchH,
    Gift_Black,
    Time_Black,
    Move_Black,
    Shield_Black,
    Crystal_Black,
    Pill_Black,
    Normal = 160001,
    Boss,
    Jam,
    Juice = 160012,
    Ice = 700001,
    Toxic = 700002,
    Chain = 700003,
    Berry = 700004,
    Bear_TwoFour = 200000,
    Bear_FourTwo,
    Bear_OneTwo,
    Bear_TweOne,
    /// <summary>
    /// None is an alias of Random; both are 0.
    /// </summary>
    None = Random,
  }

  /// <summary>
  /// None is -1 so that Self takes 0, which makes Self, not None, the value of an uninitialized
  /// field.
  /// </summary>
  public enum CoreEliminateType
  {
    None = -1,
    Self,
    Nearby,
    Collect,
  }

  public enum DailyTaskType
  {
    None = 0,
    NormalLevel,
    HighLevel,
    RequestEnergy,
    GetMingFruit,
    BuyCashItem,
    Sign,
    CallDivCard,
    CompleteDailyTask,
    HeroLearn,
    PlayWantedLevel
  }

  public enum DialogType
  {
    None,
    Store_CashOpen = 11,
    Store_CashBuy = 12,
    Store_CashClick = 13,
    Store_GiftBoxOpen = 21,
    Store_GiftBoxBuy = 22,
    Store_GiftBoxClick = 23,
    Store_ItemOpen = 31,
    Store_ItemBuy = 32,
    Store_ItemClick = 33,
    Store_CoinOpen = 41,
    Store_CoinBuy = 42,
    Store_CoinClick = 43,
    LvUp_Rest = 51,
    LvUp_Learn = 52,
    Tree_CanGetReward = 61,
    Tree_NoSeed = 62,
    Tree_HadSeedAndPlantPos = 63,
    Tree_HadSeedNoPlantPos = 64,
    Tree_Normal = 65
  }

  /// <summary>
  /// Left to Down are 0 to 3, so DirectionCount (4) can size an array indexed by direction.
  /// NotDeside (-1) is out of range as an index, and a default Direction is Left.
  /// </summary>
  public enum Direction
  {
    NotDeside = -1,
    Left,
    Right,
    Up,
    Down,
    DirectionCount,
  }

  public enum EquipEffectType
  {
    None,
    AddNormalAtkValue,
    AddSkillAtkValue,
    AddScore,
    AddNormalAtkPercent,
    AddSkillAtkPercent,
    AddBattleTime,
    AddBattleStep,
    DecBattleLimit,
    ExChangeWeaponSkill,//装备战斗限制和武器技能相交换
    DamageCirtEffect,
    /// <summary>
    /// EquipEffectCount is 11 because it counts None too.
    /// </summary>
    EquipEffectCount
  }

  /// <summary>
  /// None is -1, so Self is 0 and is the default value; the members count up to Reserved at 21.
  /// </summary>
  public enum FindBlockMethods
  {
    None = -1,
    Self,
    SquareSmall,//3*3方块
    Column,//列
    Row,//行
    X,
    Cross,//十字
    SameColor,
    Nearby,
    RandomCount,//随机选取方块
    RandomRC,
    Triangle,
    RowOneRandom,
    III,
    FixTarge,//给定坐标
    Center,//中心
    Envelop,//信封
    LeftLean, //左斜
    RightLean, //右斜
    Mi,  // 米
    SquareBig, // 5 * 5  正方形
    AllBlocks,
    Reserved
  }

  public enum IAPType
  {
    None = 0,
    StoreCoin,
    EnergyLvUp,
    OneRMB,
    SixRMB
  }

  /// <summary>
  /// LoadDataFromAsset reports its outcome as a bool, and its second argument is false when
  /// omitted.
  /// </summary>
  public interface IDataResolver
  {
    bool LoadDataFromAsset(string asset, bool ingoreBuildin = false);
    void ResetData();
  }

  /// <summary>
  /// Saved data moves through a SimpleJson JsonObject passed to both WriteToFile and ReadFromFile;
  /// only the read returns a bool, and Progress has a getter only.
  /// </summary>
  public interface IUserData
  {
    int Progress { get; }
    void WriteToFile(SimpleJson.JsonObject data);
    bool ReadFromFile(SimpleJson.JsonObject data);
    void ClearData();
    void SetDefaultValue();
  }

  public enum ItemType
  {
    None = 0,
    Equipment,
    Weapon,
    Piece,
    Coin,
    Cash,
    Energy,
    Character,
    EnergyItem,
    BattleItem,
    DivinationCash,
    RandomItem,
    GiftBox,
    Seed,
    Sweep,
    Diamond,
  }

  /// <summary>
  /// SC is 0, EN 1 and TC 2. CN and English alias SC and EN, so a default LanguageType is SC.
  /// </summary>
  public enum LanguageType
  {
    SC,
    EN,
    TC,
    CN = SC,
    English = EN
  }

  /// <summary>
  /// None is -1, so Main is 0 and Count is 6. Invalid aliases None and MainMenu aliases Main, so a
  /// default Level equals Main.
  /// </summary>
  public enum Level
  {
    None = -1,
    Main,
    World,
    Battle,
    Loading,
    Movie,
    FBMain,
    Count,
    Invalid = None,
    MainMenu = Main,
  }

  public enum LevelFailReasonType
  {
    None = -1,
    BatFly = 0, 
  }

  public enum LevelScene
  {
    None = 0,
    Hongjiapingyuan = 1,
    Hongjiasenlin = 2,
    Hongjiataohualin = 3,
    Hongjiacunzhuang = 4,
    Xiazhichengpingyuan = 5,
    Xiazhicheng = 6,
    Nanfangcaoyuan = 7,
    Nanfangsenlin = 8,
    Fengyinzhongxin = 9,
    xuexiaobaitian = 10,
    xuexiaoyewan = 11,
    bowuguan = 12
  }


  public enum LevelType
  {
    None = 0,
    Normal = 1,
    High = 2,
    Wanted = 3,
    WeekBattle = 4
  }
  public enum LimitType
  {
    None,
    move,
    time,
    limit
  }

  /// <summary>
  /// None is -1, KeepOld 0 and Warrior to Black 1 to 7. SwitchMatch jumps to 10, leaving 8 and 9
  /// unnamed.
  /// </summary>
  public enum MatchType
  {
    None = -1,
    KeepOld,
    Warrior,
    Sniper,
    Wizard,
    Healer,
    Supporter,
    Assassin,
    Black,
    SwitchMatch = 10
  }

  public enum MovePattern
  {
    None,
    Nearby,
    Random,
    Upward,
  }

  public enum NoticeType
  {
    None = 0, 
    SystemNotice, 
    FriendsNotice, 
    SendEnergyNotice, 
    RequestEnergyNotice,
    RequestUnLockNotice,
    RespondUnLockNotice,
    AddFriendNotice,
    BonusNotice,
    ResetLevelNotice,
    SystemResetLevelNotice = ResetLevelNotice

  }
  /// <summary>
  /// There is no zero member: Normal (160001) is the lowest, so default(PanBlockType) is 0 and
  /// matches no name. 160002 is unnamed, and PanBlockEnd is 160013, one past Juice.
  /// </summary>
  public enum PanBlockType
  {
    Normal = 160001,
    Jamx1 = 160003,
    Empty = 160004,
    Jamx2 = 160005,
    Jamx3 = 160006,
    SpaceEmpty = 160007,
    Spacex1 = 160008,
    Spacex2 = 160009,
    Wall = 160010,
    Roll =160011,
    Juice =160012,  /// 液体
    PanBlockEnd = 160013
  }

  /// <summary>
  /// Battle_EnergyToSword and UIItemCompoundEffect alias 40031 and 40050. There is no 0 member.
  /// </summary>
  public enum ParticleType
  {
    FX_PanShield = 40001,
    suo = 40007,
    fengyin_heidong = 40012,
    fengyin_yin = 40013,
    shou_ji_guai = 40018,
    FX_rageadd = 40029,
    FX_starfillappear = 40030,
    FX_energyeffect = 40031,
    FX_bossappear = 40034,
    FX_Charwear = 40035,
    enemyxuli = 40036,
    enemyattack = 40037,
    shield_shouji = 40048,
    FX_Tool_AddMoveHit = 40049,
    FX_compose = 40050,
    FX_Block_Pill_Healing = 40051,
    FX_Block_Owl_target = 40052,
    Battle_EnergyToSword = FX_energyeffect,
    UIItemCompoundEffect = FX_compose,
  }
  public enum PlatFormType
  {
    Ios,
    Android
  }

  public enum PreferType
  {
    None = 0,
    Normal,
    Obstacle
  }
  public enum ProperLimiteType
  {
    None,
    All,
    Normal
  }

  /// <summary>
  /// The Serializable attribute lets Unity's serializer store these public fields, for example in
  /// an array on a component.
  /// </summary>
  [System.Serializable]
  public struct RendererInfo
  {
    public UnityEngine.Renderer renderer;
    public int lightmapIndex;
    public UnityEngine.Vector4 lightmapOffsetScale; 
  }

  /// <summary>
  /// Starts at 1, so a default value of 0 matches neither Ask nor Send.
  /// </summary>
  public enum RequestAction
  {
    Ask = 1,
    Send = 2
  }

  public enum RequestObject
  {
    heart = 1
  }

  public enum SDKType
  {
    None = 0,
    TD,
    SD
  }

  public enum SimType
  {
    None = 0,
    chinaunicom = 1,
    chinatele = 2,
    chinamobile = 3

  };

  public enum SkillChooseRule
  {
    None,
    RandomAll
  }

  public enum SkillHitPos
  {
    None,
    HitPos,
    CharPos
  }

  public enum SkillRangeType
  {
    None,
    Single,
    ALL,
    Self,
    Active
  }

  public enum SkillTriggerType
  {
    None,
    TurnStart,
    TurnEnd,
    NormalAtk,
    BeHit,
    BeforeHit,
    Atk,
    Heal,
    BattleTime,
    BattleTurn,
    SelfLift,
    StartBattle
  }

  /// <summary>
  /// SkillTypeCount is 14 and counts None.
  /// </summary>
  public enum SkillType
  {
    None,
    Damage,
    Buff,
    AddHp,
    Block,
    TogetherAtk,
    MultipleDamage,
    Rebirth,
    DeBuffClear,
    DamageReduction,
    Crit,
    ChangeGameThing,
    HolyDamage,
    Shield,
    SkillTypeCount
  }
  public enum SkillType11Arg1
  {
    None,
    LimitMove,
    Score
  }
  public enum SkillType5Arg2
  {
    None,
    NormalAtk
  }
  public enum SkillType9Arg2
  {
    None,
    LowHp
  }
  public enum SlotType
  {
    None = 0,
    Coin = 1,
    Cash = 2,
    Item = 3
  }

  /// <summary>
  /// Self to BlockAndEnemy are set to 0 to 2 explicitly, and Blocks, Mates and Enemy continue at 3
  /// to 5.
  /// </summary>
  public enum BSEffectType
  {
    Self = 0,
    BlockAndMates = 1,
    BlockAndEnemy = 2,
    Blocks,
    Mates,
    Enemy
  }

  /// <summary>
  /// Values start at 1, so a default BSType is 0 and names no member.
  /// </summary>
  public enum BSType
  {
    TurnBlock = 1,
    EmptyRow = 2,
    Clean = 3,
    DeScore = 4,
    Eliminate = 5,
    SkillCost = 6,
    AbsorbAttack = 7,
    AddLife = 8,
    TriggerEnergy = 9

  }

}
