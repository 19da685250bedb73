/*
 * Serves as the adventure hub: each button opens a sub-panel through GameUIManager and then closes
 * this panel directly. For every entry except the world tree, the panel closes only when the open
 * call reports success. Both week-battle buttons read the active entry for the user's
 * WeekBattleId, and its ActiveArg2 decides which button is live and which one carries the new
 * mark.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class AdventurePanel : UIPanelBase
    {
        //书的位置做了调整，所以这里得增加两个按钮来控制
        public GameObject m_WeekBattle1Button;
        public GameObject m_WeekBattle2Button;

        //初始化面板所有数据
        public override void InitPanelWithOutArg()
        {
            RefreshNewMask();
            ShowPanelDirect(UIPanelType.AdventurePanel, false);
        }

        private void RefreshNewMask()
        {
            // When the week-battle new mark is on, it goes on button 1 if ActiveArg2 is exactly
            // "WeekBattle" and on button 2 for any other value. If no active entry exists for the
            // id, neither button's mark is changed.
            if (Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.WeekBattleCanPlay))
            {
                ActiveData activedata = ActiveDataManager.Instance.GetData(Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleId);
                if (activedata != null)
                {
                    if (activedata.ActiveArg2 == "WeekBattle")
                    {
                        GameUtility.AddNewMask(m_WeekBattle1Button, true);
                        GameUtility.AddNewMask(m_WeekBattle2Button, false);
                    }
                    else
                    {
                        GameUtility.AddNewMask(m_WeekBattle2Button, true);
                        GameUtility.AddNewMask(m_WeekBattle1Button, false);
                    }
                }
            }
            else
            {
                GameUtility.AddNewMask(m_WeekBattle1Button, false);
                GameUtility.AddNewMask(m_WeekBattle2Button, false);
            }
        }

        //周挑战按钮
        public void OnWeekBattle1ButtonClick()
        {
            // Button 1 opens only when the week-battle data check passes and the current entry's
            // ActiveArg2 is "WeekBattle"; otherwise the same not-open message is shown. This panel
            // stays open if OpenWeekBattlePanel returns false.
            if (ActiveDataManager.Instance.CheckWeekBattleData())
            {
                ActiveData activedata = ActiveDataManager.Instance.GetData(Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleId);
                if (activedata != null && activedata.ActiveArg2 == "WeekBattle")
                {
                    if (Singleton<GameUIManager>.Instance.OpenWeekBattlePanel())
                    {
                        ClosePanelDirect(false);
                    }
                }
                else
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(GameUtility.GetString(StringType.UnOpen));
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(GameUtility.GetString(StringType.UnOpen));
            }
        }
        public void OnWeekBattle2ButtonClick()
        {
            if (ActiveDataManager.Instance.CheckWeekBattleData())
            {
                ActiveData activedata = ActiveDataManager.Instance.GetData(Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleId);
                // This mirrors button 1 but requires ActiveArg2 to be exactly "WeekBattle2",
                // whereas the new mark goes on this button for any value other than "WeekBattle".
                if (activedata != null && activedata.ActiveArg2 == "WeekBattle2")
                {
                    if (Singleton<GameUIManager>.Instance.OpenWeekBattlePanel())
                    {
                        ClosePanelDirect(false);
                    }
                }
                else
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(GameUtility.GetString(StringType.UnOpen));
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(GameUtility.GetString(StringType.UnOpen));
            }
        }

        //通缉令
        public void OnWantedButtonClick()
        {
            if (Singleton<GameUIManager>.Instance.OpenWantedPanel())
            {
                ClosePanelDirect(false);
            }
        }

        //世界树
        public void OnWorldTreeButtonClick()
        {
            // The world tree panel is opened without a result check, so this panel always closes.
            Singleton<GameUIManager>.Instance.OpenPanel<WorldTreePanel>(UIPanelType.WorldTreePanel);
            ClosePanelDirect(false);
        }

        //通卜
        public void OnDivinationButtonClick()
        {
            if (Singleton<GameUIManager>.Instance.OpenDivinationPanel(null))
            {
                ClosePanelDirect(false);
            }
        }
        public override void OnExitButtonClick()
        {
            // Exit is the only path here that passes true to ClosePanelDirect.
            ClosePanelDirect(true);
        }
    }
}
