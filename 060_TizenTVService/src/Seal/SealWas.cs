/*
 * Wraps a remote "Was" module: request methods send it commands, and its events are passed on to
 * registered delegates. Each public request method first calls init and builds a CommandObject
 * with module "Was", a function name and named parameters. Most then send it through SendSyncData
 * and return the reply in one of three forms: an Int32 from CommonFunc.ParseToInt, a JsonData
 * where "-1" means null, or the raw string. SendSyncData and SendAsyncData choose the transport
 * from the TV product year: PISAClient from 23 on, SealTidlProxy at 22 while it is connected, and
 * WebsocketConnection otherwise. Events arrive in WasCallback, which init registers once, and are
 * dispatched from the static WasCBList dictionary, first to listeners keyed by the event type and
 * then to the catch-all under "WASAllcb".
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.SealIPC;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Every member is static, so all callers in the process share one listener table, one
    /// registration flag and one transport choice.
    /// </summary>
    public class SealWas
    {
        /// <summary>
        /// Set once init has handed WasCallback to WebsocketConnection; it is never cleared, so
        /// later init calls skip registration. Only request methods call init, so listeners added
        /// through AddEventListener receive nothing until some request method has run.
        /// </summary>
        static bool bRegistered = false;
        /// <summary>
        /// Service name given to PISAClient and SealTidlProxy on every send; the module name inside
        /// each command is set separately, with the literal "Was".
        /// </summary>
        static string className = "Was";

        /// <summary>
        /// A listener receives the "rsp" object of an event after JsonHelper has parsed it again.
        /// One parsed instance is shared by every listener called for that event, so a change one
        /// listener makes to it is seen by the listeners after it.
        /// </summary>
        public delegate void CallbackDelegate(JsonData InValue);
        // 0:eventName, 1:callback
        static Dictionary<string, CallbackDelegate> WasCBList = new Dictionary<string, CallbackDelegate>();
        /// <summary>
        /// Event codes come in blocks: 100–111 install and download, 120s uninstall, 130s cancel
        /// install, 140s multi-uninstall, 200s app sync, 300s restore, 400 auto update, 900s
        /// launcher, 3000s SSO. WasCallback matches listener keys against the string form of
        /// eventType, so if eventType arrives as the number 101, the listener must have been added
        /// under "101".
        /// </summary>
        public const int WAS_EVENT_INSTALL_START = 100;
        public const int WAS_EVENT_DOWNLOAD_PROGRESS = 101;
        public const int WAS_EVENT_DOWNLOAD_SUCCESS = 102;
        public const int WAS_EVENT_DOWNLOAD_FAILED = 103;
        public const int WAS_EVENT_DOWNLOAD_CANCELED = 104;  // Download Engine & App Manager Plugin
        public const int WAS_EVENT_INSTALL_PLUGIN = 105; //pkg install
        public const int WAS_EVENT_DOWNLOAD_PLUGIN_FAILED = 106;
        public const int WAS_EVENT_INSTALL_PLUGIN_SUCCESS = 107;
        public const int WAS_EVENT_INSTALL_PLUGIN_FAILED = 108;
        public const int WAS_EVENT_INSTALL_PROGRESS = 109;
        public const int WAS_EVENT_INSTALL_SUCCESS = 110;
        public const int WAS_EVENT_INSTALL_FALIED = 111;
        /// <summary>
        /// This is a function name, not an event code: NotifySelfCB sends it as the command's
        /// function.
        /// </summary>
        public const string WAS_EVENT_INSTALL_NOTIFY_CB = "NotifySelfCB";
        // Uninstall
        public const int WAS_EVENT_UNINSTALL_START = 120;
        public const int WAS_EVENT_UNINSTALL_PROGRESS = 121;
        public const int WAS_EVENT_UNINSTALL_SUCCESS = 122;
        public const int WAS_EVENT_UNINSTALL_FAILED = 123;
        // Cancel install
        public const int WAS_EVENT_INSTALL_CANCELED_SUCCESS = 130;
        public const int WAS_EVENT_INSTALL_CANCELED_FAILED = 131;
        // Multi Uninstall
        public const int WAS_EVENT_MULTI_UNINSTALL_START = 140;
        public const int WAS_EVENT_MULTI_UNINSTALL_PROGRESS = 141;
        public const int WAS_EVENT_MULTI_UNINSTALL_CANCELED = 142;
        public const int WAS_EVENT_MULTI_UNINSTALL_COMPLETE = 143;
        public const int WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE = 144;

        public const int WAS_EVENT_APP_SYNC_COMPLETED = 200;
        public const int WAS_EVENT_APP_SYNC_UNINSTALL_COMPLETED = 201;
        public const int WAS_EVENT_APP_SYNC_INSTALL_COMPLETED = 202;
        public const int WAS_EVENT_APP_SYNC_FAILED = 203;

        public const int WAS_EVENT_APP_LIST_UPDATE = 2000;  // Internal
        public const int WAS_EVENT_APP_LIST_SYNC = 2001;
        // misc
        public const int WAS_EVENT_RM_RESTORE_SUCCESS = 300;
        public const int WAS_EVENT_RM_RESTORE_FAILED = 301;
        // Auto Update
        public const int WAS_EVENT_APP_AUTO_UPDATE_COMPLETE = 400;
        // App Launcher
        public const int WAS_EVENT_LAUNCH_START = 900;
        public const int WAS_EVENT_LAUNCHED = 901;
        public const int WAS_EVENT_SHOWED = 902;
        public const int WAS_EVENT_LAUNCH_FAILED = 903;
        public const int WAS_EVENT_TERMINATE = 904;
        public const int WAS_EVENT_TERMINATE_FAILED = 905;
        public const int WAS_EVENT_RESUME = 906;
        public const int WAS_EVENT_RESUME_FAILED = 907;

        // AppID Type
        public const int WAS_APP_ID_TYPE_ID = 0;
        public const int WAS_APP_ID_TYPE_RUNTITLE = 1;

        // SSO
        // Launch TIZEN_SERVICEID_APP_SSO_LAYER_POPUP
        // Listen TIZEN_SERVICEID_APP_SSO_SHARE
        public const int WAS_SSO_REQUEST_ACCESS_TOKEN = 3000;
        public const int WAS_SSO_STATE_CHANGE = 3001;
        public const int WAS_SSO_SHOW_POPUP = 3002;
        public const int WAS_SSO_REQUEST_OAUTH_TOKEN = 3003;
        public const int WAS_SSO_IDENTIFY_USER_INFO = 3004;

        public const int WAS_APPS_SYNC_STATUS_INIT = 0;
        public const int WAS_APPS_SYNC_STATUS_START = 1;
        public const int WAS_APPS_SYNC_STATUS_END_COMPLETE = 2;
        public const int WAS_APPS_SYNC_STATUS_END_FAIL_OTHERS = 3;
        public const int WAS_APPS_SYNC_STATUS_END_FAIL_MEMORY_FULL = 4;

        /// <summary>
        /// Sent as the "feature" parameter by GetAppCount and GetAppList.
        /// </summary>
        public const int WAS_APP_INFO_FEATURED_MYAPP = 1;			// Show Device Supported app only
        public const int WAS_APP_INFO_FEATURED_RECOMMONDED = 2;		// Get Featured App from JSON
        public const int WAS_APP_INFO_FEATURED_ALL = 0xFFFF;		// Get App Info all

        /// <summary>
        /// Sent as the "premium" parameter by GetAppCount and GetAppList.
        /// </summary>
        public const int WAS_APP_INFO_PREMIUM_GAME_FALSE = 1;		// Get Only No-Premium Games
        public const int WAS_APP_INFO_PREMIUM_GAME_TRUE = 2;		// Get Only Premium Games
        public const int WAS_APP_INFO_PREMIUM_GAME_ALL = 0xFFFF;	// Get All App Type only games & apps

        /// <summary>
        /// Each type is a distinct bit (1, 2, 4 … 128), so types can be OR-ed together, e.g. WIDGET
        /// | TIZEN_WEB_APP = 3. WAS_APPS_TYPE_ALL, 0xFFFF, has all sixteen low bits set and so
        /// covers every listed type. GetAppCount and GetAppList send the value as "type" without
        /// changing it.
        /// </summary>
        public const int WAS_APPS_TYPE_WIDGET = 1;
        public const int WAS_APPS_TYPE_TIZEN_WEB_APP = 2;
        public const int WAS_APPS_TYPE_TIZEN_NATIVE_APP = 4;
        public const int WAS_APPS_TYPE_TIZEN_NETFLIX_APP = 8;
        public const int WAS_APPS_TYPE_TIZEN_GPLAYER_APP = 16;
        public const int WAS_APPS_TYPE_TIZEN_RACH_APP = 32;
        public const int WAS_APPS_TYPE_TIZEN_SDK_APP = 64;
        public const int WAS_APPS_TYPE_A2T_APP = 128;
        public const int WAS_APPS_TYPE_ALL = 0xFFFF;

        /// <summary>
        /// Sent unchanged as the "viewmode" parameter of GetAppList; the five values run from 0 to
        /// 4 with no gaps.
        /// </summary>
        public const int WAS_APP_VIEWMODE_MOSTLYPLAYED = 0;
        public const int WAS_APP_VIEWMODE_CUSTOM = 1;
        public const int WAS_APP_VIEWMODE_LASTDOWNLOAD = 2;
        public const int WAS_APP_VIEWMODE_A_TO_Z = 3;
        public const int WAS_APP_VIEWMODE_Z_TO_A = 4;

        public const int WAS_AUTO_UPDATE_STATUS_INIT = 0;
        public const int WAS_AUTO_UPDATE_STATUS_START = 1;
        public const int WAS_AUTO_UPDATE_STATUS_END_COMPLETE = 2;
        public const int WAS_AUTO_UPDATE_STATUS_END_FAIL_OTHERS = 3;
        public const int WAS_AUTO_UPDATE_STATUS_END_FAIL_MEMORY_FULL = 4;

        public const int WAS_STOPPED = 0;
        public const int WAS_RUNNING = 1;

        public const int SSO_NOT_LOGIN = 0;
        public const int SSO_LOGEDIN = 1;

        public const int SSO_CP_NOT_LINK = 0;
        public const int SSO_CP_LINKED = 1;

        public const int WAS_APPS_OPERATION_APP_SYNC = 0;
        public const int WAS_APPS_OPERATION_AUTO_UPDATE = 1;
        public const int WAS_APPS_OPERATION_MANUAL_UPDATE = 2;

        public const int WAS_REQUEST_NEED_UPDATE_APP_LIST = 0;

        public const int SSO_TERM_DISAGREE_E = 0;
        public const int SSO_TERM_AGREE_E = 1;

        public const int SSO_LOGIN_PAGE_E = 0;
        public const int SSO_CREATE_ACCOUNT_PAGE_E = 1;
        public const int SSO_CREATE_ACCOUNT_FACEBOOK_PAGE_E = 2;
        public const int SSO_LOGOUT_PAGE_E = 3;
        public const int SSO_EDIT_PROFILE_PAGE_E = 4;
        public const int SSO_REMOVE_ACCOUNT_PAGE_E = 5;
        public const int SSO_TERMS_TC_PAGE_E = 6;
        public const int SSO_TERMS_PP_PAGE_E = 7;
        public const int SSO_TERMS_GAME_PAGE_E = 8;

        public const int SSO_POPUP_NOT_READY = -1;
        public const int SSO_POPUP_OFF = 0;
        public const int SSO_POPUP_ON = 1;

        public const int WAS_APPS_SETUP_NOT_START = 0;
        public const int WAS_APPS_SETUP_DOING = 1;
        public const int WAS_APPS_SETUP_SUCCESSFUL = 2;
        public const int WAS_APPS_SETUP_RESTORE = 3;

        // app Error
        public const int WAS_TRUE = 0;		        // == c++ WAS_SUCCESS
        /// <summary>
        /// Every code other than WAS_TRUE is negative, so a result below zero is any of the three
        /// other codes.
        /// </summary>
        public const int WAS_FALSE = -1;
        public const int WAS_FALSE_RETRY = -2;		// The user can try again normally.
        public const int WAS_DOING = -3;

        /// <summary>
        /// Two separate code sets, each numbered from 0: cmd_db_* runs 0–17 and cmd_sso_* runs
        /// 0–14, so a bare number does not show which set it belongs to.
        /// </summary>
        public const Int32 cmd_db_set_app_lock = 0;
        public const Int32 cmd_db_get_ticker_mode = 1;
        public const Int32 cmd_db_set_ticker_mode = 2;
        public const Int32 cmd_db_get_emanual_id = 3;
        public const Int32 cmd_db_get_app_count = 4;
        public const Int32 cmd_db_get_app_list = 5;
        public const Int32 cmd_db_get_recently_used_app_list = 6;
        public const Int32 cmd_db_get_ticker_app_list = 7;
        public const Int32 cmd_db_get_app_info = 8;
        public const Int32 cmd_db_write_all_app_info_to_xml = 9;
        public const Int32 cmd_db_get_app_runtitle_by_ait_id = 10;
        public const Int32 cmd_db_find_app_login_state_change = 11;
        public const Int32 cmd_db_get_appid_by_runtitle = 12;
        public const Int32 cmd_db_get_infolink_ver = 13;
        public const Int32 cmd_db_get_app_rating = 14;
        public const Int32 cmd_db_set_app_rating = 15;
        public const Int32 cmd_db_check_is_usb_app = 16;
        public const Int32 cmd_db_get_tv_sync_status = 17;

        public const Int32 cmd_sso_register_cb = 0;
        public const Int32 cmd_sso_get_login_info = 1;
        public const Int32 cmd_sso_get_login_state = 2;
        public const Int32 cmd_sso_get_guid = 3;
        public const Int32 cmd_sso_get_auth_token = 4;
        public const Int32 cmd_sso_get_cp_account_info = 5;
        public const Int32 cmd_sso_is_linked_cp = 6;
        public const Int32 cmd_sso_get_popup_state = 7;
        public const Int32 cmd_sso_get_term_state = 8;

        public const Int32 cmd_sso_request_access_token = 9;
        public const Int32 cmd_sso_subscribe_login_state_change = 10;
        public const Int32 cmd_sso_unsubscribe_login_state_change = 11;
        public const Int32 cmd_sso_show = 12;
        public const Int32 cmd_sso_generate_token_with_authcode = 13;
        public const Int32 cmd_sso_identify_current_user_info = 14;
        
        /// <summary>
        /// Hooks WasCallback into WebsocketConnection under the name "WASCallback" the first time
        /// it runs. Every request method calls it first, so the event path is in place before the
        /// first command goes out. The hook is always made on WebsocketConnection, even when
        /// commands travel through PISAClient or SealTidlProxy.
        /// </summary>
        static void init()
        {
            if (bRegistered == false)
            {
                SealLogger.D("SealWas " + "- register callback!\n");
                WebsocketConnection.SetCallback("WASCallback", WasCallback);
                bRegistered = true;
            }
        }

        /// <summary>
        /// Relies on the message holding rsp.eventType. Listeners for that exact type run first,
        /// then the catch-all list. An event with no matching key and no catch-all is only logged.
        /// </summary>
        static string WasCallback(JsonData RetValue)
        {
            string eType = RetValue["rsp"]["eventType"].ToString();
            SealLogger.D("SealWas " + "- WasCallback eventType = " + eType);

            // The rsp object is parsed again from its text, and that one instance goes to both
            // dispatch passes below.
            JsonData cbValue  = JsonHelper.ConvertJsonObject(RetValue["rsp"].ToString());

            if (WasCBList.ContainsKey(eType))
            {
                // To avoid "Enumeration operation may not execute. "
                Delegate[] datas = WasCBList[eType].GetInvocationList();
                // Each delegate runs in its own try block, so a listener that throws is logged and
                // the rest still run. Because the invocation list was copied first, listeners
                // added or removed from inside a callback take effect only from the next event.
                foreach (CallbackDelegate data in datas)
                {
                    try
                    {
                        data(cbValue);
                    }
                    catch (Exception e)
                    {
                        SealLogger.D("SealWas " + "- WasCallback error = " + e);
                    }
                }
            }

            // The catch-all pass runs after the type-specific pass for every event, including
            // events that have no type-specific listener.
            if (WasCBList.ContainsKey("WASAllcb"))
            {
                // To avoid "Enumeration operation may not execute. "
                Delegate[] datas = WasCBList["WASAllcb"].GetInvocationList();
                foreach (CallbackDelegate data in datas)
                {
                    try
                    {
                        data(cbValue);
                    }
                    catch (Exception e)
                    {
                        SealLogger.D("SealWas " + "- WasCallback error = " + e);
                    }
                }
            }
            // The empty string is the value handed back to WebsocketConnection for every event.
            return "";
        }

        /// <summary>
        /// Combines CbFunc with any existing multicast delegate for the type instead of replacing
        /// it. A key of "WASAllcb" therefore adds to the catch-all that SetAllEventListener set.
        /// </summary>
        public static void AddEventListener(string eventType, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealWas " + "- addEventListener eventType = " + eventType);
            if (WasCBList.ContainsKey(eventType))
            {
                // Delegate addition does not drop duplicates: the same function added twice runs
                // twice per event.
                WasCBList[eventType] = WasCBList[eventType] + CbFunc;
            }
            else
            {
                WasCBList[eventType] = CbFunc;
            }
        }

        /// <summary>
        /// With no CbFunc, every listener for the event is removed. Removing the last delegate
        /// also removes the key, so no null entry is left for WasCallback.
        /// </summary>
        public static void RemoveEventListener(string eventType, CallbackDelegate CbFunc = null)
        {
            SealLogger.D("SealWas " + "- addEventListener eventType = " + eventType);
            if (WasCBList.ContainsKey(eventType))
            {
                if (CbFunc == null)
                {
                    WasCBList.Remove(eventType);
                }
                else
                {
                    // Subtraction removes only the last occurrence of CbFunc. For example, with f,
                    // g, f registered, removing f leaves f, g, so a function added twice must be
                    // removed twice.
                    WasCBList[eventType] = WasCBList[eventType] - CbFunc;
                    if (WasCBList[eventType] == null)
                    {
                        WasCBList.Remove(eventType);
                    }
                }
            }
        }
        // for all callback in was
        public static void SetAllEventListener(CallbackDelegate CbFunc)
        {
            SealLogger.D("SealWas " + "- SetAllEventListener ");
            if (WasCBList.ContainsKey("WASAllcb"))
            {
                WasCBList.Remove("WASAllcb");
            }
            // Replaces any earlier catch-all instead of combining with it, so this call drops
            // every catch-all delegate set before, including ones added with AddEventListener
            // under "WASAllcb".
            WasCBList["WASAllcb"] = CbFunc;
        }

        /// <summary>
        /// Clears only the catch-all entry; listeners registered for specific event types stay in
        /// place.
        /// </summary>
        public static void RemoveAllEventListener()
        {
            SealLogger.D("SealWas " + "- RemoveAllEventListener ");
            if (WasCBList.ContainsKey("WASAllcb"))
            {
                WasCBList.Remove("WASAllcb");
            }
        }

        /// <summary>
        /// The count is whatever CommonFunc.ParseToInt makes of the reply text. No sentinel check
        /// happens here, so a reply of "-1" comes back as the parser's reading of that text.
        /// </summary>
        public static Int32 GetAppCount(Int32 feature, Int32 premium, Int32 appType)
        {
            init();
            CommandObject gData = new CommandObject();

            gData.SetModule("Was");
            gData.SetFunction("getAppCount");
            gData.AddParameters("feature", feature);
            gData.AddParameters("premium", premium);
            gData.AddParameters("type", appType);

            string retValue = SendSyncData(gData.GetCommand());

            SealLogger.D("SealWas GetAppCount result =" + retValue);
            return CommonFunc.ParseToInt(retValue);
        }

        /// <summary>
        /// A reply of exactly "-1" yields null. Any other reply is parsed as JSON, so callers must
        /// check for null before reading fields.
        /// </summary>
        public static JsonData GetAppInfo(string appId)
        {
            init();
            CommandObject gData = new CommandObject();

            gData.SetModule("Was");
            gData.SetFunction("getAppInfo");
            gData.AddParameters("app_id", appId);

            string retMsg = SendSyncData(gData.GetCommand());

            SealLogger.D("SealWas GetAppInfo result =" + retMsg);

            if (retMsg == "-1")
            {
                return null;
            }
            else
            {
                return JsonHelper.ConvertJsonObject(retMsg);
            }
        }

        /// <summary>
        /// Both a "-1" reply and a null reply become "", so callers test for an empty string rather
        /// than null. Any other reply is returned untouched as the id.
        /// </summary>
        public static string GetAppIdByRuntitle(string appTitle)
        {
            init();
            CommandObject gData = new CommandObject();

            gData.SetModule("Was");
            gData.SetFunction("getAppRuntitle");
            gData.AddParameters("app_title", appTitle);
            string retMsg = SendSyncData(gData.GetCommand());

            SealLogger.D("SealWas GetAppInfo result = " + retMsg);

            if (retMsg == "-1" || retMsg == null)
            {
                return "";
            }
            else
                return retMsg;
        }

        /// <summary>
        /// Uses the same "-1"-to-null rule as GetAppInfo and sends the id under the same "app_id"
        /// key, but calls "getAppInfoByTizenid".
        /// </summary>
        public static JsonData GetAppInfoByTizenid(string appId)
        {
            init();
            CommandObject gData = new CommandObject();

            gData.SetModule("Was");
            gData.SetFunction("getAppInfoByTizenid");
            gData.AddParameters("app_id", appId);

            string retMsg = SendSyncData(gData.GetCommand());

            SealLogger.D("SealWas GetAppInfoByTizenid result =" + retMsg);

            if (retMsg == "-1")
                return null;
            else
                return JsonHelper.ConvertJsonObject(retMsg);
        }

        /// <summary>
        /// Index and count are sent as given. Nothing here checks for negative or zero values; they
        /// reach the service unchanged, and a "-1" reply yields null.
        /// </summary>
        public static JsonData GetAppList(Int32 feature, Int32 premium, Int32 appType, Int32 viewMode, Int32 index, Int32 count)
        {
            init();
            CommandObject gData = new CommandObject();

            gData.SetModule("Was");
            gData.SetFunction("getAppList");
            gData.AddParameters("feature", feature);
            gData.AddParameters("premium", premium);
            gData.AddParameters("type", appType);
            gData.AddParameters("viewmode", viewMode);
            gData.AddParameters("index", index);
            gData.AddParameters("count", count);
            string retMsg = SendSyncData(gData.GetCommand());

            SealLogger.D("SealWas GetAppList result =" + retMsg);

            if (retMsg == "-1")
            {
                return null;
            }
            else
            {
                return JsonHelper.ConvertJsonObject(retMsg);
            }
        }

        /// <summary>
        /// Uses the same "-1"-to-null rule as GetAppInfo; any other reply is parsed as JSON.
        /// </summary>
        public static JsonData GetAppRating(string appId)
        {
            init();
            CommandObject gData = new CommandObject();

            gData.SetModule("Was");
            gData.SetFunction("getAppRating");
            gData.AddParameters("app_id", appId);

            string retMsg = SendSyncData(gData.GetCommand());

            SealLogger.D("SealWas " + "getAppRating result =" + retMsg);

            if (retMsg == "-1")
            {
                return null;
            }
            else
            {
                return JsonHelper.ConvertJsonObject(retMsg);
            }
        }

        /// <summary>
        /// isLock is an Int32, not a bool, and is sent unchanged; the result is the parsed reply.
        /// </summary>
        public static Int32 SetAppLock(string appId, Int32 isLock)
        {
            init();
            CommandObject gData = new CommandObject();

            gData.SetModule("Was");
            gData.SetFunction("setAppLock");
            gData.AddParameters("app_id", appId);
            gData.AddParameters("is_lock", isLock);

            string retMsg = SendSyncData(gData.GetCommand());

            SealLogger.D("SealWas " + "setAppLock result =" + retMsg);

            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// The rating goes out without any range check; only the parsed reply comes back.
        /// </summary>
        public static Int32 SetAppRating(string appId, Int32 rating)
        {
            init();
            CommandObject gData = new CommandObject();

            gData.SetModule("Was");
            gData.SetFunction("setAppRating");
            gData.AddParameters("app_id", appId);
            gData.AddParameters("rating", rating);

            string retMsg = SendSyncData(gData.GetCommand());

            SealLogger.D("SealWas " + "setAppRating result =" + retMsg);

            return CommonFunc.ParseToInt(retMsg);
        }


        /// <summary>
        /// From here on, methods send "appId" and "appType" as keys, unlike the "app_id" key of the
        /// query methods above. Key spelling must match the function being called.
        /// </summary>
        public static Int32 CancelInstallApp(string appId, Int32 appType)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("cancelInstallApp");
            gData.AddParameters("appId", appId);
            gData.AddParameters("appType", appType);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas " + "cancelInstallApp result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        //multiUninstall 
        public static Int32 CancelMultiUninstallApps()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("cancelMultiUninstallApps");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas " + "cancelMultiUninstallApps result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// Both paths are sent as given, without any check; the returned integer is only the parsed
        /// immediate reply.
        /// </summary>
        public static Int32 InstallApp(string appId, Int32 appType, string packetPath, string installPath)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("installApp");
            gData.AddParameters("appId", appId);
            gData.AddParameters("appType", appType);
            gData.AddParameters("packetPath", packetPath);
            gData.AddParameters("installPath", installPath);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas installApp result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// Fire-and-forget through SendAsyncData, so nothing comes back. On year 23 or later with
        /// PISA not initialised, the message is logged and not sent. The command string is cast to
        /// JsonData because SendAsyncData takes JsonData and turns it back into text with ToString.
        /// </summary>
        public static void NotifySelfCB(string strAppsParam)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction(WAS_EVENT_INSTALL_NOTIFY_CB);
            gData.AddParameters("AppsParam", strAppsParam);
            SendAsyncData((JsonData)gData.GetCommand());
            SealLogger.D("SealWas NotifySelfCB " + "strAppsParam =" + strAppsParam);
        }

        /// <summary>
        /// The caller's JsonData becomes the whole parameter set through SetParameters, so its
        /// shape must already match what the service expects; nothing is added or checked here.
        /// </summary>
        public static Int32 MultiUninstallApps(JsonData Param)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("multiUninstallApps");
            gData.SetParameters(Param);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas multiUninstallApps result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// Besides being set as the function, the name is also sent as a "func" parameter.
        /// MonitorAppAutoUpdate does the same; no other method here does.
        /// </summary>
        public static Int32 UninstallApp(string appId, Int32 appType)
        {

            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("uninstallApp");
            gData.AddParameters("func", "uninstallApp");
            gData.AddParameters("appId", appId);
            gData.AddParameters("appType", appType);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas uninstallApp result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        public static Int32 UpdateApp(string appId, Int32 appType)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("updateApp");
            gData.AddParameters("appId", appId);
            gData.AddParameters("appType", appType);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas updateApp result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// ForceLaunchApp, LaunchApp and LaunchAppForDeeplink send the same three parameters and
        /// differ only in function name, so what each launch mode does is decided by the receiving
        /// side.
        /// </summary>
        public static Int32 ForceLaunchApp(string appId, string payload, string callerId)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("forceLaunchApp");
            gData.AddParameters("appId", appId);
            gData.AddParameters("payload", payload);
            gData.AddParameters("callerId", callerId);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas forceLaunchApp result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        public static Int32 LaunchApp(string appId, string payload, string callerId)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("launchApp");
            gData.AddParameters("appId", appId);
            gData.AddParameters("payload", payload);
            gData.AddParameters("callerId", callerId);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas launchApp result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        public static Int32 LaunchAppForDeeplink(string appId, string payload, string callerId)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("launchAppForDeeplink");
            gData.AddParameters("appId", appId);
            gData.AddParameters("payload", payload);
            gData.AddParameters("callerId", callerId);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas launchAppForDeeplink result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// Sends only the app id; the result is the parsed immediate reply.
        /// </summary>
        public static Int32 TerminateApp(string appId)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("terminateApp");
            gData.AddParameters("appId", appId);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas terminateApp result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// Returns the parsed reply as it is; nothing here maps it onto the SSO_* constants.
        /// </summary>
        public static Int32 GetSSOLoginState()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getSSOLoginState");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getSSOLoginState result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// On success, adds a "returnStatus" entry holding the string "0" to the parsed object. A
        /// "-1" reply gives null and no such entry.
        /// </summary>
        public static JsonData GetSSOLoginInfo()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getSSOLoginInfo");
            string retMsg = SendSyncData(gData.GetCommand());

            SealLogger.D("SealWas getSSOLoginInfo result =" + retMsg);

            if (retMsg == "-1")
            {
                return null;
            }
            else
            {
                JsonData retVal = JsonHelper.ConvertJsonObject(retMsg);
                retVal.Add("returnStatus", "0");
                return retVal;
            }
        }

        /// <summary>
        /// Unlike the other request methods, this calls WebsocketConnection.SendSync directly. It
        /// uses the websocket whatever the product year and never reaches PISAClient or
        /// SealTidlProxy.
        /// </summary>
        public static Int32 ShowSSOPopup(Int32 type, string payload, string callerid)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("showSSOPopup");
            gData.AddParameters("type", type);
            gData.AddParameters("payload", payload);
            gData.AddParameters("callerid", callerid);
            string retMsg = WebsocketConnection.SendSync(gData.GetCommand());
            SealLogger.D("SealWas showSSOPopup result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// This class records nothing about the subscription: each call sends a new request, and
        /// UnsubscribeSSOStateChange is a separate command.
        /// </summary>
        public static Int32 SubscribeSSOStateChange()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("subscribeSSOStateChange");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas subscribeSSOStateChange result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        public static Int32 UnsubscribeSSOStateChange()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("unsubscribeSSOStateChange");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas unsubscribeSSOStateChange result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// Uses the same "-1"-to-null rule as the other JSON queries.
        /// </summary>
        public static JsonData GetDebugInfo()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getDebugInfo");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getDebugInfo result =" + retMsg);
            if (retMsg == "-1")
            {
                return null;
            }
            else
            {
                return JsonHelper.ConvertJsonObject(retMsg);
            }
        }

        /// <summary>
        /// Two replies map to null, "-1" and "1-". Any other reply is parsed and, as in
        /// GetSSOLoginInfo, gets "returnStatus" = "0".
        /// </summary>
        public static JsonData GetDeviceNeedMemory(int operateType)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getDeviceNeedMemory");
            gData.AddParameters("operateType", operateType);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getDeviceNeedMemory result =" + retMsg);

            if (retMsg == "-1" || retMsg == "1-")
            {
                return null;
            }
            else
            {
                JsonData retVal = JsonHelper.ConvertJsonObject(retMsg);
                retVal.Add("returnStatus", "0");
                return retVal;
            }
        }

        /// <summary>
        /// Returns the reply text unchanged. On year 23 or later with PISA not ready, the caller
        /// receives SendSyncData's not-connected message in place of a version.
        /// </summary>
        public static string GetInfolinkVer()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getInfolinkVer");
            String appName = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getInfolinkVer result =" + appName);

            return appName;
        }

        public static Int32 GetAppsSyncState()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getAppsSyncState");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getAppsSyncState result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// The reply is returned as raw text with no sentinel check, so "-1" reaches the caller as
        /// the string "-1".
        /// </summary>
        public static string GetMetadataKey(string key, string appId)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getMetadataKey");
            gData.AddParameters("key", key);
            gData.AddParameters("appId", appId);
            String retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getMetadataKey result =" + retMsg);
            return retMsg;
        }

        /// <summary>
        /// Both memory queries return raw reply text, and the caller parses it; they differ only in
        /// the function name sent.
        /// </summary>
        public static string GetUsedMemory()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getUsedMemory");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getUsedMemory result =" + retMsg);
            return retMsg;
        }

        public static string GetUsedMemoryByte()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getUsedMemoryByte");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getUsedMemoryByte result =" + retMsg);
            return retMsg;
        }

        /// <summary>
        /// Returns only the parsed immediate reply; GetAppsSyncState is the separate query for the
        /// sync state.
        /// </summary>
        public static Int32 AppsSync()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("appsSync");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas appsSync result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        public static Int32 CheckAppAutoUpdateState()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("checkAppAutoUpdateState");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas checkAppAutoUpdateState result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// A reply of "0" as well as "-1" gives null, so a caller gets null rather than an empty
        /// list and must test for it.
        /// </summary>
        public static JsonData GetInstallingApps()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getInstallingApps");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getInstallingApps result =" + retMsg);
            if (retMsg == "-1" || retMsg == "0")
            {
                return null;
            }
            else
            {
                return JsonHelper.ConvertJsonObject(retMsg);
            }
        }

        /// <summary>
        /// Monitor and Unmonitor send the same keys. Each call is a separate request, and this
        /// class keeps no record of which apps are monitored.
        /// </summary>
        public static Int32 MonitorWebAppInstallStatus(string appId, Int32 appType)
        {

            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("monitorWebAppInstallStatus");
            gData.AddParameters("appId", appId);
            gData.AddParameters("appType", appType);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas monitorWebAppInstallStatus result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        public static Int32 UnmonitorWebAppInstallStatus(string appId, Int32 appType)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("unmonitorWebAppInstallStatus");
            gData.AddParameters("appId", appId);
            gData.AddParameters("appType", appType);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas unmonitorWebAppInstallStatus result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        public static Int32 GetTVSyncState()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getTVSyncState");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getTVSyncState result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        public static Int32 MonitorAppAutoUpdate()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("monitorAppAutoUpdate");
            gData.AddParameters("func", "monitorAppAutoUpdate");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas monitorAppAutoUpdate result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// type goes out unchanged; WAS_REQUEST_NEED_UPDATE_APP_LIST (0) is the only request
        /// constant declared here.
        /// </summary>
        public static Int32 RequestAppList(Int32 type)
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("requestAppList");
            gData.AddParameters("type", type);
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas requestAppList result =" + retMsg);
            return CommonFunc.ParseToInt(retMsg);
        }

        /// <summary>
        /// Returns the raw reply text, including SendSyncData's not-connected message when PISA is
        /// not ready.
        /// </summary>
        public static string GetLoginUid()
        {
            init();
            CommandObject gData = new CommandObject();
            gData.SetModule("Was");
            gData.SetFunction("getLoginUid");
            string retMsg = SendSyncData(gData.GetCommand());
            SealLogger.D("SealWas getLoginUid result =" + retMsg);
            return retMsg;
        }

        /// <summary>
        /// Chooses the transport by product year in the same order as SendSyncData, but no reply
        /// comes back. From year 23 it needs PISAClient initialised and otherwise logs and drops
        /// the message. At 22 it uses SealTidlProxy when connected. In all other cases, including
        /// 22 with the proxy down, it uses WebsocketConnection.
        /// </summary>
        private static void SendAsyncData(JsonData sendMsg)
        {
            // TV Product year 23 or higher is S-Seal.
            if (WebsocketConnection.GetTVProductYear() >= 23)
            {
                if (PISAClient.CheckSealInitStatus())
                {
                    // PISA
                    PISAClient.SendAsync(className, sendMsg.ToString(), null);
                }
                else
                {
                    SealLogger.E("Not connect Dseal PISA service yet");
                }
            }
            else if(WebsocketConnection.GetTVProductYear() == 22 && SealTidlProxy.IsConnected())
            {
                // TIDL
                SealTidlProxy.SendAsync(className, sendMsg.ToString(), null);
            }else{
                // websocket
                WebsocketConnection.SendAsync(sendMsg.ToString(), null);
            }
        }

        /// <summary>
        /// Example routing: year 24 with PISA ready goes to PISAClient. Year 24 without PISA ready
        /// returns the literal not-connected text, with no fallback to the websocket. Year 22 with
        /// SealTidlProxy disconnected, and year 21, go to WebsocketConnection. Integer callers
        /// parse the not-connected text and string callers return it as the reply. GetTVProductYear
        /// is read up to twice per call, once for each branch test.
        /// </summary>
        private static string SendSyncData(string sendMsg)
        {
            // TV Product year 23 or higher is S-Seal.
            if (WebsocketConnection.GetTVProductYear() >= 23)
            {
                if (PISAClient.CheckSealInitStatus())
                {
                    // PISA
                    return PISAClient.SendSync(className, sendMsg);
                }
                else
                {
                    SealLogger.E("Not connect Dseal PISA service yet");
                    return "Not connect Dseal PISA service yet";
                }
            }
            else if(WebsocketConnection.GetTVProductYear() == 22 && SealTidlProxy.IsConnected())
            {
                // TIDL
                return SealTidlProxy.SendSync(className, sendMsg);
            }else{
                // websocket
                return WebsocketConnection.SendSync(sendMsg);
            }
        }
    }

}
