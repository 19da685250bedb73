/*
 * A hub panel that leads to the call store or the divination panel, and closes itself on exit.
 * Each button plays the click sound and then swaps panels through ChangePanelDirect. That call's
 * callback opens the target panel and passes OpenCallHallPanel so the target can return here.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
    public class CallHallPanel : UIPanelBase
    {
        public void InitPanel()
        {
            ShowPanelDirect(UIPanelType.CallHallPanel);
        }

        public void OnCallStoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // The new panel opens inside the callback, so it follows the panel change.
            ChangePanelDirect(UIPanelType.StorePanel, ()=> {
                Singleton<GameUIManager>.Instance.OpenCallStorePanel(Singleton<GameUIManager>.Instance.OpenCallHallPanel);
            });
        }

        public void OnDivinationButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            ChangePanelDirect(UIPanelType.DivinationPanel,() =>
            {
                Singleton<GameUIManager>.Instance.OpenDivinationPanel(Singleton<GameUIManager>.Instance.OpenCallHallPanel);
            });
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect();
        }
    }
}
