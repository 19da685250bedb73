/*
 * Decides which block id appears each time the board needs a new block, and which block types and
 * weights the current level uses. The constructor builds the level's colors either from the
 * board's percentage table or from the on-battle team's weapon types, trimmed or padded to the
 * level's color count. It then calls Reset, which refills the pool of collect blocks, rebuilds the
 * scripted per-coordinate drop queues and may lower one weight after repeated failures. Spawn
 * tries four sources in a fixed order: pending collect blocks, the drop queue, a one-shot
 * restriction for the target cell, and finally a weighted roll. GenerateBlockInitArg and
 * GenerateBigBlockInitArg reuse the same tables to pick ids for blocks created by other board
 * actions.
 */
#region Using Statements
using Garvibex.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
#endregion

namespace Garvibex.Core
{
    /// <summary>
    /// One instance serves one board and reads that board's PanConfig already in the constructor,
    /// so the config must be in place before construction.
    /// </summary>
    public class CoreSpawner
    {
        /// <summary>
        /// Board this spawner serves; its PanConfig supplies the percentages, generate percentages
        /// and collect-block counts, and it is passed into every BlockInitArg created here.
        /// </summary>
        private CoreBlockPan m_pan;
        /// <summary>
        /// Every normal block type from CoreDefine, filled once by initAllTypes; RollBlockType
        /// draws uniformly from it when the mode is not Normal, ignoring the level's weights.
        /// </summary>
        private List<BlockType> m_allTypes = new List<BlockType>();
        /// <summary>
        /// Match type for each entry of the normal type list, kept index-aligned with it and with
        /// m_addType, which is why the team-trimming step removes the same index from all three.
        /// </summary>
        private List<MatchType> m_matchTypes = new List<MatchType>();
        private BlockType[] m_blockTypes;//当前局的方块类型
        private BlockType[] m_normalTypes;//当前局除buffer的方块类型
        private Dictionary<BlockType, int> m_percentage = new Dictionary<BlockType, int>();//方块的百分比配置
        private Dictionary<BlockType, int> m_GeneratePercentage = new Dictionary<BlockType, int>();//炸弹和礼物的概率
        private Dictionary<Coordinate, List<int>> m_upBuffer = new Dictionary<Coordinate, List<int>>();//newborn时掉落的障碍和泡泡容器
        public Dictionary<int, int> m_currentOnCountDic = new Dictionary<int, int>();//障碍类型型及其在盘面上出现的次数
        public Dictionary<int, List<CoreBlock>> m_pendingCollectBlock = new Dictionary<int, List<CoreBlock>>();//障碍和泡泡容器
        /// <summary>
        /// The six PanConfigTo maps share their keys: ConfigTypeToOnBattleType writes all six
        /// together for a config match type, so a key present in one is present in all.
        /// </summary>
        private Dictionary<MatchType, int> m_panConfigToOnBattleType = new Dictionary<MatchType, int>();
        private Dictionary<MatchType, int> m_panConfigToAddType = new Dictionary<MatchType, int>();
        private Dictionary<MatchType, int> m_panConfigToBombType = new Dictionary<MatchType, int>();
        private Dictionary<MatchType, List<int>> m_panConfigToGiftType = new Dictionary<MatchType, List<int>>();
        private Dictionary<MatchType, int> m_panConfigToShieldType = new Dictionary<MatchType, int>();
        private Dictionary<MatchType, int> m_panConfigToPillType = new Dictionary<MatchType, int>();
        /// <summary>
        /// Add-move or add-time type for each entry of m_matchTypes at the same index, chosen by
        /// the level's LimitType.
        /// </summary>
        private List<BlockType> m_addType = new List<BlockType>();
        /// <summary>
        /// Only the types drawn at random to make up the color count; team and hero types are not
        /// recorded here.
        /// </summary>
        private List<BlockType> m_randomPickNormalType = new List<BlockType>();
        /// <summary>
        /// Match types still free to be assigned to config match types; starts as a copy of
        /// m_matchTypes and shrinks as AddPreConfigBlock and ConfigTypeToOnBattleType take entries.
        /// </summary>
        private List<MatchType> m_reserveMatchType = new List<MatchType>();
        /// <summary>
        /// Percent chance, out of 100, that a generated cloud gets buff 700004; at 0 the cloud's
        /// BuffID is left untouched.
        /// </summary>
        private int m_BerryPercentage;
        /// <summary>
        /// One-shot spawn rules keyed by target coordinate; each is removed the first time Spawn
        /// reaches the restriction stage for that target.
        /// </summary>
        private Dictionary<Coordinate, SpawnRestrictArg> m_restrictDict = new Dictionary<Coordinate, SpawnRestrictArg>();
        /// <summary>
        /// Normal uses the weighted table; any other value makes RollBlockType pick uniformly from
        /// m_allTypes. Reset sets it back to Normal.
        /// </summary>
        private SpawnMode m_mode;

        /// <summary>
        /// Returns the normal types only; m_blockTypes, which in percentage mode can also hold
        /// non-normal types, is not exposed.
        /// </summary>
        public BlockType[] OnBattleTypes
        {
            get { return m_normalTypes; }
        }

        /// <summary>
        /// Returns the live list rather than a copy; it stays index-aligned with OnBattleAddType.
        /// </summary>
        public List<MatchType> OnMatchTypes
        {
            get { return m_matchTypes; }
        }

        /// <summary>
        /// Filled lazily by ConfigTypeToOnBattleType; a config match type has no entry here until
        /// that method has been called for it.
        /// </summary>
        public Dictionary<MatchType, int> PanConfigToOnBattleType
        {
            get { return m_panConfigToOnBattleType; }
        }

