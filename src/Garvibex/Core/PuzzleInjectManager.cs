/*
 * Picks emotion clips for blocks in an injection. The source plays a fixed infect clip. Each
 * destination finds its source in the core manager's InjectOnePairs and picks a clip from their
 * relative position.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
	public class PuzzleInjectManager
	{
		private CoreInjectionManager m_coreInjectManager;

		public PuzzleInjectManager(PuzzlePanScene pan)
		{
			m_coreInjectManager = pan.Pan.InjectManager;
		}

		public void PlayInjectSourceAnimation (PuzzleBlockWrapper node)
		{
			InjectAnimState state = InjectAnimState.InfectSource_Infect;
			node.PlayEmotion (state.ToString());
		}

		public void PlayInjectDestinationAnimation (PuzzleBlockWrapper node)
		{
			CoreBlock source = null;
			// Both loops stop at the first source whose destinations include this block's
			// coordinate; if none does, only an error is logged.
			foreach (KeyValuePair<CoreBlock, List<CoreBlock>> pair in m_coreInjectManager.InjectOnePairs) {
				CoreBlock sourceBlock = pair.Key;
				List<CoreBlock> destinationBlocks = pair.Value;
				for (int i = 0; i < destinationBlocks.Count; i++) {
					if (destinationBlocks[i].Coord == node.Block.Coord) {
						source = sourceBlock;
						break;
					}
				}
				if (source != null) {
					break;
				}
			}

			if (source != null) {
				string clipName = null;
				// One specific source ID reuses the source infect clip; other sources pick by
				// direction. For example, source (2,3) and destination (1,3) match x - 1 and play
				// "nianyezuo". Cells not orthogonally adjacent keep the default clip.
				if (source.ID == 140078) {
					clipName = InjectAnimState.InfectSource_Infect.ToString();
				}
				else {
					clipName = "nianyeyou";
					if (node.Block.Coord.x == source.Coord.x && node.Block.Coord.y == source.Coord.y + 1) {
						clipName = "nianyeyou";
					}
					else if (node.Block.Coord.x == source.Coord.x && node.Block.Coord.y == source.Coord.y - 1) {
						clipName = "nianyexia";
					}
					else if (node.Block.Coord.x == source.Coord.x + 1 && node.Block.Coord.y == source.Coord.y) {
						clipName = "nianyeyou";
					}
					else if (node.Block.Coord.x == source.Coord.x - 1 && node.Block.Coord.y == source.Coord.y) {
						clipName = "nianyezuo";
					}
				}
				node.PlayEmotion(clipName);
			}
			else {
				UnityEngine.Debug.LogError("Can't find source infect source");
			}
		}

	}
}
