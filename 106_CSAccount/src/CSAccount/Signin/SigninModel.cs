/*
 * Sends sign-in, term-agreement and password-reset requests through RequestManager, tagging each
 * with an event name built from this model's view ID. Login and AgreeTerms store the caller's
 * callback in one shared field, then both pass the reply to OnLoginCheckingCB, which fills the
 * public result fields and invokes that callback. Starting a second request before the first
 * returns replaces the callback the first will use. ResetPassword handles its own reply.
 */
using CSAccount.Common_Util;
using static CSAccount.Common_Util.SSOServerResponse;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CSAccount.Signin
{
    delegate void OnLoginCB(string result, string userCountryCode, string terms);

    internal class SigninModel
    {
        private readonly string viewID;

        public string Result;
        public int ErrorCode;
        public string ErrorMessage;
        public UserLoginResponse LoginResponse;
        public RestResponse ResetResponse;

        private OnLoginCB loginCB;

        public SigninModel(string viewID)
        {
            this.viewID = viewID;
        }

        /// <summary>
        /// Calls cb with the raw response only when it parses into a RestResponse; empty,
        /// network-error and unparsable replies all give cb the unknown-error constant.
        /// </summary>
        public async void ResetPassword(string accountId, _EventHandler cb)
        {
            String response = await RequestManager.ResetPassword(accountId, SSOUtil.GetUniqueEventName(SSOEvent.EVENT_RESETPASSWORD, viewID));
            if (String.IsNullOrEmpty(response) || Common_Data.HTTPREQUEST_NETWORKERROR.Equals(response))
            {
                cb?.Invoke(Common_Data.HTTPREQUEST_UNKNOWERROR);
                return;
            }
            ResetResponse = ResponseBase<RestResponse>.GetResult(response);
            if (ResetResponse == null)
            {
                cb?.Invoke(Common_Data.HTTPREQUEST_UNKNOWERROR);
            }
            else
            {
                cb?.Invoke(response);
            }
        }

        public async void Login(string body, OnLoginCB cb, string userCountryCode = "", string terms = "")
        {
            loginCB = cb;
            String response = await RequestManager.AccountLoginV4WithPassword(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_LOGIN, viewID), body, userCountryCode, terms);
            OnLoginCheckingCB(response, userCountryCode, terms);
        }

        public async void AgreeTerms(string id, string password, string eventCode, OnLoginCB cb)
        {
            loginCB = cb;
            // Maps the event code to the term type the server receives, so "202" sends "tnc"; any
            // other code returns with no request and no callback.
            Dictionary<string, string> termTypeMap = new Dictionary<string, string>() { { "201", "all" }, { "202", "tnc" }, { "203", "PP" } };
            if (termTypeMap.TryGetValue(eventCode, out string term))
            {
                string response = await RequestManager.AgreeTerms(id, password, LoginAuthType.NORMAL, term, SSOUtil.GetUniqueEventName(SSOEvent.EVENT_LOGIN, viewID));
                OnLoginCheckingCB(response, string.Empty, string.Empty);
            }
        }

        private void OnLoginCheckingCB(string response, string userCountryCode, string terms)
        {
            SSOLogger.Info("response from server, length : " + (response?.Length ?? 0));
            // A null or empty response invokes no callback at all.
            if (!string.IsNullOrEmpty(response))
            {
                try
                {
                    LoginResponse = ResponseBase<UserLoginResponse>.GetResult(response);
                    // Defaults to "fail" so a reply that parses to null still reads as a failure.
                    Result = "fail";
                    if (LoginResponse != null)
                    {
                        Result = LoginResponse.Stat;
                        if ("fail".Equals(Result))
                        {
                            // ErrorCode and ErrorMessage are set only here, so on success they
                            // keep the values from an earlier call; a non-numeric code throws into
                            // the catch below.
                            if (LoginResponse.Error != null)
                            {
                                ErrorCode = int.Parse(LoginResponse.Error.Code, CultureInfo.InvariantCulture);
                                ErrorMessage = LoginResponse.Error.Msg;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.GetType().ToString());
                    Result = "fail";
                }
                // Receives the raw response rather than Result; callers read the parsed fields
                // from this model.
                loginCB?.Invoke(response, userCountryCode, terms);
            }
        }
    }
}
