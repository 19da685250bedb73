/*
 * Opens a billing connection on each call and drives each purchase through three callbacks.
 * PurchaseCallBack reacts to the store's result. CheckPurchase records the token and product as an
 * unchecked order and sends the receipt. CheckReceiptCallBack applies the server's verdict.
 * m_InPurchase links these steps: it is set when the purchase flow returns Ok or ItemAlreadyOwned,
 * so a failed check shows an error only for a purchase the player just made. Old purchases found
 * by InitProductData are checked silently. m_ProductDatas caches store prices by game product name
 * for GetGoogleProductData.
 */
using System.Collections.Generic;
using PelviRio;
using Garvibex.UI;
using GooglePlay.Billing;

namespace Garvibex
{
    /// <summary>
    /// The game's wrapper over Google Play billing. A purchase made in the store is kept as an unchecked order and its
    /// receipt is sent to the pay server (CheckGPreceiptCmd); only when the server answers it valid is the product
    /// given (PlatFormManager.BuySomethingSuccessCallBack) and the purchase consumed. InitProductData reads the
    /// store's prices and checks again the purchases not consumed yet.
    /// Google Play product ids are IAPData.GooglePlayName; the game's product names are IAPData.ProductName.
    /// </summary>
    public static class GooglePlayHelper
    {
        /// <summary>
        /// Filled by QueryProductsCallBack and keyed by the game's product name, not the Google id.
        /// A product the store did not return has no entry.
        /// </summary>
        private static Dictionary<string, GooglePlayIAPData> m_ProductDatas = new Dictionary<string, GooglePlayIAPData>();
        /// <summary>
        /// True from a store purchase result until the server's answer. When this is false, a
        /// failed answer changes nothing on screen.
        /// </summary>
        private static bool m_InPurchase;

        public static void InitProductData()
        {
            // If the connection fails, only an error is logged; prices and old purchases stay
            // unqueried until a later successful call.
            BillingClient.StartConnection(response =>
            {
                if (response != BillingResponse.Ok)
                {
                    GameDebug.LogError("google billing connect fail:" + response);
                    return;
                }
                List<string> ids = new List<string>();
                // Each row is cast to IAPData, and only rows with a Google Play name are queried.
                foreach (KeyValuePair<int, CSVData> kv in IAPDataManager.Instance.m_DataList)
                {
                    string googleName = ((IAPData)kv.Value).GooglePlayName;
                    if (!string.IsNullOrEmpty(googleName))
                    {
                        ids.Add(googleName);
                    }
                }
                // Both queries start from the same connection callback, and their results are
                // handled independently in their own callbacks.
                BillingClient.QuerySkuDetails(ids, QueryProductsCallBack);
                BillingClient.QueryPurchases(QueryPurchasesCallBack);
            });
        }

        private static void QueryProductsCallBack(BillingResponse response, List<SkuDetails> details)
        {
            // response is only logged; details is read whatever the response was. Ids with no IAP
            // row are skipped. The refresh event fires once after the loop, with null arguments.
            for (int i = 0; i < details.Count; i++)
            {
                IAPData data = IAPDataManager.Instance.GetIAPDataByGoogleName(details[i].ProductId);
                if (data != null)
                {
                    m_ProductDatas[data.ProductName] = new GooglePlayIAPData(details[i].Price);
                }
            }
            GameDebug.Log("google products:" + response + ", " + details.Count + " with price");
            Singleton<EventSystem>.Instance.FireRefreshIAPPriceEvent(null, null);
        }

        private static void QueryPurchasesCallBack(BillingResponse response, List<Purchase> purchases)
        {
            // Every purchase the store returns is sent through CheckPurchase; response is not
            // inspected.
            for (int i = 0; i < purchases.Count; i++)
            {
                CheckPurchase(purchases[i]);
            }
        }

        public static GooglePlayIAPData GetGoogleProductData(string productName)
        {
            GooglePlayIAPData data;
            // Returns null when no price has been loaded for this product name.
            m_ProductDatas.TryGetValue(productName, out data);
            return data;
        }

