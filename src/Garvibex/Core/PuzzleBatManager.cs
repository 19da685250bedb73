/*
 * Drives the board visuals for bat blocks after the core bat logic decides which bats fly off or
 * which blocks shift. PerformBatMove reads the core manager's FliedCoords or MovedPairs, starts
 * the tweens, clears the core lists, and later ends the check node from a timer sized to the
 * animation. A fly readies the fall check and fails the level. A move checks bat anger and readies
 * the eliminate check. Event registration and fence setup both depend on whether the level has
 * bats.
 */
using UnityEngine;
using PelviRio;
using System.Collections.Generic;
using DG.Tweening;

namespace Garvibex.Core
{
	public class PuzzleBatManager
	{
		private PuzzlePanScene m_panScene;
		private CoreBatManager m_coreManager;

		/// <summary>
		/// Set once from the level config and must be assigned before RegisterEvents and
		/// InitBatFence, which both branch on it; the fence objects are only fetched when it is
		/// true, so every method touching them checks it first.
		/// </summary>
		private bool m_isBatLevel;

		private GameObject m_fenceNormalFx;
		private GameObject m_fenceBreakFx;
		private GameObject m_fenceFormFx;

		public PuzzleBatManager(PuzzlePanScene pan)
		{
			m_panScene = pan;
			m_coreManager = m_panScene.Pan.BatManager;
			m_isBatLevel = m_panScene.Pan.PanConfig.IsLevelHadBet;

			RegisterEvents();
			InitBatFence();
		}

		private static readonly float m_moveTime = 0.6f;

		private static readonly float m_flyTime = 0.4f; //飞走需要的时间

		private static readonly float m_waitTimeBeforeMove = 0.2f;

		/// <summary>
		/// 0.2 + 0.6 = 0.8 seconds, the moment a delayed move tween finishes; the move effect
		/// lifetime and the post-move timer are sized from it.
		/// </summary>
		private static readonly float m_totalMoveTime = m_waitTimeBeforeMove + m_moveTime;

		private void RegisterEvents()
		{
			if (m_isBatLevel) {
				Singleton<EventSystem>.Instance.RefreshLimitHandler += RefreshLimitEvent;
			}
		}

		/// <summary>
		/// Must be called on teardown to undo the constructor's subscription; it uses the same
		/// flag, so it only removes what was added.
		/// </summary>
		public void UnregisterEvents()
		{
			if (m_isBatLevel) {
				Singleton<EventSystem>.Instance.RefreshLimitHandler -= RefreshLimitEvent;
			}
		}


		public void Reset()
		{
			//重置围栏
			if (m_isBatLevel) {
				ShowFenceNormal();
			}
		}

		public bool CheckBatMove()
		{
			return m_coreManager.CheckMove();
		}

		private void FireLevelFail()
		{
			LevelFailArg arg = new LevelFailArg();
			arg.failReason = LevelFailReasonType.BatFly;
			Singleton<EventSystem>.Instance.FireLevelFailEvent(this, arg);
		}

		/// <summary>
		/// Flying takes priority: when any bat has flown, moved pairs are ignored for this step,
		/// and each flown cell gets a NotMatch spawn restriction. The core lists are cleared right
		/// after being read, so every tween has to be started before Clear.
		/// </summary>
		public void PerformBatMove(CheckNode node)
		{
			bool flyConlumn = false;
			bool moveEvent = false;

			if (m_coreManager.FliedCoords.Count > 0) {
				foreach (Coordinate coord in m_coreManager.FliedCoords) {
					PerformSingleBatFly(coord);

					SpawnRestrictArg restrictArg = new SpawnRestrictArg(SpawnRestrictType.NotMatch);
					m_panScene.Pan.Spawner.AddSpawnRestriction(coord, restrictArg);
				}

				ShowFenceBreak();

				flyConlumn = true;
			}
			else if (m_coreManager.MovedPairs.Count > 0) {
                foreach (KeyValuePair<Coordinate, Coordinate> pair in m_coreManager.MovedPairs) {
                    // Pairs map destination to origin: only origins still holding a block are
                    // animated, from pair.Value to pair.Key.
                    if (m_panScene.Pan[pair.Value] != null) {
                        PerformSingleBatMove(pair.Value, pair.Key);
                        moveEvent = true;
                    }
				}
			}
			else {
				Debug.LogError("PerformBatMove: shouldn't be here");
			}
			m_coreManager.Clear();

			//事件处理
			if (flyConlumn) {
				// Ends the node 0.45 seconds in, just after the 0.4-second fly tween, then readies
				// the fall check and raises the BatFly failure.
				Singleton<UnityTimer>.Instance.StartTimer(m_flyTime + 0.05f, delegate() {
					node.SetEnd();
					m_panScene.CheckNodes[CheckTag.FallCheck].SetReady(true);
					FireLevelFail();
				});
			}
			else if (moveEvent) {
				// Waits 0.85 seconds, just past the 0.2-second delay plus the 0.6-second move, so
				// anger is checked with the bats at their new cells.
				Singleton<UnityTimer>.Instance.StartTimer(m_totalMoveTime + 0.05f, delegate() {
					CheckAngryBat();
					node.SetEnd();
					m_panScene.CheckNodes[CheckTag.EliminateCheck].SetReady(true);
				});
			}
		}

