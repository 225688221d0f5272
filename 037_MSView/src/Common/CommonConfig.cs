using System;
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Common
{
    /// <summary>
    /// The device's features and states MSView decides by. Features come from the feature
    /// configuration (system_info custom keys) and are read once and kept; what the ScreenOnScreen
    /// library (052) already reads is taken from its SOSConfig. States that change while Multi View
    /// runs (a mirrored PC or phone, a USB camera, the visual controller) are read from vconf on
    /// every use. A feature that cannot be read counts as off (0).
    /// </summary>
    internal static class CommonConfig
    {
        const string FEATURE = "com.quavilor/featureconf/";
        static readonly Dictionary<string, object> features = new Dictionary<string, object>();

        static bool FeatureBool(string key)
        {
            lock (features)
            {
                if (features.TryGetValue(key, out var v))
                {
                    return (bool)v;
                }
                bool value = false;
                try
                {
                    value = Tizen.TV.System.Config.system_info.GetCustomBoolean(FEATURE + key);
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Fail to get '{key}'. error {e.Message}");
                    return false;
                }
                features[key] = value;
                return value;
            }
        }

        static int FeatureInt(string key)
        {
            lock (features)
            {
                if (features.TryGetValue(key, out var v))
                {
                    return (int)v;
                }
                int value = 0;
                try
                {
                    value = Tizen.TV.System.Config.system_info.GetCustomInt(FEATURE + key);
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Fail to get '{key}'. error {e.Message}");
                    return 0;
                }
                features[key] = value;
                return value;
            }
        }

        static int VconfInt(string key)
        {
            try
            {
                Tizen.TV.System.Vconf.GetInt(key, out int value);
                return value;
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail to get '{key}'. error {e.Message}");
                return 0;
            }
        }

        static string VconfString(string key)
        {
            try
            {
                return Tizen.TV.System.Vconf.GetString(key) ?? string.Empty;
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail to get '{key}'. error {e.Message}");
                return string.Empty;
            }
        }

        /// <summary>How many screens Multi View shows at most (multiview.num_of_views; 0 or unreadable: 2).</summary>
        public static int NumOfViews
        {
            get
            {
                int views = FeatureInt("multiview.num_of_views");
                return views == 0 ? 2 : views;
            }
        }

        /// <summary>Which screen shows at high quality (multiview.view_composition: 1 or 2).</summary>
        public static int GetViewComposition => FeatureInt("multiview.view_composition");

        public static bool IsGameScreenMonitor => FeatureBool("product.is_game_screen_monitor");
        public static bool IsSmartMonitorSupport => FeatureBool("product.smart_monitor_feature_support");
        public static bool IsSupportMLEDMultiview => FeatureBool("4hdmi_multiview.support");
        public static bool IsAndroidOnTizenSupport => FeatureBool("android_on_tizen.support");
        public static bool IsFrameTV => FeatureBool("frame_tv");
        public static bool IsSupportArtModeOnly => FeatureBool("product.art_mode_only");
        public static bool IsProductSeroSupport => FeatureBool("product.sero_support");
        public static bool IsLowPerformanceChipset => FeatureBool("product.low_performance_chipset");
        public static bool IsAnimationSupport => !IsLowPerformanceChipset;
        public static bool IsAppBootingSupport => FeatureBool("multiview.app_booting");
        public static bool IsAppsSupport => FeatureBool("multiview.apps_support");
        public static bool IsAutoRunSupport => FeatureBool("multiview.autorun");
        public static bool IsPBPSupport => FeatureBool("pbp_hdmi.support");
        public static bool IsMobileCameraSupport => FeatureBool("multiview.iot_cam");
        public static bool IsSupportMultiviewCasting => FeatureBool("multiview.mobile_casting");
        public static bool IsMenuItemPixelShiftSupport => FeatureBool("multiview.pixel_shift");
        public static bool IsVisualControllerSupport => FeatureBool("visual_controller.support");
        public static bool IsFunctionLimited => FeatureBool("product.b2b_option_support");
        public static bool IsProductb2bOptionSupport => FeatureBool("product.b2b_option_support");
        public static bool IsP2PAlwaysDiscoverable => FeatureBool("multiview.p2p_always_discoverable");
        public static MVConfig.MV4KScreenPosition MV4KSupportPosition => (MVConfig.MV4KScreenPosition)FeatureInt("multiview.4k_screen_position");

        /// <summary>Whether the model has no speaker of its own (product.no_sound_model).</summary>
        public static bool IsNoSoundModel() => FeatureBool("product.no_sound_model");

        /// <summary>An enterprise (B2B) model: product.b2b_option_support.</summary>
        public static bool IsEnterpriseModel() => FeatureBool("product.b2b_option_support");

        public static MVConfig.ProductType GetProductType => (MVConfig.ProductType)FeatureInt("product.product_type");
        public static MVConfig.SmartControlType SmartControlType => (MVConfig.SmartControlType)FeatureInt("product.smart_control_type");
        public static MVConfig.MVAndroidAppMinResource AndroidAppMinResource => (MVConfig.MVAndroidAppMinResource)FeatureInt("multiview.android_app_min_resource");

        /// <summary>The build kind (db/sdk/develop/mode: 1 a debug build, else release).</summary>
        public static MVConfig.ImageType ImageType => VconfInt("db/sdk/develop/mode") == 1 ? MVConfig.ImageType.Debug : MVConfig.ImageType.Release;

        /// <summary>The name this TV shows phones that mirror to it.</summary>
        public static string ProductDeviceSid => VconfString("db/menu/network/devicename/tv_name");

        public static bool IsTvHdmiSeparationSupport => SOSConfig.IsTvHdmiSeparationSupport;
        public static bool IsDualSoundSupport => SOSConfig.IsDualSoundSupport;
        public static bool IsGameBarSupport => SOSConfig.IsGameBarSupport;
        public static bool IsSupportAirplayApp => SOSConfig.IsAirPlaySupportedInMV;
        public static bool IsAndroidServiceProviderPass => SOSConfig.IsAndroidServiceProviderPass;
        public static string CSFSAppID => SOSConfig.CSFSAppID;
        public static MVConfig.AppsSupportPosition AppsSupportPosition => (MVConfig.AppsSupportPosition)(int)SOSConfig.AppsSupportPosition;

        /// <summary>The app that shows the volume.</summary>
        public static string VolumeAppID => "org.tizen.volume";

        // States of the running TV, read when asked.
        public static bool IsPCMirroringConnected => VconfInt("memory/multiscreen/pc_mirroring_connected") == 1;
        public static bool IsDexMirroring => VconfInt("memory/multiscreen/dex_mirroring") == 1;
        public static bool IsUSBCamConnected => VconfInt("memory/usbcam/connected") == 1;
        public static bool IsAuraCastOn => VconfInt("memory/bluetooth/auracast_on") == 1;
        public static bool IsVisualControllerRunningState => VconfInt("memory/visualcontroller/running") == 1;

        /// <summary>What Multi View last showed, kept for the next start (db/multiscreen/ui_data_storage, JSON).</summary>
        public static string GetUIDataStorage => VconfString("db/multiscreen/ui_data_storage");

        /// <summary>Reads the features MSView starts with now, so later reads need no system call.</summary>
        public static void GetAllConfigsOnce()
        {
            _ = NumOfViews;
            _ = IsGameScreenMonitor;
            _ = IsAnimationSupport;
            _ = IsAppBootingSupport;
        }
    }
}
