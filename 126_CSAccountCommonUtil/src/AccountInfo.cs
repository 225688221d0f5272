/*
 * Keeps a static cache of the signed-in account and reads account data from the TV's SSO service.
 * The static constructor creates the singleton and an empty cached Account, then subscribes to
 * login-state events so that each successful login refreshes the cache on a background task. Every
 * account query serializes a DAOCommandUserLogin command to JSON, passes it through reflection to
 * Sso.GetAccountInfo, and parses the reply into a ResponseFromWrapper, where result 0 means
 * success and response maps account ids to UserInfoFromWrapper. Matching entries are copied into
 * Account objects with CloneFromWrapper, and both GetCurrentAccountInfo and GetAllAccountInfos
 * also overwrite the cache. Failures are logged and come back as null, empty strings, the previous
 * cache or partial lists rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Collections.Concurrent;
using Tizen.TV.Service.Sso;
using System.Threading.Tasks;
using Tizen.Network.WiFi;


namespace CSAccount.Common_Util
{
    public class AccountInfo
    {
        /// <summary>
        /// Mutable account record. Its string properties start empty rather than null, so the
        /// string.IsNullOrEmpty checks in GetUserProfileImage treat unset fields as empty.
        /// </summary>
        public class Account
        {
            public static readonly int ISSO_AUTO_LOGIN_OFF = 0;
            public static readonly int ISSO_AUTO_LOGIN_ON = 1;
            /// <summary>
            /// Fallback for GetUserProfileImage when UserIconIndex is empty: index "0" resolves to
            /// the file account_profile_thumb_0.svg.
            /// </summary>
            public static readonly string DEFAULT_ICON_INDEX = "0";
            public string LoginId { get; set; } = string.Empty;

            public string LoginPwd { get; set; } = string.Empty;

            public string GUID { get; set; } = string.Empty;

            public string UserIcon { get; set; } = string.Empty;

            public string UserIconIndex { get; set; } = string.Empty;

            public string UserProfileImage { get; set; } = string.Empty;

            public int LoginMethod { get; set; }

            public int AutoLogin { get; set; }      // auto login 0 - off, 1 - on

            public string AuthToken { get; set; } = string.Empty;

            public string UserToken { get; set; } = string.Empty;

            public string FirstName { get; set; } = string.Empty;

            public string LastName { get; set; } = string.Empty;

            public string Birthday { get; set; } = string.Empty;

            public string EmailReceiveYNFlag { get; set; } = string.Empty;

            public string PersonalAuth { get; set; } = string.Empty;

            public string PasswordYN { get; set; } = string.Empty;

            public string AccountPin { get; set; } = string.Empty;

            public string AccountPinCount { get; set; } = string.Empty;

            public string AdvertiseAccepted { get; set; } = string.Empty;

            public string CustomizedAccepted { get; set; } = string.Empty;

            public string MarketingAccepted { get; set; } = string.Empty;
            /// <summary>
            /// Set to true only by GetAllAccountInfos, for entries that come from the login-info
            /// reply; CloneFromWrapper leaves it alone.
            /// </summary>
            public bool IsLogined { get; set; }

            /// <summary>
            /// Copies the properties one by one into a new object. They are value types or
            /// immutable strings, so later edits to either object don't reach the other. An empty
            /// Birthday is replaced with a fixed default, so the copy's Birthday is never empty.
            /// </summary>
            public Account Clone()
            {
                return new Account
                {
                    LoginId = LoginId,
                    LoginPwd = LoginPwd,
                    GUID = GUID,
                    UserIcon = UserIcon,
                    UserToken = UserToken,
                    AuthToken = AuthToken,
                    LoginMethod = LoginMethod,
                    AutoLogin = AutoLogin,
                    FirstName = FirstName,
                    LastName = LastName,
                    Birthday = string.IsNullOrEmpty(Birthday) ? "19700101" : Birthday,
                    EmailReceiveYNFlag = EmailReceiveYNFlag,
                    IsLogined = IsLogined,
                    UserIconIndex = UserIconIndex,
                    UserProfileImage = UserProfileImage,
                    PersonalAuth = PersonalAuth,
                    AccountPin = AccountPin,
                    AccountPinCount = AccountPinCount,
                    AdvertiseAccepted = AdvertiseAccepted,
                    CustomizedAccepted = CustomizedAccepted,
                    MarketingAccepted = MarketingAccepted
                };
            }
            /// <summary>
            /// Builds the file name "account_profile_thumb_" + index + ".svg" and lets SSOUtil
            /// resolve it to an image URL; index "3", for example, gives
            /// account_profile_thumb_3.svg. The index isn't checked, and a null index concatenates
            /// as empty.
            /// </summary>
            public string AccountProfilePathByIndex(string index)
            {
                return SSOUtil.GetImageUrlInSSOResource("account_profile_thumb_" + index + ".svg");
            }
            /// <summary>
            /// A null argument leaves the account unchanged. Only fields that have a wrapper
            /// counterpart are overwritten; names, birthday, consent flags and IsLogined keep their
            /// current values.
            /// </summary>
            public void CloneFromWrapper(UserInfoFromWrapper userInfo)
            {
                if (userInfo != null)
                {
                    UserToken = userInfo.strUserToken;
                    GUID = userInfo.strGuid;
                    // The raw icon value is kept as the index and also resolved to a thumbnail URL
                    // in UserIcon.
                    UserIconIndex = userInfo.strIconPath;
                    UserIcon = AccountProfilePathByIndex(userInfo.strIconPath);
                    LoginId = userInfo.strAccountID;
                    LoginMethod = userInfo.eLoginMethod;
                    AutoLogin = userInfo.eAutoLogin;
                    AuthToken = userInfo.strAuth;
                    AccountPin = userInfo.strAccountPin;
                    AccountPinCount = userInfo.strAccountPinCount;
                    UserProfileImage = userInfo.strUserProfileImage;
                }
            }

            /// <summary>
            /// Builds the parameter for an edit command from the id, login method, auto-login
            /// option and icon index; the other DAO fields keep their empty or zero defaults.
            /// </summary>
            public UserLoginDAO ToEditInDAO()
            {
                return new UserLoginDAO
                {
                    strAccountID = LoginId,
                    eLoginMethod = LoginMethod,
                    eAutoLoginOpt = AutoLogin,
                    strIcon = UserIconIndex
                };
            }

            /// <summary>
            /// An explicit profile image wins; otherwise the thumbnail for UserIconIndex is used,
            /// or index "0" when that is empty too.
            /// </summary>
            public string GetUserProfileImage()
            {
                if (!string.IsNullOrEmpty(UserProfileImage))
                {
                    return UserProfileImage;
                }
                return AccountProfilePathByIndex(string.IsNullOrEmpty(UserIconIndex) ? DEFAULT_ICON_INDEX : UserIconIndex);
            }

            /// <summary>
            /// Leaves out the password, the tokens and the PIN.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", this.LoginId, this.GUID, this.UserIconIndex, this.UserProfileImage, this.LoginMethod, this.AutoLogin, Birthday);
            }
        }
        /// <summary>
        /// Cached login account. It is replaced as a whole, never edited in place, by
        /// GetLoginAccount, GetCurrentAccountInfo and GetAllAccountInfos. It starts as an empty
        /// Account and is only ever assigned non-null values, so LoginAccount is not null after the
        /// static constructor.
        /// </summary>
        private static Account loginAccount = null;
        private static AccountInfo instance = null;

        /// <summary>
        /// Runs once, before any static member is first used, so the cache exists and the
        /// login-event handler is registered before any caller can read LoginAccount.
        /// </summary>
        static AccountInfo()
        {
            instance = new AccountInfo();
            loginAccount = new AccountInfo.Account();
            EventMediator.On(SSOEvent.EVENT_ACCOUNT_LOGIN_STATUS_CHANGE, OnLoginStateChanged);
        }

        /// <summary>
        /// Expects the event payload to be a Tuple of LoginState and string; any other payload
        /// type, or any state other than LoginSucceed, is ignored.
        /// </summary>
        static void OnLoginStateChanged(object obj)
        {
            var status = obj as Tuple<Tizen.TV.Service.Sso.Sso.LoginState, string>;
            if (status != null && status.Item1 == Tizen.TV.Service.Sso.Sso.LoginState.LoginSucceed)
            {
                GetLoginAccount();
            }
        }

        /// <summary>
        /// Returns at once and does the SSO calls on the thread pool, so just after the event
        /// LoginAccount may still hold the previous account. An empty login id leaves the cache as
        /// it is.
        /// </summary>
        static void GetLoginAccount()
        {
            SSOLogger.Start();
            Task.Factory.StartNew(
                () =>
                {
                    string loginId = GetLoginId();
                    if (!string.IsNullOrEmpty(loginId))
                    {
                        loginAccount = GetCurrentAccountInfo(loginId);
                    }
                }
                );
        }

        public static AccountInfo Instance { get { return instance; } }
        public static Account LoginAccount { get { return loginAccount; } }
        public enum RoleType
        {
            Default = 0,
            Little,
            Young,
            Middle,
            Old
        }
        /// <summary>
        /// Returns an empty string if the SSO call throws, the same value a caller sees when no id
        /// is available.
        /// </summary>
        public static string GetLoginId()
        {
            string accountid = string.Empty;
            try
            {
                Tizen.TV.Service.Sso.Sso.GetLoginInfo(out Tizen.TV.Service.Sso.Sso.LoginInfo loginInfo);
                accountid = loginInfo.LoginId;
            }
            catch (Exception ex)
            {
                SSOLogger.Err("Exception: " + ex.Message);
            }
            return accountid;
        }


        public static bool GetLoginStatus()
        {
            bool isLogined = false;
            try
            {
                // GetLoginStatus returns an int, so it is compared with the numeric value of
                // LoginSucceed; any exception leaves the result false.
                isLogined = (int) Tizen.TV.Service.Sso.Sso.LoginState.LoginSucceed == Tizen.TV.Service.Sso.Sso.GetLoginStatus();
            }
            catch (Exception ex)
            {
                SSOLogger.Err("Exception: " + ex.Message);
            }
            SSOLogger.Info(string.Format("isLogined status = {0}", isLogined));

            return isLogined;
        }

        /// <summary>
        /// Returns an empty string when the SSO call throws.
        /// </summary>
        public static string GetSSOGUID()
        {
            SSOLogger.Info();
            try
            {
                return Tizen.TV.Service.Sso.Sso.GetGuid();
            }
            catch (Exception ex)
            {
                SSOLogger.Err("Exception: " + ex.Message);
            }
            return "";
        }
        /// <summary>
        /// Calls the static Sso.GetAccountInfo by reflection, with a null instance and the JSON
        /// command as the only argument. A null or non-string result becomes an empty string, which
        /// ResponseFromWrapper.GetResult turns into result -1.
        /// </summary>
        private static string SSOGetAccountInfo(string cmd)
        {
            string ret = SSOUtil.ReflectMethodInvoke(
                "Tizen.TV.Service.Sso", "Tizen.TV.Service.Sso.Sso", "GetAccountInfo",null, new object[] { cmd }) as string;
            if (ret != null)
            {
                SSOLogger.Info("======return value length [" + ret.Length + "]");
                return ret;
            }
            else
            {
                return string.Empty;
            }
        }

        /**
         * isOnlyVerify
         * @brief Is guid in the list
         *        1) isOnlyVerify == true  : get login user info
         *        2) isOnlyVerify == false : get all acount user infos list
        */

        private static UserInfoFromWrapper GetUserInfoFromWrapper(string accountId, bool onlyVerify, bool isGuid = false)
        {
            SSOLogger.Start();  // debug info
            // Get_LoginInfo asks only for the signed-in user; Get_AccountsInfo asks for every
            // registered account.
            string cmd = (onlyVerify == true) ? "Get_LoginInfo" : "Get_AccountsInfo";
            try
            {
                DAOCommandUserLogin requestOption = new DAOCommandUserLogin
                {
                    command = cmd
                };
                string sendInfo = Json_Util.Serialize(requestOption);

                SSOLogger.Info(sendInfo);  // debug info

                ResponseFromWrapper wrapperResponse = ResponseFromWrapper.GetResult(SSOGetAccountInfo(sendInfo));
                if (wrapperResponse == null || wrapperResponse.result != 0)
                {
                    SSOLogger.Info("result is not success");  // debug info
                    return null;
                }
                // Picks the entry for accountId, or the entry whose guid matches when isGuid is
                // true or the direct lookup misses.
                return UserInfoFromWrapper.GetResult(accountId, wrapperResponse.response, isGuid);
            }
            catch (Exception e)
            {
                SSOLogger.Info(e.Message);  // debug info
            }
            return null;
        }

        //  get login user info 'accountId'
        public static AccountInfo.Account GetCurrentAccountInfo(string inputId, bool onlyVerify = true, bool isGuid = false)
        {
            SSOLogger.Start(string.Format("GetCurrentAccountInfo {0}  {1}  {2}", inputId, onlyVerify, isGuid));  // debug info
            UserInfoFromWrapper userInfo = GetUserInfoFromWrapper(inputId, onlyVerify, isGuid);

            // On failure the cached account is returned unchanged rather than null, so a caller
            // can't tell a failed lookup from the cache itself.
            if (userInfo == null)
            {
                SSOLogger.Err("GetUserInfoFromWrapper failed");  // debug info
                return loginAccount;
            }
            AccountInfo.Account account = new AccountInfo.Account();
            if (userInfo != null)
            {
                account.CloneFromWrapper(userInfo);
                // Any successful lookup replaces the cached login account, including a lookup in
                // the full account list with onlyVerify false.
                loginAccount = account;
                SSOLogger.Info("user Icon : " + loginAccount.UserIcon);  // debug info
            }

            return account;
        }

        /// <summary>
        /// Makes two requests. Entries from the login-info reply are added first and marked
        /// IsLogined; the second request adds the remaining accounts. If the second request fails,
        /// the list holds only the login entries, and an exception returns whatever was built so
        /// far.
        /// </summary>
        public static List<AccountInfo.Account> GetAllAccountInfos()
        {
            SSOLogger.Start();
            List<AccountInfo.Account> accountList = new List<AccountInfo.Account>();
            string accountIdKeepInList = string.Empty;

            try
            {
                /* 1 Login User Info */
                DAOCommandUserLogin requestLoginOption = new DAOCommandUserLogin
                {
                    command = "Get_LoginInfo"
                };
                string sendInfo = Json_Util.Serialize(requestLoginOption);

                SSOLogger.Info(sendInfo);

                ResponseFromWrapper wrapperResponse = ResponseFromWrapper.GetResult(SSOGetAccountInfo(sendInfo));
                if (wrapperResponse != null && wrapperResponse.result == 0)
                {
                    foreach (KeyValuePair<string, UserInfoFromWrapper> entry in wrapperResponse.response)
                    {
                        // Holds the key of the last login entry seen, so with several login
                        // entries only the last one is skipped in the second pass.
                        accountIdKeepInList = entry.Key;

                        if (accountIdKeepInList != string.Empty)
                        {
                            var userInLoginList = new AccountInfo.Account();
                            // If no wrapper info comes back, a blank Account that only has
                            // IsLogined set is still added to the list.
                            UserInfoFromWrapper userInfo = UserInfoFromWrapper.GetResult(accountIdKeepInList, wrapperResponse.response);
                            userInLoginList.IsLogined = true;
                            if (userInfo != null)
                            {
                                userInLoginList.CloneFromWrapper(userInfo);
                                loginAccount = userInLoginList;
                            }
                            accountList.Add(userInLoginList);
                        }
                    }
                }
                SSOLogger.Info("login in account " + accountIdKeepInList);

                /* 2 All User Info List */

                DAOCommandUserLogin requestAllOption = new DAOCommandUserLogin
                {
                    command = "Get_AccountsInfo"
                };
                sendInfo = Json_Util.Serialize(requestAllOption);

                SSOLogger.Info(sendInfo);  // debug info

                wrapperResponse = ResponseFromWrapper.GetResult(SSOGetAccountInfo(sendInfo));
                if (wrapperResponse == null || wrapperResponse.result != 0)
                {
                    SSOLogger.Info("result is not success");
                    return accountList;
                }
                Dictionary<string, UserInfoFromWrapper> userList = UserInfoFromWrapper.GetResultList(wrapperResponse.response);

                if (userList != null && userList.Count > 0)
                {
                    foreach (KeyValuePair<string, UserInfoFromWrapper> entry in userList)
                    {
                        // Skips the signed-in account so that it appears only once, at the front
                        // of the list.
                        if (accountIdKeepInList != string.Empty && entry.Key == accountIdKeepInList)
                        {
                            // login user - already added in the list
                            continue;
                        }
                        else
                        {
                            var accountList1 = new AccountInfo.Account();
                            UserInfoFromWrapper userInfo = entry.Value;
                            if (userInfo != null)
                            {
                                // The id is taken from the dictionary key and written into the
                                // wrapper object itself before it is copied into the Account.
                                userInfo.strAccountID = entry.Key;
                                accountList1.CloneFromWrapper(userInfo);
                                accountList.Add(accountList1);
                            }
                        }
                    }
                }
                SSOLogger.End("Add account succeeded");
                return accountList;
            }
            catch (Exception e)
            {
                SSOLogger.Info(e.Message);  // debug info
            }
            SSOLogger.End("Add account failed");
            return accountList;
        }
    }

    /// <summary>
    /// Request fields parsed from a JSON string; GetResult returns null when deserialization
    /// throws.
    /// </summary>
    public class SSORequest
    {
        public string request_action { get; set; } = string.Empty;

        public string guid { get; set; } = string.Empty;

        public string mode { get; set; } = string.Empty;

        public override string ToString()
        {
           return "action: " + request_action + " guid " + guid + " mode " + mode;
        }

        public static SSORequest GetResult(string res)
        {
            SSOLogger.Info("XML2Json : " + res);
            try
            {
                SSORequest reqRes = Json_Util.Deserialize<SSORequest>(res);
                SSOLogger.Info(string.Format("{0}", reqRes));
                return reqRes;
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
            return null;
        }
    }

    /// <summary>
    /// Parsed reply of an account query. Callers treat result 0 as success. GetResult returns an
    /// object with result -1, not null, for empty input or a parse exception.
    /// </summary>
    public class ResponseFromWrapper
    {
        public int result { get; set; }

        /// <summary>
        /// Keyed by account id; callers read each key as the account id of its entry.
        /// </summary>
        public Dictionary<string, UserInfoFromWrapper> response { get; set; } = new Dictionary<string, UserInfoFromWrapper>();

        public static ResponseFromWrapper GetResult(string retValue)
        {
            try
            {
                if (!string.IsNullOrEmpty(retValue))
                {
                    return Json_Util.Deserialize<ResponseFromWrapper>(retValue);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }
            return new ResponseFromWrapper() { result = -1 };
        }
    }

    /// <summary>
    /// Same parse pattern as ResponseFromWrapper, with a plain string payload; empty input or a
    /// parse exception gives result -1.
    /// </summary>
    public class ActionResultFromWrapper
    {
        public int result { get; set; }
        public string response { get; set; } = string.Empty;

        public static ActionResultFromWrapper GetResult(string retValue)
        {
            try
            {
                if (!string.IsNullOrEmpty(retValue))
                {
                    return Json_Util.Deserialize<ActionResultFromWrapper>(retValue);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }
            return new ActionResultFromWrapper() { result = -1 };
        }
    }

    /// <summary>
    /// Command envelope with the same shape as DAOCommandUserLogin; parameter stays null unless a
    /// caller sets one.
    /// </summary>
    public class DAOCommandUserEdit
    {
        public string command { get; set; } = string.Empty;
        public UserLoginDAO parameter { get; set; } = null;
    }
    /// <summary>
    /// Envelope for the account queries in this file, which set only command and leave parameter
    /// null.
    /// </summary>
    public class DAOCommandUserLogin
    {
        public string command { get; set; } = string.Empty;
        public UserLoginDAO parameter { get; set; } = null;
    }

    public class UserLoginDAO
    {
        public string strIcon { get; set; } = string.Empty;

        public string strAccountID { get; set; } = string.Empty;

        public string strLoginPWD { get; set; } = string.Empty;

        /// <summary>
        /// Receives Account.AutoLogin when built by ToEditInDAO.
        /// </summary>
        public int eAutoLoginOpt { get; set; }

        public int eLoginMethod { get; set; }

        public string strXmlInfo { get; set; } = string.Empty;

        public string userCountryCode { get; set; } = string.Empty;
        public string alpha2CountryCode { get; set; } = string.Empty;
        public string strAccountPin { get; set; } = string.Empty;
        public string strAccountPinCount { get; set; } = string.Empty;
        public string AgreeCheck { get; set; } = string.Empty;
        public int IsUpdatePin { get; set; }
    }

    /// <summary>
    /// Per-account data from the wrapper reply. This code fills strAccountID from the dictionary
    /// key when an entry is matched or listed.
    /// </summary>
    public class UserInfoFromWrapper
    {
        public string strAuth { get; set; } = string.Empty;

        public string Dca { get; set; } = string.Empty;

        public string strGuid { get; set; } = string.Empty;

        public string strIconPath { get; set; } = string.Empty;

        public string strLoginPWD { get; set; } = string.Empty;

        public string strLoginType { get; set; } = string.Empty;

        public string strSSPAPIDomain { get; set; } = string.Empty;

        public string strSSPDomain { get; set; } = string.Empty;

        public string strStoken { get; set; } = string.Empty;

        public string strUid { get; set; } = string.Empty;

        public string strUserProfileImage { get; set; } = string.Empty;

        public string strUserToken { get; set; } = string.Empty;

        public int eAutoLogin { get; set; }

        public int eLoginMethod { get; set; }

        public string userCountryCode { get; set; } = string.Empty;

        public string alpha2CountryCode { get; set; } = string.Empty;

        public string strAccountID { get; set; } = string.Empty;

        public string strAccountPin { get; set; } = string.Empty;

        public string strAccountPinCount { get; set; } = string.Empty;

        /// <summary>
        /// Logs whether a PIN is set rather than the PIN itself.
        /// </summary>
        public override string ToString()
        {
            return string.Format("accountId: {0} strGuid : {1} strIconPath: {2} strAccountPin : {3} strAccountPinCount : {4} ", strAccountID, strGuid, strIconPath, string.IsNullOrEmpty(strAccountPin), strAccountPinCount);
        }
        /// <summary>
        /// Copies the entries with non-empty keys into a new dictionary. The values are the same
        /// objects, not copies. Keys from a dictionary are already unique, so TryAdd never meets a
        /// duplicate.
        /// </summary>
        public static Dictionary<string, UserInfoFromWrapper> GetResultList(Dictionary<string, UserInfoFromWrapper> response)
        {
            Dictionary<string, UserInfoFromWrapper> newRet = new Dictionary<string, UserInfoFromWrapper>();
            foreach (KeyValuePair<string, UserInfoFromWrapper> entry in response)
            {
                SSOLogger.Info(string.Format("{0},  {1}", entry.Key, entry.Value));
                if (!string.IsNullOrEmpty(entry.Key))
                {
                    newRet.TryAdd(entry.Key, entry.Value);
                }
            }
            return newRet;
        }

        /// <summary>
        /// With isGuid false, the id is looked up as a key first, and a miss falls through to the
        /// guid scan. With isGuid true, only the scan is done, comparing each entry's strGuid with
        /// inputId. For example, key "a" present gives that entry directly; if it is absent, the
        /// first entry whose strGuid equals "a" is returned. The returned object is the
        /// dictionary's own instance, with strAccountID overwritten.
        /// </summary>
        public static UserInfoFromWrapper GetResult(string inputId, Dictionary<string, UserInfoFromWrapper> response, bool isGuid = false)
        {
            SSOLogger.Start(inputId ?? "");
            if (response == null)
            {
                SSOLogger.Err("response json is null");
                return null;
            }
            UserInfoFromWrapper userInfo = null;
            if (!isGuid && response.TryGetValue(inputId, out userInfo) && userInfo != null)
            {
                if (userInfo != null)
                {
                    userInfo.strAccountID = inputId;
                    SSOLogger.Info(userInfo.ToString());
                    return userInfo;
                }
            }
            else
            {
                foreach (KeyValuePair<string, UserInfoFromWrapper> entry in response)
                {
                    // Each entry's value is used directly when comparing guids.
                    userInfo = entry.Value;
                    if (userInfo != null && userInfo.strGuid == inputId)
                    {
                        userInfo.strAccountID = entry.Key;
                        SSOLogger.Info(userInfo.ToString());
                        return userInfo;
                    }
                }
            }
            // When nothing matches, null is returned.
            return null;
        }
    }
}
