// Stand-in for the billing plug-in's purchase screens (Tizen.TV.Service.Billing.BillingPlugin): a
// purchase prints `billing: buy <appId> <server> <detail>` and is answered unpaid: the buyer's
// BuyItemEventHandler gets Result "FAILED" (with the order's OrderItemID) on the main loop. Only a test
// in the same process may change that answer (BuyResult). The purchase history and payment-info screens
// print `billing: purchasehistory <appId> <type>` / `billing: paymentinfo`; they are the user's to close,
// so no answer follows.
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using StubHost;

namespace Tizen.TV.Service.Billing
{
    public enum BillingRequestServerType
    {
        PROD,
        DEV,
    }

    public enum BillingRequestPurchaseHistoryType
    {
        SUBSCRIPTIONS,
    }

    public class BillingClientClosedEventArgs : EventArgs
    {
        public string Result { get; set; }

        public string OptionalData { get; set; }
    }

    public class BillingShowDeepLinkCallbackEventArgs : EventArgs
    {
        public string Result { get; set; }

        public string ResultDetail { get; set; }
    }

    public delegate void BillingClientClosedEventHandler(object sender, BillingClientClosedEventArgs e);

    public delegate void BillingShowDeepLinkCallbackEventHandler(object sender, BillingShowDeepLinkCallbackEventArgs e);

    public partial class BillingPlugin
    {
        /// <summary>The answer of every purchase: "FAILED" (unpaid). Set only by a test in its own process.</summary>
        public static string BuyResult { get; set; } = "FAILED";

        public event BillingClientClosedEventHandler BuyItemEventHandler;

        public event BillingShowDeepLinkCallbackEventHandler ShowDeepLinkEventHandler;

        public bool BuyItem(string appId, BillingRequestServerType serverType, string payDetail)
        {
            Host.Print("billing", $"buy {appId} {serverType} {payDetail}");
            string orderItemId = "";
            try
            {
                using (var detail = JsonDocument.Parse(payDetail ?? "{}"))
                {
                    if (detail.RootElement.TryGetProperty("OrderItemID", out var id))
                    {
                        orderItemId = id.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
            var answer = new BillingClientClosedEventArgs
            {
                Result = BuyResult,
                OptionalData = new JsonObject { ["OrderItemID"] = orderItemId }.ToJsonString(),
            };
            Host.Loop.Post(() => BuyItemEventHandler?.Invoke(this, answer));
            return true;
        }

        public bool ShowPurchaseHistory(string appId, BillingRequestPurchaseHistoryType type)
        {
            Host.Print("billing", $"purchasehistory {appId} {type}");
            return true;
        }

        public bool ShowPaymentInfo()
        {
            Host.Print("billing", "paymentinfo");
            return true;
        }
    }
}
