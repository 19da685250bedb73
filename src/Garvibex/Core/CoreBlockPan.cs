/*
 * Keeps the puzzle board's state, with a block grid and a pan grid indexed [x, y], and runs a
 * turn's board work on it. Init builds the pan cells, the valid-cell list and the fall chains,
 * then places the level's blocks. During play, switches are tested with CheckMatchSingle and
 * queued through AddMatchedUnit. CheckEliminateEnd turns the queued matches into elimination
 * units, and Generate lets blocks fall and refills the board. The special-block managers are built
 * once in the constructor with a reference back to this board. OnBlockGenerated and
 * CheckBeforeRemove keep each manager's lists in step with whatever enters or leaves the grid.
 */
using System;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The puzzle board: the blocks (BlockArray[x, y]), the pan blocks under them (PanBlockArray), the valid cells,
    /// matching, switching, elimination, falling and refilling, relocation, and the sub-managers of the special blocks.
    /// x grows to the right and y upward (y = 0 is the bottom row); the level grids list the rows from the top.
    /// </summary>
    public class CoreBlockPan
    {
        private LevelPanData m_panConfig;
        private PuzzleBlocksManager m_blocksManager;

        /// <summary>
        /// Indexed [x, y] with y = 0 at the bottom; a null entry is an empty cell. Written through
        /// PlaceBlock, and directly by the fall and elimination code.
        /// </summary>
        private CoreBlock[,] m_blockArray;
        /// <summary>
        /// Every board cell holds a pan block after BuildPan, including cells outside the level's
        /// size, which get Empty; this is why the code can read its Type without a null check.
        /// </summary>
        private CorePanBlock[,] m_panBlockArray;
        /// <summary>
        /// Per-cell links to the next valid cell above (FromCoords) and below (ToCoords), rebuilt
        /// by BuildCoordChain whenever the pan layout changes.
        /// </summary>
        private CoreCoordChain[,] m_coordChain;
        /// <summary>
        /// Cells whose pan type is neither Empty nor Wall. Membership tests on it are linear
        /// searches, and most queries iterate it in the order BuildPan added it (column by column,
        /// bottom to top).
        /// </summary>
        private List<Coordinate> m_validCoords = new List<Coordinate>();
        private List<CoreSpecialBlock> m_specialBlocks = new List<CoreSpecialBlock>();
        private List<CoreBlock> m_bombBlocks = new List<CoreBlock>();
        private List<CoreMatchListUnit> m_matchedUnits = new List<CoreMatchListUnit>();
        private List<CoreEliminateUnit> m_eliminateUnits = new List<CoreEliminateUnit>();
        /// <summary>
        /// The path of each block moved during the current Generate; cleared at its start.
        /// </summary>
        private Dictionary<CoreBlock, FallPath> m_falledBlocks = new Dictionary<CoreBlock, FallPath>();
        /// <summary>
        /// Blocks spawned during the current Generate, keyed by the cell each one first landed in.
        /// </summary>
        private Dictionary<Coordinate, CoreBlock> m_generatedBlocks = new Dictionary<Coordinate, CoreBlock>();
        /// <summary>
        /// The empty, placeable cells that FallColumn filled or tried to fill during the current
        /// Generate.
        /// </summary>
        private List<Coordinate> m_explodeSquareCoords = new List<Coordinate>();
        /// <summary>
        /// Four slots filled by CheckValidMove: [0] and [1] hold a line-making switch, [2] and [3]
        /// a switch of two skill blocks; unused slots stay null.
        /// </summary>
        private CoreBlock[] m_validMatchPair = new CoreBlock[4];

        private CoreSpawner m_spawner;
        private CoreSkillSpawner m_skillSpawner;
        private CoreRelocator m_relocator;
        private CoreEnvelop m_envelop;
        private CoreBigBlockManager m_bigBlockManager;
        private CoreMovePanManager m_movePanManager;
        private CoreMoleManager m_moleManager;
        private CorePanRollManager m_panRollManager;
        private CorePillManager m_pillManager;
        private CoreBatManager m_batManager;
        private CoreBeltManager m_beltManager;
        private CoreCrystalManager m_crystalManager;
        private CoreInjectionManager m_injectManager;
        private CoreEnergyManager m_energyManager;
        private CoreAutoMoveManager m_autoMoveManager;
        private CoreShieldManager m_shieldManager;
        private CoreExplodeManager m_explodeManager;

        /// <summary>
        /// Only allocates the grids and the managers, passing each manager this board; the grids
        /// stay empty until Init runs.
        /// </summary>
        public CoreBlockPan(LevelPanData data, PuzzleBlocksManager blocksManager)
        {
            m_panConfig = data;
            m_blocksManager = blocksManager;
            m_blockArray = new CoreBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_panBlockArray = new CorePanBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_coordChain = new CoreCoordChain[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_spawner = new CoreSpawner(this);
            m_skillSpawner = new CoreSkillSpawner(this);
            m_relocator = new CoreRelocator(this);
            m_envelop = new CoreEnvelop(this);
            m_bigBlockManager = new CoreBigBlockManager(this);
            m_movePanManager = new CoreMovePanManager(this);
            m_moleManager = new CoreMoleManager(this);
            m_panRollManager = new CorePanRollManager(this);
            m_pillManager = new CorePillManager(this);
            m_batManager = new CoreBatManager(this);
            m_beltManager = new CoreBeltManager(this);
            m_crystalManager = new CoreCrystalManager(this);
            m_injectManager = new CoreInjectionManager(this);
            m_energyManager = new CoreEnergyManager(this);
            m_autoMoveManager = new CoreAutoMoveManager(this);
            m_shieldManager = new CoreShieldManager(this);
            m_explodeManager = new CoreExplodeManager(this);
        }

        #region Properties
        /// <summary>
        /// Returns null for a null or off-board coordinate instead of throwing, so neighbour
        /// offsets can be looked up without bounds checks. A board cell that is not valid still
        /// returns whatever the array holds.
        /// </summary>
        public CoreBlock this[Coordinate coord]
        {
            get
            {
                if (coord == null || !CoreUtility.ValidCoordinate(coord))
                {
                    return null;
                }
                return m_blockArray[coord.x, coord.y];
            }
        }

        public LevelPanData PanConfig { get { return m_panConfig; } }
        public PuzzleBlocksManager BlocksManager { get { return m_blocksManager; } }
        public CoreBlock[,] BlockArray { get { return m_blockArray; } }
        public CorePanBlock[,] PanBlockArray { get { return m_panBlockArray; } }
        public CoreCoordChain[,] CoordChain { get { return m_coordChain; } }
        public List<Coordinate> ValidCoords { get { return m_validCoords; } }
        public BlockType[] OnBattleTypes { get { return m_spawner.OnBattleTypes; } }
        public List<BlockType> OnBattleAddType { get { return m_spawner.OnBattleAddType; } }
        public List<CoreSpecialBlock> SpecialBlocks { get { return m_specialBlocks; } }
        public List<CoreBlock> BombBlocks { get { return m_bombBlocks; } }
        public List<CoreEliminateUnit> EliminateUnits { get { return m_eliminateUnits; } }
        public Dictionary<CoreBlock, FallPath> FalledBlocks { get { return m_falledBlocks; } }
        public Dictionary<Coordinate, CoreBlock> GeneratedBlocks { get { return m_generatedBlocks; } }
        public List<Coordinate> ExplodeSquareCoords { get { return m_explodeSquareCoords; } }
        public CoreBlock[] ValidMatchPair { get { return m_validMatchPair; } }
        public Dictionary<Coordinate, CoreBlockExtra> BlockExtraDic { get { return m_beltManager.BlockExtraDic; } }

        public CoreSpawner Spawner { get { return m_spawner; } }
        public CoreSkillSpawner SkillSpawner { get { return m_skillSpawner; } }
        public CoreEnvelop Envelop { get { return m_envelop; } }
        public CoreBigBlockManager BigBlockManager { get { return m_bigBlockManager; } }
        public CoreMovePanManager MovePanManager { get { return m_movePanManager; } }
        public CoreMoleManager MoleManager { get { return m_moleManager; } }
        public CorePanRollManager PanRollManager { get { return m_panRollManager; } }
        public CorePillManager PillManager { get { return m_pillManager; } }
        public CoreBatManager BatManager { get { return m_batManager; } }
        public CoreBeltManager BeltManager { get { return m_beltManager; } }
        public CoreCrystalManager CrystalManager { get { return m_crystalManager; } }
        public CoreInjectionManager InjectManager { get { return m_injectManager; } }
        public CoreEnergyManager EnergyManager { get { return m_energyManager; } }
        public CoreAutoMoveManager AutoMoveManager { get { return m_autoMoveManager; } }
        public CoreShieldManager ShieldManager { get { return m_shieldManager; } }
        public CoreExplodeManager ExplodeManager { get { return m_explodeManager; } }
        #endregion

        #region Init / Reset
        /// <summary>
        /// Pan before blocks: BuildBlocks reads ValidCoords and each cell's pan data, which
        /// BuildPan fills in.
        /// </summary>
        public void Init()
        {
            BuildPan();
            BuildBlocks();
        }

        /// <summary>
        /// Only swaps the data; nothing is rebuilt until the next Init or Reset.
        /// </summary>
        public void ResetPanConfig(LevelPanData data)
        {
            m_panConfig = data;
        }

        /// <summary>
        /// Clears the grid and the round lists, resets the managers, then rebuilds everything from
        /// the current PanConfig through Init.
        /// </summary>
        public void Reset()
        {
            ClearBoard();
            m_spawner.Reset();
            m_skillSpawner.Reset();
            m_relocator.Reset();
            m_bigBlockManager.Reset();
            m_movePanManager.Reset();
            m_moleManager.Reset();
            m_panRollManager.Reset();
            m_pillManager.Reset();
            m_batManager.Reset();
            m_beltManager.Reset();
            m_crystalManager.Reset();
            m_injectManager.Reset();
            m_energyManager.Reset();
            m_shieldManager.Reset();
            m_explodeManager.Clear();
            Init();
        }

        /// <summary>
        /// Pan blocks and coord chains are not cleared here; BuildPan and BuildCoordChain overwrite
        /// every cell of them again.
        /// </summary>
        private void ClearBoard()
        {
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    m_blockArray[i, j] = null;
                }
            }
            m_validCoords.Clear();
            m_specialBlocks.Clear();
            m_bombBlocks.Clear();
            m_matchedUnits.Clear();
            m_eliminateUnits.Clear();
            m_falledBlocks.Clear();
            m_generatedBlocks.Clear();
            m_explodeSquareCoords.Clear();
            ClearValidMatchPair();
        }

        /// <summary>Grid cell of the level data at board coordinate (x, y), or the default.</summary>
        private int ConfigCell(List<List<int>> grid, int x, int y, int defaultValue)
        {
            // The grids list rows from the top, so the board row y maps to grid row PANHEIGHT-1-y.
            // For example, y = 0 reads the grid's last row, and the top board row reads row 0.
            int row = CoreDefine.PANHEIGHT - 1 - y;
            // A missing grid, or a row or column the grid does not reach, yields the default; a
            // level may therefore give shorter grids than the board.
            if (grid == null || row < 0 || row >= grid.Count || x < 0 || x >= grid[row].Count)
            {
                return defaultValue;
            }
            return grid[row][x];
        }

        private bool InPanSize(int x, int y)
        {
            List<int> size = m_panConfig.PanSize;
            // A size entry that is missing or not positive falls back to the full board dimension.
            // For example, PanSize [7, 6] keeps columns 0 to 6 and the six topmost rows.
            int width = size.Count > 0 && size[0] > 0 ? size[0] : CoreDefine.PANWIDTH;
            int height = size.Count > 1 && size[1] > 0 ? size[1] : CoreDefine.PANHEIGHT;
            // Height is counted from the top row down, matching the grids; the level is anchored
            // at the board's top-left corner.
            int row = CoreDefine.PANHEIGHT - 1 - y;
            return x < width && row < height;
        }

        private void BuildPan()
        {
            m_validCoords.Clear();
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);
                    // Cells outside the level size become Empty whatever the grid says; inside it,
                    // a zero or unknown id becomes a Normal pan.
                    int panId = ConfigCell(m_panConfig.PanConfig, i, j, 0);
                    if (!InPanSize(i, j))
                    {
                        panId = (int)PanBlockType.Empty;
                    }
                    else if (panId == 0 || !CoreDefine.IsPanBlock(panId))
                    {
                        panId = (int)PanBlockType.Normal;
                    }
                    int transId = ConfigCell(m_panConfig.TransporterConfig, i, j, 0);
                    CorePanBlock panBlock = new CorePanBlock(panId, transId, coord);
                    m_panBlockArray[i, j] = panBlock;
                    // Valid cells are collected in column-major order, bottom row first within
                    // each column.
                    if (IsPanTypeValid(panBlock.Type))
                    {
                        m_validCoords.Add(coord);
                    }
                    if (CoreDefine.IsPanRoll(panId))
                    {
                        m_panRollManager.AddRollBlock(panBlock);
                    }
                    int extraId = ConfigCell(m_panConfig.ExtraBlocks, i, j, 0);
                    if (extraId != 0 && CoreDefine.IsBelt(extraId))
                    {
                        m_beltManager.AddBeltBlock(new CoreBlockExtra(this, extraId, coord));
                    }
                }
            }
            // Runs after the loop, once every belt cell is known, followed by the envelope and
            // chains, which read the finished pan grid.
            m_beltManager.SortBeltBlock();
            m_envelop.Init();
            BuildCoordChain();
        }

        private static bool IsPanTypeValid(PanBlockType type)
        {
            return type != PanBlockType.Empty && type != PanBlockType.Wall;
        }

        /// <summary>
        /// Links every valid cell with the cell above it that a block may fall from (holes are crossed, walls stop).
        /// </summary>
        private void BuildCoordChain()
        {
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    m_coordChain[i, j] = new CoreCoordChain(new Coordinate(i, j));
                }
            }
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    if (!IsPanTypeValid(m_panBlockArray[i, j].Type))
                    {
                        continue;
                    }
                    // Scans upward for the nearest valid cell, stepping over Empty cells; only the
                    // first valid cell is linked.
                    for (int k = j + 1; k < CoreDefine.PANHEIGHT; k++)
                    {
                        PanBlockType type = m_panBlockArray[i, k].Type;
                        if (type == PanBlockType.Wall)
                        {
                            break;
                        }
                        if (IsPanTypeValid(type))
                        {
                            m_coordChain[i, j].AddFrom(new Coordinate(i, k));
                            m_coordChain[i, k].AddTo(new Coordinate(i, j));
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fixed blocks are placed in a first pass and random ones in a second, so that
        /// GetUniqueBattleType already sees every fixed neighbour. Each random block is placed
        /// before the next pick, so later picks avoid lines with it too.
        /// </summary>
        private void BuildBlocks()
        {
            List<Coordinate> randomCoords = new List<Coordinate>();
            for (int i = 0; i < m_validCoords.Count; i++)
            {
                Coordinate coord = m_validCoords[i];
                // Skips cells whose pan forbids a block, except Normal pans, which are always
                // filled.
                if (!m_panBlockArray[coord.x, coord.y].PanData.CanPlaceBlock && m_panBlockArray[coord.x, coord.y].Type != PanBlockType.Normal)
                {
                    continue;
                }
                int id = ConfigCell(m_panConfig.BlockConfig, coord.x, coord.y, 0);
                int buffId = ConfigCell(m_panConfig.BuffConfig, coord.x, coord.y, 0);
                // A random cell's buff is parked in m_pendingBuffs, because the block itself is
                // only created in the second pass.
                if (CoreDefine.IsRandomBlock(id))
                {
                    randomCoords.Add(coord);
                    if (buffId != 0)
                    {
                        m_pendingBuffs[coord] = buffId;
                    }
                    continue;
                }
                // Negative ids, non-block ids and big-block ids are left empty here; big blocks
                // are set up by InitBigBlocks after all single blocks exist.
                if (id < 0 || !CoreDefine.IsBlock(id) || CoreDefine.IsBigBlock(id))
                {
                    continue;
                }
                BlockInitArg arg = new BlockInitArg(this);
                arg.Id = id;
                arg.BuffID = CoreDefine.IsBuff(buffId) ? buffId : 0;
                arg.Coord = coord;
                // The spawner is told about every fixed id.
                m_spawner.AddPreConfigBlock(id);
                CoreBlock block = new CoreBlock(arg);
                PlaceBlock(block, coord);
                OnBlockGenerated(block, BlockGenerateFromType.Init);
                if (CoreDefine.IsCollectBlock(id))
                {
                    m_spawner.AddCollectBlock(block);
                }
            }
            for (int i = 0; i < randomCoords.Count; i++)
            {
                Coordinate coord = randomCoords[i];
                BlockInitArg arg = new BlockInitArg(this);
                arg.Id = GetUniqueBattleType(coord);
                int buffId;
                if (m_pendingBuffs.TryGetValue(coord, out buffId) && CoreDefine.IsBuff(buffId))
                {
                    arg.BuffID = buffId;
                }
                arg.Coord = coord;
                CoreBlock block = new CoreBlock(arg);
                PlaceBlock(block, coord);
                OnBlockGenerated(block, BlockGenerateFromType.Init);
            }
            m_pendingBuffs.Clear();
            // The level's SpecialBlocks map a special type to a count, and one CoreSpecialBlock is
            // created per unit of that count.
            foreach (KeyValuePair<int, int> pair in m_panConfig.SpecialBlocks)
            {
                for (int i = 0; i < pair.Value; i++)
                {
                    m_specialBlocks.Add(new CoreSpecialBlock(this, (BlockSpecialType)pair.Key));
                }
            }
            m_bigBlockManager.InitBigBlocks();
            m_panRollManager.Init();
        }

        /// <summary>
        /// Holds buff ids of random-block cells only between the two passes of BuildBlocks, which
        /// clears it afterwards.
        /// </summary>
        private Dictionary<Coordinate, int> m_pendingBuffs = new Dictionary<Coordinate, int>();
        #endregion

        #region Cell queries
        public bool IsValidCoord(Coordinate coord)
        {
            // Null, off-board, Empty and Wall cells are all invalid.
            return coord != null && CoreUtility.ValidCoordinate(coord) && m_validCoords.Contains(coord);
        }

        public bool InEnvelop(Coordinate coord)
        {
            return m_envelop.InEnvelop(coord);
        }

        /// <summary>
        /// Off-board coordinates count as crossable; on the board only a Wall stops a block, so
        /// holes and other pan types can be passed.
        /// </summary>
        public bool CanFallCross(Coordinate coord)
        {
            if (!CoreUtility.ValidCoordinate(coord))
            {
                return true;
            }
            return m_panBlockArray[coord.x, coord.y].Type != PanBlockType.Wall;
        }

        public bool IsTransporterOutCoord(Coordinate coord)
        {
            return CoreUtility.ValidCoordinate(coord) && CoreDefine.IsTransporterOut(m_panBlockArray[coord.x, coord.y].TransporterType);
        }

        public bool IsTransporterInCoord(Coordinate coord)
        {
            return CoreUtility.ValidCoordinate(coord) && CoreDefine.IsTransporterIn(m_panBlockArray[coord.x, coord.y].TransporterType);
        }

        public bool CanPick(Coordinate coord)
        {
            CoreBlock block = this[coord];
            // A cell under a moving pan cannot be picked even when its block allows it.
            return IsValidCoord(coord) && block != null && block.CanPick && !m_movePanManager.IsCoordinateHadMovePan(coord);
        }

        public bool CanSwitch(Coordinate coord)
        {
            CoreBlock block = this[coord];
            return IsValidCoord(coord) && block != null && block.CanSwitch;
        }

        public bool CanMatch(Coordinate coord)
        {
            CoreBlock block = this[coord];
            return block != null && block.CanMatch && CoreDefine.IsMatchable(block.MatchType);
        }

        public bool CanRelocate(Coordinate coord)
        {
            CoreBlock block = this[coord];
            // Buffed blocks are never relocated.
            return IsValidCoord(coord) && block != null && block.CanRelocate && !block.IsBuffEffected;
        }

        public bool CanPlaceBlock(Coordinate coord)
        {
            // Needs a valid cell that is currently empty and whose pan data allows a block; used
            // to find the cells to fill while falling.
            return IsValidCoord(coord) && this[coord] == null && m_panBlockArray[coord.x, coord.y].PanData.CanPlaceBlock;
        }

        public bool CanPlacePanBlock(Coordinate coord)
        {
            return IsValidCoord(coord) && m_panBlockArray[coord.x, coord.y].Type == PanBlockType.Normal;
        }

        public bool CanPlaceBuff(Coordinate coord)
        {
            CoreBlock block = this[coord];
            return IsValidCoord(coord) && block != null && !block.IsBuffEffected && CoreDefine.IsMatchable(block.MatchType);
        }

        public PanLayer GetPanlayer(int id)
        {
            return CoreDefine.IsPanBlock(id) ? PanLayer.Pan : PanLayer.Block;
        }

        /// <summary>
        /// Gives an empty string for a valid cell. Otherwise it joins direction names for the valid
        /// cells around it: y-1 adds Up, y+1 Down, x+1 Left and x-1 Right, in that order, separated
        /// by commas.
        /// </summary>
        public string FetchEnvelopName(int x, int y)
        {
            Coordinate coord = new Coordinate(x, y);
            if (IsValidCoord(coord))
            {
                return string.Empty;
            }
            List<string> names = new List<string>();
            if (IsValidCoord(new Coordinate(x, y - 1)))
            {
                names.Add("Up");
            }
            if (IsValidCoord(new Coordinate(x, y + 1)))
            {
                names.Add("Down");
            }
            if (IsValidCoord(new Coordinate(x + 1, y)))
            {
                names.Add("Left");
            }
            if (IsValidCoord(new Coordinate(x - 1, y)))
            {
                names.Add("Right");
            }
            return string.Join(",", names.ToArray());
        }

        /// <summary>
        /// Offsets come from CoreDefine.DIRCOORDINATE, and only the neighbours that are valid cells
        /// are returned.
        /// </summary>
        public List<Coordinate> GetValidNearCoords(Coordinate coord)
        {
            List<Coordinate> result = new List<Coordinate>();
            for (int i = 0; i < CoreDefine.DIRCOORDINATE.Length; i++)
            {
                Coordinate near = coord + CoreDefine.DIRCOORDINATE[i];
                if (IsValidCoord(near))
                {
                    result.Add(near);
                }
            }
            return result;
        }

        /// <summary>
        /// For each column, the highest valid cell; a column with no valid cell adds nothing, so
        /// the list can be shorter than the board width.
        /// </summary>
        public List<Coordinate> GetTopRowCoords()
        {
            List<Coordinate> result = new List<Coordinate>();
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = CoreDefine.PANHEIGHT - 1; j >= 0; j--)
                {
                    Coordinate coord = new Coordinate(i, j);
                    if (IsValidCoord(coord))
                    {
                        result.Add(coord);
                        break;
                    }
                }
            }
            return result;
        }
        #endregion

        #region Place / Remove / Change
        /// <summary>
        /// Writes only the target cell and updates the block's own Coord; it does not clear the
        /// cell the block came from, so callers that move blocks must clear or overwrite it. A null
        /// block clears the cell.
        /// </summary>
        public void PlaceBlock(CoreBlock block, Coordinate coord)
        {
            if (!CoreUtility.ValidCoordinate(coord))
            {
                return;
            }
            m_blockArray[coord.x, coord.y] = block;
            if (block != null)
            {
                block.SetCoord(coord);
            }
        }

        /// <summary>
        /// Same as PlaceBlock.
        /// </summary>
        public void SetBlock(CoreBlock block, Coordinate coord)
        {
            PlaceBlock(block, coord);
        }

        public void PlacePanBlock(CorePanBlock panBlock, Coordinate coord)
        {
            if (!CoreUtility.ValidCoordinate(coord))
            {
                return;
            }
            m_panBlockArray[coord.x, coord.y] = panBlock;
            if (panBlock != null)
            {
                panBlock.SetCoord(coord);
            }
        }

        /// <summary>
        /// The old cell becomes Empty only if it still holds this pan block, so a pan block that
        /// has already moved into it is not overwritten. Valid cells and chains are not updated
        /// here; OnMovePanMoveEnd does that.
        /// </summary>
        public void MovePanBlock(CorePanBlock panBlock, Coordinate from, Coordinate to)
        {
            if (CoreUtility.ValidCoordinate(from) && m_panBlockArray[from.x, from.y] == panBlock)
            {
                m_panBlockArray[from.x, from.y] = new CorePanBlock(PanBlockType.Empty, TransporterType.None, from);
            }
            PlacePanBlock(panBlock, to);
        }

        /// <summary>
        /// Rebuilds the valid-cell list, the envelope and the fall chains from the pan grid after
        /// moving pans have been placed.
        /// </summary>
        public void OnMovePanMoveEnd()
        {
            m_validCoords.Clear();
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    if (IsPanTypeValid(m_panBlockArray[i, j].Type))
                    {
                        m_validCoords.Add(new Coordinate(i, j));
                    }
                }
            }
            m_envelop.Init();
            BuildCoordChain();
        }

        /// <summary>
        /// Without isReplace an occupied cell is left alone. With it, the old block is unregistered
        /// from its managers and then overwritten in the grid.
        /// </summary>
        public void GenerateBlock(BlockInitArg arg, bool isReplace)
        {
            if (!isReplace && this[arg.Coord] != null)
            {
                return;
            }
            CoreBlock old = this[arg.Coord];
            if (old != null)
            {
                CheckBeforeRemove(old);
            }
            CoreBlock block = new CoreBlock(arg);
            PlaceBlock(block, arg.Coord);
            OnBlockGenerated(block, BlockGenerateFromType.Spawn);
        }

        /// <summary>Registers a block that came onto the board with the manager of its kind.</summary>
        public void OnBlockGenerated(CoreBlock block, BlockGenerateFromType from)
        {
            if (block == null)
            {
                return;
            }
            int id = block.ID;
            if (CoreDefine.IsShield(id))
            {
                m_shieldManager.AddShield(block);
            }
            // The containment check keeps a block that is registered twice from being listed
            // twice.
            if (CoreDefine.IsBomb(id) && !m_bombBlocks.Contains(block))
            {
                m_bombBlocks.Add(block);
            }
            if (CoreDefine.IsCrystal(id))
            {
                m_crystalManager.AddCrystal(block);
            }
            if (CoreDefine.IsInjection(id))
            {
                m_injectManager.AddInjection(block, from != BlockGenerateFromType.Init);
            }
            if (CoreDefine.IsMole(id))
            {
                m_moleManager.AddMole(block, from != BlockGenerateFromType.Init);
            }
            if (CoreDefine.IsBat(id))
            {
                m_batManager.AddBat(block);
            }
            if (CoreDefine.IsEnergy(id))
            {
                m_energyManager.AddEnergyBlock(block);
            }
            if (CoreDefine.IsPillBlock(id))
            {
                m_pillManager.AddPill(block);
            }
        }

        /// <summary>Unregisters a block that leaves the board from the manager of its kind.</summary>
        public void CheckBeforeRemove(CoreBlock block)
        {
            if (block == null)
            {
                return;
            }
            int id = block.ID;
            if (CoreDefine.IsShield(id))
            {
                m_shieldManager.RemoveShield(block);
            }
            // Unconditional: removing a block that is not listed changes nothing.
            m_bombBlocks.Remove(block);
            if (CoreDefine.IsCrystal(id))
            {
                m_crystalManager.RemoveCrystal(block);
            }
            if (CoreDefine.IsInjection(id))
            {
                m_injectManager.RemoveInjection(block);
            }
            if (CoreDefine.IsMole(id))
            {
                m_moleManager.RemoveMole(block);
            }
            if (CoreDefine.IsBat(id))
            {
                m_batManager.RemoveBat(block);
            }
            if (CoreDefine.IsEnergy(id))
            {
                m_energyManager.EnergyDic.Remove(block);
            }
            if (CoreDefine.IsPillBlock(id))
            {
                m_pillManager.RemovePill(block);
            }
            if (CoreDefine.IsCollectBlock(id))
            {
                m_spawner.RemoveCollectBlock(block);
            }
        }

        /// <summary>
        /// Clears the cell only if it still holds this block, so a block that has moved or been
        /// replaced does not wipe its old cell's new occupant.
        /// </summary>
        public void RemoveBlock(CoreBlock block)
        {
            if (block == null)
            {
                return;
            }
            Coordinate coord = block.Coord;
            if (CoreUtility.ValidCoordinate(coord) && m_blockArray[coord.x, coord.y] == block)
            {
                m_blockArray[coord.x, coord.y] = null;
            }
            block.Remove();
        }

        /// <summary>
        /// Unregisters under the old id, changes the type, then registers under the new id. The
        /// block gets a fresh BlockInstanceData filled from data, not data itself.
        /// </summary>
        public void BlockChangeToType(CoreBlock block, BlockInstanceData data, BlockGenerateFromType from)
        {
            if (block == null || data == null)
            {
                return;
            }
            CheckBeforeRemove(block);
            BlockInstanceData copy = new BlockInstanceData();
            copy.CopyDataFrom(data);
            block.ChangeToType(copy);
            OnBlockGenerated(block, from);
        }

        public void BlockChangeToType(CoreBlock block, int id, int buffId, BlockGenerateFromType from)
        {
            if (block == null)
            {
                return;
            }
            CheckBeforeRemove(block);
            block.ChangeToType(id, buffId);
            OnBlockGenerated(block, from);
        }

        /// <summary>
        /// Registers the pan block with the roll manager when the new id is a roll pan.
        /// </summary>
        public void PanBlockChangeToType(CorePanBlock panBlock, int id)
        {
            if (panBlock == null)
            {
                return;
            }
            panBlock.ChangeToType(id);
            if (CoreDefine.IsPanRoll(id))
            {
                m_panRollManager.AddRollBlock(panBlock);
            }
        }

        public void TurnToLastBonusSkill(Coordinate coord)
        {
            CoreBlock block = this[coord];
            if (block == null)
            {
                return;
            }
            // A block without a matchable colour becomes a Warrior skill block. Horizontal and
            // vertical four-match skills are chosen with equal chance.
            MatchType type = CoreDefine.IsMatchable(block.MatchType) ? block.MatchType : MatchType.Warrior;
            int id = CoreDefine.GetBlockSkillID(type, UnityEngine.Random.Range(0, 2) == 0 ? MatchMethod.MatchFourH : MatchMethod.MatchFourV);
            BlockChangeToType(block, id, 0, BlockGenerateFromType.Other);
        }

        /// <summary>A normal colour of the level that makes no line of three at this cell.</summary>
        public int GetUniqueBattleType(Coordinate coord)
        {
            // Draws level colours at random without replacement and returns the first that makes
            // no line of three here. Colours without instance data are dropped. If every colour
            // would match, any level colour is returned. With no level colours at all,
            // NORMALBLOCKPREFIX is returned.
            List<BlockType> types = new List<BlockType>(OnBattleTypes);
            while (types.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, types.Count);
                BlockType type = types[index];
                BlockInstanceData data = BlockInstanceDataManager.Instance.GetData((int)type);
                if (data != null && !WouldMatchAt(coord, data.MatchData.MatchType))
                {
                    return (int)type;
                }
                types.RemoveAt(index);
            }
            BlockType[] all = OnBattleTypes;
            return all.Length > 0 ? (int)all[UnityEngine.Random.Range(0, all.Length)] : CoreDefine.NORMALBLOCKPREFIX;
        }

        private bool SameMatchAt(int x, int y, MatchType type)
        {
            // Off-board cells count as no match, which ends the run counts at the edges. Blocks
            // that cannot match never continue a run.
            if (x < 0 || y < 0 || x >= CoreDefine.PANWIDTH || y >= CoreDefine.PANHEIGHT)
            {
                return false;
            }
            CoreBlock block = m_blockArray[x, y];
            return block != null && block.CanMatch && block.MatchType == type;
        }

        /// <summary>
        /// Counts the run through this cell as if it held the colour; the cell's own block is not
        /// read. For example, two of the colour to the left and one to the right give h = 4.
        /// </summary>
        private bool WouldMatchAt(Coordinate coord, MatchType type)
        {
            int x = coord.x;
            int y = coord.y;
            int h = 1;
            for (int i = x - 1; SameMatchAt(i, y, type); i--) h++;
            for (int i = x + 1; SameMatchAt(i, y, type); i++) h++;
            int v = 1;
            for (int j = y - 1; SameMatchAt(x, j, type); j--) v++;
            for (int j = y + 1; SameMatchAt(x, j, type); j++) v++;
            return h >= 3 || v >= 3;
        }
        #endregion

        #region Switch / Match
        public void SwitchTwoBlock(CoreBlock block1, CoreBlock block2)
        {
            if (block1 == null || block2 == null)
            {
                return;
            }
            // Copies the coordinates first, because PlaceBlock changes block1.Coord before block2
            // is placed. Calling it twice restores both blocks, which CheckValidMove relies on.
            Coordinate coord1 = new Coordinate(block1.Coord);
            Coordinate coord2 = new Coordinate(block2.Coord);
            PlaceBlock(block1, coord2);
            PlaceBlock(block2, coord1);
        }

        private static bool IsExplodeSkill(CoreBlock block)
        {
            if (block == null)
            {
                return false;
            }
            // Any explode type other than None and Self makes a skill that explodes when
            // eliminated.
            FindBlockMethods method = block.Data.ExplodeData.ExplodeType;
            return method != FindBlockMethods.None && method != FindBlockMethods.Self;
        }

        private static bool IsGroupSkill(CoreBlock block)
        {
            if (block == null)
            {
                return false;
            }
            FindBlockMethods method = block.Data.ExplodeData.ExplodeType;
            // A group skill affects a whole colour or every block rather than a shape around
            // itself.
            return method == FindBlockMethods.SameColor || method == FindBlockMethods.AllBlocks;
        }

        /// <summary>Called with the two blocks already switched: whether the switch makes an elimination.</summary>
        public bool CanSwitchThenMatch(CoreBlock block1, CoreBlock block2)
        {
            if (block1 == null || block2 == null)
            {
                return false;
            }
            // A group skill eliminates when switched with a matchable block or with another
            // exploding skill, whatever the cells around it hold.
            if ((IsGroupSkill(block1) && (block2.CanMatch || IsExplodeSkill(block2))) || (IsGroupSkill(block2) && (block1.CanMatch || IsExplodeSkill(block1))))
            {
                return true;
            }
            if (IsExplodeSkill(block1) && IsExplodeSkill(block2))
            {
                return true;
            }
            // Otherwise a line of three must pass through one of the two new positions; both are
            // checked.
            return CheckMatchSingle(block1.Coord).Method != MatchMethod.MatchNone
                || CheckMatchSingle(block2.Coord).Method != MatchMethod.MatchNone;
        }

        public bool CheckTwoBlockMatched(CoreBlock block1, CoreBlock block2)
        {
            // Both blocks must be able to match and must have the same matchable colour.
            return block1 != null && block2 != null && block1.CanMatch && block2.CanMatch
                && CoreDefine.IsMatchable(block1.MatchType) && block1.MatchType == block2.MatchType;
        }

        /// <summary>
        /// The lines of three or more of the colour of the block at this cell that pass through it.
        /// The unit's Method is MatchNone when there is none.
        /// </summary>
        public CoreMatchListUnit CheckMatchSingle(Coordinate coord)
        {
            CoreBlock block = this[coord];
            List<CoreBlock> list = new List<CoreBlock>();
            // For an empty or unmatchable cell the unit holds at most that block, and its Method
            // is MatchNone.
            if (block == null || !block.CanMatch || !CoreDefine.IsMatchable(block.MatchType))
            {
                if (block != null)
                {
                    list.Add(block);
                }
                CoreMatchListUnit none = new CoreMatchListUnit(list, block);
                none.Method = MatchMethod.MatchNone;
                return none;
            }
            MatchType type = block.MatchType;
            List<CoreBlock> row = new List<CoreBlock>();
            List<CoreBlock> column = new List<CoreBlock>();
            // Collects the same-colour neighbours on each side separately for the row and the
            // column, stopping at the first cell that breaks the colour.
            for (int i = coord.x - 1; SameMatchAt(i, coord.y, type); i--) row.Add(m_blockArray[i, coord.y]);
            for (int i = coord.x + 1; SameMatchAt(i, coord.y, type); i++) row.Add(m_blockArray[i, coord.y]);
            for (int j = coord.y - 1; SameMatchAt(coord.x, j, type); j--) column.Add(m_blockArray[coord.x, j]);
            for (int j = coord.y + 1; SameMatchAt(coord.x, j, type); j++) column.Add(m_blockArray[coord.x, j]);
            list.Add(block);
            // An axis counts only with two or more neighbours, that is, a line of three with this
            // block. For example, one left and two right give a row of four; one in the row plus
            // one in the column count nothing.
            if (row.Count >= 2)
            {
                list.AddRange(row);
            }
            if (column.Count >= 2)
            {
                list.AddRange(column);
            }
            CoreMatchListUnit unit = new CoreMatchListUnit(list, block);
            // Only MatchNone is set here; any other Method is left as CoreMatchListUnit sets it.
            if (list.Count < 3)
            {
                unit.Method = MatchMethod.MatchNone;
            }
            return unit;
        }

        public void AddMatchedUnit(CoreMatchListUnit unit)
        {
            if (unit == null)
            {
                return;
            }
            // a prop's unit names its cells, not a line
            if (unit.Coords.Count > 0)
            {
                m_matchedUnits.Add(unit);
                return;
            }
            // Empty units and units with no match are dropped.
            if (unit.MatchList.Count == 0 || unit.Method == MatchMethod.MatchNone)
            {
                return;
            }
            // A match unit that shares a block with a queued non-trigger unit is appended to the
            // first such unit, so that crossing lines form one unit. Trigger units are always kept
            // on their own.
            if (unit.Method != MatchMethod.Trigger)
            {
                for (int i = 0; i < m_matchedUnits.Count; i++)
                {
                    CoreMatchListUnit other = m_matchedUnits[i];
                    if (other.Method != MatchMethod.Trigger && other.GetOverlapedBlock(unit) != null)
                    {
                        other.Append(unit);
                        return;
                    }
                }
            }
            m_matchedUnits.Add(unit);
        }

        /// <summary>Finds the lines that falling made (AutoFall) and adds them to the match list.</summary>
        private void FindAutoMatches()
        {
            // Blocks already in a found group are not used to start another group. Rows are
            // scanned bottom to top, so the block that starts each group is its lowest-leftmost
            // member in scan order.
            List<CoreBlock> used = new List<CoreBlock>();
            for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
            {
                for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    CoreBlock block = m_blockArray[i, j];
                    if (block == null || used.Contains(block))
                    {
                        continue;
                    }
                    CoreMatchListUnit found = CheckMatchSingle(block.Coord);
                    if (found.Method == MatchMethod.MatchNone)
                    {
                        continue;
                    }
                    List<CoreBlock> all = new List<CoreBlock>(found.MatchList);
                    // grow the group through every member so that L/T shapes are one unit
                    for (int k = 0; k < all.Count; k++)
                    {
                        CoreMatchListUnit more = CheckMatchSingle(all[k].Coord);
                        if (more.Method == MatchMethod.MatchNone)
                        {
                            continue;
                        }
                        for (int n = 0; n < more.MatchList.Count; n++)
                        {
                            if (!all.Contains(more.MatchList[n]))
                            {
                                all.Add(more.MatchList[n]);
                            }
                        }
                    }
                    used.AddRange(all);
                    CoreMatchListUnit unit = new CoreMatchListUnit(all, block);
                    // Marked AutoFall before AddMatchedUnit, which may merge it into an
                    // overlapping unit that is already queued.
                    unit.TriggerType = TriggerType.AutoFall;
                    AddMatchedUnit(unit);
                }
            }
        }

        /// <summary>
        /// Turns the pending matches into elimination units (what each step removes); returns true when there is nothing
        /// left to eliminate. The blocks destroyed leave BlockArray here; their wrappers are removed by the scene.
        /// </summary>
        public bool CheckEliminateEnd()
        {
            // With no new matches but units still waiting to be played, it returns false at once.
            // Only when both lists are empty does it scan the board for cascades left by falling.
            if (m_matchedUnits.Count == 0)
            {
                if (m_eliminateUnits.Count > 0)
                {
                    return false;
                }
                FindAutoMatches();
            }
            for (int i = 0; i < m_matchedUnits.Count; i++)
            {
                CoreEliminateUnit unit = BuildEliminateUnit(m_matchedUnits[i]);
                if (unit != null)
                {
                    m_eliminateUnits.Add(unit);
                }
            }
            // The matched units are consumed here. The elimination units are kept until Generate
            // clears them, so a call before Generate returns false.
            m_matchedUnits.Clear();
            return m_eliminateUnits.Count == 0;
        }

        /// <summary>
        /// All cells of one unit share the done list, so each cell is hit at most once per unit.
        /// Skill blocks destroyed along the way go into toExplode. The unit is null when it removed
        /// and created nothing.
        /// </summary>
        private CoreEliminateUnit BuildEliminateUnit(CoreMatchListUnit match)
        {
            CoreEliminateUnit unit = new CoreEliminateUnit(match.TriggerType, match.TriggerProperType, this);
            MatchMethod method = match.Method;
            unit.Method = method;
            // Copies the two trigger slots. Without a first trigger, the unit's first matched
            // block stands in for it.
            unit.TriggerBlock = new CoreBlock[] { match.TriggerBlock[0], match.TriggerBlock[1] };
            if (unit.TriggerBlock[0] == null && match.MatchList.Count > 0)
            {
                unit.TriggerBlock[0] = match.MatchList[0];
            }
            bool useFan = unit.IsUseFan();
            List<Coordinate> done = new List<Coordinate>();
            List<EliminatedCoordInfo> normals = new List<EliminatedCoordInfo>();
            List<CoreBlock> toExplode = new List<CoreBlock>();
            // The colour of the line, taken from its first block, chooses the colour of any skill
            // block created from it.
            MatchType matchType = match.MatchList.Count > 0 ? match.MatchList[0].MatchType : MatchType.None;

            if (method == MatchMethod.Trigger)
            {
                CoreBlock first = match.TriggerBlock[0];
                CoreBlock second = match.TriggerBlock[1];
                if (second != null)
                {
                    // Two triggered blocks are registered as a combo with the explode manager.
                    m_explodeManager.AddComboBlocks(first, second);
                }
                if (IsGroupSkill(first) && second != null)
                {
                    // a same-colour block takes every block of the other block's colour
                    List<Coordinate> coords = GetAllSameColorBlock((int)second.MatchType);
                    TriggerInfo info = new TriggerInfo(first.Coord, first.Data.ExplodeData.ExplodeType, second.MatchType);
                    AddTriggerGroup(unit, info, coords, done, useFan, toExplode);
                    // The switched partner is hit with toExplode, so a skill partner is queued to
                    // explode. The group skill itself is hit with null and is not queued, so it
                    // does not fire again through the explosion loop.
                    normals.Add(EliminateAt(second.Coord, null, done, useFan, toExplode));
                    normals.Add(EliminateAt(first.Coord, null, done, useFan, null));
                }
                else
                {
                    for (int i = 0; i < match.MatchList.Count; i++)
                    {
                        // Skill blocks in a trigger are not hit here; they are queued, and the
                        // explosion loop hits their cell as the first entry of their own group.
                        if (IsExplodeSkill(match.MatchList[i]))
                        {
                            toExplode.Add(match.MatchList[i]);
                        }
                        else
                        {
                            normals.Add(EliminateAt(match.MatchList[i].Coord, null, done, useFan, toExplode));
                        }
                    }
                }
            }
            else
            {
                // a prop's cells (the hammer's block, ...)
                for (int i = 0; i < match.Coords.Count; i++)
                {
                    normals.Add(EliminateAt(new Coordinate(match.Coords[i]), null, done, useFan, toExplode));
                }
                List<Coordinate> neighbours = new List<Coordinate>();
                for (int i = 0; i < match.MatchList.Count; i++)
                {
                    CoreBlock block = match.MatchList[i];
                    // Blocks already removed earlier in this round are skipped.
                    if (block == null || !block.IsActive)
                    {
                        continue;
                    }
                    Coordinate coord = new Coordinate(block.Coord);
                    normals.Add(EliminateAt(coord, null, done, useFan, toExplode));
                    List<Coordinate> near = GetValidNearCoords(coord);
                    for (int k = 0; k < near.Count; k++)
                    {
                        if (!neighbours.Contains(near[k]))
                        {
                            neighbours.Add(near[k]);
                        }
                    }
                }
                // obstacles next to a match take a hit
                for (int i = 0; i < neighbours.Count; i++)
                {
                    CoreBlock near = this[neighbours[i]];
                    // Only non-matchable obstacles next to the line take a hit, and a cell already
                    // hit in this unit is not hit again.
                    if (near != null && !done.Contains(neighbours[i]) && !near.CanMatch && near.IsObstacle())
                    {
                        normals.Add(EliminateAt(neighbours[i], null, done, useFan, toExplode));
                    }
                }
                // Runs after the line's blocks have been hit, because it needs the trigger cell to
                // be empty.
                GenerateSkillBlock(unit, method, matchType, normals);
            }
            normals.RemoveAll(x => x == null);
            unit.AddNormalInfos(normals);

            // explode the skill blocks eliminated, and the ones their explosions reach
            for (int i = 0; i < toExplode.Count; i++)
            {
                CoreBlock skill = toExplode[i];
                FindBlockMethods explodeType = skill.Data.ExplodeData.ExplodeType;
                TriggerInput input = new TriggerInput(new Coordinate(skill.Coord), skill, 1);
                List<Coordinate> coords = GetTriggerExplodeBlocks(input, explodeType);
                TriggerInfo info = new TriggerInfo(new Coordinate(skill.Coord), explodeType, skill.MatchType);
                // A queued skill whose cell was not hit yet gets its own cell first, so it is
                // eliminated as part of its own explosion group.
                if (!done.Contains(skill.Coord))
                {
                    coords.Insert(0, new Coordinate(skill.Coord));
                }
                AddTriggerGroup(unit, info, coords, done, useFan, toExplode);
            }
            if (unit.EliTarget.EliminatedInfos.Count == 0 && unit.EliTarget.GenerateBlocks.Count == 0)
            {
                return null;
            }
            // the colours eliminated this round make the mates of those colours attack (FetchCommands at its end)
            m_skillSpawner.AddBlockRange(unit.EliTarget.Counter.Counter);
            return unit;
        }

        /// <summary>
        /// The cells hit by one explosion or group effect are filed under its TriggerInfo; if none
        /// was hit, nothing is added to the unit.
        /// </summary>
        private void AddTriggerGroup(CoreEliminateUnit unit, TriggerInfo info, List<Coordinate> coords, List<Coordinate> done, bool useFan, List<CoreBlock> toExplode)
        {
            List<EliminatedCoordInfo> infos = new List<EliminatedCoordInfo>();
            for (int k = 0; k < coords.Count; k++)
            {
                EliminatedCoordInfo e = EliminateAt(coords[k], info, done, useFan, toExplode);
                if (e != null)
                {
                    infos.Add(e);
                }
            }
            if (infos.Count == 0)
            {
                return;
            }
            Dictionary<TriggerInfo, List<EliminatedCoordInfo>> pair = new Dictionary<TriggerInfo, List<EliminatedCoordInfo>>();
            pair.Add(info, infos);
            unit.AddTriggerInfos(new List<TriggerInfo>() { info }, pair);
        }

        /// <summary>
        /// Hits the block and the pan block of a cell once; a destroyed block leaves the board.
        /// A destroyed skill block is queued to explode.
        /// </summary>
        private EliminatedCoordInfo EliminateAt(Coordinate coord, TriggerInfo info, List<Coordinate> done, bool useFan, List<CoreBlock> toExplode)
        {
            // Invalid cells and cells already hit in this unit give null. A copy of the coordinate
            // is recorded as done.
            if (!IsValidCoord(coord) || done.Contains(coord))
            {
                return null;
            }
            done.Add(new Coordinate(coord));
            List<BlockStatePair> elements = new List<BlockStatePair>();
            CoreBlock block = this[coord];
            if (block != null)
            {
                bool destroy = block.Eliminate(useFan);
                // A plain block with no elimination data is always destroyed, whatever Eliminate
                // returned.
                if (CoreDefine.IsBlock(block.ID) && block.Data.EliminateData.Id == 0)
                {
                    destroy = true;
                }
                elements.Add(new BlockStatePair(block, destroy));
                if (destroy)
                {
                    if (toExplode != null && IsExplodeSkill(block) && !toExplode.Contains(block))
                    {
                        toExplode.Add(block);
                    }
                    // A destroyed block is unregistered and taken off the grid at once, so that
                    // later hits, falls and skill creation see the cell as empty; Remove is not
                    // called on it here.
                    CheckBeforeRemove(block);
                    m_blockArray[coord.x, coord.y] = null;
                }
            }
            CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
            // Normal pans and pans without elimination data are not hit. A destroyed pan layer
            // reverts to Normal.
            if (panBlock != null && panBlock.Type != PanBlockType.Normal && panBlock.PanData.EliminateData.Id != 0)
            {
                bool destroyPan = panBlock.Eliminate(useFan);
                elements.Add(new BlockStatePair(panBlock, destroyPan));
                if (destroyPan)
                {
                    panBlock.ChangeToType(PanBlockType.Normal);
                }
            }
            if (elements.Count == 0)
            {
                return null;
            }
            return new EliminatedCoordInfo(new Coordinate(coord), elements, info);
        }

        /// <summary>
        /// A match of four or more leaves a skill block of its colour at the trigger cell. The scene makes its wrapper
        /// where it removes the block of that cell, so a cell that an earlier unit of the round cleared hands it on there.
        /// </summary>
        private void GenerateSkillBlock(CoreEliminateUnit unit, MatchMethod method, MatchType matchType, List<EliminatedCoordInfo> normals)
        {
            // Only four-in-a-row, T, L and five matches create a skill block; three-in-a-row
            // returns at once.
            if (method != MatchMethod.MatchFourH && method != MatchMethod.MatchFourV && method != MatchMethod.MatchT
                && method != MatchMethod.MatchL && method != MatchMethod.MatchFive)
            {
                return;
            }
            CoreBlock trigger = unit.TriggerBlock[0];
            if (trigger == null || !CoreDefine.IsMatchable(matchType))
            {
                return;
            }
            Coordinate coord = new Coordinate(trigger.Coord);
            // If the trigger block survived its hit, the cell is still occupied and no skill block
            // is made.
            if (this[coord] != null)
            {
                return;
            }
            int id = CoreDefine.GetBlockSkillID(matchType, method);
            if (!CoreDefine.IsBlock(id))
            {
                return;
            }
            BlockInitArg arg = new BlockInitArg(this);
            arg.Id = id;
            arg.Coord = coord;
            CoreBlock block = new CoreBlock(arg);
            PlaceBlock(block, coord);
            OnBlockGenerated(block, BlockGenerateFromType.Other);
            unit.GeneratedBlock = block;
            // The creation is filed with this unit when its own hits cleared the cell. Otherwise
            // it goes to the earlier unit of the round that cleared that cell, and to this unit
            // only if no such unit is found.
            CoreEliminateUnit clearer = normals.Exists(x => x != null && x.Coord == coord) ? null
                : m_eliminateUnits.Find(x => x.EliTarget.EliminatedInfos.ContainsKey(coord));
            (clearer ?? unit).EliTarget.GenerateBlocks.Add(block);
        }
        #endregion

        #region Fall / Generate
        /// <summary>
        /// Lets the blocks fall into the empty cells and refills the board from the top with the spawner.
        /// A cell under a block that does not fall gets the block of an upper corner, which slides in; the column that
        /// block left falls again. FalledBlocks holds the path of each block that moved, from where it lands up to where
        /// it was (FallPath turns it round before it is played; new blocks are in GeneratedBlocks too).
        /// </summary>
        public void Generate()
        {
            // Ends the elimination round: the previous round's paths, spawns, fill cells and units
            // are discarded here.
            m_falledBlocks.Clear();
            m_generatedBlocks.Clear();
            m_explodeSquareCoords.Clear();
            m_eliminateUnits.Clear();
            m_explodeManager.Clear();
            // Per column, the height at which the next spawned block starts; it begins just above
            // the board and rises by one per spawn, so that stacked new blocks queue above each
            // other.
            int[] spawnY = new int[CoreDefine.PANWIDTH];
            for (int x = 0; x < CoreDefine.PANWIDTH; x++)
            {
                spawnY[x] = CoreDefine.PANHEIGHT;
                FallColumn(x, spawnY);
            }
            bool slid = true;
            // After each slide the scan restarts from the bottom-left, because a slide and the
            // refall of its column change the cells already scanned. The loop ends when a full
            // scan finds no slide.
            while (slid)
            {
                slid = false;
                for (int y = 0; y < CoreDefine.PANHEIGHT && !slid; y++)
                {
                    for (int x = 0; x < CoreDefine.PANWIDTH && !slid; x++)
                    {
                        slid = SlideIn(new Coordinate(x, y), spawnY);
                    }
                }
            }
        }

        private void FallColumn(int x, int[] spawnY)
        {
            // Cells are filled bottom to top. A block pulled down leaves its old cell empty, and
            // that cell is filled later in the same pass.
            for (int y = 0; y < CoreDefine.PANHEIGHT; y++)
            {
                Coordinate target = new Coordinate(x, y);
                if (!CanPlaceBlock(target) || m_movePanManager.IsCoordinateHadMovePan(target))
                {
                    continue;
                }
                if (!m_explodeSquareCoords.Contains(target))
                {
                    m_explodeSquareCoords.Add(target);
                }
                // Nodes run from the landing cell upward through every cell passed, holes
                // included, to where the falling block started.
                List<Coordinate> nodes = new List<Coordinate> { new Coordinate(target) };
                CoreBlock source = null;
                Coordinate current = target;
                bool blocked = false;
                // Follows FromCoords[0] upward. Empty valid cells are passed over; the first block
                // met ends the walk, taken if it can fall, otherwise the walk is blocked.
                while (source == null && !blocked)
                {
                    CoreCoordChain chain = m_coordChain[current.x, current.y];
                    if (chain.FromCoords.Count == 0)
                    {
                        break;
                    }
                    Coordinate from = chain.FromCoords[0];
                    for (int k = current.y + 1; k < from.y; k++)
                    {
                        nodes.Add(new Coordinate(x, k));
                    }
                    nodes.Add(new Coordinate(from));
                    CoreBlock block = m_blockArray[from.x, from.y];
                    if (block != null)
                    {
                        if (block.CanFall && !m_movePanManager.IsCoordinateHadMovePan(from))
                        {
                            source = block;
                            m_blockArray[from.x, from.y] = null;
                        }
                        else
                        {
                            blocked = true;
                        }
                    }
                    current = from;
                }
                // Below a block that cannot fall, the cell stays empty for SlideIn to fill.
                if (blocked)
                {
                    continue;
                }
                if (source == null)
                {
                    // A spawned block must fall straight down the column, so any Wall above the
                    // chain's end leaves the cell empty.
                    if (!IsColumnOpenAbove(current))
                    {
                        continue;
                    }
                    for (int k = current.y + 1; k < spawnY[x]; k++)
                    {
                        nodes.Add(new Coordinate(x, k));
                    }
                    // The spawn cell is off the board above the column, at spawnY, and becomes the
                    // path's last node.
                    Coordinate spawnCoord = new Coordinate(x, spawnY[x]);
                    nodes.Add(spawnCoord);
                    source = m_spawner.Spawn(spawnCoord, target);
                    spawnY[x]++;
                    // Keyed by the landing cell; if the block later slides on, the key still names
                    // where it first landed.
                    m_generatedBlocks[new Coordinate(target)] = source;
                }
                AddFall(source, nodes, target);
            }
        }

        /// <summary>An empty cell that nothing falls into straight takes the block of an upper corner.</summary>
        private bool SlideIn(Coordinate target, int[] spawnY)
        {
            // Only empty placeable cells outside moving pans are filled. The upper-left corner is
            // tried first, then the upper-right.
            if (!CanPlaceBlock(target) || m_movePanManager.IsCoordinateHadMovePan(target))
            {
                return false;
            }
            for (int dx = -1; dx <= 1; dx += 2)
            {
                Coordinate from = new Coordinate(target.x + dx, target.y + 1);
                CoreBlock block = this[from];
                // The corner block must be able to fall, must not be under a moving pan, and must
                // not stand on a Wall cell.
                if (block == null || !block.CanFall || m_movePanManager.IsCoordinateHadMovePan(from) || !CanFallCross(from))
                {
                    continue;
                }
                m_blockArray[from.x, from.y] = null;
                AddFall(block, new List<Coordinate> { new Coordinate(target), new Coordinate(from) }, target);
                // The column the block left is refilled at once, which can pull its own column
                // down and spawn new blocks.
                FallColumn(from.x, spawnY);
                return true;
            }
            return false;
        }

        private void AddFall(CoreBlock block, List<Coordinate> nodes, Coordinate target)
        {
            // Every node gets Direction.Up.
            List<FallPathNode> path = new List<FallPathNode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                path.Add(new FallPathNode(nodes[i], Direction.Up));
            }
            FallPath fall;
            if (m_falledBlocks.TryGetValue(block, out fall))
            {
                // It slides on from where it had fallen to.
                path.RemoveAt(path.Count - 1);
                path.AddRange(fall.Nodes);
            }
            else
            {
                fall = new FallPath(this);
                fall.FromBlock = block;
                // The depth of a new path counts the paths already rooted in the target column;
                // for example, the third block to land in a column gets 2 added.
                foreach (FallPath other in m_falledBlocks.Values)
                {
                    fall.Depth += other.RootCoord.x == target.x ? 1 : 0;
                }
                m_falledBlocks.Add(block, fall);
            }
            fall.RootCoord = new Coordinate(target);
            fall.SetNodes(path);
            block.State = BlockState.Falling;
            PlaceBlock(block, target);
            // A spawned block is registered with its managers on its first fall only. A later
            // slide merges in its old path, which has at least two nodes, so the merged path is
            // longer than the new nodes.
            if (path.Count == nodes.Count && m_generatedBlocks.ContainsValue(block))
            {
                OnBlockGenerated(block, BlockGenerateFromType.Spawn);
            }
        }

        /// <summary>Whether nothing but holes stands between this cell and the top of the board.</summary>
        private bool IsColumnOpenAbove(Coordinate coord)
        {
            // Only Walls close the column; Empty and other pan types do not.
            for (int k = coord.y + 1; k < CoreDefine.PANHEIGHT; k++)
            {
                if (m_panBlockArray[coord.x, k].Type == PanBlockType.Wall)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Valid move / Relocate
        private void ClearValidMatchPair()
        {
            for (int i = 0; i < m_validMatchPair.Length; i++)
            {
                m_validMatchPair[i] = null;
            }
        }

        /// <summary>
        /// Whether a switch is left that eliminates. ValidMatchPair[0..1] is a switch that makes a line,
        /// ValidMatchPair[2..3] a switch of two skill blocks (preferred by the hint) when there is one.
        /// </summary>
        public bool CheckValidMove()
        {
            // Tries each valid cell with its right and upper neighbours, so every adjacent pair is
            // tested once. Each pair is switched, tested and switched back, leaving the board as
            // it was.
            ClearValidMatchPair();
            for (int i = 0; i < m_validCoords.Count; i++)
            {
                Coordinate coord = m_validCoords[i];
                Coordinate[] others = new Coordinate[] { new Coordinate(coord.x + 1, coord.y), new Coordinate(coord.x, coord.y + 1) };
                for (int k = 0; k < others.Length; k++)
                {
                    Coordinate other = others[k];
                    // CanSwitch also rejects neighbours off the board or in invalid cells.
                    if (!CanSwitch(coord) || !CanSwitch(other) || m_movePanManager.IsCoordinateHadMovePan(coord) || m_movePanManager.IsCoordinateHadMovePan(other))
                    {
                        continue;
                    }
                    CoreBlock block1 = this[coord];
                    CoreBlock block2 = this[other];
                    SwitchTwoBlock(block1, block2);
                    bool match = CanSwitchThenMatch(block1, block2);
                    SwitchTwoBlock(block1, block2);
                    if (!match)
                    {
                        continue;
                    }
                    // Only the first pair found of each kind is kept.
                    if (IsExplodeSkill(block1) && IsExplodeSkill(block2))
                    {
                        if (m_validMatchPair[2] == null)
                        {
                            m_validMatchPair[2] = block1;
                            m_validMatchPair[3] = block2;
                        }
                    }
                    else if (m_validMatchPair[0] == null)
                    {
                        m_validMatchPair[0] = block1;
                        m_validMatchPair[1] = block2;
                    }
                }
            }
            return m_validMatchPair[0] != null || m_validMatchPair[2] != null;
        }

        /// <summary>
        /// Resets the relocator before each attempt; the result tells whether it found an
        /// arrangement, held in RelocateArray until it is applied.
        /// </summary>
        public bool Relocate()
        {
            m_relocator.Reset();
            return m_relocator.Perform();
        }

        public CoreBlock GetRelocatedBlock(Coordinate coord)
        {
            if (!CoreUtility.ValidCoordinate(coord))
            {
                return null;
            }
            // The block the relocator proposes for this cell, or null off the board.
            return m_relocator.RelocateArray[coord.x, coord.y];
        }

        /// <summary>
        /// Places every non-null proposed block. Cells with a null entry keep their block, and old
        /// cells are not cleared by PlaceBlock. The relocator's array is emptied afterwards.
        /// </summary>
        public void ApplyRelocateArray()
        {
            CoreBlock[,] array = m_relocator.RelocateArray;
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    if (array[i, j] != null)
                    {
                        PlaceBlock(array[i, j], new Coordinate(i, j));
                    }
                }
            }
            m_relocator.ClearArray();
        }
        #endregion

        #region Round
        /// <summary>
        /// True as soon as any listed bomb's turn data shows a countdown of zero or less.
        /// </summary>
        public bool CheckBomb()
        {
            for (int i = 0; i < m_bombBlocks.Count; i++)
            {
                if (m_bombBlocks[i].Data.TurnData.LifeCD <= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool CheckBeltMove()
        {
            return m_beltManager.CheckBeltMove();
        }

        public void RoundEnd()
        {
            // Countdowns stop at zero.
            for (int i = 0; i < m_bombBlocks.Count; i++)
            {
                if (m_bombBlocks[i].LifeCD > 0)
                {
                    m_bombBlocks[i].LifeCD--;
                }
            }
            m_injectManager.RoundEnd();
            m_moleManager.RoundEnd();
            m_batManager.RoundEnd();
            m_panRollManager.RoundEnd();
            m_skillSpawner.RoundEnd();
            // The move-pan round counter advances once per round, after the managers' round ends.
            m_movePanManager.MoveRound++;
        }
        #endregion

        #region Coordinate queries
        /// <summary>
        /// Returns copies of the matching valid coordinates, so callers can change them without
        /// touching ValidCoords.
        /// </summary>
        private List<Coordinate> CollectCoords(Predicate<Coordinate> filter)
        {
            List<Coordinate> result = new List<Coordinate>();
            for (int i = 0; i < m_validCoords.Count; i++)
            {
                if (filter(m_validCoords[i]))
                {
                    result.Add(new Coordinate(m_validCoords[i]));
                }
            }
            return result;
        }

        public List<Coordinate> GetAllBlockCoordinates()
        {
            return CollectCoords(c => this[c] != null);
        }

        public List<Coordinate> GetAllNormalBlockCoords()
        {
            return CollectCoords(c => this[c] != null && CoreDefine.IsNormal(this[c].ID) && !this[c].IsBuffEffected);
        }

        public List<Coordinate> GetAllNormalSkillNoBuffCoords()
        {
            // Unbuffed normal and skill blocks.
            return CollectCoords(c => this[c] != null && !this[c].IsBuffEffected && (CoreDefine.IsNormal(this[c].ID) || CoreDefine.IsSkill(this[c].ID)));
        }

        public List<Coordinate> GetAllObstacleCoords()
        {
            // A cell counts when its block or its pan block is an obstacle.
            return CollectCoords(c => (this[c] != null && this[c].IsObstacle()) || m_panBlockArray[c.x, c.y].IsObstacle());
        }

        public List<Coordinate> GetAllBigBlockCoords()
        {
            return m_bigBlockManager.GetAllBigBlockCoord();
        }

        public List<Coordinate> GetAllSameColorBlock(int matchType)
        {
            // The argument may be a MatchType value or a block id. A block id is turned into that
            // block's colour, and an id without data gives None. Only matchable blocks of that
            // colour are returned.
            MatchType type = (MatchType)matchType;
            if (CoreDefine.IsBlock(matchType))
            {
                BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(matchType);
                type = data != null ? data.MatchData.MatchType : MatchType.None;
            }
            return CollectCoords(c => this[c] != null && this[c].CanMatch && this[c].MatchType == type);
        }

        public List<Coordinate> GetAllBlockableCoords(bool findAll)
        {
            // findAll takes every block; otherwise only unbuffed blocks with a matchable colour.
            return CollectCoords(c => this[c] != null && (findAll || (!this[c].IsBuffEffected && CoreDefine.IsMatchable(this[c].MatchType))));
        }

        public List<Coordinate> GetAllPanBlockableCoords(bool findAll)
        {
            // findAll takes every valid cell; otherwise only cells with a Normal pan.
            return CollectCoords(c => findAll || CanPlacePanBlock(c));
        }

        public List<Coordinate> GetAllBuffableCoords()
        {
            return CollectCoords(c => CanPlaceBuff(c));
        }

        public List<CoreBlock> GetAllUnTriggerEnergyBlock()
        {
            return m_energyManager.GetAllUnTriggerEnergyBlock();
        }

        /// <summary>
        /// Counts the blocks on valid cells whose id passes the check.
        /// </summary>
        public int GetParticularBlockCount(Func<int, bool> check)
        {
            int count = 0;
            for (int i = 0; i < m_validCoords.Count; i++)
            {
                CoreBlock block = this[m_validCoords[i]];
                if (block != null && check(block.ID))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>The coordinates among these whose block or pan block is of the preferred id (or kind: PreferType).</summary>
        public List<Coordinate> GetPriorCoords(List<Coordinate> coords, int prefer)
        {
            List<Coordinate> result = new List<Coordinate>();
            for (int i = 0; i < coords.Count; i++)
            {
                Coordinate c = coords[i];
                if (!CoreUtility.ValidCoordinate(c))
                {
                    continue;
                }
                CoreBlock block = this[c];
                CorePanBlock panBlock = m_panBlockArray[c.x, c.y];
                bool take;
                // Besides a plain id, prefer may be PreferType.Normal or PreferType.Obstacle. A
                // plain id is compared with the block id, the block's buff id when buffed, and the
                // pan id.
                if (prefer == (int)PreferType.Normal)
                {
                    take = block != null && CoreDefine.IsNormal(block.ID);
                }
                else if (prefer == (int)PreferType.Obstacle)
                {
                    take = (block != null && block.IsObstacle()) || panBlock.IsObstacle();
                }
                else
                {
                    take = (block != null && (block.ID == prefer || (block.IsBuffEffected && block.BuffData.Id == prefer))) || panBlock.ID == prefer;
                }
                if (take)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        /// <summary>
        /// Finds a square of the size whose lower-left cell is one of the start cells and whose every cell can take
        /// the layer (a block or a pan block); fills results with its cells.
        /// </summary>
        public bool TryLocateSize(BlockSize size, List<Coordinate> start, PanLayer layer, List<Coordinate> results, bool shouldHaveJuice)
        {
            // Sizes below 1 are treated as 1.
            int width = Math.Max(1, size.width);
            int height = Math.Max(1, size.height);
            // The start cells are tried in random order, and the first fitting square is returned;
            // the square extends right and up from its start.
            List<Coordinate> starts = CoreUtility.Shuffle(new List<Coordinate>(start));
            for (int s = 0; s < starts.Count; s++)
            {
                List<Coordinate> cells = new List<Coordinate>();
                bool ok = true;
                bool hasJuice = false;
                for (int i = 0; i < width && ok; i++)
                {
                    for (int j = 0; j < height && ok; j++)
                    {
                        Coordinate c = new Coordinate(starts[s].x + i, starts[s].y + j);
                        if (!IsValidCoord(c))
                        {
                            ok = false;
                            break;
                        }
                        // A block-layer square needs a block in every cell; a pan-layer square
                        // needs only valid cells.
                        if (layer == PanLayer.Block && this[c] == null)
                        {
                            ok = false;
                            break;
                        }
                        if (m_panBlockArray[c.x, c.y].Type == PanBlockType.Juice)
                        {
                            hasJuice = true;
                        }
                        cells.Add(c);
                    }
                }
                // results is changed only on success; on failure it keeps what the caller gave.
                if (ok && (!shouldHaveJuice || hasJuice))
                {
                    results.Clear();
                    results.AddRange(cells);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Up to count random normal blocks of the colour (any colour for None), away from the coordinate, not among the excluded.</summary>
        public List<Coordinate> GetRandomCountCoords(Coordinate coord, int count, MatchType type, List<Coordinate> except)
        {
            // Unbuffed normal blocks other than the given coordinate, optionally of one colour and
            // outside the excluded list.
            List<Coordinate> candidates = CollectCoords(c => c != coord && this[c] != null && CoreDefine.IsNormal(this[c].ID)
                && !this[c].IsBuffEffected && (type == MatchType.None || this[c].MatchType == type) && (except == null || !except.Contains(c)));
            candidates = CoreUtility.Shuffle(candidates);
            // The shuffled list is cut to count, so fewer come back when fewer qualify and none
            // for a count of zero or less.
            if (candidates.Count > count)
            {
                candidates.RemoveRange(count, candidates.Count - count);
            }
            return candidates;
        }

        /// <summary>The first cell from start along the direction whose block passes the check, or Coordinate.Default.</summary>
        public Coordinate GetFirstBoneCoordinate(Coordinate start, Coordinate direction, Func<int, bool> check)
        {
            // A zero step would never leave the board, so it returns Coordinate.Default at once.
            if (direction.x == 0 && direction.y == 0)
            {
                return Coordinate.Default;
            }
            // The search starts one step past start, so start's own block is never returned.
            Coordinate c = start + direction;
            while (CoreUtility.ValidCoordinate(c))
            {
                CoreBlock block = this[c];
                if (block != null && check(block.ID))
                {
                    return c;
                }
                c = c + direction;
            }
            return Coordinate.Default;
        }

        /// <summary>Last bonus of a level limited by moves: one random normal block per move left.</summary>
        public List<Coordinate> GetLBRewardBaseMove(int moves)
        {
            // Negative move counts give no cells.
            return GetRandomCountCoords(Coordinate.Default, Math.Max(0, moves), MatchType.None, null);
        }

        /// <summary>Last bonus of a level limited by time: one random normal block per five seconds left.</summary>
        public List<Coordinate> GetLBRewardBaseTime(float time)
        {
            // Partial periods are dropped: 12.9 seconds give 2 blocks, under 5 seconds none.
            return GetRandomCountCoords(Coordinate.Default, Math.Max(0, (int)(time / 5f)), MatchType.None, null);
        }
        #endregion

        #region Trigger shapes
        /// <summary>
        /// Methods with no shape give an empty list.
        /// </summary>
        public List<Coordinate> GetTriggerExplodeBlocks(TriggerInput input, FindBlockMethods method)
        {
            TriggerDelegate func = GetTriggerFunc(method);
            return func != null ? func(input) : new List<Coordinate>();
        }

        /// <summary>
        /// Cross, X and Mi keep each line as a separate group; every other method is a single group
        /// holding GetTriggerExplodeBlocks' result.
        /// </summary>
        public List<List<Coordinate>> GetTriggerExplodeBlocksAndGroup(TriggerInput input, FindBlockMethods method)
        {
            List<List<Coordinate>> groups = new List<List<Coordinate>>();
            Coordinate c = input.Coord;
            if (method == FindBlockMethods.Cross)
            {
                groups.Add(Line(c, 1, 0, true));
                groups.Add(Line(c, 0, 1, true));
            }
            else if (method == FindBlockMethods.X)
            {
                groups.Add(Line(c, 1, 1, true));
                groups.Add(Line(c, 1, -1, true));
            }
            else if (method == FindBlockMethods.Mi)
            {
                groups.Add(Line(c, 1, 0, true));
                groups.Add(Line(c, 0, 1, true));
                groups.Add(Line(c, 1, 1, true));
                groups.Add(Line(c, 1, -1, true));
            }
            else
            {
                groups.Add(GetTriggerExplodeBlocks(input, method));
            }
            return groups;
        }

        public TriggerDelegate GetTriggerFunc(FindBlockMethods method)
        {
            switch (method)
            {
                case FindBlockMethods.Self:
                case FindBlockMethods.FixTarge:
                    // The cell itself, kept only if valid.
                    return input => CoordsIf(new List<Coordinate>() { new Coordinate(input.Coord) });
                // SquareSmall and Center cover the 3x3 square, SquareBig the 5x5, both clipped to
                // valid cells.
                case FindBlockMethods.SquareSmall:
                case FindBlockMethods.Center:
                    return input => Square(input.Coord, 1);
                case FindBlockMethods.SquareBig:
                    return input => Square(input.Coord, 2);
                case FindBlockMethods.Row:
                    return input => Line(input.Coord, 1, 0, false);
                case FindBlockMethods.Column:
                    return input => Line(input.Coord, 0, 1, false);
                case FindBlockMethods.Cross:
                    return input => Merge(Line(input.Coord, 1, 0, false), Line(input.Coord, 0, 1, false));
                case FindBlockMethods.LeftLean:
                    return input => Line(input.Coord, 1, -1, false);
                case FindBlockMethods.RightLean:
                    return input => Line(input.Coord, 1, 1, false);
                case FindBlockMethods.X:
                    return input => Merge(Line(input.Coord, 1, 1, false), Line(input.Coord, 1, -1, false));
                case FindBlockMethods.Mi:
                    return input => Merge(Merge(Line(input.Coord, 1, 0, false), Line(input.Coord, 0, 1, false)),
                        Merge(Line(input.Coord, 1, 1, false), Line(input.Coord, 1, -1, false)));
                // The columns through x-1, x and x+1, merged without duplicates.
                case FindBlockMethods.III:
                    return input => Merge(Merge(Line(new Coordinate(input.Coord.x - 1, input.Coord.y), 0, 1, true), Line(input.Coord, 0, 1, false)),
                        Line(new Coordinate(input.Coord.x + 1, input.Coord.y), 0, 1, true));
                case FindBlockMethods.Nearby:
                    return input => GetValidNearCoords(input.Coord);
                case FindBlockMethods.Triangle:
                    return input => Triangle(input.Coord);
                case FindBlockMethods.SameColor:
                    return input =>
                    {
                        // A negative MatchID falls back to the block's colour, or to 0 when there
                        // is no block; the exploding cell itself is removed from the result.
                        int matchId = input.MatchID;
                        if (matchId < 0)
                        {
                            matchId = input.Block != null ? (int)input.Block.MatchType : 0;
                        }
                        List<Coordinate> list = GetAllSameColorBlock(matchId);
                        list.Remove(input.Coord);
                        return list;
                    };
                case FindBlockMethods.RandomCount:
                    // At least one random normal block, even for a count of zero.
                    return input => GetRandomCountCoords(input.Coord, Math.Max(1, input.Count), MatchType.None, null);
                case FindBlockMethods.RandomRC:
                    // Row or column with equal chance.
                    return input => UnityEngine.Random.Range(0, 2) == 0 ? Line(input.Coord, 1, 0, false) : Line(input.Coord, 0, 1, false);
                case FindBlockMethods.RowOneRandom:
                    return input => RowOneRandom();
                case FindBlockMethods.Envelop:
                // Envelop and AllBlocks both take every cell holding a block.
                case FindBlockMethods.AllBlocks:
                    return input => GetAllBlockCoordinates();
                default:
                    return null;
            }
        }

        private List<Coordinate> CoordsIf(List<Coordinate> coords)
        {
            // Modifies and returns the list it is given.
            coords.RemoveAll(c => !IsValidCoord(c));
            return coords;
        }

        /// <summary>
        /// Radius 1 gives up to 9 cells, radius 2 up to 25, clipped to valid cells.
        /// </summary>
        private List<Coordinate> Square(Coordinate center, int radius)
        {
            List<Coordinate> result = new List<Coordinate>();
            for (int i = -radius; i <= radius; i++)
            {
                for (int j = -radius; j <= radius; j++)
                {
                    Coordinate c = new Coordinate(center.x + i, center.y + j);
                    if (IsValidCoord(c))
                    {
                        result.Add(c);
                    }
                }
            }
            return result;
        }

        /// <summary>The valid cells on the line through the coordinate (itself included) with this step, both ways.</summary>
        private List<Coordinate> Line(Coordinate coord, int dx, int dy, bool fromSide)
        {
            List<Coordinate> result = new List<Coordinate>();
            // The coordinate itself is included only when valid.
            if (IsValidCoord(coord))
            {
                result.Add(new Coordinate(coord));
            }
            for (int sign = -1; sign <= 1; sign += 2)
            {
                Coordinate c = new Coordinate(coord.x + dx * sign, coord.y + dy * sign);
                // Invalid cells such as holes and walls are skipped rather than stopping the line,
                // which runs to the board edge both ways.
                while (CoreUtility.ValidCoordinate(c))
                {
                    if (IsValidCoord(c))
                    {
                        result.Add(new Coordinate(c));
                    }
                    c = new Coordinate(c.x + dx * sign, c.y + dy * sign);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds b's missing entries to a and returns a itself, so the first list is changed.
        /// </summary>
        private static List<Coordinate> Merge(List<Coordinate> a, List<Coordinate> b)
        {
            for (int i = 0; i < b.Count; i++)
            {
                if (!a.Contains(b[i]))
                {
                    a.Add(b[i]);
                }
            }
            return a;
        }

        private List<Coordinate> Triangle(Coordinate coord)
        {
            List<Coordinate> result = new List<Coordinate>();
            // Rows y, y-1 and y-2 below the cell, widening from 1 to 3 to 5 cells, for up to 9
            // cells.
            for (int j = 0; j <= 2; j++)
            {
                for (int i = -j; i <= j; i++)
                {
                    Coordinate c = new Coordinate(coord.x + i, coord.y - j);
                    if (IsValidCoord(c))
                    {
                        result.Add(c);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// One random normal block per row, bottom row first; rows without a normal block add
        /// nothing.
        /// </summary>
        private List<Coordinate> RowOneRandom()
        {
            List<Coordinate> result = new List<Coordinate>();
            for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
            {
                List<Coordinate> row = new List<Coordinate>();
                for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    Coordinate c = new Coordinate(i, j);
                    if (this[c] != null && CoreDefine.IsNormal(this[c].ID))
                    {
                        row.Add(c);
                    }
                }
                if (row.Count > 0)
                {
                    result.Add(row[UnityEngine.Random.Range(0, row.Count)]);
                }
            }
            return result;
        }
        #endregion
    }
}
