/*
 * Stores the look of one 90-degree stretch of map on a Unity component: the fog range, the fog,
 * sky, cloud, moon and star colours (all white by default), the angles that bound blending with
 * neighbouring lands, and its lens flares.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garvibex.World
{
    /// <summary>
    /// 地图上的一块陆地(90度), 保存该陆地的雾效、天空等颜色设置
    /// </summary>
    public class MapLandObj : MonoBehaviour
    {
        //陆地的美术节点, 离开视野时隐藏
        public GameObject GameObj;
        //x: 雾开始距离 y: 雾结束距离
        public Vector2 FogSetting = new Vector2(0, 300);
        public Color FogColor = Color.white;
        public Color SkyColor = Color.white;
        public Color CloudColor = Color.white;
        public Color MoonColor = Color.white;
        public Color StarColor = Color.white;
        //在陆地内超过该角度开始向下一块陆地过渡
        public int StartChangeAngle = 60;
        //在陆地内该角度前仍在从上一块陆地过渡
        public int EndChangeAngle = 30;
        public List<LensFlare> LensFlares = new List<LensFlare>();
    }
}
