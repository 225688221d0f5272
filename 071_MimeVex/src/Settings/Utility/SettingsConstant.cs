/*
 * Holds settings-wide constants: vconf key paths, a status file path, a notification value and
 * localized guide texts. Each guide text falls back to a fixed English string when its resource is
 * empty. The guide texts are computed once, when the class is first touched, by reading resource
 * properties and calling SettingsUtil for the substituted name. That first access therefore also
 * runs SettingsUtil's static setup. EManualMap builds a new text-to-menu-item dictionary from the
 * non-empty guide texts on every read. Three nested enums name the guide, list and card kinds.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenlaLix.Common;
using Tizen.TV.Service.Settings;
using static MimeVex.Settings.Utility.SettingsConstant;
using MimeVex.Settings.Style;

namespace MimeVex.Settings.Utility
{
    /// <summary>
    /// Most fields are public static and not readonly, so any code can reassign them. Only
    /// DEBUGMODE_PRESS_COUNT and VCONF_STRING_KEY_MNID_SETUP_ID are fixed after initialization.
    /// </summary>
    public class SettingsConstant
    {
        public static readonly int DEBUGMODE_PRESS_COUNT = 10;
        public static string STDeviceListClearVconf = "memory/digitalbutler/st_dev_exist";
        public static string SSOLoginVconf = "memory/sso/cur_login_id";
        /// <summary>
        /// SettingsUtil's two registration checks read this key and parse its value as a JSON
        /// object with a soundbar_availability field.
        /// </summary>
        public static string TVRegisterInfoVconf = "memory/easysetup_mediator/message";
        public static string BTSpeakerChangeVconf = "memory/org.tizen.btapp/soundoutput_info";
        public static string LocationDataVconf = "db/digitalbutler/preview/stData";
        public static string LastLocInfoVconf = "db/digitalbutler/dbmessage";
        public static string IRDeviceStateChangeVconf = "memory/digitalbutler/irplugin/device_list_event";
        public static string MAOVconf = "db/btapp/audio_multi_output_on_off";
        public static string HighContrastVconf = "db/menu/system/accessibility/highcontrast";
        /// <summary>
        /// SettingsUtil.GetVconfDefaultdisclaimeragree reads this key as an integer and treats any
        /// non-zero value as agreed.
        /// </summary>
        public static string VCONF_KEY_DFAULTDISCLAIMERAGREE = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
        public static string HUB_STATUS_FILE = "/opt/usr/home/owner/share/com.quavilor.tv.iot-hub-control/hub_info.json";
        public static readonly string VCONF_STRING_KEY_MNID_SETUP_ID = "db/easysetup/mnid_setupid";
        public static string VCONF_CHECK_USER_NOTI = "db/digitalbutler/dbcnt";
        public static int NOTIFICATION_ON_VALUE = 3;
        public static string VCONF_INT_KEY_NOTICENTER_STATUS = "memory/digitalbutler/noticenter/st_status";
        /// <summary>
        /// Each guide text uses its localized resource unless that resource equals the empty
        /// string, and otherwise a fixed English fallback. All are evaluated once at type
        /// initialization, so a later change of display language is not reflected unless the field
        /// is reassigned.
        /// </summary>
        public static string EmanualUseSmartThingsAccount = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCJUL_USE_QUAVILOR_ACCOUNT != string.Empty ? SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCJUL_USE_QUAVILOR_ACCOUNT : "Use the Quavilor account";
        /// <summary>
        /// Where the resource is used, '{0}' is replaced with SettingsUtil.GetSTNameText(), which
        /// depends on the region check. If the resource is null, the comparison with string.Empty
        /// is true and '?.' yields null. The field then ends up null rather than the fallback, and
        /// EManualMap skips it.
        /// </summary>
        public static string EmanualCheckOutPage = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCJUL_CHECK_OUT_PAGE != string.Empty ? SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCJUL_CHECK_OUT_PAGE?.Replace("{0}", SettingsUtil.GetSTNameText()) : "Check out the SmartThings page";
        public static string EmanualUseTheFeature = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCDEC_USE_THE_FEATURE != string.Empty ? SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCDEC_USE_THE_FEATURE?.Replace("{0}", SmartThingsAppResources.TextResources.Resources.TV_SID_SMARTTHINGS_HUB) : "Use the SmartThings Hub features";
        public static string EmanualUseMatterHubFeature = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCJUL_USE_AND_MATTER_HUB_FEATURE != string.Empty ? SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCJUL_USE_AND_MATTER_HUB_FEATURE?.Replace("{0}", SettingsUtil.GetSTNameText()) : "Use the SmartThings & Matter Hub features";
        public static string EmanualRegisterManageDeviceViaST = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCJUL_REG_MANAGE_DEVICES_ST != string.Empty ? SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCJUL_REG_MANAGE_DEVICES_ST?.Replace("{0}", SettingsUtil.GetSTNameText()) : "Register and manage devices via SmartThings";
        /// <summary>
        /// This text is looked up by name through GetRepDeviceTextResource. That method returns an
        /// empty string when neither the device-type property nor the TV property exists, so the
        /// English fallback is used in that case. On success the lookup runs twice.
        /// </summary>
        public static string EmanualUseDeviceSensors = SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CCDEC_USE_DEVICE_SENSORS_VIA") != string.Empty ? SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CCDEC_USE_DEVICE_SENSORS_VIA")?.Replace("{0}", SettingsUtil.GetSTNameText()) : "Use the TV's sensors via SmartThings";
        public static string EmanualControlWithBixby = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCJUL_CONTROL_WITH_BIXBY != string.Empty ? SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCJUL_CONTROL_WITH_BIXBY?.Replace("{0}", SettingsUtil.GetSTNameText()) : "Control SmartThings with Bixby";
        public static string EmanualControlFromMobileApp = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCJUL_CONTROL_DISPLAY_DEVICE_MOBILE != string.Empty ? SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCJUL_CONTROL_DISPLAY_DEVICE_MOBILE?.Replace("{0}", SettingsUtil.GetSTNameText()) : "Control the display device from the mobile SmartThings app";

        public enum EManualGuideType
        {
            UseSamAccount,
            CheckSTPage,
            STHubFeatures,
            RegisterandManagethroughST,
            TVSensor,
            Bixby,
            TVfromMobileSTApp
        };

        public enum SettingsListType
        {
            Favorite,
            Notification,
            Default
        };

        public enum SettingsCardType
        {
            DeviceCard,
            CameraCard,
            FavoriteCard,
            SceneCard,
        };
        /// <summary>
        /// Builds a new dictionary on each read, mapping guide text to a menu-item query string.
        /// Changes a caller makes to the returned map are not seen by later reads.
        /// </summary>
        public static Dictionary<string, string> EManualMap
        {
            get
            {
                Dictionary<string, string> map = new Dictionary<string, string>();
                // Null or empty texts are skipped. If any two non-empty texts are equal, for
                // example because two resources translate to the same string, Dictionary.Add
                // throws ArgumentException.
                if (!string.IsNullOrEmpty(EmanualUseSmartThingsAccount))
                {
                    map.Add(EmanualUseSmartThingsAccount, "menuitem=smartthingsaccount");
                }
                if (!string.IsNullOrEmpty(EmanualCheckOutPage))
                {
                    map.Add(EmanualCheckOutPage, "menuitem=smartthingshome");
                }
                if (!string.IsNullOrEmpty(EmanualUseTheFeature))
                {
                    map.Add(EmanualUseTheFeature, "menuitem=smartthingshub");
                }
                if (!string.IsNullOrEmpty(EmanualRegisterManageDeviceViaST))
                {
                    map.Add(EmanualRegisterManageDeviceViaST, "menuitem=smartthingsregister");
                }
                if (!string.IsNullOrEmpty(EmanualUseDeviceSensors))
                {
                    map.Add(EmanualUseDeviceSensors, "menuitem=smartthingssensor");
                }
                if (!string.IsNullOrEmpty(EmanualControlWithBixby))
                {
                    map.Add(EmanualControlWithBixby, "menuitem=smartthingsbixby");
                }
                if (!string.IsNullOrEmpty(EmanualControlFromMobileApp))
                {
                    map.Add(EmanualControlFromMobileApp, "menuitem=smartthingsmobile");
                }
                // The empty key is added last and unconditionally. It cannot clash with the
                // entries above because empty texts were skipped, so the map always holds at least
                // this one entry.
                map.Add("", "");
                return map;
            }
        }
    }
}
