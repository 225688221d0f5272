/*
 * Caches device feature flags and reads, writes and watches vconf system settings, all behind one
 * lazily created shared instance. The private constructor reads a fixed set of
 * feature-configuration keys through SystemInfoUtil once and stores them as DeviceFeature flags;
 * some flags are derived by comparing an integer with a constant. Later calls read that map but
 * never refresh it. The other methods each read, write or register a change handler for one vconf
 * key, checking return codes and logging failures; failed reads hand back a fallback value. The
 * mirroring methods combine the cached flags with the standby and remote-workspace state keys to
 * write a start or stop state, and RegisterVconfCallback attaches that logic and two exit triggers
 * to change notifications.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public class SystemConfigUtil
    {
        /// <summary>
        /// Feature-configuration keys. The constructor reads each one through
        /// SystemInfoUtil.GetFMSKeyValue, and the result stays in values for the life of the
        /// instance.
        /// </summary>
        static readonly string keyHotelTvSupport = "com.quavilor/featureconf/product.b2b_option_support";
        static readonly string keySmartMonitorSupport = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        static readonly string keyOdysseyArkSupport = "com.quavilor/featureconf/product.is_game_screen_monitor";
        static readonly string keyProjectFeatureSupport = "com.quavilor/featureconf/projector_feature_support";
        /// <summary>
        /// Read as an integer, not a flag: only a value of 2 or more sets IS_THE_WALL.
        /// </summary>
        static readonly string keyTheWallVersion = "com.quavilor/featureconf/the_wall_version";
        /// <summary>
        /// Read as an integer: only the exact value 4 sets IS_LFD.
        /// </summary>
        static readonly string keyProductType = "com.quavilor/featureconf/product.product_type";

        static readonly string keyRemovableRfTunerSupport = "com.quavilor/featureconf/broadcast.removable_rf_tuner_support";
        static readonly string keyCloudServiceSupport = "com.quavilor/featureconf/remoteaccess.cloud_service_support";
        static readonly string keyBizTvP2PDiscovering = "com.quavilor/featureconf/remoteaccess.biztv_need_p2p_discovering";
        static readonly string keyBTSupport = "com.quavilor/featureconf/bluetooth.support";
        static readonly string keyBTHidSupport = "com.quavilor/featureconf/bluetooth_hid_supported";
        static readonly string keyUSBHidSupport = "com.quavilor/featureconf/usb_hid_support";
        static readonly string keyPCSourceSupport = "com.quavilor/featureconf/workmode.pc_source_icon_support";
        static readonly string keyWorkmodeSupport = "com.quavilor/featureconf/workmode.support";
        static readonly string keyMultiViewSupport = "com.quavilor/featureconf/multiview.visual_controller_support";
        /// <summary>
        /// Read as an integer: only the exact value 2 sets IS_USB_C_TYPE_SUPPORT.
        /// </summary>
        static readonly string keyUSBSourceType = "com.quavilor/featureconf/product.usb_source_type";

        static readonly string keyB2BAppsSupport = "com.quavilor/featureconf/b2b_apps.support";
        /// <summary>
        /// Read as an integer: only the exact value 4 sets IS_219_SUPPORT.
        /// </summary>
        static readonly string keyMrtResoltionSel = "com.quavilor/featureconf/product.mrt_resolution_sel";

        static readonly string keyAccountMandatory = "com.quavilor/featureconf/account.signin_mandatory";

        /// <summary>
        /// From here on the keys are vconf keys, read or written on each call rather than cached.
        /// </summary>
        static readonly string keyVconfDefaultdisclaimeragree = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";

        /// <summary>
        /// Holds RaMirroringState as an int. SetRemoteWorkspaceState writes it,
        /// StartMirroringWhenResume reads it, and RegisterVconfCallback watches it.
        /// </summary>
        static readonly string keyVconfRemoveworkspceState = "memory/remoteworkspace/state";
        static readonly string keyVconfIsReqDelPrivacyDataHtvRemotepc = "db/knox_service/is_req_del_privacy_data-htv-remotepc";
        static readonly string keyVconflastService = "memory/volt/last_service";
        static readonly string keyVconflastServiceAppBooting = "memory/volt/last_service_app_booting";
        static readonly string keyVconfCurrentSource = "memory/eden/source/current_source";
        static readonly string keyVconfSourceList = "db/pconscreen/sourcelist";
        static readonly string keyVconfWASAppInstall = "memory/was/app_install";
        static readonly string keyVconfWASAppUninstall = "memory/was/app_uninstall";
        static readonly string keyVconfWASAppListInWorkspace = "db/workspace/launcher/list";
        /// <summary>
        /// Holds the compact JSON string built by SetLaunchWorkVconf.
        /// </summary>
        static readonly string keyVconfLaunchWorkspaceKey = "db/workspace/launcher/key";
        static readonly string keyVconfTouchEnabled = "db/menu/system/touch_control/touch_enable";
        static readonly string keyVconfCurrentCategory = "memory/eden/current_page";
        static readonly string keyVconfCurrentFullscreenAppId = "memory/appfw/current_fullscreen_appid";
        static readonly string keyVconfPreviousFullscreenAppId = "memory/appfw/previous_fullscreen_appid";
        static readonly string keyVconfEasyConnectionPCList = "db/workspace/devices/eclist";
        static readonly string keyVconfConnHistory = "db/workspace/devices/conn_history";
        static readonly string keyVconfCurrentDeviceAppId = "db/workspace/devices/fullscreen_appid";
        static readonly string keyVconfHighContrast = "db/menu/system/accessibility/highcontrast";
        /// <summary>
        /// Read twice: once into the cached IS_ENFORCE_LOGIN flag at construction, and live by
        /// IsEnforceLogin. The two can disagree after the key changes.
        /// </summary>
        static readonly string keyVconfEnforceLogin = "db/comss/enforcelogin";

        /// <summary>
        /// The mirroring methods treat a read of 0 here as the condition for writing a start state.
        /// </summary>
        static readonly string keyVconfScreenMirroringStandby = "db/menu/system/security/screen_mirroring_standby";
        static readonly string keyVconfSmartHubAutoStartAfterBoot = "db/menu/smart_hub/ontvsetting/auto_start";
        /// <summary>
        /// The reset handler in RegisterVconfCallback calls the exit action only when this key
        /// reads 0.
        /// </summary>
        static readonly string keyVconfSmartHubReset = "db/smarthub/reset/webappservice";

        /// <summary>
        /// Filled once by the constructor, with one entry per DeviceFeature it adds. It is only
        /// read afterwards, through GetDeviceFeatureSupport.
        /// </summary>
        private Dictionary<DeviceFeature, bool> values;
        private static SystemConfigUtil instance = null;
        /// <summary>
        /// Guards creation of the first instance and also serializes SetLaunchWorkVconf.
        /// </summary>
        private static readonly object _lock = new object();
        public static SystemConfigUtil Instance
        {
            get
            {
                // Double-checked creation: the lock is taken only while no instance exists, and
                // the inner test stops two threads that both saw null from each building one.
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
                            instance = new SystemConfigUtil();
                        }
                    }
                }
                return instance;
            }
        }
        /// <summary>
        /// Builds the feature map in a fixed order. Dictionary.Add throws on a duplicate key, so
        /// each DeviceFeature must be added exactly once.
        /// </summary>
        private SystemConfigUtil()
        {
            values = new Dictionary<DeviceFeature, bool>();

            bool bValue;
            // Cloud service, Bluetooth, Bluetooth HID, USB HID and apps support pass true as the
            // third argument; the other boolean keys pass false and the integer keys pass 0.
            SystemInfoUtil.GetFMSKeyValue(keyHotelTvSupport, out bValue, false);
            values.Add(DeviceFeature.IS_HOTEL_TV, bValue);

            SystemInfoUtil.GetFMSKeyValue(keySmartMonitorSupport, out bValue, false);
            values.Add(DeviceFeature.IS_SMART_MONITOR, bValue);

            SystemInfoUtil.GetFMSKeyValue(keyOdysseyArkSupport, out bValue, false);
            values.Add(DeviceFeature.IS_ODYSSEY_ARK, bValue);

            SystemInfoUtil.GetFMSKeyValue(keyProjectFeatureSupport, out bValue, false);
            values.Add(DeviceFeature.IS_PROJECTOR, bValue);

            int iTheWallVersion;
            SystemInfoUtil.GetFMSKeyValue(keyTheWallVersion, out iTheWallVersion, 0);
            // Example: a stored version of 1 gives false, while 2 or 3 gives true.
            values.Add(DeviceFeature.IS_THE_WALL, iTheWallVersion >= 2 ? true : false);

            int iProductType;
            SystemInfoUtil.GetFMSKeyValue(keyProductType, out iProductType, 0);
            // Example: product type 4 gives true; 3 or 5 gives false.
            values.Add(DeviceFeature.IS_LFD, iProductType == 4 ? true : false);

            SystemInfoUtil.GetFMSKeyValue(keyRemovableRfTunerSupport, out bValue, false);
            // IS_SCREEN is taken from the removable RF tuner key.
            values.Add(DeviceFeature.IS_SCREEN, bValue);

            SystemInfoUtil.GetFMSKeyValue(keyCloudServiceSupport, out bValue, true);
            values.Add(DeviceFeature.IS_CLOUD_SERVICE_SUPPORT, bValue);

            SystemInfoUtil.GetFMSKeyValue(keyBizTvP2PDiscovering, out bValue, false);
            values.Add(DeviceFeature.IS_BIZ_TV_NEED_P2P_DISCOVERING, bValue);

            SystemInfoUtil.GetFMSKeyValue(keyBTSupport, out bValue, true);
            values.Add(DeviceFeature.IS_BT_SUPPORT, bValue);

            SystemInfoUtil.GetFMSKeyValue(keyBTHidSupport, out bValue, true);
            values.Add(DeviceFeature.IS_BT_HID_SUPPORT, bValue);

            SystemInfoUtil.GetFMSKeyValue(keyUSBHidSupport, out bValue, true);
            values.Add(DeviceFeature.IS_USB_HID_SUPPORT, bValue);

            SystemInfoUtil.GetFMSKeyValue(keyPCSourceSupport, out bValue, false);
            values.Add(DeviceFeature.IS_PC_SOURCE_SUPPORT, bValue);
            FSLogger.Debug(string.Format("systemInfo.TryGetValue {0} > bValue : {1}", keyPCSourceSupport, bValue));

            SystemInfoUtil.GetFMSKeyValue(keyWorkmodeSupport, out bValue, false);
            values.Add(DeviceFeature.IS_WORKMODE_SUPPORT, bValue);
            FSLogger.Debug(string.Format("systemInfo.TryGetValue {0} > bValue : {1}", keyWorkmodeSupport, bValue));

            int iUSBSourceType;
            SystemInfoUtil.GetFMSKeyValue(keyUSBSourceType, out iUSBSourceType, 0);
            // Example: source type 2 gives true; 1 gives false.
            values.Add(DeviceFeature.IS_USB_C_TYPE_SUPPORT, iUSBSourceType == 2 ? true : false);
            FSLogger.Debug(string.Format("systemInfo.TryGetValue {0} is {1}", keyUSBSourceType, iUSBSourceType));

            // Derived rather than read: bookmarks are on unless the device is flagged as hotel TV
            // or LFD. Both of those entries must already be in values here. If this block ran
            // earlier, GetDeviceFeatureSupport would log an error and return false for them.
            bool bisSupportBookmark = true;
            if (GetDeviceFeatureSupport(DeviceFeature.IS_HOTEL_TV) ||
                GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
            {
                FSLogger.Error("LFD & Hotel_TV, do not support bookmark");
                bisSupportBookmark = false;
            }
            FSLogger.Debug(string.Format("IS_BOOKMARK_SUPPORT > bValue : {0}", bisSupportBookmark));
            values.Add(DeviceFeature.IS_BOOKMARK_SUPPORT, bisSupportBookmark);

            SystemInfoUtil.GetFMSKeyValue(keyB2BAppsSupport, out bValue, true);
            values.Add(DeviceFeature.IS_APPS_SUPPORT, bValue);

            SystemInfoUtil.GetFMSKeyValue(keyMultiViewSupport, out bValue, false);
            values.Add(DeviceFeature.IS_MULTIVIEW_SUPPORT, bValue);
            FSLogger.Debug(string.Format("systemInfo.TryGetValue {0} > bValue : {1}", keyMultiViewSupport, bValue));

            int iResoultioSel;
            SystemInfoUtil.GetFMSKeyValue(keyMrtResoltionSel, out iResoultioSel, 0);
            // Example: a selection value of 4 gives true; any other value gives false.
            values.Add(DeviceFeature.IS_219_SUPPORT, iResoultioSel == 4 ? true : false);
            FSLogger.Debug(string.Format("systemInfo.TryGetValue {0} is {1}", keyMrtResoltionSel, iResoultioSel));

            SystemInfoUtil.GetFMSKeyValue(keyAccountMandatory, out bValue, false);
            values.Add(DeviceFeature.IS_ACCOUNT_MANDATORY, bValue);
            FSLogger.Debug(string.Format("systemInfo.TryGetValue {0} > bValue : {1}", keyAccountMandatory, bValue));

            // The integer variable is reused for the live enforce-login read. GetVconfEnforceLogin
            // sets it to 0 on failure, so a failed read stores false.
            GetVconfEnforceLogin(out iResoultioSel);
            values.Add(DeviceFeature.IS_ENFORCE_LOGIN, iResoultioSel == 1 ? true : false);
        }
        /// <summary>
        /// Looks a flag up in the cached map. A feature the constructor never added logs an error
        /// and reads as false, so a new DeviceFeature member stays false until the constructor adds
        /// it.
        /// </summary>
        public bool GetDeviceFeatureSupport(DeviceFeature name)
        {
            if (!values.ContainsKey(name))
            {
                FSLogger.Error(string.Format("GetDeviceFeatureSupport {0} is error", name));
                return false;
            }

            return values[name];
        }

        /// <summary>
        /// Reads the touch setting live. A failed read reports touch as disabled.
        /// </summary>
        public bool IsTouchEnabled()
        {
            bool bValue;
            if (!VconfUtil.GetVconfValue(keyVconfTouchEnabled, out bValue))
            {
                FSLogger.Error("Faild get vconf " + keyVconfTouchEnabled);
                return false;
            }
            return bValue;
        }
        /// <summary>
        /// Only a stored value of exactly 1 counts as agreed. Example: 0 or 2 returns false, and so
        /// does a failed read.
        /// </summary>
        public bool IsDefaultdisclaimeragree()
        {
            int iValue;
            if (!VconfUtil.GetVconfValue(keyVconfDefaultdisclaimeragree, out iValue))
            {
                FSLogger.Error("get vconf " + keyVconfDefaultdisclaimeragree + " is error");
                return false;
            }
            return iValue == 1 ? true : false;
        }

        /// <summary>
        /// Live read, unlike the cached IS_ENFORCE_LOGIN flag. Only 1 returns true; a failed read
        /// returns false.
        /// </summary>
        public bool IsEnforceLogin()
        {
            int iValue;
            if (!VconfUtil.GetVconfValue(keyVconfEnforceLogin, out iValue))
            {
                FSLogger.Error("get vconf " + keyVconfEnforceLogin + " is error");
                return false;
            }
            return iValue == 1 ? true : false;
        }

        /// <summary>
        /// Returns the flag as stored. A failed read returns false, so the exit handler in
        /// RegisterVconfCallback does not fire.
        /// </summary>
        public bool GetHotelTVReset()
        {
            bool value;
            if (!VconfUtil.GetVconfValue(keyVconfIsReqDelPrivacyDataHtvRemotepc, out value))
            {
                FSLogger.Error("get vconf " + keyVconfIsReqDelPrivacyDataHtvRemotepc + " is error");
                return false;
            }
            return value;
        }
        /// <summary>
        /// Returns nothing, so callers can't tell a failed read apart. On failure, pIsOn holds
        /// whatever VconfUtil.GetVconfValue assigned.
        /// </summary>
        public void GetAlwaysScreenMirroring(out int pIsOn)
        {
            if (!VconfUtil.GetVconfValue(keyVconfScreenMirroringStandby, out pIsOn))
            {
                FSLogger.Error("GetAlwaysScreenMirroring get vconf error");
            }
            FSLogger.Debug(string.Format("GetAlwaysScreenMirroring : {0}", pIsOn));
        }
        /// <summary>
        /// Stores the enum's integer value. A nonzero return code is logged, not thrown, so callers
        /// carry on either way.
        /// </summary>
        public void SetRemoteWorkspaceState(RaMirroringState state)
        {
            FSLogger.Debug(string.Format("SetRemoteWorkspaceState state {0}", state));
            int ret = Tizen.TV.System.Vconf.SetInt(keyVconfRemoveworkspceState, (int)state);
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetInt " + keyVconfRemoveworkspceState + " is error");
            }
        }
        /// <summary>
        /// Same pattern as GetAlwaysScreenMirroring: a failure is only logged, and pIsOn keeps
        /// whatever value the read left.
        /// </summary>
        public void GetRemoteWorkspaceState(out int pIsOn)
        {
            if (!VconfUtil.GetVconfValue(keyVconfRemoveworkspceState, out pIsOn))
            {
                FSLogger.Error("GetRemoteWorkspaceState get vconf error");
            }
            FSLogger.Debug(string.Format("GetRemoteWorkspaceState : {0}", pIsOn));
        }

        /// <summary>
        /// Writes two keys independently. A failure on the first is logged and does not stop the
        /// second write.
        /// </summary>
        public void SetLastService()
        {
            int ret = Tizen.TV.System.Vconf.SetString(keyVconflastService, "app-source");
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetString " + keyVconflastService + " is error");
            }

            ret = Tizen.TV.System.Vconf.SetString(keyVconflastServiceAppBooting, ResourcePConScreen.PACKAGE_ID);
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetString " + keyVconflastServiceAppBooting + " is error");
            }
        }

        public void SetCurrentSource()
        {
            // A fixed JSON object with a single source_type field, written as-is.
            string value = "{\"source_type\":\"remoteworkspace\"}";
            int ret = Tizen.TV.System.Vconf.SetString(keyVconfCurrentSource, value);
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetString " + keyVconfCurrentSource + " is error");
            }
        }
        public void SetVconfSourceList(string sList)
        {
            FSLogger.Debug("SetVconfSourceList : " + sList + " -yh1");
            int ret = Tizen.TV.System.Vconf.SetString(keyVconfSourceList, sList);
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetInt " + keyVconfSourceList + " is error");
            }
        }
        /// <summary>
        /// Returns true in every case. The value is whatever Vconf.GetString returned, so callers
        /// must check it for null or empty themselves.
        /// </summary>
        public bool GetVconfSourceList(out string value)
        {
            value = Tizen.TV.System.Vconf.GetString(keyVconfSourceList);
            FSLogger.Debug("GetVconfSourceList : " + value + " -yh1");
            return true;
        }
        /// <summary>
        /// On a nonzero return code, value is reset to 0 and false is returned. The constructor
        /// relies on that 0 to store a false flag.
        /// </summary>
        public bool GetVconfEnforceLogin(out int value)
        {
            int ret = Tizen.TV.System.Vconf.GetInt(keyVconfEnforceLogin, out value);
            if (ret != 0)
            {
                FSLogger.Debug(string.Format("GetVconfEnforceLogin : {0}", value));
                value = 0;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same pattern as GetVconfEnforceLogin: failure gives 0 and false.
        /// </summary>
        public bool GetVconfSmartHubAutoStart(out int value)
        {
            int ret = Tizen.TV.System.Vconf.GetInt(keyVconfSmartHubAutoStartAfterBoot, out value);
            if (ret != 0)
            {
                FSLogger.Debug(string.Format("GetVconfSmartHubAutoStart : {0} -yh1", value));
                value = 0;
                return false;
            }
            return true;
        }
        /// <summary>
        /// The result of GetVconfValue is not checked; only a null value counts as failure. An
        /// empty string returns true.
        /// </summary>
        public bool GetInstalledAppId(out string value)
        {
            VconfUtil.GetVconfValue(keyVconfWASAppInstall, out value);
            if (value == null)
            {
                FSLogger.Error("get vconf " + keyVconfWASAppInstall + " is error-yh1");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true in every case, like GetVconfSourceList.
        /// </summary>
        public bool GetVconfWabAppList(out string value)
        {
            value = Tizen.TV.System.Vconf.GetString(keyVconfWASAppListInWorkspace);
            FSLogger.Debug("GetVconfWabAppList : " + value + " -yh1");
            return true;
        }
        public void SetVconfWebAppList(string aList)
        {
            FSLogger.Debug("SetVconfWebAppList : " + aList + " -yh1");
            int ret = Tizen.TV.System.Vconf.SetString(keyVconfWASAppListInWorkspace, aList);
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetInt " + keyVconfWASAppListInWorkspace + " is error");
            }
        }
        /// <summary>
        /// Same rule as GetInstalledAppId: only null fails.
        /// </summary>
        public bool GetUninstalledAppId(out string value)
        {
            VconfUtil.GetVconfValue(keyVconfWASAppUninstall, out value);
            if (value == null)
            {
                FSLogger.Error("get vconf " + keyVconfWASAppUninstall + " is error-yh1");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true in every case; the value is the raw JSON string stored by
        /// SetLaunchWorkVconf, or whatever else is in the key.
        /// </summary>
        public bool GetVconfLaunchWorkKey(out string value)
        {
            value = Tizen.TV.System.Vconf.GetString(keyVconfLaunchWorkspaceKey);
            FSLogger.Debug("GetVconfLaunchWorkKey : " + value + " -yh1");
            return true;
        }
        public void SetVconfLaunchWorkKey(string key)
        {
            FSLogger.Debug("SetVconfLaunchWorkKey : " + key + " -yh1");
            int ret = Tizen.TV.System.Vconf.SetString(keyVconfLaunchWorkspaceKey, key);
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetInt " + keyVconfLaunchWorkspaceKey + " is error");
            }
        }
        /// <summary>
        /// Builds a compact single-line JSON object and stores it in the launch key. Example: type
        /// "app" and id "x" give {"version":"1.0.0","type":"app","launcher_id":"x"}. The lock is
        /// the one used for instance creation. C# locks are reentrant, and Instance already exists
        /// at this point, so calling it inside the lock does not block.
        /// </summary>
        public void SetLaunchWorkVconf(string compnentId, string type)
        {
            FSLogger.Debug("SetLaunchWorkVconf call : " + compnentId + "," + type + " -yh1");
            lock (_lock)
            {
                JObject o = new JObject();
                o.Add("version", "1.0.0");
                o.Add("type", type);
                o.Add("launcher_id", compnentId);
                string str = o.ToString(Newtonsoft.Json.Formatting.None);

                Instance.SetVconfLaunchWorkKey(str);
            }
        }
        /// <summary>
        /// Returns true in every case. The three getters from here down only pass the raw string
        /// through.
        /// </summary>
        public bool GetVconfCurrentCategory(out string value)
        {
            value = Tizen.TV.System.Vconf.GetString(keyVconfCurrentCategory);
            FSLogger.Debug("GetVconfCurrentCategory : " + value + " -yh1");
            return true;
        }
        public bool GetVconfCurrentFullscreenAppId(out string value)
        {
            value = Tizen.TV.System.Vconf.GetString(keyVconfCurrentFullscreenAppId);
            FSLogger.Debug("GetVconfCurrentFullscreenAppId : " + value + " -yh1");
            return true;
        }
        public bool GetVconfPreviousFullscreenAppId(out string value)
        {
            value = Tizen.TV.System.Vconf.GetString(keyVconfPreviousFullscreenAppId);
            FSLogger.Debug("GetVconfPreviousFullscreenAppId : " + value + " -yh1");
            return true;
        }
        /// <summary>
        /// Unlike the pass-through getters, this one fails only when the value is null.
        /// </summary>
        public bool GetVconfDeviceList(out string value)
        {
            value = Tizen.TV.System.Vconf.GetString(keyVconfEasyConnectionPCList);
            if (value == null)
            {
                FSLogger.Error("get vconf " + keyVconfEasyConnectionPCList + " is error-yh1");
                return false;
            }
            return true;
        }
        public void SetVconfDeviceList(string key)
        {
            int ret = Tizen.TV.System.Vconf.SetString(keyVconfEasyConnectionPCList, key);
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetInt " + keyVconfEasyConnectionPCList + " is error");
            }
        }
        public bool GetVconfConnHistory(out string value)
        {
            value = Tizen.TV.System.Vconf.GetString(keyVconfConnHistory);
            if (value == null)
            {
                FSLogger.Error("get vconf " + keyVconfConnHistory + " is error-yh1");
                return false;
            }
            return true;
        }
        public void SetVconfConnHistory(string key)
        {
            int ret = Tizen.TV.System.Vconf.SetString(keyVconfConnHistory, key);
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetString " + keyVconfConnHistory + " is error");
            }
        }
        /// <summary>
        /// Fails only on null. This key is also watched through SetCurrentDeviceAppIdCallback.
        /// </summary>
        public bool GetVconfCurrentDeviceAppId(out string value)
        {
            value = Tizen.TV.System.Vconf.GetString(keyVconfCurrentDeviceAppId);
            if (value == null)
            {
                FSLogger.Error("get vconf " + keyVconfCurrentDeviceAppId + " is error-yh1");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads a live value with no return flag. On failure, value keeps whatever the read
        /// assigned.
        /// </summary>
        public void GetVconfHighContrast(out int value)
        {
            if (!VconfUtil.GetVconfValue(keyVconfHighContrast, out value))
            {
                FSLogger.Error("GetVconfHighContrast get vconf error");
            }
            FSLogger.Debug(string.Format("GetVconfHighContrast : {0}", value));
        }
        /// <summary>
        /// The fallback here is 1, not 0. A failed read therefore never looks like the 0 that
        /// triggers the exit in RegisterVconfCallback.
        /// </summary>
        public bool GetVconfSmartHubReset(out int value)
        {
            int ret = Tizen.TV.System.Vconf.GetInt(keyVconfSmartHubReset, out value);
            if (ret != 0)
            {
                FSLogger.Debug(string.Format("keyVconfSmartHubReset : {0}", value));
                value = 1;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each Set...Callback method from here down registers func with VconfUtil as the change
        /// handler for one key, passing IntPtr.Zero as the user data.
        /// </summary>
        public void SetCurrentDeviceAppIdCallback(Action<IntPtr, IntPtr> func, IntPtr zero = default)
        {
            VconfUtil.AddVconfChangedCallback(keyVconfCurrentDeviceAppId, func, IntPtr.Zero);
        }
        public void SetCurrentFullscreenAppIdCallback(Action<IntPtr, IntPtr> func, IntPtr zero = default)
        {
            VconfUtil.AddVconfChangedCallback(keyVconfCurrentFullscreenAppId, func, IntPtr.Zero);
        }
        public void SetCurrentCategoryCallback(Action<IntPtr, IntPtr> func, IntPtr zero = default)
        {
            VconfUtil.AddVconfChangedCallback(keyVconfCurrentCategory, func, IntPtr.Zero);
        }

        public void SetLaunchWorkKeyCallback(Action<IntPtr, IntPtr> func, IntPtr zero)
        {
            VconfUtil.AddVconfChangedCallback(keyVconfLaunchWorkspaceKey, func, IntPtr.Zero);
        }

        public void SetInstallCallback(Action<IntPtr, IntPtr> func, IntPtr zero = default)
        {
            VconfUtil.AddVconfChangedCallback(keyVconfWASAppInstall, func, IntPtr.Zero);
        }

        public void SetUninstallCallback(Action<IntPtr, IntPtr> func, IntPtr zero = default)
        {
            VconfUtil.AddVconfChangedCallback(keyVconfWASAppUninstall, func, IntPtr.Zero);
        }
        public void SetHotelTVResetCallback(Action<IntPtr, IntPtr> func, IntPtr zero)
        {
            VconfUtil.AddVconfChangedCallback(keyVconfIsReqDelPrivacyDataHtvRemotepc, func, IntPtr.Zero);
        }
        public void SetMirroringChangedCallback(Action<IntPtr, IntPtr> func, IntPtr zero)
        {
            FSLogger.Debug("SetMirroringChangedCallback");
            VconfUtil.AddVconfChangedCallback(keyVconfScreenMirroringStandby, func, IntPtr.Zero);
        }

        public void SetRAStateChangedCallback(Action<IntPtr, IntPtr> func, IntPtr zero)
        {
            FSLogger.Debug("SetRAStateChangedCallback");
            VconfUtil.AddVconfChangedCallback(keyVconfRemoveworkspceState, func, IntPtr.Zero);
        }
        public void SetTouchStateChangedCallback(Action<IntPtr, IntPtr> func, IntPtr zero)
        {
            FSLogger.Debug("SetTouchStateChangedCallback");
            VconfUtil.AddVconfChangedCallback(keyVconfTouchEnabled, func, IntPtr.Zero);
        }

        public void SetDeviceListCallback(Action<IntPtr, IntPtr> func, IntPtr zero)
        {
            VconfUtil.AddVconfChangedCallback(keyVconfEasyConnectionPCList, func, IntPtr.Zero);
        }

        public void SetEnforceLoginCallback(Action<IntPtr, IntPtr> func, IntPtr zero)
        {
            VconfUtil.AddVconfChangedCallback(keyVconfEnforceLogin, func, IntPtr.Zero);
        }

        public void SetDisclaimerAgreeCallback(Action<IntPtr, IntPtr> func, IntPtr zero = default)
        {
            VconfUtil.AddVconfChangedCallback(keyVconfDefaultdisclaimeragree, func, IntPtr.Zero);
        }
        public void SetSmartHubResetCallback(Action<IntPtr, IntPtr> func, IntPtr zero)
        {
            FSLogger.Debug("SetSmartHubResetCallback");
            VconfUtil.AddVconfChangedCallback(keyVconfSmartHubReset, func, IntPtr.Zero);
        }
        /// <summary>
        /// Calls RemoveDisabledItemsByAppname for this package and then sets db/menu/refresh_menu
        /// to 1. A failed refresh write is only logged.
        /// </summary>
        public void EnableMenu()
        {
            FSLogger.Debug(" enableMenu ");
            Tizen.TV.Service.Settings.Settings.RemoveDisabledItemsByAppname(ResourcePConScreen.PACKAGE_ID);

            int ret = Tizen.TV.System.Vconf.SetInt("db/menu/refresh_menu", 1);
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetInt ref menu(enable) is error");
            }
        }
        /// <summary>
        /// Calls RemoveDisabledItemsByAppname for this package first and then disables the four
        /// listed items under the same package id. Example: calling it twice makes the same
        /// remove-then-disable calls each time. It finishes by setting db/menu/refresh_menu to 1.
        /// </summary>
        public void DisableMenu()
        {
            FSLogger.Debug(" DisableMenu ");
            Tizen.TV.Service.Settings.Settings.RemoveDisabledItemsByAppname(ResourcePConScreen.PACKAGE_ID);

            string[] list = new string[] { "picturesize", "pip", "setup", "broadcasting" };
            Tizen.TV.Service.Settings.Settings.DisableItemsByList(list, list.Length, ResourcePConScreen.PACKAGE_ID);

            int ret = Tizen.TV.System.Vconf.SetInt("db/menu/refresh_menu", 1);
            if (ret != 0)
            {
                FSLogger.Error("Vconf.SetInt ref menu is error");
            }
        }

        /// <summary>
        /// Acts only on LFD devices. A standby value of 0 writes START; any other value, including
        /// one left by a failed read, writes STOP.
        /// </summary>
        public void SetMirroringCheckAlways()
        {
            if (GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
            {
                int isMirroringAlways;
                GetAlwaysScreenMirroring(out isMirroringAlways);
                if (isMirroringAlways == 0)
                {
                    FSLogger.Debug("AlwaysMirroring is off, Start mirroring");
                    SetRemoteWorkspaceState(RaMirroringState.RA_MIRRORING_START);
                }
                else
                {
                    FSLogger.Debug("AlwaysMirroring is on, Stop mirroring");
                    SetRemoteWorkspaceState(RaMirroringState.RA_MIRRORING_STOP);
                }
            }
        }

        /// <summary>
        /// Applies to hotel TV, P2P-discovering business TV and LFD devices. It writes START only
        /// when the standby value is 0 and the stored remote-workspace state also reads 0. A stored
        /// nonzero state is left alone.
        /// </summary>
        public void StartMirroringWhenResume()
        {
            if (GetDeviceFeatureSupport(DeviceFeature.IS_HOTEL_TV) ||
                GetDeviceFeatureSupport(DeviceFeature.IS_BIZ_TV_NEED_P2P_DISCOVERING) ||
                GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
            {
                int isMirroringAlways;
                GetAlwaysScreenMirroring(out isMirroringAlways);
                if (isMirroringAlways == 0)
                {
                    int remoteWSState;
                    GetRemoteWorkspaceState(out remoteWSState);
                    FSLogger.Debug(string.Format("RemoteWorkspaceState vconf is changed {0}", remoteWSState));
                    if (remoteWSState == 0)
                    {
                        SetRemoteWorkspaceState(RaMirroringState.RA_MIRRORING_START);
                        FSLogger.Debug("set remote state start");
                    }
                }
            }
        }

        /// <summary>
        /// On resume, hotel TV and business TV flags take precedence. They write START without
        /// consulting the standby key. A device flagged as both hotel TV and LFD therefore never
        /// reaches SetMirroringCheckAlways. When not resuming, any of the three flags writes STOP.
        /// </summary>
        public void StartMirroring(bool isResume)
        {
            FSLogger.Debug(string.Format("StartMirroring : {0}", isResume));
            if (isResume)
            {
                if (GetDeviceFeatureSupport(DeviceFeature.IS_HOTEL_TV) ||
                    GetDeviceFeatureSupport(DeviceFeature.IS_BIZ_TV_NEED_P2P_DISCOVERING))
                {
                    SetRemoteWorkspaceState(RaMirroringState.RA_MIRRORING_START);
                }
                else if (GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
                {
                    SetMirroringCheckAlways();
                }
            }
            else
            {
                if (GetDeviceFeatureSupport(DeviceFeature.IS_HOTEL_TV) ||
                    GetDeviceFeatureSupport(DeviceFeature.IS_BIZ_TV_NEED_P2P_DISCOVERING) ||
                    GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
                {
                    SetRemoteWorkspaceState(RaMirroringState.RA_MIRRORING_STOP);
                }
            }
        }

        /// <summary>
        /// Registers four change handlers. The same handler shape is reused because each one
        /// re-reads its key itself instead of using the node argument. functionExit is called from
        /// two of them, so it must be safe to call from a vconf change notification.
        /// </summary>
        public void RegisterVconfCallback(Action functionExit)
        {
            // Exits only when the hotel-TV reset flag reads true after the change.
            SetHotelTVResetCallback((node, ud) =>
            {
                if (GetHotelTVReset())
                {
                    functionExit();
                }
            }, IntPtr.Zero);

            // A standby change while not resumed is ignored. Nothing reapplies it later unless
            // another resume path calls StartMirroring.
            SetMirroringChangedCallback((node, ud) =>
            {
                if (CurrentState.IsResume)
                {
                    SetMirroringCheckAlways();
                }
            }, IntPtr.Zero);

            // StartMirroringWhenResume can write this same key, which fires this handler again. On
            // the repeat it writes only if the stored state reads 0 again.
            SetRAStateChangedCallback((node, ud) =>
            {
                if (CurrentState.IsResume)
                {
                    Instance.StartMirroringWhenResume();
                }
            }, IntPtr.Zero);

            // Requires both a successful read and a value of 0. A failed read returns false and
            // sets the value to 1, so it cannot trigger the exit.
            SetSmartHubResetCallback((node, ud) =>
            {
                int value = 1;
                if(GetVconfSmartHubReset(out value))
                {
                    FSLogger.Debug(string.Format("GetVconfSmartHubReset : {0}", value));
                    if (value == 0)
                    {
                        functionExit();
                    }
                }
            }, IntPtr.Zero);
        }
    }
}
