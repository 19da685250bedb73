/*
 * Shows the pre-battle panel for the current level: title, level type, energy cost, rank, enemy
 * portrait, and up to four team members with equipment buttons. InitPanel copies the current level
 * and battle team, fills the views and shows the panel; dragging is enabled only after the open
 * animation ends. Starting a normal level spends energy and plays an energy icon tween. When the
 * tween ends it spawns a particle and, after a short timer, loads the battle level. High-type
 * levels load directly at no cost. The team and equipment buttons close the panel and pass
 * OpenLevelPanel as the way back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class UILevelPanel : UIPanelBase, IDragPanel
    {
        public Image m_PanelBg;
        public Text m_currentLevel;
        public Text m_EnergyCost;
        public GameObject m_NormalStart;
        public GameObject m_HighStart;
        public Text m_LevelType;
        public RankPanel m_RankPanel;
        public Image m_EnemyAvatar;
        public Text m_LevelDes;
        public Transform m_LevelPanelUI;
        public DragPanel m_DragPanel;

        public Transform m_StartButtonEnergyImage;
        public Transform[] m_EnergyFlyPos;
        public float m_EnergyFlyTime = 0.5f;
        public Image m_EnergyImage;

        public Image m_ReplayButton;

        public List<CharShowItem> m_CharShowList = new List<CharShowItem>();
        public List<GameObject> m_EquipButton = new List<GameObject>();

        /// <summary>
        /// True only from the end of the open animation until any close; both drag handlers check
        /// it.
        /// </summary>
        private bool m_CanDarg = false;

        private LevelData m_CurrentLevelData;
        /// <summary>
        /// Four fixed slots matching the team display; unused slots hold null.
        /// </summary>
        private GameCharacterData[] m_OnBattleChar = new GameCharacterData[4];

        /// <summary>
        /// Does nothing when there is no current level data. Init must run before RefreshCharShow,
        /// because Init fills m_OnBattleChar.
        /// </summary>
        public void InitPanel()
        {
            m_CurrentLevelData = Singleton<GameManager>.Instance.CurrentLevelData;

            if (m_CurrentLevelData != null)
            {
                //评分
                m_RankPanel.InitPanel(Singleton<GameManager>.Instance.CurrentLevel);

                Init();
                ResetPos();
                m_EnergyImage.enabled = false;
                RefreshCharShow();

                m_DragPanel.Init(this);

                ShowPanelDirect(UIPanelType.LevelPanel);
            }
        }

        /// <summary>
        /// Unlocks the screen once opening finishes and allows dragging from then on.
        /// </summary>
        protected override void DoSomethingAfterOpenAnim() 
        {
            m_CanDarg = true;
            Singleton<GameUIManager>.Instance.LockScreen(false, true);
        }

        /// <summary>
        /// Copies at most four battle characters into the slots and nulls the rest; for example,
        /// two characters fill slots 0 and 1 and clear slots 2 and 3. The energy cost text is set
        /// only for non-high levels.
        /// </summary>
        public void Init()
        {
            List<GameCharacterData> characterList = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter();

            for (int i = 0; i < m_OnBattleChar.Length; i++)
            {
                if (i < characterList.Count)
                {
                    m_OnBattleChar[i] = characterList[i];
                }
                else
                {
                    m_OnBattleChar[i] = null;
                }
            }
            m_currentLevel.text = string.Format(GameUtility.GetString(StringType.LevelPanel_Title),
                GameUtility.GetLevelByLevelId(m_CurrentLevelData.Id));
            if (m_CurrentLevelData.LevelType == LevelType.High)
            {
                
                m_NormalStart.SetActive(false);
                m_HighStart.SetActive(true);
                m_LevelType.text = GameUtility.GetString((int)StringType.HighLevelTitle);
            }
            else
            {
                m_NormalStart.SetActive(true);
                m_HighStart.SetActive(false);
                m_EnergyCost.text = m_CurrentLevelData.LevelCost.ToString();
                m_LevelType.text = GameUtility.GetString((int)StringType.NormalLevelTitle);

            }
        }

        /// <summary>
        /// Slots are indexed in parallel, so m_CharShowList and m_EquipButton each need at least
        /// four entries. A filled slot shows its character and an equipment button, badged when
        /// that character has new equipment. An empty slot hides both.
        /// </summary>
        private void RefreshCharShow()
        {
            ClearCharShow();

            for (int i = 0; i < m_OnBattleChar.Length; i++)
            {
                if (m_OnBattleChar[i] != null)
                {
                    m_CharShowList[i].gameObject.SetActive(true);

                    m_CharShowList[i].InitItem(new CharShowItemData(m_OnBattleChar[i]));

                    m_EquipButton[i].SetActive(true);
                    GameUtility.AddNewMask(m_EquipButton[i], Singleton<GameUIManager>.Instance.IsCharHadNewEquip((int)m_OnBattleChar[i].DataId));
                }
                else
                {
                    m_CharShowList[i].gameObject.SetActive(false);
                    m_EquipButton[i].SetActive(false);
                }
            }

            m_EnemyAvatar.sprite = SpriteUtility.GetSprite(m_CurrentLevelData.LevelIcon);
            m_LevelDes.text = m_CurrentLevelData.LevelDes;
        }

        private void ClearCharShow()
        {
            for (int i = 0; i < m_CharShowList.Count; i++)
            {
                m_CharShowList[i].ClearData();
            }
        }
        
        /// <summary>
        /// A team made of only the hero is refused. High-type levels load the battle at once and
        /// spend no energy.
        /// </summary>
        public void OnLevelButtonDown()
        {
            if (Singleton < UserDataManager > .Instance.UserCharacterData.IsOnlyHeroOnBattle())
            {
                Singleton < GameUIManager > .Instance.ShowMessage(StringType.User_OnlyHeroGoBattleTip);
                return;
            }

            if (m_CurrentLevelData.LevelType == LevelType.High)
            {
                Singleton<GameAnalysisManager>.Instance.SendLevelStartEvent();
                Singleton<GameAnalysisManager>.Instance.SendFirstStartLevel();
                LevelManager.Instance.LoadLevel(Level.Battle);
            }
            else
            {
                // A normal level needs enough energy or an active unlimited-energy period. The
                // enabled energy image also works as a flag that a start is already running, so
                // repeated presses do nothing until the scene loads. Energy is deducted only
                // outside the unlimited period.
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost ||
                    Singleton<UserDataManager>.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
                {
                    if (!m_EnergyImage.enabled)
                    {
                        EnergyFly();
                        if (!Singleton < UserDataManager>.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
                        {
                            Singleton < UserDataManager > .Instance.AddEnergy(-m_CurrentLevelData.LevelCost);
                        }
                        Singleton < AudioManager > .Instance.Play(AudioType.Audio_LevelStart);
                        Singleton<GameAnalysisManager>.Instance.SendLevelStartEvent();
                        Singleton<GameAnalysisManager>.Instance.SendFirstStartLevel();
                    }
                }
                else
                {
                    // When energy is short, the energy panel opens, and OnBuyEnergyCallBack tries
                    // the start again afterwards.
                    Singleton<GameUIManager>.Instance.OnOpenEnergyPanel(new Callback(OnBuyEnergyCallBack));
                }
            }
        }

        /// <summary>
        /// Starts the level only if energy now covers the cost and no start is already running.
        /// </summary>
        void OnBuyEnergyCallBack()
        {
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost && !m_EnergyImage.enabled)
            {
                EnergyFly();
                Singleton<UserDataManager>.Instance.AddEnergy(-m_CurrentLevelData.LevelCost);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_LevelStart);
            }
        }

        /// <summary>
        /// High-type levels ask for confirmation before leaving; normal levels leave at once.
        /// </summary>
        public void OnBackButtonDown()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_CurrentLevelData.LevelType == LevelType.High)
            {
                Singleton<GameUIManager>.Instance.OpenConBox(StringType.HighLevelExitInLevelPanelTip, new Callback(ExitPanelOkClick));
            }
            else
            {
                ExitPanel();
            }
        }

        void ExitPanelOkClick()
        {
            Singleton<GameUIManager>.Instance.CloseConBox();
            ExitPanel();
        }

        /// <summary>
        /// Dragging is turned off before the close begins, so drags during the close animation are
        /// ignored.
        /// </summary>
        public void ExitPanel()
        {
            m_CanDarg = false;
            ClosePanelDirect(true);
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            ClearCharShow();
        }

        /// <summary>
        /// OpenLevelPanel is passed as the return callback, so the team screen can reopen this
        /// panel.
        /// </summary>
        public void OnBattleButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_CanDarg = false;
            ClosePanelDirect(false);
            Singleton<GameUIManager>.Instance.OpenBattleSystemPanel(Singleton<GameUIManager>.Instance.OpenLevelPanel);
        }

        /// <summary>
        /// index selects a team slot; an empty slot is ignored.
        /// </summary>
        public void OnEquipMentButtonClick(int index)
        {
            if (m_OnBattleChar[index] != null)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                m_CanDarg = false;
                ClosePanelDirect(false);
                Singleton<GameUIManager>.Instance.OpenEquipPanel(m_OnBattleChar[index], Singleton<GameUIManager>.Instance.OpenLevelPanel);
            }
        }

        /// <summary>
        /// Locks the screen for the whole tween and shows the energy icon, which also marks a start
        /// as running. The icon moves along m_EnergyFlyPos over m_EnergyFlyTime seconds.
        /// </summary>
        void EnergyFly()
        {
            Singleton<GameUIManager>.Instance.LockScreen(true, true);
            m_EnergyImage.enabled = true;
            TweenUtility.DoEaseMove(m_EnergyImage.transform, m_EnergyFlyPos, m_EnergyFlyTime, FlyEnd);
        }

        /// <summary>
        /// Spawns the particle, waits 0.6 seconds, then unlocks the screen and loads the battle
        /// level.
        /// </summary>
        private void FlyEnd()
        {
            ParticleFactory.CreatParticle(40031, m_StartButtonEnergyImage);
            Singleton<UnityTimer>.Instance.StartTimer(0.6f, () =>
            {
                Singleton<GameUIManager>.Instance.LockScreen(false, true);
                LevelManager.Instance.LoadLevel(Level.Battle);
            });
        }

        public void OnClickReplayButton()
        {
        }

        private void ResetPos()
        {
            m_LevelPanelUI.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Moves the panel vertically only while the new position stays strictly between 0 and 324.
        /// A step that would reach or pass either bound is dropped entirely; for example, at y 300
        /// a delta of 30 gives 330 and is ignored.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            if (m_CanDarg)
            {
                float finalPos = m_LevelPanelUI.localPosition.y + delta.y;

                if ((finalPos < 324.0f) && (finalPos > 0.0f))
                {
                    m_LevelPanelUI.localPosition = m_LevelPanelUI.localPosition + 
                        new Vector3(0.0f, delta.y, 0.0f);
                }
            }
        }

        /// <summary>
        /// On release, snaps to 324 when the last delta was upward and to 0 otherwise, both over
        /// 0.2 seconds.
        /// </summary>
        public void OnDragEnd(Vector2 delta)
        {
            if (m_CanDarg)
            {
                if (delta.y > 0.0f)
                {
                    m_LevelPanelUI.DOLocalMoveY(324.0f, 0.2f);
                }
                else if (delta.y <= 0.0f)
                {
                    m_LevelPanelUI.DOLocalMoveY(0.0f, 0.2f);
                }
            }
        }
    }
}
