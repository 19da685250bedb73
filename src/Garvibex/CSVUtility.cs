using System;
using System.Collections.Generic;
using System.Globalization;
using PelviRio;
using SimpleJson;

namespace Garvibex
{
    /// <summary>
    /// Reads one row of a data table, column after column: each getter reads the next column and moves on.
    /// A column that is missing or empty reads as 0, false, "" or an empty list.
    /// Inside a column, list items are separated by '|' and the fields of one item by '"'
    /// (e.g. "140001\"5|140002\"10" is a list of two items of two fields each).
    /// A JSON column writes its commas as '|'.
    /// </summary>
    public class CSVUtility
    {
        public const char ListSeparator = '|';
        public const char FieldSeparator = '"';

        private string[] m_Columns;
        private int m_Index;

        public CSVUtility(string[] columns)
        {
            // A null row acts as a row with no columns, so every getter returns its empty value.
            m_Columns = columns ?? new string[0];
            m_Index = 0;
        }

        public int GetInt
        {
            get
            {
                return ParseInt(Next());
            }
        }

        public float GetFloat
        {
            get
            {
                return ParseFloat(Next());
            }
        }

        /// <summary>
        /// "1"/"0" or "true"/"false".
        /// </summary>
        public bool GetBool
        {
            get
            {
                return ParseBool(Next());
            }
        }

        public string GetString
        {
            get
            {
                return Next();
            }
        }

        public List<int> GetIntList
        {
            get
            {
                List<int> list = new List<int>();
                foreach (string item in SplitList(Next()))
                {
                    list.Add(ParseInt(item));
                }
                return list;
            }
        }

        public List<float> GetFloatList
        {
            get
            {
                List<float> list = new List<float>();
                foreach (string item in SplitList(Next()))
                {
                    list.Add(ParseFloat(item));
                }
                return list;
            }
        }

        public List<string> GetStringList
        {
            get
            {
                return SplitList(Next());
            }
        }

        /// <summary>
        /// A list of items, each a list of fields: "0.25\"AtkerAtk\"*|2" is [["0.25","AtkerAtk","*"],["2"]].
        /// </summary>
        public List<List<string>> GetStringDyadicList
        {
            get
            {
                List<List<string>> list = new List<List<string>>();
                foreach (string item in SplitList(Next()))
                {
                    list.Add(new List<string>(SplitFields(item)));
                }
                return list;
            }
        }

        /// <summary>
        /// A JSON object whose commas are written as '|'; null if the column is empty or not an object.
        /// </summary>
        public JsonObject GetJson
        {
            get
            {
                string text = Next();
                if (string.IsNullOrEmpty(text))
                {
                    return null;
                }
                try
                {
                    // Commas cannot sit inside a CSV column, so they are stored as '|'. Every '|'
                    // becomes a comma, including one inside a JSON string.
                    return SimpleJson.SimpleJson.DeserializeObject(text.Replace(ListSeparator, ',')) as JsonObject;
                }
                catch (Exception e)
                {
                    // A bad JSON column is logged and read as null; it does not stop the row.
                    GameDebug.LogError("CSV json column error: " + text + ", " + e.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// One item whose fields are separated by '"', parsed by the item's own ParseCSV
        /// (an empty column gives an item of empty fields, e.g. a UserItemData of id 0 and count 0).
        /// </summary>
        public T GetT<T>() where T : CSVData, new()
        {
            // Null if the item's ParseCSV returns false.
            return ParseItem<T>(Next());
        }

        /// <summary>
        /// Items separated by '|', each parsed as in GetT.
        /// </summary>
        public List<T> GetListT<T>() where T : CSVData, new()
        {
            List<T> list = new List<T>();
            foreach (string item in SplitList(Next()))
            {
                T data = ParseItem<T>(item);
                // Items whose ParseCSV fails are logged and left out, so the list can be shorter
                // than the column.
                if (data != null)
                {
                    list.Add(data);
                }
            }
            return list;
        }

        /// <summary>
        /// A date in the given format (e.g. "yyyy-MM-dd"); DateTime.MinValue if the column is empty or does not match.
        /// </summary>
        public DateTime GetDateTime(string format)
        {
            string text = Next();
            DateTime result;
            // The format must match exactly; invariant culture keeps month names and separators
            // the same on every device.
            if (!DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                // An empty column is a normal missing date and is not logged; only a mismatch is.
                if (!string.IsNullOrEmpty(text))
                {
                    GameDebug.LogError("CSV date column error: " + text + ", format: " + format);
                }
                result = DateTime.MinValue;
            }
            return result;
        }

        private string Next()
        {
            string text = string.Empty;
            if (m_Index < m_Columns.Length && m_Columns[m_Index] != null)
            {
                // Surrounding spaces are trimmed, so " 5 " reads as 5.
                text = m_Columns[m_Index].Trim();
            }
            // Advances even past the last column, so each getter always consumes one column.
            m_Index++;
            return text;
        }

        private static List<string> SplitList(string text)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(text))
            {
                string[] items = text.Split(ListSeparator);
                for (int i = 0; i < items.Length; i++)
                {
                    string item = items[i].Trim();
                    // Blank items are dropped: "1||2" and "1|2|" both give two items.
                    if (item.Length > 0)
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        private static string[] SplitFields(string item)
        {
            // Fields are neither trimmed nor dropped: "5\"\"6" gives three fields, the middle one
            // empty.
            return item.Split(FieldSeparator);
        }

        /// <summary>
        /// Logs and returns null when ParseCSV returns false; callers must allow for null.
        /// </summary>
        private static T ParseItem<T>(string item) where T : CSVData, new()
        {
            T data = new T();
            if (!data.ParseCSV(SplitFields(item)))
            {
                GameDebug.LogError(string.Format("CSV {0} column error: {1}", typeof(T).Name, item));
                return null;
            }
            return data;
        }

        private static int ParseInt(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            int value;
            // Invariant culture makes "-" and "." read the same whatever the device locale.
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            float number;
            // A decimal is accepted and truncated toward zero: "2.7" gives 2 and "-2.7" gives -2.
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return (int)number;
            }
            GameDebug.LogError("CSV int column error: " + text);
            return 0;
        }

        private static float ParseFloat(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0f;
            }
            float value;
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            GameDebug.LogError("CSV float column error: " + text);
            return 0f;
        }

        private static bool ParseBool(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            bool value;
            if (bool.TryParse(text, out value))
            {
                return value;
            }
            // Anything but true/false falls back to a number, so "1" and "2" are true and "0" is
            // false.
            return ParseInt(text) != 0;
        }
    }
}
