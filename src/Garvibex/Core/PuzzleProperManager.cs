/*
 * Runs the battle items (propers) in the puzzle scene. A tap on a UIBattleItem reaches LoadProper,
 * which creates a ProperState, highlights that item and disables the others. AddMove, Refresh and
 * FireCracker then run at once through PerformProper; Fan, LuckStar and FiveStar wait for a board
 * coordinate; ForceSwitch is settled by the swap code through CanSwitchBlock and SwitchEnd. A
 * successful use spends a charge in UseItem, restores the item bar in ProperEnd and moves the
 * stage toward End, often after a delay on m_timer during which board clicks are disabled. AtStart
 * sets the scene and creates the timer, so it must run before Reset or Update.
 */
using UnityEngine;
using PelviRio;
using Garvibex.Core;
using System.Collections.Generic;
using Garvibex.UI;
using DG.Tweening;
using Garvibex.Battle;

namespace Garvibex.Core
{
	public class PuzzleProperManager : MonoBehaviour
	{
        /// <summary>
        /// Target that the AddMove effect flies to, and the parent of the particle spawned when it
        /// arrives.
        /// </summary>
        public Transform m_LimitValueTran;
        public Transform m_PanFX;
        private PuzzlePanScene m_panScene;
		/// <summary>
		/// Null when no item is selected; besides the CurrentState setter, only LoadProper,
		/// ProperMaskClick and Reset set or clear it.
		/// </summary>
		private ProperState m_currentState;
		/// <summary>
		/// Created in AtStart and ticked from Update; it runs the delayed board steps of Fan,
		/// LuckStar and FiveStar, and Reset empties it.
		/// </summary>
		private Timer m_timer;

        public List<UIBattleItem> m_Items = new List<UIBattleItem>();
        public UIBattleItem m_AddMoveItem;
        public PropersInfoPanel m_InfoPanel;
        /// <summary>
        /// Holds the last ChangeView argument and picks which FireCracker effect is loaded.
        /// </summary>
        bool m_ViewTypeHadAddMove;


        private const string PROFAN = "Proper_Fan";
        private const string ANTIPROFAN = "Proper_AntiFan";
        private const string ANTISTAR = "Proper_AntiStar";
        private const string PROPERHIGHLIGHT = "Proper_Highlight";
        private const string PROMAGIC = "Proper_Magic";
        private const string PROFIVEBLOCK = "FX_item5xiao";
        private const string ANTIFIVE = "Proper_AntiFive";
        private const string PROFIRE = "FX_itemboss";
        private const string PROFIREHADADDMOVE = "FX_itemboss5";

        /// <summary>
        /// True from a FireCracker cast until its delayed damage event fires.
        /// </summary>
        bool m_InProperUse = false;

        public bool InProperUse
        {
            get { return m_InProperUse; }
        }


		public ProperState CurrentState
		{
			get
			{
				return m_currentState;
			}
			set
			{
				m_currentState = value;
			}
		}

		public bool InProperReady
		{
			get
			{
				if (m_currentState == null)
					return false;
				return m_currentState.Stage == ProperStage.Ready;
			}
		}

		public bool InProperRunning
		{
			get
			{
				if (m_currentState == null)
					return false;
				return m_currentState.Stage == ProperStage.Running;
			}
		}

		/// <summary>
		/// Requires a current state.
		/// </summary>
		public BlockProperType ProperType
		{
			get
			{
				return m_currentState.Proper.Type;
			}
		}

        /// <summary>
        /// Sets up each item's button and count, then lays the items out with the wider spacing
        /// used when no AddMove hint is shown.
        /// </summary>
        void Start()
        {
            for(int i = 0; i < m_Items.Count; ++ i)
            {
                m_Items[i].Init();
                m_Items[i].RefreshCount();
            }

            ChangeView(false);
        }

		/// <summary>
		/// Must run before Reset and the first Update. Each collect-proper event raised after this
		/// subscription adds one to an item's temporary count.
		/// </summary>
		public void AtStart(PuzzlePanScene scene)
		{
			m_panScene = scene;
			m_timer = new Timer();
			Singleton<EventSystem>.Instance.CollectProperHandler += HandlerCollectProper;
		}

        /// <summary>
        /// Clearing the timer drops any pending Fan, LuckStar or FiveStar step, so the elimination
        /// or block change it would trigger never happens; the FireCracker delay runs on UnityTimer
        /// and is not touched here.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < m_Items.Count; ++i)
            {
                m_Items[i].Reset();
            }

