/*
 * Collects static helpers for a Tizen TV app. Feature checks read custom keys from system config,
 * vconf values and the sign-in service. Device types are classified by exact type strings. Launch
 * helpers fill an AppControl with extra data and pass it to SendAppControlRequest, which sends it,
 * logs any failure and times the call. Several checks build on one another: the sensor, card, hub
 * and account checks combine the microphone, eco sensor, country and infolink readers. The class
 * keeps no state beyond two app ids, so its methods can be called in any order.
 */
#region System reference
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reactive.Linq;
using System.Text.RegularExpressions;

using Newtonsoft.Json;

using Tizen.Applications;

using Tizen.NUI;

using Tizen.Network.Connection;

using Tizen.TV.Service.Sso;

using Tizen.TV.GarvaVel;

using Tizen.TV.System;


using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;

using SmartThingsAppResources.TextResources;

using Application = Tizen.Applications.Application;
#endregion

namespace RendaVan.Common
{
    public static class CommonUtility
    {
        public static bool IsTvSmartThingsAppSupport()
        {
            // Reads a custom boolean feature flag from TV system config; the other one-line checks
            // below read their own keys the same way.
            return Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/digitalbutler.support");
        }

        public static bool IsBLESupport()
        {
            // BLE support is stored as an integer and counts only when it equals 1; 0 or any other
            // value gives false.
            return Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/ble_support") == 1;
        }

        public static string GetSetupId()
        {
            // The setup id is stored as an integer and returned as its decimal text.
            return Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/easysetup.setupid").ToString();
        }

        public static string GetMapPath(string locationId)
        {
            // Joins the cache directory, the id and ".fmap" by plain concatenation, so id "loc1"
            // gives the cache path followed directly by "loc1.fmap".
            return Application.Current.DirectoryInfo.Cache + locationId + ".fmap";
        }

        public static string GetLocalSet()
        {
            // Country code from system info; IsChinaSet, and through it the IoT hub and sensor
            // checks, depend on it.
            return Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.Country);
        }

        public static bool IsChinaSet()
        {
            // True only for these two country codes; the country is read again for each
            // comparison.
            return GetLocalSet().Equals("EA_CHINA") || GetLocalSet().Equals("CHI_DTV");
        }

        public static string GetTVRegisteredAccount()
        {
            return VconfTool.GetRegisteredAccount();
        }

        public static int GetScreenResolution()
        {
            // Returns the raw integer from config with no conversion.
            return Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");
        }

        public static bool IsDeviceTypeTag(string deviceType)
        {
            // Exact, case-sensitive matches; a null deviceType throws because Equals is called on
            // it, and the two checks below behave the same way.
            return deviceType.Equals("x.com.st.d.tag") || deviceType.Equals("x.com.quavilor.d.tracker") || deviceType.Equals("oic.d.tracker");
        }

        public static bool IsDeviceTypeCamera(string deviceType)
        {
            return deviceType.Equals("x.com.st.d.doorbell") || deviceType.Equals("oic.d.camera") || deviceType.Equals("oic.d.doorbell");
        }

        public static bool IsDeviceTypeRefrigerator(string deviceType)
        {
            return deviceType.Equals("oic.d.refrigerator");
        }

        /// <summary>
        /// Used both for the installation check and as the launch target in LaunchPluginApp.
        /// </summary>
        public static readonly string PluginAppId = "com.quavilor.tv.pluginviewer-app";
        /// <summary>
        /// Launch target of the IR control request built in LaunchSmartThingsPartialApp.
        /// </summary>
        public static readonly string PartialAppId = "com.quavilor.tv.smartthings-partial-app";

        public static bool IsIoTHubSupported()
        {
            // The country check runs first and short-circuits, so on a China set the hub flag is
            // never read.
            return !IsChinaSet() && Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/iot_hub.support");
        }
        public static int GetMicrophoneType()
        {
            // Zero means no microphone; IsSoundSensorSupport, and through it IsMicOn and
            // IsSensorSupport, rely on that.
            return Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/recorder.microphone_type");
        }
        public static bool EcoSensorSupport()
        {
            return Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/eco_sensor_support");
        }

        public static bool IsBrightnessOptimiseDisable()
        {
            return Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.eco_brightness_optimization_disable");
        }

        public static bool IsVoiceAssistantSupported()
        {
            return Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/voice.voice_recognition_bixby_support");
        }
        public static bool IsSoundSensorSupport()
        {
            // Any nonzero microphone type counts as sound sensor support.
            return GetMicrophoneType() != 0;
        }
        public static bool IsLightSensorSupport()
        {
            // Light sensing follows the eco sensor flag alone.
            return EcoSensorSupport();
        }

        public static bool IsSensorCardSupport()
        {
            // The year and the version must each pass on their own. 2023-1003 and 2024-1005
            // qualify, but 2024-1001 does not because its version is below 1003. An unparsable
            // version string turns the feature off.
            if (GetInfolink(out int cYear, out int cVersion))
            {
                return cYear >= 2023 && cVersion >= 1003;
            }
            return false;
        }

