using System;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The reward badge beside a share button: while its panel is open it shows the coins that the next share earns
    /// and tells PlatFormManager to give them when a share succeeds.
    /// </summary>
    public class SharedRewardButton : MonoBehaviour
    {
        public GameObject m_RewardObj;

        public Text m_RewardCount;

        private bool m_InPanel;

        void OnDestroy()
        {
            UnRegistEvent();
        }

        public void Init()
        {
            // The flag stops repeated Init calls from adding the handler twice; only the first
            // Init after a PanelExit subscribes, but every call refreshes.
            if (!m_InPanel)
            {
                m_InPanel = true;
                Singleton<EventSystem>.Instance.GetSharedRewardHandler += GetSharedRewardEvent;
            }

            RefreshReward();
        }

        public void PanelExit()
        {
            if (m_InPanel)
            {
                m_InPanel = false;
                UnRegistEvent();
                // Clearing this on exit means PlatFormManager no longer treats the next share as
                // rewarded once the panel is gone.
                Singleton<PlatFormManager>.Instance.TryGetSharedReward = false;
            }
        }

        void UnRegistEvent()
        {
            // The null check lets OnDestroy run even when the EventSystem singleton no longer
            // exists.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.GetSharedRewardHandler -= GetSharedRewardEvent;
            }
        }

        void GetSharedRewardEvent(object obj, EventArgs arg)
        {
            RefreshReward();
        }

        void RefreshReward()
        {
            int coinCount = Singleton<UserDataManager>.Instance.UserInfoData.CanGetSharedReward();

            // Zero hides the badge and also switches the share reward off below.
            m_RewardObj.SetActive(coinCount > 0);
            m_RewardCount.text = coinCount.ToString();

            Singleton<PlatFormManager>.Instance.TryGetSharedReward = coinCount > 0;
        }
    }
}
