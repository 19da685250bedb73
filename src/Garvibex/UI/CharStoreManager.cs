/*
 * Hosts the character store and the honor reward view as two child panels, with a pair of tab
 * buttons. Only one child is shown at a time. Switching closes one child, shows the other, and
 * flips the buttons so the active tab shows CanReward and the other InProgress. Showing this panel
 * always reinitialises the store child first. Exiting clears the store data and closes both
 * children before closing itself.
 */
using PelviRio;

namespace Garvibex.UI
{
    public class CharStoreManager : UIPanelBase
    {
        public CharStorePanel m_StorePanel;
        public CharRewardPanel m_RewardPanel;

        public RewardItemSprite m_CharButton;
        public RewardItemSprite m_RewardButton;

        /// <summary>
        /// Overrides the base show so that every opening resets to the store tab before this panel
        /// becomes visible.
        /// </summary>
        public override void ShowPanelDirect(UIPanelType type = UIPanelType.None, bool NeedMask = false)
        {
            InitPanel();

            base.ShowPanelDirect(type, NeedMask);
        }

        private void InitPanel()
        {
            m_RewardPanel.ClosePanelDirect();
            m_StorePanel.InitPanel();
            m_StorePanel.ShowPanelDirect(UIPanelType.CharStorePanel);

            m_CharButton.SetRewardType(UIRewardType.CanReward);
            m_RewardButton.SetRewardType(UIRewardType.InProgress);
        }

        /// <summary>
        /// Has the same effect as OnCharStoreButtonClick. Neither call reinitialises the store
        /// child; only InitPanel does that.
        /// </summary>
        public void RetrunToStorePanel()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            m_RewardPanel.ClosePanelDirect();
            m_StorePanel.ShowPanelDirect(UIPanelType.CharStorePanel);

            m_CharButton.SetRewardType(UIRewardType.CanReward);
            m_RewardButton.SetRewardType(UIRewardType.InProgress);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // Store data is cleared on exit; the next show rebuilds it through InitPanel.
            m_StorePanel.ClearData();
            m_StorePanel.ClosePanelDirect();
            m_RewardPanel.ClosePanelDirect();
            ClosePanelDirect();
        }

        public void OnHonorButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            m_StorePanel.ClosePanelDirect();
            // Shown before InitPanel, which refreshes the grid and then calls ShowPanelDirect
            // again itself.
            m_RewardPanel.ShowPanelDirect(UIPanelType.CharRewardPanel);
            m_RewardPanel.InitPanel();

            m_CharButton.SetRewardType(UIRewardType.InProgress);
            m_RewardButton.SetRewardType(UIRewardType.CanReward);
        }

        public void OnCharStoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            m_RewardPanel.ClosePanelDirect();
            m_StorePanel.ShowPanelDirect(UIPanelType.CharStorePanel);

            m_CharButton.SetRewardType(UIRewardType.CanReward);
            m_RewardButton.SetRewardType(UIRewardType.InProgress);
        }
    }
}
