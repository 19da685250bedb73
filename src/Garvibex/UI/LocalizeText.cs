/*
 * Fills a UI Text with the localized string for m_StringId: the text is set in Awake, and from
 * Start on it is rewritten on each localize refresh event from the shared EventSystem until
 * OnDestroy unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class LocalizeText : MonoBehaviour
    {
        public int m_StringId;
        private Text m_Text;
        private void Awake()
        {
            RefreshLocalizeEvent(this, null);
        }
        private void Start()
        {
            RegistEvent();
        }
        private void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.RefreshLocalizeHandler += RefreshLocalizeEvent;
        }
        private void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
                Singleton<EventSystem>.Instance.RefreshLocalizeHandler -= RefreshLocalizeEvent;
        }


        private void RefreshLocalizeEvent(object obj, EventArgs arg)
        {
            if (m_Text == null)
                m_Text = this.GetComponent<Text>();
            if (m_Text != null)
            {
                int stringID = m_StringId;
                // Ids below 180000 are shifted by 185000 before lookup, so 12 becomes 185012,
                // while 180500 is used as it is.
                if (m_StringId < 180000)
                    stringID = m_StringId + 185000;
                m_Text.text = GameUtility.GetString(stringID);
            }
        }
    }
}
