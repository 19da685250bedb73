/*
 * Shows the pre-battle screen for GameManager's current level: title, level type, energy cost,
 * enemy avatar, description and block colors. It embeds LevelBattlePanel for choosing the team and
 * shows the chosen characters in CharShowItem slots. As the ILevelBattlePanel owner it refreshes
 * those slots when the team changes. As the IDragPanel it slides the panel vertically between 0
 * and 324. A normal level spends energy, flies the energy icon and then loads the battle scene,
 * while a high level loads it directly with no charge. InitPanel must run first, since the
 * handlers read m_CurrentLevelData.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using System;
using System.Collections.Generic;
using PelviRio.UI;
using DG;
using Garvibex.Battle;
using DG.Tweening;

namespace Garvibex.UI
{
    public class LevelPanel : UIPanelBase ,IDragPanel , ILevelBattlePanel
    {
        public Transform m_LevelPanelUI;
        public DragPanel m_DragPanel;
        public UGUI_Gird m_CharGird;
        public ToggleManager m_ToggleManager;
        public LevelBattlePanel m_LevelBattlePanel;

        public Text m_currentLevel;
        public Text m_EnergyCost;
        public GameObject m_NormalStart;
        public GameObject m_HighStart;
        public Text m_LevelType;
        public Transform m_StartButtonEnergyImage;
        public Transform[] m_EnergyFlyPos;
        public Image m_EnergyImage;
        public float m_EnergyFlyTime = 0.5f;
        public Image m_ReplayButton;

        public List<CharShowItem> m_CharShowList = new List<CharShowItem>();

        public RankPanel m_RankPanel;
        public Image m_EnemyAvatar;
        public Text m_LevelDes;
        public List<Image> m_LevelBlockType = new List<Image>();
        /// <summary>
        /// True only from the end of the open animation until ExitPanel, so drags during opening or
        /// closing are ignored.
        /// </summary>
        private bool m_CanDarg = false;

        private LevelData m_CurrentLevelData;

        public void InitPanel()
        {
            // With no current level the panel is not initialized or opened.
            m_CurrentLevelData = GameManager.Instance.CurrentLevelData;
            if(m_CurrentLevelData != null)
            {
                Init();
                RefreshLevelBlockType();
                ResetPos();
                m_EnergyImage.enabled = false;
                RefreshCharShow();
                m_LevelBattlePanel.Init(this);
                m_DragPanel.Init(this);

                ShowPanelDirect(UIPanelType.LevelPanel, false);
            }
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            m_CanDarg = true;
            m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);
            GameUIManager.Instance.LockScreen(false, true);
        }

        //层数，关卡类型，能量消耗
        public void Init()
        {
            m_currentLevel.text = string.Format(GameUtility.GetString(StringType.LevelPanel_Title), GameUtility.GetLevelByLevelId(m_CurrentLevelData.Id));
          
            // High levels show the high start button and never set the energy cost text.
            if (m_CurrentLevelData.LevelType == LevelType.High)
            {
                m_NormalStart.SetActive(false);
                m_HighStart.SetActive(true);
                //高挑战

                m_LevelType.text = GameUtility.GetString(185056);
            }
            else
            {
                m_NormalStart.SetActive(true);
                m_HighStart.SetActive(false);
                m_EnergyCost.text = m_CurrentLevelData.LevelCost.ToString();
                //普通战斗

                m_LevelType.text = GameUtility.GetString(185063);
            }
            m_EnemyAvatar.sprite = SpriteUtility.GetSprite(m_CurrentLevelData.LevelIcon);
            m_LevelDes.text = m_CurrentLevelData.LevelDes;
        }

        private void RefreshLevelBlockType()
        {
            // With ColorCount 0 the colors come from the level's pan: each entry with a nonzero
            // value whose key CoreDefine.IsNormal accepts becomes one icon, in dictionary order.
            // Example: 3 such types and 5 images show the first 3 and hide 2.
            if(m_CurrentLevelData.ColorCount == 0)
            {
                LevelPanData pan = LevelPanDataManager.Instance.GetData(m_CurrentLevelData.LevelPanID);
                List<BlockType> types = new List<BlockType>();
                foreach(KeyValuePair<int,int> kv in pan.Percentages)
                {
                    if(kv.Value != 0)
                    {
                        BlockType type = (BlockType)kv.Key;
                        if(CoreDefine.IsNormal(kv.Key))
                        {
                            types.Add(type);
                        }
                    }
                }
                for (int i = 0; i < m_LevelBlockType.Count; i++)
                {
                    if(i < types.Count)
                    {
                        m_LevelBlockType[i].sprite = GameUtility.GetBlockTypeSpriteName(types[i]);
                        m_LevelBlockType[i].enabled = true;
                    }
                    else
                    {
                        m_LevelBlockType[i].enabled = false;
                    }
                }
            }
            else
            {
                // Otherwise ColorCount random-color icons are shown; with ColorCount 2, two random
                // icons are shown and the rest hidden.
                for (int i = 0; i < m_LevelBlockType.Count; i++)
                {
                    if (i < m_CurrentLevelData.ColorCount)
                    {
                        m_LevelBlockType[i].sprite = SpriteUtility.GetSprite("LevelPanel_BlockTypeRandom");
                        m_LevelBlockType[i].enabled = true;
                    }
                    else
                    {
                        m_LevelBlockType[i].enabled = false;
                    }
                }
            }
        }
       
        /// <summary>
        /// Fills one slot per team character, in the order given by GetAllOnBattleCharacter(true),
        /// and hides unused slots. The slot whose character DataId equals doOnBattleActionId plays
        /// its Show action; the default of 0 matches only a character whose DataId is 0.
        /// </summary>
        private void RefreshCharShow(int doOnBattleActionId = 0)
        {
            ClearCharShow();
            List<GameCharacterData> list = UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
            for (int i = 0; i < m_CharShowList.Count; i++)
            {
                if (i < list.Count)
                {
                    m_CharShowList[i].gameObject.SetActive(true);
                    m_CharShowList[i].InitItem(new CharShowItemData(list[i]));
                    if (doOnBattleActionId == (int)list[i].DataId)
                    {
                        m_CharShowList[i].m_AvatarImage.TriggerAction(CharActionType.Show);
                    }
                }
                else
                {
                    m_CharShowList[i].gameObject.SetActive(false);
                }
            }
        }

        private void ClearCharShow()
        {
            for (int i = 0; i < m_CharShowList.Count; i++)
            {
                m_CharShowList[i].ClearData();
            }
        }

        /// <summary>
        /// Slots are rebuilt only when the team changed, and a newly added character plays its show
        /// animation.
        /// </summary>
        public void OnBattleItemClick(LevelBattlePanelItem item,bool hadchangebattle)
        {
           if(hadchangebattle)
            {
                if (item.Data.IsSelect)
                {
                    RefreshCharShow((int)item.Data.Data.DataId);
                }
                else
                {
                    RefreshCharShow();
                }
            }
        }

        public void OnLevelButtonDown()
        {
            // Starting is refused while the hero is the only team member.
            if(UserDataManager.Instance.UserCharacterData.IsOnlyHeroOnBattle())
            {
                GameUIManager.Instance.ShowMessage(StringType.User_OnlyHeroGoBattleTip);
            }
            else
            {
                // High levels skip the energy charge and animation and load the battle at once.
                if(m_CurrentLevelData.LevelType == LevelType.High)
                {
                    GameAnalysisManager.Instance.SendLevelStartEvent();
                    GameAnalysisManager.Instance.SendFirstStartLevel();
                    LevelManager.Instance.LoadLevel(Level.Battle);
                }
                else
                {
                    if (UserDataManager.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost || UserDataManager.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
                    {
                        // m_EnergyImage.enabled acts as an in-flight flag: EnergyFly sets it and
                        // only InitPanel clears it, so repeated presses cannot charge energy
                        // twice.
                        if (!m_EnergyImage.enabled)
                        {
                            EnergyFly();
                            if (!UserDataManager.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
                            {
                                UserDataManager.Instance.AddEnergy(-m_CurrentLevelData.LevelCost, true);
                            }
                            AudioManager.Instance.Play(AudioType.Audio_LevelStart);
                            GameAnalysisManager.Instance.SendLevelStartEvent();
                            GameAnalysisManager.Instance.SendFirstStartLevel();
                        }
                    }
                    else
                    {
                        GameUIManager.Instance.OnOpenEnergyPanel(OnBuyEnergyCallBack);
                    }
                }
            }
        }

        private void OnBuyEnergyCallBack()
        {
            // Re-checks energy and the in-flight flag after a purchase. The deduction here does
            // not check unlimited-energy time.
            if (UserDataManager.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost && !m_EnergyImage.enabled)
            {
                EnergyFly();
                UserDataManager.Instance.AddEnergy(-m_CurrentLevelData.LevelCost, true);
                AudioManager.Instance.Play(AudioType.Audio_LevelStart);
            }
        }

        public void OnBackButtonDown()
        {
            AudioManager.Instance.PlayButtonClick();
            // High levels ask for confirmation before leaving.
            if(m_CurrentLevelData.LevelType == LevelType.High)
            {
                GameUIManager.Instance.OpenConBox(StringType.HighLevelExitInLevelPanelTip, ExitPanelOkClick);
            }
            else
            {
                ExitPanel();
            }
        }

        private void ExitPanelOkClick()
        {
            GameUIManager.Instance.CloseConBox();
            ExitPanel();
        }

        public void ExitPanel()
        {
            m_CanDarg = false;
            ClosePanelDirect();
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            ClearCharShow();
        }

        public void OnRankBattonClick()
        {
            m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);
        }

        private void EnergyFly()
        {
            GameUIManager.Instance.LockScreen(true,true);
            m_EnergyImage.enabled = true;
            TweenUtility.DoEaseMove(m_EnergyImage.transform, m_EnergyFlyPos,m_EnergyFlyTime,FlyEnd);
        }

        private void FlyEnd()
        {
            ParticleFactory.CreatParticle(40031, m_StartButtonEnergyImage);
            // After a 0.6 delay the screen is unlocked and the battle scene is loaded.
            UnityTimer.Instance.StartTimer(0.6f, () =>
            {
                GameUIManager.Instance.LockScreen(false, true);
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

        public void OnDrag(Vector2 delta)
        {
            if (m_CanDarg)
            {
                float posy = m_LevelPanelUI.localPosition.y + delta.y;
                // The move is applied only if the new y lies strictly between 0 and 324; an
                // overshooting step is dropped entirely. Example: at y 300 a delta of 30 gives
                // 330, so the panel stays at 300.
                if (posy < 324 && posy > 0)
                {
                    m_LevelPanelUI.localPosition = m_LevelPanelUI.localPosition + new Vector3(0, delta.y, 0);
                }
            }
        }

        public void OnDragEnd(Vector2 delta)
        {
            if (m_CanDarg)
            {
                // On release the panel snaps to 324 for an upward final delta, otherwise to 0,
                // over a 0.2 DOTween move.
                if (delta.y > 0)
                {
                    m_LevelPanelUI.DOLocalMoveY(324, 0.2f);
                }
                else if (delta.y <= 0)
                {
                    m_LevelPanelUI.DOLocalMoveY(0, 0.2f);
                }
            }
        }

        public void OnClick()
        {

        }
    }
}
