/*
 * Offers two ways to pay for a product: InitPanel stores the order id and product name and shows
 * the panel, and each button plays a click, closes the panel and passes the stored values to
 * PlatFormManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    public class PayPanel : UIPanelBase
    {
        private string m_Productname = string.Empty;
        private string m_Orderid = string.Empty;

        public void InitPanel(string orderid,string productname)
        {
            m_Productname = productname;
            m_Orderid = orderid;
            ShowPanel(UIPanelType.None, true, true);
        }


        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
        public void SMSPayButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            // The SMS route sends only the product name; the SDK route below also sends the order
            // id.
            Singleton<PlatFormManager>.Instance.PayBySMS(m_Productname);
        }

        public void SDKPayButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            Singleton<PlatFormManager>.Instance.PayBySDK(m_Orderid, m_Productname);
        }
    }
}
