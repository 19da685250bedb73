/*
 * Manages multi-cell big blocks on the board. Each big block is backed by blank blocks, one on
 * every cell its rect covers. A big block whose covered rows are not all at row 0 or above waits
 * in NeedGenerateBigBlocks. Once every covered row is at 0 or above, GenerateBigBlock registers it
 * and fills its rect with blanks. PanMoveY shifts both groups when the board scrolls, drops active
 * blocks that leave the top, and generates pending ones that have come fully into range.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using PelviRio;

namespace Garvibex.Core
{
    public class CoreBigBlockManager
    {

        /// <summary>
        /// 每个CoreBigBlock中 所有填充的BlankBlock；无填充BlankBlock时 为一个空List
        /// </summary>
        public Dictionary<CoreBigBlock, List<CoreBlankBlock>> BigBlocks = new Dictionary<CoreBigBlock, List<CoreBlankBlock>>();

        /// <summary>
        /// 所有等待刷出的BigBlock
        /// </summary>
        public List<CoreBigBlock> NeedGenerateBigBlocks = new List<CoreBigBlock>();

        private CoreBlockPan m_pan;

        public CoreBigBlockManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }
        /// <summary>
        /// Config rows are flipped vertically. With a board height of 9, config row 0 becomes row
        /// 8. The life list must be index-aligned with each id's coordinate list.
        /// </summary>
        public void InitBigBlocks()
        {
          Dictionary<int, List<Coordinate>> bigBlockCoord = m_pan.PanConfig.BigBlocks;
            foreach (var key in bigBlockCoord.Keys)
            {
                for (int n = 0; n < bigBlockCoord[key].Count; n++)
                {
                    Coordinate item = bigBlockCoord[key][n];
                    int newY = CoreDefine.PANHEIGHT - item.y - 1;
                  AddBigBlock(key, new Coordinate(item.x, newY), m_pan.PanConfig.BigblockLifes[key][n]);
                }
            }
        }

        public void AddBigBlock(int id, Coordinate coord, int life)
        {
          CoreBigBlock block = new CoreBigBlock(new BlockInitArg(m_pan) { Id = id, Coord = coord });
            block.Life = life;

            // The rect spans rows from yMin down to yMax+1, so this defers the block while its
            // lowest covered row is negative. Covering rows 1, 0 and -1 gives yMax = -2, which is
            // deferred.
            if (block.Rect.yMax + 1 < 0)
            {
                NeedGenerateBigBlocks.Add(block);
            }
            else
            {
                GenerateBigBlock(block);
            }
        }

      public void AddBigBlock(CoreBigBlock bigBlock){
        if (bigBlock.Rect.yMax + 1 < 0)
            {
                NeedGenerateBigBlocks.Add(bigBlock);
            }
            else
            {
                GenerateBigBlock(bigBlock);
            }
      }

        /// <summary>
        /// Matches the block's anchor coordinate exactly, so passing any other covered cell removes
        /// nothing.
        /// </summary>
        public void RemoveBigBlock(Coordinate coord)
        {
            CoreBigBlock bigBlock = GetBigBlockByCoord(coord);
            if (bigBlock != null)
            {
                if (BigBlocks.ContainsKey(bigBlock))
                {
                    var blankBlocks = BigBlocks[bigBlock];
                    for (int n = 0; n < blankBlocks.Count; n++)
                    {
                        var bi = blankBlocks[n].Coord;
                        // Clears every blank tile belonging to the big block on the board before
                        // forgetting it.
                        m_pan.PlaceBlock(null, bi);
                    }
                }

                BigBlocks.Remove(bigBlock);
            }
        }

        private void SetBlankBlocks(CoreBigBlock bigBlock)
        {
            // For the algorithm: x in [from, to)
            // (1 .. 10) -> (1, ..., 9)
            // (-2 .. 2) -> (-2, ..., 1)
            // (-2 .. -1) -> (-2)
            // (-1 .. -2)-> no loop
            for (int i = (int)bigBlock.Rect.xMin; i < (int)bigBlock.Rect.xMax; i++)
            {
                // Rows count downward and exclude yMax: with yMin 5 and yMax 3, rows 5 and 4 are
                // filled.
                for (int j = (int)bigBlock.Rect.yMin; j > (int)bigBlock.Rect.yMax; j--)
                {
                    try
                    {
                        Coordinate tile = new Coordinate(i, j);
                        CoreBlankBlock block = m_pan[tile] as CoreBlankBlock;

                        if (block == null)
                        {
                            // Any non-blank occupant is removed and a blank block is generated in
                            // its place.
                            m_pan.RemoveBlock(m_pan[tile]);
                            BlockInitArg arg = new BlockInitArg(m_pan);
                            arg.Coord = tile;
                            arg.Id = 140114;
                            m_pan.GenerateBlock(arg, true);
                        }

                        block = m_pan[tile] as CoreBlankBlock;
                        if (block != null)
                        {
                            block.BigBlock = bigBlock;
                            // Requires the entry created by GenerateBigBlock, which is why that
                            // method adds it before calling here.
                            BigBlocks[bigBlock].Add(block);
                        }
                    }
                    catch (Exception e)
                    {
                        GameDebug.LogError(e.ToString());
                        GameDebug.Log(bigBlock.Coord.ToString() + "  " + bigBlock.Rect.ToString());
                    }
                }
            }
        }


        public List<CoreBigBlock> PanMoveY(int offsetY)
        {
            Dictionary<CoreBigBlock, List<CoreBlankBlock>> keepBlocks = new Dictionary<CoreBigBlock, List<CoreBlankBlock>>();

            foreach (var item in BigBlocks)
            {
                // Shifts the active block's coordinate in place; blocks whose anchor reaches
                // PANHEIGHT or above are dropped.
                item.Key.CoordMoveY(offsetY);

                if (item.Key.Coord.y < CoreDefine.PANHEIGHT)
                    keepBlocks.Add(item.Key, item.Value);

            }

            BigBlocks.Clear();
            // Dropped blocks lose their blank lists here, but their tiles are not cleared on the
            // board.
            BigBlocks = keepBlocks;

            List<CoreBigBlock> generateBlocks = new List<CoreBigBlock>();

            // Walks backwards so that RemoveAt does not skip the next pending entry.
            for (int n = NeedGenerateBigBlocks.Count - 1; n >= 0; n--)
            {
                var block = NeedGenerateBigBlocks[n];
                block.CoordMoveY(offsetY);
                if (block.Rect.yMax + 1 >= 0)
                {
                    GenerateBigBlock(block);
                    generateBlocks.Add(block);
                    NeedGenerateBigBlocks.RemoveAt(n);

                }
            }

            // Returns only the blocks generated by this shift.
            return generateBlocks;
        }

        private void GenerateBigBlock(CoreBigBlock block)
        {
            // Adding the same block twice throws, because it is already a dictionary key.
            this.BigBlocks.Add(block, new List<CoreBlankBlock>());
            this.SetBlankBlocks(block);
        }

        /// <summary>
        /// Previews which pending blocks would be generated after scrolling the given number of
        /// rows, without shifting or removing anything; the results come out in reverse list order.
        /// </summary>
        public List<CoreBigBlock> GetNextBigBlocks(int rows)
        {
            List<CoreBigBlock> arr = new List<CoreBigBlock>();
            for (int i = NeedGenerateBigBlocks.Count - 1; i >= 0; i--)
            {
                var t = NeedGenerateBigBlocks[i];
                if (t.Rect.yMax + 1 + rows >= 0)
                {
                    arr.Add(t);
                }
            }
            return arr;
        }

        public void Reset(){
          Clear();
        }

        public void Clear(){
          BigBlocks.Clear();
          NeedGenerateBigBlocks.Clear();
        }

        public bool CheckPerformBigBlock()
        {
            bool result = true;

            return result;
        }

        public void PerformBigBlock()
        {

        }

        public void ChangeTypeSound(bool isidle, Coordinate coord)
        {

        }

        /// <summary>
        /// Linear scan on the anchor coordinate; returns null when nothing matches.
        /// </summary>
        public CoreBigBlock GetBigBlockByCoord(Coordinate coord)
        {
            CoreBigBlock block = null;

            foreach (var item in this.BigBlocks)
            {
                if (item.Key.Coord == coord)
                {
                    block = item.Key;
                    break;
                }
            }
            return block;
        }

        public bool IsHadBigBlockInCoord(Coordinate coord)
        {
            bool result = false;
            foreach (var item in this.BigBlocks)
            {
                if (item.Key.Coord == coord)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        public List<Coordinate> GetAllBigBlockCoord()
        {
            List<Coordinate> result = new List<Coordinate>();
            foreach (var item in BigBlocks)
            {
                result.Add(item.Key.Coord);
            }
            return result;
        }
    }
}
