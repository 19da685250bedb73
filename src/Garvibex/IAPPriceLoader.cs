/*
 * Shows a store product's localized price in the Text on the same object, with a spawned loading
 * indicator in its place until the price data exists. Start subscribes to the price-refresh event
 * before the first refresh, and each later event retries the lookup until the price is found.
 * OnDestroy unsubscribes. Other code can call Init(string) at any time to set or change the
 * product, which refreshes the text at once.
 */
namespace Garvibex
{
    using PelviRio;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class IAPPriceLoader : MonoBehaviour
    {
        public string m_ProductName;
        private GameObject m_LoadingObj;
        private Text m_Text;

        /// <summary>
        /// May be called before Start, because the private Init fetches the Text lazily.
        /// </summary>
        public void Init(string productname)
        {
            this.m_ProductName = productname;
            this.Init();
        }

        private void Init()
        {
            if (this.m_Text == null)
            {
                this.m_Text = base.GetComponent<Text>();
            }
            this.RefreshIAPPriceEvent(this, null);
        }

        private void OnDestroy()
        {
            this.UnRegistEvent();
        }

        /// <summary>
        /// An empty product name does nothing. When data is found, the price is shown and any
        /// loading object is returned to the AssetManager. When no data is found, one loading
        /// instance is spawned under this transform. The null check stops repeated events from
        /// stacking copies.
        /// </summary>
        private void RefreshIAPPriceEvent(object obj, EventArgs arg)
        {
            if (!string.IsNullOrEmpty(this.m_ProductName))
            {
                GooglePlayIAPData googleProductData = GooglePlayHelper.GetGoogleProductData(this.m_ProductName);
                if (googleProductData != null)
                {
                    if (this.m_Text != null)
                    {
                        this.m_Text.text = googleProductData.LocalPriceString;
                        if (this.m_LoadingObj != null)
                        {
                            Singleton<AssetManager>.Instance.DeSpawn(this.m_LoadingObj);
                            this.m_LoadingObj = null;
                        }
                    }
                }
                else if (this.m_LoadingObj == null)
                {
                    this.m_LoadingObj = Singleton<AssetManager>.Instance.LoadInstance("IAPLoader", base.transform);
                    this.m_Text.text = string.Empty;
                }
            }
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.RefreshIAPPriceHandler += new EventHandler(this.RefreshIAPPriceEvent);
        }

        private void Start()
        {
            this.RegistEvent();
            this.Init();
        }

        private void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshIAPPriceHandler -= new EventHandler(this.RefreshIAPPriceEvent);
            }
        }
    }
}
