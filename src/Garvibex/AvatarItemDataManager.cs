/*
 * Singleton table of AvatarItemData rows, reached only through Instance because the constructor is
 * private.
 */
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// 模型装扮数据管理
    /// </summary>
    public class AvatarItemDataManager : GameDataBase<AvatarItemData>
    {
        private AvatarItemDataManager() { }

        private static AvatarItemDataManager m_Instance = new AvatarItemDataManager();
        public static AvatarItemDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
