/*
 * Singleton table of BlockCacheData rows, exposed through Instance.
 */
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Block缓存数据管理
    /// </summary>
    public class BlockCacheDataManager : GameDataBase<BlockCacheData>
    {
        private BlockCacheDataManager() { }

        private static BlockCacheDataManager m_instance = new BlockCacheDataManager();

        public static BlockCacheDataManager Instance
        {
            get { return m_instance; }
        }
    }
}
