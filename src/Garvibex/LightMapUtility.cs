/*
 * Replaces the scene's lightmap array with textures loaded through AssetManager, each set as the
 * lightmapFar of its own LightmapData. Every call assigns a whole new array, so earlier lightmaps
 * are dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// 贴图工具类
	/// </summary>
	public class LightMapUtility
	{
		public LightMapUtility ()
		{
			
		}

		/// <summary>
		/// 设定单个场景贴图
		/// </summary>
		/// <param name="name">资源名字</param>
		public static void SetLightMap (string name)
		{
			Texture2D texture = Singleton<AssetManager>.Instance.Load<Texture2D> (name);
			LightmapData data = new LightmapData ();
			data.lightmapFar = texture;
			LightmapData[] lightmaps = new LightmapData[1];
			lightmaps [0] = data;
			LightmapSettings.lightmaps = lightmaps;
		}

		/// <summary>
		/// 设定多个场景贴图
		/// </summary>
		/// <param name="name">资源名字列表</param>
		public static void SetLightMap (List<string> name)
		{
			// Array order follows the name list, so name[i] becomes lightmap index i.
			LightmapData[] lightmaps = new LightmapData[name.Count];
			for (int count = 0; count < name.Count; count++) {
				Texture2D texture = Singleton<AssetManager>.Instance.Load<Texture2D> (name [count]);
				LightmapData data = new LightmapData ();
				data.lightmapFar = texture;
				lightmaps [count] = data;
			}
			LightmapSettings.lightmaps = lightmaps;
		}

		/// <summary>
		/// 清除场景贴图
		/// </summary>
		public static void ClearLightMap ()
		{
			// An empty array removes all lightmaps from the scene.
			LightmapData[] lightmaps = new LightmapData[0];
			LightmapSettings.lightmaps = lightmaps;
		}

	}
}
