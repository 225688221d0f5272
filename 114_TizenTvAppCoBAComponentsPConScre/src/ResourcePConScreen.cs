/*
 * Holds the component's process-wide static state and its resource lookups. Static flags such as
 * workMode are written by CheckWorkMode and read by AppControlUtil when it builds launch requests.
 * BASE_PATH resolves the package install path through the package manager, and the shared resource
 * paths derive from it during type initialization. LoadResources loads the logic and text
 * assemblies on a background task, and the string getters pick a localized text by checking
 * device-feature flags in a fixed order, so the first matching feature wins.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.UIComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using System.Runtime.Loader;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public class ResourcePConScreen
    {
        public static bool videoMode = true;

        public static bool isAccountLogin = false;

        public static bool isEnforceLogin = false;

        /// <summary>
        /// False until CheckWorkMode runs; while false, AppControlUtil adds the relocate extra to
        /// most launch requests.
        /// </summary>
        public static bool workMode = false;

        public static bool isFirstVoiceGuideForCreate = true;

        public static bool isFirstVoiceGuideWithDeviceForResume = true;

        public static string FirstVoiceGuideItem = "";

        public static int CountDevice = 0;

        public static bool isFirstVoiceGuideForEdit = false;

        public static bool isFirstResumeForUpdate = false;

        public static bool isStartedEdit = false;

        public static bool isTopbannerBgClick = false;

        public static bool isFocusHeader = false;

        public static string lastButtonName = null;

        public static string LastFocused = null;

        /// <summary>
        /// Used as the app ID for self-relaunches, for the package-manager path lookup, as the
        /// relocate extra's value and for image resource paths.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.pconscreen";

        /// <summary>
        /// Evaluated during type initialization through the BASE_PATH getter, so it keeps whatever
        /// path the package manager returned at that moment; RESOURCE_BASE_PATH below is built the
        /// same way.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";

        public static readonly string RESOURCE_LOGIC_DLL = "ResourcePConScreen.dll";

        public static readonly string TEXT_RESOURCE_DLL = "TextResourcePConScreen.dll";

        public static readonly string RESOURCE_BASE_PATH = BASE_PATH + "/shared/res/";

        public static readonly string STR_WORKMODE = "workmode";

        public static readonly string VIDEO_APP_ID = "3202008021439";

        public static readonly string HEALTHTAP_APP_ID = "3202302030191";

        public static readonly string SOLABORATE_APP_ID = "3202207027926";

        public static readonly string GOODDOC_APP_ID = "3202206027778";

        public static readonly string GOOGLEMEET_APP_ID = "3202008021439";

        public static readonly string SCREEN_VITALS = "3202208028248";

        public static readonly string VIDEOCALL_APP_ID = "3202208028261";

        private static string basePath = null;

        /// <summary>
        /// Asks the package manager for the install path of PACKAGE_ID on first read and caches it
        /// in basePath; if the lookup returns null, the next read asks again.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug("[" + PACKAGE_ID + "] Resource Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        public static void LoadResources()
        {
            // The work runs on the thread pool and the method returns at once, so callers cannot
            // assume the assemblies are loaded when it returns. Both loads share one try block: if
            // the logic DLL fails to load, the text DLL is not attempted and the exception is only
            // logged.
            Task.Run(delegate
            {
                try
                {
                    FSLogger.Debug("LoadResources");
                    FSLogger.Debug("Load dll path : " + SHARED_LIB_PATH + " / " + RESOURCE_LOGIC_DLL);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(SHARED_LIB_PATH + RESOURCE_LOGIC_DLL);
                    FSLogger.Debug("Load dll path : " + SHARED_LIB_PATH + " / " + TEXT_RESOURCE_DLL);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(SHARED_LIB_PATH + TEXT_RESOURCE_DLL);
                    FSLogger.Debug("resource load done");
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception: " + e.Message);
                }
            });
        }

        /// <summary>
        /// flagForce turns work mode on even when the device lacks IS_WORKMODE_SUPPORT; with
        /// flagForce false the feature flag alone decides. The static flag is overwritten on every
        /// call.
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
            FSLogger.Info("App is launched, >>> ResourcePConScreen.workMode = " + workMode);
        }

        public static string GetAppTitle()
        {
            string result = "";
            // LFD devices get the signage title; every other device gets the workspace title.
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
            {
                result = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_SIGNAGE_CBDEC_WORKSPACE;
            }
            else
            {
                result = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_WORKSPACE_CBDEC_WORKSPACE;
            }
            return result;
        }

        /// <summary>
        /// Joins guide texts with comma-space separators. In work mode it is three parts: the
        /// remote-access text, a keyboard and mouse connection text chosen by IS_ODYSSEY_ARK, and
        /// the control-cable text. Otherwise it is the remote-access text followed by whatever
        /// GetKeyBoradMouseGuide picks.
        /// </summary>
        public static string GetTopBannerGuide()
        {
            string result = "";
            if (workMode)
            {
                result = result + Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_RMACCESS_CBMAY_PC_MAC_MOBILE_WORK_RESOURCES + ", ";
                if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_ODYSSEY_ARK))
                {
                    result = result + Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_ODYSSEY_ARK_SID_CCMAY_CONNECT_USB_BLUETOOTH_KEAYBOARD_MOUS_MSG + ", ";
                }
                else
                {
                    result = result + Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_SMNT_CBSEP_CONNECT_USB_BLUETOOTH_KEAYBOARD_MOUS_MSG + ", ";
                }
                result += Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_SMANT_CAOCT_KEYBOARD_MOUSE_CONTROL_CABLE;
            }
            else
            {
                result = result + Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_RMACCESS_CBMAY_PC_MAC_MOBILE_WORK_RESOURCES + ", ";
                result += GetKeyBoradMouseGuide();
            }
            return result;
        }

        /// <summary>
        /// Checks run in order and the first match wins: no Bluetooth HID gives the USB-only text,
        /// Bluetooth without USB HID gives the Bluetooth-only text, and only devices with both
        /// reach the device-type checks LFD, wall TV, projector, screen, then the TV default. For
        /// example, a device reporting both HID types plus both IS_LFD and IS_PROJECTOR gets the
        /// LFD text.
        /// </summary>
        public static string GetKeyBoradMouseGuide()
        {
            string result = "";
            if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_BT_HID_SUPPORT))
            {
                result = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_RMACCESS_TV_CBJUN_CONNECT_USB_KEYBOARD_MOUSE;
            }
            else if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_USB_HID_SUPPORT))
            {
                result = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_REMOTE_CBJUN_CAN_CONNECT_BLUETOOTH_KEYBOARD_MOUSE;
            }
            else if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
            {
                result = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_WORKSPACE_CBMAR_CONNECT_USB_BLUETOOTH_KEYBOARD_MOUSE;
            }
            else if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_WALL_TV))
            {
                result = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_MICRO_LED_SID_REMOTE_MIX_CBNOV_CONNECT_USB_BLUETOOTH_KEYBOARD_MOUSE;
            }
            else if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_PROJECTOR))
            {
                result = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_PROJECTOR_SID_REMOTE_MIX_CBNOV_CONNECT_USB_BLUETOOTH_KEYBOARD_MOUSE;
            }
            else if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_SCREEN))
            {
                // Screen devices fill a shared format string with the REP_DEVICE_SCREEN text as
                // its argument instead of using a dedicated text.
                result = string.Format(Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_REMOTE_MIX_CBJAN_CAN_CONNECT_USB_BLUETOOTH_KEYBOARD_MOUSE, Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_SCREEN);
            }
            else
            {
                result = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_TV_SID_REMOTE_MIX_CBNOV_CONNECT_USB_BLUETOOTH_KEYBOARD_MOUSE;
            }
            return result;
        }

        /// <summary>
        /// Only the first device-feature branch that matches is consulted, in the order wall TV,
        /// IS_ODYSSEY_ARK, smart monitor, projector, LFD, screen, then the default. A SID the
        /// chosen branch lacks falls through to string.Empty rather than trying a later branch: for
        /// example AGREE_TERMS on a projector returns empty even if that device also reports
        /// IS_LFD.
        /// </summary>
        public static string GetSID(SIDType sid)
        {
            SystemConfigUtil instance = SystemConfigUtil.Instance;
            // The wall TV branch answers all four of the first SID types; its AGREE_TERMS and
            // APP_NOT_INSTALLED texts are the same ones the LFD branch returns.
            if (instance.GetDeviceFeatureSupport(DeviceFeature.IS_WALL_TV))
            {
                switch (sid)
                {
                    case SIDType.POPUP_NOT_WANT:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.TV_SID_PCONTV_MLED_MIX_CBAUG_POPUP_NOT_WANT_TO_SEE_MSG;
                    case SIDType.TURN_ON_NEAR:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_MICRO_LED_SID_PCONTV_MIX_CBOCT_UNABLE_TO_PLZ_TURN_ON_NEAR_AGAIN;
                    case SIDType.AGREE_TERMS:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_WORKSPACE_CCJAN_AGREE_TNC_USE_FEATURE;
                    case SIDType.APP_NOT_INSTALLED:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_SIGNAGE_WORKSPACE_CCJAN_NO_APP_INSTALLED_YET;
                }
            }
            else if (instance.GetDeviceFeatureSupport(DeviceFeature.IS_ODYSSEY_ARK))
            {
                switch (sid)
                {
                    case SIDType.POPUP_NOT_WANT:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_ODYSSEY_ARK_SID_CCMAY_POPUP_NOT_WANT_TO_SEE_MSG;
                    case SIDType.TURN_ON_NEAR:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_ODYSSEY_ARK_SID_PCONTV_MIX_CBOCT_UNABLE_TO_PLZ_TURN_ON_NEAR_AGAIN;
                }
            }
            else if (instance.GetDeviceFeatureSupport(DeviceFeature.IS_SMART_MONITOR))
            {
                switch (sid)
                {
                    case SIDType.POPUP_NOT_WANT:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.TV_SID_PCONTV_SMNT_MIX_CBAUG_POPUP_NOT_WANT_TO_SEE_MSG;
                    case SIDType.TURN_ON_NEAR:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_SMART_MONITOR_SID_PCONTV_MIX_CBOCT_UNABLE_TO_PLZ_TURN_ON_NEAR_AGAIN;
                }
            }
            else if (instance.GetDeviceFeatureSupport(DeviceFeature.IS_PROJECTOR))
            {
                switch (sid)
                {
                    case SIDType.POPUP_NOT_WANT:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.TV_SID_PCONTV_PJT_CBAUG_POPUP_NOT_WANT_TO_SEE_MSG;
                    case SIDType.TURN_ON_NEAR:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_PROJECTOR_SID_PCONTV_MIX_CBOCT_UNABLE_TO_PLZ_TURN_ON_NEAR_AGAIN;
                }
            }
            else if (instance.GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
            {
                // LFD answers only the terms and not-installed SIDs, so POPUP_NOT_WANT and
                // TURN_ON_NEAR give an empty string here.
                switch (sid)
                {
                    case SIDType.AGREE_TERMS:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_WORKSPACE_CCJAN_AGREE_TNC_USE_FEATURE;
                    case SIDType.APP_NOT_INSTALLED:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_SIGNAGE_WORKSPACE_CCJAN_NO_APP_INSTALLED_YET;
                }
            }
            else if (instance.GetDeviceFeatureSupport(DeviceFeature.IS_SCREEN))
            {
                switch (sid)
                {
                    case SIDType.POPUP_NOT_WANT:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_SCREEN_SID_CCMAY_POPUP_NOT_WANT_TO_SEE_MSG;
                    case SIDType.TURN_ON_NEAR:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_SCREEN_SID_PCONTV_MIX_CBOCT_UNABLE_TO_PLZ_TURN_ON_NEAR_AGAIN;
                }
            }
            else
            {
                switch (sid)
                {
                    case SIDType.POPUP_NOT_WANT:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.TV_SID_PCONTV_TV_MIX_CBAUG_POPUP_NOT_WANT_TO_SEE_MSG;
                    case SIDType.TURN_ON_NEAR:
                        return Tizen.Tv.App.CoBA.Text.PConScreen.Resources.REP_DEVICE_TV_SID_PCONTV_MIX_CBOCT_UNABLE_TO_PLZ_TURN_ON_NEAR_AGAIN;
                }
            }
            // Reached for any unmatched device and SID pair, including every SIDType after
            // APP_NOT_INSTALLED, since no branch lists those.
            return string.Empty;
        }

        /// <summary>
        /// Resolves imageFileName against this package's resources through ResourceUtility.
        /// </summary>
        public static string GetImageResource(string imageFileName)
        {
            return ResourceUtility.GetResourcePath(PACKAGE_ID, imageFileName);
        }

        /// <summary>
        /// In a right-to-left UI the device name is wrapped in character references for the Unicode
        /// right-to-left and left-to-right marks, so a name in left-to-right script keeps its order
        /// inside the RTL sentence; otherwise it is inserted as given. The result is the first
        /// argument of the preparing-to-connect format string.
        /// </summary>
        public static string GetConnectingTextWithDeviceName(string dexDeviceName)
        {
            string arg = "";
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                arg = "&#x200f;&#x200e;" + dexDeviceName + " &#x200e;";
            }
            else
            {
                arg = dexDeviceName;
            }
            string text = string.Format(Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_RA_MIX_CAJUN_PREPARING_CONNECT_TO, arg);
            FSLogger.Debug("connectingText : " + text);
            return text;
        }

        /// <summary>
        /// Keys that GetSID maps to device-specific text; its branches handle only the first four.
        /// </summary>
        public enum SIDType
        {
            POPUP_NOT_WANT,
            TURN_ON_NEAR,
            AGREE_TERMS,
            APP_NOT_INSTALLED,
            // The texts the workspace's video tile and remove menu (018) ask for.
            PCONSCREEN_DISCLAIMER_CONTENT,
            PCONSCREEN_VIDEOCALLSETUP_CONTEN,
            common_remove_confrim_pop_up_body,
        }
    }
}