        public Dictionary<MatchType, int> PanConfigToAddType
        {
            get { return m_panConfigToAddType; }
        }

        public Dictionary<MatchType, int> PanConfigToBombType
        {
            get { return m_panConfigToBombType; }
        }

        public Dictionary<MatchType, List<int>> PanConfigToGiftType
        {
            get { return m_panConfigToGiftType; }
        }

        public Dictionary<MatchType, int> PanConfigToShieldType
        {
            get { return m_panConfigToShieldType; }
        }

        public Dictionary<MatchType, int> PanConfigToPillType
        {
            get { return m_panConfigToPillType; }
        }

        public List<BlockType> OnBattleAddType
        {
            get { return m_addType; }
        }

        public List<BlockType> RandomPickNormalType
        {
            get { return m_randomPickNormalType; }
        }

        /// <summary>
        /// A non-Normal mode only changes how RollBlockType picks; Reset restores Normal.
        /// </summary>
        public SpawnMode SpawnMode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        /// <summary>
        /// 检查并调整方块的出现百分比
        /// 规则：当玩家在最新关卡的失败次数达到配置次数的倍数时，将第一种不属于消除目标的方块出现概率下调至配置的最低值，但仍会出现。
        /// </summary>
        private void CheckAdjustPercentage()
        {
            GameConfigDataManager configData = GameConfigDataManager.Instance;
            int failCount = UserDataManager.Instance.UserLevelData.FailCount;
            int currentLevel = GameManager.Instance.CurrentLevel;
            int failCountBeforeAdjust = configData.FailCountBeforeAdjust;
            // Example: with FailCountBeforeAdjust 3, fail counts 3, 6 and 9 trigger the adjustment
            // while 1, 2, 4 and 5 do not; a fail count of 0 never does.
            if (GameManager.Instance.IsPlayingLastLevel() && failCount > 0 && failCount % failCountBeforeAdjust == 0)
            {
                LevelData levelData = LevelDataManager.Instance.GetData(currentLevel);
                BlockType hitCountTarget = BlockType.None;

                // The first entry in the dictionary's enumeration that is not a collect target of
                // the level is the one chosen; later non-target types keep their weights.
                foreach (var item in m_percentage)
                {
                    BlockType type = item.Key;

                    bool isOutput = true;
                    foreach (var d in levelData.CollectTarget)
                    {
                        //到消除目标的不算
                        if ((int) d.Type == (int) type)
                        {
                            isOutput = false;
                            break;
                        }
                    }

                    if (isOutput)
                    {
                        hitCountTarget = type;
                        break;
                    }
                }

                // None here means every weighted type is a collect target, so nothing is lowered.
                if (hitCountTarget != BlockType.None)
                {
                    int minPercentage = configData.FailMinPercentage;
                    // The weight is only ever lowered, never raised; since Reset runs this each
                    // time and nothing restores the old value, the lowered weight stays for the
                    // rest of this spawner's life.
                    if (m_percentage[hitCountTarget] > minPercentage)
                    {
                        m_percentage[hitCountTarget] = minPercentage;
                    }
                }
            }
        }

