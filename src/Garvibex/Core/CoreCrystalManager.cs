/*
 * Keeps the crystal blocks and, on request, gives each one still on the board a battle type chosen
 * by the board as unique for its cell. Its match and effect data are copied from that type, and
 * its sprite and animation names are rebuilt from the new match type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
  public class CoreCrystalManager{

    private CoreBlockPan m_pan;
    private List<CoreBlock> m_crystalList = new List<CoreBlock>();

    public CoreCrystalManager(CoreBlockPan pan)
    {
      m_pan = pan;
    }

    public List<CoreBlock> CrystalList {
      get { return m_crystalList; }
    }

    //===============================
    // public function 
    //===============================

    public void Reset(){
      m_crystalList.Clear();
    }

    public void AddCrystal(CoreBlock block)
    {
      m_crystalList.Add(block);
    }

    public void RemoveCrystal(CoreBlock block)
    {
      this.m_crystalList.Remove(block);
    }

    public void ChangeToUniqueType(CoreBlock block)
    {
      
      int type = m_pan.GetUniqueBattleType(block.Coord);
      BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(type);

      block.Data.MatchData.CopyDataFrom(data.MatchData);
      block.Data.EffectData.CopyDataFrom(data.EffectData);

      // Names follow the new match type, and the NoFace variants append a suffix to them.
      block.Data.Name = "Block_Crystal_" + data.MatchData.MatchType.ToString();
      block.Data.AniName = "Ani_Crystal_" + data.MatchData.MatchType.ToString();
      block.Data.NoFaceName = block.Data.Name + "_NoFace";
      block.Data.NoFaceAniName = block.Data.AniName + "_NoFace";
    }

    public void HandlerAllCrystal()
    {
      for (int i = 0; i < m_crystalList.Count; i++)
      {
        CoreBlock block = m_crystalList[i];
        // Skips crystals that are no longer the block at their recorded cell.
        if(m_pan[block.Coord] == block){
          ChangeToUniqueType(block);
        }
      }
    }

    public bool CheckCrystal(){
      return CrystalList.Count != 0;
    }

  }
}
