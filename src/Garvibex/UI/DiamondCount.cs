/*
 * Keeps a Text showing the user's diamond count. The count is updated on each diamond refresh
 * event, and once at Start right after subscribing.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class DiamondCount : MonoBehaviour
    {
        public Text m_Value;

        private void OnDestroy()
        {
            this.UnRegistEvent();
        }

        private void RefreshDiamondEvent(object obj, EventArgs arg)
        {
            this.m_Value.text = Singleton<UserDataManager>.Instance.UserCurrencyData.Diamond.ToString();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.RefreshDiamondHandler += new EventHandler(this.RefreshDiamondEvent);
        }

        private void Start()
        {
            this.RegistEvent();
            this.RefreshDiamondEvent(null, null);
        }

        /// <summary>
        /// Removing a newly built delegate works because delegates compare equal by target and
        /// method. The null check avoids touching a missing EventSystem singleton.
        /// </summary>
        private void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshDiamondHandler -= new EventHandler(this.RefreshDiamondEvent);
            }
        }
    }
}
