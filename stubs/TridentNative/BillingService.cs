// Stand-in for the Trident SDK's native layer: the billing service. There is no store here, so a
// purchase answers unpaid (the can't-use-market error) unless a test's own call to
// SetPurchaseResultForTest says otherwise. Initialization finds no purchase left pending.
using System;

namespace Trident
{
    public class BillingService : Service
    {
        public delegate void BillingPurchaseCallbackDelegate(bool isSuccess, string result, string returnParam, Error error);
        public delegate void BillingProductInfoCallbackDelegate(bool isSuccess, BillingProductInfoList result, Error error);

        private static bool paidForTest;

        /// <summary>For tests only: makes the following purchases answer paid (true) or unpaid (false).</summary>
        public static void SetPurchaseResultForTest(bool paid)
        {
            paidForTest = paid;
        }

        internal BillingService() : base(IntPtr.Zero, false)
        {
        }

        public override ServiceType type()
        {
            return ServiceType.ServiceBilling;
        }

        public void initialize(BillingPurchaseCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
        {
            NativeObjects.Reply(dispatchCallbackOnUnityThread, () => callback(true, null, null, null));
        }

        /// <summary>Answers one record per product id asked for; with no store there is no price.</summary>
        public void getProductInfo(StringList productIdList, BillingProductInfoCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
        {
            BillingProductInfoList result = new BillingProductInfoList();
            TridentPINVOKE.ProductListRecord list = NativeObjects.Get<TridentPINVOKE.ProductListRecord>(BillingProductInfoList.getCPtr(result));
            foreach (string productId in productIdList)
            {
                list.products.Add(new TridentPINVOKE.ProductRecord { productId = productId, currency = string.Empty, price = string.Empty, displayPrice = string.Empty, storeLocation = string.Empty });
            }
            NativeObjects.Reply(dispatchCallbackOnUnityThread, () => callback(true, result, null));
        }

        public void doPurchase(string productId, string cpId, string serviceUrl, BillingPurchaseCallbackDelegate callback, string extra, string shopOrderId, string transactionId, bool dispatchCallbackOnUnityThread = true)
        {
            bool paid = paidForTest;
            NativeObjects.Reply(dispatchCallbackOnUnityThread, () =>
            {
                if (paid)
                {
                    callback(true, null, extra, null);
                }
                else
                {
                    TridentPINVOKE.WithError((int)BillingError.BillingCanNotUseMarketError, "no store on this machine", ptr =>
                        callback(false, null, extra, new Error(ptr, false)));
                }
            });
        }
    }
}
