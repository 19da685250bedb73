/*
 * Shows the purchase button for the one-unit and the six-unit offer inside ActivePanel; the
 * ActiveData passed to InitPanel decides which offer one instance serves. ActiveArg2 holds the
 * store product id. OnBuyClick starts a platform purchase with that id, and the purchase-success
 * event is compared against it to update the view.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
    public class OneRMBBuyPanel : BaseActiveUI
    {
        public GameObject m_Button;

        ActiveData m_Data;
        ActivePanel m_manager;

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
            Singleton<EventSystem>.Instance.BuySomethingSuccessHandler += BuySomethingEventCallBack;
        }

        private void UnRegistEvent()
        {
            if(Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.BuySomethingSuccessHandler -= BuySomethingEventCallBack;
            }
        }

        /// <summary>
        /// Reacts only to purchases of this panel's product. After a OneRMBBuy purchase, the whole
        /// activity panel is rebuilt through the manager if the six-unit offer is still unbought.
        /// Otherwise only the button is hidden.
        /// </summary>
        void BuySomethingEventCallBack(object obj, BuySomethingSuccessArg arg)
        {
            if (m_Data != null && arg.ProductId == m_Data.ActiveArg2)
            {
                if (m_Data.Type == ActiveType.OneRMBBuy && !Singleton<UserDataManager>.Instance.UserCurrencyData.IsSixRMBHadBuy())
                {
                    m_manager.InitPanel();
                }
                else
                {
                    m_Button.SetActive(false);
                }
            }

        }

       

        /// <summary>
        /// The button shows only while the matching offer is unbought; for any other type its
        /// visibility is left as it was.
        /// </summary>
        public override void InitPanel(ActivePanel manager, ActiveData activedata)
        {
            m_manager = manager;
            m_Data = activedata;
            if (activedata.Type == ActiveType.OneRMBBuy)
            {
                m_Button.SetActive(!Singleton<UserDataManager>.Instance.UserCurrencyData.IsOneRMBHadBuy());
            }
            else if (activedata.Type == ActiveType.SixRMBBuy)
            {
                m_Button.SetActive(!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSixRMBHadBuy());
            }
        }
        
        /// <summary>
        /// An offer already bought shows a message instead of starting a purchase. A missing
        /// product id is only logged.
        /// </summary>
        public void OnBuyClick()
        {
            bool hadbuy = false;
            if (m_Data.Type == ActiveType.OneRMBBuy)
            {
                hadbuy = Singleton<UserDataManager>.Instance.UserCurrencyData.IsOneRMBHadBuy();
            }
            else if (m_Data.Type == ActiveType.SixRMBBuy)
            {
                hadbuy = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSixRMBHadBuy();
            }

            if (!hadbuy)
            {
                if (m_Data != null && !string.IsNullOrEmpty(m_Data.ActiveArg2))
                {
                    Singleton<PlatFormManager>.Instance.StartBuySomething(m_Data.ActiveArg2);
                }
                else
                {
                   GameDebug.LogError("onermbbuy productname is null!");
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.OneRMBBuy_HadBuy);
            }
        }
    }
}
