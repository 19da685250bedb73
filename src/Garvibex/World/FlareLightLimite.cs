/*
 * Serializable holder of three ratio thresholds and two light levels, each given a default value.
 */
using UnityEngine;

namespace Garvibex.World
{
    [System.Serializable]
    public class FlareLightLimite
    {
        public float BottomRatio = 0.26f;
        public float MiddleRatio = 0.5f;
        public float TopRatio = 0.55f;
        public float BottomLight = 1;
        public float TopLight = 0.1f;
    }
}
