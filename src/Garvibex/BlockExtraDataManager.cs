/*
 * Singleton table of BlockExtraData rows, reached through Instance.
 */
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Block额外数据管理
    /// </summary>
	public class BlockExtraDataManager : GameDataBase<BlockExtraData>
    {
		private BlockExtraDataManager() { }

		private static BlockExtraDataManager m_Instance = new BlockExtraDataManager();

		public static BlockExtraDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
