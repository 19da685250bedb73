// Stand-in for the Google Play billing plug-in (the calls of the game's GooglePlayHelper). There is no Play store
// here: it knows no product details, and it answers unpaid: a purchase flow ends cancelled by the user, and no
// purchase is owned. Only a test's own call (SetPaidForTest) makes the next purchase of a product paid; such a purchase
// is owned until it is consumed. Purchases are not signed, so a receipt never passes a signature check.
// Callbacks run at once.
using System;
using System.Collections.Generic;

namespace GooglePlay.Billing
{
    public enum BillingResponse
    {
        Ok,
        UserCanceled,
        ServiceUnavailable,
        ItemUnavailable,
        Error,
        ItemAlreadyOwned,
        ItemNotOwned
    }

    public class SkuDetails
    {
        public string ProductId { get; internal set; }

        // The price as the store shows it, in the user's currency.
        public string Price { get; internal set; }
    }

    public class Purchase
    {
        public string OrderId { get; internal set; }

        public string ProductId { get; internal set; }

        public string PurchaseToken { get; internal set; }

        public long PurchaseTime { get; internal set; }

        public string OriginalJson { get; internal set; }

        // Empty: the stand-in has no key to sign with.
        public string Signature { get; internal set; }
    }

    public static class BillingClient
    {
        private static readonly HashSet<string> s_PaidForTest = new HashSet<string>();
        private static readonly List<Purchase> s_Owned = new List<Purchase>();
        private static int s_OrderCount;

        public static bool IsReady { get; private set; }

        public static void StartConnection(Action<BillingResponse> onSetupFinished)
        {
            // Always connects and answers Ok here; the Play service can also answer that billing
            // is unavailable, or fail to connect.
            IsReady = true;
            onSetupFinished?.Invoke(BillingResponse.Ok);
        }

        // The store has no product details here: every product is reported unavailable (left out of the list).
        public static void QuerySkuDetails(List<string> productIds, Action<BillingResponse, List<SkuDetails>> callback)
        {
            if (!IsReady)
            {
                callback?.Invoke(BillingResponse.ServiceUnavailable, new List<SkuDetails>());
                return;
            }
            callback?.Invoke(BillingResponse.Ok, new List<SkuDetails>());
        }

        public static void LaunchPurchaseFlow(string productId, Action<BillingResponse, Purchase> callback)
        {
            if (!IsReady)
            {
                callback?.Invoke(BillingResponse.ServiceUnavailable, null);
                return;
            }
            if (s_Owned.Exists(p => p.ProductId == productId))
            {
                callback?.Invoke(BillingResponse.ItemAlreadyOwned, null);
                return;
            }
            if (!s_PaidForTest.Remove(productId))
            {
                callback?.Invoke(BillingResponse.UserCanceled, null);
                return;
            }
            s_OrderCount++;
            Purchase purchase = new Purchase();
            purchase.OrderId = "GPA.TEST-" + s_OrderCount;
            purchase.ProductId = productId;
            purchase.PurchaseToken = Guid.NewGuid().ToString("N");
            purchase.PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            purchase.OriginalJson = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"purchaseTime\":{2},\"purchaseToken\":\"{3}\"}}",
                purchase.OrderId, purchase.ProductId, purchase.PurchaseTime, purchase.PurchaseToken);
            purchase.Signature = string.Empty;
            s_Owned.Add(purchase);
            callback?.Invoke(BillingResponse.Ok, purchase);
        }

        // The purchases made and not consumed yet.
        public static void QueryPurchases(Action<BillingResponse, List<Purchase>> callback)
        {
            if (!IsReady)
            {
                callback?.Invoke(BillingResponse.ServiceUnavailable, new List<Purchase>());
                return;
            }
            callback?.Invoke(BillingResponse.Ok, new List<Purchase>(s_Owned));
        }

        public static void Consume(string purchaseToken, Action<BillingResponse, string> callback)
        {
            // Unlike the Play service, consuming works here before a connection is made.
            int removed = s_Owned.RemoveAll(p => p.PurchaseToken == purchaseToken);
            callback?.Invoke(removed > 0 ? BillingResponse.Ok : BillingResponse.ItemNotOwned, purchaseToken);
        }

        // For tests only: the next purchase flow of this product ends paid.
        public static void SetPaidForTest(string productId)
        {
            s_PaidForTest.Add(productId);
        }
    }
}
