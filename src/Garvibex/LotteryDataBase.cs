using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// A draw table of the call store or the divination: rows of LotteryDrawData (id,item_id,count,levelneed"percent|...),
    /// an item's weight is the percent of the highest LevelNeed the player has reached.
    /// </summary>
    public class LotteryDataBase<T> : GameDataBase<T> where T : LotteryDrawData, new()
    {
        /// <summary>
        /// Draws one item, each row weighted by its percent at the player's level; null if no row can be drawn.
        /// </summary>
        public UserItemData RandomOne()
        {
            // Only rows with a positive percent at the player's current level take part; the total
            // is the sum of those percents.
            int total = 0;
            foreach (KeyValuePair<int, CSVData> kv in m_DataList)
            {
                T data = kv.Value as T;
                if (data.RealPercent > 0)
                {
                    total += data.RealPercent;
                }
            }
            // No row is drawable at this level, so it logs and returns null; callers must handle
            // null.
            if (total <= 0)
            {
                GameDebug.LogError(typeof(T).Name + " has nothing to draw");
                return null;
            }

            // GetIntRandom excludes its max, so rand is in 0..total-1. With percents 30 and 70,
            // rand 0-29 picks the first row and 30-99 the second.
            int rand = MathUtility.GetIntRandom(total);
            int sum = 0;
            // Must walk the rows in the same order and with the same filter as the sum above, or
            // the ranges shift.
            foreach (KeyValuePair<int, CSVData> kv in m_DataList)
            {
                T data = kv.Value as T;
                if (data.RealPercent > 0)
                {
                    sum += data.RealPercent;
                    if (rand < sum)
                    {
                        return new UserItemData(data.ItemId, data.Count);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The items that can be drawn, by the level from which they can: level need (0 = from the start) → item ids, lowest level first.
        /// </summary>
        public Dictionary<int, List<int>> GetCanDrowItemList()
        {
            SortedDictionary<int, List<int>> sorted = new SortedDictionary<int, List<int>>();
            foreach (KeyValuePair<int, CSVData> kv in m_DataList)
            {
                T data = kv.Value as T;
                // Lowest LevelNeed with a positive percent. If it stays -1 the item is never
                // drawable and is left out.
                int levelNeed = -1;
                for (int i = 0; i < data.LevelPercent.Count; i++)
                {
                    LevelPercent percent = data.LevelPercent[i];
                    if (percent.Percent > 0 && (levelNeed < 0 || percent.LevelNeed < levelNeed))
                    {
                        levelNeed = percent.LevelNeed;
                    }
                }
                if (levelNeed < 0)
                {
                    continue;
                }
                if (!sorted.ContainsKey(levelNeed))
                {
                    sorted[levelNeed] = new List<int>();
                }
                // An item listed by several rows is kept once per level, but it may still appear
                // under two levels.
                if (!sorted[levelNeed].Contains(data.ItemId))
                {
                    sorted[levelNeed].Add(data.ItemId);
                }
            }

            // Entries are copied in ascending level order from the sorted map.
            Dictionary<int, List<int>> list = new Dictionary<int, List<int>>();
            foreach (KeyValuePair<int, List<int>> kv in sorted)
            {
                list.Add(kv.Key, kv.Value);
            }
            return list;
        }
    }
}
