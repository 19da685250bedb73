/*
 * Keeps a UI Image's sprite matched to the current language. On Start it subscribes to the shared
 * EventSystem's localize refresh event and applies the sprite at once. On each later event it asks
 * SpriteUtility for the localized sprite named by m_SpriteName. OnDestroy removes the
 * subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using PelviRio;

namespace Garvibex.UI
{
    public class LocalizeImage : MonoBehaviour
    {
        public string m_SpriteName;
        public bool m_SetNative = true;
        /// <summary>
        /// Looked up from the same GameObject on the first refresh; if no Image is attached,
        /// refreshes do nothing.
        /// </summary>
        private Image m_Image;

        void Awake()
        {
        }
        private void Start()
        {
            RegistEvent();
            RefreshLocalizeEvent(this, null);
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
        public void RefreshImage()
        {
            if (m_Image == null)
                m_Image = this.GetComponent<Image>();
            if (m_Image != null)
                SpriteUtility.GetLocalizeSprite(m_Image, m_SpriteName, m_SetNative);
        }
        private void RefreshLocalizeEvent(object obj, EventArgs arg)
        {
            if (m_Image == null)
                m_Image = this.GetComponent<Image>();
            if (m_Image != null)
                SpriteUtility.GetLocalizeSprite(m_Image, m_SpriteName, m_SetNative);
        }
    }
}