		/// <summary>
		/// Needs a bat wrapper at coord. It flies one row up (y + 1) over m_flyTime while fading
		/// toward 0.1 alpha; with m_flyTime 0.4, fadeTime is 0.4 - 0.32 = 0.08, so the fade runs
		/// from 0.08 to 0.16 seconds.
		/// </summary>
		private void PerformSingleBatFly(Coordinate coord)
		{
			PuzzleBlockBatWrapper fromWrapper = m_panScene[coord] as PuzzleBlockBatWrapper;

			Coordinate toCoord = new Coordinate(coord.x, coord.y + 1);
			Vector2 pos = CoreUtility.CoordinateToPosition(toCoord);

			fromWrapper.SetFly();

			float moveTime = 0.8f * m_flyTime;
			float fadeTime = m_flyTime - moveTime;

			Sequence seq = DOTween.Sequence();

			Tweener moveTweener = fromWrapper.transform.DOLocalMove(pos, m_flyTime).SetEase(Ease.Linear);
			seq.Insert(0.0f, moveTweener);

			Tweener fadeTweener = fromWrapper.Image.DOFade(0.1f, fadeTime);
			seq.Insert(fadeTime, fadeTweener);

			// Restores the colour the fade lowered, then removes the wrapper and its block.
			seq.OnComplete(delegate {
				fromWrapper.Image.color = Color.white;
				m_panScene.RemoveWrapperAndBlock(coord);
			});
		}

		/// <summary>
		/// Any block can be moved, but only bats switch to their move state and get the fly effect.
		/// Both coordinates need a wrapper, since the target's local position is the tween goal; on
		/// completion the core block is placed before the wrapper.
		/// </summary>
		private void PerformSingleBatMove(Coordinate fromCoord, Coordinate toCoord)
		{
			PuzzleBlockWrapper fromWrapper = m_panScene[fromCoord];
			PuzzleBlockWrapper toWrapper = m_panScene[toCoord];

			if (CoreDefine.IsBat(fromWrapper.Block.ID)) {
				PuzzleBlockBatWrapper batWrapper = fromWrapper as PuzzleBlockBatWrapper;
               
				batWrapper.SetMove();

				PlayMoveFx(fromCoord, toCoord);
			}

			Sequence seq = DOTween.Sequence();

			Tweener moveTweener = fromWrapper.transform.DOLocalMove(toWrapper.transform.localPosition, 
				                       m_moveTime).SetEase(Ease.Linear);
			seq.Insert(m_waitTimeBeforeMove, moveTweener);


            seq.OnComplete(delegate {
				m_panScene.Pan.PlaceBlock(fromWrapper.Block, toCoord);
				m_panScene.PlaceWrapper(fromWrapper, toCoord);
			});
		}

