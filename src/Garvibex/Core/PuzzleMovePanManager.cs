/*
 * Animates moving pan tiles. Perform advances the core movement one round, tweens everything on
 * each moving tile to its next cell, and ends the check node from a timer whose ID is kept in
 * m_PID. The background mask follows the tiles: it is set false on target cells during a move and
 * true on cells left behind. Reset and ResetMask force it for every moving tile.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using DG.Tweening;
using System.Collections.Generic;

namespace Garvibex.Core
{
	public class PuzzleMovePanManager
	{
		private PuzzlePanScene m_PanScene;

		private CoreMovePanManager m_CoreMovePanManager;

		/// <summary>
		/// -1 means no end-of-move timer is pending; Reset uses it to tell whether a move was
		/// interrupted.
		/// </summary>
		private int m_PID = -1;

		private readonly float MoveTime = 0.5f;

		public PuzzleMovePanManager(PuzzlePanScene pan)
		{
			m_PanScene = pan;
			m_CoreMovePanManager = pan.Pan.MovePanManager;
		}

		public void Reset()
		{
			// An interrupted move has its timer stopped and the mask set back at both ends of
			// every tile still in motion.
			if(m_PID != -1)
			{
				Singleton<UnityTimer>.Instance.Stop(m_PID);
				List<MovePanData> list = m_CoreMovePanManager.InMoveingPan;
				for(int i = 0; i < list.Count; i++)
				{
					m_PanScene.SetPanBgMsdk(list[i].Coord, true);
					m_PanScene.SetPanBgMsdk(list[i].MoveToCoord, true);
				}
			}

			for (int x = 0; x < CoreDefine.PANWIDTH; x++)
			{
				for (int y = 0; y < CoreDefine.PANHEIGHT; y++)
				{
					Coordinate coord = new Coordinate(x, y);
					MovePanData data = m_CoreMovePanManager.GetMovePanDataInCoordinate(coord);
					if(data != null)
					{
						m_PanScene.SetPanBgMsdk(data.Coord, true);
					}
				}
			}
		}

		public void ResetMask()
		{
			for(int x = 0; x< CoreDefine.PANWIDTH; x++)
			{
				for(int y = 0; y< CoreDefine.PANHEIGHT; y++)
				{
					Coordinate coord = new Coordinate(x, y);
					MovePanData data = m_CoreMovePanManager.GetMovePanDataInCoordinate(coord);
					if(data != null)
					{
						m_PanScene.SetPanBgMsdk(data.Coord, false);
					}
				}
			}
		}

		public bool CheckMove()
		{
			return m_CoreMovePanManager.CheckMove();
		}

		public void Perform(CheckNode node)
		{
			m_CoreMovePanManager.Perform();
			for (int x = 0; x < CoreDefine.PANWIDTH; x++)
			{
				for (int y = 0; y < CoreDefine.PANHEIGHT; y++)
				{
					Coordinate coord = new Coordinate(x, y);
					MovePanData data = m_CoreMovePanManager.GetMovePanDataInCoordinate(coord);
					if(data != null)
					{
						// Each tile walks its MoveProgress offsets in turn; with 3 offsets and
						// MoveRound 4 the index is 1. MoveRound is bumped only after the loop, so
						// all tiles share one round.
						int index = m_CoreMovePanManager.MoveRound % data.MoveProgress.Count;
						Coordinate vector = data.MoveProgress[index];
						Coordinate newcoord = coord + vector;
						MovePanTween(data, newcoord, (MovePanData movedata)=>
						{
							m_CoreMovePanManager.MoveEnd(movedata);
						});
						m_CoreMovePanManager.DoMovePan(coord, newcoord);
					}
				}
			}
			m_CoreMovePanManager.MoveRound++;

			// The 0.6-second timer outlasts the 0.5-second tweens before fixing masks, notifying
			// the pan and readying the fall and eliminate checks.
			m_PID = Singleton<UnityTimer>.Instance.StartTimerInPID(MoveTime + 0.1f, delegate()
				{										
					RefreshMaskMoveEnd();	
					m_PanScene.Pan.OnMovePanMoveEnd();
					m_PanScene.CheckNodes[CheckTag.FallCheck].SetReady(m_PanScene.BlockSwitched);
					m_PanScene.CheckNodes[CheckTag.EliminateCheck].SetReady(m_PanScene.BlockSwitched);
					node.SetEnd();
					m_PID = -1;
				});
		}

		private void MovePanTween(MovePanData data, Coordinate newcoord, Callback<MovePanData> moveend)
		{
			Vector3 pos = m_PanScene.CoordinateToWorldPosition(newcoord);

			Coordinate orgcoord = data.Coord;

			m_PanScene.SetPanBgMsdk(newcoord, false);

			// Each scene array slot at the old cell is cleared before its tween, and the object is
			// placed at the new cell when the tween completes.
			Image panblock = m_PanScene.PanBlockArray[orgcoord.x, orgcoord.y];
			if (panblock != null)
			{
				m_PanScene.PanBlockArray[orgcoord.x, orgcoord.y] = null;
				panblock.transform.DOMove(pos, MoveTime).OnComplete(delegate() {
					m_PanScene.PlacePanBlockImg(panblock, newcoord);
				});
			}

			GameObject transporter = m_PanScene.TransporterArray[orgcoord.x, orgcoord.y];
			if (transporter != null)
			{
				m_PanScene.TransporterArray[orgcoord.x, orgcoord.y] = null;
				transporter.transform.DOMove(pos, MoveTime).OnComplete(delegate() {
					m_PanScene.PlaceTransporterObj(transporter, newcoord);
				});
			}

			// The special block's core coordinate is updated first, so its local target comes from
			// the recalculated Block.Position; IsInMoving stays set until the tween completes.
			PuzzleSpecialBlock speblock = m_PanScene.GetSpecialBlockWrapperNotInMoving(orgcoord);
			if (speblock != null)
			{
				speblock.Block.Coord = newcoord;
				speblock.Block.CaculateTransform();
				speblock.IsInMoving = true;
				speblock.transform.DOLocalMove(speblock.Block.Position, MoveTime).OnComplete(delegate(){
					speblock.Place();
					speblock.IsInMoving = false;
				});
			}

			CoreBlock coreblock = m_PanScene.Pan.BlockArray[orgcoord.x, orgcoord.y];
			if (coreblock != null)
			{
				PuzzleBlockWrapper blockwrapper = coreblock.Wrapper;
				blockwrapper.transform.DOMove(pos, MoveTime);
			}

			// The core's MoveEnd and the cell refresh run only from this tween; with no MovePanObj
			// both are skipped and an error is logged.
			if (data.MovePanObj != null)
			{
				data.MovePanObj.transform.DOMove(pos, MoveTime).OnComplete(delegate ()
				{
					moveend(data);
					m_PanScene.RefreshCoordinate(newcoord);
				});
			}
			else
			{
				GameDebug.LogError("movepan moveobject isnull! coord:" + data.Coord);
			}
		}

		private void RefreshMaskMoveEnd()
		{
			// Cells that held a tile before the move but no longer do get their mask set back to
			// true.
			for (int x = 0; x < CoreDefine.PANWIDTH; x++)
			{
				for (int y = 0; y < CoreDefine.PANHEIGHT; y++)
				{
					Coordinate coord = new Coordinate(x, y);
					if(m_CoreMovePanManager.IsCoordinateHadMovePanBeforeMove(coord))
					{
						if(!m_CoreMovePanManager.IsCoordinateHadMovePan(coord))
						{
							m_PanScene.SetPanBgMsdk(coord, true);
						}
					}
				}
			}
		}
	}
}
