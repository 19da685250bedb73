/*
 * Tracks energy blocks and whether each has been triggered, and queues the cells whose type change
 * should play a sound. Eliminating an energy block triggers it once. CheckPerformEnergy reports
 * true only when every tracked block is triggered and none is in the Idle roll state.
 * PerformEnergy then resets them all. ChangeTypeSound plays one sound per queued cell and removes
 * it from the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using PelviRio;

namespace Garvibex.Core
{
  public class CoreEnergyManager { 

    /*   one step logic
     *   add block while init
     *   change state while eliminate
     *   change mode while move
     * 
     */
    

    // 能量块， 是否已经能量爆发
    private CoreBlockPan m_pan;
    /// <summary>
    /// Maps each energy block to whether it has been triggered; adding the same block twice throws.
    /// </summary>
    private Dictionary<CoreBlock, bool> m_energyDic = new Dictionary<CoreBlock, bool>();
  	/// <summary>
  	/// Cells waiting for a change-type sound; each cell appears at most once.
  	/// </summary>
  	private List<Coordinate> m_NeedChangeType = new List<Coordinate>();

    public CoreEnergyManager(CoreBlockPan pan)
    {
      m_pan = pan;
    }

    public Dictionary<CoreBlock, bool> EnergyDic {
      get { return m_energyDic; }
    }

    public List<Coordinate> NeedChangeType {
      get { return m_NeedChangeType; }
    }

    //======================================
    // public method 
    //======================================

    public void Reset(){
      // Clears only the trigger flags; queued sound cells stay.
      this.m_energyDic.Clear();
    }

    public void AddEnergyBlock(CoreBlock block){
      m_energyDic.Add(block, false);
    }

    public void EliminateBlock(CoreBlock block){
      // Only the first elimination of an untriggered block counts; repeats are ignored until
      // PerformEnergy resets the flag.
      if(m_energyDic.ContainsKey(block) && !m_energyDic[block])
      {
        AddBlockChangeType(block.Coord);
        m_energyDic[block] = true;
      }

    }

    public bool CheckPerformEnergy()
    {

      bool EnergyCanExplode = true;
      // An empty dictionary means no explosion.
      if(m_energyDic.Count != 0)
      {
        foreach(var item in m_energyDic)
        {
          var block = item.Key;
          bool isTrigged = item.Value;
          if (!isTrigged
              || m_pan.PanRollManager.GetPanRollState(block.Coord) == PanRollState.Idle)
          {
            EnergyCanExplode = false;
            break;
          }
        }
      }
      else
        EnergyCanExplode = false;

      return EnergyCanExplode;
    }

    public void PerformEnergy()
    {
      if (m_energyDic.Count != 0)
      {
        // Copies the keys first, because writing to the dictionary while enumerating it would
        // throw.
        List<CoreBlock> keys = new List<CoreBlock>(m_energyDic.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
          AddBlockChangeType(keys[i].Coord);

          m_energyDic[keys[i]] = false;
        }
      }
    }

    private void AddBlockChangeType(Coordinate pos)
    {
      if (!m_NeedChangeType.Contains(pos))
      {
        m_NeedChangeType.Add(pos);
      }
    }


	/// <summary>
	/// Does nothing unless the cell is queued. isidle picks the reset sound, otherwise the active
	/// sound, and the cell is dequeued so the sound plays once.
	/// </summary>
	public void ChangeTypeSound(bool isidle, Coordinate coord)
	{
		if (m_NeedChangeType.Contains(coord))
		{
      m_NeedChangeType.Remove(coord);
      if (isidle)
	    {
	      Singleton<AudioManager>.Instance.Play(AudioType.Audio_EnergyReset);
	    }
	    else
	    {
	      Singleton<AudioManager>.Instance.Play(AudioType.Audio_EnergyActive);
	    }
		}
	}

    public List<CoreBlock> GetAllUnTriggerEnergyBlock()
    {
      List<CoreBlock> ret = new List<CoreBlock>();

      if (m_energyDic.Count != 0)
      {
        foreach (var item in m_energyDic)
        {
          if (!item.Value)
          {
            ret.Add(item.Key);
          }
        }
      }

      return ret;
    }
  }
}
