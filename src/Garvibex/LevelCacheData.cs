/*
 * Holds one row of the level cache table: a level id followed by three string-list columns naming
 * assets, which LevelCacheDataManager hands out per level. ParseCSV reads the columns in that
 * order, so the id must come first and the lists must keep their column positions.
 */
using UnityEngine;
using System.Collections.Generic;
using Garvibex;

namespace Garvibex
{
    public class LevelCacheData : CSVData
    {
        private List<string> m_HighCacheData = new List<string>();
        private List<string> m_NormalCacheData = new List<string>();
        private List<string> m_SpriteCacheData = new List<string>();

        public LevelCacheData() { }

        public List<string> HighCacheData { get { return m_HighCacheData; } }

        public List<string> NormalCacheData { get { return m_NormalCacheData; } }

        public List<string> SpriteCacheData { get { return m_SpriteCacheData; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bRet = true;
            CSVUtility OpenUtility = new CSVUtility(ItemData);

            m_Id = OpenUtility.GetInt;
            m_HighCacheData = OpenUtility.GetStringList;
            m_NormalCacheData = OpenUtility.GetStringList;
            m_SpriteCacheData = OpenUtility.GetStringList;

            return bRet;
        }
    }
}