        /// <summary>
        /// Builds normalTypes (the colors that match) and blockTypes (everything RollBlockType may
        /// pick), then fills the generate table, freezes both lists into arrays and calls Reset
        /// last, because its failure adjustment needs m_percentage complete.
        /// </summary>
        public CoreSpawner(CoreBlockPan pan)
        {
            m_pan = pan;

            List<BlockType> normalTypes = new List<BlockType>();
            List<BlockType> blockTypes = new List<BlockType>();

            LevelData levelData = GameManager.Instance.CurrentLevelData;
            LimitType limitType = levelData.LimitType;
            //是否使用新出战自定义颜色机制，自定义为0是老机制，大于0是新机制
            if (levelData.ColorCount == 0)
            {
                // Percentage mode: every entry with a non-zero weight becomes a spawnable type
                // with that weight; only the normal ones also get a match type and add type, so
                // those three lists stay aligned.
                foreach (var p in m_pan.PanConfig.Percentages)
                {
                    if (p.Value != 0)
                    {
                        BlockType type = (BlockType) p.Key;
                        if (CoreDefine.IsNormal(p.Key))
                        {
                            normalTypes.Add(type);

                            MatchType matchType = BlockInstanceDataManager.Instance.GetData(p.Key).MatchData.MatchType;
                            m_matchTypes.Add(matchType);

                            if (limitType == LimitType.move)
                            {
                                m_addType.Add(CoreDefine.MatchTypeToAddMove(matchType));
                            }
                            else
                            {
                                m_addType.Add(CoreDefine.MatchTypeToAddTime(matchType));
                            }
                        }

                        blockTypes.Add((BlockType) p.Key);
                        m_percentage[(BlockType) p.Key] = p.Value;
                    }
                }

                if (blockTypes.Count == 0)
                    Debug.Log("Set On Battle Block Error !");
            }
            else
            {
                // Color-count mode: start from the distinct normal weapon types of the on-battle
                // team, each removed from restTypes so the random padding cannot duplicate it.
                List<GameCharacterData> datas = UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(false);

                List<BlockType> restTypes = new List<BlockType>(CoreDefine.NORMALTYPES);
                for (int i = 0; i < datas.Count; i++)
                {
                    GameCharacterData data = datas[i];
                    BlockType blockType = data.GetWeaponBlockType();
                    if (!normalTypes.Contains(blockType) && CoreDefine.IsNormal(blockType))
                    {
                        normalTypes.Add(blockType);

                        MatchType matchType = BlockInstanceDataManager.Instance.GetData((int) blockType).MatchData.MatchType;
                        m_matchTypes.Add(matchType);

                        if (limitType == LimitType.move)
                        {
                            m_addType.Add(CoreDefine.MatchTypeToAddMove(matchType));
                        }
                        else
                        {
                            m_addType.Add(CoreDefine.MatchTypeToAddTime(matchType));
                        }
                        
                        restTypes.Remove(blockType);
                    }
                }

                //收集英雄其余武器中尚未加入的普通方块类型
                List<BlockType> canRemoveTypes = new List<BlockType>();
                HeroData heroData = UserDataManager.Instance.UserCharacterData.HeroData;
                for (int i = 0; i < heroData.AllBlockType.Count; i++)
                {
                    BlockType blockType = heroData.AllBlockType[i];
                    if (!normalTypes.Contains(blockType) && CoreDefine.IsNormal(blockType))
                    {
                        canRemoveTypes.Add(blockType);
                    }
                }

                // heroTypeCount is how many colors the team plus the hero's other weapons would
                // give; comparing it with ColorCount decides whether to pad or trim.
                int heroTypeCount = normalTypes.Count + canRemoveTypes.Count;
                // Pad case, e.g. ColorCount 5 with 2 team types and 1 hero extra: the extra is
                // added, giving 3 types, and then 2 more are drawn at random from restTypes.
                if (heroTypeCount <= levelData.ColorCount)
                {
                    for (int i = 0; i < canRemoveTypes.Count; i++)
                    {
                        BlockType blockType = canRemoveTypes[i];
                        normalTypes.Add(blockType);

                        MatchType matchType = BlockInstanceDataManager.Instance.GetData((int) blockType).MatchData.MatchType;
                        m_matchTypes.Add(matchType);

                        if (limitType == LimitType.move)
                        {
                            m_addType.Add(CoreDefine.MatchTypeToAddMove(matchType));
                        }
                        else
                        {
                            m_addType.Add(CoreDefine.MatchTypeToAddTime(matchType));
                        }
                        
                        restTypes.Remove(blockType);
                    }

                    //从剩余的里随机选几种补足颜色数
                    int supplementCount = levelData.ColorCount - normalTypes.Count;
                    // Each draw removes its pick from restTypes, so the padding colors are
                    // distinct from each other and from the ones already chosen.
                    for (int i = 0; i < supplementCount; i++)
                    {
                        int randomIndex = UnityEngine.Random.Range(0, restTypes.Count);
                        BlockType blockType = restTypes[randomIndex];
                        normalTypes.Add(blockType);

                        MatchType matchType = BlockInstanceDataManager.Instance.GetData((int) blockType).MatchData.MatchType;
                        m_matchTypes.Add(matchType);
                        m_randomPickNormalType.Add(blockType);

                        if (limitType == LimitType.move)
                        {
                            BlockType addMoveType = CoreDefine.MatchTypeToAddMove(matchType);
                            m_addType.Add(addMoveType);
                        }
                        else
                        {
                            BlockType addTimeType = CoreDefine.MatchTypeToAddTime(matchType);
                            m_addType.Add(addTimeType);
                        }
                        
                        restTypes.Remove(blockType);
                    }
                }
                else if (heroTypeCount > levelData.ColorCount)
                {
                    //从队伍武器中随机抛弃
                    int totalCountLowerColorCount = heroTypeCount - levelData.ColorCount;
                    // Trim case: the excess is dropped from hero extras first, at random; only
                    // once they run out are team types dropped, removing the same index from
                    // normalTypes, m_matchTypes and m_addType. Example: ColorCount 3, 5 team types
                    // and 1 extra gives an excess of 3: the extra goes, then two random team
                    // types, leaving 3.
                    for (int i = 0; i < totalCountLowerColorCount; i++)
                    {
                        if (canRemoveTypes.Count == 0)
                        {
                            int teamIndex = UnityEngine.Random.Range(0, normalTypes.Count);
                            normalTypes.RemoveAt(teamIndex);
                            m_matchTypes.RemoveAt(teamIndex);
                            m_addType.RemoveAt(teamIndex);
                            continue;
                        }
                        int randomIndex = UnityEngine.Random.Range(0, canRemoveTypes.Count);
                        BlockType blockType = canRemoveTypes[randomIndex];
                        canRemoveTypes.Remove(blockType);
                    }

                    // Extras that survived the trim join the colors. Example: ColorCount 4, 3 team
                    // types and 3 extras: two extras are dropped and the remaining one makes 4.
                    for (int i = 0; i < canRemoveTypes.Count; i++)
                    {
                        BlockType blockType = canRemoveTypes[i];
                        normalTypes.Add(blockType);

                        MatchType matchType = BlockInstanceDataManager.Instance.GetData((int) blockType).MatchData.MatchType;
                        m_matchTypes.Add(matchType);

                        if (limitType == LimitType.move)
                        {
                            m_addType.Add(CoreDefine.MatchTypeToAddMove(matchType));
                        }
                        else
                        {
                            m_addType.Add(CoreDefine.MatchTypeToAddTime(matchType));
                        }
                        
                        restTypes.Remove(blockType);
                    }
                }

                // Equal weights by integer division, e.g. 3 colors get 33 each for a total of 99;
                // RollBlockType rolls against the actual total, so the split stays even.
                int percentage = 100 / normalTypes.Count;
                for (int i = 0; i < normalTypes.Count; i++)
                {
                    m_percentage.Add(normalTypes[i],percentage);
                }
                // In this mode blockTypes holds only normal types, unlike percentage mode.
                blockTypes.AddRange(normalTypes);
                
                OnBattleBlockTypeInitedArg arg = new OnBattleBlockTypeInitedArg();
                arg.OnBattleBlockType.AddRange(normalTypes);
                // Listeners receive the final color list only in color-count mode.
                Singleton<EventSystem>.Instance.FireBattleBlockTypeInitedEvent(this, arg);
            }

            // Block entries with non-zero weight form the table used by RollForGeneratePan and
            // RollForGenerateBigBlock; the buff entry 700004 instead sets the cloud buff chance.
            if (m_pan.PanConfig.GeneratePercents.Count > 0)
            {
                foreach (var gp in m_pan.PanConfig.GeneratePercents)
                {
                    if (gp.Value != 0)
                    {
                        if (CoreDefine.IsBlock(gp.Key))
                        {
                            BlockType type = (BlockType) gp.Key;
                            m_GeneratePercentage.Add(type, gp.Value);
                        }
                        
                        if (CoreDefine.IsBuff(gp.Key) && gp.Key == 700004)
                        {
                            m_BerryPercentage = gp.Value;
                        }
                    }
                }
            }

            initAllTypes();
            m_blockTypes = blockTypes.ToArray();
            m_normalTypes = normalTypes.ToArray();

            // The reserve starts with every on-battle match type before any preconfigured block or
            // config mapping takes one.
            m_reserveMatchType.AddRange(m_matchTypes);

            Reset();
        }

