/*
 * Holds one row of the block skill table. ParseCSV reads the columns through a CSVUtility cursor
 * in a fixed order, so each field takes the next column and the field order must match the
 * table's. Simple columns go straight into typed fields and enum columns are cast from their
 * integers. The two composite columns become a BlockSize and a list of Coordinate cells through
 * private helpers that reuse CSVUtility's lenient number parsing. The getters hand out the parsed
 * values and lists themselves.
 */
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// What a character skill does to the block board.
    /// Columns: id,description,SkillType,ToType,ToBuffType,ToArg0,ToArg1,ToTargetType,ToTargetArg0,ToTargetArg2,ShouldFindAll,Centers,PreferType,PreferList,SkillArg,LastRound,FlyName,FlyEndEffect,ProfileName
    /// ToType and PreferList are block ids separated by '|'; ToTargetArg2 is width"height; Centers is x"y|x"y.
    /// </summary>
    public class BlockSkillData : CSVData
    {
        private string m_description;
        private BSType m_skillType;
        private List<int> m_toType;
        private int m_toBuffType;
        private int m_toArg0;
        private int m_toArg1;
        private FindBlockMethods m_toTargetType;
        private int m_toTargetArg0;
        /// <summary>
        /// Width and height come from the first item of its column; it stays BlockSize.Default (0,
        /// 0) when that item has fewer than two fields.
        /// </summary>
        private BlockSize m_toTargetArg2;
        private bool m_shouldFindAll;
        /// <summary>
        /// One Coordinate for each item of its column that has at least two fields, in column
        /// order.
        /// </summary>
        private List<Coordinate> m_centers;
        private PreferType m_preferType;
        private List<int> m_preferList;
        private int m_skillArg;
        private int m_lastRound;
        private string m_flyName;
        private string m_flyEndEffect;
        private string m_profileName;

        /// <summary>
        /// Non-null defaults, so before ParseCSV runs the getters return empty strings, empty
        /// lists, FindBlockMethods.None and a zero size.
        /// </summary>
        public BlockSkillData()
        {
            m_description = string.Empty;
            m_toType = new List<int>();
            m_toTargetType = FindBlockMethods.None;
            m_toTargetArg2 = BlockSize.Default;
            m_centers = new List<Coordinate>();
            m_preferList = new List<int>();
            m_flyName = string.Empty;
            m_flyEndEffect = string.Empty;
            m_profileName = string.Empty;
        }

        public BSType SkillType
        {
            get { return m_skillType; }
        }

        public List<int> ToType
        {
            get { return m_toType; }
        }

        public int ToBuffType
        {
            get { return m_toBuffType; }
        }

        public int ToArg0
        {
            get { return m_toArg0; }
        }

        public int ToArg1
        {
            get { return m_toArg1; }
        }

        public FindBlockMethods ToTargetType
        {
            get { return m_toTargetType; }
        }

        public int ToTargetArg0
        {
            get { return m_toTargetArg0; }
        }

        public BlockSize ToTargetArg2
        {
            get { return m_toTargetArg2; }
        }

        public bool ShouldFindAll
        {
            get { return m_shouldFindAll; }
        }

        public List<Coordinate> Centers
        {
            get { return m_centers; }
        }

        public PreferType PreferType
        {
            get { return m_preferType; }
        }

        public List<int> PreferList
        {
            get { return m_preferList; }
        }

        public int SkillArg
        {
            get { return m_skillArg; }
        }

        public int LastRound
        {
            get { return m_lastRound; }
        }

        public string FlyName
        {
            get { return m_flyName; }
        }

        public string FlyEndEffect
        {
            get { return m_flyEndEffect; }
        }

        public string ProfileName
        {
            get { return m_profileName; }
        }

        /// <summary>
        /// Each getter consumes one column, so these reads must stay in table order. A missing
        /// trailing column reads as 0, false, an empty string or an empty list, and the method
        /// returns true for every row.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_description = CSV.GetString;
            m_skillType = (BSType)CSV.GetInt;
            m_toType = CSV.GetIntList;
            m_toBuffType = CSV.GetInt;
            m_toArg0 = CSV.GetInt;
            m_toArg1 = CSV.GetInt;
            m_toTargetType = (FindBlockMethods)CSV.GetInt;
            m_toTargetArg0 = CSV.GetInt;
            // The column is split into items and fields first; e.g. the text 2"3 gives one item
            // with fields 2 and 3, so width 2 and height 3.
            m_toTargetArg2 = ParseBlockSize(CSV.GetStringDyadicList);
            m_shouldFindAll = CSV.GetBool;
            // E.g. 1"4|3"0 gives the cells (1,4) and (3,0); an item with a single field is
            // skipped.
            m_centers = ParseCoordinates(CSV.GetStringDyadicList);
            m_preferType = (PreferType)CSV.GetInt;
            m_preferList = CSV.GetIntList;
            m_skillArg = CSV.GetInt;
            m_lastRound = CSV.GetInt;
            m_flyName = CSV.GetString;
            m_flyEndEffect = CSV.GetString;
            m_profileName = CSV.GetString;
            return true;
        }

        private static BlockSize ParseBlockSize(List<List<string>> items)
        {
            if (items.Count > 0 && items[0].Count >= 2)
            {
                return new BlockSize(ParseInt(items[0][0]), ParseInt(items[0][1]));
            }
            return BlockSize.Default;
        }

        private static List<Coordinate> ParseCoordinates(List<List<string>> items)
        {
            List<Coordinate> coords = new List<Coordinate>();
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Count >= 2)
                {
                    coords.Add(new Coordinate(ParseInt(items[i][0]), ParseInt(items[i][1])));
                }
            }
            return coords;
        }

        /// <summary>
        /// Parses one field by wrapping it as a single-column row, so an empty field gives 0, a
        /// decimal is truncated, and bad text is logged and gives 0.
        /// </summary>
        private static int ParseInt(string text)
        {
            return new CSVUtility(new string[] { text }).GetInt;
        }
    }
}
