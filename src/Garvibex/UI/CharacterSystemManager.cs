/*
 * Hosts the character screen and routes its buttons to the battle lineup, level-up and equipment
 * panels. m_SelectPanel records which sub-panel was opened last. On the next InitPanel,
 * InitCharPanel reads it to decide whether the character carousel keeps or resets its selection,
 * and it is then set back to CharPanel. Each sub-panel is opened with OpenCharacterSystemManager
 * as its return callback, so closing that panel reopens this manager.
 */
using UnityEngine;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class CharacterSystemManager : UIPanelBase
    {
        public CharacterSystemPanel m_CharPanel;
        CharacterSystemPanelType m_SelectPanel = CharacterSystemPanelType.CharPanel;
        Callback m_ExitButtonCallBack;

        #region interface
        public void InitPanel()
        {
            InitCharPanel();
            m_SelectPanel = CharacterSystemPanelType.CharPanel;
            ShowPanelDirect(UIPanelType.CharacterSystemPanel, false);
        }

        public void InitPanel(Callback exitCallback)
        {
            InitCharPanel();
            m_SelectPanel = CharacterSystemPanelType.CharPanel;
            m_ExitButtonCallBack = exitCallback;
            ShowPanelDirect(UIPanelType.CharacterSystemPanel, false);
        }

        /// <summary>
        /// After returning from equipment, the selection is kept. After battle or level-up, it
        /// resets to slot 0. On a plain opening, it resets and may then jump to a character with
        /// new equipment.
        /// </summary>
        void InitCharPanel()
        {
            if (m_SelectPanel == CharacterSystemPanelType.CharPanel)
            {
                m_CharPanel.InitPanel(true, true);
            }
            else if (m_SelectPanel == CharacterSystemPanelType.EquipmentSystemPanel)
            {
                m_CharPanel.InitPanel(false, false);
            }
            else
            {
                m_CharPanel.InitPanel(true, false);
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            m_CharPanel.ClearCharEffect();

            ClosePanelDirect(true);
            // The exit callback runs once and is then dropped. A later exit without a new
            // InitPanel(exitCallback) calls nothing.
            if (m_ExitButtonCallBack != null)
            {
                m_ExitButtonCallBack();
                m_ExitButtonCallBack = null;
            }
        }

        /// <summary>
        /// Display data is released only after the close animation ends, so the carousel stays
        /// filled while the panel closes.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            m_CharPanel.ClearData();
        }
        #endregion

        #region 多个界面切换
        public void OnBattleButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_SelectPanel = CharacterSystemPanelType.BattleSystemPanel;
            ChangePanelDirect(UIPanelType.BattleSystemPanel, () =>
            {
                Singleton<GameUIManager>.Instance.OpenBattleSystemPanel(Singleton<GameUIManager>.Instance.OpenCharacterSystemManager);
            });
        }

        public void LvUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Level-up needs server time, except during the tutorial. Otherwise a network message
            // is shown and the panel stays open.
            if (Singleton<TimeManager>.Instance.HadServerTime() || Singleton<GameUIManager>.Instance.InTutorial)
            {
                m_SelectPanel = CharacterSystemPanelType.LvUpSystemPanel;
                ChangePanelDirect(UIPanelType.LvUpSystemPanel, () =>
                {
                    Singleton<GameUIManager>.Instance.OpenLvUpSystemPanel(Singleton<GameUIManager>.Instance.OpenCharacterSystemManager);
                });
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedNetWork);
            }
        }

        public void EquipmentButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Read before switching, so the equipment panel opens on the character selected at the
            // moment of the click.
            GameCharacterData selectData = m_CharPanel.GetCurrentData();
            m_SelectPanel = CharacterSystemPanelType.EquipmentSystemPanel;
            ChangePanelDirect(UIPanelType.EquipmentSystemPanel, () =>
            {
                Singleton<GameUIManager>.Instance.OpenEquipPanel(selectData, Singleton<GameUIManager>.Instance.OpenCharacterSystemManager);
            });
        }
        #endregion
    }
}
