/*
 * Shows one purchasable coin pack in a grid cell, plus the data object that links the pack to a
 * click callback. InitItem refreshes only when a different data object is assigned. Refresh passes
 * the pack's product name to the price loader, loads a localized icon, shows the coin amount and
 * then the bonus. RefreshFirstCharge picks the first-purchase bonus or the normal bonus, depending
 * on whether this pack has been bought before, and shows it as coin text or as the
 * unlimited-energy block.
 */
using UnityEngine;
using PelviRio.UI;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class StoreCoinItem : DragItem
    {
        public Image m_ItemImage;
        public Text m_CoinCount;
        public Text m_Price;
        public Text m_GiftCount;
        public GameObject m_UnLimitEnergyObj;
        public Text m_UnLimitEnergyTitle;
        public IAPPriceLoader m_PriceLoader;

        private StoreCoinItemData m_Data;

        public StoreCoinItemData Data
        {
            get { return m_Data; }
        }

        public override void ClearData()
        {
            m_Data = null;
        } // ClearData ()

        public override void InitItem(IDragItemData data)
        {
            StoreCoinItemData itemdata = (StoreCoinItemData)data;
            // The check compares references, so a different data object for the same pack still
            // triggers a refresh.
            if (this.m_Data != itemdata)
            {
                m_Data = itemdata;
                Refresh();
            }
        } // InitItem ()

        public override void Refresh()
        {
            if (m_Data != null)
            {
                // The displayed price is loaded by IAPPriceLoader from the product name rather
                // than taken from the pack's data.
                this.m_PriceLoader.Init(m_Data.Data.ProductName);
                SpriteUtility.GetLocalizeSprite(this.m_ItemImage, m_Data.Data.Icon);
                this.m_CoinCount.text = m_Data.Data.Count.ToString();
                this.RefreshFirstCharge();
            }
        } // Refresh()

        public void RefreshFirstCharge()
        {
            StoreCoinGiftType gifttype = StoreCoinGiftType.None;
            int gift = 0;
            bool isfirst = false;
            // IsFirstCharge is checked per pack id, so each pack can show its first-purchase bonus
            // separately.
            if (UserDataManager.Instance.UserCurrencyData.IsFirstCharge(m_Data.Data.Id))
            {
                isfirst = true;
                gifttype = m_Data.Data.FirstGiftType;
                gift = m_Data.Data.FirstGift;
            }
            else
            {
                gifttype = m_Data.Data.NormalGiftType;
                gift = m_Data.Data.NormalGift;
            }
            // The coin bonus and the unlimited-energy block are mutually exclusive; for any other
            // gift type, None included, neither branch runs and both keep their earlier state.
            if (gifttype == StoreCoinGiftType.Coin)
            {
                this.m_GiftCount.enabled = true;
                this.m_UnLimitEnergyObj.SetActive(false);
                string giftcounttext = string.Empty;
                if (isfirst)
                {
                    // The gift amount fills a first-purchase or normal format string, chosen by
                    // isfirst.
                    giftcounttext = GameUtility.GetFormatString(StringType.StoreCoin_FirstBuyGift,gift);
                }
                else
                {
                    giftcounttext = GameUtility.GetFormatString(StringType.StoreCoin_Gift, gift);
                }
                this.m_GiftCount.text = giftcounttext;
            }
            else if (gifttype == StoreCoinGiftType.UnLimitEnergyTime)
            {
                this.m_GiftCount.enabled = false;
                this.m_UnLimitEnergyObj.SetActive(true);
                if (isfirst)
                {
                    // Here gift is inserted into the unlimited-energy title instead of the coin
                    // text.
                    this.m_UnLimitEnergyTitle.text = GameUtility.GetFormatString(StringType.StoreCoin_FirstBuyGift_UnLimitEnergy,gift);
                }
                else
                {
                    this.m_UnLimitEnergyTitle.text = GameUtility.GetFormatString(StringType.StoreCoin_Gift_UnLimitEnergy,gift);
                }
            }
        } // RefreshFirstCharge ()

        public void OnClick()
        {
            this.m_Data.OnClick();
        } // OnClick ()
    } // class StoreCoinItem

    /// <summary>
    /// Pairs a coin pack with the callback to run when its cell is tapped; a null callback makes
    /// the tap do nothing.
    /// </summary>
    public class StoreCoinItemData : IDragItemData
    {
        private StoreCoinData m_Data;
        private Callback<StoreCoinData> m_Callback;

        public StoreCoinItemData(StoreCoinData data, Callback<StoreCoinData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }// constructor

        public StoreCoinData Data
        {
            get { return m_Data; }
        } // Data 

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Data);
            }
        } // OnClick ()
    } // class StoreCoinItemData
}
