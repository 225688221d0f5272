/*
 * Wraps the account service's HTTP endpoints and the local SSO account store behind static and
 * instance calls. Server calls build a header dictionary and a form or XML body, send it through
 * SSOOpenAPI's sync or callback methods, and many then pass the reply to CheckRequestAbnormal,
 * which turns a cancel, or a network error tied to a view, into a null result. Local store calls
 * serialize a command object to JSON and hand it to the platform's DoAccountAction through
 * reflection in SSODoAction. Account switching and password checks go through the Sso service with
 * callbacks that CommonCB re-posts onto the UI task scheduler. LoginInfoBody builds the login
 * request bodies, and GetRecommendEmailList fills shared suggestion lists in SSOUtil, falling back
 * to a packaged JSON file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.TV.Service.Sso;
using System.Linq;

namespace CSAccount.Common_Util
{
    public sealed class RequestManager
    {
        /// <summary>
        /// Holds the credentials and second-factor values for one login attempt and turns them into
        /// form-encoded request bodies; each builder starts from DefaultLoginInfoBody and appends
        /// the fields for one second-factor method.
        /// </summary>
        public class LoginInfoBody
        {
            public string AccountId { get; set; } = string.Empty;
            public string Password { get; set; }= string.Empty;
            public String Type2FA { get; set; } = string.Empty;
            public String AuthConfigId { get; set; } = string.Empty;
            public String AuthToken { get; set; } = string.Empty;
            public String SmsCode { get; set; } = string.Empty;
            public String PushCode { get; set; } = string.Empty;
            public String BackupCode { get; set; } = string.Empty;

            public bool IsCheck2FA { get; set; }
            public bool IsSupportPush { get; set; }
            public bool IsregisterDevice { get; set; }

            public LoginInfoBody()
            {
            }

            /// <summary>
            /// Only the account id and the derived password are URL-encoded. The plain password is
            /// never sent: it is replaced by the PBKDF2-HMAC-SHA256 string computed from Password
            /// with AccountId as the second argument, so changing the account id changes the sent
            /// value even for the same password. Both 2FA flags are always sent as Y, whatever
            /// IsCheck2FA or IsSupportPush hold.
            /// </summary>
            public string DefaultLoginInfoBody()
            {
                string strBody =
                    "userid=" + SSOUtil.UrlEncode(AccountId)
                    + "&password=" + SSOUtil.UrlEncode(SSOStringEncryptor.GetPBKDF2WithHMacSHA256(Password, AccountId))
                    + "&bom_model=" + DeviceInfo.ModelID
                    + "&check_2factor_authentication=Y"
                    + "&require_2factor_push=Y";

                return strBody;
            }

            /// <summary>
            /// Adds the SMS second-factor fields to the default body. Type2FA, AuthConfigId,
            /// AuthToken and SmsCode are appended as stored, without encoding. Example:
            /// IsregisterDevice true ends the body with "&amp;isregistertrusteddevice=Y", false
            /// with "=N".
            /// </summary>
            public string LoginInfoBodyWithSMS()
            {
                string strBody = DefaultLoginInfoBody()
                    + "&2factortype=" + Type2FA
                    + "&authenticateConfigurationID=" + AuthConfigId
                    + "&authenticatetoken=" + AuthToken
                    + "&smscode=" + SmsCode
                    + "&isregistertrusteddevice=" + (IsregisterDevice ? "Y" : "N");

                return strBody;

            }
            /// <summary>
            /// Push-approval variant: same as the SMS body, but it carries PushCode in place of
            /// SmsCode and sends no authenticateConfigurationID.
            /// </summary>
            public string LoginInfoBodyWithDevice()
            {
                string strBody = DefaultLoginInfoBody()
                    + "&2factortype=" + Type2FA
                    + "&authenticatetoken=" + AuthToken
                    + "&pushcode=" + PushCode
                    + "&isregistertrusteddevice=" + (IsregisterDevice ? "Y" : "N");

                return strBody;
            }

            /// <summary>
            /// Backup-code variant: carries no authenticate token and no configuration id, only the
            /// type, the backup code and the trusted-device flag.
            /// </summary>
            public string LoginInfoBodyWithBackUpCode()
            {
                string strBody = DefaultLoginInfoBody()
                    + "&2factortype=" + Type2FA
                    + "&backupcode=" + BackupCode
                    + "&isregistertrusteddevice=" + (IsregisterDevice ? "Y" : "N");

                return strBody;
            }

            /// <summary>
            /// Holds only the account id, the two flags and the 2FA type, so the password and
            /// one-time codes stay out of any log that prints this object.
            /// </summary>
            public override string ToString()
            {
                return String.Format("accountId: {0} IsCheck2FA : {1} IsSupportPush: {2} Type2FA : {3}"
                    , AccountId, IsCheck2FA, IsSupportPush, Type2FA);
            }
        }

        /// <summary>
        /// Event payload carrying a raw server reply and an optional numeric code.
        /// </summary>
        public class RequestAPICallbackEventArgs : EventArgs
        {
            private readonly string result;
            private readonly int returnCode;

            /// <summary>
            /// ReturnCode stays 0 when this constructor is used, so a 0 code does not by itself
            /// show that a code was ever supplied.
            /// </summary>
            public RequestAPICallbackEventArgs(string result)
            {
                this.result = result;
            }

            public RequestAPICallbackEventArgs(string result, int returnCode)
            {
                this.result = result;
                this.returnCode = returnCode;
            }

            public string Result
            {
                get { return result; }
            }

            public int ReturnCode
            {
                get { return returnCode; }
            }
        }


        /// <summary>
        /// Single shared instance created when the type is first used; the instance methods
        /// (AccountSwitch, AccountSwitchWithToken, VerifySSOPassword) are reached through Instance.
        /// </summary>
        private static readonly RequestManager instance = new RequestManager();

        private long requestCBReceiveTime;

        public RequestManager()
        {
            SSOLogger.Info("Constructor");
        }

        public static RequestManager Instance
        {
            get
            {
                return instance;
            }
        }
        public long RequestCBReceiveTime
        {
            get
            {
                return requestCBReceiveTime;
            }
        }

        /// <summary>
        /// Cancels an in-flight request by the token that was handed to SSOOpenAPI when it was
        /// started, for example the cancelToken given to GetRemoteLoginUserCode.
        /// </summary>
        public static void StopRestAPIRequest(string token)
        {
            SSOOpenAPI.CancelHttpRequest(token);
        }

        //WS01
        public static async Task<string> AgreeTerms(string id, string auth, LoginAuthType loginType, string terms, string callbackEventName)
        {
            Dictionary<string, string> headParams = new Dictionary<string, string>();
            // The enum's integer value goes into the login_type header, and the same enum value
            // decides below whether the credential is sent as password or auth_code.
            headParams.Add("login_type", string.Format("{0}", (int)loginType));
            string requestBody = "userid=" + HttpUtility.UrlEncode(id);
            requestBody += (loginType == LoginAuthType.ISSO_LOGIN_AUTH_PASSWD ? "&password=" : "&auth_code=") + HttpUtility.UrlEncode(auth);
            // Terms are appended verbatim while the id and credential are URL-encoded; data
            // collection consent is always sent as Y.
            requestBody += "&terms=" + terms;
            requestBody += "&dataCollectionAccepted=Y";
            requestBody += "&bom_model=" + DeviceInfo.ModelID;

            SSOLogger.Info("AgreeTerms ：  terms=" + terms);

            string result = await SSOOpenAPI.PutSync(headParams, Common_Data.AGREE_TERMS_URL, requestBody);
            // A null return means the reply was a cancel or a network error already handed to the
            // view's error handler; any other reply, server errors included, is returned for the
            // caller to parse.
            if (CheckRequestAbnormal(callbackEventName, result))
            {
                return null;
            }
            return result;
        }

        //WS02
        public static async Task<string> UpdateUserInfoInServer(SSOServerResponse.UserInfoV4Response userInfo, string userToken, string callbackEventName)
        {
            SSOLogger.Start();
            Dictionary<string, string> headParams = new Dictionary<string, string>();
            headParams.Add("AuthToken", userToken);
            // Only the two name fields are URL-encoded; the other fields are appended as their
            // string forms. The whole body is logged on the next step.
            string requestBody = "familyName=" + HttpUtility.UrlEncode(userInfo.LastName);
            requestBody += "&givenName=" + HttpUtility.UrlEncode(userInfo.FirstName);
            requestBody += "&birthDate=" + userInfo.Birthday;
            requestBody += "&emailReceiveYNFlag=" + userInfo.EmailReceiveYNFlag;
            requestBody += "&profileIdx=" + userInfo.ProfileIdx;
            requestBody += "&personalAuthentication=" + userInfo.PersonalAuth;

            SSOLogger.Info("UpdateUserInfoInServer: " + requestBody);

            string result = await SSOOpenAPI.PutSync(headParams, Common_Data.UPDATEINFO_URL, requestBody);
            if (CheckRequestAbnormal(callbackEventName, result))
            {
                return null;
            }
            return result;
        }
        //WS03
        public static async void GetRecommendEmailList()
        {
            SSOLogger.Start();
            try
            {
                string returnString;
                string atoken = DeviceInfo.Atoken;
                // The same token goes into both the SToken and AToken headers; when
                // DeviceInfo.UsingPreAtoken is set the pre-token replaces the regular one in both.
                if (DeviceInfo.UsingPreAtoken)
                {
                    atoken = DeviceInfo.PreAtoken;
                }
                Dictionary<string, string> headParams = new Dictionary<string, string>
                {
                    { "SToken", atoken},
                    { "AToken", atoken }
                };

                string url = Common_Data.RQEUST_EMAIL_LIST_URL + DeviceInfo.CountryCode;

                // The timestamp is whole milliseconds: the UTC tick count minus the fixed
                // constant, divided by TicksPerMillisecond (10000). Example: a difference of
                // 25,000,000 ticks gives "2500".
                url += "?" + "modelid=" + DeviceInfo.ModelID
                    + "&" + "countrycode=" + DeviceInfo.CountryCode
                    + "&" + "firmcode=" + DeviceInfo.InfoLinkVersion
                    + "&" + "timestamp=" + ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / TimeSpan.TicksPerMillisecond).ToString();
                returnString = await SSOOpenAPI.GetSync(headParams, url,false);
                SSOLogger.Info(returnString);
                SSOServerResponse.EmailListResponse emailListResponse = null;
                // A null or empty reply skips both the server parse and the local fallback, so
                // emailListResponse stays null and neither list is touched.
                if (!string.IsNullOrEmpty(returnString))
                {
                    if (returnString != Common_Data.HTTPREQUEST_NETWORKERROR)
                    {
                        // WS03
                        emailListResponse = SSOServerResponse.EmailListResponse.GetResult(returnString);
                    }

                    // Falls back to the packaged RecommendEmailList.json, keyed by country code,
                    // when the reply was a network error, did not parse, or had a stat other than
                    // "ok". If the country has no entry, emailListResponse stays null.
                    if ((emailListResponse == null) || (emailListResponse.stat != "ok"))
                    {
                        // 서버응답 구리면 로컬파일 읽어온다.
                        SSOLogger.Info("Try to get recommend email list in local file");
                        string filePath = Common_Data.PKG_PATH + "/res/RecommendEmailList.json";
                        string fileContent = File.ReadAllText(filePath);
                        Dictionary<string, SSOServerResponse.EmailListRsp> localEmailListJson = Json_Util.Deserialize<Dictionary<string, SSOServerResponse.EmailListRsp>>(fileContent);
                        if (localEmailListJson != null)
                        {
                            localEmailListJson.TryGetValue(DeviceInfo.CountryCode, out SSOServerResponse.EmailListRsp localEmailListJsonValue);

                            if (localEmailListJsonValue != null)
                            {
                                SSOLogger.Info(string.Format("{0} {1}", DeviceInfo.CountryCode, localEmailListJsonValue.rsp));
                                emailListResponse = localEmailListJsonValue.rsp;
                            }
                        }
                    }
                }

                if (emailListResponse != null)
                {
                    // RecommendEmailList is replaced with a new list whenever any response is
                    // available, so an empty domains array leaves it empty rather than keeping
                    // older entries.
                    SSOUtil.RecommendEmailList = new List<string>();

                    if ((emailListResponse.domains != null) && (emailListResponse.domains.Count > 0))
                    {
                        foreach (SSOServerResponse.EmailListDomain domain in emailListResponse.domains)
                        {
                            SSOLogger.Info(string.Format("{0}", domain));
                            SSOUtil.RecommendEmailList.Add(domain.name);
                        }
                    }

                    if ((emailListResponse.cntr_domains != null) && (emailListResponse.cntr_domains.Count > 0))
                    {
                        // CntrDomainsList is replaced only when cntr_domains has entries;
                        // otherwise the previous list is kept as it is.
                        SSOUtil.CntrDomainsList = new List<string>();

                        foreach (SSOServerResponse.EmailListDomain domain in emailListResponse.cntr_domains)
                        {
                            SSOLogger.Info(string.Format("{0}", domain));
                            SSOUtil.CntrDomainsList.Add(domain.name);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(String.Format("{0} ::: {1} ::: {2}", e.GetType(), e.Message, e.StackTrace));
            }
        }

        //SPS04
        public static void GetUserInfo(AccountInfo.Account account, SSOOpenAPI.ServerCallBack callback)
        {
            SSOLogger.Start();
            if (account == null || account.UserToken == null || account.UserToken.Length == 0)
            {
                SSOLogger.Err("No Account Signin from SSO Wrapper");
                callback(string.Empty, Common_Data.ACCOUNTINFO_PARSEERROR, 0);
                return;
            }
            Dictionary<string, string> headParams = new Dictionary<string, string>
                {
                    { "GUID", account.GUID },
                    { "userauth_token", account.UserToken }
                };
            SSOOpenAPI.Get(headParams, Common_Data.GETUSERINFO_URL, callback);
        }

        //SPS04 return result instead give callback
        public static async Task<string> GetUserInfoSync(AccountInfo.Account account)
        {
            SSOLogger.Start();
            if (account == null || account.UserToken == null || account.UserToken.Length == 0)
            {
                SSOLogger.Err("No Account Signin from SSO Wrapper");
                return Common_Data.ACCOUNTINFO_PARSEERROR;
            }

            Dictionary<string, string> headParams = new Dictionary<string, string>
            {
                { "GUID", account.GUID },
                { "userauth_token", account.UserToken }
            };

            string response = await SSOOpenAPI.GetSync(headParams , Common_Data.GETUSERINFO_URL);
            return response;
        }
        public static async Task<string> ResetPassword(string accountId, string callbackEventName)
        {
            SSOLogger.Start();
            // The account id goes into the query string URL-encoded; the request carries no
            // headers.
            string url = Common_Data.RESETPASSWD_URL + "?email=" + SSOUtil.UrlEncode(accountId);

            string result = await SSOOpenAPI.GetSync(null, url);
            if (CheckRequestAbnormal(callbackEventName, result))
            {
                return null;
            }
            return result;
        }

        public static async Task<string> SendEmail(string regId, string state, string callbackEventName)
        {
            SSOLogger.Start();
            // Header values are fixed literals sent as given; only SppAppId comes from
            // configuration.
            Dictionary<string, string> headParams = new Dictionary<string, string>
            {
                { "SppAppId", Common_Data.PUSHAPPID },
                { "ClientOSVersion", "5.500" },
                { "PackageVersion", "3.200" }
            };

            // Reads the user token from AccountInfo.LoginAccount, so a signed-in account must be
            // set before this is called. The log line that follows leaves out the DUID and the
            // token.
            var body = "regId=" + regId + "&duid=" + DeviceInfo.DUID + "&state=" + state + "&userauth_token=" + AccountInfo.LoginAccount.UserToken;

            SSOLogger.Info("SendEmail: regId=" + regId + "&state=" + state);

            string result = await SSOOpenAPI.PostSync(headParams, Common_Data.EMAILVERIFICATION_URL, body);
            if (CheckRequestAbnormal(callbackEventName, result))
            {
                return null;
            }
            return result;
        }

        //WS05 GetRemoteLoginUserCode
        public static async Task<string> GetRemoteLoginUserCode(string callbackEventName, string cancelToken = "")
        {

            SSOLogger.Start();

            // The true argument and cancelToken are passed to GetSync so that the same token can
            // be given to StopRestAPIRequest. Event names containing EVENT_REMOGELOGIN are skipped
            // by CheckRequestAbnormal's network-error branch, so such callers get the
            // network-error string back rather than null.
            string returnString = await SSOOpenAPI.GetSync(null, Common_Data.REMOTELOGIN_USERCODE_URL, true, cancelToken);

            if (CheckRequestAbnormal(callbackEventName, returnString))
            {
                return null;
            }

            return returnString;

        }

        //WS06 RemoteLoginStatusChecking
        public static async Task<string> RemoteLoginStateChecking(string trxCode)
        {
            SSOLogger.Start();

            string returnString = await SSOOpenAPI.GetSync(null, Common_Data.REMOTELOGIN_URL + "?trxCode=" + trxCode);

            if (returnString == Common_Data.HTTPREQUEST_CANCEL)
            {
                return null;
            }

            return returnString;
        }
 
        //RemoteLoginUserCodeWithPreAtoken
        public static async Task<string> RemoteLoginUserCodeWithPreAtoken(string callbackEventName, string cancelToken = "")
        {
            SSOLogger.Start();

            Dictionary<string, string> headParams = new Dictionary<string, string>();
            // Same user code request as GetRemoteLoginUserCode, but authenticated with the device
            // pre-token in a PreToken header and sent to the pre-token endpoint.
            headParams.TryAdd("PreToken", DeviceInfo.PreAtoken);
            string returnString = await SSOOpenAPI.GetSync(headParams, Common_Data.REMOTELOGIN_USERCODE_URL_PREATOKEN, true, cancelToken);
            if (CheckRequestAbnormal(callbackEventName, returnString))
            {
                return null;
            }

            return returnString;

        }

        //RemoteLoginStatusWithPreAtoken
        public static async Task<string> RemoteLoginStatusWithPreAtoken(string trxCode)
        {
            SSOLogger.Start();

            Dictionary<string, string> headParams = new Dictionary<string, string>();
            // The pre-token version of the status poll keeps the same return rule: null only on
            // cancel, every other reply passed through.
            headParams.TryAdd("PreToken", DeviceInfo.PreAtoken);
            string returnString = await SSOOpenAPI.GetSync(headParams, Common_Data.REMOTELOGIN_STATUS_PREATOKEN + "?trxCode=" + trxCode);

            if (returnString == Common_Data.HTTPREQUEST_CANCEL)
            {
                return null;
            }

            return returnString;
        }


        //RemoteLoginWithSSOAtoken
        public static async Task<string> RemoteLoginWithSSOAtoken(string trxCode)
        {
            SSOLogger.Start();

            // An empty or null transaction code returns null before any request is made; after a
            // request, even a cancel string is returned unchanged.
            if (String.IsNullOrEmpty(trxCode))
            {
                return null;
            }

            string returnString = await SSOOpenAPI.GetSync(null, Common_Data.REMOTELOGIN_SSOATOKEN + "?trxCode=" + trxCode);

            return returnString;
        }

         public static async Task<string> RequestTnCMandatory(string id, string passwd)
        {
            SSOLogger.Start();
            // Sends an XML body built from the id and password with no headers, and returns the
            // raw reply without the cancel or network-error check.
            TnCMandatoryRequest request = new TnCMandatoryRequest(id, passwd);
            var result = await SSOOpenAPI.PostSync(null, Common_Data.REQUEST_TNC_MANDATORY, request.ToXml());
            return result;
        }

        /// <summary>
        /// Returns true when the caller should stop and return null. On a network error it needs
        /// both a view id that can be taken from the event name and an event name not containing
        /// EVENT_REMOGELOGIN; it then triggers that view's internal-error event with the reply. Any
        /// cancel returns true with no event. Example: a network error for an event with no view id
        /// returns false, and the caller returns the network-error string.
        /// </summary>
        private static bool CheckRequestAbnormal(string cbEventName, string response)
        {
            SSOLogger.Start();
            if (response == Common_Data.HTTPREQUEST_NETWORKERROR)
            {
                string viewIdName = SSOUtil.GeViewIdInEventName(cbEventName);
                if (!String.IsNullOrEmpty(viewIdName))
                {
                    if (!cbEventName.Contains(SSOEvent.EVENT_REMOGELOGIN))
                    {
                        SSOLogger.Info("Network error will send to FluxBaseView to handler " + viewIdName);
                        EventMediator.Trigger(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_HANDLE_INTERNAL_ERROR, viewIdName), response);
                        return true;
                    }
                }
            }
            else if (response == Common_Data.HTTPREQUEST_CANCEL)
            {
                SSOLogger.Info("Http cancel");
                return true;
            }
            return false;
        }

        //SPS05
        public void AccountSwitch(string accountId, string passwd, _EventHandler cb)
        {
            SSOLogger.Start("AccountSwitch : " + accountId);
            try
            {

                // An empty password is sent as the literal "HAS_NO_VALUE", so the Sso call always
                // gets a non-empty string.
                var passwdJsonString = string.IsNullOrEmpty(passwd) ? "HAS_NO_VALUE" : passwd;

                Sso.RequestAccountSwitch(accountId, (userData, result, responseData) =>
                {
                    SSOLogger.Info(string.Format("Sso.RequestAccountSwitchCallback {0} : {1}", result, responseData));
                    // The callback result is turned into a string before delivery, so handlers of
                    // this method receive a string, while AccountSwitchWithToken passes the result
                    // object as it is.
                    CommonCB(cb, string.Format("{0}", result));
                }, IntPtr.Zero, passwdJsonString);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.GetType().ToString());
                CommonCB(cb, Common_Data.HTTPREQUEST_UNKNOWERROR);
            }
        }

        public bool AccountSwitchWithToken(string accountId, string userToken, _EventHandler cb)
        {
            SSOLogger.Start("AccountSwitch : " + accountId);
            try
            {
                Sso.RequestAccountSwitchCallback requestAccountSwitchCallback = (userData, result, responseData) =>
                {
                    SSOLogger.Info(string.Format("{0} : {1}", result, responseData));
                    CommonCB(cb, result);
                };
                SSOLogger.Info("switch account with no password");

                // Calls RequestAccountSwitchWithUsertoken by reflection with the user token in
                // place of a password. Returns true only when that call returns the int 0; any
                // other return type or value gives false, and the callback may still arrive later.
                var obj = SSOUtil.ReflectMethodInvoke("Tizen.TV.Service.Sso", "Tizen.TV.Service.Sso.Sso", "RequestAccountSwitchWithUsertoken", null, new object[] { accountId, requestAccountSwitchCallback, IntPtr.Zero, userToken });
                if (obj is int resutlInt)
                {
                    SSOLogger.Info(string.Format("RequestAccountSwitchWithUsertoken : {0}", resutlInt));
                    return (resutlInt == 0);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.GetType().ToString());
                // On an exception the callback gets -1 and the method also returns false.
                CommonCB(cb, -1);
            }
            return false;
        }

        public static string UpdateUserInfoInLocal(UserLoginDAO userInfo)
        {
            // Sends a Do_EditProfile command carrying the whole UserLoginDAO and returns the
            // store's string reply, or an empty string if the reflected call returned no string.
            SSOLogger.Start(string.Format("{0}", userInfo));
            DAOCommandUserEdit cmd = new DAOCommandUserEdit()
            {
                command = "Do_EditProfile",
                parameter = userInfo
            };
            string jsonCmd = Json_Util.Serialize(cmd);
            SSOLogger.Info(jsonCmd);

            return SSODoAction(jsonCmd);
        }

        public static string UpdatePinInfoInLocal(UserLoginDAO userInfo)
        {
            // Same path as UpdateUserInfoInLocal, with Do_PinCode as the command.
            SSOLogger.Start(string.Format("{0}", userInfo));
            DAOCommandUserEdit cmd = new DAOCommandUserEdit
            {
                command = "Do_PinCode",
                parameter = userInfo
            };
            string jsonCmd = Json_Util.Serialize(cmd);
            SSOLogger.Info(jsonCmd);
            return SSODoAction(jsonCmd);
        }

        //SPS01
        public static async Task<string> AccountLogin(string accountId, string usrToken, string callbackEventName, LoginAuthType authType, string authCode = "")
        {
            SSOLogger.Start();
            Dictionary<string, string> headParams = new Dictionary<string, string>();
            // The header name here is Login_type, while AgreeTerms uses login_type.
            headParams.Add("Login_type", ((int)authType).ToString());
            string requestBody = "userid=" + SSOUtil.UrlEncode(accountId);
            // For user-token login, the token comes from the usrToken argument and the authCode
            // argument is ignored.
            if (authType == LoginAuthType.ISSO_LOGIN_AUTH_USERTOKEN)
            {
                requestBody += "&userauth_token=" + SSOUtil.UrlEncode(usrToken);
            }
            else
            {
                // Every type other than user-token login sends authCode URL-encoded in the
                // password field, and usrToken is then not used.
                requestBody += "&password=" + SSOUtil.UrlEncode(authCode);
            }
            requestBody += "&bom_model=" + DeviceInfo.ModelID;

            string result = await SSOOpenAPI.PostSync(headParams, Common_Data.USERLOGIN_URL, requestBody);

            if (CheckRequestAbnormal(callbackEventName, result))
            {
                return null;
            }
            return result;
        }
        public static async Task<string> AccountLoginV4WithPassword(string callbackEventName, string body, string userCountryCode = "", string terms="")
        {
            SSOLogger.Start();
            // Login_type is always "1" here. userCountryCode and terms become headers only when
            // non-empty, and TryAdd leaves an existing key untouched.
            Dictionary<string, string> headParams = new Dictionary<string, string>(){ { "Login_type", "1" }};
            if (!String.IsNullOrEmpty(userCountryCode))
            {
                headParams.TryAdd("userCountryCode", userCountryCode);
            }
            if (!String.IsNullOrEmpty(terms))
            {
                headParams.TryAdd("terms", terms);
            }
            // The body is sent exactly as given, so any encoding, such as the one done by
            // LoginInfoBody's builders, must happen before this call.
            string result = await SSOOpenAPI.PostSync(headParams, Common_Data.USERLOGIN_V4_URL, body);
            if (CheckRequestAbnormal(callbackEventName, result))
            {
                return null;
            }
            return result;
        }

        public static async Task<string> GetUserPhoneNumber(string callbackEventName, string accountId)
        {
            SSOLogger.Start();

            Dictionary<string, string> headParams = new Dictionary<string, string>();
            // The header dictionary is empty but not null; the email is URL-encoded and logged.
            var requestBody = "email=" + SSOUtil.UrlEncode(accountId);

            SSOLogger.Info("GetUserPhoneNumber ：  " + requestBody);

            string returnString = await SSOOpenAPI.PostSync(headParams, Common_Data.REQUEST_2FA_PHONE_URL, requestBody);

            if (CheckRequestAbnormal(callbackEventName, returnString))
            {
                return null;
            }
            return returnString;

        }

        public static async Task<string> Send2FAMessage(string callbackEventName, String accountId
            , CommonDefines.Auth2FAType authType, String authConfigCode = "")
        {
            SSOLogger.Start();

            Dictionary<string, string> headParams = new Dictionary<string, string>();
            // The 2FA type is sent as its integer value. Only the SMS type adds
            // authenticateConfigurationID, so authConfigCode is ignored for every other type.
            var requestBody = "email=" + SSOUtil.UrlEncode(accountId) + "&authenticateTypeCode=" + (int)authType;
            if (authType == CommonDefines.Auth2FAType.SMS)
            {
                requestBody += "&authenticateConfigurationID=" + authConfigCode;
            }

            SSOLogger.Info("Send2FAMessage ：  " + requestBody);

            string returnString = await SSOOpenAPI.PostSync(headParams, Common_Data.REQUEST_2FA_MESSAGE_URL, requestBody);

            if (CheckRequestAbnormal(callbackEventName, returnString))
            {
                return null;
            }
            return returnString;

        }

        //SPS02
        public static string AccountLoginInDAO(string id, string passwd, bool autoLogin, LoginAuthType loginMethod, int icon, string xmlInfo)
        {
            SSOLogger.Start();

            // Converts the arguments to the store's field forms: autoLogin becomes 1 or 0 and the
            // icon number becomes its decimal string.
            UserLoginDAO userInfo = new UserLoginDAO()
            {
                eAutoLoginOpt = autoLogin ? 1 : 0,
                eLoginMethod = (int)loginMethod,
                strAccountID = id,
                strLoginPWD = passwd,
                strIcon = string.Format("{0}", icon),
                strXmlInfo = xmlInfo
            };

            DAOCommandUserLogin cmd = new DAOCommandUserLogin()
            {
                command = "Do_Login",
                parameter = userInfo
            };

            string jsonCmd = Json_Util.Serialize(cmd);
            // Only the command name is logged here, while the serialized JSON, which includes
            // strLoginPWD, is not written to the log.
            SSOLogger.Info(cmd.command);
            return SSODoAction(jsonCmd);
        }

        /// <summary>
        /// Sends Get_LoginInfo with no parameter and returns the store's raw string reply, empty if
        /// nothing came back.
        /// </summary>
        public static string GetLoginInfo()
        {
            SSOLogger.Start();
            DAOCommandUserLogin cmd = new DAOCommandUserLogin()
            {
                command = "Get_LoginInfo"
            };
            string jsonCmd = Json_Util.Serialize(cmd);
            SSOLogger.Info(jsonCmd);

            return SSODoAction(jsonCmd);
        }

        //SPS03
        public static string AccountLogOut(string accountId)
        {
            // Only the account id is filled in the parameter; every other UserLoginDAO field keeps
            // its default.
            SSOLogger.Start();
            DAOCommandUserLogin cmd = new DAOCommandUserLogin()
            {
                command = "Do_PerformLogout",
                parameter = new UserLoginDAO()
                {
                    strAccountID = accountId
                }
            };

            string jsonCmd = Json_Util.Serialize(cmd);
            SSOLogger.Info(jsonCmd);

            return SSODoAction(jsonCmd);
        }

        public static string AccountRemove(String accountId)
        {
            SSOLogger.Start();
            DAOCommandUserLogin cmd = new DAOCommandUserLogin()
            {
                command = "Do_RemoveAccount",
                parameter = new UserLoginDAO()
                {
                    strAccountID = accountId
                }
            };

            string jsonCmd = Json_Util.Serialize(cmd);
            SSOLogger.Info(jsonCmd);
            return SSODoAction(jsonCmd);
        }

        /// <summary>
        /// Callback form of AccountRemove: runs the same Do_RemoveAccount command synchronously,
        /// then passes its reply as the second callback argument, with an empty first argument and
        /// 0. A null callback drops the reply.
        /// </summary>
        public static void AccountRemove(string accountId, SSOOpenAPI.ServerCallBack callback)
        {
            SSOLogger.Start();
            DAOCommandUserLogin cmd = new DAOCommandUserLogin()
            {
                command = "Do_RemoveAccount",
                parameter = new UserLoginDAO()
                {
                    strAccountID = accountId
                }
            };

            string jsonCmd = Json_Util.Serialize(cmd);
            SSOLogger.Info(jsonCmd);

            string resultObj = SSODoAction(jsonCmd);
            if (callback != null)
            {
                callback(string.Empty, resultObj, 0);
            }
        }

        public static void LogOutInServer(string AuthToken, string UserAuthToken, SSOOpenAPI.ServerCallBack callback)
        {
            SSOLogger.Start();
            // The auth token goes in a header and the user auth token in the body; the reply
            // reaches only the given callback.
            Dictionary<string, string> headParams = new Dictionary<string, string>
            {
                { "AuthToken", AuthToken }
            };
            string requestBody = "userauth_token=" + UserAuthToken;
            SSOOpenAPI.Post(headParams, Common_Data.LOGOUT_URL, requestBody, callback);
            SSOLogger.End();
        }

        //WS07 CheckDeviceSNRegister
        //CheckDeviceSNRegister
        public static async Task<string> CheckDeviceSNRegisterSync(string guid, string sn)
        {
            SSOLogger.Start();
            Dictionary<string, string> headParams = new Dictionary<string, string>
            {
                { "GUID", guid }
            };
            // The serial number is sent as given. The reply is returned without the cancel or
            // network-error check, so callers see those strings directly.
            string requestBody = "sn=" + sn;
            string result = await SSOOpenAPI.PostSync(headParams, Common_Data.REQUEST_SN_CHECK, requestBody);
            return result;
        }


        //WS08
        public static async Task<string> UpdateDeviceSNRegister(string guid, string sn, string deviceId, string callbackEventName)
        {
            SSOLogger.Start();
            Dictionary<string, string> headParams = new Dictionary<string, string>();
            headParams.Add("GUID", guid);
            // Same endpoint family as CheckDeviceSNRegisterSync, adding the device id, and this
            // one applies CheckRequestAbnormal.
            string requestBody = "sn=" + sn + "&deviceid=" + deviceId;
            string result = await SSOOpenAPI.PostSync(headParams, Common_Data.REQUEST_SN_UPDATE, requestBody);
            if (CheckRequestAbnormal(callbackEventName, result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Reads the account list from AccountInfo and makes no server request.
        /// </summary>
        public static List<AccountInfo.Account> GetAccountListInDAO()
        {
            SSOLogger.Start();
            return AccountInfo.GetAllAccountInfos();
        }

        public static AccountInfo.Account GetAccountInfoInDAO(String accountId)
        {
            SSOLogger.Start();
            return AccountInfo.GetCurrentAccountInfo(accountId);
        }

        /// <summary>
        /// Runs cb on the UI task scheduler: an empty task is started and the delivery is chained
        /// as its continuation on that scheduler, so handlers may touch UI state. A null cb is
        /// skipped.
        /// </summary>
        private void CommonCB(_EventHandler cb, object obj)
        {
            Task.Factory.StartNew(() =>
            {
            }).ContinueWith(task =>
            {
                cb?.Invoke(obj);
            }, UITaskSchedulerService.GetUITaskScheduler());
        }

        private static string SSODoAction(string cmd)
        {
            // Invokes the static DoAccountAction through reflection with the JSON command. A
            // string return is logged and returned; anything else, null included, gives an empty
            // string, so callers cannot tell a failed call from an empty reply.
            if (SSOUtil.ReflectMethodInvoke("Tizen.TV.Service.Sso", "Tizen.TV.Service.Sso.Sso", "DoAccountAction", null, new object[] { cmd }, -1) is string result)
            {
                SSOLogger.Info(result);
                return result;
            }
            return string.Empty;
        }

        //VerifySSOPassword
        public void VerifySSOPassword(string password, _EventHandler cb)
        {
            SSOLogger.Info(" ");
            // Like AccountSwitch, the result is formatted as a string and delivered on the UI
            // scheduler; the user data pointer passed is IntPtr.Zero.
            Sso.RequestVerifyPassword(password, (userData, result, responseData) =>
            {
                SSOLogger.Info("result : " + result + " responseData : " + responseData);
                CommonCB(cb, string.Format("{0}", result));
            }, IntPtr.Zero);
        }


    }
}