            m_timer.RemoveAllTimerEvent();
            m_currentState = null;
            m_InfoPanel.ClosePanelDirect(true);
            ChangeView(false);
        }

		/// <summary>
		/// Dispatches only the types that need no board target; LoadProper calls this right after
		/// creating the state for AddMove, Refresh and FireCracker.
		/// </summary>
		public void PerformProper()
		{
            if (m_currentState == null)
            {
                Debug.LogError("Check the Proper State !");
                return;
            }

            switch (m_currentState.Proper.Type)
            {
                case BlockProperType.AddMove:
                    PerformAddMoveProper();
                    break;
                case BlockProperType.FireCracker:
                    PerformFireCracker();
                    break;
                case BlockProperType.Refresh:
                    PerformRefreshProper();
                    break;
                default:
                    Debug.LogWarning("Check this Block Proper Handler : " + m_currentState.Proper.Type.ToString());
                    break;
            }
		}

        /// <summary>
        /// Leaves the stage at Ready: the relocate check made ready here is ended by RelocateEnd,
        /// which sets End. Until then CanSwitchBlock returns false, because a non-ForceSwitch
        /// proper is Ready.
        /// </summary>
        public void PerformRefreshProper()
        {
            UseItem();
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_UseRefresh);
            ProperEnd(m_currentState.Item);
            m_panScene.CheckNodes[CheckTag.RelocateCheck].SetReady(m_panScene.BlockSwitched);
        }

        /// <summary>
        /// Spends the item, plays one of two effects chosen by the current layout, and hits the
        /// enemy one second later; the effect is despawned after two seconds.
        /// </summary>
        public void PerformFireCracker()
        {
            UseItem();
            m_InProperUse = true;
            ProperEnd(m_currentState.Item);

            GameObject anim = null;
            if (m_ViewTypeHadAddMove)
            {
                anim = Singleton<AssetManager>.Instance.LoadInstance(PROFIREHADADDMOVE, this.transform, Vector3.zero, Vector3.zero, Vector3.one);
            }
            else
            {
                anim = Singleton<AssetManager>.Instance.LoadInstance(PROFIRE, this.transform, Vector3.zero, Vector3.zero, Vector3.one);
            }

            // Damage is fixed at cast time as 15% of the enemy's default HP, truncated: 1000 gives
            // 150, and 1001 also gives 150 (from 150.15). With no enemy at cast time, the later
            // event carries 0.
            int damage = 0;
            if (m_panScene.BattleMain.Enemy != null)
                damage = (int)(m_panScene.BattleMain.Enemy.Info.DefaultHp * 0.15f);

            // Runs on the UnityTimer singleton, not m_timer, so Reset does not cancel it;
            // m_InProperUse stays true until it fires.
            Singleton<UnityTimer>.Instance.StartTimer(1f, () =>
            {
                DamageToEnemyEventArg arg = new DamageToEnemyEventArg();
                arg.Damage = damage;
                arg.EffectId = 40018;
                Singleton<EventSystem>.Instance.FireDamageToEnemyEvent(this, arg);
                m_InProperUse = false;
            });

            if (m_currentState != null)
            {
                m_currentState.Stage = ProperStage.End;
            }

            Singleton<AssetManager>.Instance.DeSpawn(anim, 2f);
        }


		/// <summary>
		/// Called with the tapped cell while Fan is selected; on success it eliminates only that
		/// one cell.
		/// </summary>
		public void PerformFanProper(Coordinate coord)
		{
			if (CanUseFan(coord))
			{
				m_panScene.CanMoLiUseSkill = true;

				m_currentState.Stage = ProperStage.Running;
				m_panScene.UnPick();
				m_panScene.UnChooseBlock();
				UseItem();
				Singleton<AudioManager>.Instance.Play(AudioType.Audio_UseFan);
				ProperEnd(m_currentState.Item);
				// The world position is converted into FrontRoot's local space so the effect sits
				// over the cell.
				Vector3 offset = m_panScene.CoordinateToWorldPosition(coord);
				offset = m_panScene.FXManager.FrontRoot.transform.InverseTransformPoint(offset);


				GameObject fanObj = Singleton<AssetManager>.Instance.LoadInstance(PROFAN, m_panScene.FXManager.FrontRoot.transform, offset, Vector3.zero, Vector3.one);
				List<Coordinate> coords = new List<Coordinate>();
				coords.Add(coord);
				// Clicks stay disabled for the 1 s effect. The delegate then queues a one-cell
				// match unit triggered by the block on that cell, moves the scene FSM to
				// elimination and sets End.
				m_panScene.IsClickDisabled = true;
				m_timer.AddTimerEvent(1f, delegate
				{
					m_panScene.IsClickDisabled = false;
					var unit = new CoreMatchListUnit(coords, TriggerType.Proper, BlockProperType.Fan, coord);
					unit.TriggerBlock[0] = m_panScene.Pan[coord];
					m_panScene.Pan.AddMatchedUnit(unit);
					m_panScene.Fsm.PerformTransition(new PSToEliminateTransition(), m_panScene);
					m_currentState.Stage = ProperStage.End;
				});
				Singleton<AssetManager>.Instance.DeSpawn(fanObj, 1f);
			}
			else
			{
				// A refused cell shows the anti-fan effect, scaled to 1 over 0.1 s, held 0.5 s and
				// despawned. The state stays Ready, so the player can pick another cell.
				Vector3 offset = m_panScene.CoordinateToWorldPosition(coord);
				offset = m_panScene.FXManager.FrontRoot.transform.InverseTransformPoint(offset);
				GameObject antiFanObj = Singleton<AssetManager>.Instance.LoadInstance(ANTIPROFAN, m_panScene.FXManager.FrontRoot.transform, offset, Vector3.zero, Vector3.one);
				var seq = DOTween.Sequence();
				seq.Append(antiFanObj.transform.DOScale(1f, 0.1f)).AppendInterval(0.5f)
				.OnComplete(delegate
				{
					Singleton<AssetManager>.Instance.DeSpawn(antiFanObj);
				});
			}
		}

		public void PerformAddMoveProper()
		{
			UseItem();
			Singleton<AudioManager>.Instance.Play(AudioType.Audio_UseAddMove);
			ProperEnd(m_currentState.Item);
            // Grants 5 moves on move-limited levels and 25 time units otherwise. The UI refresh
            // event fires separately, when the effect flying from the item reaches
            // m_LimitValueTran after 0.5 s, or at once if the effect fails to load.
            LimitType type = m_panScene.CurrentLevelData.LimitType;
			RefreshLimitArg arg = new RefreshLimitArg();
			arg.type = (type == LimitType.move) ? AddType.Move : AddType.Time;
			arg.count = (type == LimitType.move) ? 5  : 25;
			Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, arg);


            GameObject anim = Singleton<AssetManager>.Instance.LoadInstance("FX_Tool_AddMove", m_currentState.Item.transform, Vector3.zero, Vector3.zero, Vector3.one);

            if (anim != null)
            {
                anim.transform.DOMove(m_LimitValueTran.position, 0.5f).OnComplete(() =>
                {
                    ParticleFactory.CreatParticle(40049, m_LimitValueTran);
                    Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);
                    Singleton<AssetManager>.Instance.DeSpawn(anim);
                });
            }
            else
            {
                Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);
            }
			// Set as soon as the call runs, before the flying animation finishes.
			m_currentState.Stage = ProperStage.End;
		}

		/// <summary>
		/// Needs a cell holding a block. The cross-shaped target cells come from the block plus its
		/// turn data's TurnRangeArg1 and are computed now, before the 0.33 s delay.
		/// </summary>
		public void PerformLuckStar(Coordinate coordinate)
		{
			PuzzleBlockWrapper wrapper = m_panScene[coordinate];
			if (wrapper != null && wrapper.Block != null)
			{
				m_panScene.CanMoLiUseSkill = true;

				m_currentState.Stage = ProperStage.Running;
				m_panScene.UnPick();
				m_panScene.UnChooseBlock();
				UseItem();
				Singleton<AudioManager>.Instance.Play(AudioType.Audio_UseLuckStar);
				ProperEnd(m_currentState.Item);
				Vector3 offset = wrapper.transform.position;
				offset = m_panScene.FXManager.FrontRoot.transform.InverseTransformPoint(offset);
				
				GameObject anim = Singleton<AssetManager>.Instance.LoadInstance(PROMAGIC, m_panScene.FXManager.FrontRoot.transform, offset, Vector3.zero, Vector3.one);
				Singleton<AssetManager>.Instance.DeSpawn(anim, 1f);
				CoreBlock block = wrapper.Block;
				CoreTurnData turnData = wrapper.Block.Data.TurnData;
				TriggerInput input = new TriggerInput(block, turnData.TurnRangeArg1);
				List<Coordinate> coords = m_panScene.Pan.GetTriggerExplodeBlocks(input, FindBlockMethods.Cross);
				m_panScene.IsClickDisabled = true;
				// After 0.33 s the cross cells are queued as one match unit triggered by the
				// tapped block, the FSM moves to elimination, and the skill effect plays centred
				// on the block's coordinate.
				m_timer.AddTimerEvent(0.33f, delegate
				{
					m_panScene.IsClickDisabled = false;
					var unit = new CoreMatchListUnit(coords, TriggerType.Proper, BlockProperType.LuckStar, wrapper.BlockCoord);
					unit.TriggerBlock[0] = block;
					m_panScene.Pan.AddMatchedUnit(unit);
					m_panScene.Fsm.PerformTransition(new PSToEliminateTransition(), m_panScene);
					m_currentState.Stage = ProperStage.End;

                    var args = new SkillFXArg();
                    args.Center = wrapper.Block.Coord;
                    args.MatchType = wrapper.Block.MatchType;
                    args.Method = FindBlockMethods.Cross;
                    m_panScene.FXManager.PlaySkillFX(args);
				});
			}
			else
			{
				Vector3 offset = m_panScene.CoordinateToWorldPosition(coordinate);
				offset = m_panScene.FXManager.FrontRoot.transform.InverseTransformPoint(offset);
				GameObject antiFanObj = Singleton<AssetManager>.Instance.LoadInstance(ANTISTAR, m_panScene.FXManager.FrontRoot.transform, offset, Vector3.zero, Vector3.one);
				var seq = DOTween.Sequence();
				seq.Append(antiFanObj.transform.DOScale(1f, 0.1f)).AppendInterval(0.5f)
				.OnComplete(delegate
				{
					Singleton<AssetManager>.Instance.DeSpawn(antiFanObj);
				});
			}
		}

		/// <summary>
		/// Turns one block into block ID 140049 at the tapped cell.
		/// </summary>
		public void PerformFiveStar(Coordinate coordinate)
		{
			PuzzleBlockWrapper wrapper = m_panScene[coordinate];
			CoreBlock block = wrapper != null ? wrapper.Block : null;
			// Accepted only for a normal or crystal block that no buff affects; see CanUseFive.
			if (wrapper != null && CanUseFive(block))
			{
				m_currentState.Stage = ProperStage.Running;
				m_panScene.UnPick();
				m_panScene.UnChooseBlock();
				UseItem();
				Singleton<AudioManager>.Instance.Play(AudioType.Audio_UseLuckStar);
				ProperEnd(m_currentState.Item);
				int id = 140049;
				Vector3 offset = wrapper.transform.position;
				offset = m_panScene.FXManager.FrontRoot.transform.InverseTransformPoint(offset);
				GameObject fiveobj = Singleton<AssetManager>.Instance.LoadInstance(PROFIVEBLOCK, m_panScene.FXManager.FrontRoot.transform, offset, Vector3.zero, Vector3.one);
				m_panScene.IsClickDisabled = true;
				// At 0.33 s the block's type is changed and its wrapper replaced, then the new
				// wrapper pulses to 1.2x and back in two 0.2 s yoyo loops. At 1 s the effect is
				// despawned and the stage set to End, so the proper stays Running for one second.
				m_timer.AddTimerEvent(0.33f, delegate
				{
					m_panScene.IsClickDisabled = false;
					m_panScene.Pan.BlockChangeToType(block,id, 0, BlockGenerateFromType.Proper);
					m_panScene.ChangeWrapper(block);
					PuzzleBlockWrapper p = block.Wrapper;
					p.transform.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);
				});

				m_timer.AddTimerEvent(1f, delegate
				{
					Singleton<AssetManager>.Instance.DeSpawn(fiveobj);
					m_currentState.Stage = ProperStage.End;
				});
			}
			else
			{
				Vector3 offset = m_panScene.CoordinateToWorldPosition(coordinate);
				offset = m_panScene.FXManager.FrontRoot.transform.InverseTransformPoint(offset);
				GameObject antiFanObj = Singleton<AssetManager>.Instance.LoadInstance(ANTIFIVE, m_panScene.FXManager.FrontRoot.transform, offset, Vector3.zero, Vector3.one);
				var seq = DOTween.Sequence();
				seq.Append(antiFanObj.transform.DOScale(1f, 0.1f)).AppendInterval(0.5f)
				.OnComplete(delegate
				{
					Singleton<AssetManager>.Instance.DeSpawn(antiFanObj);
				});
			}
		}

		/// <summary>
		/// Toggles or switches the selection. With no state, a new one is created, highlighted, and
		/// run at once if it needs no target.
		/// </summary>
		public void LoadProper(BlockProper proper, UIBattleItem item)
		{
			if (m_currentState != null)
			{
                // While a tutorial is running and a state exists, the tap changes nothing.
                if (!m_panScene.IsTutorial)
                {
                    ProperEnd(m_currentState.Item);
                    // Tapping the same item again before its use ends cancels the selection. A
                    // different item, or any item after the last use ended, replaces the state.
                    if (m_currentState.Stage != ProperStage.End && item.m_ItemId == m_currentState.Item.m_ItemId)
                    {
                        m_currentState = null;
                    }
                    else
                    {
                        m_currentState = new ProperState(proper, item);
                        ProperStart(m_currentState.Item);

                        if (proper.Type == BlockProperType.AddMove || proper.Type == BlockProperType.Refresh || proper.Type == BlockProperType.FireCracker)
                        {
                            PerformProper();
                        }
                    }

                }
			}
			else
			{
				m_currentState = new ProperState(proper, item);
				ProperStart(m_currentState.Item);

                if (proper.Type == BlockProperType.AddMove || proper.Type == BlockProperType.Refresh || proper.Type == BlockProperType.FireCracker)
                {
                    PerformProper();
                }
			}
		}

        /// <summary>
        /// Cancels the selection without spending a charge; ignored during tutorials.
        /// </summary>
        public void ProperMaskClick()
        {
            if (m_currentState != null && !m_panScene.IsTutorial)
            {
                ProperEnd(m_currentState.Item);
                m_currentState = null;
            }
        }

        /// <summary>
        /// Only a Ready ForceSwitch proper is spent here, after a swap completes.
        /// </summary>
        public void SwitchEnd()
        {
            if (InProperReady && m_currentState.Proper.Type == BlockProperType.ForceSwitch)
            {
                UseItem();
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_UseForceSwitch);
                m_currentState.Stage = ProperStage.End;
                ProperEnd(m_currentState.Item);
            }
        }

        /// <summary>
        /// While a proper is Ready, only ForceSwitch allows swapping; with a Running proper or
        /// none, swapping is allowed.
        /// </summary>
        public bool CanSwitchBlock()
        {
            if (InProperReady)
            {
                if (m_currentState.Proper.Type == BlockProperType.ForceSwitch)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        public bool IsSwitchProper()
        {
            if (InProperReady && m_currentState.Proper.Type == BlockProperType.ForceSwitch)
            {
                return true;
            }
            return false;
        }


		private bool CanUseFive(CoreBlock block)
		{
			if (block != null)
				if (CoreDefine.IsNormal(block.ID) || CoreDefine.IsCrystal(block.ID))
					if (!block.IsBuffEffected)
						return true;
			return false;
		}

		/// <summary>
		/// ORs the block's fan flag (taken from its buff data when a buff affects it) with the pan
		/// block's flag, so either layer can allow the fan. A Roll pan block that is currently
		/// Rolled overrides both. Example: a block flagged false on a pan block flagged true gives
		/// true, unless that pan block is rolled.
		/// </summary>
		private bool CanUseFan(Coordinate coord)
		{
			bool result = false;
			// judge the block for pan
			CoreBlockPan pan = m_panScene.Pan;
			CoreBlock block = pan[coord];
			if (block != null)
			{
				if (block.IsBuffEffected)
				{
					result = block.BuffData.CanUseFan || result;
				}
				else
				{
					result = block.Data.CanUseFan || result;
				}
			}

			// judge the block for check pan block blocker
			CorePanBlock panBlock = pan.PanBlockArray[coord.x, coord.y];
			if (panBlock != null)
			{
				result = panBlock.PanData.CanUseFan || result;
				if (panBlock.Type == PanBlockType.Roll)
				{
					PanRollState state = m_panScene.Pan.PanRollManager.GetPanRollState(coord);
					if (state == PanRollState.Rolled)
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Ends a Refresh proper once the relocation it started has finished.
		/// </summary>
		public void RelocateEnd()
		{
			if (InProperReady && m_currentState.Proper.Type == BlockProperType.Refresh)
			{
				m_currentState.Stage = ProperStage.End;
			}
		}

        /// <summary>
        /// Ticks m_timer. On running move-limited levels other than Wanted, it shows the AddMove
        /// hint with the narrow layout at 5 turns or fewer and hides it above 5; isHinted makes
        /// each switch happen once.
        /// </summary>
        public void Update()
        {
            if (m_timer != null)
            {
                m_timer.Update();
            }

            // judge the limit for addmove
            if (m_panScene.CurrentStage == PanStage.Running && m_panScene.CurrentLevelData.LimitType == LimitType.move && m_panScene.CurrentLevelData.LevelType != LevelType.Wanted)
            {
                if (m_panScene.BattleMain.BattleTurn <= 5 && m_AddMoveItem.isHinted == false)
                {
                    ChangeView(true);
                    m_AddMoveItem.HintAddMoveItem(true);
                }
                else if (m_panScene.BattleMain.BattleTurn > 5 && m_AddMoveItem.isHinted == true)
                {
                    ChangeView(false);
                    m_AddMoveItem.HintAddMoveItem(false);
                }
            }
        }

        /// <summary>
        /// Places items in a row at y 43 starting from x -210, with a step of 100 when the AddMove
        /// hint is shown and 133 otherwise. Item 2 lands at x -10 or x 56.
        /// </summary>
        void ChangeView(bool hadaddmove)
        {
            float start = -210f;
            float step = 100f;
            if(hadaddmove == false)
            {
                step = 133f;
            }

            for(int i = 0; i < m_Items.Count; ++ i)
            {
                RectTransform rect = m_Items[i].GetComponent<RectTransform>();
                if(rect != null)
                {
                    rect.anchoredPosition = new Vector2(start + i * step, 43);
                }
            }

            m_ViewTypeHadAddMove = hadaddmove;
        }

        /// <summary>
        /// Shows the info panel (not in tutorials), highlights the chosen item and disables the
        /// rest. ProperEnd undoes both and closes the panel even during tutorials.
        /// </summary>
        public void ProperStart(UIBattleItem item)
        {
            if (!m_panScene.IsTutorial)
            {
                m_InfoPanel.ShowInfoPanel(item.BattleItemData, item.CanUseTime());
            }

            for (int i = 0; i < m_Items.Count; ++i)
            {
                if (m_Items[i] == item)
                {
                    m_Items[i].Highlight(true, false);
                }
                else
                {
                    m_Items[i].Disable(true);
                }
            }
        }

        public void ProperEnd(UIBattleItem item)
        {
            m_InfoPanel.ClosePanelDirect(true);
            for (int i = 0; i < m_Items.Count; ++ i)
            {
                if(m_Items[i] == item)
                {
                    m_Items[i].Highlight(false, false);
                }
                else
                {
                    m_Items[i].Disable(false);
                }
            }
        }
        
        public void HandleRefreshCount()
        {
            for(int i = 0; i < m_Items.Count; ++ i)
            {
                m_Items[i].RefreshCount();
            }
        }

		/// <summary>
		/// Adds one to the matching item's temporary count per event; unknown IDs are ignored.
		/// </summary>
		private void HandlerCollectProper(object obj, CollectProperArg arg)
		{
			UIBattleItem item = GetItemById(arg.Id);
			if (item != null)
			{
				item.m_TempCount += 1;
				item.RefreshCount();
			}
		}

        /// <summary>
        /// Spends one use of the current item, locks it once CheckUsage reports no uses left, plays
        /// its use animation and sends the item ID to analytics. Requires a current state.
        /// </summary>
        public void UseItem()
        {
            m_currentState.Item.UseItem();

            if (!m_currentState.Item.CheckUsage())
                m_currentState.Item.LockItem();

            m_currentState.Item.PlayUseAction();
            Singleton<GameAnalysisManager>.Instance.SendUseBattleItemEvent(m_currentState.Item.m_ItemId);
        }

        /// <summary>
        /// Returns the first item with that ID, or null if none matches.
        /// </summary>
        public UIBattleItem GetItemById(int id)
        {
            UIBattleItem item = null;
            for (int i = 0; i < m_Items.Count; ++i)
            {
                if (m_Items[i].m_ItemId == id)
                {
                    return m_Items[i];
                }
            }
            return item;
        }
	}
}