        /// <summary>
        /// Copies CoreDefine's full normal list; only the non-Normal mode of RollBlockType reads
        /// it.
        /// </summary>
        private void initAllTypes()
        {
            List<BlockType> normalTypes = CoreDefine.GetNormalBlock();
            for (int i = 0; i < normalTypes.Count; i++)
            {
                m_allTypes.Add(normalTypes[i]);
            }
        }

        /// <summary>
        /// Marks the match type of a preconfigured matchable block as taken, so
        /// ConfigTypeToOnBattleType will not map another config type onto it; ids with no instance
        /// data or that are not matchable are ignored.
        /// </summary>
        public void AddPreConfigBlock(int id)
        {
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
            if (data != null && CoreDefine.IsMatchable(id))
            {
                MatchType type = data.MatchData.MatchType;
                if (m_reserveMatchType.Contains(type))
                    m_reserveMatchType.Remove(type);
            }
        }

        /// <summary>
        /// Maps a config match type to an on-battle match type chosen at random from the reserve,
        /// only on the first call for that key; later calls keep the earlier choice. The chosen
        /// type leaves the reserve, so two config types never share an on-battle type.
        /// </summary>
        public void ConfigTypeToOnBattleType(MatchType matchType)
        {
            if (!m_panConfigToOnBattleType.ContainsKey(matchType))
            {
                MatchType mt = m_reserveMatchType[UnityEngine.Random.Range(0, m_reserveMatchType.Count)];
                int blockType = CoreDefine.MatchTypeToBlockType(mt);
                m_panConfigToOnBattleType[matchType] = blockType;
                // The add type follows the level's limit type, as in the constructor.
                LimitType limitType = GameManager.Instance.CurrentLevelData.LimitType;
                if (limitType == LimitType.move)
                {
                    m_panConfigToAddType[matchType] = (int) CoreDefine.MatchTypeToAddMove(mt);
                }
                else
                {
                    m_panConfigToAddType[matchType] = (int) CoreDefine.MatchTypeToAddTime(mt);
                }
                m_panConfigToBombType[matchType] = (int) CoreDefine.MatchTypeToBomb(mt);
                m_panConfigToShieldType[matchType] = (int) CoreDefine.MatchTypeToShield(mt);
                m_panConfigToGiftType[matchType] = CoreDefine.MatchTypeToGift(mt);
                m_panConfigToPillType[matchType] = (int) CoreDefine.MatchTypeToPill(mt);
                m_reserveMatchType.Remove(mt);
            }
        }

        /// <summary>
        /// Appends to the coordinate's queue, so repeated calls for one coordinate drop their ids
        /// in call order.
        /// </summary>
        public void AddToUpBuffer(Coordinate c, int id)
        {
            if (!m_upBuffer.ContainsKey(c))
                m_upBuffer.Add(c, new List<int>());
            m_upBuffer[c].Add(id);
        }

        /// <summary>
        /// Pops the front id and deletes the key once its queue is empty, which keeps every stored
        /// queue non-empty.
        /// </summary>
        public void RemoveHeadFromUpBuffer(Coordinate c)
        {
            if (!m_upBuffer.ContainsKey(c))
                Debug.LogError("UpBuffer error, don't contain this coord" + c.ToString());
            m_upBuffer[c].RemoveAt(0);
            if (m_upBuffer[c].Count == 0)
                m_upBuffer.Remove(c);
        }

