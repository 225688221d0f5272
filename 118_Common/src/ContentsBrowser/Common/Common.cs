/*
 * Shared helpers for the content browser: Globals resolves this package's install root, and
 * VPCommonFunctions wraps device queries (viewing consent, settings menu state, multiview mode,
 * feature flags) and event logging. SendTrailerKPI turns a key/value map into a brace-wrapped,
 * URL-encoded string through BuildDes. BuildDes stamps in the app versions from the cached
 * CBVersion and CBDetailVersion. The string is logged only when the cached viewing consent reads
 * "true". Several queries catch exceptions and fall back to a default instead of throwing.
 * DictionaryExtension turns dictionaries into JSON text or a SafeJsonElement.
 */
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Device.Terms;
using Tizen.TV.System;
using Tizen.Applications;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace ContentsBrowser.Common
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID="com.quavilor.tv.ContentsBrowser";
        /// <summary>
        /// Evaluated once at type initialization through the BASE_PATH getter: a root R gives R +
        /// "/shared/res/".
        /// </summary>
        public static readonly string SHARED_RES_PATH=BASE_PATH+("/shared/res/");
        /// <summary>
        /// The first read asks the package manager and caches the result. DEFAULT_PATH is used when
        /// the package result is null or the query throws, so this getter never returns null.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    try
                    {
                        // When the package is missing, GetPackage's null result also leads to
                        // DEFAULT_PATH, as an exception does.
                        basePath = PackageManager.GetPackage(PACKAGE_ID)?.RootPath ?? DEFAULT_PATH;
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("[CBHome] get package info failed, use default path : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, ex.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "BASE_PATH", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 37);
                        basePath = DEFAULT_PATH;
                    }
                }
                return basePath;
            }
        }
        private const string DEFAULT_PATH="/opt/usr/apps/com.quavilor.tv.ContentsBrowser";
        public static readonly string PKG_NAME_SAFCOMMONPLUGIN="com.quavilor.tv.SAFCommonPlugin";
        /// <summary>
        /// Cache for BASE_PATH, where null means not resolved yet.
        /// </summary>
        private static string basePath=null;
    }
    public static class VPCommonFunctions
    {
        /// <summary>
        /// Backing cache for ViewingAgree, public so it can be read or set directly. It holds
        /// "true", "false", or null before the first lookup.
        /// </summary>
        public static string viewingAgree=null;
        /// <summary>
        /// Caches for CBVersion and CBDetailVersion, where null means not fetched yet.
        /// </summary>
        public static string cbVersion=null;
        public static string cbDetailVersion=null;
        public const string PKG_NAME_CB="com.quavilor.tv.ContentsBrowser";
        public const string PKG_NAME_CB_DETAIL="com.quavilor.tv.ContentsBrowserDetail";

        public static string GetChannelLockMenuItemId()
        {
            return "parental-lock";
        }

        /// <summary>
        /// Fetched once through GetViewingInfo and then reused, so a consent change after the first
        /// read is not seen until viewingAgree is reset.
        /// </summary>
        public static string ViewingAgree
        {
            get
            {
                if (viewingAgree==null)
                {
                    viewingAgree=GetViewingInfo();
                }
                return viewingAgree;
            }
            private
            set
            {
                viewingAgree=value;
            }
        }

        /// <summary>
        /// Reads the agreement value of the "viewing" disclaimer item into an int that starts at 0.
        /// Any positive value gives "true". Zero or a negative value, including a 0 the call left
        /// untouched, gives "false".
        /// </summary>
        public static string GetViewingInfo()
        {
            int ppAllowValues = 0;
            Terms.GetInstance().GetDisclaimerItemAgreement("viewing", ref ppAllowValues);
            FSLogger.InfoC("[CBHome] PPAllowValue = %d1", ppAllowValues, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetViewingInfo", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 99);
            if (ppAllowValues>0)
            {
                return "true";
            }
            return "false";
        }

        /// <summary>
        /// The return value says whether the query ran, and enable carries the answer. When the
        /// settings service is not ready or a call throws, the method returns false and enable
        /// stays false. Otherwise it returns true with the fetched flag, so callers must check
        /// both.
        /// </summary>
        public static bool CheckMenuItemEnable(string menuId, out bool enable)
        {
            enable = false;
            try
            {
                if (!Tizen.TV.Service.Settings.Settings.FlagServiceReady())
                {
                    FSLogger.ErrorC("[CBHome] Settings is not ready...!", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CheckMenuItemEnable", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 118);
                    return false;
                }
                // The settings query runs inside a CheckDeadlock scope labelled with the menu id,
                // and that scope is disposed as soon as the query returns or throws.
                using (new CheckDeadlock("GetItemPathEnable:" + menuId, "CheckMenuItemEnable", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 122))
                {
                    bool getPathEnable;
                    Tizen.TV.Service.Settings.Settings.GetItemPathEnable(menuId, out getPathEnable);
                    enable = getPathEnable;
                }
                FSLogger.InfoC("[CBHome] [%s1] GetItemPathEnable: %s2", 9999999, 9999999, 9999999, 9999999, 9999999, menuId, enable ? "TRUE" : "FALSE", null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CheckMenuItemEnable", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 128);
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] %s1", 9999999, 9999999, 9999999, 9999999, 9999999, ex.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CheckMenuItemEnable", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 132);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a JSON string from the config adapter and reports true only when its "mode"
        /// member's text equals "on". An empty or missing string, or a missing member, gives false.
        /// </summary>
        public static bool IsMultiviewRunning()
        {
            string text2;
            FSConfigAdapter.GetInstance().GetConfigStr((FSConfigAdapter.StrKey)69, out text2);
            if (!string.IsNullOrEmpty(text2))
            {
                SafeJsonElement safeJsonElement=JsonMapper.ToObject(text2);
                if ((safeJsonElement!=null) && safeJsonElement["mode"]!=null && safeJsonElement["mode"].ToString()=="on")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts at -1, and -1 is what comes back when the feature read throws.
        /// </summary>
        public static int GetWallVersion()
        {
            int result=-1;
            try
            {
                result=Config.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] exception = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, ex.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetWallVersion", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 161);
            }
            FSLogger.InfoC("[CBHome] WallVersion = %d1", result, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetWallVersion", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 163);
            return result;
        }

        /// <summary>
        /// Starts false, so a failed read returns the same value as an unsupported feature.
        /// </summary>
        public static bool IsSmartMonitorSupport()
        {
            bool result=false;
            try
            {
                result=Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] exception = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, ex.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "IsSmartMonitorSupport", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 175);
            }
            FSLogger.InfoC("[CBHome] IsSmartMonitorSupport = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, result ? "TRUE" : "FALSE", null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "IsSmartMonitorSupport", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 177);
            return result;
        }

        /// <summary>
        /// Builds the event description from the map and writes it synchronously to the event log,
        /// but only when viewing consent is "true". Every failure, including a null map hitting
        /// ToString, is caught and logged here.
        /// </summary>
        public static void SendTrailerKPI(IDictionary<string, string> description)
        {
            try
            {
                FSLogger.InfoC("[CBHome] received = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, description.ToString(), null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "SendTrailerKPI", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 185);
                string text2=BuildDes(description);
                // BuildDes has already run by this point, so the caller's map gains its extra keys
                // even when nothing is sent.
                if (ViewingAgree=="true")
                {
                    FSLogger.InfoC("[CBHome] SendTrailerKPI = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, text2, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "SendTrailerKPI", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 190);
                    Tizen.TV.Logger.Logger.AddEventLogSync("22_smarthub", "VW_CONTENT_PLAY", "EV902_VW", text2);
                }
            }
            catch (Exception ex)
            {
                FSLogger.InfoC("[CBHome] %s1", 9999999, 9999999, 9999999, 9999999, 9999999, ex.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "SendTrailerKPI", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 196);
            }
        }

        /// <summary>
        /// Fetched once. A null result from GetAPPVersion is not cached, so the lookup repeats on
        /// the next read; CBDetailVersion behaves the same way.
        /// </summary>
        public static string CBVersion
        {
            get
            {
                if (cbVersion==null)
                {
                    cbVersion=GetAPPVersion(PKG_NAME_CB);
                }
                return cbVersion;
            }
        }
        public static string CBDetailVersion
        {
            get
            {
                if (cbDetailVersion==null)
                {
                    cbDetailVersion=GetAPPVersion(PKG_NAME_CB_DETAIL);
                }
                return cbDetailVersion;
            }
        }
        /// <summary>
        /// Resolves the application's package and returns that package's version string. A null
        /// package result gives null, and a failed package query gives "0000-00000". The
        /// ApplicationInfo is disposed in both cases.
        /// </summary>
        public static string GetAPPVersion(string appID="com.quavilor.tv.ContentsBrowser")
        {
            FSLogger.DebugC("[CBHome] Start", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetAPPVersion", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 227);
            string version=string.Empty;
            ApplicationInfo applicationInfo=new ApplicationInfo(appID);
            if (applicationInfo!=null)
            {
                try
                {
                    version=PackageManager.GetPackage(applicationInfo.PackageId)?.Version;
                }
                catch (Exception ex)
                {
                    FSLogger.InfoC("[CBHome] ex.message = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, ex.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetAPPVersion", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 241);
                    version="0000-00000";
                }
                applicationInfo.Dispose();
            }
            FSLogger.InfoC("[CBHome] End, appVersion = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, version, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetAPPVersion", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 246);
            return version;
        }

        /// <summary>
        /// For example, versions 1.0.0 and 2.0.0 give "CBHome:1.0.0|CBDetail:2.0.0". A null version
        /// appears as nothing after its colon.
        /// </summary>
        public static string GetAppVerForRKPI()
        {
            return "CBHome:" + CBVersion + "|" + "CBDetail:" + CBDetailVersion;
        }

        /// <summary>
        /// Serializes the map as {key=value;key=value}. Keys go in raw, and values are URL-encoded
        /// as UTF-8, so a space becomes '+'. A null value adds nothing after '='. Missing
        /// target_group and appver keys are written into the caller's own dictionary first, so the
        /// dictionary is changed. A null map or any exception gives an empty string.
        /// </summary>
        private static string BuildDes(IDictionary<string, string> jsonObj)
        {
            try
            {
                if (jsonObj!=null)
                {
                    string text2="{";
                    if (!jsonObj.ContainsKey("target_group"))
                    {
                        jsonObj["target_group"]="";
                    }
                    if (!jsonObj.ContainsKey("appver"))
                    {
                        jsonObj["appver"]=GetAppVerForRKPI();
                    }
                    // Pairs are written in the dictionary's own enumeration order.
                    foreach (KeyValuePair<string, string> current in jsonObj)
                    {
                        FSLogger.DebugC("[CBHome] kvp.Key = %s1, Value = %s2", 9999999, 9999999, 9999999, 9999999, 9999999, current.Key, current.Value, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "BuildDes", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 276);
                        text2+=current.Key;
                        text2+="=";
                        text2+=(current.Value!=null) ? HttpUtility.UrlEncode(current.Value, Encoding.UTF8) : current.Value;
                        text2+=";";
                    }
                    text2+="}";
                    // The last ';' sits just before the closing brace and is removed, so
                    // "{a=1;b=2;}" becomes "{a=1;b=2}". The map always holds target_group by now,
                    // so a ';' is always found.
                    text2=text2.Remove(text2.LastIndexOf(";"), 1);
                    FSLogger.InfoC("[CBHome] BuildDes, des = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, text2, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "BuildDes", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 285);
                    return text2;
                }
                return "";
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] %s1", 9999999, 9999999, 9999999, 9999999, 9999999, ex.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "BuildDes", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/Common.cs", 295);
                return "";
            }
        }
    }
    public static class DictionaryExtension
    {
        public static string ToJsonString(this IDictionary<string, object> dic)
        {
            return JsonExtension.FromObject(dic).ToString();
        }
        /// <summary>
        /// Parses the FromObject result into a SafeJsonElement. ListExtension relies on this to
        /// serialize lists.
        /// </summary>
        public static SafeJsonElement ToSafeJsonElement(this IDictionary<string, object> dic)
        {
            return SafeJsonElement.Parse(JsonExtension.FromObject(dic));
        }
    }
}
