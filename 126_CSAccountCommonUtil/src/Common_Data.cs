/*
 * Shared constants and a little shared state for the account apps: result strings, app and package
 * IDs, message port names, key names and values used in launch data, PIN method names, server API
 * paths and error codes. Common_Data also keeps static fields that are not read-only, such as
 * agreeType, buttonMenu, ttsText, Culture_Info and MainLayoutItemCount, so any caller can
 * overwrite them and each value is whatever the last writer set. PKG_PATH looks up the package
 * root through the Tizen package manager and caches it, and SHARED_RES_PATH is built from it once,
 * when the class is first initialized. StartTts stops current speech before speaking new text, and
 * GetSSOTextResources reads localized strings by ID.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.Network.WiFi;
using Tizen.TV.Service.Settings;
using Tizen.Uix.Tts;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// Small shared constants: result words, Y/N flags, three server-selector numbers and the
    /// two-factor type values.
    /// </summary>
    public static class CommonDefines
    {
        public const string OK = "ok";
        public const string FAIL = "fail";
        public const string YES = "Y";
        public const string NO = "N";
        public const string SUCCESS = "Success";
        /// <summary>
        /// Three distinct values, 0, 1 and 2, so a caller can compare a stored number against each
        /// one and pick exactly one server.
        /// </summary>
        public static readonly int INFO_LINK_OPERATIING_SERVER = 0;
        public static readonly int INFO_LINK_DEVELOPMENT_SERVER = 1;
        public static readonly int INFO_LINK_DEVELOPING_SERVER = 2;

        /// <summary>
        /// Values start at 1, so 0, which is what default(Auth2FAType) gives, matches none of the
        /// named members.
        /// </summary>
        public enum Auth2FAType
        {
            SMS = 1, // 2fa type is sms
            OPT = 2,// 2fa type is otp
            BackCode = 3,
            PUSH = 4,

            // The same values under the other names the account app uses.
            Phone = SMS,
            /// <summary>
            /// Because two names share each of the values 1 and 4, Enum.ToString on those values
            /// may return either name, so compare by value rather than by name text.
            /// </summary>
            Device = PUSH,
        }

        public const string PKG_NAME_UGBRIDGE = "com.quavilor.tv.UGBridge";
    }

    public static class Common_Data
    {
        /// <summary>
        /// Shared by every user of the class, and the default is 0 (TNC and Term) until someone
        /// assigns them.
        /// </summary>
        public static Common_Data.AgreeType agreeType;
        public static Common_Data.ButtonType buttonMenu;

        /// <summary>
        /// Message ports are found by name, so both sides of the exchange must use exactly these
        /// strings.
        /// </summary>
        public static readonly string MESSAGEPORTIN = "SSO_CSAccount_MessagePort";
        public static readonly string MESSAGEPORTOUT = "CSAccount_SSO_MessagePort";
        /// <summary>
        /// Holds the same text as REPLY_MESSAGE further down, so either constant gives the same
        /// key.
        /// </summary>
        public static readonly string REPLYMSG = "REPLY_MESSAGE";
        public static readonly string LAUNCHSUCCESS = "LaunchSuccess";

        public static readonly string WizardAPPNAME = "org.tizen.wizard";
        public static readonly string SSOAPPNAME = "org.tizen.sso";
        public static readonly string CSACCOUNTAPPNAME = "com.quavilor.tv.CSAccount";
        public static readonly string SSOPROFILEAPPNAME = "org.tizen.sso-profile";
        public static readonly string BROWSER_APPNAME = "org.tizen.browser";
        public static readonly string SSO_APP_CALLER_MENU = "org.tizen.menu";
        public static readonly string ACCOUNTNUDGEAPPNAME = "com.quavilor.tv.AccountNudgeService";

        /// <summary>
        /// The app ID is the package ID followed by a dot and a name; keep it in step with
        /// ACCOUNTWEBAPP_PKGID, as with the two CMS web app values below.
        /// </summary>
        public static readonly string ACCOUNTWEBAPP = "ZODRT12q2l.WebAccountExtension";
        public static readonly string ACCOUNTWEBAPP_PKGID = "ZODRT12q2l";
        public static readonly string CMSWEBAPP = "WykOS4t4F0.cmsWebApp";
        public static readonly string CMSWEBAPP_PKGID = "WykOS4t4F0";
        public static readonly string CMSDAEMONAPP = "com.quavilor.tv.cms-serviceapp";
        public static readonly string CMSDAEMON_PKGID = "com.quavilor.tv.cms-service";
        public static readonly string PUSHAPPID = "PUSH_APP_ID_PLACEHOLDER";

        public static readonly string FOCUSIN = "FOCUSIN";
        public static readonly string FOCUSOUT = "FOCUSOUT";

        public static readonly int MAX_PASSWORD_LEN = 150; // max password length

        public static readonly int SSO_ACCOUNT_ITEM_NUMBER_MAX = 6;

        public static readonly string DEBUG_TYPE = "Debug";
        public static readonly string LOCAL_TEST_SERVER = "LocalTestServer";

        /// <summary>
        /// Key names for the fields that describe one icon entry; each field is looked up by its
        /// exact string.
        /// </summary>
        public static readonly string Icon_Index = "INDEX";
        public static readonly string Icon_Domain = "DOMAIN";
        public static readonly string Icon_SID_Icon_Name = "SID_ICON_NAME";
        public static readonly string Icon_SID_Title_Message = "SID_TITLE_MESSAGE";
        public static readonly string Icon_SID_Path = "SID_PATH";
        public static readonly string Icon_Resource_Base_Name = "RESOURCE_BASE_NAME";
        public static readonly string Icon_DLL_Path = "DLL_PATH";
        public static readonly string Icon_Icon_Path = "ICON_PATH";
        public static readonly string Icon_Vconf_Condition = "VCONF_CONDITION";
        public static readonly string Icon_Support_Country = "SUPPORT_COUNTRY";

        /// <summary>
        /// The values are 0, 1 and 3, and 2 is not used, so a level of 2 matches none of these
        /// constants.
        /// </summary>
        public static readonly int SECURITY_NONE = 0;
        public static readonly int SECURITY_HIGH = 1;
        public static readonly int SECURITY_LOW = 3;

        public static readonly string Launch_Type = "LAUNCH_TYPE";
        public static readonly string Running_Mode = "RUN_MODE";

        public static readonly string TOTAL_STEP_COUNT = "Total_Step_Count";
        public static readonly string CURRENT_STEP_NUM = "Current_Step_Num";

        /// <summary>
        /// Launch mode and launch type values are matched as exact, case-sensitive strings.
        /// </summary>
        public static readonly string L_MODE_OOBE = "WizardOOBE";
        public static readonly string L_MODE_STANDALONE = "StandAlone";
        public static readonly string L_MODE_INTERNAL = "CSAccountInternal";
        public static readonly string L_TYPE_SSOPROFILE = "SSO_Profile";
        public static readonly string L_TYPE_DEFAULT = "Default";

        public static readonly string KEY_ACCOUNT_ID = "ACCOUNT_ID";
        public static readonly string KEY_TERMS_EVENTCODE = "EVENT_CODE";
        public static readonly string KEY_ACTION = "ACTION"; // Key of the action value
        public static readonly string KEY_CHECKRESULT = "CHECK_RESULT";
        public static readonly string KEY_PRESSEDKEY = "PRESSED_KEY";
        public static readonly string KEY_ACCESS_MYACCOUNT = "KEY_ACCESS_MYACCOUNT";
        public static readonly string KEY_SWITCHACCOUNT = "SWITCHACCOUNT";
        public static readonly string KEY_SWITCHACCOUNT_ACCOUNTLIST = "SWITCHACCOUNT_ACCOUNTLIST";
        public static readonly string KEY_SWITCHACCOUNT_BY_API = "SWITCHACCOUNT_BY_API";
        /// <summary>
        /// Unlike the upper-case keys above, these four keys are lower case; key lookups are
        /// case-sensitive, so the casing must match on both sides.
        /// </summary>
        public static readonly string KEY_PAGE = "page";
        public static readonly string KEY_DATA = "data";
        public static readonly string KEY_PASSWORD = "password";
        public static readonly string KEY_AUTOLOGIN = "autologin";
        public static readonly string KEY_PIN_TYPE = "PIN_TYPE";

        /// <summary>
        /// Kept as strings ("10", "0") so they compare against string data directly; comparing them
        /// with numbers needs a parse first.
        /// </summary>
        public static readonly string SSO_ACCOUNT_SWITCH_PAGE_E = "10";
        public static readonly string SSO_ACCOUNT_PIN_APPLICATION_ID = "com.quavilor.tv.CSAccountPIN";
        public static readonly string PIN_COUNT_ZERO = "0";
        /// <summary>
        /// PIN method names; each one is a distinct string, and the L_ACTION values below are
        /// different strings ("Setup" against "PINSetup"), so the two sets cannot stand in for each
        /// other.
        /// </summary>
        public static readonly string SSO_PIN_METHOD_RESET_E = "Reset";
        public static readonly string SSO_PIN_METHOD_SETUP_E = "Setup";
        public static readonly string SSO_PIN_METHOD_SSO_RESET_SETUP_E = "RSSetup";
        public static readonly string SSO_PIN_METHOD_SETUP_HIGH_E = "Setup_High";
        public static readonly string SSO_PIN_METHOD_SETUP_NACCOUNT_E = "Setup_NAccount";
        public static readonly string SSO_PIN_METHOD_VERIFY_E = "Verify";
        public static readonly string SSO_PIN_METHOD_VERIFY_NACCOUNT_E = "Verify_NAccount";
        public static readonly string SSO_PIN_METHOD_MYACCOUNT_E = "MyAccount";
        public static readonly string SSO_PIN_METHOD_INTER_MYACCOUNT_E = "InterMyAccount";
        public static readonly string SSO_PIN_METHOD_INTER_SIGNINDONE_E = "InterSigninDone";

        public static readonly string L_ACTION_PIN_SETUP_ONLY = "PINSetup";
        public static readonly string L_ACTION_PIN_SETUP_HIGH = "PINSetup_High";
        public static readonly string L_ACTION_PIN_SETUP_NACCOUNT = "PINSetup_NAccount";
        public static readonly string L_ACTION_PIN_VERIFY_ONLY = "PINVerify";
        public static readonly string L_ACTION_PIN_VERIFY_NACCOUNT = "PINVerify_NAccount";

        public static readonly int PINCODE_CHECK_7_TIMES = 7;

        // CS Account PIN MSG
        public static readonly int PIN_MSIZE = 6;
        /// <summary>
        /// Twice PIN_MSIZE: 12 against 6.
        /// </summary>
        public static readonly int PIN_D_MSIZE = 12;

        public static readonly string EXIT = "Exit";
        public static readonly string ERROR = "Error";
        public static readonly string RESULT = "Result";
        public static readonly string RESPONSE = "Response";
        public static readonly string COMPLETE = "Complete";
        public static readonly string LOGINDONE = "LoginDone";
        /// <summary>
        /// Unlike the other result words, this value is upper case with an underscore, and matching
        /// is case-sensitive.
        /// </summary>
        public static readonly string VERIFICATIONSUCCESS = "VERIFICATION_SUCCESS";
        public static readonly string SIGN_OUT = "Sign_Out";
        public static readonly string REMOVE_ACCOUNT = "Remove_Account";
        public static readonly string NONE = "None";
        public static readonly string VERIFY_ERROR = "Verify_Error";
        public static readonly string NO_ACCOUNT_ERROR = "No_Account_Error";
        public static readonly string PIN_COMPLETE = "PINComplete";

        // CS Account ReplyMessage
        public static readonly string REPLY_MESSAGE = "REPLY_MESSAGE";
        public static readonly string CSACCOUNTOOBE_RUN_CSACCOUNT_EXIT = "CSACCOUNTOOBE_RUN_CSACCOUNT_EXIT";

        // Mobile OOBE Action
        public static readonly string MOBILEOOBE_ACTION_IS_SUPPORT = "condition";
        public static readonly string MOBILEOOBE_ACTION_GET_UIDATA = "getUiData";
        public static readonly string MOBILEOOBE_ACTION_REQUEST_AGREE = "requestAgree";
        public static readonly string MOBILEOOBE_ACTION_SET_SKIP = "setSkip";

        public static readonly string KEY_ACCOUNTWEBAPP_PATH = "path"; // key for webview
        public static readonly string ACCOUNTWEBAPP_PATH_DEFAULT = "/"; // path to accountweb
        public static readonly string ACCOUNTWEBAPP_PATH_SECURITYANDPRIVACY = "/SecurityAndPrivacy"; // path to accountweb
        public static readonly string ACCOUNTWEBAPP_PATH_ABOUTQUAVILORACCOUNT = "/AboutQuavilorAccount"; // path to accountweb

        // common
        public static readonly int PIXPERUNIT = 8;
        public static readonly int SSO_APP_RELAUNCH = 1;

        public static readonly int TERMS_MAX = 100;
        public static readonly int PP_MAX = 100;
        public static readonly string NORMAL_LAUNCH = "Normal";
        public static readonly string AGREE_TERMS = "NeedToAgreeTerms";
        public static readonly string AGREE_PP = "NeedToAgreePP";
        /// <summary>
        /// Not read-only, starts at 2, and can be changed by any caller.
        /// </summary>
        public static int MainLayoutItemCount = 2;

        /// <summary>
        /// Not read-only either, unlike the neighbouring constants, so it can be reassigned at run
        /// time.
        /// </summary>
        public static string ARK_WHEEL_KEY_DEVICE_NAME = "detent_key_device";
        public static readonly bool DefaultAutoLogin = true;
        /// <summary>
        /// The text last passed to StartTts; it starts empty.
        /// </summary>
        public static string ttsText = "";

        /// <summary>
        /// ALL is its own value 2, not a bit combination: TNC | PP is 0 | 1 = 1, which is PP.
        /// </summary>
        public enum AgreeType
        {
            TNC = 0, // terms and condition
            PP = 1, // PrivacyPolicy
            ALL = 2,
        }

        public enum ButtonType
        {
            Term = 0,
            PP = 1,
            Runstone = 2
        }

        /// <summary>
        /// TNC is 0 and PP is 1, Terms and PrivacyPolicy reuse those values, and
        /// AudienceMeasurement follows PrivacyPolicy, so it gets 2.
        /// </summary>
        public enum DetailViewType
        {
            TNC , // terms and condition
            PP, // PrivacyPolicy,

            // The same views under the other names the account app uses, and the audience measurement terms.
            Terms = TNC,
            PrivacyPolicy = PP,
            AudienceMeasurement,
        }

        /// <summary>
        /// Agreement uses integer division: 482 / 10 gives 48, not 48.2.
        /// </summary>
        public enum DetailViewHeight
        {
            Normal = 61,
            Agreement = 482 / 10,
        }

        public enum ErrorType
        {
            troubleshoot,
            servererror
        }

        /// <summary>
        /// Null means the lookup has not run yet or gave no package.
        /// </summary>
        private static string pkg_path = null;

        public static readonly string PKG_ID = "com.quavilor.tv.CSAccount";
        public static string PKG_PATH
        {
            get
            {
                // If an earlier lookup gave no package, pkg_path is still null, so every read
                // retries the lookup until one succeeds.
                if(pkg_path == null)
                {
                    Package obj = Tizen.Applications.PackageManager.GetPackage(PKG_ID);
                    // The ?. keeps pkg_path null when no package object comes back, rather than
                    // throwing on RootPath.
                    pkg_path = obj?.RootPath;
                }
                return pkg_path;
            }
        }

        /// <summary>
        /// Static initializers run in the order they appear, so PKG_ID and pkg_path above must stay
        /// before this line. The value is computed once: if PKG_PATH is null at that moment, null +
        /// "/shared/res/" gives just "/shared/res/", and it is not refreshed later.
        /// </summary>
        public static string SHARED_RES_PATH = PKG_PATH + "/shared/res/";

        /// <summary>
        /// Null until some caller assigns a culture.
        /// </summary>
        public static System.Globalization.CultureInfo Culture_Info = null;

        /// <summary>
        /// The parameter hides the field, hence the Common_Data. prefix. Clearing and then
        /// appending leaves the field equal to the argument, and a null argument gives "" because
        /// "" + null is "". Stop runs before Play so the new text does not start while earlier
        /// speech is still going.
        /// </summary>
        public static void StartTts(string ttsText)
        {
            SSOLogger.Info("StartTts : " + ttsText);
            Common_Data.ttsText = string.Empty;
            Common_Data.ttsText += ttsText;
            TtsWrapper.GetInstance().Stop();
            TtsWrapper.GetInstance().Play(ttsText, false, false);
        }

        /// <summary>
        /// ResourceManager.GetString uses the current UI culture and returns null when no resource
        /// has that name, so callers get null for an unknown ID.
        /// </summary>
        public static string GetSSOTextResources(string strSID)
        {
            return MyAccountTextResources.MyAccountTextResources.Resources.ResourceManager.GetString(strSID);
        }

        /// <summary>
        /// The unknown-error code is the numeric string "-1", while the other codes are their own
        /// names.
        /// </summary>
        public static readonly string HTTPREQUEST_UNKNOWERROR = "-1";
        public static readonly string ACCOUNTINFO_PARSEERROR = "ACCOUNTINFO_PARSEERROR";
        public static readonly string HTTPREQUEST_NETWORKERROR = "HTTPREQUEST_NETWORKERROR";
        public static readonly string HTTPREQUEST_INVALIDOPERATION = "HTTPREQUEST_INVALIDOPERATION";
        public static readonly string HTTPREQUEST_CANCEL = "HTTPREQUEST_CANCEL";
        public static readonly string HTTPREQUEST_ARGUMENTNULL = "HTTPREQUEST_ARGUMENTNULL";
        /// <summary>
        /// Relative API paths, each with its own version segment (v2, v3, v4 or none), so changing
        /// one endpoint's version means changing only that constant; login has both a v3 and a v4
        /// path.
        /// </summary>
        public static readonly string LOGOUT_URL = "/openapi/v2/user/auth/logout";
        public static readonly string EMAILVERIFICATION_URL = "/openapi/v2/user/account/validation/email";
        public static readonly string GETUSERINFO_URL = "/openapi/v4/user/info";
        public static readonly string USERLOGIN_URL = "/openapi/v3/user/auth/login";
        public static readonly string USERLOGIN_V4_URL = "/openapi/v4/user/auth/login";
        public static readonly string RESETPASSWD_URL = "/openapi/user/account/resetpassword";
        public static readonly string UPDATEINFO_URL = "/openapi/user/info";
        public static readonly string REMOTELOGIN_USERCODE_URL = "/openapi/v2/user/auth/usercode";
        public static readonly string REMOTELOGIN_URL = "/openapi/v2/user/auth/remotelogin";
        public static readonly string REMOTELOGIN_USERCODE_URL_PREATOKEN = "/openapi/v4/user/auth/usercode/preatoken";
        public static readonly string REMOTELOGIN_STATUS_PREATOKEN = "/openapi/v4/user/auth/remotelogin/status";
        public static readonly string REMOTELOGIN_SSOATOKEN = "/openapi/v4/user/auth/remotelogin/login";
        public static readonly string REQUEST_2FA_MESSAGE_URL = "/openapi/v4/user/auth/2factor/request";
        public static readonly string REQUEST_2FA_PHONE_URL = "/openapi/v4/user/auth/2factor/phonenumber";
        public static readonly string AGREE_TERMS_URL = "/openapi/v2/user/terms";
        public static readonly string REQUEST_SN_CHECK = "/openapi/v2/user/account/device/check/sn";
        public static readonly string REQUEST_SN_UPDATE = "/openapi/v2/user/account/device/update/sn";
        public static readonly string REQUEST_TNC_MANDATORY = "/openapi/v4/user/requesttncmandatory";
        /// <summary>
        /// Unlike the other paths, this one ends with a slash, so whatever is appended goes
        /// straight after it.
        /// </summary>
        public static readonly string RQEUST_EMAIL_LIST_URL = "/apps/store/conf/sso/v2/emaildomains/";

    }
}
