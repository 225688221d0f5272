/*
 * Keeps the state behind the two-factor pages and wraps four server calls: password reset, sending
 * a 2FA message, fetching the user's phones, and code verification through a login request. Each
 * async void method awaits RequestManager with an event name made unique by viewID and parses the
 * response into its own property. The three 2FA calls copy Stat into Result and, on "fail", the
 * error code and message. A null or empty response ends the method with no callback, and otherwise
 * the raw response goes to the callback. Result, ErrorCode and ErrorMessage are shared by these
 * calls, and nothing clears the error fields after a success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CSAccount.Common_Util;

namespace com.quavilor.tv.CSAccount.SSO2FA
{
    using static global::CSAccount.Common_Util.SSOServerResponse;
    using static global::CSAccount.Common_Util.CommonDefines;

    public class SSO2FAModel
    {
        /// <summary>
        /// Passed to SSOUtil.GetUniqueEventName with each request's event constant.
        /// </summary>
        private readonly string viewID;

        public string Result { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public Get2FAPhoneResponse UserPhoneResponse { get; set; }

        public Send2FAMessageResponse SendResponse { get; set; }

        public UserLoginResponse LoginResponse { get; set; }

        public RestResponse ResetResponse { get; set; }

        /// <summary>
        /// A successful GetPhoneList replaces it with a new list, and GetPhoneAuthConfigId reads it
        /// by position.
        /// </summary>
        public List<PhoneInfo> UserPhoneList = new List<PhoneInfo>();

        public SSO2FAModel(string viewID)
        {
            this.viewID = viewID;
        }

        public string GetPhoneAuthConfigId(int index)
        {
            SSOLogger.Start($"{index}");
            // With two phones, index 0 or 1 returns that entry's ConfigID, while index 2, -1 or an
            // empty list returns string.Empty rather than throwing.
            if (UserPhoneList.Count > 0 && index >= 0 && index < UserPhoneList.Count)
            {
                return UserPhoneList[index].ConfigID;
            }

            return string.Empty;
        }


        /// <summary>
        /// Being async void, it cannot be awaited, so the callback is the only sign that it
        /// finished. Unlike the other requests it leaves Result and the error fields untouched.
        /// </summary>
        public async void ResetPassword(string accountId, _EventHandler cb)
        {
            string response = await RequestManager.ResetPassword(accountId, SSOUtil.GetUniqueEventName(SSOEvent.EVENT_RESETPASSWORD, viewID));
            SSOLogger.Info("res : " + response);

            if (!string.IsNullOrEmpty(response))
            {
                try
                {
                    ResetResponse = ResponseBase<RestResponse>.GetResult(response);
                    cb?.Invoke(response);
                }
                catch (Exception excep)
                {
                    SSOLogger.Err(excep.Message + " " + excep.StackTrace);
                    // On a parse failure the callback gets Common_Data.HTTPREQUEST_UNKNOWERROR
                    // instead of the raw response.
                    cb?.Invoke(Common_Data.HTTPREQUEST_UNKNOWERROR);
                }
            }
        }

        public async void MessageSend(bool isDevice, string accountId, string authConfigId, _EventHandler cb)
        {
            // isDevice chooses Auth2FAType.Device, and false chooses Auth2FAType.Phone.
            string response = await RequestManager.Send2FAMessage(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_2FAMESSAGE_SEND, viewID), accountId, isDevice ? Auth2FAType.Device : Auth2FAType.Phone, authConfigId);
            if (!string.IsNullOrEmpty(response))
            {
                SSOLogger.Info("response from server : " + response);
                try
                {
                    SendResponse = ResponseBase<Send2FAMessageResponse>.GetResult(response);
                    // Preset to "fail" so a null parse result counts as a failure.
                    Result = "fail";
                    if (SendResponse != null)
                    {
                        Result = SendResponse.Stat;
                        if ("fail".Equals(Result) && SendResponse.Error != null)
                        {
                            // A non-numeric code makes int.Parse throw. The catch then sets Result
                            // to "fail", and ErrorMessage keeps its earlier value.
                            ErrorCode = int.Parse(SendResponse.Error.Code, CultureInfo.InvariantCulture);
                            ErrorMessage = SendResponse.Error.Msg;
                        }
                    }
                }
                catch (Exception excep)
                {
                    SSOLogger.Err(excep.GetType() + "");
                    Result = "fail";
                }

                // Runs after Result is settled, whether parsing succeeded or threw.
                cb?.Invoke(response);
            }
        }

        public async void GetPhoneList(string accountId, _EventHandler cb)
        {
            string response = await RequestManager.GetUserPhoneNumber(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_USERPHONE_GET, viewID), accountId);

            if (!string.IsNullOrEmpty(response))
            {
                SSOLogger.Info("response from server : " + response);
                try
                {
                    UserPhoneResponse = ResponseBase<Get2FAPhoneResponse>.GetResult(response);
                    Result = "fail";
                    if (UserPhoneResponse != null)
                    {
                        Result = UserPhoneResponse.Stat;
                        // Any Stat other than "fail" takes the success branch below.
                        if ("fail".Equals(Result))
                        {
                            if (UserPhoneResponse.Error != null)
                            {
                                ErrorCode = int.Parse(UserPhoneResponse.Error.Code, CultureInfo.InvariantCulture);
                                ErrorMessage = UserPhoneResponse.Error.Msg;
                            }
                        }
                        else
                        {
                            SSOLogger.Info("Get phone number succeeded");
                            // Clear empties the old list object before the field points to the new
                            // one, so any code still holding the old reference sees it empty.
                            UserPhoneList.Clear();
                            UserPhoneList = UserPhoneResponse.GetPhoneList();
                        }
                    }
                }
                catch (Exception excep)
                {
                    SSOLogger.Err($"{excep.GetType()}");
                    Result = "fail";
                }

                cb?.Invoke(response);
            }
        }

        /// <summary>
        /// body, countryCode and termsAgree go unchanged to the login request, and the parsed reply
        /// lands in LoginResponse.
        /// </summary>
        public async void CodeVerify(string body, string countryCode, string termsAgree, _EventHandler cb)
        {
            string response = await RequestManager.AccountLoginV4WithPassword(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_2FA_VERIFY, viewID), body, countryCode, termsAgree);

            if (!string.IsNullOrEmpty(response))
            {
                try
                {
                    LoginResponse = ResponseBase<UserLoginResponse>.GetResult(response);
                    Result = "fail";
                    if (LoginResponse != null)
                    {
                        Result = LoginResponse.Stat;
                        if ("fail".Equals(Result) && LoginResponse.Error != null)
                        {
                            ErrorCode = int.Parse(LoginResponse.Error.Code, CultureInfo.InvariantCulture);
                            ErrorMessage = LoginResponse.Error.Msg;
                        }
                    }
                }
                catch (Exception excep)
                {
                    SSOLogger.Err(excep.GetType().ToString());
                    Result = "fail";
                }

                // Callers should check Result before reading ErrorCode or ErrorMessage, because
                // those keep values from earlier failed calls.
                cb?.Invoke(response);
            }
        }
    }
}
