/*
 * Holds a special block that covers several cells and can be collected. It caches its display
 * transform and recomputes it only after Coord changes. CanCollect checks the board cells listed
 * in CoverCoords.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core {

  public class CoreSpecialBlock : ICollectable {

    private List<Coordinate> m_coverCoords;
    private BlockSpecialType m_type;
    private Coordinate m_coord;
    /// <summary>
    /// Set by the Coord setter. Until Coord is assigned, the transform getters return zero vectors.
    /// </summary>
    private bool m_dirty;
    private Vector3 m_position;
    private Vector3 m_scale;
    private Vector3 m_rotation;
    private CoreBlockSpecialData m_data;
    private CoreBlockPan m_pan;

    public CoreSpecialBlock(CoreBlockPan pan, BlockSpecialType type) {
      
      m_type = type;
      m_pan = pan;
      m_dirty = false;

      m_data = BlockSpecialDataManager.Instance.GetData((int)type);
      if(m_data == null){
        Debug.LogError("Error to get block special data !");
      }
      
    }

    //====================================================
    // Getter 
    //====================================================

    public BlockSpecialType Type {
      get { return m_type; }
    }

    public CoreBlockSpecialData Data {
      get { return m_data; }
    }

    public int ID {
      get { return m_data.Id; }
    }

    public Coordinate Coord {
      get { return m_coord; }
      set {
        // Stores a copy so that the caller's coordinate object is not shared.
        m_coord = new Coordinate(value);
        m_dirty = true;
      }
    }

    public List<Coordinate> CoverCoords {
      get { return m_coverCoords; }
      set { m_coverCoords = value; }
    }

    public Vector3 Position {
      get {
        CaculateTransform();
        return m_position;
      }
    }

    public Vector3 Scale { 
      get { 
        CaculateTransform();
        return m_scale; 
      } 
    }

    public Vector3 Rotation { 
      get {
        CaculateTransform();
        return m_rotation; 
      } 
    }

    //====================================================
    // public functions 
    //====================================================

    public void CaculateTransform(){
      if(!m_dirty) return;

      m_position = CoreUtility.CoordinateToPosition(m_coord);
      m_scale = Vector3.one;
      m_rotation = Vector3.zero;
      BlockSize size = CoreDefine.SpecialBlockSizes[m_type];

      m_position.x += CoreDefine.BLOCKLENTH * 0.5f * (size.width - 1);
      m_position.y += CoreDefine.BLOCKLENTH * 0.5f * (size.height - 1);

      m_scale.x = Mathf.Min(size.height, size.width);
      m_scale.y = Mathf.Max(size.height, size.width);

      m_rotation.z = size.width - size.height > 0 ? -90 : 0;

      m_dirty = false;
    }

    /// <summary>
    /// CoverCoords must be set first. Collection is refused if any covered cell holds a jam block.
    /// </summary>
    public bool CanCollect(){
      bool ret = true;

      for(int i=0; i<m_coverCoords.Count; i++){
        CorePanBlock block = m_pan.PanBlockArray[m_coverCoords[i].x, m_coverCoords[i].y];
        if(CoreDefine.IsJam(block.ID)) ret = false;
      }

      return ret;
    }

  }
}
