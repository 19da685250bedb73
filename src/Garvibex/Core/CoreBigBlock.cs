using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY
using PelviRio;
#else
using CloudEditor.Generic;
#endif

namespace Garvibex.Core
{
    /// <summary>
    /// Core block class
    /// </summary>
    [Serializable]
    public class CoreBigBlock : ICollectable
    {
        #region Data
        
        #region File Only

        private bool m_isPicked = false;
        private EliminateState m_eliminate;
        private Rect m_rect;
        private bool m_isBuffEffect;
        private BlockState m_blockState=BlockState.Free;
        private BlockInstanceData m_blockData;     //< BlockData
        private BlockBuffData m_buffData;
        protected CoreBlockPan m_pan;         //< pan
                
        #endregion  // file only

        #region Share

        private Coordinate m_coord = Coordinate.Default;        //< coordinate
        public CoreBlock GiftBlock;

        #endregion // share

        #endregion  // data

        #region Contructor

        /// <summary>
        /// defualt contructor
        /// </summary>
        public CoreBigBlock(BlockInitArg arg)
        {
            m_pan = arg.Pan;
            m_coord.x = arg.Coord.x;
            m_coord.y = arg.Coord.y;
            m_eliminate = EliminateState.Normal;
            m_blockState = BlockState.Free;
            m_blockData = new BlockInstanceData();
            m_blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(arg.Id));
            m_rect = new Rect(m_coord.x, m_coord.y, m_blockData.BlockSize[0], -m_blockData.BlockSize[1]);
            if (arg.BuffID != 0)
            {
                m_isBuffEffect = true;
                m_buffData = new BlockBuffData();
                m_buffData.CopyDataFrom(BlockBuffDataManager.Instance.GetData(arg.BuffID));
            }
            else
            {
                m_isBuffEffect = false;
                m_buffData = new BlockBuffData();
            }
        }

        #endregion // contructor

        #region Property

        /// <summary>
        /// is picked
        /// </summary>
        public bool IsPicked { get { return m_isPicked; } }

        /// <summary>
        /// GiftBlock Coordinate.
        /// </summary>
        public Coordinate GiftCoord { get { return GiftBlock.Coord; } }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public BlockState State { get { return m_blockState; } set { m_blockState = value; } }

        /// <summary>
        /// block type
        /// </summary>
        public BlockType Type { get { return (BlockType)this.ID; } }

        /// <summary>
        /// ID of block.
        /// </summary>
        public int ID { get { return m_blockData.Id; } }

        /// <summary>
        /// Gets or sets the life.
        /// </summary>
        public int Life
        {
            get { return Data.EliminateData.EliminateArg1; }
            set
            {
                Data.EliminateData.EliminateArg1 = value;
            }
        }

        public string Name
        {
            get { return m_blockData.Name; }
            set { m_blockData.Name = value; }
        }

