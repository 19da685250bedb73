/*
 * Singleton table of BlockInstanceData rows with an id presence check over the base storage.
 */
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Block实例数据管理
    /// </summary>
    public class BlockInstanceDataManager : GameDataBase<BlockInstanceData>
    {
        private BlockInstanceDataManager() { }

        private static BlockInstanceDataManager m_Instance = new BlockInstanceDataManager();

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

        public static BlockInstanceDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
