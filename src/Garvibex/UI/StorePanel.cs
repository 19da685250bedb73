/*
 * Runs the shop window, whose four tabs (cash, gift boxes, items and coins) are chosen through a
 * ToggleManager. The selected StoreType decides which grid is filled from its data manager, which
 * character image is shown and which dialog line plays. The dialog type is the store type times
 * ten, plus 1 on opening, 2 after a purchase and 3 when the character is tapped. Cash, gift and
 * item buys go through the buy-item panel with a refresh callback, while coin buys start a
 * platform purchase and come back through BuySuccessCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class StorePanel : UIPanelBase, IToggleManager
    {
        public Image m_Char_Qihong;
        public Image m_Char_Longjing;
        public Image m_Char_Gongmei;
        public DialogPanel m_Dialog;
        /// <summary>
        /// 购买金币时的loadingimg
        /// </summary>
        public GameObject m_LoadingImg;
        /// <summary>
        /// 正常的钻石购买
        /// </summary>
        public UGUI_Gird m_CashGird;
        /// <summary>
        /// 礼品购买
        /// </summary>
        public UGUI_Gird m_ItemGird;
        /// <summary>
        /// 金币购买
        /// </summary>
        public UGUI_Gird m_CoinGird;
        /// <summary>
        /// 礼品盒
        /// </summary>
        public GameObject m_GiftBoxObject;
        public ToggleManager m_ToggleManager;
        public List<StoreGiftBoxItem> m_GiftBox;
        public Animator m_StoreAnimation;
        /// <summary>
        /// 月卡和终身卡的购买
        /// </summary>
        public GameObject m_VerifyObj;

        /// <summary>
        /// Current tab. Every grid, image and dialog choice reads it, so it must be set before
        /// those refreshes run.
        /// </summary>
        StoreType m_SelectStoreType = StoreType.Cash;

        public void InitPanel(StoreType type)
        {
            // The opening dialog is not started here but after the open animation finishes.
            m_SelectStoreType = type;
            m_ToggleManager.Init(this, (int)type);
            InitGird();
            RefreshCharImage();

            ShowPanelDirect(UIPanelType.StorePanel, false);
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            InitDialog();
            base.DoSomethingAfterOpenAnim();
        }

        void InitDialog()
        {
            // Example: a StoreType with value 2 gives DialogType 21.
            DialogType type = (DialogType)((int)m_SelectStoreType * 10 + 1);
            ChangeDiglog(type);
        }

        void InitGird()
        {
            // All sections are hidden first so that only the one for the current tab ends up
            // active. A type that matches no branch leaves everything hidden.
            m_CashGird.gameObject.SetActive(false);
            m_GiftBoxObject.SetActive(false);
            m_ItemGird.gameObject.SetActive(false);
            m_CoinGird.gameObject.SetActive(false);
            m_VerifyObj.SetActive(false);

            if (m_SelectStoreType == StoreType.Cash)
            {
                m_CashGird.gameObject.SetActive(true);
                // Cash entries come from GetALLDataTodayShow, and the grid is cleared and rebuilt
                // from scratch each time.
                List<StoreCashData> storedata = StoreCashDataManager.Instance.GetALLDataTodayShow();
                m_CashGird.ClearData();
                for (int i = 0; i < storedata.Count; i++)
                {
                    m_CashGird.AddData(new StoreCashItemData(storedata[i], OnCashItemClick));
                }
                m_CashGird.Validate();
            }
            else if (m_SelectStoreType == StoreType.GiftBox)
            {
                m_GiftBoxObject.SetActive(true);
                List<StoreGiftBoxData> giftDatas = StoreGiftBoxDataManager.Instance.GetAllData();
                // Gift boxes use a fixed set of slots. Slots beyond the data count are left
                // untouched, and data beyond the slot count is not shown.
                for (int i = 0; i < m_GiftBox.Count; i++)
                {
                    if (i < giftDatas.Count)
                    {
                        m_GiftBox[i].InitItem(new StoreGiftBoxItemData(giftDatas[i], OnGiftItemClick));
                    }
                }
            }
            else if (m_SelectStoreType == StoreType.Item)
            {
                m_ItemGird.gameObject.SetActive(true);
                List<StoreItemData> storeItemData = StoreItemDataManager.Instance.GetAllStoreItemData();
                m_ItemGird.ClearData();
                for (int i = 0; i < storeItemData.Count; i++)
                {
                    m_ItemGird.AddData(new StoreItemItemData(storeItemData[i], OnItemClick));
                }
                m_ItemGird.Validate();
            }
            else if (m_SelectStoreType == StoreType.Coin)
            {
                m_CoinGird.gameObject.SetActive(true);
                List<StoreCoinData> storeCoinData = StoreCoinDataManager.Instance.GetAllData();
                RefreshCoinItemGird(storeCoinData);
            }
        }

        void RefreshCoinItemGird(List<StoreCoinData> data)
        {
            // The purchase loading image is hidden whenever the coin grid is rebuilt.
            m_LoadingImg.SetActive(false);
            m_CoinGird.ClearData();
            for (int i = 0; i < data.Count; i++)
            {
                m_CoinGird.AddData(new StoreCoinItemData(data[i], OnCoinItemClick));
            }
            m_CoinGird.Validate();
        }

        /// <summary>
        /// 购买钻石
        /// </summary>
        /// <param name="data"></param>
        void OnCashItemClick(StoreCashData data)
        {
            Singleton<GameUIManager>.Instance.OpenBuyItemPanel(data, RefreshPanelWhenBuyCashItem);
        }
        void OnGiftItemClick(StoreGiftBoxData data)
        {
            Singleton<GameUIManager>.Instance.OpenBuyItemPanel(data, RefreshDiglogWhenBuy);
        }

        void OnItemClick(StoreItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenBuyItemPanel(data, RefreshDiglogWhenBuy, null, false);
        }

        void OnCoinItemClick(StoreCoinData data)
        {
            // This only starts the platform purchase by product name. The coin row is updated
            // later, in BuySuccessCallBack.
            Singleton<PlatFormManager>.Instance.StartBuySomething(data.ProductName);
        }

        /// <summary>
        /// Called from outside once a coin purchase succeeds. It updates only the matching coin
        /// row's first-charge display and does not rebuild the grid.
        /// </summary>
        public void BuySuccessCallBack(StoreCoinData data)
        {
            RefreshCoinItemState(data);
        }

        void RefreshCoinItemState(StoreCoinData data)
        {
            for (int i = 0; i < m_CoinGird.Items.Count; i++)
            {
                // Every item in the coin grid is cast to StoreCoinItem, and the search stops at
                // the first row with the same Id.
                StoreCoinItem item = (StoreCoinItem)m_CoinGird.Items[i];
                if (item.Data.Data.Id == data.Id)
                {
                    item.RefreshFirstCharge();
                    break;
                }
            }
        }

        /// <summary>
        /// 正常物品购买
        /// </summary>
        void RefreshPanelWhenBuyCashItem()
        {
            // Cash purchases rebuild the grid before changing the dialog, while gift and item
            // purchases only change the dialog.
            InitGird();
            RefreshDiglogWhenBuy();
        }

        /// <summary>
        /// 礼品购买
        /// </summary>
        void RefreshDiglogWhenBuy()
        {
            DialogType type = (DialogType)((int)m_SelectStoreType * 10 + 2);
            ChangeDiglog(type);
        }

        public void OnCharImageClick()
        {
            DialogType type = (DialogType)((int)m_SelectStoreType * 10 + 3);
            ChangeDiglog(type);
        }

        void ChangeDiglog(DialogType type)
        {
            m_Dialog.ShowDialog(type, true, 2.0f);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_Dialog.StopDialog();
            ClosePanelDirect(true);
        }

        public void ToggleClick(int index)
        {
            StoreType type = (StoreType)index;
            // Clicking the active tab does nothing. Otherwise the dialog is switched before the
            // grid is rebuilt.
            if (m_SelectStoreType != type)
            {
                m_SelectStoreType = type;
                InitDialog();
                InitGird();
                RefreshCharImage();
            }
        }

        void RefreshCharImage()
        {
            m_Char_Qihong.enabled = false;
            m_Char_Longjing.enabled = false;
            m_Char_Gongmei.enabled = false;
            // Cash and item tabs share m_Char_Longjing, and the gift tab uses m_Char_Gongmei. Any
            // other tab, coins included, uses m_Char_Qihong.
            if (m_SelectStoreType == StoreType.Cash || m_SelectStoreType == StoreType.Item)
            {
                m_Char_Longjing.enabled = true;
            }
            else if (m_SelectStoreType == StoreType.GiftBox)
            {
                m_Char_Gongmei.enabled = true;
            }
            else
            {
                m_Char_Qihong.enabled = true;
            }
        }

        public void OnDiamondExChangeButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<DiamondExPanel>(UIPanelType.DiamondExPanel);
        }
    }
}
