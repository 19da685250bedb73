/*
 * Serializable record pairing a Terrain with its lightmap index and offset-scale.
 */
namespace Garvibex {
    using System;
    using UnityEngine;

    [Serializable]
    public struct TerrainInfo {
        public Terrain terrain;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }
}