		//播放飞蝙蝠特效
		private void PlayMoveFx(Coordinate from, Coordinate to)
		{
			Vector3 pKeepPosition = m_panScene.CoordinateToWorldPosition(from);
			Vector3 nNewPosition = m_panScene.CoordinateToWorldPosition(to);

			GameObject gameObj = Singleton<AssetManager>.Instance.LoadInstance("FX_Block_Bat_Fly", m_panScene.FXManager.FrontRoot.transform,
				                     Vector3.zero, Vector3.zero, Vector3.one);
			// Centres the effect between the two cells and stretches it on y and z by the row
			// distance: from y 3 to y 5 gives a scale of 2.
			gameObj.transform.position = (pKeepPosition + nNewPosition) * 0.5f;
			float lengthConst = to.y - from.y;
			gameObj.transform.localScale = new Vector3(1f, lengthConst, lengthConst);

			Singleton<AssetManager>.Instance.DeSpawn(gameObj, m_totalMoveTime);
		}

		//检查移动蝙蝠的生气情况
		private void CheckAngryBat()
		{
			for (int i = 0; i < m_coreManager.BatBlocks.Count; i++) {
				CoreBlock batBlock = m_coreManager.BatBlocks[i];

				PuzzleBlockBatWrapper batWrapper = m_panScene[batBlock.Coord] as PuzzleBlockBatWrapper;
				if (batWrapper != null) {
					batWrapper.CheckAngry();
				}
				else {
					Debug.LogError("shouldn't be here");
				}

			}
		}

		//使用加步数进入该关卡并修好围栏而改变围栏外观的函数
		private void RefreshLimitEvent(object obj, RefreshLimitArg arg)
		{
			// Only a purchase of extra moves restores the fence; other limit refreshes leave it as
			// it is.
			if (arg.BuyAddMove) {
				FenceRepaired();
			}
		}

		private void FenceRepaired()
		{
			Singleton<AudioManager>.Instance.Play(AudioType.Audio_BatRailRepaired);
			ShowFenceForm();
		}

		private void InitBatFence()
		{
			//判断是否为蝙蝠关卡
			if (m_isBatLevel) {
				//获取围栏物体
				m_fenceNormalFx = m_panScene.BatFenceNormal;
				m_fenceBreakFx = m_panScene.BatFenceBreak;
				m_fenceFormFx = m_panScene.BatFenceForm;

				//调整宽度配合进度条与游戏背景缩放
				RectTransform rect = (RectTransform)m_fenceNormalFx.transform.parent;
				// blockScale = width/640 × 1136/height. A 640×1136 screen gives 1 and is left
				// alone; 768×1024 gives 1.2 × 1.109 ≈ 1.33, so the rect becomes screen-wide and
				// 100 high, scaled 1.33 on x.
				if (rect) {
					float blockScale = (float)Screen.width / 640f;
					blockScale *= (float)1136 / Screen.height;
					if (blockScale != 1) {
						rect.sizeDelta = new Vector2(Screen.width, 100f);
						rect.localScale = new Vector3(blockScale, 1f);
					}
				}

				ShowFenceNormal();
			}
			//非蝙蝠关卡删除围栏
			else {
				if (m_panScene.BatFenceRoot != null) {
					Object.Destroy(m_panScene.BatFenceRoot);
					m_panScene.BatFenceRoot = null;
				}
			}
		}

		//显示常规围栏
		private void ShowFenceNormal()
		{
			if (m_isBatLevel) {
				m_fenceNormalFx.SetActive(true);
				m_fenceBreakFx.SetActive(false);
				m_fenceFormFx.SetActive(false);
			}
		}

		//显示围栏被蝙蝠撞坏的特效
		private void ShowFenceBreak()
		{
			if (m_isBatLevel) {
				m_fenceNormalFx.SetActive(false);
				m_fenceBreakFx.SetActive(true);
				m_fenceFormFx.SetActive(false);
			}
		}

		//显示围栏从破变好的过程
		private void ShowFenceForm()
		{
			if (m_isBatLevel) {
				m_fenceNormalFx.SetActive(false);
				m_fenceBreakFx.SetActive(false);
				m_fenceFormFx.SetActive(true);

				// The forming effect stays for 2 seconds, then the normal fence replaces it.
				Singleton<UnityTimer>.Instance.StartTimer(2f, delegate () {
					m_fenceNormalFx.SetActive(true);
					m_fenceFormFx.SetActive(false);
				});
			}
		}
	}

}
