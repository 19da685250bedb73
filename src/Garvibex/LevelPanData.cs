/*
 * Turns one table row into a level's board: the columns are read in the order the summary lists
 * them, each grid column becomes a list of int rows, and the list-shaped columns are regrouped
 * into dictionaries keyed by block id or into coordinate lists. BigBlocks and BigblockLifes are
 * filled together, so for each id their lists line up index by index. The moving pans are read
 * last into MovePanData objects built from a start coordinate and its steps. The getters return
 * the stored collections themselves, so whatever a caller changes in them changes this row's data.
 */
using Garvibex.Core;
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// The board of a level.
    /// Columns: id,description,PanSize,PanConfig,BlockConfig,BuffConfig,TransporterConfig,ExtraBlocks,SpecialBlocks,CollectBlocks,CollectSpots,BigBlocks,Percentages,GeneratePercents,IsLevelHadBet,OwlAtk,PillHeal,RageAddValue,MovePans
    /// PanSize is width|height. A grid column (PanConfig, BlockConfig, BuffConfig, TransporterConfig, ExtraBlocks) lists the rows
    /// of the board from the top, separated by '|', each row its cells from the left separated by '"' (grid[row][column]).
    /// SpecialBlocks: id"count|...; CollectBlocks: id"pendingCount"maxOnBoard|...; CollectSpots: x"y|...;
    /// BigBlocks: id"x"y"life|... (x, y counted from the top-left, as the grids); Percentages and GeneratePercents: id"percent|...
    /// </summary>
    public class LevelPanData : CSVData
    {
        private string m_description;
        private List<int> m_panSize;
        private List<List<int>> m_panConfig;
        private List<List<int>> m_blockConfig;
        private List<List<int>> m_buffConfig;
        private List<List<int>> m_transporterConfig;
        private List<List<int>> m_extraBlocks;
        private Dictionary<int, int> m_specialBlocks;
        private Dictionary<int, List<int>> m_collectBlocks;
        private List<Coordinate> m_collectSpots;
        private Dictionary<int, List<Coordinate>> m_bigBlocks;
        /// <summary>
        /// Lives of each big block id, in the same order as that id's coordinates in m_bigBlocks; 0
        /// where an entry gives no life.
        /// </summary>
        private Dictionary<int, List<int>> m_bigblockLifes;
        private Dictionary<int, int> m_percentages;
        private Dictionary<int, int> m_generatePercents;
        private bool m_isLevelHadBet;
        private int m_owlAtk;
        private int m_pillHeal;
        private int m_rageAddValue;
        private List<MovePanData> m_allMovePanData = new List<MovePanData>();

        /// <summary>
        /// Starts the collections empty, so the getters return empty rather than null collections
        /// on an instance that has not parsed a row.
        /// </summary>
        public LevelPanData()
        {
            m_description = string.Empty;
            m_panSize = new List<int>();
            m_panConfig = new List<List<int>>();
            m_blockConfig = new List<List<int>>();
            m_buffConfig = new List<List<int>>();
            m_transporterConfig = new List<List<int>>();
            m_extraBlocks = new List<List<int>>();
            m_specialBlocks = new Dictionary<int, int>();
            m_collectBlocks = new Dictionary<int, List<int>>();
            m_collectSpots = new List<Coordinate>();
            m_bigBlocks = new Dictionary<int, List<Coordinate>>();
            m_bigblockLifes = new Dictionary<int, List<int>>();
            m_percentages = new Dictionary<int, int>();
            m_generatePercents = new Dictionary<int, int>();
        }

        /// <summary>
        /// Returns the stored list, not a copy; the same holds for every collection getter below.
        /// </summary>
        public List<int> PanSize
        {
            get { return m_panSize; }
        }

        public List<List<int>> PanConfig
        {
            get { return m_panConfig; }
        }

        public List<List<int>> BlockConfig
        {
            get { return m_blockConfig; }
        }

        public List<List<int>> BuffConfig
        {
            get { return m_buffConfig; }
        }

        public List<List<int>> TransporterConfig
        {
            get { return m_transporterConfig; }
        }

        public List<List<int>> ExtraBlocks
        {
            get { return m_extraBlocks; }
        }

        public Dictionary<int, int> SpecialBlocks
        {
            get { return m_specialBlocks; }
        }

        public Dictionary<int, List<int>> CollectBlocks
        {
            get { return m_collectBlocks; }
        }

        public List<Coordinate> CollectSpots
        {
            get { return m_collectSpots; }
        }

        public Dictionary<int, List<Coordinate>> BigBlocks
        {
            get { return m_bigBlocks; }
        }

        public Dictionary<int, List<int>> BigblockLifes
        {
            get { return m_bigblockLifes; }
        }

        public Dictionary<int, int> Percentages
        {
            get { return m_percentages; }
        }

        public Dictionary<int, int> GeneratePercents
        {
            get { return m_generatePercents; }
        }

        public bool IsLevelHadBet
        {
            get { return m_isLevelHadBet; }
        }

        public int OwlAtk
        {
            get { return m_owlAtk; }
        }

        public int PillHeal
        {
            get { return m_pillHeal; }
        }

        public int RageAddValue
        {
            get { return m_rageAddValue; }
        }

        // The moving pans: x"y of the start, then x"y of each step, one pan per list item.
        public List<MovePanData> AllMovePanData
        {
            get { return m_allMovePanData; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            // Each Get call takes the next column, so the order of these reads must match the
            // table's column order exactly; a new column needs its read at the matching place.
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_description = CSV.GetString;
            m_panSize = CSV.GetIntList;
            m_panConfig = ToIntGrid(CSV.GetStringDyadicList);
            m_blockConfig = ToIntGrid(CSV.GetStringDyadicList);
            m_buffConfig = ToIntGrid(CSV.GetStringDyadicList);
            m_transporterConfig = ToIntGrid(CSV.GetStringDyadicList);
            m_extraBlocks = ToIntGrid(CSV.GetStringDyadicList);
            m_specialBlocks = ToIntDictionary(CSV.GetStringDyadicList);

            // Each entry becomes id → the rest of its values, e.g. "5"3"2" gives key 5 → [3, 2]
            // (pendingCount, maxOnBoard). Empty entries are skipped, and a repeated id keeps only
            // its last entry.
            m_collectBlocks = new Dictionary<int, List<int>>();
            List<List<int>> collectBlocks = ToIntGrid(CSV.GetStringDyadicList);
            for (int i = 0; i < collectBlocks.Count; i++)
            {
                List<int> item = collectBlocks[i];
                if (item.Count > 0)
                {
                    m_collectBlocks[item[0]] = item.GetRange(1, item.Count - 1);
                }
            }

            // Entries with fewer than two values are skipped; values after the first two are
            // ignored.
            m_collectSpots = new List<Coordinate>();
            List<List<int>> collectSpots = ToIntGrid(CSV.GetStringDyadicList);
            for (int i = 0; i < collectSpots.Count; i++)
            {
                if (collectSpots[i].Count >= 2)
                {
                    m_collectSpots.Add(new Coordinate(collectSpots[i][0], collectSpots[i][1]));
                }
            }

            // A repeated id adds another coordinate and life to that id's lists rather than
            // replacing them, e.g. "7"2"3"5|7"4"3" gives BigBlocks[7] = [(2,3), (4,3)] and
            // BigblockLifes[7] = [5, 0].
            m_bigBlocks = new Dictionary<int, List<Coordinate>>();
            m_bigblockLifes = new Dictionary<int, List<int>>();
            List<List<int>> bigBlocks = ToIntGrid(CSV.GetStringDyadicList);
            for (int i = 0; i < bigBlocks.Count; i++)
            {
                List<int> item = bigBlocks[i];
                // Entries with fewer than three values (id, x, y) are skipped; a missing fourth
                // value gives a life of 0, which keeps the two lists aligned.
                if (item.Count >= 3)
                {
                    if (!m_bigBlocks.ContainsKey(item[0]))
                    {
                        m_bigBlocks[item[0]] = new List<Coordinate>();
                        m_bigblockLifes[item[0]] = new List<int>();
                    }
                    m_bigBlocks[item[0]].Add(new Coordinate(item[1], item[2]));
                    m_bigblockLifes[item[0]].Add(item.Count >= 4 ? item[3] : 0);
                }
            }

            m_percentages = ToIntDictionary(CSV.GetStringDyadicList);
            m_generatePercents = ToIntDictionary(CSV.GetStringDyadicList);
            m_isLevelHadBet = CSV.GetBool;
            m_owlAtk = CSV.GetInt;
            m_pillHeal = CSV.GetInt;
            m_rageAddValue = CSV.GetInt;
            // Each entry is the start x"y followed by x"y pairs of steps, e.g. "1"0"1"1"1"2" gives
            // start (1,0) and steps (1,1), (1,2).
            List<List<int>> movePans = ToIntGrid(CSV.GetStringDyadicList);
            for (int i = 0; i < movePans.Count; i++)
            {
                if (movePans[i].Count < 2)
                {
                    continue;
                }
                List<Coordinate> steps = new List<Coordinate>();
                // Pairs are taken only while both values exist, so an odd trailing value is
                // ignored; an entry with just two values gives a pan with no steps.
                for (int j = 2; j + 1 < movePans[i].Count; j += 2)
                {
                    steps.Add(new Coordinate(movePans[i][j], movePans[i][j + 1]));
                }
                m_allMovePanData.Add(new MovePanData(new Coordinate(movePans[i][0], movePans[i][1]), steps));
            }
            return true;
        }

        /// <summary>
        /// Converts each row of string cells to ints through a CSVUtility over that row, reading
        /// one value per cell, so every int row has as many values as its string row.
        /// </summary>
        private static List<List<int>> ToIntGrid(List<List<string>> items)
        {
            List<List<int>> grid = new List<List<int>>();
            for (int i = 0; i < items.Count; i++)
            {
                CSVUtility cells = new CSVUtility(items[i].ToArray());
                List<int> row = new List<int>();
                for (int j = 0; j < items[i].Count; j++)
                {
                    row.Add(cells.GetInt);
                }
                grid.Add(row);
            }
            return grid;
        }

        /// <summary>
        /// Uses the first two values of each entry as key and value; entries with fewer than two
        /// are skipped, extra values ignored, and a repeated key keeps its last value.
        /// </summary>
        private static Dictionary<int, int> ToIntDictionary(List<List<string>> items)
        {
            Dictionary<int, int> dic = new Dictionary<int, int>();
            List<List<int>> pairs = ToIntGrid(items);
            for (int i = 0; i < pairs.Count; i++)
            {
                if (pairs[i].Count >= 2)
                {
                    dic[pairs[i][0]] = pairs[i][1];
                }
            }
            return dic;
        }
    }
}
