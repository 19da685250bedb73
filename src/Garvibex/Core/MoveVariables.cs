/*
 * Builds and scrolls extra board rows beyond the fixed pan area, so a level taller (or wider) than
 * the pan can be played page by page. Init saves the three moving transforms' start positions and
 * works out the board bounds. Reset builds, from the level config, preview tiles, pan-block images
 * and the row-keyed GenerateCoreBlocks table; empty or random cells are re-rolled until they make
 * no line of three. After each clear, CheckMoveNext calls MoveNext, which adds rows as needed,
 * shows a four-row strip, tweens the transforms and ends in FinishedMovePanBlocks. That method
 * shifts the pan's block, wrapper and pan-block data by four rows, places the new rows and
 * advances passedOffset, which the row maths in every step reads.
 */
using System.Collections.Generic;
using Garvibex.UI;
using PelviRio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.Core
{
    /// <summary>
    /// 移动盘的数据类
    /// </summary>
    [System.Serializable]
    public class MoveVariables
    {
        /// <summary>
        /// 向上偏移 18 行开始移动 
        /// </summary>
        const int BeginMoveOffset = 18;
        
        /// <summary>
        /// 每次向上偏移 4 行进行移动
        /// </summary>
        const int MaxMoveOffset = 4;

        /// <summary>
        /// Scroll speed in local units per second; tween time is distance divided by this, so a
        /// 260-unit move takes 1 second at the default.
        /// </summary>
        public float PanMoveSpeed = 260f;

        #region 移动盘相关

        /// <summary>
        /// 是否是周赛
        /// </summary>
        public bool IsWeekBattle = false;
        
        /// <summary>
        /// MoveOthers, MovePan and MoveBlock are always moved together by the same offset and
        /// duration, and snapped back to their saved start positions after each vertical move.
        /// </summary>
        public Transform MoveOthers;

        public Transform MovePan;

        public Transform MoveBlock;

        /// <summary>
        /// 移动时候，额外显示的拼接 bg 图片
        /// </summary>
        public GameObject[, ] ExtraBlockBGArray;

        /// <summary>
        /// 开始移动前显示的 block
        /// </summary>
        public GameObject[, ] InitExtraBlockArray;
    
        /// <summary>
        /// 移动时候，额外显示的拼接 block 图片
        /// </summary>
        public GameObject[, ] InitExtraPanBlockArray;

        /// <summary>
        /// 开始移动前显示的 panblock
        /// </summary>
        public Dictionary<int, List<CorePanBlock>> InitPanBlocks = new Dictionary<int, List<CorePanBlock>>();
    
        /// <summary>
        /// 移动时候，额外显示的 block
        /// </summary>
        public GameObject[, ] ExtraBlockImgArray;

        /// <summary>
        /// 移动时候，额外显示的的 panblock
        /// </summary>
        public GameObject[, ] ExtraPanBlockArray;

        /// <summary>
        /// Preview big-block objects mapped to the coordinate they were drawn at;
        /// FinishedMovePanBlocks shifts inactive entries down by MaxMoveOffset rows and destroys
        /// active ones.
        /// </summary>
        public Dictionary<GameObject, Coordinate> ExtraBigBlockDic = new Dictionary<GameObject, Coordinate>();

        /// <summary>
        /// Start positions of the three moving transforms, captured in Init; ResetMovePan tweens
        /// back to them and ResetMovePanPosition snaps back to them.
        /// </summary>
        private Vector3 oldMoveOtherPos = Vector3.zero;
        private Vector3 oldMovePanPos = Vector3.zero;
        private Vector3 oldMoveBlockPos = Vector3.zero;

        /// <summary>
        /// 生成滚动到页面上的块
        /// </summary>
        public Dictionary<int, List<CoreBlock>> GenerateCoreBlocks = new Dictionary<int, List<CoreBlock>>();
        /// <summary>
        /// Returns the big-block manager's own list, so anything added there also shows up here
        /// when InitWrappers draws previews.
        /// </summary>
        public List<CoreBigBlock> GenerateBigBlocks
        {
            get { return panScene.Pan.BigBlockManager.NeedGenerateBigBlocks; }
        }
        
        /// <summary>
        /// 如果起始 y 坐标大于 0，则是需要移动高度
        /// </summary>
        private bool isMoveHeight
        {
            // startH stays 0 unless InitPanBorder found the height over PANHEIGHT while the width
            // was not over PANWIDTH, so horizontal mode is the default.
            get { return startH > 0; }
        }

        #endregion

        /// <summary>
        /// 盘面场景
        /// </summary>
        private PuzzlePanScene panScene;
        
        /// <summary>
        /// 关卡盘面数据
        /// </summary>
        private LevelPanData panData;
        
        /// <summary>
        /// 盘面有效区域
        /// </summary>
        private List<int> panSize;


        /// <summary>
        /// x 起始坐标
        /// </summary>
        private int startW;
        
        /// <summary>
        /// y 起始坐标
        /// </summary>
        private int startH;

        /// <summary>
        /// 盘面 x 最大坐标
        /// </summary>
        private int maxW;
        
        /// <summary>
        /// 盘面 y 最大坐标
        /// </summary>
        private int maxH;
        
        /// <summary>
        /// 已经位移的行数
        /// </summary>
        private int passedOffset;

        /// <summary>
        /// Must run before a non-first Reset, because Reset's array sizes come from the bounds
        /// computed here by InitPanBorder.
        /// </summary>
        public void Init(LevelPanData data, PuzzlePanScene pan)
        {
            panData = data;
            panScene = pan;
            panSize = data.PanSize;
            // Setting this turns on the early-return guards in BeginMovePan, CheckMoveNext,
            // MoveNext and ResetMovePan.
            IsWeekBattle = true;
            
            // Saved before any scroll, so later resets return the transforms to the layout the
            // scene started with.
            oldMoveOtherPos = MoveOthers.localPosition;
            oldMovePanPos = MovePan.localPosition;
            oldMoveBlockPos = MoveBlock.localPosition;
            
            // startW and startH are only ever set here and are not cleared, so a second Init keeps
            // any value set by an earlier one.
            InitPanBorder();
        }

        /// <summary>
        /// With isFirstReset true nothing is built or cleared; on later calls all previous preview
        /// objects are cleared and every table is rebuilt from the level config.
        /// </summary>
        public void Reset(bool isFirstReset)
        {
            // Returns before any array is allocated, so callers must not call MoveNext or
            // BeginMovePan until a non-first Reset has run.
            if (isFirstReset)
            {
                return;
            }
            
            GenerateCoreBlocks.Clear();
            if (InitPanBlocks != null)
            {
                InitPanBlocks.Clear();
            }
            else
            {
                InitPanBlocks = new Dictionary<int, List<CorePanBlock>>();
            }
            
            // Counts of config columns and rows outside the fixed pan; for example a 25-row config
            // with startH 10 gives 15 rows, while blockWidth is then the full maxW because startW
            // is 0.
            int blockWidth = maxW - startW;
            int blockHeight = maxH - startH;

            // The old arrays still hold the previous level's objects here, so they are walked with
            // the old sizes before being replaced a few lines below.
            if (InitExtraBlockArray != null && InitExtraPanBlockArray != null)
            {
                GameObject go = null;

                for (int i = 0; i < blockWidth; i++)
                {
                    for (int j = 0; j < blockHeight; j++)
                    {
                        go = InitExtraBlockArray[i, j];
                        if (go != null)
                        {
                            go.SetActive(false);
                        }
                        
                        go = InitExtraPanBlockArray[i, j];
                        if (go != null)
                        {
                            go.SetActive(false);
                            GameObject.Destroy(go);
                        }
                    }
                }
            }

            // Big-block previews from the previous build are hidden and destroyed before the
            // dictionary is emptied, so no stale key survives into the new level.
            foreach (var item in ExtraBigBlockDic.Keys)
            {
                item.SetActive(false);
                GameObject.Destroy(item);
            }
            ExtraBigBlockDic.Clear();
            
            // The three Init arrays cover every off-pan config cell, indexed by offset from startW
            // and startH, and must exist before InitPanBG, InitPanBlock and InitWrappers write
            // into them.
            ExtraBlockBGArray = new GameObject[blockWidth, blockHeight];
            InitExtraBlockArray = new GameObject[blockWidth, blockHeight];
            InitExtraPanBlockArray = new GameObject[blockWidth, blockHeight];
            
            // The scroll strip holds MaxMoveOffset rows across the full width when moving
            // vertically, or MaxMoveOffset columns across the full height when moving
            // horizontally.
            if (isMoveHeight)
            {
                ExtraBlockImgArray = new GameObject[blockWidth, MaxMoveOffset];
                ExtraPanBlockArray = new GameObject[blockWidth, MaxMoveOffset];
            }
            else
            {
                ExtraBlockImgArray = new GameObject[MaxMoveOffset, blockHeight];
                ExtraPanBlockArray = new GameObject[MaxMoveOffset, blockHeight];
            }

            // Order matters: backgrounds first, then pan tiles, then blocks, because InitWrappers
            // fills GenerateCoreBlocks, which the random-color check reads.
            InitPanBG();
            InitPanBlock();
            InitWrappers();
        }
        
        /// <summary>
        /// 初始化盘面边界
        /// </summary>
        private void InitPanBorder()
        {
            // panSize holds the config width at index 0 and height at index 1.
            maxW = panSize[0];
            maxH = panSize[1];

            // Width is checked first, so a level over both limits only scrolls sideways; if
            // neither limit is exceeded, both starts stay 0.
            if (panSize[0] > CoreDefine.PANWIDTH)
            {
                startW = CoreDefine.PANWIDTH;
            }
            else if (panSize[1] > CoreDefine.PANHEIGHT)
            {
                startH = CoreDefine.PANHEIGHT;
            }
        }

        /// <summary>
        /// 开始初始化背景
        /// </summary>
        private void InitPanBG()
        {
            int bigX = 0;
            int bigY = 0;

            // Backgrounds are drawn only for rows and columns below BeginMoveOffset, the distance
            // BeginMovePan scrolls at first; a 30-row config still gets backgrounds only up to row
            // 17.
            int height = Mathf.Min(maxH, BeginMoveOffset);
            int width = Mathf.Min(maxW, BeginMoveOffset);

            for (int j = startH; j < height; j++)
            {
                bigY = j - startH;

                for (int i = startW; i < width; i++)
                {
                    bigX = i - startW;
                    
                    // (i + j) parity alternates the two background sprites in a checkerboard; cell
                    // (3,4) has sum 7 and uses PanBlock_BG_1.
                    bool isShowBG0 = (i + j) % 2 == 0;
                    string bgName = isShowBG0 ? "PanBlock_BG_0" : "PanBlock_BG_1";
                    
                    // y is (j - height) blocks, so it is negative for every drawn row, and row
                    // height - 1 sits one block below the MovePan origin.
                    int posX = i * CoreDefine.BLOCKLENTH;
                    int posY = (j - height) * CoreDefine.BLOCKLENTH;
                    string name = "Pre_" + bgName;

                    var go = AssetManager.Instance.LoadInstance(name, MovePan, new Vector3(posX, posY));
                    ((RectTransform)go.transform).sizeDelta = new Vector2(CoreDefine.BLOCKLENTH + 1, CoreDefine.BLOCKLENTH + 1);
                    
                    // Stored by offset from the start bounds, so the first drawn cell (startW,
                    // startH) lands at [0, 0].
                    ExtraBlockBGArray[bigX, bigY] = go;
                }
            }
        }

        /// <summary>
        /// 开始初始化盘面方块
        /// </summary>
        private void InitPanBlock()
        {
            Image img = null;
            int panBlockType = 0;
            // May be null or empty, in which case every cell gets the fixed default transporter
            // value below.
            List<List<int>> transporterConfig = panData.TransporterConfig;
            
            int bigX = 0;
            int bigY = 0;

            // Unlike InitPanBG, this covers every off-pan config cell, not just those under
            // BeginMoveOffset.
            for (int i = startW; i < maxW; i++)
            {
                bigX = i - startW;
                
                for (int j = startH; j < maxH; j++)
                {
                    bigY = j - startH;

                    // Config rows count from the top, so the row is flipped into pan coordinates;
                    // config row PANHEIGHT - 1 maps to pan y 0.
                    Coordinate coord = new Coordinate(i, CoreDefine.PANHEIGHT - 1 - j);

                    panBlockType = panData.PanConfig[j][i];
                    Vector3 pos = CoreUtility.CoordinateToPosition(coord);

                    int transporterType = 240000;
                    if (transporterConfig != null && transporterConfig.Count > 0)
                    {
                        transporterType = transporterConfig[j][i];
                    }
                    
                    CorePanBlock block = new CorePanBlock(panBlockType, transporterType , coord);
                    // The outer loop runs over columns, so each row's list is filled in column
                    // order and its list position equals the column's offset from startW.
                    if (!InitPanBlocks.ContainsKey(j))
                    {
                        InitPanBlocks.Add(j, new List<CorePanBlock>());
                    }
                    
                    InitPanBlocks[j].Add(block);

                    // These three pan-block types still get a CorePanBlock record above, but no
                    // tile image is made for them, so their InitExtraPanBlockArray slot stays
                    // null.
                    if (panBlockType != 160004 
                        && panBlockType != 160001 
                        && panBlockType != 160010)
                    {
                        GameObject panGo = AssetManager.Instance.LoadInstance("BlockBG", panScene.PanBlockRoot.transform, pos);
                        img = panGo.GetComponent<Image>();
                        string panName = PanBlockDataManager.Instance.GetData(panBlockType).Name;
                        img.sprite = SpriteUtility.GetSprite(panName);

                        InitExtraPanBlockArray[bigX, bigY] = panGo;
                    }
                }
            }
        }

        /// <summary>
        /// 开始初始化块
        /// </summary>
        private void InitWrappers()
        {
            int panBlockType = 0;
            int blockType = 0;
            CoreBlock cBlock = null;
            List<Coordinate> coordsChange = new List<Coordinate>();

            // Only cells under these limits get a preview image, matching the area InitPanBG
            // covers.
            int height = Mathf.Min(maxH, BeginMoveOffset);
            int width = Mathf.Min(maxW, BeginMoveOffset);

            for (int j = startH; j < maxH; j++)
            {
                for (int i = startW; i < maxW; i++)
                {
                    panBlockType = panData.PanConfig[j][i];
                    
                    // These two pan types get a null entry in GenerateCoreBlocks, so their row
                    // list keeps one slot per column.
                    if (panBlockType == 160004 || panBlockType == 160010)
                    {
                        GenerateBlock(new Coordinate(i, j), 0);
                        continue;
                    }

                    // This block id is handled as an empty cell, so it goes through the
                    // random-color pass below.
                    blockType = panData.BlockConfig[j][i];
                    if (blockType == 140114)
                    {
                        blockType = 0;
                    }
                    
                    Coordinate coord = new Coordinate(i, j);
                    cBlock = GenerateBlock(coord, blockType);

                    // Empty and random-crystal cells are deferred until every fixed block is in
                    // GenerateCoreBlocks, so the line-of-three check sees neighbours on both
                    // sides.
                    if (blockType == 0 || CoreDefine.IsCrystalRandom(blockType))
                    {
                        coordsChange.Add(coord);
                    }
                    else if (j < height && i < width)
                    {
                        ShowInitExtraBlockImage(cBlock);
                    }
                }
            }

            // The second pass fills deferred cells in row-major order, so each pick also sees the
            // colors chosen for earlier deferred cells.
            for (int k = 0, len = coordsChange.Count; k < len; k++)
            {
                Coordinate coord = coordsChange[k];
                cBlock = GenerateChangeColorBlock(coord, false);
                if (coord.y < height && coord.x < width)
                {
                    ShowInitExtraBlockImage(cBlock);
                }
            }
            
            // Previews are drawn for every big block the manager reports, not only those inside
            // the preview limits.
            foreach (CoreBigBlock block in GenerateBigBlocks)
            {
                ShowInitExtraBigBlockImage(block);
            }
        }

        /// <summary>
        /// 生成一个块
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="blockId"></param>
        /// <returns></returns>
        private CoreBlock GenerateBlock(Coordinate coord, int blockId)
        {
            // A zero id leaves block null, yet it is still added to the row list below so column
            // positions stay aligned.
            CoreBlock block = null;
            
            // j is the column and i the row here, the opposite of the caller's loop names.
            int j = coord.x;
            int i = coord.y;
            
            // Blank block ids get the CoreBlankBlock type; any other non-zero id becomes a plain
            // CoreBlock.
            if (blockId != 0)
            {
                BlockInitArg arg = new BlockInitArg(panScene.Pan);
                arg.Coord = coord;
                arg.Id = blockId;

                // The buff table may be missing or shorter than the board, so it is read only when
                // both indexes fall inside it.
                if (panData.BuffConfig != null && i < panData.BuffConfig.Count && j < panData.BuffConfig[i].Count)
                {
                    arg.BuffID = panData.BuffConfig[i][j];
                }
                
                if (CoreDefine.IsBlankBlock(arg.Id))
                {
                    block = new CoreBlankBlock(arg);
                }
                else
                {
                    block = new CoreBlock(arg);
                }
            }
            
            // The list is created with room for one row of blocks; the key is the config row
            // index.
            if (!GenerateCoreBlocks.ContainsKey(i))
            {
                int widthCount = maxW - startW;
                GenerateCoreBlocks.Add(i, new List<CoreBlock>(widthCount));
            }
            
            // Appended, not stored by column, so callers must add cells left to right for list
            // positions to match columns.
            GenerateCoreBlocks[i].Add(block);

            return block;
        }

        /// <summary>
        /// 生成一个改变颜色的方块
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="userGenerate">是否是用户生成的随机颜色块，为 true 表示可以生成消除的颜色</param>
        private CoreBlock GenerateChangeColorBlock(Coordinate coord, bool userGenerate)
        {
            // Reuses the same row-keyed table as GenerateBlock, so both generation paths can share
            // one row.
            BlockInitArg arg = new BlockInitArg(panScene.Pan);
            arg.Coord = coord;

            int j = coord.x;
            int i = coord.y;

            // MoveNext asks for rows that do not exist yet, so the row is created on demand here.
            if (!GenerateCoreBlocks.ContainsKey(i))
            {
                int widthCount = maxW - startW;
                GenerateCoreBlocks.Add(i, new List<CoreBlock>(widthCount));
            }

            // Pads the row with nulls up to column j so the indexed read and write below cannot go
            // out of range; asking for column 5 in a 3-entry row adds three nulls.
            while (j >= GenerateCoreBlocks[i].Count)
            {
                GenerateCoreBlocks[i].Add(null);
            }

            // A block already at this cell seeds the spawner with its id, as for a crystal-random
            // cell from the config.
            CoreBlock preBlock = GenerateCoreBlocks[i][j];
            if (preBlock != null)
            {
                arg.Id = preBlock.ID;
            }
            
            BlockInstanceData blockData;
            // The spawner is asked again until the result is a big block or would not complete a
            // line of three with same-colored neighbours.
            do 
            {
                panScene.Pan.Spawner.GenerateBlockInitArg(arg, userGenerate);
                blockData = BlockInstanceDataManager.Instance.GetData(arg.Id);
            } while (!CoreDefine.IsBigBlock(arg.Id) 
                     && CheckCanMatchSingle(coord, blockData.MatchData.MatchType));

            // The buff is read after the color loop, so re-rolling the id does not reset it.
            if (panData.BuffConfig != null && i < panData.BuffConfig.Count && j < panData.BuffConfig[i].Count)
            {
                arg.BuffID = panData.BuffConfig[i][j];
            }

            // Replaces, rather than appends, the entry at column j, so the first pass's
            // placeholder or null is overwritten.
            preBlock = new CoreBlock(arg);
            GenerateCoreBlocks[i][j] = preBlock;
            
            return preBlock;
        }

        /// <summary>
        /// 检测只消除该颜色方块，达到2个以上消除
        /// </summary>
        /// <param name="coord"></param>
        /// <param name="matchType"></param>
        /// <returns></returns>
        private bool CheckCanMatchSingle(Coordinate coord, MatchType matchType)
        {
            // Blocks with no match type can never form a line, so they are accepted at once.
            if (matchType == MatchType.None)
            {
                return false;
            }
            
            int minX = coord.x;
            int maxX = coord.x;
            int minY = coord.y;
            int maxY = coord.y;
            
            // Walks left from the cell while neighbours share the match type and can match; minX
            // stops at the last such column.
            for (int i = coord.x - 1; i >= 0; i--)
            {
                CoreBlock block = GenerateCoreBlocks[coord.y][i];
                if (block != null && block.MatchType == matchType && block.CanMatch)
                {
                    minX = i;
                }
                else
                {
                    break;
                }
            }
            
            // Walks right up to the end of the row list, so columns not yet padded or generated
            // count as a gap.
            for (int i = coord.x + 1; i < GenerateCoreBlocks[coord.y].Count; i++)
            {
                CoreBlock block = GenerateCoreBlocks[coord.y][i];
                if (block != null && block.MatchType == matchType && block.CanMatch)
                {
                    maxX = i;
                }
                else
                {
                    break;
                }
            }

            // Rows under startH are on the live board, so they are read from the pan's BlockArray
            // with the row flipped into pan coordinates; later rows come from GenerateCoreBlocks.
            for (int i = coord.y - 1; i >= 0; i--)
            {
                CoreBlock block = null;
                // For example, with startH 10, row 9 maps to BlockArray y PANHEIGHT - 10.
                if (i < startH)
                {
                    block = panScene.Pan.BlockArray[coord.x, CoreDefine.PANHEIGHT - i - 1];
                }
                else
                {
                    block = GenerateCoreBlocks[i][coord.x];
                }

                if (block != null && block.MatchType == matchType && block.CanMatch)
                {
                    minY = i;
                }
                else
                {
                    break;
                }
            }
            
            // Keeps going only while the next row exists in the table, so a row not built yet ends
            // the scan.
            for (int i = coord.y + 1; GenerateCoreBlocks.ContainsKey(i); i++)
            {
                CoreBlock block = null;
                if (i < startH)
                {
                    block = panScene.Pan.BlockArray[coord.x, CoreDefine.PANHEIGHT - i - 1];
                }
                else
                {
                    block = GenerateCoreBlocks[i][coord.x];
                }
                
                if (block != null && block.MatchType == matchType && block.CanMatch)
                {
                    maxY = i;
                }
                else
                {
                    break;
                }
            }

            // A span of 2 means three cells in a line, the cell itself included; neighbours at x-1
            // and x-2 give maxX - minX = 2 and force a re-roll.
            if ((maxX - minX >= 2) || (maxY - minY >= 2))
            {
                return true;
            }

            return false;
        }


        #region 额外显示逻辑
        
        /// <summary>
        /// 显示额外BigBlock
        /// </summary>
        /// <param name="block"></param>
        private void ShowInitExtraBigBlockImage(CoreBigBlock block)
        {
            // A new Coordinate is built from the block's, so later edits to the dictionary value
            // leave the block itself unchanged.
            Coordinate coord = new Coordinate(block.Coord);
            Vector3 pos = CoreUtility.CoordinateToPosition(coord);
            GameObject go = AssetManager.Instance.LoadInstance(block.Data.Prefab, MoveBlock, pos);

            // The wrapper only sets the life display and is then disabled and destroyed, leaving a
            // plain image object under MoveBlock.
            PuzzleBlockBigWrapper wrapper = go.GetComponent<PuzzleBlockBigWrapper>();
            wrapper.SetLifeNum(block.Life);
            wrapper.enabled = false;
            GameObject.Destroy(wrapper);

            ExtraBigBlockDic.Add(go, coord);
        }
        
        /// <summary>
        /// Draws a single-cell block as a static preview image in its off-pan config cell and
        /// records it in InitExtraBlockArray.
        /// </summary>
        private void ShowInitExtraBlockImage(CoreBlock cBlock)
        {
            if (cBlock == null)
            {
                return;
            }
            
            // The config row is flipped into pan coordinates before being turned into a local
            // position, as in InitPanBlock.
            Coordinate coord = new Coordinate(cBlock.Coord.x, CoreDefine.PANHEIGHT - 1 - cBlock.Coord.y);
            Vector3 pos = CoreUtility.CoordinateToPosition(coord);
            
            // Blocks whose color is not valid in this scene are drawn with their no-face look when
            // the block data has one.
            bool forceMask = false;
            if (cBlock.Data.MatchData.MatchType != MatchType.None 
                && cBlock.Data.MatchData.MatchType != MatchType.SwitchMatch)
            {
                BlockType t = (BlockType) CoreDefine.MatchTypeToBlockType(cBlock.Data.MatchData.MatchType);
                if (cBlock.Data.IsHadNoFace && !panScene.IsBlockValidType(t))
                {
                    forceMask = true; 
                }
            }
            
            GameObject go = null;
            // The no-face prefab is tried first; if it does not load, go stays null and the normal
            // prefab is used.
            if (forceMask && cBlock.Data.IsHadNoFacePrefab)
            {
                go = AssetManager.Instance.LoadInstance(cBlock.Data.Prefab + "_NoFace", MoveBlock, pos);
            }

            if (go == null)
            {
                go = AssetManager.Instance.LoadInstance(cBlock.Data.Prefab, MoveBlock, pos);
            }
          
            PuzzleBlockWrapper wrapper = null;

            // Blank blocks carry a different wrapper component type, so the lookup must match the
            // block kind.
            if (CoreDefine.IsBlankBlock(cBlock.ID))
            {
                wrapper = go.GetComponent<PuzzleBlockBlankWrapper>();
            }
            else
            {
                wrapper = go.GetComponent<PuzzleBlockWrapper>();
            }
            
            // Blocks with id 0 or with no Image keep the prefab's default sprite.
            Image img = wrapper.Image;
            if (cBlock.ID != 0 && img != null)
            {
                img.enabled = true;
                string name = cBlock.Name;
                if (forceMask)
                {
                    name = cBlock.Data.NoFaceName;
                }
                
                img.sprite = SpriteUtility.GetSprite(name);
            }
            
            // An extra overlay sprite is set only when the block data names one.
            string subImgName = cBlock.Data.GetAddSubImage();
            if (!string.IsNullOrEmpty(subImgName))
            {
                wrapper.m_subImage.sprite = SpriteUtility.GetSprite(subImgName);
            }
            
            // Done after every sprite is set, since the wrapper gives access to the images;
            // afterwards the object is only a picture.
            wrapper.enabled = false;
            GameObject.Destroy(wrapper);
            
            // Buff overlays are added only for buffed blocks whose buff has a prefab, and are
            // parented under the block so they move with it.
            if (cBlock.IsBuffEffected && !string.IsNullOrEmpty(cBlock.BuffData.Prefab))
            {
                string buffImgName = cBlock.BuffData.Name;
                GameObject buffGo = AssetManager.Instance.LoadInstance(cBlock.BuffData.Prefab, go.transform, Vector3.zero);

                Image buffImg = buffGo.GetComponent<Image>();
                if (buffImg != null)
                {
                    buffImg.sprite = SpriteUtility.GetSprite(buffImgName);
                }

                buffImg.enabled = cBlock.ID != 140111; // 面具图标不显示
            }
            
            // Same offset indexing as InitExtraPanBlockArray, so ShowExtraBlockImage can pick up
            // both objects for a cell together.
            int bigX = cBlock.Coord.x - startW;
            int bigY = cBlock.Coord.y - startH;
            InitExtraBlockArray[bigX, bigY] = go;
        }

        /// <summary>
        /// 显示方块 如果需要改变绘制顺序可以用这个方法
        /// </summary>
        /// <param name="cBlock"></param>
        private void ShowExtraBlockImage(CoreBlock cBlock, int rowIndex)
        {
            // Draws one block into the scroll strip at slot rowIndex, reusing its preview object
            // when InitWrappers made one.
            if(cBlock == null)
            {
                return;
            }

            // widthIndex is the column offset, heightIndex the strip slot 0 to MaxMoveOffset - 1,
            // heightIndex2 the block's offset into the Init arrays.
            int widthIndex = cBlock.Coord.x - startW;
            int heightIndex = rowIndex;
            int heightIndex2 = cBlock.Coord.y - startH;
            
            // For rows still inside the preview area, the preview objects are moved into the strip
            // slot instead of building new ones; past it, the slot keeps whatever it held.
            if (InitExtraBlockArray != null && InitExtraBlockArray.GetLength(1) > heightIndex2)
            {
                ExtraBlockImgArray[widthIndex, heightIndex] = InitExtraBlockArray[widthIndex, heightIndex2];
                ExtraPanBlockArray[widthIndex, heightIndex] = InitExtraPanBlockArray[widthIndex, heightIndex2];
            }
            
            // Slot 0 is drawn at pan row -1, slot 1 at -2 and so on, the rows the four-row scroll
            // brings into view.
            Coordinate coord = new Coordinate(cBlock.Coord.x, -rowIndex - 1);
            Vector3 pos = CoreUtility.CoordinateToPosition(coord);

            // A null slot means the row had no preview, so a fresh image is built with the same
            // rules as ShowInitExtraBlockImage.
            if (ExtraBlockImgArray[widthIndex, heightIndex] == null)
            {
                bool forceMask = false;
                if (cBlock.Data.MatchData.MatchType != MatchType.None 
                    && cBlock.Data.MatchData.MatchType != MatchType.SwitchMatch)
                {
                    BlockType t = (BlockType) CoreDefine.MatchTypeToBlockType(cBlock.Data.MatchData.MatchType);
                    if (cBlock.Data.IsHadNoFace && !panScene.IsBlockValidType(t))
                    {
                        forceMask = true;
                    }
                }

                GameObject go = null;
                if (forceMask && cBlock.Data.IsHadNoFacePrefab)
                {
                    go = AssetManager.Instance.Load<GameObject>(cBlock.Data.Prefab + "_NoFace");
                }

                if (go == null)
                {
                    go = AssetManager.Instance.Load<GameObject>(cBlock.Data.Prefab);
                }
                
                // Instantiated by hand, so scale and local position are set explicitly after
                // parenting to MoveBlock.
                go = Object.Instantiate(go, MoveBlock);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = pos;

                PuzzleBlockWrapper wrapper = null;

                if (CoreDefine.IsBlankBlock(cBlock.ID))
                {
                    wrapper = go.GetComponent<PuzzleBlockBlankWrapper>();
                }
                else
                {
                    wrapper = go.GetComponent<PuzzleBlockWrapper>();
                }
                
                Image img = wrapper.Image;
                if (cBlock.ID != 0 && img != null)
                {
                    img.enabled = true;
                    string name = cBlock.Name;
                    if (forceMask)
                    {
                        name = cBlock.Data.NoFaceName;
                    }
                    
                    img.sprite = SpriteUtility.GetSprite(name);
                }

                string subImgName = cBlock.Data.GetAddSubImage();
                if (!string.IsNullOrEmpty(subImgName))
                {
                    wrapper.m_subImage.sprite = SpriteUtility.GetSprite(subImgName);
                }

                wrapper.enabled = false;
                GameObject.Destroy(wrapper);
                
                if (cBlock.IsBuffEffected && !string.IsNullOrEmpty(cBlock.BuffData.Prefab))
                {
                    string buffImgName = cBlock.BuffData.Name;
                    GameObject buffGo = AssetManager.Instance.LoadInstance(cBlock.BuffData.Prefab, go.transform, Vector3.zero);

                    var buffImg = buffGo.GetComponent<Image>();
                    if (buffImg != null)
                    {
                        buffImg.sprite = SpriteUtility.GetSprite(buffImgName);
                    }

                    buffImg.enabled = cBlock.ID != 140111; // 面具图标不显示
                }
                    
                ExtraBlockImgArray[widthIndex, heightIndex] = go;
            }
            else
            {
                // A reused preview was hidden by HiddenInitExtraObjects, so it is moved to the
                // strip position and shown again.
                GameObject go = ExtraBlockImgArray[widthIndex, heightIndex];
                go.transform.localPosition = pos;
                go.SetActive(true);
            }

            // The matching pan tile, if any, is moved to the same strip position and shown.
            if (ExtraPanBlockArray[widthIndex, heightIndex] != null)
            {
                GameObject panGo = ExtraPanBlockArray[widthIndex, heightIndex];
                panGo.transform.localPosition = pos;
                panGo.SetActive(true);
            }
        }

        /// <summary>
        /// 显示额外BigBlock
        /// </summary>
        /// <param name="block"></param>
        private void ShowExtraBigBlockImage(CoreBigBlock block)
        {
            // Shows a big block in the strip, reusing any preview already drawn at the same
            // coordinate.
            Coordinate coord = block.Coord;
            Vector3 pos = CoreUtility.CoordinateToPosition(coord);

            // ContainsValue and the loop compare by coordinate, so every preview at that cell is
            // moved and shown.
            if (ExtraBigBlockDic.ContainsValue(coord))
            {
                foreach (GameObject go in ExtraBigBlockDic.Keys)
                {
                    if (ExtraBigBlockDic[go] == coord)
                    {
                        go.transform.localPosition = pos;
                        // Moved to last sibling so it draws over the single-cell images under
                        // MoveBlock.
                        go.transform.SetAsLastSibling();
                        go.SetActive(true);
                    }
                }
                return;
            }
            
            // No preview exists for this coordinate, so a new one is made and recorded in
            // ExtraBigBlockDic.
            ShowInitExtraBigBlockImage(block);
        }
        #endregion

        #region 移动逻辑

        /// <summary>
        /// 重置盘面
        /// </summary>
        private void ResetMovePan()
        {
            // Tweens the three transforms back to their start positions after BeginMovePan's jump,
            // hiding the previews when done.
            if (!IsWeekBattle)
            {
                return;
            }
            
            // Input stays locked and masked until HiddenInitExtraObjects runs on tween completion.
            GameUIManager.Instance.LockScreen(true, true);
            panScene.SetBlockMask(true);
            
            // Duration grows with distance; for example 520 units at speed 260 take 2 seconds, so
            // all three transforms move at the same speed.
            float offset = Vector3.Distance(MoveOthers.localPosition, oldMoveOtherPos);
            float time = Mathf.Abs(offset / PanMoveSpeed);
            
            MoveOthers.DOLocalMove(oldMoveOtherPos, time);
            MovePan.DOLocalMove(oldMovePanPos, time);
            // The completion callback is attached only to MoveBlock's tween, which has the same
            // duration as the other two.
            MoveBlock.DOLocalMove(oldMoveBlockPos, time).OnComplete(HiddenInitExtraObjects);
            // Set when the tween starts, not when it ends, so the row maths restart from the first
            // page.
            passedOffset = 0;
        }

        /// <summary>
        /// Snaps back with no tween; used once the scroll animation is done and the data rows have
        /// been shifted.
        /// </summary>
        private void ResetMovePanPosition()
        {
            MoveOthers.transform.localPosition = oldMoveOtherPos;
            MovePan.transform.localPosition = oldMovePanPos;
            MoveBlock.transform.localPosition = oldMoveBlockPos;
        }
        
        /// <summary>
        /// 隐藏初始展示多余的额外对象
        /// </summary>
        private void HiddenInitExtraObjects()
        {
            // Ends the lock taken by ResetMovePan, then hides but keeps the preview objects, since
            // ShowExtraBlockImage may reuse them.
            GameUIManager.Instance.LockScreen(false, true);
            panScene.SetBlockMask(false);
            
            if (InitExtraBlockArray != null)
            {
                int width = InitExtraBlockArray.GetLength(0);
                int height = InitExtraBlockArray.GetLength(1);
                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        GameObject go = InitExtraBlockArray[i, j];
                        if (go != null)
                        {
                            go.SetActive(false);
                        }

                        go = InitExtraPanBlockArray[i, j];
                        if (go != null)
                        {
                            go.SetActive(false);
                        }
                    }
                }
            }
            
            // Big-block previews are hidden as well, keeping their coordinates so
            // FinishedMovePanBlocks can shift them.
            if (ExtraBigBlockDic.Count > 0)
            {
                foreach (var item in ExtraBigBlockDic.Keys)
                {
                    item.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// 开始移动
        /// </summary>
        public void BeginMovePan()
        {
            // Reveals the preview area by jumping the view, then scrolls back on the next frame.
            if (!IsWeekBattle)
            {
                return;
            }
            
            // Jumps by the rows (or columns) between the pan edge and BeginMoveOffset, the area
            // InitPanBG and InitWrappers drew; startH 10 gives an 8-row jump.
            if (isMoveHeight)
            {
                MoveScrollPanY(BeginMoveOffset - startH, true, null);
            }
            else
            {
                MoveScrollPanX(BeginMoveOffset - startW, true, null);
            }
            
            // Waiting one frame lets the jumped layout render before ResetMovePan starts the tween
            // back.
            UnityTimer.Instance.WaitForFrame(1, ResetMovePan);
        }

        /// <summary>
        /// 消完块以后检测移动
        /// </summary>
        public void CheckMoveNext()
        {
            // Called after clears; moves on only when no target block is left in the checked rows.
            if (!IsWeekBattle)
            {
                return;
            }
            
            Coordinate coord = new Coordinate();
            // Scans from the pan's last row down to the level's LineNumBeforMove row, across all
            // maxW columns.
            for (int j = CoreDefine.PANHEIGHT - 1; j >= panScene.CurrentLevelData.WeekBattle.LineNumBeforMove; j--)
            {
                coord.y = j;
                
                for (int i = 0; i < maxW; i++)
                {
                    coord.x = i;
                    // 检测盘面是否还有不是可以颜色的目标
                    CoreBlock block = panScene.Pan[coord];
                    // One remaining target block is enough to stop; no move happens.
                    if (block != null && panScene.PuzzleCounter.IsTarget(block.ID))
                    {
                        return;
                    }
                }
            }
            
            // Reached only after every checked cell is empty or holds a non-target block.
            MoveNext();
        }
        
        /// <summary>
        /// 移动到下一页
        /// 需要显示坐标超出 9,12 盘面区域偏移量，并且需要产生随机颜色
        /// </summary>
        public void MoveNext()
        {
            if (!IsWeekBattle)
            {
                return;
            }
            
            // The horizontal path only animates a MaxMoveOffset-column scroll with no callback,
            // and changes no board data.
            if (!isMoveHeight) // 横向偏移
            {
                MoveScrollPanX(MaxMoveOffset, false, null);
            }
            else // 纵向偏移
            {
                GameUIManager.Instance.LockScreen(true, true);
                panScene.SetBlockMask(true);
                
                // lastRow is the first config row not yet on the pan; with passedOffset 8 and
                // startH 10 it would be row 18.
                int lastRow = passedOffset + CoreDefine.PANHEIGHT;
                // 上一关世界坐标到当前的剩余行数
                int needUpdateCount = Mathf.Min(lastRow + MaxMoveOffset - maxH, MaxMoveOffset);
                // needUpdateCount is the count of the next four rows past the config's end; with
                // lastRow 20 and maxH 22 it is min(2, 4) = 2, while lastRow + 4 <= maxH makes it 0
                // or less and nothing is generated.
                if (needUpdateCount > 0)
                {
                    List<CoreBigBlock> bigs = new List<CoreBigBlock>();
                    Coordinate tempCoord = new Coordinate();
                    for (int k = 0; k < needUpdateCount; k++)
                    {
                        // Generated rows fill the end of the four-row window; in the example above
                        // k 0 and 1 give rows 22 and 23.
                        int newY = lastRow + k + (MaxMoveOffset - needUpdateCount);
                        
                        // Rows already in the table are kept, so a row is never generated twice.
                        if (GenerateCoreBlocks.ContainsKey(newY))
                        {
                            continue;
                        }
                        
                        tempCoord.y = newY;
                        for (int i = 0; i < maxW; i++)
                        {
                            tempCoord.x = i;
                            
                            // userGenerate true is passed to the spawner for these rows, unlike
                            // the config pass in InitWrappers.
                            GenerateChangeColorBlock(tempCoord, true);
                            //第一页已经展示的不需要填充 
                            if (passedOffset < maxH && newY >= maxH)
                            {
                                if (!InitPanBlocks.ContainsKey(newY))
                                {
                                    InitPanBlocks.Add(newY, new List<CorePanBlock>());
                                }
                                // Adds one default pan block for each column not yet in the row,
                                // so FinishedMovePanBlocks can index every column.
                                if (InitPanBlocks[newY].Count <= i)
                                {
                                    //默认绘制
                                    InitPanBlocks[newY].Add(new CorePanBlock(PanBlockType.Normal, TransporterType.None, tempCoord));
                                }
                                
                            }

                            // Big blocks are tried only on the first new row and only when newY -
                            // 1 is a multiple of four; row 21 qualifies because 20 % 4 is 0.
                            if (panData.BigBlocks.Count > 0 && k == 0 && (newY - 1) % MaxMoveOffset == 0)
                            {
                                // 规定随机生成一个block之后空一个位置，防止生成的block接在一起
                                int minX = bigs.Count == 0 ? -2 : bigs[bigs.Count - 1].Coord.x;
                                
                                // minX of -2 lets the first one start at column 0; after that each
                                // must be at least two columns right of the last, so one at column
                                // 3 allows the next from column 5; the last column is never used.
                                if (i > minX + 1 && i < maxW - 1)
                                {
                                    BlockInitArg arg = new BlockInitArg(panScene.Pan);
                                    // The first key of the level's BigBlocks table seeds the
                                    // spawner, which may then replace it.
                                    List<int> bigBlockArray = new List<int>(panData.BigBlocks.Keys);
                                    arg.Id = bigBlockArray[0];
                                    
                                    // Only results the spawner turns into a big-block id are kept.
                                    panScene.Pan.Spawner.GenerateBigBlockInitArg(arg, 1f);
                                    if (CoreDefine.IsBigBlock(arg.Id))
                                    {
                                        arg.Coord = new Coordinate(i, newY);
                                        arg.Coord = tempCoord;

                                        CoreBigBlock block = new CoreBigBlock(arg);
                                        bigs.Add(block);
                                    }
                                }
                            }
                        }
                    }
                    
                    // When at least three rows were generated and none were placed, one big block
                    // is forced at a random column on the first generated row.
                    if (panData.BigBlocks.Count > 0 && needUpdateCount >= 3)
                    {
                        if (bigs.Count == 0)
                        {
                            // 如果一直没生成，则生成一个
                            BlockInitArg arg = new BlockInitArg(panScene.Pan);
                            List<int> bigBlockArray = new List<int>(panData.BigBlocks.Keys);
                            arg.Id = bigBlockArray[0];
                                
                            // Random.Range with int bounds excludes the upper bound, so randX runs
                            // from 0 to maxW - 2.
                            int randX = Random.Range(0, maxW - 1);
                            // Same value as the first newY in the loop above.
                            int randY = lastRow + MaxMoveOffset - needUpdateCount;
                            arg.Coord = new Coordinate(randX, randY);
                            
                            CoreBigBlock block = new CoreBigBlock(arg);
                            bigs.Add(block);
                        }
                        
                        // Each big block first stamps blank blocks over its footprint in
                        // GenerateCoreBlocks, so those cells are not drawn or placed as ordinary
                        // blocks.
                        foreach (CoreBigBlock element in bigs)
                        {
                            GenerateBlankBlocksByBigBlock(element);

                            Coordinate overCoord = new Coordinate(element.Coord);
                            // Row -1 places it just past the pan's coordinate 0 before the manager
                            // takes it, the same row as strip slot 0.
                            overCoord.y = -1;
                            element.SetCoord(overCoord);
                            panScene.Pan.BigBlockManager.AddBigBlock(element);
                        }
                    }
                }

                // Shows the four rows from lastRow in strip slots 0 to 3; every row must already
                // be in GenerateCoreBlocks or the indexer throws.
                for (int i = 0; i < MaxMoveOffset; i++)
                {
                    int realIndex = lastRow + i;
                    
                    for (int j = 0; j < maxW; j++)
                    {
                        // Null cells (pan types without a block) are logged and skipped.
                        CoreBlock cb = GenerateCoreBlocks[realIndex][j];
                        if (cb == null)
                        {
                            GameDebug.LogError("Show ExtraBlockImage is null.  " + j + " " + realIndex);
                            continue;
                        }
                        ShowExtraBlockImage(cb, i);
                    }
                }
                
                // Big blocks the manager reports for the next four rows get strip images too.
                List<CoreBigBlock> bigBlocks = panScene.Pan.BigBlockManager.GetNextBigBlocks(MaxMoveOffset);
                for (int i = 0; i < bigBlocks.Count; i++)
                {
                    ShowExtraBigBlockImage(bigBlocks[i]);
                }

                // The data shift happens only in FinishedMovePanBlocks, when MoveBlock's tween
                // ends.
                MoveScrollPanY(MaxMoveOffset, false, FinishedMovePanBlocks);
            }
        }

        /// <summary>
        /// 用BigBlock的MatrixArray生成blankBlocks
        /// </summary>
        /// <param name="bigBlock"></param>
        private void GenerateBlankBlocksByBigBlock(CoreBigBlock bigBlock)
        {
            // Walks every cell of the big block's rectangle; a negative height is made positive by
            // Mathf.Abs so rows still count up from yMin.
            for (var x = (int)bigBlock.Rect.xMin; x < (int)bigBlock.Rect.xMax; x++)
            {
                for (var y = 0; y < Mathf.Abs((int)bigBlock.Rect.height); y++)
                {
                    // A row missing from the table or a column past the row list throws here; it
                    // is logged with the block's coord and rect, and the other cells carry on.
                    try
                    {
                        var newY = (int)bigBlock.Rect.yMin + y;
                        BlockInitArg arg = new BlockInitArg(panScene.Pan);
                        arg.Id = 140114;
                        arg.Coord = new Coordinate(x, newY);

                        CoreBlankBlock block = new CoreBlankBlock(arg);
                        // Overwrites whatever block the random pass put in this cell.
                        GenerateCoreBlocks[newY][x] = block;
                    }
                    catch (System.Exception e)
                    {
                        GameDebug.LogError(e.ToString());
                        GameDebug.Log(bigBlock.Coord + "  " + bigBlock.Rect);
                    }
                }
            }
        }
        
        /// <summary>
        /// 完成块移动
        /// </summary>
        private void FinishedMovePanBlocks()
        {
            // The view was moved only by tween; it is snapped back because the data below now
            // shifts by the same four rows.
            ResetMovePanPosition();
            Coordinate coord = new Coordinate();

            // 清除已经移不出来的块
            for (int i = 0; i < MaxMoveOffset; i++)
            {
                // The bottom MaxMoveOffset pan rows, PANHEIGHT - 1 down to PANHEIGHT - 4, lose
                // their wrappers, blocks and pan blocks.
                coord.y = CoreDefine.PANHEIGHT - i - 1;
                for (int j = 0; j < CoreDefine.PANWIDTH; j++)
                {
                    coord.x = j;
                    panScene.RemoveWrapperAndBlock(coord);
                    panScene.RemovePanBlock(coord);
                }
            }

            PuzzleBlockWrapper panel = null;
            Coordinate newCoord = new Coordinate();
            
            // 移动超出 9*12 范围中的原有块（已完成显示的块）
            for (int i = CoreDefine.PANHEIGHT - MaxMoveOffset - 1; i >= 0; i--)
            {
                // Runs from row PANHEIGHT - 5 down to 0, so each row moves into one already
                // cleared or already moved; going upward would overwrite rows not yet moved.
                coord.y = i;
                newCoord.y = i + MaxMoveOffset;
                
                for (int j = 0; j < CoreDefine.PANWIDTH; j++)
                {
                    coord.x = j;
                    newCoord.x = j;
                    
                    ///update block 
                    panel = panScene[coord];
                    // Empty cells still write nulls, so the destination never keeps an old block
                    // or wrapper.
                    if (panel != null)
                    {
                        panScene.Pan.PlaceBlock(panel.Block, newCoord);
                        panScene.PlaceWrapper(panel, newCoord);
                        panel.RefreshPosition();
                    }
                    else
                    {
                        panScene.Pan.PlaceBlock(null, newCoord);
                        panScene.PlaceWrapper(null, newCoord);
                    }
                    
                    ///panblock
                    if (passedOffset < maxH)
                    {
                        // Pan blocks move only while config rows remain; after that the lower rows
                        // keep their current pan blocks.
                        panScene.Pan.PlacePanBlock(panScene.Pan.PanBlockArray[j, i], newCoord);
                    }

                    panScene.RefreshCoordinate(newCoord);
                }
            }
            
            List<GameObject> destroyGos = new List<GameObject>();
            // Keys are copied so the dictionary can be changed while looping.
            List<GameObject> allBigKeys = new List<GameObject>(ExtraBigBlockDic.Keys);
            
            foreach (GameObject key in allBigKeys)
            {
                // Active previews are the ones just shown in the strip and now replaced by real
                // wrappers, so they are destroyed.
                if (key.activeSelf)
                {
                    key.SetActive(false);
                    destroyGos.Add(key);
                }
                else
                {
                    // Hidden previews are shifted four rows with the board so they stay lined up
                    // with their config cell.
                    Coordinate bigBlockCoord = ExtraBigBlockDic[key];
                    bigBlockCoord.y += MaxMoveOffset;
                    ExtraBigBlockDic[key] = bigBlockCoord;
                    Vector3 newPos = CoreUtility.CoordinateToPosition(bigBlockCoord);
                    key.transform.localPosition = newPos;   
                }
            }
            
            for (int i = 0; i < destroyGos.Count; i++)
            {
                GameObject go = destroyGos[i];
                ExtraBigBlockDic.Remove(go);
                GameObject.Destroy(go);
            }
            
            // 移动额外展示的块
            int extraRow = passedOffset + CoreDefine.PANHEIGHT; // 需要补充显示的额外偏移量
            // extraRow equals MoveNext's lastRow; row extraRow + i lands at pan y MaxMoveOffset -
            // i - 1, so the first new row goes to y 3 and the last to y 0.
            for (int i = 0; i < MaxMoveOffset; i++)
            {
                int realIndex = i + extraRow;

                for (int j = 0; j < maxW; j++)
                {
                    CoreBlock extraBlock = GenerateCoreBlocks[realIndex][j];
                    newCoord = extraBlock.Coord;
                    newCoord.y = MaxMoveOffset - i - 1;

                    // 块数据
                    panScene.Pan.PlaceBlock(extraBlock, newCoord);
                    
                    // 方块已生成事件派发
                    panScene.Pan.OnBlockGenerated(extraBlock, BlockGenerateFromType.Spawn);

                    // 部分块数据
                    PuzzleBlockWrapper wrapper = panScene.GenerateWrapper(extraBlock);
                    panScene.PlaceWrapper(wrapper, newCoord);

                    // 底色盘面
                    if (passedOffset < maxH && InitPanBlocks != null && InitPanBlocks.ContainsKey(realIndex))
                    {
                        // Pan blocks come from InitPanBlocks while it still exists, indexed by
                        // column position, including the default entries MoveNext added.
                        CorePanBlock extraPanBlock = InitPanBlocks[realIndex][j];
                        panScene.Pan.PlacePanBlock(extraPanBlock, newCoord);
                    }
                    
                    panScene.RefreshCoordinate(newCoord);
                }
            }

            // Both the pan's big-block data and the scene's big-block display are shifted four
            // rows, then wrappers are added for blocks the pan reports as moved.
            List<CoreBigBlock> movedBigBlocks = panScene.Pan.BigBlockManager.PanMoveY(MaxMoveOffset);
            panScene.BigBlockManager.PanMoveY(MaxMoveOffset);
            panScene.BigBlockManager.RefreshAll(false);
            
            for (int i = 0; i < movedBigBlocks.Count; i++)
            {
                panScene.BigBlockManager.AddWrapper(movedBigBlocks[i].Coord);
            }
            
            // 销毁 movego gen 所有额外生成的显示图片
            int xWidth = ExtraBlockImgArray.GetLength(0);
            // Every strip object is destroyed and cleared, including reused preview objects, since
            // real wrappers now show those cells.
            int yHeight = ExtraBlockImgArray.GetLength(1);

            for (int x = 0; x < xWidth; x++)
            {
                for (int y = 0; y < yHeight; y++)
                {
                    if (ExtraBlockImgArray[x, y] != null)
                    {
                        GameObject.Destroy(ExtraBlockImgArray[x, y]);
                        ExtraBlockImgArray[x, y] = null;
                    }

                    if (ExtraPanBlockArray[x, y] != null)
                    {
                        GameObject.Destroy(ExtraPanBlockArray[x, y]);
                        ExtraPanBlockArray[x, y] = null;
                    }
                }
            }

            // passedOffset counts config rows pushed off the pan; it grows by four per move.
            passedOffset += MaxMoveOffset;

            // Once passedOffset reaches the config height, no pan-block data is left to place, so
            // the table is dropped and later guards skip it.
            if (passedOffset >= maxH)
            {
                if (InitPanBlocks != null)
                {
                    InitPanBlocks.Clear();
                    InitPanBlocks = null;
                }
            }

            // Past the config height the preview arrays are dropped, which also stops
            // ShowExtraBlockImage from reusing them.
            if (extraRow > maxH)
            {
                if (InitExtraBlockArray != null)
                {
                    InitExtraBlockArray = null;
                    InitExtraPanBlockArray = null;
                }
            }

            // Removes rows below passedOffset and stops at the first key not below it, so it
            // relies on the keys enumerating in ascending order.
            List<int> keys = new List<int>(GenerateCoreBlocks.Keys);
            foreach (var key in keys)
            {
                if (key < passedOffset)
                {
                    GenerateCoreBlocks.Remove(key);
                }
                else
                {
                    break;
                }
            }
            
            // Ends the lock taken in MoveNext, clears the moving flag and hands control to the
            // eliminate state.
            GameUIManager.Instance.LockScreen(false, true);
            panScene.SetBlockMask(false);
            panScene.isMoving = false;
            panScene.Fsm.PerformTransition(new PSToEliminateTransition(), panScene);
        }

        /// <summary>
        /// 移动界面 
        /// </summary>
        /// <param name="immediately">true 立刻偏移 false 展示动画</param>
        private void MoveScrollPanY(int offsetY, bool immediately, TweenCallback finishedCB)
        {
            // Rows become local units through BLOCKLENTH; a positive offset raises y.
            int realOffset = offsetY * CoreDefine.BLOCKLENTH;
            
            if (immediately)
            {
                Vector3 pos = MoveOthers.localPosition;
                pos.y += realOffset;
                MoveOthers.localPosition = pos;
                
                pos = MovePan.localPosition;
                pos.y += realOffset;
                MovePan.localPosition = pos;

                pos = MoveBlock.localPosition;
                pos.y += realOffset;
                MoveBlock.localPosition = pos;
            }
            else
            {
                // realOffset is an int divided by a float, so the time is fractional; all three
                // tweens share it and finish together.
                float time = Mathf.Abs(realOffset / PanMoveSpeed);
                MoveOthers.DOLocalMoveY(MoveOthers.localPosition.y + realOffset, time);
                MovePan.DOLocalMoveY(MovePan.localPosition.y + realOffset, time);
                // The callback goes only on MoveBlock's tween, as in ResetMovePan.
                if (finishedCB == null)
                {
                    MoveBlock.DOLocalMoveY(MoveBlock.localPosition.y + realOffset, time);
                }
                else
                {
                    MoveBlock.DOLocalMoveY(MoveBlock.localPosition.y + realOffset, time).OnComplete(finishedCB);
                }
            }
        }
        
        /// <summary>
        /// X偏移 
        /// </summary>
        /// <param name="immediately">true 立刻偏移 false 展示动画</param>
        private void MoveScrollPanX(int offsetX, bool immediately, TweenCallback finishedCB)
        {
            // Same as MoveScrollPanY but on the x axis; a positive offset raises x.
            int realOffset = offsetX * CoreDefine.BLOCKLENTH;
            
            if (immediately)
            {
                Vector3 pos = MoveOthers.localPosition;
                pos.x += realOffset;
                MoveOthers.localPosition = pos;
                
                pos = MovePan.localPosition;
                pos.x += realOffset;
                MovePan.localPosition = pos;

                pos = MoveBlock.localPosition;
                pos.x += realOffset;
                MoveBlock.localPosition = pos;
            }
            else
            {
                // Time is again distance over PanMoveSpeed, so horizontal and vertical scrolls
                // move at the same speed.
                float time = Mathf.Abs(realOffset / PanMoveSpeed);
                MoveOthers.DOLocalMoveX(MoveOthers.localPosition.x + realOffset, time);
                MovePan.DOLocalMoveX(MovePan.localPosition.x + realOffset, time);
                if (finishedCB == null)
                {
                    MoveBlock.DOLocalMoveX(MoveBlock.localPosition.x + realOffset, time);
                }
                else
                {
                    MoveBlock.DOLocalMoveX(MoveBlock.localPosition.x + realOffset, time).OnComplete(finishedCB);
                }
            }
        }
        
        #endregion
    }
}