        /// <summary>
        /// 创建方块从上方掉落队列
        /// </summary>
        public void BuildUpBuffer()
        {
            // Cleared first so each Reset starts from the scripted list for the current index
            // only; indexes with no list get no queues, and spawns fall through to the other
            // sources.
            m_upBuffer.Clear();
            if (GameManager.Instance.CurrentIndex == 1)
            {
                AddToUpBuffer(new Coordinate(3,7), 140003);
                AddToUpBuffer(new Coordinate(4,7), 140001);
                AddToUpBuffer(new Coordinate(5,7), 140004);
                AddToUpBuffer(new Coordinate(7,6), 140003);
                AddToUpBuffer(new Coordinate(7,7), 140001);
                AddToUpBuffer(new Coordinate(7,8), 140005);
            }

            // Coordinates repeat here: (4,9) gets four ids queued, 140004, 140001, 140005 and
            // 140004, and successive spawns from (4,9) take them in that order.
            if (GameManager.Instance.CurrentIndex == 2)
            {
                AddToUpBuffer(new Coordinate(3, 9), 140005);
                AddToUpBuffer(new Coordinate(5, 9), 140005);
                AddToUpBuffer(new Coordinate(6, 9), 140005);
                AddToUpBuffer(new Coordinate(4, 9), 140004);
                AddToUpBuffer(new Coordinate(4, 10), 140004);
                AddToUpBuffer(new Coordinate(4, 11), 140005);
                AddToUpBuffer(new Coordinate(4, 12), 140005);
                AddToUpBuffer(new Coordinate(4, 13), 140002);
                AddToUpBuffer(new Coordinate(4, 14), 140005);
                AddToUpBuffer(new Coordinate(4, 15), 140005);
                AddToUpBuffer(new Coordinate(4, 16), 140001);
                AddToUpBuffer(new Coordinate(5, 9), 140004);
                AddToUpBuffer(new Coordinate(6, 9), 140005);
                AddToUpBuffer(new Coordinate(4, 9), 140001);
                AddToUpBuffer(new Coordinate(4, 10), 140002);
                AddToUpBuffer(new Coordinate(3, 9), 140005);
                AddToUpBuffer(new Coordinate(3, 10), 140002);
                AddToUpBuffer(new Coordinate(3, 11), 140004);
                AddToUpBuffer(new Coordinate(4, 9), 140005);
                AddToUpBuffer(new Coordinate(4, 10), 140004);
                AddToUpBuffer(new Coordinate(4, 11), 140001);
                AddToUpBuffer(new Coordinate(4, 12), 140002);
                AddToUpBuffer(new Coordinate(5, 9), 140001);
                AddToUpBuffer(new Coordinate(5, 10), 140004);
                AddToUpBuffer(new Coordinate(5, 11), 140005);
                AddToUpBuffer(new Coordinate(6, 9), 140002);
                AddToUpBuffer(new Coordinate(6, 10), 140004);
                AddToUpBuffer(new Coordinate(7, 8), 140001);
                AddToUpBuffer(new Coordinate(8, 8), 140001);
                AddToUpBuffer(new Coordinate(3, 9), 140001);
                AddToUpBuffer(new Coordinate(4, 9), 140004);
                AddToUpBuffer(new Coordinate(5, 9), 140001);
                AddToUpBuffer(new Coordinate(5, 10), 140005);
                AddToUpBuffer(new Coordinate(6, 9), 140001);
                AddToUpBuffer(new Coordinate(7, 8), 140001);
                AddToUpBuffer(new Coordinate(7, 9), 140002);
                AddToUpBuffer(new Coordinate(8, 8), 140005);
            }


            if (GameManager.Instance.CurrentIndex == 3)
            {
                AddToUpBuffer(new Coordinate(2, 9), 140003);
                AddToUpBuffer(new Coordinate(3, 9), 140002);
                AddToUpBuffer(new Coordinate(5, 9), 140002);
                AddToUpBuffer(new Coordinate(6, 9), 140003);
            }

            if (GameManager.Instance.CurrentIndex == 4)
            {
                AddToUpBuffer(new Coordinate(0, 9), 140004);
                AddToUpBuffer(new Coordinate(0, 10), 140002);
                AddToUpBuffer(new Coordinate(0, 11), 140003);
                AddToUpBuffer(new Coordinate(1, 9), 140001);
                AddToUpBuffer(new Coordinate(1, 10), 140001);
                AddToUpBuffer(new Coordinate(1, 11), 140004);
                AddToUpBuffer(new Coordinate(1, 12), 140001);
                AddToUpBuffer(new Coordinate(1, 13), 140003);
                AddToUpBuffer(new Coordinate(1, 14), 140004);
                AddToUpBuffer(new Coordinate(2, 9), 140005);
                AddToUpBuffer(new Coordinate(2, 10), 140001);
                AddToUpBuffer(new Coordinate(2, 11), 140005);
                AddToUpBuffer(new Coordinate(2, 12), 140003);
                AddToUpBuffer(new Coordinate(2, 13), 140004);
                AddToUpBuffer(new Coordinate(2, 14), 140001);
                AddToUpBuffer(new Coordinate(3, 9), 140001);
                AddToUpBuffer(new Coordinate(3, 10), 140003);
                AddToUpBuffer(new Coordinate(3, 11), 140004);
                AddToUpBuffer(new Coordinate(3, 12), 140006);
                AddToUpBuffer(new Coordinate(3, 13), 140003);
                AddToUpBuffer(new Coordinate(3, 14), 140002);
                AddToUpBuffer(new Coordinate(4, 9), 140005);
                AddToUpBuffer(new Coordinate(4, 10), 140002);
                AddToUpBuffer(new Coordinate(4, 11), 140003);
                AddToUpBuffer(new Coordinate(4, 12), 140003);
                AddToUpBuffer(new Coordinate(4, 13), 140002);
                AddToUpBuffer(new Coordinate(4, 14), 140005);
                AddToUpBuffer(new Coordinate(5, 9), 140006);
                AddToUpBuffer(new Coordinate(5, 10), 140004);
                AddToUpBuffer(new Coordinate(5, 11), 140001);
            }

            if (GameManager.Instance.CurrentIndex == 25)
            {
                AddToUpBuffer(new Coordinate(1, 9), 140005);
                AddToUpBuffer(new Coordinate(1, 10), 140001);
                AddToUpBuffer(new Coordinate(1, 11), 140004);
                AddToUpBuffer(new Coordinate(7, 9), 140001);
                AddToUpBuffer(new Coordinate(7, 10), 140003);
                AddToUpBuffer(new Coordinate(7, 11), 140001);
            }
            if (GameManager.Instance.CurrentIndex == 35)
            {
                AddToUpBuffer(new Coordinate(3, 9), 140005);
                AddToUpBuffer(new Coordinate(3, 10), 140006);
                AddToUpBuffer(new Coordinate(3, 11), 140002);
            }
            if (GameManager.Instance.CurrentIndex == 37)
            {
                AddToUpBuffer(new Coordinate(0, 9), 140004);
                AddToUpBuffer(new Coordinate(1, 9), 140003);
                AddToUpBuffer(new Coordinate(2, 8), 140001);
            }
            if (GameManager.Instance.CurrentIndex == 0)
            {
                AddToUpBuffer(new Coordinate(0, 7), 140005);
                AddToUpBuffer(new Coordinate(0, 8), 140005);
                AddToUpBuffer(new Coordinate(0, 9), 140004);
                AddToUpBuffer(new Coordinate(8, 7), 140003);
                AddToUpBuffer(new Coordinate(8, 8), 140003);
                AddToUpBuffer(new Coordinate(8, 9), 140002);
                AddToUpBuffer(new Coordinate(3, 8), 140004);
                AddToUpBuffer(new Coordinate(4, 8), 140003);
                AddToUpBuffer(new Coordinate(5, 8), 140001);
            }
            if (GameManager.Instance.CurrentIndex == 101)
            {
                AddToUpBuffer(new Coordinate(0, 9), 140005);
                AddToUpBuffer(new Coordinate(1, 9), 140005);
                AddToUpBuffer(new Coordinate(2, 9), 140004);
                AddToUpBuffer(new Coordinate(2, 10), 140006);
                AddToUpBuffer(new Coordinate(2, 11), 140005);
                AddToUpBuffer(new Coordinate(2, 12), 140002);
                AddToUpBuffer(new Coordinate(2, 13), 140003);
                AddToUpBuffer(new Coordinate(2, 14), 140006);
                AddToUpBuffer(new Coordinate(2, 15), 140004);
            }
            if (GameManager.Instance.CurrentIndex == 151)
            {
                AddToUpBuffer(new Coordinate(3, 9), 140002);
                AddToUpBuffer(new Coordinate(3, 10), 140005);
                AddToUpBuffer(new Coordinate(3, 11), 140001);
            }
            
            
        }

