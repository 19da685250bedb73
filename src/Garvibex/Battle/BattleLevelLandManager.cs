/*
 * Applies the level's look when a battle starts. It sets the 3D camera's background color from
 * m_SkyBoxColor and switches Unity's global fog on or off.
 */
using PelviRio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.Battle
{
	/// <summary>
	/// 战斗开始时地面显示效果
	/// </summary>
	public class BattleLevelLandManager : MonoBehaviour
	{
		public GameObject m_MoveRoot;

        public GameObject LandObject;

        public Vector2 m_FogSetting;
        public Color m_FogColor;
        public Color m_SkyBoxColor;
        private BattleMain m_Manager;
        public bool m_UseFog = true;


		/// <summary>
		/// 初始化地面信息
		/// </summary>
		public void InitLand(BattleMain manager)
		{
			// manager must already have m_3DCamera assigned.
			m_Manager = manager;

            m_Manager.m_3DCamera.backgroundColor = m_SkyBoxColor;

            RefreshFog();
		}

        /// <summary>
        /// RenderSettings is global, so these values last until something else changes them. When
        /// fog is off, the old distances and color are left as they were.
        /// </summary>
        private void RefreshFog()
        {
            RenderSettings.fog = m_UseFog;

            if(m_UseFog)
            {
                // m_FogSetting.x is the start distance and y is the end distance.
                RenderSettings.fogStartDistance = m_FogSetting.x;
                RenderSettings.fogEndDistance = m_FogSetting.y;
                RenderSettings.fogColor = m_FogColor;
            }
        }
    }
}
