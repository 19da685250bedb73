/*
 * Singleton table of BlockEffectData rows that BlockBuffData.ParseCSV looks up by effect id.
 */
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Block特效数据管理
    /// </summary>
    public class BlockEffectDataManager : GameDataBase<BlockEffectData>
    {
        private BlockEffectDataManager() { }

        private static BlockEffectDataManager m_Instance = new BlockEffectDataManager();
        public static BlockEffectDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
