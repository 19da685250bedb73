/*
 * Lists the user's character reward entries in a grid and lets the player claim the ones that are
 * ready. RefreshPanel pulls all reward data, and RefreshGird sorts it and rebuilds the grid. Each
 * item's click comes back to OnRewardItemClick, which grants the item, records the claim by reward
 * Id, saves currency data and redraws the grid.
 */
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class CharRewardPanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;


        public void InitPanel()
        {
            RefreshPanel();
            ShowPanelDirect(UIPanelType.CharRewardPanel);
        }

        public void RefreshPanel()
        {
           var  datas = CharRewardDataManager.Instance.GetAllRewardData();
            RefreshGird(datas);
        }

        public void RefreshGird(System.Collections.Generic.List<UserCharRewardData> data)
        {
            // Sorts the passed list in place by the element type's own comparison, so the caller's
            // list order changes too.
            data.Sort();

            m_Gird.ClearData();
            for (int i = 0; i < data.Count; ++i)
            {
                m_Gird.AddData(new CharRewardItemData(data[i], OnRewardItemClick));
            }
            m_Gird.Validate();
        }

        private void OnRewardItemClick(UserCharRewardData data)
        {
            // Clicks on entries in any other state do nothing.
            if (data.Type == UIRewardType.CanReward)
            {
                UserItemData item = data.Data.Reward;
                Singleton<UserDataManager>.Instance.AddItem(item);
                Singleton<UserDataManager>.Instance.UserCurrencyData.GetCharReward(data.Data.Id);
                // Only currency data is written here; that is where the claim recorded just above
                // is kept.
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                // The grid is redrawn before the popup opens, so the claimed entry already shows
                // its new state underneath it.
                RefreshPanel();
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(item);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharReward);
            }
        }


        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect();
        }

        public void OnCharStoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            ChangePanelDirect(UIPanelType.CharStorePanel, ()=> {
                Singleton<GameUIManager>.Instance.OpenCharStorePanel();
            });
        }
    }
}
