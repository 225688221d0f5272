/*
 * Exposes the capability and runtime-state checks that the multi-screen component relies on, as
 * static members of one class. Most capability flags come from custom system-info feature keys and
 * are read lazily into nullable static fields. The first successful read is kept for the life of
 * the process. A failed read returns a default without caching, so the next access tries again.
 * Runtime state is read from vconf or the config adapter on each access and is not cached; this
 * covers the multi-view mode, home screen size, mirroring status and the current fullscreen app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    /// <summary>
    /// All members are static. Apart from the cache fields, nothing here keeps state between calls,
    /// so the getters can be used in any order.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Null means the feature key has not been read successfully yet; once set, the value is
        /// never refreshed.
        /// </summary>
        private static bool? isMultiViewSupport = null;
        public static bool IsMultiViewSupport
        {
            get
            {
                // The cache is filled only on success. If GetCustomBoolean throws, the catch
                // returns false without storing anything, so a later access reads the key again.
                if (isMultiViewSupport == null)
                {
                    try
                    {
                        isMultiViewSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/multiview.support");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("[MVP] Fail to get multiview.support. error " + e.Message);
                        return false;
                    }
                }

                FSLogger.Info($"[MVP] multiview.support is {isMultiViewSupport}");
                // Safe to dereference here because reaching this line means the field was either
                // already set or was just assigned in the try block.
                return isMultiViewSupport.Value;
            }
        }

        /// <summary>
        /// Feature key whose integer value gives how many views multi-view can show; read once
        /// through NumOfViews.
        /// </summary>
        private static readonly string FMS_MULTIVIEW_NUM_OF_VIEWS = "com.quavilor/featureconf/multiview.num_of_views";
        private static int? numOfViews = null;

        public static int NumOfViews
        {
            get
            {
                // Same lazy-cache pattern as IsMultiViewSupport, but with an integer value and a
                // fallback of two views.
                if (numOfViews == null)
                {
                    try
                    {
                        numOfViews = Config.system_info.GetCustomInt(FMS_MULTIVIEW_NUM_OF_VIEWS);
                        // A stored value of 0 is treated as unset and replaced by 2, so a key
                        // reading 0 and a key reading 2 both give NumOfViews == 2. Any other
                        // number, including a negative one, is cached as read.
                        if(numOfViews == 0)
                        {
                            numOfViews = 2;
                        }
                        FSLogger.Error($"[MVP] { FMS_MULTIVIEW_NUM_OF_VIEWS} is { numOfViews.Value}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("[MVP] Fail to get '" + FMS_MULTIVIEW_NUM_OF_VIEWS + "'. error " + e.Message);
                        // On failure 2 is returned but not cached, so the next access reads the
                        // key again.
                        return 2;
                    }

                }
                return numOfViews.Value;
            }
        }

        /// <summary>
        /// Reads the multi-screen info JSON from vconf on every call and returns true only when its
        /// "mode" field is exactly "off" (case-sensitive). Every other outcome returns false. That
        /// includes a null vconf string, invalid JSON, a missing "mode" key, any other mode text,
        /// or a vconf exception.
        /// </summary>
        public static bool IsMultiViewOff()
        {
            FSLogger.Error("[MVP] m_IsMultiViewOff");

            try
            {
                string multiViewSettingInfo = Vconf.GetString("memory/multiscreen/info");
                if (multiViewSettingInfo == null)
                {
                    FSLogger.Error("[MVP] Fail to get memory/multiscreen/info");
                }
                else
                {
                    // The inner try keeps parse errors apart from the vconf read error, so each is
                    // logged with its own message. Both still end at the final return false.
                    try
                    {
                        var root = JObject.Parse(multiViewSettingInfo);
                        // If "mode" is absent, the indexer yields null and calling ToString on it
                        // throws. The inner catch then handles it, so a missing key counts as "not
                        // off".
                        var mvModeStatus = root["mode"].ToString();
                        FSLogger.Error("[MVP] mode : " + mvModeStatus);

                        if (mvModeStatus != null)
                        {
                            if (mvModeStatus.Equals("off"))
                            {
                                return true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("[MVP] Fail to parse json. error " + e.Message);
                    }
                }
            }
            catch (Exception err)
            {
                FSLogger.Error("[MVP] Fail to get memory/multiscreen/info. error " + err.Message);
            }

            return false;
        }

        /// <summary>
        /// Fixed to true; no configuration is consulted.
        /// </summary>
        public static bool IsMultiHDMIOff => true;

        /// <summary>
        /// Cache for the apps-support feature flag; null until the first successful read.
        /// </summary>
        private static bool? isAppsSupport = null;

        public static bool IsAppsSupport
        {
            get
            {
                // Lazy read of the apps-support flag. An exception returns false without caching,
                // so the read is retried on the next access.
                if (isAppsSupport == null)
                {
                    try
                    {
                        isAppsSupport = Config.system_info.GetCustomBoolean(Globals.FMS_MULTIVIEW_APPS_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"[MVP] Fail to get '{Globals.FMS_MULTIVIEW_APPS_SUPPORT}'. error {e.Message}");
                        return false;
                    }
                }
                FSLogger.Error($"[MVP] { Globals.FMS_MULTIVIEW_APPS_SUPPORT} is {isAppsSupport}");
                return isAppsSupport.Value;
            }
        }

        /// <summary>
        /// NONE doubles as the "not yet read" marker for this cache, unlike the nullable caches
        /// used elsewhere in the class.
        /// </summary>
        private static AppsSupportPosition appsSupportPosition = AppsSupportPosition.NONE;

        public static AppsSupportPosition GetAppsSupportPosition()
        {
            // Because NONE is the unread marker, a feature key that itself maps to NONE is never
            // remembered. Each call then reads the key again and returns NONE.
            if (appsSupportPosition.Equals(AppsSupportPosition.NONE))
            {
                try
                {
                    string FMS_MULTIVIEW_APPS_SUPPORT_POSITION = "com.quavilor/featureconf/multiview.apps_support_position";
                    // The integer from the feature key is cast straight to AppsSupportPosition. A
                    // number with no matching enum member is still stored and returned as that raw
                    // value.
                    appsSupportPosition = (AppsSupportPosition)Config.system_info.GetCustomInt(FMS_MULTIVIEW_APPS_SUPPORT_POSITION);
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] Fail to get 'com.quavilor/featureconf/multiview.apps_support_position'. error " + e.Message);
                    return AppsSupportPosition.NONE;
                }
            }

            FSLogger.Error($"[MVP] {"com.quavilor/featureconf/multiview.apps_support_position"} is {appsSupportPosition}");

            return appsSupportPosition;
        }

        /// <summary>
        /// Asks a fresh AppListManager for the components registered under componentID, then checks
        /// whether the given component is among them. Returns false when the lookup reports failure
        /// or no entry matches.
        /// </summary>
        public static bool IsValidComponent(string componentID, Component component)
        {
            // The list is filled by GetComponents through the ref argument; it starts empty so
            // that a failed lookup leaves nothing to match.
            List<Component> componentList = new List<Component>();
            if (new AppListManager(null).GetComponents(componentID, ref componentList))
            {
                // Matching uses Component's == operator, so the result depends on how that type
                // defines equality.
                if (componentList.Any(comp => comp == component))
                {
                    FSLogger.Error($"[MVP] Valid [{componentID}]");
                    return true;
                }
            }
            FSLogger.Error($"[MVP] Invalid [{componentID}]");
            return false;
        }

        /// <summary>
        /// Feature key for four-input HDMI multi-view support, read once through
        /// IsSupport4HdmiMultiView.
        /// </summary>
        private static readonly string FMS_4HDMI_MULTIVIEW_SUPPORT = "com.quavilor/featureconf/4hdmi_multiview.support";
        private static bool? isSupport4HdmiMultiView = null;

        public static bool IsSupport4HdmiMultiView
        {
            get
            {
                // Same lazy-cache rule as the other flags: success is cached, and an exception
                // returns false uncached.
                if (isSupport4HdmiMultiView == null)
                {
                    try
                    {
                        isSupport4HdmiMultiView = Config.system_info.GetCustomBoolean(FMS_4HDMI_MULTIVIEW_SUPPORT);
                        FSLogger.Debug($"[MVP] [{FMS_4HDMI_MULTIVIEW_SUPPORT}|{isSupport4HdmiMultiView}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("[MVP] Exception:[" + FMS_4HDMI_MULTIVIEW_SUPPORT + "] - " + e.Message);
                        return false;
                    }
                }
                return isSupport4HdmiMultiView.Value;
            }
        }

        /// <summary>
        /// Feature key for TV/HDMI separation support; the string is used exactly as written when
        /// querying system info.
        /// </summary>
        private static readonly string VDFMS_TV_HDMI_SEPARATION_SUPPORT = "com.quavilor/featureconf/multiview.tv_hdmi_seperation_support";
        private static bool? isTvHdmiSeparationSupport = null;

        public static bool IsTvHdmiSeparationSupport
        {
            get
            {
                // The value is cached after the first successful read. A failed read returns false
                // and leaves the cache null for a retry.
                if (isTvHdmiSeparationSupport == null)
                {
                    try
                    {
                        isTvHdmiSeparationSupport = Config.system_info.GetCustomBoolean(VDFMS_TV_HDMI_SEPARATION_SUPPORT);
                        FSLogger.Error($"[MVP] {VDFMS_TV_HDMI_SEPARATION_SUPPORT} is {isTvHdmiSeparationSupport}");

                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("[MVP] Fail to get '" + VDFMS_TV_HDMI_SEPARATION_SUPPORT + "'. error " + e.Message);
                        return false;
                    }
                }
                return isTvHdmiSeparationSupport.Value;
            }
        }

        private static readonly string VDFMS_EDEN_PREVIEW_SUPPORT = "com.quavilor/featureconf/multiview.eden_preview_support";
        private static bool? isEdenPreviewSupport = null;

        /// <summary>
        /// Fixed to true; no configuration is consulted.
        /// </summary>
        public static bool IsEdenPreviewSupport => true;

        /// <summary>
        /// Pauses playback only when this package is the home sidebar and multi-view is not
        /// switched off. In every other case it does nothing.
        /// </summary>
        public static void RequestPauseByMVState(Component component)
        {
            if (IsHomeSidebar)
            {
                // component.ID is read only inside the sidebar branch, so outside the sidebar a
                // null component goes unnoticed. Inside it, the log line dereferences the
                // component.
                FSLogger.Error("[MVP] RequestPauseByMVState compId:[" + component.ID + "]");
                // IsMultiViewOff returns false on any read or parse failure, so an unreadable
                // multi-view state still leads to a pause request.
                if (!IsMultiViewOff())
                {
                    FSLogger.Error("[MVP] Request Pause !!!");
                    // The pause runs through FSEventManager rather than directly. The component is
                    // wrapped as the event object, but the handler ignores it and calls Pause on
                    // the BPIFactory instance.
                    FSEventManager.Send(
                        delegate (FSEventManager.Object o)
                        {
                            BPIFactory.GetInstance().Pause();
                        }
                        , new FSEventManager.Object(component));
                }
            }
        }

        /// <summary>
        /// Returns true only when the integer read through GET_VCONF_INT_FSM_ENABLED is non-zero
        /// and a non-empty token is stored. The integer is checked first, so the token is not read
        /// when that value is 0.
        /// </summary>
        public static bool CheckPrecondition()
        {
            FSLogger.Error("[MVP] CheckPrecondition");

            int isTP;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.GET_VCONF_INT_FSM_ENABLED, out isTP);
            // Only 0 fails here; any other value, including negative ones, passes.
            if (isTP == 0)
            {
                FSLogger.Error("[MVP] T&P : 0");
                return false;
            }

            string aToken;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.GET_VCONF_STR_ATOKEN, out aToken);
            // Both a null and an empty token count as missing.
            if (String.IsNullOrEmpty(aToken))
            {
                FSLogger.Error("[MVP] Atoken is null");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when File.Exists reports the path exists. File.Exists gives false for
        /// a null or empty path. Any exception is logged and also yields false.
        /// </summary>
        public static bool CheckIfExistImage(string imagePath)
        {
            FSLogger.Error("[MVP] CheckIfExistImage imagePath:[" + imagePath + "]");
            try
            {
                if (global::System.IO.File.Exists(imagePath) == true)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                FSLogger.Error("[MVP] Fail to check file exists");
            }

            FSLogger.Error("[MVP] Dose not exist");
            return false;

        }
        /// <summary>
        /// Vconf key naming the first-screen app; its value is cached in csfsAppID.
        /// </summary>
        private static readonly string VCONF_FIRSTSCREEN_APPID = "db/first_screen/type";

        /// <summary>
        /// Cache for CSFSAppID; null or empty means it will be read again.
        /// </summary>
        private static string csfsAppID = null;

        public static string CSFSAppID
        {
            get
            {
                // The cache test uses IsNullOrEmpty, so an empty vconf value is not kept and is
                // read again on each access.
                if (String.IsNullOrEmpty(csfsAppID))
                {
                    try
                    {
                        csfsAppID = Vconf.GetString(VCONF_FIRSTSCREEN_APPID);
                        FSLogger.CheckTime("[MVP] Get CSFS_APPID " + csfsAppID);
                    }
                    catch (Exception e)
                    {
                        FSLogger.CheckTime("[MVP] Fail to get CSFS Vconf err = " + e.Message);
                        // On a vconf exception a fixed default app ID is stored. Because it is
                        // non-empty, it stays cached and vconf is not consulted again.
                        csfsAppID = "com.quavilor.tv.csfs";
                    }
                }
                return csfsAppID;
            }
        }

        /// <summary>
        /// Computed once from CSFSAppID and never recomputed, even if CSFSAppID later changes after
        /// an empty first read.
        /// </summary>
        private static bool? isHome = null;
        public static bool IsHome
        {
            get
            {
                if (isHome == null)
                {
                    // True when the first-screen app ID equals this package's name,
                    // DB.PACKAGE_NAME.
                    isHome = CSFSAppID == DB.PACKAGE_NAME;
                }
                return isHome.Value;
            }
        }

        private static bool? isHomeSidebar = null;

        /// <summary>
        /// True when this package's name equals the sidebar package ID; computed once because the
        /// package name does not change at run time.
        /// </summary>
        public static bool IsHomeSidebar
        {
            get
            {
                if (isHomeSidebar == null)
                {
                    isHomeSidebar = DB.PACKAGE_NAME == "com.quavilor.tv.home.sidebar";
                }

                return isHomeSidebar.Value;
            }
        }

        /// <summary>
        /// Re-read on every access. Returns true only when the preview-visible flag is exactly 1
        /// and the home screen size string is exactly "full"; for example, (1, "full") gives true
        /// and (1, "Full") gives false.
        /// </summary>
        public static bool IsHomeInFull
        {
            get
            {
                bool isHomeInFull = false;
                try
                {
                    string homeScreenSize;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.GET_VCONF_STR_HOME_SCREEN_SIZE, out homeScreenSize);

                    int isVisiblePreview;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.GET_VCONF_INT_HOME_VISIBLE_PREVIEW, out isVisiblePreview);

                    isHomeInFull = (isVisiblePreview == 1) && (homeScreenSize == "full");
                    FSLogger.Info($"[MVP] HomeInFull? ({homeScreenSize}|{isVisiblePreview}):{isHomeInFull}");
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] Exception: " + e.Message);
                }

                // Stays false when the config reads throw, so failure reads as "not in full".
                return isHomeInFull;
            }
        }
        /// <summary>
        /// Re-read on every access. Returns the app ID currently in fullscreen; the local starts as
        /// string.Empty before the out read.
        /// </summary>
        public static string CurrentFullscreenAppID
        {
            get
            {
                string currentFullscreenAppID = string.Empty;
                try
                {
                    FSConfigAdapter.GetInstance().GetConfigStr("memory/appfw/current_fullscreen_appid", out currentFullscreenAppID);
                    FSLogger.Info("[MVP] memory/appfw/current_fullscreen_appid is " + currentFullscreenAppID);
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] Exception: " + e.Message);
                }
                return currentFullscreenAppID;
            }
        }

        /// <summary>
        /// Feature key for camera module support, read once through IsCameraSupport.
        /// </summary>
        private static readonly string FMS_MULTIVIEW_CAMERA_MODULE_SUPPORT = "com.quavilor/featureconf/camera_module_supported";
        private static bool? isCameraSupport = null;

        public static bool IsCameraSupport
        {
            get
            {
                // Lazy, success-only caching as with the other feature flags; an exception returns
                // false uncached.
                if (isCameraSupport == null)
                {
                    try
                    {
                        isCameraSupport = Config.system_info.GetCustomBoolean(FMS_MULTIVIEW_CAMERA_MODULE_SUPPORT);
                        FSLogger.Error($"[MVP] { FMS_MULTIVIEW_CAMERA_MODULE_SUPPORT} is {isCameraSupport}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"[MVP] Fail to get '{FMS_MULTIVIEW_CAMERA_MODULE_SUPPORT}'. error " + e.Message);
                        return false;
                    }
                }
                return isCameraSupport.Value;
            }
        }

        /// <summary>
        /// Cached after the first read. There is no try block here, so an exception from
        /// GetConfigBool reaches the caller and leaves the cache null.
        /// </summary>
        private static bool? isAppsDownloadable = null;
        public static bool IsAppsDownloadable
        {
            get
            {
                // Whatever GetConfigBool writes to isSupported is cached, whether or not the read
                // succeeded.
                if (isAppsDownloadable == null)
                {
                    bool isSupported;
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.GET_VCONF_INT_CHECK_B2BMODE_DOWNLOADABLE_APPS_SUPPORTED, out isSupported);
                    FSLogger.Error($"AppsDownloadable:{isSupported}");
                    isAppsDownloadable = isSupported;
                }

                return isAppsDownloadable.Value;
            }
        }

        /// <summary>
        /// Cached after the first read, with no exception handling, as with IsAppsDownloadable.
        /// </summary>
        private static bool? isB2bOptionSupport = null;
        public static bool IsB2bOptionSupport
        {
            get
            {
                // The first value returned is stored permanently; later changes to the setting are
                // not seen.
                if (isB2bOptionSupport == null)
                {
                    bool isSupported;
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.GET_VCONF_INT_CHECK_B2BMODE_OPTION_SUPPORT, out isSupported);
                    FSLogger.Error($"B2bOptionSupport:{isSupported}");
                    isB2bOptionSupport = isSupported;
                }

                return isB2bOptionSupport.Value;
            }
        }

        /// <summary>
        /// Vconf key for running multi-view automatically on rotation; read fresh by
        /// IsAutoRunSupport.
        /// </summary>
        private static readonly string VCONF_MULTIVIEW_AUTORUN_SUPPORT = "db/menu/general/smart_features/autorun_multiview_when_rotating";
        /// <summary>
        /// Not cached, so a change to the setting is seen on the next access. The local starts as
        /// true before the out read.
        /// </summary>
        public static bool IsAutoRunSupport
        {
            get
            {

                bool isSupported = true;
                try
                {
                    Vconf.GetBool(VCONF_MULTIVIEW_AUTORUN_SUPPORT, out isSupported);
                    FSLogger.Error($"Get isAutoRunSupport : {isSupported}");
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Fail to get isAutoRunSupport Vconf err = " + e.Message);
                }

                return isSupported;
            }
        }

        /// <summary>
        /// Values match the integers stored in the 4K screen position feature key; 0 means no 4K
        /// screen position is supported.
        /// </summary>
        public enum MV4KScreenPosition
        {
            NONE = 0,
            ALL = 1,
            TWOSCREEN_RIGHT = 2,
            TWOSCREEN_LEFT = 3,
        }

        private static MV4KScreenPosition? mv4KSupportPosition = null;
        private static readonly string VDFMS_MULTIVIEW_4K_SCREEN_POSITION = "com.quavilor/featureconf/multiview.4k_screen_position";

        public static MV4KScreenPosition MV4KSupportPosition
        {
            get
            {
                // The integer from the key is cast to MV4KScreenPosition. A value outside 0 to 3
                // is cached and returned as a raw number with no named member.
                if (mv4KSupportPosition == null)
                {
                    try
                    {
                        mv4KSupportPosition = (MV4KScreenPosition)Config.system_info.GetCustomInt(VDFMS_MULTIVIEW_4K_SCREEN_POSITION);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("[MVP] Fail to get '" + VDFMS_MULTIVIEW_4K_SCREEN_POSITION + "'. error " + e.Message);
                        // Returns NONE on failure without caching it, so the next access reads the
                        // key again.
                        return MV4KScreenPosition.NONE;
                    }
                }
                FSLogger.Error("[MVP] " + VDFMS_MULTIVIEW_4K_SCREEN_POSITION + " is " + mv4KSupportPosition.ToString());
                return mv4KSupportPosition.Value;
            }
        }

        /// <summary>
        /// Cache for the browser multi-view activation flag; null until the first successful read.
        /// </summary>
        private static bool? isKnoxBrowserSupportActivate = null;
        private static readonly string VDFMS_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE = "com.quavilor/featureconf/knox_browser.multiview_support_activate";
        public static bool IsKnoxBrowserSupportActivate
        {
            get
            {
                // Success is cached; an exception returns false and leaves the cache null for a
                // retry.
                if (isKnoxBrowserSupportActivate == null)
                {
                    try
                    {
                        isKnoxBrowserSupportActivate = Config.system_info.GetCustomBoolean(VDFMS_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE);
                        FSLogger.Debug($"{VDFMS_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE}:{isKnoxBrowserSupportActivate}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to get '" + VDFMS_KNOX_BROWSER_MULTIVIEW_SUPPORT_ACTIVATE + "'. error " + e.Message);
                        return false;
                    }
                }
                return isKnoxBrowserSupportActivate.Value;
            }
        }





        /// <summary>
        /// Feature key for smart monitor support, read once through IsSmartMonitorSupport.
        /// </summary>
        private static readonly string VDFMS_SMART_MONITOR_SUPPORT = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        private static bool? isSmartMonitorSupport = null;

        internal static bool IsSmartMonitorSupport
        {
            get
            {
                // Success-only caching. The log after the block runs on every successful access,
                // not just the first.
                if (isSmartMonitorSupport == null)
                {
                    try
                    {
                        isSmartMonitorSupport = Config.system_info.GetCustomBoolean(VDFMS_SMART_MONITOR_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to get '" + VDFMS_SMART_MONITOR_SUPPORT + "'. error " + e.Message);
                        return false;
                    }
                }
                FSLogger.Error($"{VDFMS_SMART_MONITOR_SUPPORT} is {isSmartMonitorSupport}");
                return isSmartMonitorSupport.Value;
            }
        }

        /// <summary>
        /// Feature key marking the product as a game screen monitor, read once through
        /// IsGameScreenMonitor.
        /// </summary>
        private static readonly string VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR = "com.quavilor/featureconf/product.is_game_screen_monitor";
        private static bool? isGameScreenMonitor = null;

        internal static bool IsGameScreenMonitor
        {
            get
            {
                // Success-only caching; an exception returns false and the key is read again next
                // time.
                if (isGameScreenMonitor == null)
                {
                    try
                    {
                        isGameScreenMonitor = Config.system_info.GetCustomBoolean(VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR);
                        FSLogger.Debug($"{VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR}:{isGameScreenMonitor}" +
                            $" -> {isGameScreenMonitor}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to get '" + VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR + "'. error " + e.Message);
                        return false;
                    }
                }
                return isGameScreenMonitor.Value;
            }
        }

        /// <summary>
        /// Values match the integers stored in the Android app minimum-resource feature key; 0
        /// means none.
        /// </summary>
        public enum MVAndroidAppMinResource
        {
            NONE = 0,
            FHD = 1,
            UHD = 2,
        }

        private static MVAndroidAppMinResource? androidAppMinResource = null;
        private static readonly string VDFMS_MULTIVIEW_ANDROID_APP_MIN_RESOURCE = "com.quavilor/featureconf/multiview.android_min_resource";

        public static MVAndroidAppMinResource AndroidAppMinResource
        {
            get
            {
                // The integer read is cast to MVAndroidAppMinResource. Values other than 0, 1 or 2
                // are cached unchanged as raw numbers.
                if (androidAppMinResource == null)
                {
                    try
                    {
                        androidAppMinResource = (MVAndroidAppMinResource)Config.system_info.GetCustomInt(VDFMS_MULTIVIEW_ANDROID_APP_MIN_RESOURCE);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("[MVP] Fail to get '" + VDFMS_MULTIVIEW_ANDROID_APP_MIN_RESOURCE + "'. error " + e.Message);
                        return MVAndroidAppMinResource.NONE;
                    }
                }
                FSLogger.Error("[MVP] " + VDFMS_MULTIVIEW_ANDROID_APP_MIN_RESOURCE + " is " + androidAppMinResource.ToString());
                return androidAppMinResource.Value;
            }
        }

        /// <summary>
        /// Re-read on every access. Passes only when the registration vconf string parses as JSON
        /// and its "authStatus" field is exactly the string "1". A read error, empty string,
        /// invalid JSON, missing field or any other status returns false.
        /// </summary>
        public static bool IsAndroidServiceProviderPass
        {
            get
            {
                string str = string.Empty;

                try
                {
                    str = Vconf.GetString("db/cncontentbrowser/mango_register");
                }
                catch (Exception)
                {
                    FSLogger.Error("[MVP] Fail to get db/cncontentbrowser/mango_register");
                    return false;
                }

                if (string.IsNullOrEmpty(str))
                {
                    FSLogger.Error("[MVP] db/cncontentbrowser/mango_register's value is null or empty.");
                    return false;
                }

                try
                {
                    JObject json = JObject.Parse(str);
                    // A missing authStatus field gives a null token here, so ToString throws. The
                    // catch below then handles it, and the result is false.
                    string authStatus = json[AUTH_STATUS].ToString();
                    FSLogger.Error("[MVP] authStatus : " + authStatus);

                    if (!string.IsNullOrEmpty(authStatus) && authStatus == "1")
                    {
                        FSLogger.Info("[MVP] Android Auth Status pass");
                        return true;
                    }
                    else
                    {
                        FSLogger.Info("[MVP] Android Auth Status fail or status is empty");
                        return false;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] Fail to parse json. error:[" + e.Message + "]");
                }
                return false;
            }
        }
        /// <summary>
        /// JSON field name read by IsAndroidServiceProviderPass.
        /// </summary>
        private const string AUTH_STATUS = "authStatus";

        private static readonly string VCONF_MIRRORING_CONNECTED = "memory/menu/network/screenmirroring/sm_status";
        /// <summary>
        /// Re-read on every access. Any non-zero mirroring status counts as connected; for example,
        /// 0 gives false and 2 gives true. A vconf exception leaves the result false.
        /// </summary>
        internal static bool IsMirroringConnected
        {
            get
            {
                bool isMirror = false;
                try
                {
                    Vconf.GetInt(VCONF_MIRRORING_CONNECTED, out int value);
                    FSLogger.Error($"Get MirroringConnectionStatus : {value}");
                    isMirror = value != 0;
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Fail to get MirroringConnectionStatus Vconf err = " + e.Message);
                }
                return isMirror;
            }
        }

        private static readonly string VDFMS_MS365_SUPPORT = "com.quavilor/featureconf/remoteaccess.cloud_service_support";
        private static bool? isMS365Support = null;

        internal static bool IsMS365Support
        {
            get
            {
                // Success-only caching as elsewhere; an exception returns false and the flag is
                // read again on the next access.
                if (isMS365Support == null)
                {
                    try
                    {
                        isMS365Support = Config.system_info.GetCustomBoolean(VDFMS_MS365_SUPPORT);
                        FSLogger.Debug($"{VDFMS_MS365_SUPPORT}:{isMS365Support}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to get '" + VDFMS_MS365_SUPPORT + "'. error " + e.Message);
                        return false;
                    }
                }
                return isMS365Support.Value;
            }
        }

        /// <summary>
        /// True unless the product is a smart monitor that is not a game screen monitor. For
        /// example, (smart false) gives true, (smart true, game true) gives true, and (smart true,
        /// game false) gives false. Both flags give false when their key cannot be read, so an
        /// unreadable smart monitor key makes this true.
        /// </summary>
        public static bool IsMultiHDMISupportOnPortrait()
        {
            return IsSmartMonitorSupport == false || IsGameScreenMonitor;
        }

        /// <summary>
        /// Re-read on every call with no exception handling; any non-zero value of the graphic zoom
        /// setting means enabled.
        /// </summary>
        public static bool IsGraphicZoomEnabled()
        {
            FSConfigAdapter.GetInstance().GetConfigInt("memory/menu/system/accessibility/graphiczoom", out int isEnable);
            FSLogger.Error($"[MVP] IsGraphicZoomEnabled isEnable:{isEnable}");
            return isEnable == 0 ? false : true;
        }
    }
}
