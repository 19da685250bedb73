/*
 * Plain data record linking a level button script and 3D object to angle, land index, renderer.
 */
using UnityEngine;

namespace Garvibex.World
{
    public class LevelButtonObj
    {
        public LevelButton Script;
        public GameObject LevelButton3dObj;
        public float Angle;
        public int LandIndex;
        public float StartShowAngle = -1;
        public Renderer ButtonRender;
    }
}