        /// <summary>
        /// From buff.
        /// </summary>
        public string BuffName
        {
            get 
            {
                if (m_isBuffEffect)
                {
                    return m_buffData.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is buff effected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is buff effected; otherwise, <c>false</c>.
        /// </value>
        public bool IsBuffEffected
        {
            get { return m_isBuffEffect; }
        }

        public  BlockInstanceData Data { get { return m_blockData; } set { m_blockData = value; } }       //< Block data

        public BlockBuffData BuffData 
        {
            get { return m_buffData; }
        }       //< Block buff data

        public Coordinate Coord { get { return m_coord; } }                         //< Block Coordinate

        /// <summary>
        /// Gets the rect.
        /// </summary>
        public Rect Rect { get { return m_rect; } }

        /// <summary>
        /// Gets the type of the eliminate.
        /// </summary>
        public EliminateState EliminateState { get { return m_eliminate; } set { m_eliminate = value; } }

        /// <summary>
        /// Gets a value indicating whether this instance can pick.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can pick; otherwise, <c>false</c>.
        /// </value>
        public bool CanPick
        {
            get
            {
                if (m_isBuffEffect)
                {
                    return m_buffData.MoveData.Switch;
                }
                return m_blockData.MoveData.Switch;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can switch.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can switch; otherwise, <c>false</c>.
        /// </value>
        public bool CanSwitch
        {
            get
            {
                if (m_isBuffEffect)
                {
                    return m_buffData.MoveData.Switch;
                }
                return m_blockData.MoveData.Switch;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can fall.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can fall; otherwise, <c>false</c>.
        /// </value>
        public bool CanFall
        {
            get
            {
                if (m_isBuffEffect)
                {
                    return m_buffData.MoveData.Fall;
                }
                return m_blockData.MoveData.Fall;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can relocate.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can relocate; otherwise, <c>false</c>.
        /// </value>
        public bool CanRelocate 
        {
            get
            {
                if (m_isBuffEffect)
                {
                    return m_buffData.Relocate;
                }
                return m_blockData.Relocate;                
            }
        }

        /// <summary>
        /// Dose the block removed after buff removed.
        /// </summary>
        /// <returns></returns>
        public bool IsDestoryAfterBuffRemove()
        {
            return m_buffData.EliminateData.EliminateType == CoreEliminateType.Collect && m_buffData.EliminateData.EliminateArg1 == -1;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is skill effected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is skill effected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSkillEffected
        {
            get
            {
                return CoreDefine.IsSkill(m_blockData.Id) ? true : false;
            }
        }

        public int LifeCD 
        {
            get { return m_blockData.TurnData.LifeCD; }
            set { m_blockData.TurnData.LifeCD = value; }
        }

        public bool IsHurt { get { return this.Life != BlockInstanceDataManager.Instance.GetData(this.ID).EliminateData.EliminateArg1; } }

        /// <summary>
        /// Gets the position.
        /// </summary>
        public Vector3 Position
        {
            get { return CoreUtility.CoordinateToPosition(Coord); }
        }

        public bool CanTrigger
        {
            get { return m_blockData.CanTrigger; }
        }

        #endregion // property

        #region Method

        /// <summary>
        /// The block is pick mark as picked.
        /// </summary>
        public void Pick()
        {
            if (!m_isPicked)
            {
                m_isPicked = true;
            }
        }

        /// <summary>
        /// Coord the move Y.
        /// </summary>
        /// <param name="offsetY">The offset Y.</param>
        public void CoordMoveY(int offsetY)
        {
            m_coord.y += offsetY;
            m_rect.y += offsetY;
        }

        /// <summary>
        /// Removes the buff.
        /// </summary>
        public virtual void RemoveBuff()
        {
            m_isBuffEffect = false;
        }

        /// <summary>
        /// The block is not pick mark as unpicked.
        /// </summary>
        public void UnPick()
        {
            m_isPicked = false;
        }

        /// <summary>
        /// Revocer to full life.
        /// </summary>
        public void Recover()
        {
            var data = BlockInstanceDataManager.Instance.GetData(this.ID).EliminateData;
            this.Life = data.EliminateArg1;
            m_blockData.EliminateData.RecoverCD = data.RecoverCD;
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="coord">The coord.</param>
        public void SetCoord(Coordinate coord)
        {
            if (coord == null)
            {
                return;
            }

            m_coord.x = coord.x;
            m_coord.y = coord.y;
            m_rect.position = new Vector2(coord.x, coord.y);
        }

        /// <summary>
        /// The block is eliminated.
        /// </summary>
        public bool Eliminate(bool useFan)
        {
            bool isDead = false;
            var EliData = this.Data.EliminateData;
            if (EliData.Id != 0)
            {
                if (EliData.EliminateArg1 >= 0)
                {
                    int totalDamage = useFan ? 5 : 1;
                    EliData.EliminateArg1 -= totalDamage;
                    if (EliData.EliminateArg1 <= 0)
                    {
                        EliData.EliminateArg1 = 0;
                        isDead = true;
                    }
                }
            }
            return isDead;
        }

        /// <summary>
        /// Should collect now.
        /// </summary>
        public bool ShouldCollectNow()
        {
            return false;
        }

        public bool IsDead()
        {
            return this.Life <= 0;
        }

        public void GenerateGift()
        {
            if (Data.GenerateBlockIds.Count > 0)
            {
                BlockInitArg arg = new BlockInitArg(m_pan);
                arg.Id = Data.GenerateBlockIds.RandomSelectList();
                Data.GenerateBlockIds.Clear();
                BlockInstanceData gift = BlockInstanceDataManager.Instance.GetData(arg.Id);
                //Find a courd and create a normal block
                List<Coordinate> coords = m_pan.GetRandomCountCoords(Coord, 1, gift.MatchData.MatchType, null);
                if (coords.Count > 0)
                {
                    arg.Coord = coords[0];
                }
                else
                {
                    arg.Coord = new Coordinate(this.Coord);
                    arg.Coord.y -= 2;
                }
                m_pan.RemoveBlock(m_pan[arg.Coord]);
                m_pan.GenerateBlock(arg, true);
                GiftBlock = m_pan[arg.Coord];
                GameDebug.Log("Generate Gift:"+ arg.Coord.ToString());
            }
        }

        public bool IsObstacle()
        {
            return CoreDefine.IsObstacle(ID)||(m_isBuffEffect&&CoreDefine.IsObstacle(m_buffData.Id));
        }
        #endregion // method
    }
}