        /// <summary>
        /// Overload that forwards the block's ID.
        /// </summary>
        public void AddCollectBlock(CoreBlock block)
        {
            AddCollectBlock(block.ID);
        }

        /// <summary>
        /// For a collect block placed without going through the pending pool: consumes one pending
        /// instance of that id, discarding it, and counts the id as on the board; with no pending
        /// instance left, nothing is counted. Reset adds pool and count entries together, so a
        /// pending key always has a count entry.
        /// </summary>
        public void AddCollectBlock(int ID)
        {
            if (!CoreDefine.IsCollectBlock(ID))
                return;

            if (m_pendingCollectBlock.ContainsKey(ID))
            {
                m_pendingCollectBlock[ID].RemoveAt(0);
                if (m_pendingCollectBlock[ID].Count == 0)
                    m_pendingCollectBlock.Remove(ID);
                m_currentOnCountDic[ID] += 1;
                // The second config value is the cap on how many blocks of that id may be on the
                // board at once; going over it is only logged.
                if (m_currentOnCountDic[ID] > m_pan.PanConfig.CollectBlocks[ID][1])
                {
                    Debug.Log("Error to add collect block !");
                }
            }
        }

        /// <summary>
        /// Decrements the on-board count, never below zero; the block does not go back to the
        /// pending pool, so each pooled instance spawns at most once per Reset.
        /// </summary>
        public void RemoveCollectBlock(CoreBlock block)
        {
            if (!CoreDefine.IsCollectBlock(block.ID))
                return;
            if (m_currentOnCountDic[block.ID] > 0)
            {
                m_currentOnCountDic[block.ID] -= 1;
            }
        }

        /// <summary>
        /// Restores Normal mode and refills the collect pool, then rebuilds the drop queues and
        /// runs the failure adjustment, in that order.
        /// </summary>
        public void Reset()
        {
            m_mode = SpawnMode.Normal;

            m_pendingCollectBlock.Clear();
            m_currentOnCountDic.Clear();

            //所有种类的障碍都扔到等待池里(一个种类障碍内的等待次序未定）
            foreach (var PairIdandCount in m_pan.PanConfig.CollectBlocks)
            {
                // The first config value is how many blocks of this id to pre-create; ids with 0
                // get neither a pool nor an on-board count, so AddCollectBlock and the spawn draw
                // ignore them.
                if (PairIdandCount.Value[0] != 0)
                {
                    List<CoreBlock> counter = new List<CoreBlock>();
                    for (int i = 0; i < PairIdandCount.Value[0]; i++)
                    {
                        BlockInitArg arg = new BlockInitArg(m_pan);
                        arg.Id = PairIdandCount.Key;
                        CoreBlock block = new CoreBlock(arg);
                        counter.Add(block);
                    }

                    m_pendingCollectBlock.Add(PairIdandCount.Key, counter);
                    m_currentOnCountDic.Add(PairIdandCount.Key, 0);
                }
            }
            BuildUpBuffer();
            CheckAdjustPercentage();
        }

