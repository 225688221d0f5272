/*
 * Static helpers for the view plugin that query TV state and send viewing KPI events. Several of
 * them catch lookup failures, log them and return a default. SendTrailerKPI reads the cached
 * viewing agreement and builds its description with BuildDes, which adds an app version made from
 * two cached package versions. It logs the event only when the agreement is "true". Cached values
 * are filled on first read and stay until their public fields are set back to null.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{

    using ContentsBrowser.Common;//JsonMapper, SafeJsonElement
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Web;
    using Tizen.TV.Device.Terms;
    using Tizen.TV.Logger;
    using Tizen.TV.Service.Settings;
    using Tizen.TV.System;
    using Tizen.Applications;
    using global::System.Xml;

    public static class VPCommonFunctions
    {
        public const string PKG_NAME_CB = "com.quavilor.tv.ContentsBrowser";
        public const string PKG_NAME_CB_DETAIL = "com.quavilor.tv.ContentsBrowserDetail";

        public static string GetChannelLockMenuItemId()
        {
            string id = "";
            // "US" and "KR" map to "parental-lock". Any other code, including null, maps to the
            // DVB rating lock item.
            string countryCode = Vconf.GetString ("db/comss/countrycode");
            if (countryCode == "US" || countryCode == "KR") {
                id = "parental-lock";
            } else {
                id = "program-rating-lock-dvb";
            }
            return id;
        }

        /// <summary>
        /// While this is null, the next read of ViewingAgree queries Terms again. Once read, the
        /// value is fixed until reset.
        /// </summary>
        public static string viewingAgree = null;
        public static string ViewingAgree {
            get{
                if (viewingAgree == null){
                    viewingAgree = GetViewingInfo();
                }
                return viewingAgree;
            }
            private set {
                viewingAgree = value;
            }
        }

        public static string GetViewingInfo() {
            int PPAllowValue = 0;

            Terms t = Terms.GetInstance();
            t.GetDisclaimerItemAgreement("viewing", ref PPAllowValue);

            FSLogger.InfoC("[CBHome] PPAllowValue = %d1", PPAllowValue);

            // Only a positive agreement value gives "true". Zero or a negative value gives
            // "false". The result is a string because callers compare it with "true".
            if(PPAllowValue > 0) {
                return "true";
            }
            return "false";
        }

        /// <summary>
        /// The return value tells whether the query succeeded. Enable holds the menu state only
        /// when this returns true. If Settings is not ready or the call throws, the method returns
        /// false and enable stays false.
        /// </summary>
        public static bool CheckMenuItemEnable(string menuId, out bool enable)
        {
            enable = false;
            try {
                if (!Tizen.TV.Service.Settings.Settings.FlagServiceReady()) {
                    FSLogger.ErrorC("[CBHome] Settings is not ready...!");
                    return false;
                }

                // The Settings call runs inside a CheckDeadlock scope labelled with the menu id.
                // The scope is disposed as soon as the lookup returns.
                using (var blocker = new CheckDeadlock ("GetItemPathEnable:" + menuId)) {
                    Tizen.TV.Service.Settings.Settings.GetItemPathEnable(menuId, out bool target);
                    enable = target;
                }
                FSLogger.InfoC("[CBHome] [%s1] GetItemPathEnable: %s2", menuId, enable ? "TRUE" : "FALSE");
            } catch (Exception e) {
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
                return false;
            }

            return true;
        }

        public static bool IsMultiviewRunning()
        {
            FSConfigAdapter.GetInstance ().GetConfigStr (FSConfigAdapter.StrKey.INFORMATION_ALLINONE_SHARE, out string jsonStr);
            if (!string.IsNullOrEmpty (jsonStr)) {
                SafeJsonElement jsonObj = JsonMapper.ToObject (jsonStr);
                // This is true only when the shared JSON has a "mode" entry whose text is exactly
                // "on". An empty config or a missing key gives false.
                if (jsonObj != null && jsonObj["mode"] != null && jsonObj["mode"].ToString () == "on")
                    return true;
            }
            return false;
        }

        public static int GetWallVersion() {
            // The result stays -1 when the custom feature lookup throws.
            int version = -1;
            try {
                version = Tizen.TV.System.Config.system_info.GetCustomInt ("com.quavilor/featureconf/the_wall_version");
            } catch (Exception e) {
                FSLogger.ErrorC("[CBHome] exception = %s1", e.Message);
            }
            FSLogger.InfoC("[CBHome] WallVersion = %d1", version);
            return version;
        }

        public static bool IsSmartMonitorSupport() {
            bool isSmartMonitorFeatureSupport = false;
            try {
                isSmartMonitorFeatureSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            } catch(Exception e) {
                FSLogger.ErrorC("[CBHome] exception = %s1", e.Message);
            }
            FSLogger.InfoC("[CBHome] IsSmartMonitorSupport = %s1", isSmartMonitorFeatureSupport ? "TRUE" : "FALSE");
            return isSmartMonitorFeatureSupport;
        }

        public static void SendTrailerKPI(IDictionary<string,string> description)
        {
            try {
                FSLogger.InfoC("[CBHome] received = %s1", description.ToString());
                // BuildDes adds target_group and appver to the caller's dictionary if they are
                // missing, so the passed dictionary is changed.
                string des = BuildDes(description);
                string viewingAgree = ViewingAgree;
                if (viewingAgree == "true") {
                    FSLogger.InfoC("[CBHome] SendTrailerKPI = %s1", des);
                    // The event is sent only with viewing consent. Any exception from the steps
                    // above is logged and swallowed.
                    Tizen.TV.Logger.Logger.AddEventLogSync("22_smarthub", "VW_CONTENT_PLAY", "EV902_VW", des);
                }
            } catch (Exception e) {
                FSLogger.InfoC("[CBHome] %s1", e.Message);
            }
        }

        public static string cbVersion = null;
        public static string CBVersion {
            get {
                if (cbVersion == null) {
                    cbVersion = GetAPPVersion (PKG_NAME_CB);
                }
                return cbVersion;
            }
        }

        public static string cbDetailVersion = null;
        public static string CBDetailVersion {
            get {
                if (cbDetailVersion == null) {
                    cbDetailVersion = GetAPPVersion (PKG_NAME_CB_DETAIL);
                }
                return cbDetailVersion;
            }
        }

        public static string GetAPPVersion(string appID = PKG_NAME_CB)
        {
            FSLogger.DebugC ("[CBHome] Start");

            string appVersion = "";

            var appInfo = new ApplicationInfo (appID);
            if (appInfo != null) {
                var xmlDoc = new XmlDocument ();
                try {
                    // This is null when the package lookup returns null. It becomes "0000-00000"
                    // when the lookup throws.
                    appVersion = PackageManager.GetPackage (appInfo.PackageId)?.Version;
                } catch (Exception ex) {
                    FSLogger.InfoC ("[CBHome] ex.message = %s1", ex.Message);
                    appVersion = "0000-00000";
                }
                // Dispose still runs after a caught lookup failure, because the catch block does
                // not rethrow.
                appInfo.Dispose ();
            }
            FSLogger.InfoC ("[CBHome] End, appVersion = %s1", appVersion);
            return appVersion;
        }

        public static string GetAppVerForRKPI()
        {
            // For example, package versions 1.0 and 2.0 give "CBHome:1.0|CBDetail:2.0".
            return "CBHome:" + CBVersion + "|" + "CBDetail:" + CBDetailVersion;
        }

        /// <summary>
        /// Builds "{key=value;...}" from the dictionary in its enumeration order, with each value
        /// URL-encoded as UTF-8. For example, a="x y" plus the two added keys could give
        /// "{a=x+y;target_group=;appver=CBHome:1.0|CBDetail:2.0}", with "|" and ":" also
        /// percent-encoded.
        /// </summary>
        static string BuildDes(IDictionary<string, string> jsonObj)
        {
            try {
                if (jsonObj != null) {
                    string des = "{";
                    if(!jsonObj.ContainsKey("target_group")) {
                        jsonObj["target_group"] = "";
                    }
                    if(!jsonObj.ContainsKey("appver")) {
                        jsonObj["appver"] = GetAppVerForRKPI();
                    }

                    foreach(KeyValuePair<string,string> kvp in jsonObj) {
                        FSLogger.DebugC("[CBHome] kvp.Key = %s1, Value = %s2", kvp.Key, kvp.Value);
                        des += kvp.Key;
                        des += "=";
                        // A null value adds nothing after "=", so the output has "key=;".
                        des += kvp.Value != null ? HttpUtility.UrlEncode(kvp.Value, global::System.Text.Encoding.UTF8) : kvp.Value;
                        des += ";";
                    }
                    des += "}";
                    // Two keys are always present by now, so a ';' exists. The last one, just
                    // before "}", is removed.
                    des = des.Remove (des.LastIndexOf (";"), 1);
                    FSLogger.InfoC("[CBHome] BuildDes, des = %s1", des);
                    return des;
                }
            } catch (Exception e) {
                FSLogger.ErrorC ("[CBHome] %s1", e.Message);
            }
            // A null dictionary or any exception gives an empty string.
            return "";
        }
    }

}