        public static bool IsEnhancedAccountSupported()
        {
            // Same rule as IsSensorCardSupport but with a threshold of 1006, so 2023-1003 passes
            // the sensor card check and fails this one.
            if (GetInfolink(out int cYear, out int cVersion))
            {
                return cYear >= 2023 && cVersion >= 1006;
            }
            return false;
        }

        public static bool IsSensorSupport()
        {
            // Off on China sets whatever the hardware; otherwise either sensor type is enough.
            return !IsChinaSet() && (IsSoundSensorSupport() || IsLightSensorSupport());
        }

        public static bool IsMicOn()
        {
            // The vconf flag is read only when a microphone exists; without one, the mic counts as
            // off.
            if (IsSoundSensorSupport())
            {
                Vconf.GetInt("db/aisound-app/soundsensorflag_cur", out int flag);

                // Only the value 1 means on; any other value read counts as off.
                if (flag == 1)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsNetworkAvailable()
        {
            // Logs the current type and state, then requires both a type other than Disconnected
            // and the Connected state, so a link that is still connecting gives false.
            ConnectionItem item = ConnectionManager.CurrentConnection;
            String status = string.Format("Connection Type : {0} | Connection State : {1}", item.Type, item.State);
            Logger.Warn(status);
            return item.Type != ConnectionType.Disconnected && item.State == ConnectionState.Connected;
        }

        public static Sso.LoginState GetLoginStatus()
        {
            return Sso.GetLoginStatus().GetLoginState();
        }

        public static bool IsSSOLogin()
        {
            // Only LoggedIn counts; every other login state gives false.
            return Sso.GetLoginStatus().GetLoginState() == Sso.LoginState.LoggedIn;
        }

        public static bool IsDisclaimerAgree()
        {
            return VconfTool.IsDisclaimerAgree();
        }

        public static string GetProductTypeOSD()
        {
            // The device SID is read and logged only; the returned label is always "TV".
            String deviceSid = Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
            Logger.Info("Device SID: " + deviceSid);

            return "TV";
        }

        public static string GetDeviceNearOSD()
        {
            // Fills the "{0}" placeholder of the localized text with the product label; a null
            // resource yields null rather than an exception.
            return Resources.TV_SID_DEVICEGRAPH_MIX_CAJUL_DEVICE_NEAR_KR_CAAUG?.Replace("{0}", GetProductTypeOSD());
        }

        public static Sso.LoginInfo GetLoginInfo()
        {
            // Returns whatever Sso.GetLoginInfo writes to the out parameter.
            Sso.GetLoginInfo(out Sso.LoginInfo userInfo);
            return userInfo;
        }

        public static bool GetInfolink(out int year, out int version)
        {
            bool isSuccess = false;
            // Both outputs start at 0, so callers see zeros when the format does not match.
            year = version = 0;

            String infolinkVersion = Vconf.GetString("db/comss/infolinkversion");
            // Expects four digits for the year and four for the version, such as
            // "T-INFOLINK2023-1006".
            String pattern = @"T-INFOLINK([0-9]{4})-([0-9]{4})";

            if (Regex.Match(infolinkVersion, pattern).Success)
            {
                // Each Replace swaps the matched text for one capture group: "T-INFOLINK2023-1006"
                // gives 2023 from group 1 and 1006 from group 2. The invariant culture keeps
                // parsing independent of the device locale.
                year = int.Parse(Regex.Replace(infolinkVersion, pattern, "$1"), CultureInfo.InvariantCulture);
                version = int.Parse(Regex.Replace(infolinkVersion, pattern, "$2"), CultureInfo.InvariantCulture);
                isSuccess = true;
            }
            else
            {
                // A non-matching string is logged and reported as failure, with year and version
                // left at 0.
                Logger.Error("Unexpected infolink version -> " + infolinkVersion);
            }
            return isSuccess;
        }

        public static bool IsAppInstalled(String appId)
        {
			Logger.Start();

			try
			{
                // Any returned package id is taken as proof of installation; the value itself is
                // only logged.
                String response = PackageManager.GetPackageIdByApplicationId(appId);

                Logger.Error("API response : " + response);
                return true;
            } catch (Exception err)
			{
                // Any exception from the lookup is treated as "not installed" and is not passed to
                // the caller.
                Logger.Error("Message : " + err.Message);
                Logger.Error("Stack : " + err.StackTrace);
                Logger.Error(appId + " not installed.");
			}

            return false;
        }

        public static bool IsAppForeground(String appId)
        {
            try
            {
                // The using block disposes the running context once its state has been read.
                using (ApplicationRunningContext item = new ApplicationRunningContext(appId))
                {
                    Logger.Debug($"IsAppForeground : {appId} {item.State}");
                    // Only Foreground counts; a running app in any other state gives false.
                    return item.State == ApplicationRunningContext.AppState.Foreground;
                }
            } catch (Exception err)
            {
                // Any exception while creating the context or reading its state is logged at debug
                // level and gives false.
                Logger.Debug("IsAppForeground : " + appId + " is not running : " + err.Message);
            }
            return false;
        }

        public static void SendAppControlRequest(AppControl appControl)
		{
            Logger.Start();

            // The timing covers the launch call even when it fails, because End runs after the
            // catch.
            Stopwatch watch = PerformanceChecker.Start();
			try
			{
                // Launch failures are logged and swallowed, so callers get no signal that the
                // launch failed.
                AppControl.SendLaunchRequest(appControl);
            } catch (Exception err)
			{
                Logger.Error("Message : " + err.Message);
                Logger.Error("Stack : " + err.StackTrace);
            }
            PerformanceChecker.End(watch, "AppControl.SendLaunchRequest");
        }

        public static void LaunchSSO()
        {
            // Targets the account UI app whose package id the sign-in service reports.
            AppControl bundle = new AppControl
            {
                ApplicationId = Sso.GetAccountUIApplicationPackageID()
            };

            // Passes this app's own id as CallerId.
            bundle.ExtraData.Add("CallerId", Application.Current.ApplicationInfo.ApplicationId);

            SendAppControlRequest(bundle);
        }

        public static void LaunchTermsAndCondition()
        {
            AppControl appControl = new AppControl
            {
                ApplicationId = "org.tizen.wizard"
            };

            // Picks the request type from the infolink version. 2023-1006 sends the first type;
            // 2023-1003, or an unparsable version, sends TERMS_SETUP.
            String type = IsEnhancedAccountSupported() ? "SMARTHUB_SETUP" : "TERMS_SETUP";
            appControl.ExtraData.Add("type", type);

            SendAppControlRequest(appControl);
        }

        public static void LaunchNudgeSyspopup()
        {
            AppControl appControl = new AppControl
            {
                ApplicationId = "org.tizen.alert-syspopup"
            };
            Logger.Info("Show NudgeSyspopup");
            appControl.ExtraData.Add("type", "nudge");
            // Sends this app's own id as app_name alongside the nudge type.
            appControl.ExtraData.Add("app_name", Application.Current.ApplicationInfo.ApplicationId);
            SendAppControlRequest(appControl);
        }

        public static void LaunchPluginApp(Dictionary<string, string> dataList)
        {
            Logger.Start();

            // Returns without launching when the package lookup for the plugin app fails.
            if (!IsAppInstalled(PluginAppId))
            {
                Logger.Error("Plugin app is not installed.");
                return;
            }
            
            AppControl appControl = new AppControl
            {
                ApplicationId = PluginAppId
            };

            // Orientation is read from the main window at call time.
            bool isPortrait = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Portrait;
            // Adds to the caller's dictionary, so this call changes it; Dictionary.Add throws if
            // the dictionary already holds a "mode" key.
            dataList.Add("mode", isPortrait ? "Portrait" : "Landscape");
            // Every entry, including the added mode, is copied into the launch extras.
            dataList.ForEach(entry => appControl.ExtraData.Add(entry.Key, entry.Value));
            SendAppControlRequest(appControl);

            Logger.Info(PluginAppId + " controlled.");
        }

        public static void LaunchNetworkSetting()
        {
            Logger.Start();

            AppControl appControl = new AppControl
            {
                ApplicationId = "org.tizen.NetworkSetting-Tizen"
            };

            appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
            // Passes this app's id under the relocate key, together with the fixed splash value
            // above.
            appControl.ExtraData.Add("__K_RELOCATE_BELOW", Application.Current.ApplicationInfo.ApplicationId);
            SendAppControlRequest(appControl);
        }

        public static void LaunchSmartThingsPartialApp(IRDevice device, string locationName, string roomName)
        {
            Logger.Start();

            Logger.Info(string.Format("IRDeviecItem data : {0}, {1}, {2}", device, locationName, roomName));

            AppControl appControl = new AppControl
            {
                ApplicationId = PartialAppId
            };

            appControl.ExtraData.Add("mode", "ir_control");
            appControl.ExtraData.Add("db_app_status", "AppLaunched");

            // The device goes to the target as a JSON string under "data".
            appControl.ExtraData.Add("data", JsonConvert.SerializeObject(device));
            // A null or empty location falls back to the device-near text from GetDeviceNearOSD; a
            // null or empty room falls back to the no-room label.
            appControl.ExtraData.Add("location", locationName.IsNullOrEmpty() ? GetDeviceNearOSD() : locationName);
            appControl.ExtraData.Add("roomName", roomName.IsNullOrEmpty() ? RoomName.NoRoomAssigned : roomName);

            SendAppControlRequest(appControl);
            // Logged even when the launch failed, since SendAppControlRequest does not rethrow.
            Logger.Info(appControl.ApplicationId + " launched.");
        }
    }
}
