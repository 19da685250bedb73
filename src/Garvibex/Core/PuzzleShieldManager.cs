/*
 * Plays the shield visuals after an elimination. For each match type that has shield blocks in
 * CoreShieldManager, it checks whether any block being eliminated has that match type. If one
 * does, copies of the matching eliminated blocks fly into the first shield of that type, followed
 * by a shine effect tinted by its match type. Flight delays come from the scene's per-method
 * offsets, and the shine waits for the earliest flight.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;
using DG.Tweening;

namespace Garvibex.Core
{
	public class PuzzleShieldManager
	{
		/// <summary>
		/// Duration in seconds shared by the fly-in tweens, the shine effect and the time the
		/// shield image stays hidden.
		/// </summary>
		public const float m_shieldTime = 0.8f;
		
		private PuzzlePanScene m_panScene;
		private CoreShieldManager m_coreShieldManager;
		
		/// <summary>
		/// Keys cover seven match types, so a shield whose match type is absent makes the shine
		/// lookup throw KeyNotFoundException.
		/// </summary>
		private Dictionary<MatchType, string> m_matchStringList = new Dictionary<MatchType, string>();

		public PuzzleShieldManager(PuzzlePanScene pan)
		{
			m_panScene = pan;
			m_coreShieldManager = pan.Pan.ShieldManager;
			initMatchStringList();
		}
		
		private void initMatchStringList()
		{
			m_matchStringList.Add(MatchType.Warrior, "FX_Shield_Absorb_Green");
			m_matchStringList.Add(MatchType.Sniper, "FX_Shield_Absorb_Yellow");
			m_matchStringList.Add(MatchType.Wizard, "FX_Shield_Absorb_White");
			m_matchStringList.Add(MatchType.Healer, "FX_Shield_Absorb_Blue");
			m_matchStringList.Add(MatchType.Supporter, "FX_Shield_Absorb_Red");
			m_matchStringList.Add(MatchType.Assassin, "FX_Shield_Absorb_Purple");
			m_matchStringList.Add(MatchType.Black, "FX_Shield_Absorb_Black");
		}

		public void CheckPlayShieldEffect(CoreBlockCounter counter)
		{
			// A null counter or an empty shield table plays nothing.
			if(counter != null && m_coreShieldManager.ShieldDict.Count > 0)
			{
				foreach(KeyValuePair< MatchType,List<CoreBlock> > kvp in m_coreShieldManager.ShieldDict)
				{
					if(kvp.Value.Count > 0)
					{
						List<CoreBlock> blockList = kvp.Value;
						if(IsUseShield(counter, kvp.Key) == true)
						{
							// Only the first shield of a type reacts, even when several shields
							// share that match type.
							CoreBlock block = blockList[0];
							PuzzleBlockWrapper node = m_panScene[block.Coord];
							float delay = PlayAbsorbBlockEffect(node);
							PlayShieldShineEffect(node, delay);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Scans every eliminate unit's targets for a present block whose wrapper's match type
		/// equals type. The break leaves only the inner loop, and once the result is true it stays
		/// true.
		/// </summary>
		private bool IsUseShield(CoreBlockCounter counter, MatchType type)
		{
			bool bSuccess = false;
			
			List<CoreEliminateUnit> cueList = m_panScene.Pan.EliminateUnits;
			
			for(int i=0; i<cueList.Count; ++i)
			{
				CoreEliminateUnit currentCue = cueList[i];
				EliminatedTargets targets = currentCue.EliTarget;
				foreach(KeyValuePair<Coordinate, EliminatedCoordInfo> kvp in targets.EliminatedInfos)
				{
					Coordinate coord = kvp.Key;
					EliminatedCoordInfo info = kvp.Value;
					
					CoreBlock block = info.GetBlock();
					if(block != null)
					{
						PuzzleBlockWrapper node = m_panScene[coord];
						// The match type is read through the scene's wrapper at the coordinate,
						// not from the eliminated info's block.
						MatchType matchType = node.Block.Data.MatchData.MatchType;
						if(type == matchType)
						{
							bSuccess = true;
							break;
						}
					}
				}
			}
			
			return bSuccess;
		}
		
		public bool IsBlockedByShield(int id)
		{
			return m_coreShieldManager.IsBlockedByShield (id);
		}

        private void PlayShieldShineEffect(PuzzleBlockWrapper node, float delay)
        {
            CoreBlock block = node.Block;
            Callback playFX = delegate()
            {
                MatchType matchType = block.Data.MatchData.MatchType;
                string fxName = m_matchStringList[matchType];
                GameObject fx = AssetManager.Instance.LoadInstance(fxName, block.Wrapper.transform);
                // The shield image is hidden while the effect plays and re-enabled after
                // m_shieldTime, if the block and wrapper still exist.
                block.Wrapper.Image.enabled = false;
                AssetManager.Instance.DeSpawn(fx, m_shieldTime);
                UnityTimer.Instance.StartTimer(m_shieldTime, delegate()
                    {
                        if (block != null && block.Wrapper != null)
                        {
                            block.Wrapper.Image.enabled = true;
                        }
                    });
            };

            if (delay > 0.0f)
            {
                UnityTimer.Instance.StartTimer(delay, playFX);
            }
            else
            {
                playFX();
            }
        }
		
		private float PlayAbsorbBlockEffect(PuzzleBlockWrapper node)
		{
			List<float> delayList = new List<float>();
			
			List<CoreEliminateUnit> cueList = m_panScene.Pan.EliminateUnits;
			
			for(int i=0; i<cueList.Count; ++i)
			{
				CoreEliminateUnit currentCue = cueList[i];
				EliminatedTargets targets = currentCue.EliTarget;
				foreach(KeyValuePair<Coordinate, EliminatedCoordInfo> kvp in targets.EliminatedInfos)
				{
					Coordinate coord = kvp.Key;
					EliminatedCoordInfo info = kvp.Value;
					FindBlockMethods method = FindBlockMethods.None;
					if(info.TriggerInfo != null)
					{
						method = info.TriggerInfo.Method;
					}
					
					CoreBlock block = info.GetBlock();
					if(block != null)
					{
						PuzzleBlockWrapper panNode = m_panScene[coord];
						// The shield's block type is converted to a match type so it can be
						// compared with each eliminated block's match type.
						MatchType type = CoreDefine.ShieldTypeToMatchType(node.Block.Type);
						MatchType matchType = panNode.Block.Data.MatchData.MatchType;
						if(type == matchType)
						{
							float delay = 0f;
							// Targets found by a trigger method start after that method's offset
							// delay, while plain matches start at once.
							if(method != FindBlockMethods.None)
							{
								delay = m_panScene.GetOffsetDelay(method);
							}
							delayList.Add(delay);

							PlaySingleFlyBlockEffect(panNode, node, delay);
						}
					}
				}
			}
			
			// Returns the smallest delay, or 0 when nothing matched: delays 0.3, 0 and 0.5 sort to
			// 0, 0.3, 0.5 and give 0.
			float value = 0f;
			if(delayList.Count > 0)
			{
				delayList.Sort();
				value = delayList[0];
			}
			
			return value;
		}
		
		private void PlaySingleFlyBlockEffect(PuzzleBlockWrapper fromNode, PuzzleBlockWrapper toNode, float delay)
		{
			// Coordinates are taken now, before any delay, so the flight uses the cells as they
			// were when it was scheduled.
			Coordinate fromCoord = fromNode.Block.Coord;
			Coordinate toCoord = toNode.Block.Coord;
			
			Callback playFX = delegate()
			{
				if(fromNode == null)
				{
					return;
				}
				// A clone of the source wrapper flies instead of the wrapper itself. It is set to
				// unit scale under FrontRoot, moves along a curved path to the shield while
				// shrinking to 0.2, and is destroyed on arrival.
				GameObject fly = UnityEngine.Object.Instantiate(fromNode.gameObject);
				Vector3 fromWorldPos = m_panScene.CoordinateToWorldPosition(fromCoord);
				fly.transform.SetParent(m_panScene.FXManager.FrontRoot.transform);
				fly.transform.localScale = Vector3.one;
				fly.transform.position = fromWorldPos;

				Vector3 toWorldPos = m_panScene.CoordinateToWorldPosition(toCoord);
				Vector3[] path = TweenUtility.GetBezierMovePath(fromWorldPos, toWorldPos, true);
				Tween seq = DOTween.Sequence().
					Append(fly.transform.DOPath(path, m_shieldTime, PathType.CatmullRom, PathMode.Full3D).
						OnComplete(delegate()
						{
							Object.Destroy(fly);
						})).
						Join(fly.transform.DOScale(0.2f, m_shieldTime));
			};

			if(delay > 0.0f)
			{
				UnityTimer.Instance.StartTimer(delay, playFX);
			}
			else
			{
				playFX();
			}
		}
	}
}
