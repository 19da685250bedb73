/*
 * Moves the blocks that sit on conveyor belts around closed loops. Each belt cell is registered
 * with a CoreBlockExtra whose NextCoord names the cell it feeds into. SortBeltBlock follows these
 * links to group the cells into circles. PerformBeltMove then shifts every block one step along
 * its circle on the board and records which blocks moved. Circles and moved blocks build up until
 * Reset is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
  using Circleinfo = Dictionary<Coordinate, CoreBlockExtra>;

  public class CoreBeltManager{

    private CoreBlockPan m_pan;
    /// <summary>
    /// Each circle maps belt cells to their extra data, in the order the cells were reached by
    /// following NextCoord.
    /// </summary>
    private List<Circleinfo> m_circles = new List<Circleinfo>();
    /// <summary>
    /// Every registered belt cell, keyed by its coordinate; a duplicate coordinate makes Add throw.
    /// </summary>
    private Circleinfo m_blockExtraDic = new Circleinfo();
    /// <summary>
    /// Blocks moved by PerformBeltMove; null cells are not included.
    /// </summary>
    private List<CoreBlock> m_beltMovedBlocks = new List<CoreBlock>();

    public CoreBeltManager(CoreBlockPan pan)
    {
      m_pan = pan;
    }

    //=========================================================
    // getter setter
    //=========================================================

    public List<CoreBlock> BeltMovedBlocks {
      get { return m_beltMovedBlocks; }
    }

    public List<Circleinfo> Circle {
      get { return m_circles; }
    }

    public Circleinfo BlockExtraDic {
      get { return m_blockExtraDic; }
    }


    //=========================================================
    // public member function 
    //=========================================================

    public void Reset()
    {
      this.m_blockExtraDic.Clear();
      this.m_circles.Clear();
      this.m_beltMovedBlocks.Clear();
    }

    public void AddBeltBlock(CoreBlockExtra block)
    {
      this.m_blockExtraDic.Add(block.Coord, block);
    }

    public void SortBeltBlock()
    {
      if (this.m_blockExtraDic.Count == 0) { return; }

      foreach (var it in m_blockExtraDic)
      {
        Coordinate coord = it.Key;

        SortSingle(coord);
      }
    }

    /// <summary>
    /// True whenever any belt cell is registered, whether or not any circles have been built.
    /// </summary>
    public bool CheckBeltMove()
    {
      bool result = false;

      if (this.m_blockExtraDic.Count > 0)
      {
        result = true;
      }

      return result;
    }

    public void PerformBeltMove()
    {
      // Holds the blocks that have been pushed out of a target cell but not yet moved on, keyed by
      // the cell they were pushed out of.
      var actualPair = new Dictionary<Coordinate, CoreBlock>();

      for (int i = 0; i < this.m_circles.Count; i++)
      {
        Circleinfo circle = m_circles[i];
        foreach (var it in circle)
        {
          Coordinate key = it.Key;
          CoreBlockExtra value = it.Value;

          CoreBlock block = null;
          // When an earlier step in this pass already overwrote this cell, the displaced block
          // stored in actualPair is moved instead of the board's current occupant.
          if (actualPair.ContainsKey(key))
          {
            block = actualPair[key];
            actualPair.Remove(key);
          }
          else {
            block = m_pan[key];
          }


          if (!m_pan.IsValidCoord(value.NextCoord))
          {
            // An invalid target is only logged, and the move still goes ahead.
            Debug.LogError("Invalid coord:" + value.NextCoord.ToString());
          }
          CoreBlock exblock = m_pan[value.NextCoord];
          // Saves the target's occupant before PlaceBlock overwrites it. For a circle A->B->C, a
          // goes to B and b is saved, then b goes to C and c is saved.
          actualPair.Add(value.NextCoord, exblock);

          m_pan.PlaceBlock(block, value.NextCoord);
          if(block != null ){
            this.m_beltMovedBlocks.Add(block);
          }
        }
      }

    }

    // ===============
    // private 
    // ===============

    private void SortSingle(Coordinate coord)
    {
      bool inCircle = false;
      for (int i = 0; i < m_circles.Count; i++)
      {
        Circleinfo circle = m_circles[i];
        if (circle.ContainsKey(coord))
        {
          inCircle = true;
          break;
        }
      }

      // is not in circle move list 
      if (!inCircle)
      {
        Circleinfo cricleInfo = new Circleinfo();
        Coordinate point = coord;

        // Follows NextCoord until it reaches a cell already in this chain. A lead-in chain that
        // feeds into a loop is therefore stored together with the loop.
        while (!cricleInfo.ContainsKey(point))
        {
          if (this.m_blockExtraDic.ContainsKey(point))
          {
            CoreBlockExtra value = this.m_blockExtraDic[point];
            cricleInfo.Add(point, value);
            point = value.NextCoord;
          }
          else {
            // A link pointing to a cell that is not a belt cell ends the walk, and the chain built
            // so far is still kept.
            Debug.LogError("Belt Setting Error !");
            break;
          }
        }

        if (cricleInfo.Count != 0)
        {
          m_circles.Add(cricleInfo);
        }
        else {
          Debug.LogError("Belt Setting Error !");
        }

      }

    }
  }
}
