/*
 * Holds the state of an email verification screen and connects it to the push service and server
 * requests. The constructor subscribes to the push setup and push notification events through
 * EventMediator, and Dispose removes those same two subscriptions, so an instance should be
 * disposed when its view is done. SendEmail and AccountSwitch await a RequestManager call, then
 * hand the raw response to the callback stored at call time. Push events update PushIsReady and
 * PushServiceRegId, or unwrap the notification's nested JSON, before reaching the callbacks set
 * through the two chainable Add methods; each callback is a single slot, so a later registration
 * replaces an earlier one.
 */
using System;
using System.Globalization;
using Tizen.Applications;

using CSAccount.Common_Util;

namespace CSAccount.Verification
{
    internal class EmailVerificationModel
    {
        /// <summary>
        /// Passed with each request's event constant to SSOUtil.GetUniqueEventName, so the response
        /// event names are tied to this view.
        /// </summary>
        private readonly string viewID;
        private _EventHandler sendEmailCB;
        private _EventHandler pushServiceNotiCB;
        private _EventHandler pushServiceChangeCB;
        private _EventHandler accountSwitchCB;
        public bool PushIsReady;
        public int ErrorCode;
        public string PushServiceRegId = string.Empty;
        public string Result = string.Empty;
        public string ErrorMessage = string.Empty;

        public EmailVerificationModel(string viewID)
        {
            this.viewID = viewID;
            PushIsReady = false;
            EventMediator.On(SSOEvent.EVENT_PUSH_SERVICE_NOTIFICATION_CB, OnPushServiceNotificationCB);
            EventMediator.On(SSOEvent.EVENT_PUSH_SERVICE_SETUP_CB, OnPushServiceIsReadyCB);
        }

        /// <summary>
        /// Replaces any earlier callback instead of adding to it, and returns this so registrations
        /// can be chained after construction.
        /// </summary>
        public EmailVerificationModel AddPushServiceNotificationCB(_EventHandler cb)
        {
            pushServiceNotiCB = cb;
            return this;
        }

        public EmailVerificationModel AddPushServiceStateChangeCB(_EventHandler cb)
        {
            pushServiceChangeCB = cb;
            return this;
        }

        /// <summary>
        /// async void, so callers cannot await it. The callback is stored before the await, so if
        /// calls overlap, every response goes to the most recent caller's callback.
        /// </summary>
        public async void AccountSwitch(string accountId, string userToken, _EventHandler cb)
        {
            accountSwitchCB = cb;
            string response = await RequestManager.AccountLogin(accountId, userToken,
                            SSOUtil.GetUniqueEventName(SSOEvent.EVENT_RELOGIN_CB, viewID), LoginAuthType.BYPASS_ISA, "");
            OnReLoginReady(response);
        }
        /// <summary>
        /// Same pattern as AccountSwitch. The response is parsed into Result, ErrorCode and
        /// ErrorMessage before sendEmailCB runs.
        /// </summary>
        async public void SendEmail(string regid, string state, _EventHandler cb)
        {
            SSOLogger.Start();
            sendEmailCB = cb;
            string send_result = await RequestManager.SendEmail(regid, state, SSOUtil.GetUniqueEventName(SSOEvent.EVENT_ASK_SERVER_SEND_MAIL_CB, viewID));
            OnServerSendEmailCB(send_result);
        }

        /// <summary>
        /// Removes only the two EventMediator subscriptions made in the constructor; the stored
        /// callbacks are left in place.
        /// </summary>
        public void Dispose()
        {
            EventMediator.Remove(SSOEvent.EVENT_PUSH_SERVICE_NOTIFICATION_CB, OnPushServiceNotificationCB);
            EventMediator.Remove(SSOEvent.EVENT_PUSH_SERVICE_SETUP_CB, OnPushServiceIsReadyCB);
        }

        private void OnReLoginReady(object obj)
        {
            accountSwitchCB?.Invoke(obj);
        }

        /// <summary>
        /// A missing or non-string payload counts as TIMEOUT, and any other string is taken as the
        /// registration id. The listener receives the original obj rather than cb_str, so it may
        /// receive null.
        /// </summary>
        private void OnPushServiceIsReadyCB(object obj)
        {
            // response
            string cb_str = obj as string;
            if (null == cb_str)
                cb_str = PushService.TIMEOUT;
            SSOLogger.Info("response from push : " + cb_str);
            if (PushService.TIMEOUT == cb_str)
            {
                PushIsReady = false;
            }
            else
            {
                PushIsReady = true;
                PushServiceRegId = cb_str;
            }
            pushServiceChangeCB?.Invoke(obj);
        }

        /// <summary>
        /// The payload is JSON whose content field is itself a JSON string. Only its state reaches
        /// the listener, and a null at any of the three levels drops the notification without any
        /// callback.
        /// </summary>
        private void OnPushServiceNotificationCB(object obj)
        {
            // response
            string cb_str = obj as string;
            if(null != cb_str)
            {
                SSOLogger.Info("response from push : " + cb_str);
                PushResponse pr = Json_Util.Deserialize<PushResponse>(cb_str);
                if(null != pr)
                {
                    SSOLogger.Info("PushResponse Content : " + pr.content);
                    PushResultContent rc = Json_Util.Deserialize<PushResultContent>(pr.content);
                    if(null != rc)
                    {
                        SSOLogger.Info("Content state : " + rc.state);
                        pushServiceNotiCB?.Invoke(rc.state);
                    }
                }
            }
        }

        private void OnServerSendEmailCB(object obj)
        {
            SSOLogger.Start();
            // response
            string cb_str = obj as string;
            if (null != cb_str)
            {
                SSOLogger.Info("response from server : " + cb_str);
                try
                {
                    // Result is set to "fail" before the null check, so an unparsable response
                    // reads as failure. ErrorCode and ErrorMessage change only on a "fail" stat
                    // that carries an error object, and otherwise keep earlier values. For
                    // example, Stat "fail" with Code "1234" gives ErrorCode 1234. A non-numeric
                    // code makes Int32.Parse throw, and the catch below leaves Result as "fail".
                    SSOServerResponse.RestResponse rr = SSOServerResponse.RestResponse.GetResult(cb_str);
                    Result = "fail";
                    if (null != rr)
                    {
                        Result = rr.Stat;
                        if ("fail" == Result && null != rr.Error)
                        {
                            ErrorCode = Int32.Parse(rr.Error.Code, CultureInfo.InvariantCulture);
                            ErrorMessage = rr.Error.Msg;
                        }
                    }
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.GetType().ToString());
                    Result = "fail";
                }
            }
            // Runs even for a non-string response. In that case Result still holds the value from
            // the previous call.
            sendEmailCB?.Invoke(obj);
        }

    }
}
