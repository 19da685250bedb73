/*
 * One special battle object row: its type, model name and a list of CollectData limits parsed from
 * the same CSV row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Garvibex
{
    public class BattleSpeObjectData : CSVData
    {
        private BattleSpeObjType m_Type;
        private string m_ModelName;
        /// <summary>
        /// Starts as an empty list, so BlockLimit is non-null before parsing. ParseCSV replaces it
        /// with the parsed list.
        /// </summary>
        private List<CollectData> m_BlockLimit = new List<CollectData>();

        public BattleSpeObjectData() {}

        public BattleSpeObjType Type
        {
            get { return m_Type; }
        }

        public string ModelName
        {
	        get { return m_ModelName; }
        }

        public List<CollectData> BlockLimit
        {
	        get { return m_BlockLimit; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;

            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_Type = (BattleSpeObjType)CSV.GetInt;
            m_ModelName = CSV.GetString;
            // GetListT builds the CollectData entries from the remaining columns.
            m_BlockLimit = CSV.GetListT<CollectData>();
            return ret;
        }
        
    }
}
