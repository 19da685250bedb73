/*
 * Computes score values for destroyed blocks, pan blocks, buffs, specials and matches from their
 * data tables. A target bonus is added when the id matches a collect target of the current level,
 * or a random-target limit in the battle. Several results are negated when CoreCounter says the
 * match type needs a reversed score. AddScore turns a final value into a floating score effect and
 * a battle add-score event.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.Core
{
	public class PuzzleCounter
	{
		private PuzzlePanScene m_panScene;
		
		private CoreCounter m_counter;
		
		private List<CollectData> m_collectData;
		
		public PuzzleCounter(PuzzlePanScene panScene)
		{
			m_panScene = panScene;

            m_counter = new CoreCounter(m_panScene.Pan);

            // Collect targets are read once here, from the level that is current when the counter
            // is built.
            m_collectData = GameManager.Instance.CurrentLevelData.CollectTarget;
		}
		
		public CoreCounter CoreCounter 
		{
			get{ return m_counter;}
		}
		
		public void Reset()
		{
			m_counter.Reset();
		}
		
		public void RoundEnd()
		{
			m_counter.RoundEnd();
        }
		
		public bool IsTarget(int id)
		{
			for(int i=0; i<m_collectData.Count; ++i)
			{
				if(CoreDefine.IsTargetMatch(id, (int)m_collectData[i].Type))
				{
					return true;
				}
			}
			return false;
		}

		public void AddScore(int score, Coordinate coord)
		{
			// A zero score plays no effect and fires no event.
			if(score == 0)
			{
				return;
			}
			// The coordinate becomes a local position under BlockRoot and then a world point, so
			// the effect appears over the cell.
			Vector3 worldPosition = m_panScene.BlockRoot.transform.TransformPoint(CoreUtility.CoordinateToPosition(coord));
			m_panScene.FXManager.PlayAddScoreFX(worldPosition, score, coord);

			BattleAddScoreArg arg = new BattleAddScoreArg();
			arg.Score = score;

			EventSystem.Instance.FireBattleAddScoreEvent(this, arg);
        }
		
		/// <summary>
		/// Returns 0 unless isDestory is set. Otherwise it returns the base Score, plus TargetScore
		/// once if the id is a collect target or a battle random-target limit, and negates the
		/// total for a reversed match type. Example: Score 10 and TargetScore 5 for a target with a
		/// reversed type give -15.
		/// </summary>
		public int GetBlockScore(int id, bool isDestory)
		{
			int value = 0;
			if(isDestory)
			{
				BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
				value = data.Score;
				if(IsTarget(id))
				{
					value += data.TargetScore;
				}
				else if(m_panScene.BattleMain.IsRandomTarget
				        && m_panScene.BattleMain.IsLimite (id))
				{
					value += data.TargetScore;
				}
				if(m_counter.NeedReverseScore(data.MatchData.MatchType))
				{
					value = -value;
				}
			}
			
			return value;
		}

		/// <summary>
		/// Works like GetBlockScore but without the base Score, and only for ids that
		/// CoreDefine.IsBlock accepts, so a non-target block gives 0.
		/// </summary>
		public int GetBlockTargetScore(int id, bool isDestory)
		{
			int value = 0;
			if(isDestory && CoreDefine.IsBlock (id))
			{
				BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
				if(IsTarget(id))
				{
					value += data.TargetScore;
				}
				else if(m_panScene.BattleMain.IsRandomTarget
				        && m_panScene.BattleMain.IsLimite (id))
				{
					value += data.TargetScore;
				}
				if(m_counter.NeedReverseScore(data.MatchData.MatchType))
				{
					value = -value;
				}
			}
			
			return value;
		}
		
		/// <summary>
		/// The base match score grows with combo: a base of 20 at combo 2 gives 20 * 3 = 60, or -60
		/// for a reversed match type.
		/// </summary>
		public int GetMatchScore(MatchMethod type, MatchType matchType,int combo)
		{
			int value = m_counter.GetMatchScore (type) * (combo+1);

			if(m_counter.NeedReverseScore(matchType))
			{
				value = -value;
			}
			
			return value;
		}
		
		public int GetExpScore(int id)
		{
			int value = m_counter.FetchTriggerScore(id);
			return value;
		}
        
		public int GetPanBlockScore(int id,bool isDestory)
		{
			int value = 0;
			if(CoreDefine.IsPanBlock(id))
			{
				PanBlockData data = PanBlockDataManager.Instance.GetData(id);
				value = data.Score;
				if(isDestory && IsTarget(id))
				{
					value += data.TargetScore;
				}
			}
			
			return value;
		}
		
		public int GetBuffScore(int id, bool isDestory)
		{
			int value = 0;
			if(CoreDefine.IsBuff(id))
			{
				BlockBuffData data = BlockBuffDataManager.Instance.GetData(id);
				value = data.Score;
				if(isDestory && IsTarget(id))
				{
					value += data.TargetScore;
				}
			}
			return value;
		}

		public int GetSpecialScore(int id)
		{
			int value = 0;
			if(CoreDefine.IsSpecial(id))
			{
				CoreBlockSpecialData data = BlockSpecialDataManager.Instance.GetData(id);
				value = data.Score;
			}
			return value;
		}
	}
}
