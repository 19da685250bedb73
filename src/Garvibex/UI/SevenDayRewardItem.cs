/*
 * Displays one day's cell in the seven-day reward panel: the first reward item, the day number,
 * and a look that depends on the claim state. Clicks are routed by that state, and a claimable
 * cell hands its data back to the owning panel.
 */
using UnityEngine;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class SevenDayRewardItem : MonoBehaviour
    {
        public PackageItem m_RewardItems;
        public Button m_CanRewardButton;
        public Text m_Title;
        public Image m_HadGet;
        public GameObject m_Fx;
        public Text m_ItemName;

        private SevenDayRewardPanel m_Manager;
        private SevenDayRewardData m_Data = null;
        private SignState m_State;

        //刷新该单元的数据
        public void RefreshItem(SevenDayRewardPanel manager, SevenDayRewardData data,SignState state)
        {
            m_Manager = manager;
            // With null data only the manager is updated, and the cell keeps its previous data,
            // state and visuals.
            if (data != null)
            {
                m_Data = data;
                m_State = state;

                // Only the first entry of the reward list is shown, so the list must be non-empty.
                m_RewardItems.InitItem(new PackageItemData(m_Data.Reward[0], null));

                if (m_State == SignState.HadGet)
                {
                    m_HadGet.enabled = true;
                    // A claimed cell disables its button component. Unclaimed cells keep it
                    // enabled so that a click can show the item info.
                    m_CanRewardButton.enabled = false;
                    m_Fx.SetActive(false);
                }
                else if (m_State == SignState.CanGet)
                {
                    m_HadGet.enabled = false;
                    m_CanRewardButton.enabled = true;
                    m_Fx.SetActive(true);
                }
                else
                {
                    m_HadGet.enabled = false;
                    m_CanRewardButton.enabled = true;
                    m_Fx.SetActive(false);
                }

                m_Title.text = data.Id.ToString();
                m_ItemName.text = m_Data.Reward[0].Data.ItemName;
            }
        }

        public void OnClick()
        {
            if (m_State == SignState.CanGet)
            {
                //领取奖励
                if (m_Manager != null)
                    m_Manager.OnRewardClick(m_Data);
            }
            else if (m_State == SignState.HadGet)
            {
                //nothing to do now
            }
            else
            {
                //显示tip
                Singleton<GameUIManager>.Instance.OpenItemInfo(m_Data.Reward[0].ItemId);
            }
        }
    }
}