        // 如果有等待产出的特殊采集物，随机抽取出一种来
        private CoreBlock SpawnFromPendingCollectBlock(Coordinate coord)
        {
            CoreBlock block = null;
            // Ids are tried in random order without replacement; an id qualifies only while its
            // on-board count is under the cap and its pool still has blocks. Returns null when
            // none qualify, e.g. when every id is at its cap.
            List<int> keys = new List<int>(m_currentOnCountDic.Keys);
            while (block == null && keys.Count > 0)
            {
                //while会使得野外的障碍次序不确定（appliedcount）
                int randomIndex = UnityEngine.Random.Range(0, keys.Count);
                int randomKey = keys[randomIndex];
                int appliedCount = m_currentOnCountDic[randomKey];
                if (appliedCount < m_pan.PanConfig.CollectBlocks[randomKey][1] && m_pendingCollectBlock.ContainsKey(randomKey))
                {
                    // The pre-created instance is reused and moved to the spawn coordinate instead
                    // of building a new block.
                    block = m_pendingCollectBlock[randomKey][0];
                    block.SetCoord(coord);
                    m_pendingCollectBlock[randomKey].RemoveAt(0);
                    m_currentOnCountDic[randomKey]++;
                    if (m_pendingCollectBlock[randomKey].Count == 0)
                    {
                        // The on-board count entry is kept after the pool empties, so the cap
                        // check and RemoveCollectBlock still find it.
                        m_pendingCollectBlock.Remove(randomKey);
                    }
                }

                keys.RemoveAt(randomIndex);
            }

            return block;
        }

        // 从up buffer中取到特定位置的元素
        private CoreBlock SpawnFromUpBuffer(Coordinate fromCoord)
        {
            // Looks up the spawn (from) coordinate, not the target; the new block takes the
            // queue's front id, which is then popped.
            CoreBlock block = null;
            if (m_upBuffer.ContainsKey(fromCoord))
            {
                if (m_upBuffer[fromCoord].Count > 0)
                {
                    //if upbuffer 用尽了，暂定还是原来的生成方法
                    block = new CoreBlock(new BlockInitArg(m_pan) {Coord = fromCoord, Id = m_upBuffer[fromCoord][0]});
                    RemoveHeadFromUpBuffer(fromCoord);
                }
                else
                {
                    Debug.LogError("shouldn't be here");
                }
            }

            return block;
        }

        private CoreBlock SpawnFromRestriction(Coordinate fromCoord, Coordinate toCoord)
        {
            // Keyed by the target coordinate: the block is placed at fromCoord but its type is
            // chosen from the neighbours of toCoord. The restriction is removed whatever its type,
            // so a non-PREVENT_MATCH entry yields null and the caller falls back to a roll.
            CoreBlock block = null;
            if (m_restrictDict.ContainsKey(toCoord))
            {
                SpawnRestrictArg restrictArg = m_restrictDict[toCoord];
                if (restrictArg.Type == SpawnRestrictArg.RESTRICT_TYPE.PREVENT_MATCH)
                {
                    block = new CoreBlock(new BlockInitArg(m_pan)
                    {
                        Coord = fromCoord,
                        Id = (int) GenerateTypeForNotMatch(toCoord)
                    });
                }

                m_restrictDict.Remove(toCoord);
            }

            return block;
        }

        /// <summary>
        /// Creates a block at coord with a type from RollBlockType.
        /// </summary>
        private CoreBlock RollBlock(Coordinate coord)
        {
            return new CoreBlock(new BlockInitArg(m_pan) {Coord = coord, Id = (int) RollBlockType()});
        }

        /// <summary>
        /// Sources are tried in a fixed order and the first non-null result wins, so a queued drop
        /// or a restriction keeps waiting whenever a collect block is chosen instead. Collect
        /// blocks are only offered when the target row is above 1.
        /// </summary>
        public CoreBlock Spawn(Coordinate fromCoord, Coordinate toCoord)
        {
            CoreBlock block = null;

            if (m_pendingCollectBlock.Count != 0 && toCoord.y > 1)
            {
                block = SpawnFromPendingCollectBlock(fromCoord);
            }

            if (block == null)
            {
                block = SpawnFromUpBuffer(fromCoord);
            }

            if (block == null)
            {
                block = SpawnFromRestriction(fromCoord, toCoord);
            }

            if (block == null)
            {
                block = RollBlock(fromCoord);
            }

            return block;
        }

        /// <summary>
        /// Picks an id for a block created outside Spawn. A crystal id is replaced by a crystal of
        /// a random on-battle color; otherwise useGenerate draws from the generate table,
        /// re-rolling while the result is a big block, and the plain path uses RollBlockType. A
        /// null arg gets a fresh one for this board.
        /// </summary>
        public BlockInitArg GenerateBlockInitArg(BlockInitArg arg = null, bool useGenerate = false)
        {
            if (arg == null)
                arg = new BlockInitArg(m_pan);

            if (CoreDefine.IsCrystal(arg.Id))
                arg.Id = (int) RollForGenerateCrystal();
            else
            {
                //生成+-
                if (useGenerate)
                {
                    arg.Id = (int) RollForGeneratePan();
                    while (CoreDefine.IsBigBlock(arg.Id))
                        arg.Id = (int) RollForGeneratePan();
                }
                else
                {
                    arg.Id = (int) RollBlockType();
                }
            }


            // A result of 140092 is replaced by a crystal roll, whichever path produced it.
            if (arg.Id == 140092)
            {
                arg.Id = (int) RollForGenerateCrystal();
            }

            if (CoreDefine.IsCloud(arg.Id))
            {
                if (m_BerryPercentage > 0)
                    arg.BuffID = UnityEngine.Random.Range(0, 100) < m_BerryPercentage ? 700004 : 0;
            }
            
            return arg;
        }