        public static void StartBuySomething(string productName)
        {
            IAPData data = IAPDataManager.Instance.GetIAPDataByProductName(productName);
            // A product without a Google Play name cannot be bought. Only an error is logged; no
            // loading screen or message is shown.
            if (data == null || string.IsNullOrEmpty(data.GooglePlayName))
            {
                GameDebug.LogError("no google product for:" + productName);
                return;
            }
            BillingClient.StartConnection(response =>
            {
                if (response == BillingResponse.Ok)
                {
                    BillingClient.LaunchPurchaseFlow(data.GooglePlayName, PurchaseCallBack);
                }
                else
                {
                    // The failed response is passed to PurchaseCallBack with a null purchase. That
                    // shows the failure message for any response other than ItemAlreadyOwned.
                    PurchaseCallBack(response, null);
                }
            });
        }

        private static void PurchaseCallBack(BillingResponse response, Purchase purchase)
        {
            GameDebug.Log("google purchase:" + response);
            if (response == BillingResponse.Ok)
            {
                m_InPurchase = true;
                // The loading screen stays up until CheckReceiptCallBack hides it or hands over to
                // delivery.
                Singleton<GameUIManager>.Instance.ScreenLoading(true, 45);
                CheckPurchase(purchase);
            }
            else if (response == BillingResponse.ItemAlreadyOwned)
            {
                m_InPurchase = true;
                Singleton<GameUIManager>.Instance.ScreenLoading(true, 45);
                // Already owned means an earlier purchase of this product was never consumed.
                // Re-querying sends each held purchase through CheckPurchase, so the old purchase
                // can be delivered and consumed.
                BillingClient.QueryPurchases(QueryPurchasesCallBack);
            }
            else
            {
                // not paid: nothing to check, nothing given
                Singleton<GameUIManager>.Instance.ScreenLoading(false);
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.IAP_CheckReceiptFail);
            }
        }

        private static void CheckPurchase(Purchase purchase)
        {
            // The order is recorded once per token and product, so repeated checks of the same
            // purchase add no duplicates. The receipt is still sent every time.
            if (!HadUnCheckOrder(purchase.PurchaseToken, purchase.ProductId))
            {
                Singleton<UserDataManager>.Instance.UserCurrencyData.AddIAPUnCheckOrderId(purchase.PurchaseToken, purchase.ProductId);
            }
            CheckGPreceiptCmd cmd = new CheckGPreceiptCmd();
            cmd.ItemId = purchase.ProductId;
            cmd.Sign = purchase.Signature;
            cmd.ReceiptData = purchase.PurchaseToken;
            NetworkManager.Instance.Send(cmd);
        }

        /// <summary>
        /// The pay server's answer to a receipt: a valid receipt gives its product once and consumes the purchase.
        /// </summary>
        public static void CheckReceiptCallBack(object obj, CheckReceiptArg arg)
        {
            GameDebug.Log("google receipt:" + arg.productid + ",success:" + arg.success);
            // A rejected receipt leaves the unchecked order in place and the purchase unconsumed,
            // so it is checked again the next time purchases are queried.
            if (!arg.success)
            {
                if (m_InPurchase)
                {
                    m_InPurchase = false;
                    Singleton<GameUIManager>.Instance.ScreenLoading(false);
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.IAP_CheckReceiptFail);
                }
                return;
            }
            // Cleared before delivery, so a later failed check is silent.
            m_InPurchase = false;
            IAPData data = IAPDataManager.Instance.GetIAPDataByGoogleName(arg.productid);
            // The product is given only when this removal returns true and the Google id maps to
            // an IAP row. Otherwise only the loading screen is hidden.
            bool unused = Singleton<UserDataManager>.Instance.UserCurrencyData.RemoveIAPUnCheckOrderId(arg.receiptdata, arg.productid);
            // The purchase is consumed on every valid answer, even when nothing is given, so the
            // store stops returning it.
            BillingClient.Consume(arg.receiptdata, null);
            if (unused && data != null)
            {
                Singleton<PlatFormManager>.Instance.BuySomethingSuccessCallBack(data.ProductName);
            }
            else
            {
                Singleton<GameUIManager>.Instance.ScreenLoading(false);
            }
        }

        /// <summary>
        /// Matches any stored entry that starts with "token-product-". For example, token abc and
        /// product gem1 match a stored "abc-gem1-...". Orders are compared as plain strings after
        /// casting from ObscuredString.
        /// </summary>
        private static bool HadUnCheckOrder(string receiptdata, string productid)
        {
            string prefix = receiptdata + "-" + productid + "-";
            List<CodeStage.AntiCheat.ObscuredTypes.ObscuredString> orders = Singleton<UserDataManager>.Instance.UserCurrencyData.UnCheckOrderId;
            for (int i = 0; i < orders.Count; i++)
            {
                if (((string)orders[i]).StartsWith(prefix))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
