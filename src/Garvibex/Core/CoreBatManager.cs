/*
 * Keeps track of the bat blocks on the board and works out, without touching the board, how each
 * bat will move this step. CheckMove sorts the bats so the highest comes first, then tries
 * flights. A bat flies when the cell above it lies on the envelop. Only if no bat flies does it
 * plan upward swaps, through the auto-move manager's Upward pattern. Flights go into FliedCoords
 * and swaps into MovedPairs, and both build up until Clear or Reset is called.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using PelviRio;

namespace Garvibex.Core
{
  public class CoreBatManager
  {

    private List<CoreBlock> m_batBlocks = new List<CoreBlock>();
    private CoreBlockPan m_pan;
    /// <summary>
    /// Maps a cell to the cell whose block will end up there after the planned swaps; an entry
    /// starts out mapping to itself.
    /// </summary>
    private Dictionary<Coordinate, Coordinate> m_movedPairs = new Dictionary<Coordinate, Coordinate>();
    /// <summary>
    /// Cells of bats that fly away in this check; these bats get no swap.
    /// </summary>
    private List<Coordinate> m_fliedCoords = new List<Coordinate>();

    public CoreBatManager(CoreBlockPan pan)
    {
      m_pan = pan;
    }

    // ==================================================
    // getter
    // ==================================================

    public List<CoreBlock> BatBlocks {
      get { return m_batBlocks; }
    }

    public Dictionary<Coordinate, Coordinate> MovedPairs {
      get { return m_movedPairs; }
    }

    public List<Coordinate> FliedCoords {
      get { return m_fliedCoords; }
    }


    // ==================================================
    // public function
    // ==================================================

    public void AddBat(CoreBlock block)
    {
      this.m_batBlocks.Add(block);
    }

    public void RemoveBat(CoreBlock block)
    {
      this.m_batBlocks.Remove(block);
    }

    /// <summary>
    /// Clears the per-step plans and also forgets every registered bat.
    /// </summary>
    public void Reset()
    {
      Clear();

      this.m_batBlocks.Clear();
    }

    /// <summary>
    /// Clears only the per-step plans and keeps the bat list.
    /// </summary>
    public void Clear()
    {
      this.m_movedPairs.Clear();
      this.m_fliedCoords.Clear();
    }

    /// <summary>
    /// Gives a cell an identity mapping the first time it is seen, so TrySwitchCoord can always
    /// index both cells.
    /// </summary>
    private void LazyInitPair(Coordinate c)
    {
      if (!m_movedPairs.ContainsKey(c))
      {
        m_movedPairs[c] = c;
      }
    }

    /// <summary>
    /// Swaps the mapped targets of two cells unless a bat sits at the target. With (3,2)-&gt;(3,2)
    /// and (3,3)-&gt;(3,3), a success leaves (3,2)-&gt;(3,3) and (3,3)-&gt;(3,2).
    /// </summary>
    private bool TrySwitchCoord(Coordinate from, Coordinate to)
    {
      bool result = false;

      Coordinate fActual = m_movedPairs[from];
      Coordinate tActual = m_movedPairs[to];
      // Reads the block now on the board at the mapped target, not the block planned to be there.
      CoreBlock block = m_pan[tActual];

      if (block != null && !CoreDefine.IsBat(block.ID))
      {
        m_movedPairs[from] = tActual;
        m_movedPairs[to] = fActual;
        result = true;
      }
      else {
        Debug.Log("Info: a bat tries to climb above another bat");
      }


      return result;
    }

    private bool GenerateFliedCoords()
    {
      bool result = false;

      for (int i = 0; i < m_batBlocks.Count; i++)
      {
        CoreBlock block = m_batBlocks[i];

        // 检测蝙蝠是否还在盘面上
        if (m_pan[block.Coord] == block)
        {
          Coordinate upCoord = block.Coord + new Coordinate(0, 1);
          if (m_pan.Envelop.UponEnvelop(upCoord))
          {
            // Stores a copy so that later changes to the bat's Coord do not change the recorded
            // cell.
            m_fliedCoords.Add(new Coordinate(block.Coord));
            result = true;
          }
        }
      }

      return result;
    }

    private bool GenerateMovedPairs()
    {
      bool result = false;

      for (int i = 0; i < m_batBlocks.Count; i++)
      {
        CoreBlock batBlock = m_batBlocks[i];

        //  检测蝙蝠是否还在盘面上
        if (m_pan[batBlock.Coord] == batBlock && !m_fliedCoords.Contains(batBlock.Coord))
        {
          // get block pair that wanted to switch
          List<Coordinate> upwardCoords = m_pan.AutoMoveManager.GetAutomoveCoords(batBlock.Coord, MovePattern.Upward);

          if (upwardCoords.Count > 0)
          {
            Coordinate from = new Coordinate(batBlock.Coord);
            // Upward returns at most one cell, the nearest switchable one above.
            Coordinate to = new Coordinate(upwardCoords[0]);

            LazyInitPair(from);
            LazyInitPair(to);

            if (TrySwitchCoord(from, to))
            {
              result = true;
            }
          }
        }
      }

      return result;
    }

    public bool CheckMove()
    {
      // check bat
      if (this.m_batBlocks.Count == 0) { return false; }

      bool result = false;

      SortBatBlocks();

      // Flights take priority: if any bat flies, no swaps are planned in this call.
      result = result || GenerateFliedCoords();
      if (!result)
      {
        result = result || GenerateMovedPairs();
      }

      return result;
    }

    /// <summary>
    /// Sorts by descending y, so higher bats are handled first. Bats with equal y compare as 0, and
    /// their relative order is not fixed.
    /// </summary>
    private void SortBatBlocks()
    {
      m_batBlocks.Sort(delegate (CoreBlock b1, CoreBlock b2) {
        int compare = 0;
        if (b1.Coord.y < b2.Coord.y)
        {
          compare = 1;
        }
        else if (b1.Coord.y > b2.Coord.y)
        {
          compare = -1;
        }

        return compare;
      });
    }

    public void PerformMove()
    {

    }

    public void RoundEnd()
    {
    }
  }

}
