/*
 * Handles a mobile request to buy a content item. It reads content_id from the request, then runs
 * a chain of checks, each of which sends its own error code and stops. Only when all checks pass
 * does it reply with the common response plus the content_id.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileBuyContentCommand : MobileArtCommandBase
    {
        public MobileBuyContentCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileBuyContentCommand Execute");
            string contentID = string.Empty;

            try
            {
                ArtLog.I("Message Received data " + Data);
                JObject jObject = JObject.Parse(Data);
                contentID = jObject["content_id"]?.ToString();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            // The checks run in a fixed order: parse, buy support, SSO login, running billing app,
            // then content lookup and purchase. A request that fails several of them reports only
            // the first.
            if (!Config.IsSupportToBuyContent())
            {
                ArtLog.E("################ NOT SUPPORT TO BUY CONTENT ################## MOBILE ERROR ###################");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }

            if (!SSOControl.Instance.IsSSOLoginStatus())
            {
                ArtLog.E("SSO is not login yet");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SSO_REQUIRED, RequestID, Data);
                return;
            }

            // A purchase is refused while the billing application is already running, and this is
            // reported as a checkout in progress.
            if (ApplicationManager.IsRunning("com.quavilor.tv.CSBilling"))
            {
                ArtLog.E("Checkout in progress");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.CHECKOUT_IN_PROGRESS, RequestID, Data);
                return;
            }

            // An empty id, an unknown content item and a failed BuyContent call all produce the
            // same TEMPORARILY_UNAVAILABLE error. Because of short-circuiting, BuyContent is only
            // called once the item has been found.
            if (string.IsNullOrEmpty(contentID) ||
                !DataContent.Instance.GetContentItem(out var content, contentID) ||
                !BillingControl.Instance.BuyContent(content))
            {
                ArtLog.E("TEMPORARILY_UNAVAILABLE");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                return;
            }

            JObject response = GetCommonResponse();
            response["content_id"] = contentID;
            string sendData = response.ToString();
            ArtLog.I("sendMessage : " + sendData);
            IoTServerControl.Instance.Send(sendData);
        }

        public override string ToString()
        {
            return "MobileBuyContentCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
