/*
 * Drives the purchase dialog for three kinds of store entry: items, gift boxes and entries priced
 * in cash. One InitPanel overload per kind records the kind in m_ItemType, keeps the entry in the
 * matching data field, fills the texts and shows the panel. The plus and minus handlers move a
 * quantity between 1 and 10, and each change recomputes m_TotalPrice and the button images.
 * OnBuyButtonClick charges coins for items and gift boxes and cash for cash entries. On success it
 * grants the purchase, saves, closes, runs the caller's callback, shows a message and sends an
 * analytics event; otherwise it closes and opens the matching not-enough panel.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex.UI
{
    public class BuyItemPanel : UIPanelBase
    {
        public Image m_ItemImage;
        public GameObject m_DisCountObj;
        public Text m_DisCountValue;
        public GameObject m_TodayLimit;
        public Text m_ItemNmae;
        public Text m_CountText;
        public Text m_ItemInfo;
        public Text m_ItemTotalPrice;
        public Text m_BuyCountText;
        
        public Image m_AddButton;
        public Image m_CutDownButton;
        public Image m_AddButtonGray;
        public Image m_CutDownButtonGray;

        public Image m_BuyCostCash;
        public Image m_BuyCostCoin;

        /// <summary>
        /// Only the field that matches m_ItemType is read by RefreshTotalPrice and
        /// OnBuyButtonClick; the other two keep whatever an earlier InitPanel call stored.
        /// </summary>
        private StoreItemData m_Itemdata;
        private StoreCashData m_CashData;
        private StoreGiftBoxData m_GiftData;

        private Callback m_BuyCallBack;
        private bool m_OpenFromBattle;
        /// <summary>
        /// Quantity chosen by the player; every InitPanel resets it to 1, and the plus and minus
        /// handlers keep it between 1 and 10.
        /// </summary>
        private int m_BuyCount = 1;
        /// <summary>
        /// Total of unit price times quantity, set only by RefreshTotalPrice; ObscuredInt from the
        /// anti-cheat package keeps the value in an obscured form in memory.
        /// </summary>
        private ObscuredInt m_TotalPrice = 0;

        /// <summary>
        /// Selects the price source, the currency and the purchase branch; each InitPanel overload
        /// sets it first.
        /// </summary>
        private StoreType m_ItemType = StoreType.Cash;

        public BuyItemPanel()
        {
        } // constructor

        /// <summary>
        /// Used for regular store items, with openfrombattle feeding the analytics source and the
        /// not-enough panel's origin. The type, callback, quantity and data are stored before the
        /// item lookup, so when ItemDataManager has no record the panel stays hidden but these
        /// fields are already replaced.
        /// </summary>
        public void InitPanel(StoreItemData data, Callback callback, bool openfrombattle)
        {
            m_ItemType = StoreType.Item;
            m_BuyCallBack = callback;
            m_BuyCount = 1;
            this.m_Itemdata = data;
            this.m_OpenFromBattle = openfrombattle;
            ItemData itemdata = ItemDataManager.Instance.GetData(data.ItemId);
            if (itemdata != null)
            {
                this.m_ItemImage.sprite = SpriteUtility.GetSprite(itemdata.ItemIcon);
                this.m_TodayLimit.SetActive(false);
                // The discount badge appears only for discounted entries, and its text is filled
                // only then.
                this.m_DisCountObj.SetActive(data.IsInDisCount);
                if (data.IsInDisCount)
                {
                    this.m_DisCountValue.text = data.RealDisCountStr;
                }
                // A stack size of 1 or less leaves the count label empty, so only bundles show a
                // number.
                if (data.Count > 1)
                {
                    this.m_CountText.text = data.Count.ToString();
                }
                else
                {
                    this.m_CountText.text = string.Empty;
                }
                this.m_ItemNmae.text = itemdata.ItemName;
                this.m_ItemInfo.text = itemdata.ItemDes;
                this.m_BuyCountText.text = m_BuyCount.ToString();
                this.m_BuyCostCash.enabled = false;
                this.m_BuyCostCoin.enabled = true;
                // The three refresh calls depend on m_ItemType, m_BuyCount and the data field set
                // above, so they must run after those assignments.
                this.RefreshTotalPrice();
                this.RefreshBuyImage();
                this.RefreshAddCutDownButton();
                this.ShowPanel(UIPanelType.BuyItemPanel, true);
            }
        } // InitPanel ()

        /// <summary>
        /// Used for cash-priced entries; it shows the daily-limit marker and never the discount
        /// badge.
        /// </summary>
        public void InitPanel(StoreCashData data, Callback callback)
        {
            m_ItemType = StoreType.Cash;
            m_BuyCallBack = callback;
            m_BuyCount = 1;
            this.m_CashData = data;
            ItemData itemdata = ItemDataManager.Instance.GetData(data.ItemId);
            if (itemdata != null)
            {
                this.m_ItemImage.sprite = SpriteUtility.GetSprite(itemdata.ItemIcon);
                this.m_DisCountObj.SetActive(false);
                this.m_TodayLimit.SetActive(true);
                if (data.Count > 1)
                {
                    this.m_CountText.text = data.Count.ToString();
                }
                else
                {
                    this.m_CountText.text = string.Empty;
                }
                this.m_ItemNmae.text = itemdata.ItemName;
                this.m_ItemInfo.text = itemdata.ItemDes;
                this.m_BuyCountText.text = m_BuyCount.ToString();
                this.RefreshTotalPrice();
                this.RefreshBuyImage();
                this.RefreshAddCutDownButton();
                this.ShowPanel(UIPanelType.BuyItemPanel, true);
            }
        } // InitPanel ()

        /// <summary>
        /// Used for gift boxes; the count label is always cleared and neither the discount badge
        /// nor the daily-limit marker is shown.
        /// </summary>
        public void InitPanel(StoreGiftBoxData data, Callback callback)
        {
            m_ItemType = StoreType.GiftBox;
            m_BuyCallBack = callback;
            m_BuyCount = 1;
            this.m_GiftData = data;
            ItemData itemdata = ItemDataManager.Instance.GetData(data.ItemId);
            if (itemdata != null)
            {
                this.m_ItemImage.sprite = SpriteUtility.GetSprite(itemdata.ItemIcon);
                this.m_DisCountObj.SetActive(false);
                this.m_TodayLimit.SetActive(false);
                {
                    this.m_CountText.text = string.Empty;
                }
                this.m_ItemNmae.text = itemdata.ItemName;
                this.m_ItemInfo.text = itemdata.ItemDes;
                this.m_BuyCountText.text = m_BuyCount.ToString();
                this.RefreshTotalPrice();
                this.RefreshBuyImage();
                this.RefreshAddCutDownButton();
                this.ShowPanel(UIPanelType.BuyItemPanel, true);
            }
        } // InitPanel ()

        /// <summary>
        /// Reads the unit price from the data field for the current kind and multiplies it by
        /// m_BuyCount, then writes the result to the total price label.
        /// </summary>
        public void RefreshTotalPrice()
        {
            if (m_ItemType == StoreType.Item)
            {
                if (m_Itemdata.IsInDisCount)
                {
                    // Discounted items use DisCountPrice instead of Price; for example a discount
                    // price of 80 with a quantity of 3 gives a total of 240.
                    m_TotalPrice = m_Itemdata.DisCountPrice * m_BuyCount;
                }
                else
                {
                    m_TotalPrice = m_Itemdata.Price * m_BuyCount;
                }
            }
            else if (m_ItemType == StoreType.Cash)
            {
                m_TotalPrice = m_CashData.Price * m_BuyCount;
            }
            else if (m_ItemType == StoreType.GiftBox)
            {
                m_TotalPrice = m_GiftData.Price * m_BuyCount;
            }

            m_ItemTotalPrice.text = m_TotalPrice.ToString();
        }

        /// <summary>
        /// Turns both currency icons off, then turns on exactly one: coins for items and gift
        /// boxes, cash for cash entries.
        /// </summary>
        private void RefreshBuyImage()
        {
            m_BuyCostCash.enabled = false;
            m_BuyCostCoin.enabled = false;

            if (m_ItemType == StoreType.Item || m_ItemType == StoreType.GiftBox)
            {
                m_BuyCostCoin.enabled = true;
            }
            else
            {
                m_BuyCostCash.enabled = true;
            }
        }

        /// <summary>
        /// The cap of 10 is checked here as well as in RefreshAddCutDownButton; a click at the cap
        /// does nothing and plays no sound.
        /// </summary>
        public void OnAddButtonClick()
        {
            if (m_BuyCount < 10)
            {
                AudioManager.Instance.PlayButtonClick();
                this.m_BuyCount++;
                this.m_BuyCountText.text = this.m_BuyCount.ToString();
                this.RefreshTotalPrice();
                this.RefreshAddCutDownButton();
            }
        } // OnAddButtonClick ()

        /// <summary>
        /// A click at quantity 1 does nothing, so the quantity never drops below 1.
        /// </summary>
        public void OnCutDownButtonClick()
        {
            if (m_BuyCount > 1)
            {
                AudioManager.Instance.PlayButtonClick();
                this.m_BuyCount--;
                this.m_BuyCountText.text = this.m_BuyCount.ToString();
                this.RefreshTotalPrice();
                this.RefreshAddCutDownButton();
            }
        } // OnCutDownButtonClick ()
        
        /// <summary>
        /// Each button pairs a normal image with a gray one, and exactly one of each pair is
        /// enabled.
        /// </summary>
        private void RefreshAddCutDownButton()
        {
            bool cd = (m_BuyCount <= 1);
            this.m_CutDownButton.enabled = !cd;
            this.m_CutDownButtonGray.enabled = cd;
            // The plus button grays out at 10, or for cash entries once the quantity reaches
            // CanBuyCount; for example with CanBuyCount 2 it grays out at a quantity of 2.
            bool add = (m_BuyCount >= 10 || ((m_ItemType == StoreType.Cash) && m_BuyCount >= m_CashData.CanBuyCount));
            this.m_AddButton.enabled = !add;
            this.m_AddButtonGray.enabled = add;
        } // RefreshAddCutDownButton ()

        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            this.ClosePanel();
        } // OnExitButtonClick ()

        /// <summary>
        /// The currency is chosen by m_ItemType, and both branches close the panel whether or not
        /// the purchase succeeds.
        /// </summary>
        public void OnBuyButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            if (m_ItemType == StoreType.Item || m_ItemType == StoreType.GiftBox)
            {
                // A total of 0 or less fails this test even with enough coins, so it opens the
                // not-enough panel.
                if (UserDataManager.Instance.UserCurrencyData.Coin >= m_TotalPrice && m_TotalPrice > 0)
                {
                    AudioManager.Instance.Play(AudioType.Audio_BuySuccess);
                    // The total is passed as a negative amount to deduct the coins.
                    UserDataManager.Instance.AddCoin(-m_TotalPrice,false,true);
                    int itemid = 0, itemcount = 0;
                    if (m_ItemType == StoreType.Item)
                    {
                        //Add item
                        itemid = m_Itemdata.ItemId;
                        // Items come in stacks, so the amount granted is stack size times
                        // quantity; a stack of 5 bought 3 times grants 15.
                        itemcount = m_Itemdata.Count * m_BuyCount;
                        UserDataManager.Instance.AddItem(new UserItemData(m_Itemdata.ItemId, itemcount));
                    }
                    else if (m_ItemType == StoreType.GiftBox)
                    {
                        //Add item
                        itemid = m_GiftData.ItemId;
                        // Gift boxes are granted one per unit of quantity; the entry's stack size
                        // is not used.
                        itemcount = m_BuyCount;
                        UserDataManager.Instance.AddItem(new UserItemData(m_GiftData.ItemId, itemcount));
                    }

                    // Both the coin balance and the inventory changed, so both are saved before
                    // the panel closes.
                    UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
                    UserDataManager.Instance.WriterToFile(UserDataType.PackageData);
                    this.ClosePanel();
                    // The callback runs after ClosePanel, so the caller sees the panel already
                    // closed.
                    if (m_BuyCallBack != null)
                        m_BuyCallBack();

                    GameUIManager.Instance.ShowMessage(StringType.BuyItem_BuySuccess);
                    //发送购买道具成功打点
                    string isfrombattle = "1";
                    // The analytics source is "2" only for regular items bought from a panel
                    // opened in battle, and "1" otherwise.
                    if (m_OpenFromBattle && m_ItemType == StoreType.Item)
                    {
                        isfrombattle = "2";
                    }
                    GameAnalysisManager.Instance.SendBuyItemEvent(isfrombattle, m_ItemType, itemid, m_BuyCount, m_TotalPrice);
                }
                else
                {
                    this.ClosePanel();
                    // The origin passed to the coin panel is BattleItem or StoreItem for items
                    // depending on where the panel was opened, StoreGift for gift boxes, and
                    // Default otherwise; itemid stays 0 for Default.
                    OpenConxBoxType openfrom = OpenConxBoxType.Default;
                    int itemid = 0;
                    if (this.m_OpenFromBattle && m_ItemType == StoreType.Item)
                    {
                        openfrom = OpenConxBoxType.BattleItem;
                        itemid = m_Itemdata.ItemId;
                    }
                    else if (m_ItemType == StoreType.Item)
                    {
                        openfrom = OpenConxBoxType.StoreItem;
                        itemid = m_Itemdata.ItemId;
                    }
                    else if (m_ItemType == StoreType.GiftBox)
                    {
                        openfrom = OpenConxBoxType.StoreGift;
                        itemid = m_GiftData.ItemId;
                    }

                    GameUIManager.Instance.OpenCoinNotEnoughPanel(openfrom, itemid);
                }
            }
            else if (m_ItemType == StoreType.Cash)
            {
                // Cash purchases follow the same rule: the total must be positive and covered by
                // the cash balance.
                if (UserDataManager.Instance.UserCurrencyData.Cash >= m_TotalPrice && m_TotalPrice > 0)
                {
                    AudioManager.Instance.Play(AudioType.Audio_BuySuccess);
                    UserDataManager.Instance.AddCash(-m_TotalPrice,true,true);
                    // The daily task counter rises by one per purchase whatever the quantity,
                    // while BuyCashItem receives the quantity, which CanBuyCount checks depend on.
                    UserDataManager.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.BuyCashItem);
                    UserDataManager.Instance.UserInfoData.BuyCashItem(m_CashData.Id, m_BuyCount);
                    UserDataManager.Instance.WriterToFile(UserDataType.InfoData);  
                    this.ClosePanel();
                    if (m_BuyCallBack != null)
                        m_BuyCallBack();

                    GameUIManager.Instance.ShowMessage(StringType.BuyItem_BuySuccess);
                    //发送购买道具成功打点
                    GameAnalysisManager.Instance.SendBuyCashItemEvent("1", m_ItemType, m_CashData.ItemId, m_BuyCount, m_TotalPrice);
                }
                else
                {
                    this.ClosePanel();
                    GameUIManager.Instance.OpenCashNotEnoughPanel(OpenConxBoxType.StoreCash, m_CashData.ItemId);
                }
            }
            
        } // OnBuyButtonClick ()
    } // class BuyItemPanel
}
