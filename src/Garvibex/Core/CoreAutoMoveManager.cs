/*
 * Works out which board coordinates a block may move to for each move pattern, by looking at the
 * shared board. The constructor maps each pattern to one of three private finders, and
 * GetAutomoveCoords looks up the finder for the pattern and runs it on a base coordinate. Nearby
 * checks the neighbour offsets around the base, Random scans every valid coordinate, and Upward
 * looks at most two rows above the base. Each finder returns a new list, which may be empty, and
 * leaves the board unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Garvibex.Core
{
    public class CoreAutoMoveManager
    {

        private CoreBlockPan m_pan;
        /// <summary>
        /// Routes each MovePattern to its finder; it is filled once in the constructor and never
        /// changed afterwards.
        /// </summary>
        private Dictionary<MovePattern, GetCoordsDelegate> m_delegateDict = new Dictionary<MovePattern, GetCoordsDelegate>();

        public CoreAutoMoveManager(CoreBlockPan pan)
        {
            m_pan = pan;

            m_delegateDict.Add(MovePattern.Nearby, GetNearbyCoords);
            m_delegateDict.Add(MovePattern.Random, GetRandomCoords);
            m_delegateDict.Add(MovePattern.Upward, GetUpwardCoords);
        }

        public List<Coordinate> GetAutomoveCoords(Coordinate baseCoord, MovePattern pattern)
        {
            // Only Nearby, Random and Upward are registered, so any other pattern makes the
            // indexer throw KeyNotFoundException.
            GetCoordsDelegate func = m_delegateDict[pattern];
            return func(baseCoord);
        }

        private List<Coordinate> GetNearbyCoords(Coordinate baseCoord)
        {
            List<Coordinate> validCoords = m_pan.ValidCoords;
            List<Coordinate> result = new List<Coordinate>();

            // Copies the shared offset table so this loop works on its own list.
            List<Coordinate> dirCoords = new List<Coordinate>(CoreDefine.DIRCOORDINATE);

            for (int r = 0; r < dirCoords.Count; r++)
            {
                // Adds each neighbour offset to the base to get a candidate cell, which is kept
                // only if the board lists it as valid.
                Coordinate tmp = dirCoords[r] + baseCoord;
                if (validCoords.Contains(tmp))
                {
                    CoreBlock block = m_pan[tmp];
                    if (block != null && !block.IsBuffEffected) // 挑选还没有被buff影响的
                    {
                        if (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkillAndNotFive(block.ID)
                            || CoreDefine.IsGift(block.ID) || CoreDefine.IsPillBlock(block.ID) || CoreDefine.IsCrystal(block.ID))
                        {
                            // Records the block's own Coord, not the computed candidate.
                            result.Add(block.Coord);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Ignores the base and scans every valid cell in board order.
        /// </summary>
        private List<Coordinate> GetRandomCoords(Coordinate baseCoord)
        {
            List<Coordinate> validCoords = m_pan.ValidCoords;

            List<Coordinate> result = new List<Coordinate>();

            for (int i = 0; i < validCoords.Count; i++)
            {
                Coordinate tmp = validCoords[i];
              CoreBlock block = m_pan[tmp];
                if (block != null)
                {
                    // The final || sits outside the &&, so collect blocks qualify even when
                    // buff-affected, while normal, skill and gift blocks must be unaffected.
                    if ((!block.IsBuffEffected)
                        && (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkillAndNotFive(block.ID) || CoreDefine.IsGift(block.ID)) ||
                        CoreDefine.IsCollectBlock(block.ID))
                    {
                        result.Add(tmp);
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// Finds the closest switchable block one or two rows above the base (+y is up), so the
        /// list has at most one entry.
        /// </summary>
        private List<Coordinate> GetUpwardCoords(Coordinate baseCoord)
        {
            List<Coordinate> result = new List<Coordinate>();

            // should switch with block above
            for (int h = 1; h <= 2; h++)
            {
                Coordinate tmp = new Coordinate(baseCoord.x, baseCoord.y + h);
                // Invalid cells are skipped rather than ending the search, so a gap at y+1 still
                // lets y+2 be checked.
                if (m_pan.IsValidCoord(tmp))
                {
                    CoreBlock block = m_pan[tmp];
                    if (block != null && block.CanSwitch)
                    {
                        result.Add(block.Coord);
                        // Stops at the first hit. For a base of (3,2) with (3,3) switchable, only
                        // (3,3) is returned and (3,4) is never examined.
                        break;
                    }
                }
            }


            return result;
        }
    }

}