        /// <summary>
        /// Replaces arg.Id with a roll from the generate table in which the passed id's weight is
        /// boosted by rate; when the table's total is above zero, the passed id must be one of its
        /// keys.
        /// </summary>
        public BlockInitArg GenerateBigBlockInitArg(BlockInitArg arg, float rate)
        {
            arg.Id = (int) RollForGenerateBigBlock((BlockType) arg.Id, rate);
            return arg;
        }

        /// <summary>
        /// Sum of all weights; 0 for an empty table.
        /// </summary>
        private int getTotalPercentage(Dictionary<BlockType, int> percentages)
        {
            int total = 0;
            foreach (var p in percentages)
            {
                total += p.Value;
            }
            return total;
        }

        /// <summary>
        /// Normal mode walks m_blockTypes in order, adding each weight until the running sum
        /// exceeds a value drawn from [0, total). Example: weights 30, 30, 40 and value 45 give
        /// sums 30 then 60, so the second type wins.
        /// </summary>
        private BlockType RollBlockType()
        {
            BlockType blockType = BlockType.None;

            if (m_mode == SpawnMode.Normal)
            {
                int total = getTotalPercentage(m_percentage);
                int value = UnityEngine.Random.Range(0, total);
                int count = 0;
                for (int i = 0; i < m_blockTypes.Length; i++)
                {
                    BlockType type = m_blockTypes[i];
                    count += m_percentage[type];
                    if (value < count)
                    {
                        blockType = type;
                        break;
                    }
                }

                // m_blockTypes and m_percentage hold the same keys, so this is reached only when
                // the total is 0: Random.Range(0, 0) returns 0, no sum exceeds it, and the pick
                // becomes uniform.
                if (blockType == BlockType.None)
                {
                    int index = UnityEngine.Random.Range(0, m_blockTypes.Length);
                    blockType = m_blockTypes[index];
                }
            }
            else
            {
                int index = UnityEngine.Random.Range(0, m_allTypes.Count);
                blockType = m_allTypes[index];
            }

            return blockType;
        }

        /// <summary>
        /// Picks uniformly among normal types that no matchable neighbour of coord already has, so
        /// the new block shares a color with none of them; if every type is taken by a neighbour,
        /// the full list is used instead.
        /// </summary>
        private BlockType GenerateTypeForNotMatch(Coordinate coord)
        {
            var blockTypes = new List<BlockType>(m_normalTypes);

            var nearCoords = m_pan.GetValidNearCoords(coord);
            for (int i = 0; i < nearCoords.Count; i++)
            {
                Coordinate nearCoord = nearCoords[i];
                CoreBlock block = m_pan[nearCoord];
                if (block != null && CoreDefine.IsMatchable(block.MatchType))
                {
                    BlockType blockType = (BlockType) CoreDefine.MatchTypeToBlockType(block.MatchType);
                    blockTypes.Remove(blockType);
                }
            }

            if (blockTypes.Count == 0)
                blockTypes.AddRange(m_normalTypes);
            int index = UnityEngine.Random.Range(0, blockTypes.Count);
            return blockTypes[index];
        }

        /// <summary>
        /// Dictionary.Add throws if the coordinate already has a pending restriction, so at most
        /// one exists per target.
        /// </summary>
        public void AddSpawnRestriction(Coordinate coord, SpawnRestrictArg arg)
        {
            m_restrictDict.Add(coord, arg);
        }

        /// <summary>
        /// An empty or all-zero table falls back to a uniform pick from m_blockTypes. Otherwise a
        /// None key cannot win: its band passes to the next key, e.g. A 10, None 10, B 10 with
        /// value 15 gives B; None comes back only when it is last and the value lands in its band.
        /// </summary>
        private BlockType RollForGeneratePan()
        {
            BlockType generateBlocktype = BlockType.None;

            int total = getTotalPercentage(m_GeneratePercentage);
            if (total == 0)
            {
                return m_blockTypes[UnityEngine.Random.Range(0, m_blockTypes.Length)];
            }

            int value = UnityEngine.Random.Range(0, total);
            int count = 0;

            foreach (var type in m_GeneratePercentage.Keys)
            {
                count += m_GeneratePercentage[type];
                if (value < count && type != BlockType.None)
                {
                    generateBlocktype = type;
                    break;
                }
            }

            return generateBlocktype;
        }

        private BlockType RollForGenerateBigBlock(BlockType blocktype, float rate)
        {
            BlockType generateBlocktype = BlockType.None;

            int total = getTotalPercentage(m_GeneratePercentage);

            if (total == 0)
            {
                return m_blockTypes[UnityEngine.Random.Range(0, m_blockTypes.Length)];
            }

            // The boost widens only the boosted key's band, truncated to an integer. Example: A
            // 20, B 30, boosting B with rate 0.5 adds 15 for a total of 65; A covers 0 to 19 and B
            // covers 20 to 64.
            total = total + (int) (m_GeneratePercentage[blocktype] * rate);

            int value = UnityEngine.Random.Range(0, total);
            int count = 0;

            foreach (var type in m_GeneratePercentage.Keys)
            {
                count += m_GeneratePercentage[type];
                if (type == blocktype)
                    count = count + (int) (m_GeneratePercentage[type] * rate);

                if (value < count && type != BlockType.None)
                {
                    generateBlocktype = type;
                    break;
                }
            }

            return generateBlocktype;
        }

        /// <summary>
        /// Chooses an on-battle color uniformly and converts it with CoreDefine.NormalToCrystal;
        /// the weights in m_percentage play no part.
        /// </summary>
        private BlockType RollForGenerateCrystal()
        {
            int value = UnityEngine.Random.Range(0, OnBattleTypes.Length);
            BlockType blockType = CoreDefine.NormalToCrystal(OnBattleTypes[value]);

            return blockType;
        }
    }
}
