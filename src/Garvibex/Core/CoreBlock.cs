/*
 * Models one block on the puzzle pan. It holds its own copy of its template data from
 * BlockInstanceDataManager, an optional buff copy from BlockBuffDataManager, its grid coordinate,
 * and pick, eliminate and active flags. Ability queries such as CanMatch, CanFall and CanRelocate
 * read the buff data while a buff is active and the block data otherwise. Eliminate lowers the
 * remaining hit count and reports destruction. ChangeToType, ChangeUniqueType and Recover rewrite
 * the data in place, and the owning CoreBlockPan provides the energy, injection, match-check and
 * collect-spot services. The parameterless constructor leaves the data unset, so it must be
 * assigned through Data before any member that reads it is used.
 */
using PelviRio;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    [Serializable]
    public class CoreBlock : ICollectable
    {
        /// <summary>
        /// Set true by the data constructor and cleared by Remove; nothing else in this class
        /// changes it.
        /// </summary>
        public bool IsActive;

        protected bool m_isPicked;
        protected EliminateState m_eliminate;
        protected bool m_isBuffEffect;
        protected BlockState m_blockState;
        protected BlockInstanceData m_blockData;
        protected BlockBuffData m_buffData;
        /// <summary>
        /// Starts at Coordinate.Default; SetCoord writes x and y into this object rather than
        /// replacing it.
        /// </summary>
        protected Coordinate m_coord = Coordinate.Default;
        protected CoreBlockPan m_pan;
        protected PuzzleBlockWrapper m_wrapper;

        public CoreBlock()
        {
        }

        public CoreBlock(BlockInitArg arg)
        {
            m_pan = arg.Pan;
            SetCoord(arg.Coord);
            m_eliminate = EliminateState.Normal;
            m_blockData = new BlockInstanceData();
            m_blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(arg.Id));
            // A BuffID of 0 means no buff. m_buffData still gets an empty instance, so BuffData is
            // not null after this constructor.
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

        public virtual BlockState State
        {
            get
            {
                return m_blockState;
            }
            set
            {
                m_blockState = value;
            }
        }

        public virtual bool IsPicked
        {
            get
            {
                return m_isPicked;
            }
        }

        public BlockType Type
        {
            get
            {
                return (BlockType)this.ID;
            }
        }

        public PuzzleBlockWrapper Wrapper
        {
            get
            {
                return m_wrapper;
            }
        }

        public void SetWrapper(PuzzleBlockWrapper wrapper)
        {
            // Replacing one wrapper with another logs an error but still goes ahead. Passing null
            // clears the wrapper without a log.
            if (wrapper != null && m_wrapper != null)
            {
                UnityEngine.Debug.LogError("Exist m_wrapper :" + m_wrapper.Coord.ToString() + " new: " + wrapper.Coord);
            }
            m_wrapper = wrapper;
        }

        public int ID
        {
            get
            {
                return m_blockData.Id;
            }
        }

        /// <summary>
        /// Life is stored as the first eliminate argument of the block data; Eliminate, AddLife and
        /// Recover all change it through that value.
        /// </summary>
        public virtual int Life
        {
            get
            {
                return Data.EliminateData.EliminateArg1;
            }
            set
            {
                Data.EliminateData.EliminateArg1 = value;
            }
        }

        public virtual string Name
        {
            get
            {
                // A positive hit count is appended to the name, so a block named "Box" with 2 left
                // gives "Box_2". Zero or negative counts give the bare name.
                if (m_blockData.EliminateData.EliminateArg1 > 0)
                {
                    return string.Format("{0}_{1}", m_blockData.Name, m_blockData.EliminateData.EliminateArg1.ToString());
                }
                return m_blockData.Name;
            }
        }

        public virtual string BuffName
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
        public virtual bool IsBuffEffected
        {
            get
            {
                return m_isBuffEffect;
            }
        }

        public BlockInstanceData Data
        {
            get
            {
                return m_blockData;
            }
            set
            {
                m_blockData = value;
            }
        }

        public virtual BlockBuffData BuffData
        {
            get
            {
                return m_buffData;
            }
        }

        public Coordinate Coord
        {
            get
            {
                return m_coord;
            }
        }

        public virtual EliminateState EliminateState
        {
            get
            {
                return m_eliminate;
            }
            set
            {
                m_eliminate = value;
            }
        }

        public virtual bool CanPick
        {
            get
            {
                // Reads the same Switch flag as CanSwitch, so the two give the same answer for any
                // block.
                if (m_isBuffEffect)
                {
                    return m_buffData.MoveData.Switch;
                }
                return m_blockData.MoveData.Switch;
            }
        }

        public virtual bool CanSwitch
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

        public virtual bool CanMatch
        {
            get
            {
                if (m_isBuffEffect)
                {
                    return m_buffData.MatchData.Match;
                }
                return m_blockData.MatchData.Match;
            }
        }

        public virtual bool CanFall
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

        public virtual bool CanRelocate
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
        /// True only when the buff data is of Collect type and has -1 as its first argument. It
        /// reads m_buffData whether or not a buff is active.
        /// </summary>
        public virtual bool IsDestoryAfterBuffRemove()
        {
            return m_buffData.EliminateData.EliminateType == CoreEliminateType.Collect
             && m_buffData.EliminateData.EliminateArg1 == -1;
        }

        public virtual MatchType MatchType
        {
            get
            {
                return m_blockData.MatchData.MatchType;
            }
        }

        public virtual bool IsSkillEffected
        {
            get
            {
                if (m_isBuffEffect)
                {
                    return true;
                }
                // With a buff, any block counts as skill-affected; without one, only IDs that
                // CoreDefine classes as skills do.
                return CoreDefine.IsSkill(m_blockData.Id)?true:false;
            }
        }

        public virtual int LifeCD
        {
            get
            {
                return m_blockData.TurnData.LifeCD;
            }
            set
            {
                m_blockData.TurnData.LifeCD = value;
            }
        }

        public virtual bool IsHurt
        {
            get
            {
                // Compares current Life with the template's starting value, so any change up or
                // down counts as hurt. For example, a template value of 3 and a Life of 2 gives
                // true.
                return Life != BlockInstanceDataManager.Instance.GetData(m_blockData.Id).EliminateData.EliminateArg1;
            }
        }

        public virtual Vector3 Position
        {
            get
            {
                return CoreUtility.CoordinateToPosition(Coord);
            }
        }

        public virtual bool CanTrigger
        {
            get
            {
                return m_blockData.CanTrigger;
            }
        }

        public virtual void Pick()
        {
            if (!m_isPicked)
            {
                m_isPicked = true;
            }
        }

        public virtual void UnPick()
        {
            m_isPicked = false;
        }

        public virtual void RemoveBuff()
        {
            // Only clears the flag. m_buffData keeps its contents, so BuffData still returns the
            // old buff while every Can* query falls back to the block data.
            m_isBuffEffect = false;
        }

        public virtual void AddLife(int num)
        {
            this.Life += num;
        }

        public virtual void Recover()
        {
           // Restores both the hit count and RecoverCD from the template for this block's ID.
           CoreEliminateData data = BlockInstanceDataManager.Instance.GetData(m_blockData.Id).EliminateData;
           this.Life = data.EliminateArg1;
           m_blockData.EliminateData.RecoverCD = data.RecoverCD;
        }

        public virtual void SetCoord(Coordinate coord)
        {
            // A null coordinate is ignored, and the block keeps its current position.
            if (coord == null)
                return;

            m_coord.x = coord.x;
            m_coord.y = coord.y;
        }

        public virtual bool Eliminate(bool useFan)
        {
            bool destroy = false;
            var eliminateData = this.Data.EliminateData;
            // An eliminate entry with Id 0 is skipped entirely, and the method returns false.
            if (eliminateData.Id != 0)
            {
                // Energy blocks are handed to the pan's EnergyManager and never report destruction
                // from here.
                if (CoreDefine.IsEnergy(this.ID))
                {
                    m_pan.EnergyManager.EliminateBlock(this);
                }
                else
                {
                    if (CoreDefine.IsInjection(this.ID))
                    {
                        m_pan.InjectManager.IsInjectionEliminated = true;
                    }

                    // A negative first argument is never reduced, so such blocks are not destroyed
                    // here. Otherwise a fan hit removes the whole count and a normal hit removes
                    // one. With 3 left, useFan gives 3-3=0 and destroy, while a normal hit leaves
                    // 2.
                    if (eliminateData.EliminateArg1 >= 0)
                    {
                        int damage = useFan ? eliminateData.EliminateArg1 : 1;
                        eliminateData.EliminateArg1 -= damage;

                        if (eliminateData.EliminateArg1 <= 0)
                        {
                            // Clamps to zero and drops any active buff before reporting the block
                            // as destroyed.
                            eliminateData.EliminateArg1 = 0;
                            if (this.IsBuffEffected)
                                RemoveBuff();

                            destroy = true;
                        }
                    }
                }    
            }
            return destroy;
        }

        public virtual void ChangeToType(int blockInstanceID, int buffID)
        {
            // The gift test and the saved collect ID are read before the data is overwritten,
            // because afterwards ID reflects the new type.
            bool isGift = CoreDefine.IsGift(this.ID);
            int giftCollectID = 0;
            if (isGift)
            {
                giftCollectID = this.m_blockData.BlockCollectID;
            }

            // Block data is replaced only when the target ID is a block ID. The buff is reset in
            // every case, and buffID 0 removes it.
            if(CoreDefine.IsBlock(blockInstanceID))
            {
                var blockData = BlockInstanceDataManager.Instance.GetData(blockInstanceID);
                this.m_blockData.CopyDataFrom(blockData);
            }

            if (buffID != 0)
            {
                m_isBuffEffect = true;
                m_buffData = new BlockBuffData();
                m_buffData.CopyDataFrom(BlockBuffDataManager.Instance.GetData(buffID));
            }
            else
            {
                m_isBuffEffect = false;
                m_buffData = new BlockBuffData();
            }
            if (isGift)
            {
                this.m_blockData.BlockCollectID = giftCollectID;
            }
        }

        public virtual void ChangeToType(BlockInstanceData data)
        {
            bool isGift = CoreDefine.IsGift(this.ID);
            int giftCollectID = 0;
            if (isGift)
            {
                giftCollectID = this.m_blockData.BlockCollectID;
            }

            // Stores the passed instance itself, not a copy, so later changes through either
            // reference are seen by both. A kept gift collect ID is written into that same
            // instance.
            this.m_blockData = data;
            if (isGift)
            {
                this.m_blockData.BlockCollectID = giftCollectID;
            }
        }

        public virtual void Remove()
        {
            this.IsActive = false;
        }

        public virtual void ChangeUniqueType()
        {
            // Works on a new list built from the pan's on-battle types, so removing tried types
            // leaves the pan's own list as it was.
            var blocks = new List<BlockType>(m_pan.OnBattleTypes);
            // The integer overload of Random.Range excludes its upper bound, so the index stays
            // inside the list.
            int index = UnityEngine.Random.Range(0, blocks.Count);
            int newType = (int)blocks[index];
            m_blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(newType));
            var match = m_pan.CheckMatchSingle(Coord);
            // Rerolls while the new type would form a match of three or more at this coordinate,
            // removing each rejected type. If every type matches, it logs an error and keeps the
            // last type tried.
            while (match.Method == MatchMethod.MatchFive || match.Method == MatchMethod.MatchFourH || match.Method == MatchMethod.MatchFourV
                || match.Method == MatchMethod.MatchL || match.Method == MatchMethod.MatchT || match.Method == MatchMethod.MatchThree)
            {
                blocks.Remove((BlockType)m_blockData.Id);
                if (blocks.Count == 0)
                {
                    GameDebug.LogError("Change Unique Type Error");
                    break;
                }
                index = UnityEngine.Random.Range(0, blocks.Count);
                newType = (int)blocks[index];
                m_blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(newType));
                match = m_pan.CheckMatchSingle(Coord);
            }
        }

        public virtual bool ShouldCollectNow()
        {
            bool shouldCollect = false;
            // Only shields and collect blocks can be due for collection, and only while they stand
            // on one of the pan config's collect spots.
            if (CoreDefine.IsShield(this.ID) || CoreDefine.IsCollectBlock(this.ID))
            {
                shouldCollect = m_pan.PanConfig.CollectSpots.Contains(m_coord);
            }
            return shouldCollect;
        }

        public virtual bool IsObstacle()
        {
            // Counts as an obstacle by its own ID or, while a buff is active, by the buff's ID.
            return CoreDefine.IsObstacle(this.ID)
                   || (this.m_isBuffEffect && CoreDefine.IsObstacle(this.m_buffData.Id));
        }
    }
}
