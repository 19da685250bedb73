/*
 * Marks pan cells as prepared juice after an elimination: juice spreads from a juice cell, either
 * a Juice pan block or one already marked prepared, to the other cells of the same match or
 * explosion. TryExpandJuice walks the normal matches and each triggered explosion of an
 * elimination unit and calls ExpandJuice with one of three strategies; ExpandJuice decides whether
 * juice reaches a set of coordinates, and PrepareJuice sets the flag. Because a prepared cell
 * counts as juice, marks made earlier in the same pass let later calls spread further.
 * ClearAllPreparedJuice removes the marks over the valid coordinates.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    public class CoreJuiceManager
    {
        private CoreBlockPan m_pan;

        public CoreJuiceManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public void Reset()
        {

        }

        public void TryExpandJuice(CoreEliminateUnit unit)
        {
            // Normal matches use the Any rule, where one juice cell among them is enough; units
            // triggered by a skill skip this step.
            if (unit.NormalPairs.Count > 0 && unit.TriggerType != TriggerType.Skill)
            {
                ExpandJuice(JuiceExpandStrategy.Any, null, unit.NormalPairs);
            }

            for (int i = 0; i < unit.TriggerPairs.Count; i++)
            {
                TriggerExplodePair pair = unit.TriggerPairs[i];

                // The coordinates of the one or two trigger blocks act as centers for every
                // trigger in this pair.
                List<Coordinate> basecoords = new List<Coordinate>();

                if (unit.TriggerBlock[0] != null)
                {
                    basecoords.Add(unit.TriggerBlock[0].Coord);
                }

                if (unit.TriggerBlock[1] != null)
                {
                    basecoords.Add(unit.TriggerBlock[1].Coord);
                }

                foreach (KeyValuePair<TriggerInfo, List<Coordinate>> kv in pair.Pair)
                {
                    TriggerInfo trigger = kv.Key;

                    List<Coordinate> coords = new List<Coordinate>(basecoords);

                    // The trigger's own cell joins the centers.
                    coords.Add(trigger.Coord);

                    List<Coordinate> victims = kv.Value;

                    TriggerInput input = new TriggerInput(trigger.Coord, m_pan[trigger.Coord], (int)FindBlockMethods.None);
                    // For a same-color trigger the color comes from the second trigger block if
                    // there is one, otherwise from the block at the first victim coordinate.
                    if (trigger.Method == FindBlockMethods.SameColor)
                    {
                        if (unit.TriggerBlock[1] != null)
                        {
                            input.MatchID = (int)unit.TriggerBlock[1].MatchType;
                        }
                        else if (victims.Count > 0)
                        {
                            input.MatchID = (int)m_pan[victims[0]].MatchType;
                        }
                    }

                    List<Coordinate> explodingCoordinates = m_pan.GetTriggerExplodeBlocks(input, trigger.Method);
                        
                    // The exploded area is marked only when some center is juice.
                    ExpandJuice(JuiceExpandStrategy.Center, coords, explodingCoordinates);

                    //if there is any juice, it will only expand line skill from 1 by 1
                    if (CoreDefine.IsLineMethod(trigger.Method))
                    {
                        // For line triggers the explosion is also split into groups, and within
                        // each group juice spreads only past its first juice cell.
                        Coordinate coord = trigger.Coord;
                        FindBlockMethods method = trigger.Method;
                        TriggerInput tempInput = new TriggerInput(coord, m_pan[coord], (int)FindBlockMethods.None);
                        List<List<Coordinate>> coordGroups = m_pan.GetTriggerExplodeBlocksAndGroup(tempInput, method);

                        for (int gI = 0; gI < coordGroups.Count; gI++)
                        {
                            List<Coordinate> group = coordGroups[gI];

                            ExpandJuice(JuiceExpandStrategy.OneByOne, null, group);
                        }
                    }

                    // Last, the trigger cell itself gets juice under the same center rule.
                    List<Coordinate> center = new List<Coordinate>();
                    center.Add(kv.Key.Coord);

                    ExpandJuice(JuiceExpandStrategy.Center, coords, center);
                }
            }
        }

        //this method handles the criteria of expanding juice and call PrepareJuice
        private void ExpandJuice(JuiceExpandStrategy strategy, List<Coordinate> centerCoords, List<Coordinate> coords)
        {
            // Any tests coords themselves, while Center tests centerCoords and does nothing when
            // they are null; either way a hit marks every non-juice cell in coords.
            if (strategy == JuiceExpandStrategy.Any || strategy == JuiceExpandStrategy.Center)
            {
                bool shouldExpand = false;

                if (strategy == JuiceExpandStrategy.Any)
                {
                    shouldExpand = coords.FindIndex(IsJuiceCoord) != -1;
                }
                else if (strategy == JuiceExpandStrategy.Center && centerCoords != null)
                {
                    shouldExpand = centerCoords.FindIndex(IsJuiceCoord) != -1;
                }

                if (shouldExpand)
                {
                    for (int i = 0; i < coords.Count; i++)
                    {
                        Coordinate coord = coords[i];
                        CorePanBlock panBlock = m_pan.PanBlockArray[coord.x, coord.y];

                        if (panBlock != null && !IsJuiceBlock(panBlock))
                        {
                            PrepareJuice(panBlock);
                        }
                    }
                }   
            }
            else if (strategy == JuiceExpandStrategy.OneByOne)
            {
                // OneByOne walks coords in order and marks only cells after the first juice cell:
                // for [a, b, c] with only b juice, c is marked and a stays untouched.
                bool shouldExpand = false;

                for (int i = 0; i < coords.Count; i++)
                {
                    Coordinate coord = coords[i];
                    CorePanBlock panBlock = m_pan.PanBlockArray[coord.x, coord.y];

                    if (panBlock != null)
                    {
                        if (IsJuiceBlock(panBlock)) 
                        {
                            shouldExpand = true;
                        }

                        if (shouldExpand && !IsJuiceBlock(panBlock))
                        {
                            PrepareJuice(panBlock);
                        }
                    }
                }
            }
        }

        private bool IsJuiceCoord(Coordinate coord)
        {
            bool isJuice = false;

            // Invalid coordinates count as not juice, so the array is never indexed with them.
            if (m_pan.IsValidCoord(coord))
            {
                CorePanBlock panBlock = m_pan.PanBlockArray[coord.x, coord.y];
                isJuice = IsJuiceBlock(panBlock);
            }

            return isJuice;
        }

        private bool IsJuiceBlock(CorePanBlock panBlock)
        {
            bool isJuice = false;

            // A prepared flag counts the same as a real Juice pan block, so cells marked earlier
            // in a pass act as sources.
            if (panBlock != null)
                isJuice = panBlock.Type == PanBlockType.Juice || panBlock.IsJuicePrepared;

            return isJuice;
        }

        /// <summary>
        /// Marks a cell directly, with no spreading rule applied; null is ignored.
        /// </summary>
        public void ForcePrepareJuice(CorePanBlock panBlock)
        {
            PrepareJuice(panBlock);
        }

        private void PrepareJuice(CorePanBlock panBlock)
        {
            if (panBlock != null)
            {
                panBlock.IsJuicePrepared = true;
            };
        }

        public void ClearAllPreparedJuice()
        {
            // Only cells listed in ValidCoords are reset.
            m_pan.ValidCoords.ForEach
            (
                (Coordinate c) =>
                {
                    CorePanBlock pb = m_pan.PanBlockArray[c.x, c.y];
                    if (pb != null && pb.IsJuicePrepared)
                    {
                        pb.IsJuicePrepared = false;
                    }
                }
            );
        }
    }
}
