/*
 * Picks localized UI strings by asking SystemConfigUtil which kind of display the app runs on,
 * builds the device-name guide text from those strings, and holds two process-wide flags set at
 * launch. GetSID is the core: GetGuideTextDeviceName formats its DEVICE_NAME string, and
 * SetCultureInfo decides which language every Text.Resources lookup returns. The public static
 * workMode and USB_C_DP_ALT are shared state, and SDWindowController.SetCursor reads workMode, so
 * CheckWorkMode has to run before the cursor is set. SetCultureInfo likewise has to run before any
 * strings are read, including the tab titles TabControl captures when it is constructed.
 */
using System.Web;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
namespace com.quavilor.tv.sybezo
{
    public class ResourceSybeZo
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.sybezo";
        public static readonly string DEX_URL = "desktop-link.example";
        /// <summary>
        /// Stays false until CheckWorkMode runs; read when choosing the cursor size.
        /// </summary>
        public static bool workMode = false;
        /// <summary>
        /// Stays false until CheckUSB_C_DP_ALT runs, which sets it by the same rule CheckWorkMode
        /// uses for workMode.
        /// </summary>
        public static bool USB_C_DP_ALT = false;

        /// <summary>
        /// Keys for GetSID. NO_1_CONNECT and NO_2_CONNECT have no case in any branch, so GetSID
        /// returns an empty string for them on every device.
        /// </summary>
        public enum SIDType
        {
            LAUNCH_DEX_MOBILE,
            ONCE_CONNECTED,
            DEVICE_NAME,
            TAP_DEVICE,
            CONNECT_YOUR,
            YOU_CAN_CONTROL,
            NO_1_CONNECT,
            NO_2_CONNECT
        }
        /// <summary>
        /// Tests device features in a fixed order and uses only the first that matches, so a device
        /// reporting both IS_WALL_TV and IS_SMART_MONITOR gets the wall TV strings. A device
        /// matching none of the checks falls to the final branch. The features are queried again on
        /// every call, and each string is read through Text.Resources under whatever Culture is set
        /// at that moment.
        /// </summary>
        public static string GetSID(SIDType sid)
        {
            SystemConfigUtil tmp_systemConfigInstance = SystemConfigUtil.Instance;

            if (tmp_systemConfigInstance.GetDeviceFeatureSupport(DeviceFeature.IS_WALL_TV))
            {
                switch (sid)
                {
                    case SIDType.LAUNCH_DEX_MOBILE:
                        return Text.Resources.TV_SID_PCONTV_MELD_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE;
                    case SIDType.ONCE_CONNECTED:
                        return Text.Resources.TV_SID_PCONTV_MLED_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG;
                    case SIDType.DEVICE_NAME:
                        return Text.Resources.COM_SID_RA_MLED_CBJUL_PRODUCT_NAME_DEVICE;
                    case SIDType.TAP_DEVICE:
                        return Text.Resources.REP_DEVICE_MICRO_LED_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR;
                    case SIDType.CONNECT_YOUR:
                        return Text.Resources.REP_DEVICE_MICRO_LED_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN;
                    case SIDType.YOU_CAN_CONTROL:
                        return Text.Resources.REP_DEVICE_MICRO_LED_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED;
                }
            }
            else if (tmp_systemConfigInstance.GetDeviceFeatureSupport(DeviceFeature.IS_ODYSSEY_ARK))
            {
                switch (sid)
                {
                    case SIDType.LAUNCH_DEX_MOBILE:
                        return Text.Resources.REP_DEVICE_ODYSSEY_ARK_SID_CCMAY_LAUNCH_DEX_MOBILE_YOUR_DEVICE;
                    case SIDType.ONCE_CONNECTED:
                        return Text.Resources.REP_DEVICE_ODYSSEY_ARK_SID_CCMAY_ONCE_CONNECTED_USE_MOBILE_MSG;
                    case SIDType.DEVICE_NAME:
                        return Text.Resources.REP_DEVICE_ODYSSEY_ARK_SID_REMOTE_MIX_CCMAY_DEVICEC_NAME;
                    case SIDType.TAP_DEVICE:
                        return Text.Resources.REP_DEVICE_ODYSSEY_ARK_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR;
                    case SIDType.CONNECT_YOUR:
                        return Text.Resources.REP_DEVICE_ODYSSEY_ARK_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN;
                    case SIDType.YOU_CAN_CONTROL:
                        return Text.Resources.REP_DEVICE_ODYSSEY_ARK_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED;
                }
            }
            else if (tmp_systemConfigInstance.GetDeviceFeatureSupport(DeviceFeature.IS_SMART_MONITOR))
            {
                switch (sid)
                {
                    case SIDType.LAUNCH_DEX_MOBILE:
                        return Text.Resources.TV_SID_PCONTV_SMNT_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE;
                    case SIDType.ONCE_CONNECTED:
                        return Text.Resources.TV_SID_PCONTV_SMNT_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG;
                    case SIDType.DEVICE_NAME:
                        return Text.Resources.COM_SID_RA_SMNT_CBJUL_PRODUCT_NAME_DEVICE;
                    case SIDType.TAP_DEVICE:
                        return Text.Resources.REP_DEVICE_SMART_MONITOR_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR;
                    case SIDType.CONNECT_YOUR:
                        return Text.Resources.REP_DEVICE_SMART_MONITOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN;
                    case SIDType.YOU_CAN_CONTROL:
                        return Text.Resources.REP_DEVICE_SMART_MONITOR_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED;
                }
            }
            else if (tmp_systemConfigInstance.GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
            {
                // This branch has no text for ONCE_CONNECTED, CONNECT_YOUR or YOU_CAN_CONTROL and
                // returns empty strings for them, the same value callers get for a key with no
                // case.
                switch (sid)
                {
                    case SIDType.LAUNCH_DEX_MOBILE:
                        return Text.Resources.COM_SID_WORKSPACE_MIX_CBMAR_LAUNCH_MOBILE_CONNECT_ABBR_IMG;
                    case SIDType.ONCE_CONNECTED:
                        return "";
                    case SIDType.DEVICE_NAME:
                        return Text.Resources.COM_TV_SID_MIX_DEVICE_NAME_UPPER;
                    case SIDType.TAP_DEVICE:
                        return Text.Resources.COM_SID_WORKSPACE_CBMAR_TAP_DEVICE_NAME_DEVICE_CONNECT;
                    case SIDType.CONNECT_YOUR:
                        return "";
                    case SIDType.YOU_CAN_CONTROL:
                        return "";
                }
            }
            else if (tmp_systemConfigInstance.GetDeviceFeatureSupport(DeviceFeature.IS_PROJECTOR))
            {
                switch (sid)
                {
                    case SIDType.LAUNCH_DEX_MOBILE:
                        return Text.Resources.REP_DEVICE_PROJECTOR_TV_SID_PCONTV_MIX_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE;
                    case SIDType.ONCE_CONNECTED:
                        return Text.Resources.TV_SID_PCONTV_PJT_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG;
                    case SIDType.DEVICE_NAME:
                        return Text.Resources.COM_SID_RA_PJT_CBJUL_PRODUCT_NAME_DEVICE;
                    case SIDType.TAP_DEVICE:
                        return Text.Resources.REP_DEVICE_PROJECTOR_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR;
                    case SIDType.CONNECT_YOUR:
                        return Text.Resources.REP_DEVICE_PROJECTOR_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN;
                    case SIDType.YOU_CAN_CONTROL:
                        return Text.Resources.REP_DEVICE_PROJECTOR_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED;
                }
            }
            else if (tmp_systemConfigInstance.GetDeviceFeatureSupport(DeviceFeature.IS_SCREEN))
            {
                switch (sid)
                {
                    case SIDType.LAUNCH_DEX_MOBILE:
                        return Text.Resources.REP_DEVICE_SCREEN_SID_CCMAY_LAUNCH_DEX_MOBILE_YOUR_DEVICE;
                    case SIDType.ONCE_CONNECTED:
                        return Text.Resources.REP_DEVICE_SCREEN_SID_CCMAY_ONCE_CONNECTED_USE_MOBILE_MSG;
                    case SIDType.DEVICE_NAME:
                        return Text.Resources.REP_DEVICE_SCREEN_SID_REMOTE_MIX_CCMAY_DEVICEC_NAME;
                    case SIDType.TAP_DEVICE:
                        return Text.Resources.REP_DEVICE_SCREEN_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR;
                    case SIDType.CONNECT_YOUR:
                        return Text.Resources.REP_DEVICE_SCREEN_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN;
                    case SIDType.YOU_CAN_CONTROL:
                        return Text.Resources.REP_DEVICE_SCREEN_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED;
                }
            }
            else // IS_TV
            {
                // Fallback for every device that matched none of the feature checks above.
                switch (sid)
                {
                    case SIDType.LAUNCH_DEX_MOBILE:
                        return Text.Resources.TV_SID_PCONTV_TV_CBAUG_LAUNCH_DEX_MOBILE_YOUR_DEVICE;
                    case SIDType.ONCE_CONNECTED:
                        return Text.Resources.TV_SID_PCONTV_TV_CBAUG_ONCE_CONNECTED_USE_MOBILE_MSG_ABBR_IMG;
                    case SIDType.DEVICE_NAME:
                        return Text.Resources.COM_TV_SID_MIX_REMOTE_WORKSAPCE_TV_NAME;
                    case SIDType.TAP_DEVICE:
                        return Text.Resources.REP_DEVICE_TV_SID_PCONTV_MIX_CBOCT_TAP_UR_NAME_LIST_CONNECT_TO_UR;
                    case SIDType.CONNECT_YOUR:
                        return Text.Resources.REP_DEVICE_TV_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE_RUN;
                    case SIDType.YOU_CAN_CONTROL:
                        return Text.Resources.REP_DEVICE_TV_SID_SMNT_CCDEC_CAN_CONTROL_MOBILE_DEVICE_CONNECTED;
                }
            }
            // Reached only when the chosen branch's switch has no case for the key, for example
            // NO_1_CONNECT or NO_2_CONNECT.
            return "";
        }

        /// <summary>
        /// Builds the guide sentence naming this device. The name is HTML-encoded, so a name like
        /// A&amp;B becomes A&amp;amp;B, and is then passed to string.Format as both argument 0 and
        /// argument 1 of the DEVICE_NAME string, so the string may place it once or twice. A format
        /// string with no placeholders leaves the name out, an empty GetSID result yields an empty
        /// sentence, and a placeholder index above 1 makes string.Format throw.
        /// </summary>
        public static string GetGuideTextDeviceName()
        {
            string new_deviceName = "";

            // In right-to-left layouts the encoded name is framed with HTML references to the
            // right-to-left and left-to-right marks, so the bidirectional algorithm keeps the name
            // as its own run inside the surrounding right-to-left text.
            if (SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                new_deviceName += "&#x200f;&#x200e;" + HttpUtility.HtmlEncode(SystemConfigUtil.Instance.GetDeviceName()) + " &#x200e;";
            }
            else
            {
                new_deviceName = HttpUtility.HtmlEncode(SystemConfigUtil.Instance.GetDeviceName());
            }


            string guideTextDeviceName = string.Format(GetSID(SIDType.DEVICE_NAME), new_deviceName, new_deviceName);
            Logger.Debug("guideTextDeviceName : " + guideTextDeviceName);
            return guideTextDeviceName;
        }

        /// <summary>
        /// Resolves a file name to a path inside this package's resources through ResourceUtility,
        /// keyed by PACKAGE_ID.
        /// </summary>
        public static string GetImageResource(string imageFileName)
        {
            return ResourceUtility.GetResourcePath(ResourceSybeZo.PACKAGE_ID, imageFileName);
        }

        /// <summary>
        /// Reads the system menu language, converts the Tizen locale code to a .NET culture name
        /// and makes that the Culture for later Text.Resources lookups. A null code leaves the
        /// current culture unchanged.
        /// </summary>
        public static void SetCultureInfo()
        {
            try
            {
                string cultureName;
                SystemConfigUtil.Instance.GetLanguageCode(out cultureName);
                if (cultureName != null)
                {
                    Logger.Info("VCONF_MENU_LANGUAGE: " + cultureName);
                    Text.Resources.Culture = new System.Globalization.CultureInfo(Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToDotnetLocale(cultureName));
                }
            }
            catch (System.Exception e)
            {
                // Any failure, such as the converted name not being a known culture, is only
                // logged; Culture is assigned after the CultureInfo is built, so the previous
                // culture stays in effect.
                Logger.Error("SetCultureInfo Exception: " + e.ToString());
            }

        }
        /// <summary>
        /// Sets workMode to true when the device reports work mode support or the caller forces it
        /// with flagForce, and otherwise resets it to false, so each call overwrites the value from
        /// any earlier call.
        /// </summary>
        public static void CheckWorkMode(bool flagForce)
        {
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_WORKMODE_SUPPORT) || flagForce)
            {
                workMode = true;
            }
            else
            {
                workMode = false;
            }
            Logger.Info("App is launched, >>> ResourceSybeZo.workMode = " + workMode);
        }

        /// <summary>
        /// Same rule as CheckWorkMode, applied to the IS_USB_C_DP_ALT_SUPPORT feature and the
        /// USB_C_DP_ALT flag.
        /// </summary>
        public static void CheckUSB_C_DP_ALT(bool flagForce)
        {
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_USB_C_DP_ALT_SUPPORT) || flagForce)
            {
                USB_C_DP_ALT = true;
            }
            else
            {
                USB_C_DP_ALT = false;
            }
            Logger.Info("App is launched, >>> ResourceSybeZo.USB_C_DP_ALT = " + USB_C_DP_ALT);
        }

    }
}
