/*
 * Drives the board's pills. CheckPill counts down the life of every pill that has a wrapper.
 * Perform lets CorePillManager pick the pills that fly off, plays their flight to the enemy and
 * re-arms the elimination check, and each flight ends with a damage event carrying the negated
 * PillHeal.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;
using DG.Tweening;
using DG.Tweening.Core;

namespace Garvibex.Core
{
	public class PuzzlePillManager
	{
		private PuzzlePanScene m_PanScene;
		private CorePillManager m_CorePillManager;
		
		private readonly float m_FlyTime = 0.8f;
		private readonly string PILL_FLY_FX = "FX_Block_Pill_Fly";

		public PuzzlePillManager(PuzzlePanScene pan)
		{
			m_PanScene = pan;
			m_CorePillManager = pan.Pan.PillManager;
		}
		
		public bool CheckPill()
		{
			bool iPill = false;
			
			if(m_CorePillManager != null)
			{
				for(int i=0; i<m_CorePillManager.PillList.Count; ++i)
				{
					CoreBlock node = m_CorePillManager.PillList[i];
					if(node != null && node.Wrapper != null)
					{
						// Every wrapped pill is decremented in one call, and the loop does not
						// stop at the first expired one. Any LifeCD at or below zero makes the
						// result true.
						node.Data.TurnData.LifeCD -= 1;
						node.Wrapper.Refresh(false);
						if(node.Data.TurnData.LifeCD <= 0)
						{
							iPill = true;
						}
					}
				}
			}
			
			return iPill;
		}

        public void Perform(CheckNode node)
		{
			if(m_CorePillManager != null)
			{
				List<CoreBlock> flyPills = m_CorePillManager.Perform();
				if(flyPills.Count > 0)
				{
					for(int i=0; i<flyPills.Count; ++i)
					{
						PlayPillToEnemyFX(flyPills[i].Coord);
					}

					// The elimination check is made ready only when some pill flew, while
					// node.SetEnd runs on every path so the check sequence moves on.
					m_PanScene.CheckNodes[CheckTag.EliminateCheck].SetReady(m_PanScene.BlockSwitched);
				}
			}
			
			node.SetEnd();
		}
		

		private void PlayPillToEnemyFX(Coordinate coord)
		{
			Vector3 worldPos = m_PanScene.CoordinateToFXPostion(coord);
			GameObject bullet = AssetManager.Instance.LoadInstance(PILL_FLY_FX, m_PanScene.FXManager.FrontRoot.transform, worldPos);
			Vector3 markerPos = m_PanScene.BattleMain.m_ActionManager.GetEnemyWorldPos();

			float markerScale = 0.7f;
			
			Tween seq = DOTween.Sequence().
				Append(bullet.transform.DOMove(markerPos, m_FlyTime)).
				Join(bullet.transform.DOScale(markerScale, m_FlyTime)).
				OnComplete(delegate()
				{
					DamageToEnemyEventArg arg = new DamageToEnemyEventArg();
					// Damage is the negated PillHeal, so a PillHeal of 50 sends -50.
					arg.Damage = -m_PanScene.Pan.PanConfig.PillHeal;
					arg.EffectId = 40051;

					EventSystem.Instance.FireDamageToEnemyEvent(this, arg);
					AssetManager.Instance.DeSpawn(bullet);
				});
		}
	}
}
