/*
 * Names the events passed between components through EventMediator. Each field's string value is
 * the key under which handlers are registered and triggered, so a publisher and its subscribers
 * must use the same field. Triggering a name with no handlers is only logged as an error, and it
 * does not throw.
 */
using CSAccount.Common_Util;

namespace CSAccount.Common_Util
{
    public class SSOEvent
    {
        /// <summary>
        /// The mediator's dictionary compares keys as exact, case-sensitive strings, so a literal
        /// that differs in case or spelling creates a separate event.
        /// </summary>
        public static readonly string EVENT_HIGHCONTRAST_CHANGED = "EVENT_HIGHCONTRAST_CHANGED";
        public static readonly string EVENT_ENLARGE_CHANGED = "EVENT_ENLARGE_CHANGED";
        public static readonly string EVENT_LANGUAGE_CHANGED = "EVENT_LANGUAGE_CHANGED";
        /// <summary>
        /// Triggered with an int result. When the KPI logger has subscribed, it sends its cached
        /// KPI entries only if the value is 1 and otherwise leaves the cache as it is.
        /// </summary>
        public static readonly string EVENT_TERMS_STATUS_CHANGED = "EVENT_TERMS_STATUS_CHANGED";
        public static readonly string EVENT_POWER_ON = "EVENT_POWER_ON";
        public static readonly string EVENT_MOBILE_OOBE_EASYSETUP = "EVENT_MOBILE_OOBE_EASYSETUP";
        public static readonly string EVENT_HANDLE_INTERNAL_ERROR = "EVENT_HANDLE_INTERNAL_ERROR";
        public static readonly string EVENT_CHECK_NETWORK_ERROR_TYPE = "EVENT_CHECK_NETWORK_ERROR_TYPE";

        public static readonly string EVENT_ACCOUNT_LOGIN_STATUS_CHANGE = "EVENT_ACCOUNT_LOGIN_STATUS_CHANGE";
        public static readonly string EVENT_ASK_SERVER_SEND_MAIL_CB = "EVENT_ASK_SERVER_SEND_MAIL_CB";
        public static readonly string EVENT_CHECK_USER_INFO_READY = "EVENT_CHECK_USER_INFO_READY";
        public static readonly string EVENT_GET_USER_INFO_READY = "EVENT_GET_USER_INFO_READY";
        public static readonly string EVENT_UPDATE_USER_INFO_FINISH = "EVENT_UPDATE_USER_INFO_FINISH";
        public static readonly string EVENT_ACCOUNT_PIC_UPDATE = "EVENT_ACCOUNT_PIC_UPDATE";

        public static readonly string EVENT_PUSH_SERVICE_SETUP_CB = "EVENT_PUSH_SERVICE_SETUP_CB";
        public static readonly string EVENT_PUSH_SERVICE_NOTIFICATION_CB = "EVENT_PUSH_SERVICE_NOTIFICATION_CB";

        public static readonly string EVENT_LOGIN_CB = "EVENT_LOGIN_CB";
        public static readonly string EVENT_RELOGIN_CB = "EVENT_RELOGIN_CB";
        public static readonly string EVENT_ACCOUNT_REMOVED = "EVENT_ACCOUNT_REMOVED";
        public static readonly string EVENT_ACCOUNT_LOGOUT = "EVENT_ACCOUNT_LOGOUT";
        public static readonly string EVENT_ACCOUNT_PROFILE_EDIT = "EVENT_ACCOUNT_PROFILE_EDIT";
        public static readonly string EVENT_SHOW_ACCOUNTLIST = "EVENT_SHOW_ACCOUNTLIST";
        public static readonly string EVENT_LOGIN = "EVENT_LOGIN";
        public static readonly string EVENT_UERCODE_GET = "EVENT_UERCODE_GET";

        public static readonly string EVENT_REMOGELOGIN = "EVENT_REMOGELOGIN";
        public static readonly string EVENT_REMOGELOGIN_STATUS_PREATOKEN = "EVENT_REMOGELOGIN_STATUS_PREATOKEN";
        public static readonly string EVENT_REMOGELOGIN_REFRESH = "EVENT_REMOGELOGIN_REFRESH";

        public static readonly string EVENT_RESETPASSWORD = "EVENT_RESETPASSWORD";
        public static readonly string EVENT_REMOVEACCOUNT_CB = "EVENT_REMOVEACCOUNT_CB";
        public static readonly string EVENT_WIN_ROTATE_CHANGE = "EVENT_WIN_ROTATE_CHANGE";
        /// <summary>
        /// The key value is EVENT_UERPHONE_GET, not the field name, so only code using this field
        /// or that exact literal will reach the same handlers.
        /// </summary>
        public static readonly string EVENT_USERPHONE_GET = "EVENT_UERPHONE_GET";
        public static readonly string EVENT_2FAMESSAGE_SEND = "EVENT_2FAMESSAGE_SEND";
        public static readonly string EVENT_2FA_VERIFY = "EVENT_2FA_VERIFY";
        public static readonly string EVENT_SN_CHECK = "EVENT_SN_CHECK";
        public static readonly string EVENT_SN_UPDATE = "EVENT_SN_UPDATE";
        public static readonly string EVENT_USERSNREGISTER_RESPONSE = "EVENT_USERSNREGISTER_RESPONSE";

        public static readonly string EVENT_PIN_USER_INFO_READY = "EVENT_PIN_USER_INFO_READY";

        public static readonly string EVENT_CLEAR_ACCOUNT_AND_PASSWORD = "EVENT_CLEAR_ACCOUNT_AND_PASSWORD";
        public static readonly string EVENT_BACK_FROM_2FA_TO_SIGNIN = "EVENT_BACK_FROM_2FA_TO_SIGNIN";

        /// <summary>
        /// PartialView adds each view's OnAutoHideView here, so one trigger calls the handler of
        /// every view currently added.
        /// </summary>
        public static readonly string EVENT_WINDOW_INSTANCE_FOCUS_LOST = "EVENT_WINDOW_INSTANCE_FOCUS_LOST";
        public static readonly string EVENT_WINDOW_INSTANCE_FOCUS_CHANGE = "EVENT_WINDOW_INSTANCE_FOCUS_CHANGE";
        public static readonly string EVENT_MYACCOUNT_MENU_FOCUSED = "EVENT_MYACCOUNT_MENU_FOCUSED";

        public static readonly string EVENT_REMOTELOGIN_PARTIAL_HIDE = "EVENT_REMOTELOGIN_PARTIAL_HIDE";

        public static readonly string EVENT_KEY_DOWN_MAGIC_KEY = "EVENT_KEY_DOWN_MAGIC_KEY";

        public static readonly string EVENT_KEY_TVREGISTRATION_MOBILE_OOBE = "EVENT_KEY_TVREGISTRATION_MOBILE_OOBE";
        public static readonly string EVENT_APPMANAGER_NEWAPP_LAUNCH = "EVENT_APPMANAGER_NEWAPP_LAUNCH";
    }
}
