/*
 * Keeps each big-block wrapper paired with the blank-block wrappers covering the rest of its
 * footprint, so the group can be built, refreshed and removed together. Lookups go by the big
 * block's anchor coordinate, matching the core big-block manager's records.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
namespace Garvibex.Core
{
	/// <summary>
	/// 大型方块管理器
	/// </summary>
	public class PuzzleBigBlockManager
	{

		PuzzlePanScene m_panScene;

		CoreBigBlockManager m_coreManager;

		/// <summary>
		/// Each value lists the blank wrappers for the cells that the core's BigBlocks assigns to
		/// that big block.
		/// </summary>
		public Dictionary<PuzzleBlockBigWrapper, List<PuzzleBlockBlankWrapper>> BigBlockWrappers = new Dictionary<PuzzleBlockBigWrapper, List<PuzzleBlockBlankWrapper>>();

		public PuzzleBigBlockManager(PuzzlePanScene pan)
		{
			m_panScene = pan;
			m_coreManager = m_panScene.Pan.BigBlockManager;

		}

		/// <summary>
		/// Does nothing if the core has no big block at the coordinate. A missing blank wrapper is
		/// built by refreshing its cell and then read again; an entry can still be null if the cell
		/// yields no blank wrapper.
		/// </summary>
		public void AddWrapper(Coordinate bigBlockCoord)
		{
			CoreBigBlock core = m_coreManager.GetBigBlockByCoord(bigBlockCoord);
			if (core == null)
				return;
			BlockWrapperInitArg arg = new BlockWrapperInitArg();
			arg.PanScene = m_panScene;
			arg.Coord = bigBlockCoord;
			arg.isFirstInPan = Singleton<GameManager>.Instance.FirstInPan;
			PuzzleBlockBigWrapper wrapper = Singleton<AssetManager>.Instance.LoadInstance(core.Data.Prefab, m_panScene.moveVars.MoveBlock).GetComponent<PuzzleBlockBigWrapper>();
			wrapper.Init(arg, core);
			BigBlockWrappers[wrapper] = new List<PuzzleBlockBlankWrapper>();
            List<CoreBlankBlock> blanks = m_coreManager.BigBlocks[core];
			for (int j = 0; j < blanks.Count; j++) {
				PuzzleBlockBlankWrapper blankWrapper = m_panScene[blanks[j].Coord] as PuzzleBlockBlankWrapper;
				if (blankWrapper == null) {
					m_panScene.RefreshCoordinate(blanks[j].Coord);
				}
				blankWrapper = m_panScene[blanks[j].Coord] as PuzzleBlockBlankWrapper;
				BigBlockWrappers[wrapper].Add(blankWrapper);
			}
		}

		/// <summary>
		/// Empties each blank cell's scene slot before removing its wrapper, skipping entries that
		/// are null or destroyed. shouldImmediately applies only to the blanks.
		/// </summary>
		public void RemoveWrapper(Coordinate coord, bool shouldImmediately = true)
		{
			PuzzleBlockBigWrapper bigBlockWrapper = GetBigBlockWrapperByCoord(coord);
			if (bigBlockWrapper != null) {
				List<PuzzleBlockBlankWrapper> wrappers = BigBlockWrappers[bigBlockWrapper];
				for (int i = 0; i < wrappers.Count; i++) {
					PuzzleBlockBlankWrapper wrapper =wrappers[i];
					if (wrapper)
					{
						m_panScene.PlaceWrapper(null, wrapper.BlockCoord);
						wrapper.RemoveSelf(shouldImmediately);
					}
				}
				bigBlockWrapper.Remove(false);
				BigBlockWrappers.Remove(bigBlockWrapper);
			}
		}
		public void Reset()
		{
			Clear();
		}

		/// <summary>
		/// Only forgets the entries; the wrapper objects are not removed here.
		/// </summary>
		public void Clear()
		{
			BigBlockWrappers.Clear();
		}

		public void PanMoveY(int offsetY)
		{
			// A new dictionary is filled because entries cannot be removed from BigBlockWrappers
			// while enumerating it; big blocks whose anchor row is at or past PANHEIGHT are
			// removed and dropped.
			Dictionary<PuzzleBlockBigWrapper, List<PuzzleBlockBlankWrapper>> temp = new Dictionary<PuzzleBlockBigWrapper, List<PuzzleBlockBlankWrapper>> ();
			foreach (KeyValuePair<PuzzleBlockBigWrapper, List<PuzzleBlockBlankWrapper>> item in BigBlockWrappers) {
				PuzzleBlockBigWrapper key = item.Key;
				if (item.Key.Coord.y < CoreDefine.PANHEIGHT) {
					temp.Add(item.Key, item.Value);
				}
				else
				{
					key.Remove(true);
				}
			}
			BigBlockWrappers.Clear();
			BigBlockWrappers = temp;
		}

		public void RefreshAll(bool isIgnoreAnim = false)
		{
			foreach (PuzzleBlockBigWrapper wrapper in BigBlockWrappers.Keys) {
				if (m_coreManager.IsHadBigBlockInCoord (wrapper.Coord))
					wrapper.Refresh(isIgnoreAnim);
				else
					wrapper.Remove (true);
			}
		}

		public void Refresh(Coordinate coord, bool isIgnoreAnim = false)
		{
			PuzzleBlockBigWrapper bigBlockWrapper = GetBigBlockWrapperByCoord(coord);
			if (bigBlockWrapper != null) {
				bigBlockWrapper.Refresh(isIgnoreAnim);
			}
		}

		public void PlayBigBlockFx(Coordinate coord)
		{
		}

		/// <summary>
		/// Linear search matching only the anchor coordinate, not cells covered by blanks; returns
		/// null when nothing matches.
		/// </summary>
		public PuzzleBlockBigWrapper GetBigBlockWrapperByCoord(Coordinate coord)
		{
			PuzzleBlockBigWrapper bigBlockWrapper = null;
			foreach (KeyValuePair<PuzzleBlockBigWrapper, List<PuzzleBlockBlankWrapper>> item in BigBlockWrappers)
			{
				if (item.Key.Coord == coord)
				{
					bigBlockWrapper = item.Key;
					break;
				}
			}
			return bigBlockWrapper;
		}
	}
}
