/*
 * Starts in-app purchases and subscription changes through the Tizen TV billing plugin, then
 * reflects their results in local data, the server and connected mobile devices. Each purchase
 * call builds a JSON order, creates a new BillingPlugin and attaches a handler. The result arrives
 * later in that handler, not in the call's return value. Successful results trigger local
 * DataManager commands, ServerManager sync commands and DataEventManager events. Failed checkouts
 * are broadcast through IoTServerControl. Both the cancellation deep-link handler and the
 * subscribe path route server sync results into OnUpdatedSubscriptionUserList, which raises
 * ChangedSubscriptionStatus.
 */
using System.Collections.Generic;
using System;
using Tizen.TV.Service.Billing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class BillingControl
    {
        /// <summary>
        /// Single shared instance; the private constructor keeps callers from creating others.
        /// </summary>
        public static BillingControl Instance { get; } = new BillingControl();

        /// <summary>
        /// Application identifier passed as the first argument to every BuyItem and
        /// ShowPurchaseHistory call in this class.
        /// </summary>
        private readonly string appID = "YOUR_BILLING_APP_ID";

        private BillingControl()
        {
        }

        /// <summary>
        /// Only writes a log line; no state is prepared here, so calling it is not required before
        /// the other methods.
        /// </summary>
        public void Initialize()
        {
            ArtLog.I("BillingControl Initialize");
        }

        /// <summary>
        /// Looks the ID up in the locally stored subscription list. It returns false when the list
        /// cannot be read or no entry matches. Otherwise it returns SetSubscribe's result, which is
        /// true as soon as the checkout request has been issued.
        /// </summary>
        public bool SetSubscibeID(string subscribeID)
        {
            ArtLog.I("subscribeID : " + subscribeID);

            if (DBControl.Instance.GetSubscriptionInfo(out var getList))
            {
                SubscriptionInfo info = getList.Find(x => x.ID == subscribeID);

                if(info == null)
                {
                    ArtLog.I("GetSubscribeList is null");
                    return false;
                }
                return SetSubscribe(info);
            }

            return false;
        }


        /// <summary>
        /// Builds the order JSON from the subscription's ID, title, price and currency and opens
        /// checkout. The return value is true whenever the request is sent; the actual purchase
        /// result comes later in OnSubscribeEventHandler.
        /// </summary>
        public bool SetSubscribe(SubscriptionInfo subscribe)
        {
            JObject jObject = new JObject();
            jObject["OrderItemID"] = subscribe.ID;
            jObject["OrderTitle"] = subscribe.Title;
            jObject["OrderTotal"] = subscribe.Price;
            jObject["OrderCurrencyID"] = subscribe.Currency;
            jObject["OrderCustomID"] = "";
            string payDetail = JsonConvert.SerializeObject(jObject);

            BillingPlugin billing = new BillingPlugin();
            // A fresh plugin and handler are created per request, so each checkout reports to its
            // own subscription.
            billing.BuyItemEventHandler += new BillingClientClosedEventHandler(OnSubscribeEventHandler);
            var serverType = GetBillingRequestServerType();
            billing.BuyItem(appID, serverType, payDetail);
            ArtLog.I("serverType =  " + serverType);
            ArtLog.I("payDetail =  " + payDetail);
            return true;

        }

        /// <summary>
        /// Opens the subscriptions purchase history screen where the user can cancel. Cancellations
        /// come back asynchronously through OnShowDeepLinkEventHandler, not through this return
        /// value.
        /// </summary>
        public bool SetUnsubscribe()
        {
            ArtLog.E("+");

            BillingPlugin billing = new BillingPlugin();
            billing.ShowDeepLinkEventHandler += new BillingShowDeepLinkCallbackEventHandler(OnShowDeepLinkEventHandler);
            billing.ShowPurchaseHistory(appID, BillingRequestPurchaseHistoryType.SUBSCRIPTIONS);

            return true;

        }

        /// <summary>
        /// Unlike SetUnsubscribe, this passes through the plugin's own boolean result; deep-link
        /// results still go to OnShowDeepLinkEventHandler.
        /// </summary>
        public bool ShowPaymentInfo()
        {
            ArtLog.E("+");

            BillingPlugin billing = new BillingPlugin();
            billing.ShowDeepLinkEventHandler += new BillingShowDeepLinkCallbackEventHandler(OnShowDeepLinkEventHandler);
            return billing.ShowPaymentInfo();
        }

        /// <summary>
        /// Collection content always counts as needing purchase. For other content the answer is
        /// content.IsNeedPurchase(). Example: content outside the collection whose IsNeedPurchase()
        /// is false yields false, and BuyContent then refuses to start checkout.
        /// </summary>
        internal bool IsNeedPurchase(Content content)
        {
            bool ret = true;

            if (!DBControl.Instance.IsQuavilorCollectionContent(content.ContentID))
            {
                if (!content.IsNeedPurchase())
                {
                    ret = false;
                }
                else
                {
                    ret = true;
                }
            }
            ArtLog.I($"ret : {ret}");
            return ret;
        }

        /// <summary>
        /// Returns false without contacting billing when no purchase is needed; otherwise returns
        /// BuyItem's own result.
        /// </summary>
        public bool BuyContent(Content content)
        {
            if (!IsNeedPurchase(content))
            {
                ArtLog.E($"Don't need to buy");
                return false;
            }

            JObject jObject = new JObject();
            jObject["OrderItemID"] = content.BillingProductID;
            jObject["OrderTitle"] = content.BillingTitle;
            jObject["OrderTotal"] = content.BillingPrice;
            jObject["OrderCurrencyID"] = content.BillingCurrency;
            jObject["OrderCustomID"] = "";

            // StltAppId and OrderItemPath are added only when their source strings are non-empty,
            // so the order JSON omits these keys rather than sending blank values.
            if (content.CPID != "")
            {
                jObject["StltAppId"] = content.CPID;
            }
            if(content.SmallThumbnailUrl != "")
            {
                jObject["OrderItemPath"] = content.SmallThumbnailUrl;
            }

            string payDetail = JsonConvert.SerializeObject(jObject);

            ArtLog.I("payDetail =  " + payDetail);

            BillingPlugin billingPlugin = new BillingPlugin();
            billingPlugin.BuyItemEventHandler += new BillingClientClosedEventHandler(OnBuyContentEventHandler);
            var serverType = GetBillingRequestServerType();
            // Completion is reported to OnBuyContentEventHandler, which maps OrderItemID back to
            // the content.
            var ret = billingPlugin.BuyItem(appID, serverType, payDetail);
            ArtLog.I($"ret: {ret} serverType =  {serverType} , payDetail = {payDetail}");

            return ret;
        }

        /// <summary>
        /// Uses PROD by default and switches to DEV only when the Smart Hub configuration reports
        /// the EXTERNAL server.
        /// </summary>
        private BillingRequestServerType GetBillingRequestServerType()
        {
            var serverType = BillingRequestServerType.PROD;
            if (Tizen.TV.Environment.SmartHubConfig.Server == Tizen.TV.SmartHubConfig.ServerType.EXTERNAL)
            {
                serverType = BillingRequestServerType.DEV;
            }
            return serverType;
        }

        /// <summary>
        /// Handles results from the purchase history and payment info screens. Only SUCCESS and
        /// CANCEL are processed; any other result is logged and ignored. Any parse error in the
        /// detail JSON is caught and logged, so no sync happens.
        /// </summary>
        private void OnShowDeepLinkEventHandler(object sender, BillingShowDeepLinkCallbackEventArgs e)
        {
            try
            {
                ArtLog.E(e.Result + ", " + e.ResultDetail);
                string result = e.Result;
                string resultDetail = e.ResultDetail;

                if (result == "SUCCESS" || result == "CANCEL")
                {
                    JObject jObject = JObject.Parse(resultDetail);
                    string count = jObject["SubscriptionCancelCount"]?.ToString();
                    string list = jObject["ProductIdOfCanceledSubscriptionList"]?.ToString();
                    ArtLog.I("SubscriptionCancelCount : " + count);
                    ArtLog.I("ProductIdOfCanceledSubscriptionList : " + list);

                    // The canceled IDs arrive as a JSON array encoded inside a string field, so
                    // they are parsed a second time.
                    JArray canceledSubscriptionList = JArray.Parse(list);
                    if(canceledSubscriptionList ==null || canceledSubscriptionList.Count == 0)
                    {
                        ArtLog.E($"canceledSubscriptionList null or count 0!");
                        return; 
                    }
                    ArtLog.I($"canceledSubscriptionList.Count : {canceledSubscriptionList.Count}");


                    // Each canceled product ID gets its own loading indicator and its own
                    // CancelSubscription sync request, with no coupon.
                    foreach (JToken item in canceledSubscriptionList)
                    {
                        string id = item.ToString();
                        ArtLog.I("item : " + item.ToString());

                        DataEventMessage showArgs = new DataEventMessage();
                        // Integer division gives a timeout value of 150 for the loading indicator.
                        showArgs.AddItem("timeOut", (int)150000/1000);
                        DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.ShowLoading, showArgs), DataManager.GetMainContext());
                        ServerManager.Instance.RequestCommand(new ServerSyncSubscriptionUserListCommand(true,id,SubsciptionType.CancelSubscription,false,null), OnUpdatedSubscriptionUserList);
                    }
                }
            }
            catch (Exception e1)
            {
                ArtLog.E(e1.Message);
            }
        }

        /// <summary>
        /// The local update and server sync run only when billingID is a known subscription and no
        /// stored subscription is currently in subscribed status. The invoice is reported to the
        /// server in every case, even when the ID is unknown or a subscription is already active.
        /// </summary>
        private void SuccessSubscibe(string billingID,string usedCouponID, string invoidID)
        {
            if (DBControl.Instance.GetSubscriptionInfo(out var list))
            {
                if (list != null && list.Exists(x => x.ID == billingID))
                {
                    var subscribeList = list.FindAll(x => x.IsSubscribedStatus());
                    ArtLog.E($"{subscribeList?.Count}");

                    if (subscribeList == null || subscribeList.Count == 0)
                    {
                        ArtLog.E("update");

                        DataManager.Instance.RequestCommand(new DataUpdateSubscriptionUserItemCommand(billingID));

                        DataEventMessage showArgs = new DataEventMessage();
                        showArgs.AddItem("timeOut", (int)150000 / 1000);
                        DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.ShowLoading, showArgs), DataManager.GetMainContext());
                        // The coupon flag is derived from the coupon ID: null or empty means no
                        // coupon, and the ID is still passed through unchanged.
                        var usingCoupon = !string.IsNullOrEmpty(usedCouponID);
                        ServerManager.Instance.RequestCommand(new ServerSyncSubscriptionUserListCommand(true, billingID, SubsciptionType.Subscription, usingCoupon, usedCouponID), OnUpdatedSubscriptionUserList);

                    }
                }
            }

            ServerManager.Instance.RequestCommand(new ServerPutDeviceSubscriptionInvoiceCommand(invoidID));
        }

        /// <summary>
        /// Reads OrderItemID, CouponId and InvoiceID from the checkout result's optional data.
        /// Missing keys become null via the null-conditional ToString.
        /// </summary>
        private void OnSubscribeEventHandler(object sender, BillingClientClosedEventArgs e)
        {
            ArtLog.I("Result : " + e.Result + " / Optional data : " + e.OptionalData);

            try
            {
                string result = e.Result;
                JObject jObject = JObject.Parse(e.OptionalData);
                string orderItemID = jObject["OrderItemID"]?.ToString();
                string usedCouponID = jObject["CouponId"]?.ToString();
                string invoiceID = jObject["InvoiceID"]?.ToString();
                // If the item ID doesn't match a stored subscription, the handler stops here, so
                // neither a status event nor a failure broadcast is sent.
                if (!DBControl.Instance.GetSubscribeByBillingID(out var subscription, orderItemID))
                {
                    ArtLog.E("");
                    return;

                }

                ArtLog.E("billingResult : " + result + ", orderItemID: " + orderItemID + ", invoidID: " + invoiceID + ", usedCouponID:" + usedCouponID);

                if (result == "SUCCESS")
                {
                    DataEventMessage dataEventMessage = new DataEventMessage();
                    dataEventMessage.AddItem("mode", DataUpdatedMode.ChangedSubscriptionStatus);
                    // The status-changed event is raised before SuccessSubscibe, so listeners are
                    // notified even if the follow-up sync is skipped.
                    DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, dataEventMessage), DataManager.GetMainContext());

                    SuccessSubscibe(orderItemID, usedCouponID, invoiceID);
                }
                else
                {
                    // Any non-SUCCESS result, including cancel, is broadcast to mobile devices
                    // with the raw result string.
                    IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastSubscriptionCheckoutFinished(orderItemID, result));
                }
            }
            catch (System.Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
        }

        /// <summary>
        /// Wraps the content ID in a one-item UserAccountInfo list and records it locally. The
        /// server sync and DoneBuyContent event follow in OnUpdatedUserAccount once that local
        /// command completes. Nothing happens if the content ID is not found.
        /// </summary>
        private void SuccessBuyContent(string ID)
        {
            ArtLog.E("buy content");
            if (DBControl.Instance.GetContentItem(out var content, ID))
            {
                UserAccountInfo user = new UserAccountInfo();
                user.ID = content.ContentID;
                List<UserAccountInfo> userList = new List<UserAccountInfo>() { user };

                ArtLog.E("DataCompleteSyncUserAccountCommand");

                DataManager.Instance.RequestCommand(new DataCompleteSyncUserAccountCommand(null, userList), OnUpdatedUserAccount);

                return;
            }

        }

        private void OnBuyContentEventHandler(object sender, BillingClientClosedEventArgs e)
        {
            ArtLog.I("Result : " + e.Result + " / Optional data : " + e.OptionalData);

            try
            {
                string result = e.Result;
                JObject jObject = JObject.Parse(e.OptionalData);
                string orderItemID = jObject["OrderItemID"]?.ToString();
                string usedCouponID = jObject["CouponId"]?.ToString();
                string invoiceID = jObject["InvoiceID"]?.ToString();

                // Maps the billing product ID back to stored content; without a match the handler
                // returns silently.
                if (!DBControl.Instance.GetContentByBillingID(out var content, orderItemID))
                {
                    ArtLog.E("");
                    return;

                }

                ArtLog.E("billingResult : " + result + ", orderItemID: " + orderItemID + ", invoidID: " + invoiceID);

                if (result == "SUCCESS")
                {
                    // On success the local purchase record is started and mobile devices are told
                    // that purchase information changed. On failure they receive the content ID
                    // with the raw result.
                    SuccessBuyContent(content.ContentID);
                    IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastPurchasedInformationUpdated());
    
                }
                else
                {
                    IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastBuyCheckoutFinished(content.ContentID, result));
             
                }
            }
            catch (System.Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
        }

        /// <summary>
        /// Runs after the local account update; it pushes the account to the server and notifies
        /// listeners that the purchase is done. The callback state is not inspected.
        /// </summary>
        private void OnUpdatedUserAccount(object state)
        {
            ArtLog.I("OnUpdatedUserAccount");
            ServerManager.Instance.RequestCommand(new ServerSyncUserAccountCommand());
            DataEventMessage dataEventMessage = new DataEventMessage();
            dataEventMessage.AddItem("mode", DataUpdatedMode.DoneBuyContent);
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, dataEventMessage), DataManager.GetMainContext());
        }


        /// <summary>
        /// A null result raises no event. Otherwise the result is cast to SubsciptionSyncResult,
        /// which throws if another type is passed, and is only logged before
        /// ChangedSubscriptionStatus is sent.
        /// </summary>
        private void OnUpdatedSubscriptionUserList(object obj)
        {
            if(obj!=null)
            {
                SubsciptionSyncResult result = (SubsciptionSyncResult)obj;
                ArtLog.I("OnUpdatedSubscribeUserDetails result:" + result);
 
                ArtLog.E("SendEvent ChangeSubscribeStatus");
                DataEventMessage dataEventMessage = new DataEventMessage();
                dataEventMessage.AddItem("mode", DataUpdatedMode.ChangedSubscriptionStatus);
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, dataEventMessage), DataManager.GetMainContext());
            }
        }

        /// <summary>
        /// Raises the same ChangedSubscriptionStatus event for any non-null result without
        /// inspecting it.
        /// </summary>
        private void OnCancelSubscription(object obj)
        {
            if(obj!=null)
            {
                ArtLog.E("SendEvent ChangeSubscribeStatus");
                DataEventMessage dataEventMessage = new DataEventMessage();
                dataEventMessage.AddItem("mode", DataUpdatedMode.ChangedSubscriptionStatus);
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, dataEventMessage), DataManager.GetMainContext());
            }
        }
    }
}
