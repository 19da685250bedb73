/*
 * Singleton table of BlockBuffData rows. It adds an id presence check on top of the base storage.
 */
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Block父级数据管理
    /// </summary>
    public class BlockBuffDataManager : GameDataBase<BlockBuffData>
    {
        private BlockBuffDataManager() { }

        private static BlockBuffDataManager m_Instance = new BlockBuffDataManager();

        /// <summary>
        /// True only when m_DataList holds a row under this id.
        /// </summary>
        public bool ContainsKey(int id)
        {
            if (m_DataList.ContainsKey(id))
            {
                return true;
            }
            return false;
        }

        public static BlockBuffDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
