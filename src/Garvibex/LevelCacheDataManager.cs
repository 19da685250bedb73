/*
 * Singleton that maps a Level value to the lists of asset names to cache for it, using the level
 * cast to int as the row id. A level without a row yields a new empty list. Otherwise the row's
 * own list is returned, so callers that change it change the stored data.
 */
using UnityEngine;
using System.Collections.Generic;
using Garvibex;
using PelviRio;

namespace Garvibex
{
    public class LevelCacheDataManager : GameDataBase<LevelCacheData>
    {
        private LevelCacheDataManager() { }
        private static LevelCacheDataManager m_Instance = new LevelCacheDataManager();

        public List<string> GetCacheList(Level level)
        {
            List<string> list = new List<string>();
            LevelCacheData data = GetData((int)level);
            if(data != null)
            {
                // AssetManager's CacheAll setting selects the high list; every other cache type
                // uses the normal list.
                if(Singleton<AssetManager>.Instance.CacheType == AssetCacheType.CacheAll)
                {
                    list = data.HighCacheData;
                }
                else
                {
                    list = data.NormalCacheData;
                }
            }
            return list;
        }

        public List<string> GetSpriteCacheList(Level level)
        {
            List<string> list = new List<string>();
            LevelCacheData data = GetData((int)level);
            if(data != null)
            {
                list = data.SpriteCacheData;
            }
            return list;
        }

        public static LevelCacheDataManager Instance { get { return m_Instance; } }
    }
}
