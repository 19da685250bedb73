/*
 * Holds the lands of one map and the characters standing on it. LoadMapLands gathers the lands and
 * their lens flares once; InitChar destroys any characters made before and creates one for each
 * name paired with a stand point.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.World
{
    /// <summary>
    /// 大关地图的根节点: 管理地图上的各块陆地和站在地图上的角色
    /// </summary>
    public class MapLandManager : MonoBehaviour
    {
        public float MapStartRollAngle = 0;
        public List<MapLandObj> MapLandList = new List<MapLandObj>();
        //地图上角色的预设名和站立点
        public List<string> m_CharNames = new List<string>();
        public List<Transform> m_CharPoints = new List<Transform>();

        private List<GameObject> m_Chars = new List<GameObject>();

        /// <summary>
        /// 按子节点顺序读取陆地, 以及每块陆地上的光晕
        /// </summary>
        public void LoadMapLands()
        {
            // A land list set in the inspector is kept; only an empty list is filled from direct
            // children, in child order.
            if (MapLandList.Count == 0)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    MapLandObj land = transform.GetChild(i).GetComponent<MapLandObj>();
                    if (land != null)
                    {
                        MapLandList.Add(land);
                    }
                }
            }

            for (int i = 0; i < MapLandList.Count; i++)
            {
                MapLandObj land = MapLandList[i];
                // The flares include inactive children and are gathered only for an empty list, so
                // calling again adds no duplicates.
                if (land.LensFlares.Count == 0)
                {
                    land.LensFlares.AddRange(land.GetComponentsInChildren<LensFlare>(true));
                }
            }

            if (MapLandList.Count == 0)
            {
                GameDebug.LogError("MapLandManager has no land:" + gameObject.name);
            }
        }

        /// <summary>
        /// 在站立点上创建地图角色
        /// </summary>
        public void InitChar()
        {
            for (int i = 0; i < m_Chars.Count; i++)
            {
                if (m_Chars[i] != null)
                {
                    Destroy(m_Chars[i]);
                }
            }
            m_Chars.Clear();

            // Names and points pair by index up to the shorter list; for example, 3 names and 2
            // points make at most 2 characters, and an empty name or null point leaves its slot
            // out.
            for (int i = 0, iMax = Mathf.Min(m_CharNames.Count, m_CharPoints.Count); i < iMax; i++)
            {
                if (string.IsNullOrEmpty(m_CharNames[i]) || m_CharPoints[i] == null)
                {
                    continue;
                }
                GameObject obj = AssetManager.Instance.LoadInstance(m_CharNames[i], m_CharPoints[i], Vector3.zero);
                if (obj != null)
                {
                    m_Chars.Add(obj);
                }
            }
        }
    }
}
