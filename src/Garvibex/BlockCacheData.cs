/*
 * One cache row listing sprite names and prefab names, read as two string lists after the id.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garvibex
{
    public class BlockCacheData : CSVData
    {
        private List<string> m_CacheSprite;
        private List<string> m_CachePrefab;
        
        public BlockCacheData()
        {
            
        }

        public List<string> CacheSprite
        {
            get { return m_CacheSprite; }
        }

        public List<string> CachePrefab
        {
            get { return m_CachePrefab; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;

            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;

            m_CacheSprite = CSV.GetStringList;
            m_CachePrefab = CSV.GetStringList;

            return ret;
        }
    }
}
