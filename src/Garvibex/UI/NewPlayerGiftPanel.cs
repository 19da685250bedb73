/*
 * Shows two starter purchase offers, where the second can only be bought after the first. Both
 * offers come from active entries, and the panel is shown only when both exist. After such a load
 * it redraws itself whenever the purchase-success event fires. Each buy button passes its entry's
 * ActiveArg2 to PlatFormManager as the product to buy.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
    public class NewPlayerGiftPanel : UIPanelBase
    {
        public GameObject m_1RMBBuyButton;
        public GameObject m_1RMBHadBuyObj;
        public GameObject m_6RMBBuyButton;
        public GameObject m_6RMBHadBuyObj;
        public GameObject m_6RMBNeed1RMBObj;

        private ActiveData m_OneRMBData = null;
        private ActiveData m_SixRMBData = null;

        // Use this for initialization
        void Start()
        {
            // The handler is subscribed in Start and removed in OnDestroy, so purchase events
            // raised before Start runs are not received.
            RegistEvent();
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.BuySomethingSuccessHandler += BuySomethingEventCallBack;
        }

        //反注册
        private void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.BuySomethingSuccessHandler -= BuySomethingEventCallBack;
            }
        }

        private void BuySomethingEventCallBack(object obj, BuySomethingSuccessArg arg)
        {
            // Both fields are non-null only after a successful InitPanelWithOutArg, so events that
            // arrive before such a load are ignored.
            if (m_OneRMBData != null && m_SixRMBData != null)
                InitPanelWithOutArg();
        }

        public override void InitPanelWithOutArg()
        {
            m_OneRMBData = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.OneRMBBuy, false);
            m_SixRMBData = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.SixRMBBuy, false);

            if (m_OneRMBData != null && m_SixRMBData != null)
            {
                bool onermbhadbuy = Singleton<UserDataManager>.Instance.UserCurrencyData.IsOneRMBHadBuy();
                bool sixrmbhadbuy = Singleton<UserDataManager>.Instance.UserCurrencyData.IsSixRMBHadBuy();

                // State table: before the first buy, its button shows and the second offer shows
                // only its requirement note. After the first buy, the first offer shows as bought
                // and the second shows its buy button, or its bought mark once that is bought too.
                m_1RMBBuyButton.SetActive(!onermbhadbuy);
                m_1RMBHadBuyObj.SetActive(onermbhadbuy);

                m_6RMBBuyButton.SetActive(onermbhadbuy && !sixrmbhadbuy);
                m_6RMBHadBuyObj.SetActive(onermbhadbuy && sixrmbhadbuy);
                m_6RMBNeed1RMBObj.SetActive(!onermbhadbuy);

                ShowPanel(UIPanelType.NewPlayerGiftPanel, true, true);
            }
        }

        public void On1RMBBuyClick()
        {
            if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsOneRMBHadBuy())
            {
                // An entry without a product name cannot start a purchase, and the error is only
                // logged.
                if (m_OneRMBData != null && !string.IsNullOrEmpty(m_OneRMBData.ActiveArg2))
                    Singleton<PlatFormManager>.Instance.StartBuySomething(m_OneRMBData.ActiveArg2);
                else
                    GameDebug.LogError("onermbbuy productname is null!");
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.OneRMBBuy_HadBuy);
            }
        }

        public void On6RMBBuyClick()
        {
            // A completed second purchase shows the same already-bought message as the first.
            if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSixRMBHadBuy())
            {
                if (m_SixRMBData != null && !string.IsNullOrEmpty(m_SixRMBData.ActiveArg2))
                    Singleton<PlatFormManager>.Instance.StartBuySomething(m_SixRMBData.ActiveArg2);
                else
                    GameDebug.LogError("onermbbuy productname is null!");
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.OneRMBBuy_HadBuy);
            }
        }
    }
}
