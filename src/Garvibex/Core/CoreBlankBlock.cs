using System;
using System.Collections.Generic;

#if UNITY
using UnityEngine;
using PelviRio;
#else
using CloudEditor.Generic;
#endif

namespace Garvibex.Core
{
    [Serializable]
    public class CoreBlankBlock : CoreBlock
    {
        private CoreBigBlock m_bigBlock;

        #region Contructor

        public CoreBlankBlock(BlockInitArg arg) : base()
        {
            m_pan = arg.Pan;
            SetCoord(arg.Coord);
            m_eliminate = EliminateState.Normal;
            m_blockData = new BlockInstanceData();
            m_blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(arg.Id));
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
            IsActive = true;     
        }

        #endregion // contructor

        public CoreBigBlock BigBlock 
        {
            get { return m_bigBlock; }
            set { m_bigBlock = value; }
        }

        #region Property

        /// <summary>
        /// is picked
        /// </summary>
        public override bool IsPicked { get { return m_bigBlock.IsPicked; } }

        /// <summary>
        /// block type
        /// </summary>
        public BlockType BigBlockType { get { return m_bigBlock.Type; } }

        /// <summary>
        /// ID of block.
        /// </summary>
        public int BigBlockID { get { return m_bigBlock.ID; } }

        /// <summary>
        /// Gets or sets the life.
        /// </summary>
        public override int Life
        {
            get { return m_bigBlock.Life; }
            set { m_bigBlock.Life = value; }
        }

        /// <summary>
        /// From buff.
        /// </summary>
        public override string BuffName
        {
            get 
            {
                return m_bigBlock.BuffName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is buff effected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is buff effected; otherwise, <c>false</c>.
        /// </value>
        public override bool IsBuffEffected
        {
            get 
            {
                if (m_bigBlock == null)
                {
                    return false;
                }
                return m_bigBlock.IsBuffEffected;
            }
        }

        public BlockInstanceData BigBlockData 
        {
            get { return m_bigBlock.Data; }
            set { m_bigBlock.Data = value; }
        }       //< Block data

        public override BlockBuffData BuffData 
        {
            get { return m_bigBlock.BuffData; }
        }       //< Block buff data

        public Coordinate BigBlockCoord { get { return m_bigBlock.Coord; } }                         //< Block Coordinate

        /// <summary>
        /// Gets the type of the eliminate.
        /// </summary>
        public override EliminateState EliminateState
        {
            get 
            {
                if (m_bigBlock == null)
                {
                    return Core.EliminateState.Normal;
                }
                return m_bigBlock.EliminateState;
            }
            set 
            {
                if (m_bigBlock != null)
                {
                    m_bigBlock.EliminateState = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can pick.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can pick; otherwise, <c>false</c>.
        /// </value>
        public override bool CanPick
        {
            get { return m_bigBlock.CanPick; }
        }

        /// <summary>
        /// Dose the block removed after buff removed.
        /// </summary>
        /// <returns></returns>
        public override bool IsDestoryAfterBuffRemove()
        {
            return m_bigBlock.IsDestoryAfterBuffRemove();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is skill effected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is skill effected; otherwise, <c>false</c>.
        /// </value>
        public override bool IsSkillEffected
        {
            get
            {
                if (m_bigBlock == null)
                {
                    return base.IsSkillEffected;
                }
                return m_bigBlock.IsSkillEffected;
            }
        }

        public override int LifeCD 
        {
            get 
            {
                if (m_bigBlock == null)
                {
                    return m_blockData.TurnData.LifeCD;
                }
                return m_bigBlock.LifeCD; 
            }
            set { m_bigBlock.LifeCD = value; }
        }

        public override bool IsHurt { get { return m_bigBlock.IsHurt; } }

        /// <summary>
        /// Gets the position.
        /// </summary>
        public Vector3 BigBlockPosition
        {
            get { return m_bigBlock.Position; }
        }

        #endregion // property

        #region Method

        /// <summary>
        /// The block is pick mark as picked.
        /// </summary>
        public override void Pick()
        {
            m_bigBlock.Pick();
        }

        /// <summary>
        /// The block is not pick mark as unpicked.
        /// </summary>
        public override void UnPick()
        {
            m_bigBlock.UnPick();
        }

        /// <summary>
        /// Removes the buff.
        /// </summary>
        public override void RemoveBuff()
        {
            m_bigBlock.RemoveBuff();
        }

        /// <summary>
        /// Revocer to full life.
        /// </summary>
        public override void Recover()
        {
            m_bigBlock.Recover();
        }

        /// <summary>
        /// The block is eliminated.
        /// </summary>
        public override bool Eliminate(bool useFan)
        {
            if (BigBlock != null)
            {
                return BigBlock.Eliminate(useFan);
            }
            return base.Eliminate(useFan);
        }

        public override void Remove()
        {
            if (m_bigBlock != null)
            {
                m_pan.BigBlockManager.RemoveBigBlock(m_bigBlock.Coord);
            }
            else 
            {
                base.Remove();
            } 
        }

        public override bool IsObstacle()
        {
            return m_bigBlock.IsObstacle();
        }
        #endregion // method
    }
   
}
