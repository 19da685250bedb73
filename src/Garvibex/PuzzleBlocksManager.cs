/*
 * Defers checks on puzzle block wrappers. Wrappers are queued as they are generated or removed,
 * and the two Check methods later check each queued wrapper against the blocks registered in the
 * puzzle scene. They remove stray wrappers, refresh the affected blocks and then empty their
 * queue. Reset drops both queues without checking them.
 */
using Garvibex.Core;
using PelviRio;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    public class PuzzleBlocksManager
    {
        private PuzzlePanScene panScene;
		private List<PuzzleBlockWrapper> GenerateWrapperList = new List<PuzzleBlockWrapper>();
		private List<PuzzleBlockWrapper> RemoveWrapperList = new List<PuzzleBlockWrapper>();

        public PuzzleBlocksManager(PuzzlePanScene scene)
        {
            panScene = scene;
        }

		/// <summary>
		/// Queued only; nothing is checked until CheckGenerateWrapper runs.
		/// </summary>
		public void AddGenerateWrapperList(PuzzleBlockWrapper wrapper)
		{
			GenerateWrapperList.Add(wrapper);
		}
      
		/// <summary>
		/// Each queued wrapper is handled once, and the queue is emptied afterwards even if entries
		/// were skipped.
		/// </summary>
		public void CheckGenerateWrapper()
        {
			for (int i = 0; i < GenerateWrapperList.Count; i ++) {
				var wrapper = GenerateWrapperList[i];

                //进入关卡除非其他情况，不会出现进入此方法时wrapper为null
                if (wrapper == null)
                {
                    continue;
                }
				// A generated wrapper that is no longer active is removed outright.
				if(wrapper.IsActive == false)
				{
					wrapper.Remove(true);
				}
				else if(wrapper.IsActive && wrapper != panScene[wrapper.Coord])
				{
					// Saves the coordinate before Remove, which may change the wrapper's state.
					var wco = wrapper.BlockCoord;
					wrapper.Remove(true);
					panScene.RefreshBlock(wco);
					GameDebug.LogWarning("Check GenerateWrapper: " + wco.ToString());
				}
			}
			GenerateWrapperList.Clear();
        }

		public void AddRemoveWrapperList(PuzzleBlockWrapper wrapper)
		{
			RemoveWrapperList.Add(wrapper);
		}

        /// <summary>
        /// Handles each queued wrapper once, then empties the queue.
        /// </summary>
        public void CheckWrapperRemoved()
        {
            for (int i = 0; i < RemoveWrapperList.Count; i ++)
            {
                var wrapper = RemoveWrapperList[i];

                //进入关卡除非其他情况，不会出现进入此方法时wrapper为null
                if (wrapper == null)
                {
                    continue;
                }

                //如果当前Wrapper还包含了Block，并且Block没有删除，则可以认为，Wrapper是刷新States后自动生成的，可以再重利用。
                if (wrapper.Block != null && wrapper.Block.IsActive && CoreUtility.ValidCoordinate(wrapper.BlockCoord))
                {
                    var boldblock = wrapper.Block;
                    // If the scene's pan holds a different block at that coordinate, the wrapper
                    // is removed first and an error is logged.
                    if (boldblock != panScene.Pan[wrapper.BlockCoord])
                    {
                        wrapper.Remove(true);
                        Debug.LogError("Didn't remove block before remove wrapper;" + wrapper.BlockCoord);
                    }
                    panScene.RefreshBlock(boldblock.Coord);
                }
                else if (!wrapper.IsActive && wrapper.gameObject.activeSelf)
                {
                    wrapper.Remove(true);
                    if (wrapper.gameObject.activeSelf)
                    {
                        UnityEngine.Debug.LogError("Can't remove the block. It seems like some error occur.");
                        Object.Destroy(wrapper.gameObject);
                    }
                }
            }
			RemoveWrapperList.Clear();
        }

        public void RemoveWrapperAndBlock(Coordinate coord)
        {
            panScene.RemoveWrapperAndBlock(coord);
        }

        /// <summary>
        /// Drops both queues without running any of the checks.
        /// </summary>
        public void Reset()
        {
            GenerateWrapperList.Clear();
            RemoveWrapperList.Clear();
        }
    }
}
