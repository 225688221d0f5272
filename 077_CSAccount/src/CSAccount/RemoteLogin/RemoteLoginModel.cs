/*
 * Wraps the server calls for remote login: fetching a user code and polling whether the login has
 * completed, in a plain or pre-atoken variant. Responses come back through private handlers that
 * invoke the callback stored by the latest call. The two polling methods share one in-flight flag
 * and one network-error counter. After more than three network errors an internal-error event
 * named from viewID is raised instead of a callback.
 */
using System;
using System.Threading.Tasks;
using CSAccount.Common_Util;
using static CSAccount.Common_Util.SSOServerResponse;

namespace CSAccount.RemoteLogin
{

    class RemoteLoginModel
    {
        readonly string viewID;
        /// <summary>
        /// In-flight guard for status polling: false while a check request is pending, so
        /// overlapping checks are dropped. It starts true and is set back to true when a response
        /// arrives or a new user code is requested.
        /// </summary>
        private bool hasLoginStatusCheckingResponse = true;
        private string currentTrxCode = string.Empty;
        private _EventHandler getUserAuthCodeCB;
        private _EventHandler loginStatusUpdateCB;
        private _EventHandler loginCheckCB;
        private int checkLoginErrorCount;
        private RemoteLoginUserCodeResponse userCodeResponse;

        public RemoteLoginModel(string viewID)
        {
            this.viewID = viewID;
            checkLoginErrorCount = 0;
        }

        private async Task<string> GetUserCodeRequest(string eventName, string cancelToken = "")
        {
            SSOLogger.Start();
            // The DeviceInfo flag selects which RequestManager endpoint is used; both return the
            // raw response string.
            if (DeviceInfo.UsingPreAtoken)
            {
                return await RequestManager.RemoteLoginUserCodeWithPreAtoken(eventName, cancelToken);
            }
            else
            {
                return await RequestManager.GetRemoteLoginUserCode(eventName, cancelToken);
            }
        }

        public async void GetUserAuthCode(_EventHandler cb)
        {
            SSOLogger.Start();
            getUserAuthCodeCB = cb;
            hasLoginStatusCheckingResponse = true;
            var response = await GetUserCodeRequest(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_UERCODE_GET, viewID));
            OnUserCodeGetCB(response);
        }

        public async void GetUserAuthCode(string eventName, _EventHandler cb)
        {
            SSOLogger.Start();
            getUserAuthCodeCB = cb;
            hasLoginStatusCheckingResponse = true;
            // The event name doubles as the cancel token, so CancelGetUserAuthCode with the same
            // name can stop this request.
            var response = await GetUserCodeRequest(eventName, eventName);
            OnUserCodeGetCB(response);
        }

        public void CancelGetUserAuthCode(string eventName)
        {
            RequestManager.StopRestAPIRequest(eventName);
        }

        public async void CheckRemoteLoginStatus(string trxCode, _EventHandler cb)
        {
            loginCheckCB = cb;
            currentTrxCode = trxCode;
            // A call made while a check is pending still replaces the callback and trxCode, but
            // sends no request.
            if (hasLoginStatusCheckingResponse)
            {
                hasLoginStatusCheckingResponse = false;
                string response = await RequestManager.RemoteLoginStateChecking(trxCode);
                OnLoginCheckingCB(response);
            }
        }

        public async void CheckRemoteLoginStatusWithPreAtoken(string trxCode, _EventHandler cb)
        {
            loginStatusUpdateCB = cb;
            currentTrxCode = trxCode;
            if (hasLoginStatusCheckingResponse)
            {
                hasLoginStatusCheckingResponse = false;
                string response = await RequestManager.RemoteLoginStatusWithPreAtoken(trxCode);
                OnStatusCheckingCB(response);
            }
        }

        private void OnUserCodeGetCB(string response)
        {
            SSOLogger.Start("response from server : " + response);
            if (!string.IsNullOrEmpty(response))
            {
                // Preset to a failure result so that if parsing throws, the callback still
                // receives an object with Stat "fail". An empty or null response invokes no
                // callback at all.
                userCodeResponse = new RemoteLoginUserCodeResponse() { Stat = "fail" };
                try
                {
                    userCodeResponse = ResponseBase<RemoteLoginUserCodeResponse>.GetResult(response);
                    // Clamps the interval, e.g. a server value of 500 becomes 2000; a null parse
                    // result skips the clamp and is passed to the callback as null.
                    if (userCodeResponse != null && userCodeResponse.PollingMsec < 2000)
                    {
                        userCodeResponse.PollingMsec = 2000; // set 2 second as minum polling time
                    }
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.Message + " " + e.StackTrace);
                }
                getUserAuthCodeCB?.Invoke(userCodeResponse);
            }
        }

        private void OnLoginCheckingCB(string response)
        {
            SSOLogger.Start();
            hasLoginStatusCheckingResponse = true;
            if (Common_Data.HTTPREQUEST_NETWORKERROR == response)
            {
                checkLoginErrorCount++;
                SSOLogger.Info(String.Format("checkLoginErrorCount : {0}", checkLoginErrorCount));
                // The counter is reset only after triggering or in Dispose, not on success, so the
                // event fires on the fourth network error since the last reset. Errors one to
                // three invoke nothing and wait for the next poll.
                if (checkLoginErrorCount > 3)
                {
                    EventMediator.Trigger(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_HANDLE_INTERNAL_ERROR, viewID), response);
                    checkLoginErrorCount = 0;
                    return;
                }
            }
            else
            {
                // Any non-network-error response, success or failure, goes to the callback
                // unparsed.
                loginCheckCB?.Invoke(response);
            }
        }

        private void OnStatusCheckingCB(string response)
        {
            SSOLogger.Info("response from server : " + response);
            hasLoginStatusCheckingResponse = true;
            if (Common_Data.HTTPREQUEST_NETWORKERROR == response)
            {
                checkLoginErrorCount++;
                SSOLogger.Info(String.Format("checkLoginErrorCount : {0}", checkLoginErrorCount));
                if (checkLoginErrorCount > 3)
                {
                    EventMediator.Trigger(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_HANDLE_INTERNAL_ERROR, viewID), response);
                    checkLoginErrorCount = 0;
                    return;
                }
            }
            else
            {
                // Unlike the plain check, the response is parsed here and the callback fires only
                // when Stat is "ok", receiving the polled trxCode rather than the response.
                var result = ResponseBase<RestResponse>.GetResult(response);
                if (result != null && result.Stat == "ok")
                {
                    loginStatusUpdateCB?.Invoke(currentTrxCode);
                }
            }
        }

        /// <summary>
        /// Only resets the error counter; stored callbacks and pending requests are left as they
        /// are.
        /// </summary>
        public void Dispose()
        {
            checkLoginErrorCount = 0;
        }
    }
}
