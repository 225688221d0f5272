/*
 * Forwards app-management and account (SSO) requests to a remote "Was" module over
 * WebsocketConnection, and fans the event messages it pushes back out to listeners kept in the
 * static WasCBList. Each request method first calls init. init hands WasCallback to
 * WebsocketConnection under "WASCallback" only once. The method then builds a CommandObject with
 * module "Was", a function name and parameters, sends it with SendSync, and returns the reply as
 * an int, as JsonData, or as the raw string. Incoming events reach WasCallback, which runs the
 * listeners filed under the event's type text and then the catch-all "WASAllcb" entry. Because
 * registration is lazy, listeners added with AddEventListener get nothing until at least one
 * request method has run init.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Everything here is static, so WasCBList and bRegistered are shared by every caller in the
    /// process; there is no instance state.
    /// </summary>
    public class SealWas
    {
        /// <summary>
        /// Set by init after the first successful SetCallback, so later requests skip
        /// re-registering WasCallback.
        /// </summary>
        private static bool bRegistered = false;

        /*******************************************************\
         *  Definition
        \*******************************************************/

        static Dictionary<string, CallbackDelegate> WasCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Listener signature; the argument is the "rsp" object of an incoming event, parsed from
        /// its JSON text.
        /// </summary>
        public delegate void CallbackDelegate(JsonData InValue);

        //WAS event type
        public const int WAS_EVENT_INSTALL_START = 100;
        public const int WAS_EVENT_DOWNLOAD_PROGRESS = 101;
        public const int WAS_EVENT_DOWNLOAD_SUCCESS = 102;
        public const int WAS_EVENT_DOWNLOAD_FAILED = 103;
        public const int WAS_EVENT_DOWNLOAD_CANCELED = 104;
        public const int WAS_EVENT_INSTALL_PLUGIN = 105;
        public const int WAS_EVENT_DOWNLOAD_PLUGIN_FAILED = 106;
        public const int WAS_EVENT_INSTALL_PLUGIN_SUCCESS = 107;
        public const int WAS_EVENT_INSTALL_PLUGIN_FAILED = 108;
        public const int WAS_EVENT_INSTALL_PROGRESS = 109;
        public const int WAS_EVENT_INSTALL_SUCCESS = 110;
        public const int WAS_EVENT_INSTALL_FALIED = 111;
        /// <summary>
        /// Unlike its neighbours this is a string, sent as the function name by NotifySelfCB rather
        /// than compared with an event type.
        /// </summary>
        public const string WAS_EVENT_INSTALL_NOTIFY_CB = "NotifySelfCB";

        public const int WAS_EVENT_UNINSTALL_START = 120;
        public const int WAS_EVENT_UNINSTALL_PROGRESS = 121;
        public const int WAS_EVENT_UNINSTALL_SUCCESS = 122;
        public const int WAS_EVENT_UNINSTALL_FAILED = 123;
        public const int WAS_EVENT_INSTALL_CANCELED_SUCCESS = 130;
        public const int WAS_EVENT_INSTALL_CANCELED_FAILED = 131;

        public const int WAS_EVENT_MULTI_UNINSTALL_START = 140;
        public const int WAS_EVENT_MULTI_UNINSTALL_PROGRESS = 141;
        public const int WAS_EVENT_MULTI_UNINSTALL_CANCELED = 142;
        public const int WAS_EVENT_MULTI_UNINSTALL_COMPLETE = 143;
        public const int WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE = 144;

        public const int WAS_EVENT_APP_SYNC_COMPLETED = 200;
        public const int WAS_EVENT_APP_SYNC_UNINSTALL_COMPLETED = 201;
        public const int WAS_EVENT_APP_SYNC_INSTALL_COMPLETED = 202;
        public const int WAS_EVENT_APP_SYNC_FAILED = 203;

        /// <summary>
        /// Event codes are ints, but WasCBList is keyed by the text of eventType, so a listener for
        /// WAS_EVENT_APP_LIST_UPDATE is registered under "2000", not 2000.
        /// </summary>
        public const int WAS_EVENT_APP_LIST_UPDATE = 2000;
        public const int WAS_EVENT_APP_LIST_SYNC = 2001;

        public const int WAS_EVENT_RM_RESTORE_SUCCESS = 300;
        public const int WAS_EVENT_RM_RESTORE_FAILED = 301;

        public const int WAS_EVENT_APP_AUTO_UPDATE_COMPLETE = 400;

        public const int WAS_EVENT_LAUNCH_START = 900;
        public const int WAS_EVENT_LAUNCHED = 901;
        public const int WAS_EVENT_SHOWED = 902;
        public const int WAS_EVENT_LAUNCH_FAILED = 903;
        public const int WAS_EVENT_TERMINATE = 904;
        public const int WAS_EVENT_TERMINATE_FAILED = 905;
        public const int WAS_EVENT_RESUME = 906;
        public const int WAS_EVENT_RESUME_FAILED = 907;

        public const int WAS_APP_ID_TYPE_ID = 0;
        public const int WAS_APP_ID_TYPE_RUNTITLE = 1;

        //SSO event type
        public const int WAS_SSO_REQUEST_ACCESS_TOKEN = 3000;
        public const int WAS_SSO_STATE_CHANGE = 3001;
        public const int WAS_SSO_SHOW_POPUP = 3002;
        public const int WAS_SSO_REQUEST_OAUTH_TOKEN = 3003;
        public const int WAS_SSO_IDENTIFY_USER_INFO = 3004;

        //#sync state code
        public const int WAS_APPS_SYNC_STATUS_INIT = 0;
        public const int WAS_APPS_SYNC_STATUS_START = 1;
        public const int WAS_APPS_SYNC_STATUS_END_COMPLETE = 2;
        public const int WAS_APPS_SYNC_STATUS_END_FAIL_OTHERS = 3;
        public const int WAS_APPS_SYNC_STATUS_END_FAIL_MEMORY_FULL = 4;

        //# app feature type
        public const int WAS_APP_INFO_FEATURED_MYAPP = 1;
        public const int WAS_APP_INFO_FEATURED_RECOMMONDED = 2;
        /// <summary>
        /// 65535 is 0xFFFF, so it has both bit values 1 and 2 of the featured codes set; the
        /// premium ALL value below is the same number.
        /// </summary>
        public const int WAS_APP_INFO_FEATURED_ALL = 65535;

        //# app premium type
        public const int WAS_APP_INFO_PREMIUM_GAME_FALSE = 1;
        public const int WAS_APP_INFO_PREMIUM_GAME_TRUE = 2;
        public const int WAS_APP_INFO_PREMIUM_GAME_ALL = 65535;

        //app category
        public const int WAS_APPS_TYPE_WIDGET = 0x00000001;
        public const int WAS_APPS_TYPE_TIZEN_WEB_APP =	0x00000002;
        public const int WAS_APPS_TYPE_TIZEN_NATIVE_APP = 0x00000004;
        public const int WAS_APPS_TYPE_TIZEN_NETFLIX_APP = 0x00000008;
        public const int WAS_APPS_TYPE_TIZEN_GPLAYER_APP = 0x00000010;
        public const int WAS_APPS_TYPE_TIZEN_RACH_APP = 0x00000020;
        public const int WAS_APPS_TYPE_TIZEN_SDK_APP = 0x00000040;
        public const int WAS_APPS_TYPE_A2T_APP = 0x00000080;

        public const int WAS_APPS_TYPE_ALL = 65535;
        /// <summary>
        /// View modes are plain sequential values, not bits: 0x3 equals 0x1 | 0x2, so they cannot
        /// be combined and one is chosen at a time.
        /// </summary>
        public const int WAS_APP_VIEWMODE_MOSTLYPLAYED = 0x0;
        public const int WAS_APP_VIEWMODE_CUSTOM = 0x1;
        public const int WAS_APP_VIEWMODE_LASTDOWNLOAD = 0x2;
        public const int WAS_APP_VIEWMODE_A_TO_Z = 0x3;
        public const int WAS_APP_VIEWMODE_Z_TO_A = 0x4;

        //AutoUpdate Status code
        public const int WAS_AUTO_UPDATE_STATUS_INIT = 0;
        public const int WAS_AUTO_UPDATE_STATUS_START = 1;
        public const int WAS_AUTO_UPDATE_STATUS_END_COMPLETE = 2;
        public const int WAS_AUTO_UPDATE_STATUS_END_FAIL_OTHERS = 3;
        public const int WAS_AUTO_UPDATE_STATUS_END_FAIL_MEMORY_FULL = 4;

        //app running state
        public const int WAS_STOPPED = 0;
        public const int WAS_RUNNING = 1;

        //SSO login state
        public const int SSO_NOT_LOGIN = 0;
        public const int SSO_LOGEDIN = 1;

        //account linked CP
        public const int SSO_CP_NOT_LINK = 0;
        public const int SSO_CP_LINKED = 1;

        ////////////////////////////////////////////////////////////////////////


        public const int WAS_APPS_OPERATION_APP_SYNC = 0;
        public const int WAS_APPS_OPERATION_AUTO_UPDATE = 1;
        public const int WAS_APPS_OPERATION_MANUAL_UPDATE = 2;

        public const int WAS_REQUEST_NEED_UPDATE_APP_LIST = 0;

        ////////////////////////////////////////////////////////////////////////


        public const int SSO_TERM_DISAGREE_E = 0x00;
        public const int SSO_TERM_AGREE_E = 0x01;

        public const int SSO_LOGIN_PAGE_E = 0x0;
        public const int SSO_CREATE_ACCOUNT_PAGE_E = 0x1;
        public const int SSO_CREATE_ACCOUNT_FACEBOOK_PAGE_E = 0x2;
        public const int SSO_LOGOUT_PAGE_E = 0x3;
        public const int SSO_EDIT_PROFILE_PAGE_E = 0x4;
        public const int SSO_REMOVE_ACCOUNT_PAGE_E = 0x5;
        public const int SSO_TERMS_TC_PAGE_E = 0x6;
        public const int SSO_TERMS_PP_PAGE_E = 0x7;
        public const int SSO_TERMS_GAME_PAGE_E = 0x8;

        ////////////////////////////////////////////////////////////////////////

        //result value
        public const int WAS_TRUE = 0;
        public const int WAS_FALSE = -1;
        public const int WAS_FALSE_RETRY = -2;
        public const int WAS_DOING = -3;

        ////////////////////////////////////////////////////////////////////////

        public const int WAS_APPS_SETUP_NOT_START = 0;
        public const int WAS_APPS_SETUP_DOING = 1;
        public const int WAS_APPS_SETUP_SUCCESSFUL = 2;
        public const int WAS_APPS_SETUP_RESTORE = 3;

        /// <summary>
        /// The popup state has a third value, -1, before it is on (1) or off (0).
        /// </summary>
        public const int SSO_POPUP_NOT_READY = -1;
        public const int SSO_POPUP_OFF = 0;
        public const int SSO_POPUP_ON = 1;

        #region Was Command List

        /*
         * Database type command
         */

        //db-related commands
        public const int cmd_db_set_app_lock = 0;
        public const int cmd_db_get_ticker_mode = 1;
        public const int cmd_db_set_ticker_mode = 2;
        public const int cmd_db_get_emanual_id = 3;
        public const int cmd_db_get_app_count = 4;
        public const int cmd_db_get_app_list = 5;
        public const int cmd_db_get_recently_used_app_list = 6;
        public const int cmd_db_get_ticker_app_list = 7;
        public const int cmd_db_get_app_info = 8;
        public const int cmd_db_write_all_app_info_to_xml = 9;
        public const int cmd_db_get_app_runtitle_by_ait_id = 10;
        public const int cmd_db_find_app_login_state_change = 11;
        public const int cmd_db_get_appid_by_runtitle = 12;
        public const int cmd_db_get_infolink_ver = 13;
        public const int cmd_db_get_app_rating = 14;
        public const int cmd_db_set_app_rating = 15;
        public const int cmd_db_check_is_usb_app = 16;
        public const int cmd_db_get_tv_sync_status = 17;

        //sso-related commands
        public const int cmd_sso_register_cb = 0;
        public const int cmd_sso_get_login_info = 1;
        public const int cmd_sso_get_login_state = 2;
        public const int cmd_sso_get_guid = 3;
        public const int cmd_sso_get_auth_token = 4;
        public const int cmd_sso_get_cp_account_info = 5;
        public const int cmd_sso_is_linked_cp = 6;
        public const int cmd_sso_get_popup_state = 7;
        public const int cmd_sso_get_term_state = 8;
        public const int cmd_sso_request_access_token = 9;
        public const int cmd_sso_subscribe_login_state_change = 10;
        public const int cmd_sso_unsubscribe_login_state_change = 11;

        public const int cmd_sso_show = 12;
        public const int cmd_sso_generate_token_with_authcode = 13;
        public const int cmd_sso_identify_current_user_info = 14;

        #endregion

        /*******************************************************\
         *   API
        \*******************************************************/

        private static void init()
        {
            // Only the first request registers the callback; without this guard every request
            // would hand WasCallback to WebsocketConnection again.
            if (bRegistered == false)
            {
                SealLogger.D("SealWas - register callback!\n");
                // The flag is set only after SetCallback returns, so if SetCallback throws the
                // flag stays false and the next request tries again.
                WebsocketConnection.SetCallback("WASCallback", WasCallback);
                bRegistered = true;
            }
        }

        /// <summary>
        /// Dispatches one pushed message: the message must carry rsp.eventType, whose text selects
        /// the WasCBList entry. Specific listeners run first, then the "WASAllcb" listeners, and
        /// the same msg object goes to all of them.
        /// </summary>
        static string WasCallback(JsonData RetValue)
        {
            // For a numeric eventType such as 101, LitJson's ToString gives "101", which is the
            // key AddEventListener must have used.
            string ntype = RetValue["rsp"]["eventType"].ToString();
            SealLogger.E("SealWas - WasCallback eventType = " + ntype);

            // A single JsonData instance is shared by every handler below, so a handler that edits
            // msg changes what later handlers receive.
            JsonData msg = JsonHelper.ConvertJsonObject(RetValue["rsp"].ToString());

            if (WasCBList.ContainsKey(ntype))
            {
                // Splitting the multicast delegate puts each handler in its own try, so one
                // throwing handler is logged and the rest still run; invoking the combined
                // delegate directly would stop at the first exception.
                var methods = WasCBList[ntype].GetInvocationList();

                foreach (var handler in methods)
                {
                    var ReceivePlayObserver = (CallbackDelegate)handler;
                    try
                    {
                        ReceivePlayObserver.Invoke(msg);
                    }
                    catch (Exception e)
                    {
                        SealLogger.D("SealWas - WasCallback error = " + e);
                    }
                }
            }

            //AllMessage
            if (WasCBList.ContainsKey("WASAllcb"))
            {
                // The catch-all runs for every event, including types with no specific listener.
                // "WASAllcb" is an ordinary key, so AddEventListener("WASAllcb", f) adds to this
                // same chain.
                var methods = WasCBList["WASAllcb"].GetInvocationList();

                foreach (var handler in methods)
                {
                    var ReceivePlayObserver = (CallbackDelegate)handler;
                    try
                    {
                        ReceivePlayObserver.Invoke(msg);
                    }
                    catch (Exception e)
                    {
                        SealLogger.D("SealWas - WasCallback error = " + e);
                    }
                }
            }

            // The reply to WebsocketConnection is an empty string whatever the listeners did.
            return "";
        }


        /// <summary>
        /// Adding to an existing key combines delegates with +=, so adding the same delegate twice
        /// makes it run twice per event. This does not call init, so nothing is delivered until a
        /// request method has run.
        /// </summary>
        public static void AddEventListener(string eventType, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealWas - addEventListener eventType = " + eventType);

            if (WasCBList.ContainsKey(eventType))
            {
                WasCBList[eventType] += CbFunc;
            }
            else
            {
                WasCBList[eventType] = CbFunc;
            }
        }

        /// <summary>
        /// With CbFunc null, every listener for eventType is dropped. Otherwise -= removes one
        /// occurrence of CbFunc, and an unknown eventType is a no-op.
        /// </summary>
        public static void RemoveEventListener(string eventType, CallbackDelegate CbFunc = null)
        {
            SealLogger.D("SealWas - addEventListener eventType = " + eventType);

            if (WasCBList.ContainsKey(eventType))
            {
                if (CbFunc == null)
                {
                    WasCBList.Remove(eventType);
                }
                else
                {
                    WasCBList[eventType] -= CbFunc;
                    // When the last delegate is removed, the chain becomes null and the key must
                    // go. A null entry left in place would pass ContainsKey in WasCallback and
                    // then fail on GetInvocationList outside its try.
                    if (WasCBList[eventType] == null)
                    {
                        WasCBList.Remove(eventType);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces, rather than adds to, the catch-all chain. Any listener previously placed under
        /// "WASAllcb", including ones added through AddEventListener, is discarded.
        /// </summary>
        public static void SetAllEventListener(CallbackDelegate CbFunc)
        {
            SealLogger.D("SealWas - SetAllEventListener ");
            if (WasCBList.ContainsKey("WASAllcb")) {
                WasCBList.Remove("WASAllcb");
            }
            WasCBList["WASAllcb"] = CbFunc;
        }

        /// <summary>
        /// Clears only the catch-all entry; listeners registered for specific event types stay in
        /// WasCBList and keep firing.
        /// </summary>
        public static void RemoveAllEventListener()
        {
            SealLogger.E("SealWas - RemoveAllEventListener ");
            if (WasCBList.ContainsKey("WASAllcb")) {
                WasCBList.Remove("WASAllcb");
            }
        }

        /// <summary>
        /// Parameter keys here are "feature", "premium" and "type". The reply text is turned into
        /// the returned int by CommonFunc.ParseToInt.
        /// </summary>
        public static int GetAppCount(int feature, int premium, int appType)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getAppCount");
            co.AddParameters("feature", feature);
            co.AddParameters("premium", premium);
            co.AddParameters("type", appType);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas GetAppCount result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// The exact reply text "-1" yields null; any other reply, e.g. a JSON object string, is
        /// parsed and returned as JsonData.
        /// </summary>
        public static JsonData GetAppInfo(string appId)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getAppInfo");
            co.AddParameters("app_id", appId);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas GetAppInfo result =" + ret);

            if (ret == "-1")
            {
                return null;
            }

            return JsonHelper.ConvertJsonObject(ret);
        }

        /// <summary>
        /// Same flow as GetAppInfo under a different remote function name; the id is still sent
        /// under the key "app_id".
        /// </summary>
        public static JsonData GetAppInfoByTizenid(string appId)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getAppInfoByTizenid");
            co.AddParameters("app_id", appId);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas GetAppInfoByTizenid result =" + ret);

            if (ret == "-1")
            {
                return null;
            }

            return JsonHelper.ConvertJsonObject(ret);
        }


        /// <summary>
        /// All six filters and paging values are passed through unchecked, e.g. an index of 20 and
        /// a count of 0 are sent as-is. Only the literal reply "-1" becomes null.
        /// </summary>
        public static JsonData GetAppList(int feature, int premium, int appType, int viewMode, int index, int count)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getAppList");
            co.AddParameters("feature", feature);
            co.AddParameters("premium", premium);
            co.AddParameters("type", appType);
            co.AddParameters("viewmode", viewMode);
            co.AddParameters("index", index);
            co.AddParameters("count", count);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas GetAppList result =" + ret);

            if (ret == "-1")
            {
                return null;
            }

            return JsonHelper.ConvertJsonObject(ret);
        }

        /// <summary>
        /// Returns the parsed rating reply, or null when the reply text is exactly "-1".
        /// </summary>
        public static JsonData GetAppRating(string appId)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getAppRating");
            co.AddParameters("app_id", appId);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getAppRating result =" + ret);

            if (ret == "-1")
            {
                return null;
            }

            return JsonHelper.ConvertJsonObject(ret);
        }


        /// <summary>
        /// The lock flag is sent as an int under "is_lock"; this method does not limit it to 0 or
        /// 1.
        /// </summary>
        public static int SetAppLock(string appId, int isLock)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("setAppLock");
            co.AddParameters("app_id", appId);
            co.AddParameters("is_lock", isLock);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas setAppLock result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// The rating value is forwarded unchanged under "rating"; any range check happens on the
        /// receiving side, if at all.
        /// </summary>
        public static int SetAppRating(string appId, int rating)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("setAppRating");
            co.AddParameters("app_id", appId);
            co.AddParameters("rating", rating);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas setAppRating result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Install-related functions use camelCase keys "appId" and "appType", unlike the "app_id"
        /// of the query methods above. Each function's keys must match what the remote side
        /// expects, so do not unify them.
        /// </summary>
        public static int CancelInstallApp(string appId, int appType)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("cancelInstallApp");
            co.AddParameters("appId", appId);
            co.AddParameters("appType", appType);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas cancelInstallApp result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Takes no arguments; the reply code is converted with ParseToInt.
        /// </summary>
        public static int CancelMultiUninstallApps()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("cancelMultiUninstallApps");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas cancelMultiUninstallApps result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Returns only the immediate reply code of the request, parsed as an int; packetPath and
        /// installPath are forwarded as given.
        /// </summary>
        public static int InstallApp(string appId, int appType, string packetPath, string installPath)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("installApp");
            co.AddParameters("appId", appId);
            co.AddParameters("appType", appType);
            co.AddParameters("packetPath", packetPath);
            co.AddParameters("installPath", installPath);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas installApp result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Fire-and-forget: SendAsync is given a null callback, so no reply is read and nothing is
        /// returned. The function name comes from WAS_EVENT_INSTALL_NOTIFY_CB.
        /// </summary>
        public static void NotifySelfCB(string strAppsParam)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction(WAS_EVENT_INSTALL_NOTIFY_CB);
            co.AddParameters("AppsParam", strAppsParam);
            WebsocketConnection.SendAsync(co.GetCommand(), null);

            SealLogger.D("SealWas NotifySelfCB strAppsParam =" + strAppsParam);
        }

        /// <summary>
        /// SetParameters takes the caller's JsonData as the whole parameter set, so the caller must
        /// supply every key the remote function needs.
        /// </summary>
        public static int MultiUninstallApps(JsonData Param)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("multiUninstallApps");
            co.SetParameters(Param);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas multiUninstallApps result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Besides the function name, "uninstallApp" is also sent as a "func" parameter;
        /// MonitorAppAutoUpdate does the same.
        /// </summary>
        public static int UninstallApp(string appId, int appType)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("uninstallApp");
            co.AddParameters("func", "uninstallApp");
            co.AddParameters("appId", appId);
            co.AddParameters("appType", appType);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas uninstallApp result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Same appId and appType keys as InstallApp and UninstallApp.
        /// </summary>
        public static int UpdateApp(string appId, int appType)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("updateApp");
            co.AddParameters("appId", appId);
            co.AddParameters("appType", appType);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas updateApp result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// ForceLaunchApp, LaunchApp and LaunchAppForDeeplink send identical parameters. Only the
        /// remote function name differs, so any difference in behaviour is decided by the receiver.
        /// </summary>
        public static int ForceLaunchApp(string appId, string payload, string callerId)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("forceLaunchApp");
            co.AddParameters("appId", appId);
            co.AddParameters("payload", payload);
            co.AddParameters("callerId", callerId);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas forceLaunchApp result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Sends appId, payload and callerId under camelCase keys and returns the parsed reply
        /// code.
        /// </summary>
        public static int LaunchApp(string appId, string payload, string callerId)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("launchApp");
            co.AddParameters("appId", appId);
            co.AddParameters("payload", payload);
            co.AddParameters("callerId", callerId);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas launchApp result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Identical request shape to LaunchApp apart from the function name
        /// "launchAppForDeeplink".
        /// </summary>
        public static int LaunchAppForDeeplink(string appId, string payload, string callerId)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("launchAppForDeeplink");
            co.AddParameters("appId", appId);
            co.AddParameters("payload", payload);
            co.AddParameters("callerId", callerId);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas launchAppForDeeplink result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Only the app id is sent; the reply code is parsed with ParseToInt.
        /// </summary>
        public static int TerminateApp(string appId)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("terminateApp");
            co.AddParameters("appId", appId);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas terminateApp result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }


        /// <summary>
        /// The state comes back as reply text and is converted with ParseToInt.
        /// </summary>
        public static int GetSSOLoginState()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getSSOLoginState");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getSSOLoginState result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// A "-1" reply gives null. Otherwise a "returnStatus" entry of "0" is added to the parsed
        /// object, so callers see that entry only on this path.
        /// </summary>
        public static JsonData GetSSOLoginInfo()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getSSOLoginInfo");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getSSOLoginInfo result =" + ret);

            if (ret == "-1")
            {
                return null;
            }

            JsonData JData = JsonHelper.ConvertJsonObject(ret);
            JData.Add("returnStatus", "0");
            return JData;
        }


        /// <summary>
        /// The caller id goes under the lowercase key "callerid", unlike "callerId" in the launch
        /// methods; keep the spelling per function.
        /// </summary>
        public static int ShowSSOPopup(int type, string payload, string callerid)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("showSSOPopup");
            co.AddParameters("type", type);
            co.AddParameters("payload", payload);
            co.AddParameters("callerid", callerid);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas showSSOPopup result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Returns only the reply code. WasCBList is not touched, so listeners are managed
        /// separately through AddEventListener.
        /// </summary>
        public static int SubscribeSSOStateChange()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("subscribeSSOStateChange");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas subscribeSSOStateChange result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Mirrors SubscribeSSOStateChange; registered listeners stay in WasCBList after this call.
        /// </summary>
        public static int UnsubscribeSSOStateChange()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("unsubscribeSSOStateChange");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas unsubscribeSSOStateChange result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Returns parsed debug data, or null for the literal reply "-1".
        /// </summary>
        public static JsonData GetDebugInfo()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getDebugInfo");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getDebugInfo result =" + ret);

            if (ret == "-1")
            {
                return null;
            }

            return JsonHelper.ConvertJsonObject(ret);
        }

        /// <summary>
        /// Two literal replies, "-1" and "1-", give null. Any other reply is parsed and gets a
        /// "returnStatus" entry of "0", as in GetSSOLoginInfo.
        /// </summary>
        public static JsonData GetDeviceNeedMemory(int operateType)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getDeviceNeedMemory");
            co.AddParameters("operateType", operateType);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getDeviceNeedMemory result =" + ret);

            if (ret == "-1" || ret == "1-")
            {
                return null;
            }

            JsonData JData = JsonHelper.ConvertJsonObject(ret);
            JData.Add("returnStatus", "0");
            return JData;
        }

        /// <summary>
        /// The reply text is returned untouched, with no "-1" check, so a failure reply reaches the
        /// caller as that text.
        /// </summary>
        public static string GetInfolinkVer()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getInfolinkVer");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getInfolinkVer result =" + ret);

            return ret;
        }

        /// <summary>
        /// The reply text becomes the returned int through ParseToInt.
        /// </summary>
        public static int GetAppsSyncState()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getAppsSyncState");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getAppsSyncState result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Returns the raw reply text for the given key and app id; the caller must parse or check
        /// it.
        /// </summary>
        public static string GetMetadataKey(string key, string appId)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getMetadataKey");
            co.AddParameters("key", key);
            co.AddParameters("appId", appId);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getMetadataKey result =" + ret);

            return ret;
        }

        /// <summary>
        /// Raw reply text is returned, so any unit or number parsing is left to the caller.
        /// </summary>
        public static string GetUsedMemory()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getUsedMemory");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getUsedMemory result =" + ret);

            return ret;
        }

        /// <summary>
        /// Like GetUsedMemory but a different remote function; the result is again the unparsed
        /// reply string.
        /// </summary>
        public static string GetUsedMemoryByte()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getUsedMemoryByte");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getUsedMemoryByte result =" + ret);

            return ret;
        }

        /// <summary>
        /// Returns the reply code of the request itself, parsed as an int.
        /// </summary>
        public static int AppsSync()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("appsSync");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas appsSync result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// The state is returned as the int parsed from the reply.
        /// </summary>
        public static int CheckAppAutoUpdateState()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("checkAppAutoUpdateState");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas checkAppAutoUpdateState result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Unlike the other JsonData getters, a reply of "0" also yields null, as well as "-1"; any
        /// other text is parsed.
        /// </summary>
        public static JsonData GetInstallingApps()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getInstallingApps");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getInstallingApps result =" + ret);

            if (ret == "-1" || ret == "0")
            {
                return null;
            }

            return JsonHelper.ConvertJsonObject(ret);
        }

        /// <summary>
        /// Sends the app id and type under "appId" and "appType"; returns the parsed reply code.
        /// </summary>
        public static int MonitorWebAppInstallStatus(string appId, int appType)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("monitorWebAppInstallStatus");
            co.AddParameters("appId", appId);
            co.AddParameters("appType", appType);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas monitorWebAppInstallStatus result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Same parameters as MonitorWebAppInstallStatus under the "unmonitor" function name.
        /// </summary>
        public static int UnmonitorWebAppInstallStatus(string appId, int appType)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("unmonitorWebAppInstallStatus");
            co.AddParameters("appId", appId);
            co.AddParameters("appType", appType);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas unmonitorWebAppInstallStatus result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Returns the parsed int reply of "getTVSyncState".
        /// </summary>
        public static int GetTVSyncState()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getTVSyncState");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getTVSyncState result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Like UninstallApp, this repeats the function name in a "func" parameter as well as in
        /// SetFunction.
        /// </summary>
        public static int MonitorAppAutoUpdate()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("monitorAppAutoUpdate");
            co.AddParameters("func", "monitorAppAutoUpdate");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas monitorAppAutoUpdate result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// The type value is forwarded unchanged under "type"; the reply code is parsed with
        /// ParseToInt.
        /// </summary>
        public static int RequestAppList(int type)
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("requestAppList");
            co.AddParameters("type", type);
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas requestAppList result =" + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// The uid comes back as raw reply text, with no "-1" check or parsing.
        /// </summary>
        public static string GetLoginUid()
        {
            init();

            CommandObject co = new CommandObject();
            co.SetModule("Was");
            co.SetFunction("getLoginUid");
            string ret = WebsocketConnection.SendSync(co.GetCommand());

            SealLogger.D("SealWas getLoginUid result =" + ret);

            return ret;
        }
    }
}
