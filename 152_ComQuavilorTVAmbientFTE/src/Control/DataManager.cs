/*
 * Holds the Ambient FTE app's process-wide settings as static members. These are device feature
 * flags read from Config.system_info, launch state that other code assigns, and a platform version
 * check. Most feature flags are static field initializers, so they are read once when the type is
 * first touched and never refreshed; the LightWARP flag instead waits until its first use.
 * IsPlatformVersionEqualOrGreater builds on GetPlatformVersion, and IsMouseSupportable builds on
 * both. The Instance singleton carries no state of its own, because every member is static.
 */
using System;
using System.Globalization;
using Tizen.NUI;
using Tizen.System;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace Com.Quavilor.TV.AmbientFTE.Control
{
    internal class DataManager
    {
        /// <summary>
        /// Common enum class of the Ambient FTE application.
        /// </summary>
        public enum FTEType
        {
            AMBIENT = 0,
            ART,
            NFT,
            LUXO
        }

        /// <summary>
        /// Platform version information
        /// </summary>
        public class PlatformVersionList
        {
            /// <summary>
            /// Thresholds for IsPlatformVersionEqualOrGreater, compared as floats against the
            /// parsed platform version string.
            /// </summary>
            public const float  Tizen55 = 5.5f;
            public const float  Tizen60 = 6.0f;
            public const float  Tizen65 = 6.5f;
            public const float  Tizen70 = 7.0f;
        }

        /// <summary>
        /// System information key passed to Information.TryGetValue to read the platform version as
        /// a string.
        /// </summary>
        private const string PlatformVersion = "http://tizen.org/feature/platform.version";

        private static DataManager dataManagerInstance;
        public static DataManager Instance
        {
            get
            {
                // Created on first access and reused afterwards; the class declares no instance
                // fields, so the object only gives access to the type.
                if (dataManagerInstance == null)
                {
                    dataManagerInstance = new DataManager();
                }

                return dataManagerInstance;
            }
        }

        // Launch Mode (loader/preload)
        public enum ELaunchType
        {
            E_LAUNCH_TYPE_NONE = 0,
            E_LAUNCH_TYPE_PRELOAD,
            E_LAUNCH_TYPE_ABOUT,
            E_LAUNCH_TYPE_ICONIFIED
        }
        /// <summary>
        /// Launch state set by callers; it stays false and E_LAUNCH_TYPE_NONE until something
        /// assigns it.
        /// </summary>
        static bool isPreloaded = false;
        static ELaunchType launchType = ELaunchType.E_LAUNCH_TYPE_NONE;

        public enum EProductType
        {
            E_PRODUCT_TYPE_TV = 0,
            E_PRODUCT_TYPE_WALL,
            E_PRODUCT_TYPE_SERIF
        };

        public enum EFontColor
        {
            E_FONT_COLOR_WHITE = 0,
            E_FONT_COLOR_BLACK
        };
        private static EFontColor fontColor;
        public static EFontColor FontColor
        {
            get
            {
                // high contrast mode ??
                if (VconfInfo.Instance.IsHighContrast())
                {
                    // High contrast overrides the stored colour: while it is on, the getter
                    // returns white even if FontColor was set to black, and the stored value
                    // returns once high contrast is off.
                    return EFontColor.E_FONT_COLOR_WHITE;
                }
                return fontColor;
            }
            set { fontColor = value; }
        }

        private static bool isInitialized;
        public static bool Initialized
        {
            get { return isInitialized; }
            set { isInitialized = value; }
        }

        public static bool IsPreloaded
        {
            get { return isPreloaded; }
            set { isPreloaded = value; }
        }

        public static ELaunchType LaunchType
        {
            get { return launchType; }
            set { launchType = value; }
        }

        /// <summary>
        /// Read once at type initialization, so IsRTL does not see a later change of UI direction.
        /// </summary>
        private static bool isRTL = Tizen.TV.FLUX.SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.RTL;
        public static bool IsRTL
        {
            get
            {
                return isRTL;
            }
        }

        private static bool isFTELite = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient_screen_lite_support");
        public static bool IsFTELite
        {
            get
            {
                return isFTELite;
            }
        }

        public static bool isFrameMode = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
        public static bool IsFrameMode
        {
            get
            {
                return isFrameMode;
            }
        }

        /// <summary>
        /// True only when the display rotator is supported and the rotation accessory is not; for
        /// example, both flags true gives false.
        /// </summary>
        public static bool isSeroMode = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported") &&
                                        !Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.rotation_accessory_support");
        public static bool IsSeroMode
        {
            get
            {
                return isSeroMode;
            }
        }

        private static bool isSupportSmartthings = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ocf_tv_thing_support");
        public static bool IsSupportSmartthings
        {
            get
            {
                return isSupportSmartthings;
            }
        }

        private static bool isSupportArtmodeOnly = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/artapp.artmode_only_support");
        public static bool IsSupportArtmodeOnly
        {
            get
            {
                return isSupportArtmodeOnly;
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so this line sees the already-read
        /// art-mode-only and frame flags; moved above them, it would read their false defaults.
        /// </summary>
        private static bool isSupportArt = IsSupportArtmodeOnly || IsFrameMode;
        public static bool IsSupportArt
        {
            get
            {
                return isSupportArt;
            }
        }

        /// <summary>
        /// Not a device flag: it defaults to false and holds whatever callers assign.
        /// </summary>
        private static bool isNFTLaunch = false;
        public static bool IsNFTLaunch
        {
            get
            {
                return isNFTLaunch;
            }
            set
            {
                isNFTLaunch = value;
            }
        }

        private static bool isSupportLuxo = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient.luxo_contents_support");
        public static bool IsSupportLuxo
        {
            get
            {
                return isSupportLuxo;
            }
        }

        private static bool isAmbientSlideshowOnlySupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient.slideshow_only_support");
        public static bool IsAmbientSlideshowOnlySupport
        {
            get
            {
                return isAmbientSlideshowOnlySupport;
            }
        }

        private static bool isArtAppChinaServiceSupported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv.artapp_china_service_supported");
        public static bool IsArtAppChinaServiceSupported
        {
            get
            {
                return isArtAppChinaServiceSupported;
            }
        }

        private static int resolutionValue = Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_height");
        public static bool IsFHDResolution
        {
            // Any panel height other than 2160 counts as FHD, so 1080 gives true and 2160 gives
            // false.
            get { return resolutionValue != 2160; }
        }

        private static string productDeviceSID = Config.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
        public static string ProductDeviceSID
        {
            get
            {
                // Logs at error level on every read, not only on failure.
                Tizen.TV.Service.CoBA.Common.FSLogger.Error("productDeviceSID : " + productDeviceSID);
                return productDeviceSID;
            }
        }

        public static bool GetPlatformVersion(out string version)
        {
            // The return value reports whether the lookup succeeded; version holds the raw string,
            // which callers still have to parse.
            bool ret = Tizen.System.Information.TryGetValue<string>(PlatformVersion, out version);
            FSLogger.Info(string.Format("ret({0}) {1}({2})", ret, PlatformVersion, version));

            return ret;
        }

        public static bool IsPlatformVersionEqualOrGreater(float version)
        {
            string platformVersionString = "";
            if (!GetPlatformVersion(out platformVersionString))
            {
                FSLogger.Error("Failed to get platform version");
                return false;
            }

            float platformVersion;
            // Invariant culture keeps "6.5" parsing as 6.5 even when the current culture uses a
            // comma as the decimal separator.
            if (!float.TryParse(platformVersionString, NumberStyles.Any, CultureInfo.InvariantCulture, out platformVersion))
            {
                FSLogger.Error("Failed to parse platform version[" + platformVersionString + "]");
                return false;
            }

            // A missing or unparsable version has already returned false, so false means "not
            // known to be at least" as well as "older". Example: "6.5" against Tizen70 (7.0)
            // returns false, and "7.0" against Tizen65 returns true.
            if (platformVersion < version)
            {
                FSLogger.Info(string.Format("The platform version[{0}] is less than [{1}]", platformVersionString, version));
                return false;
            }

            FSLogger.Info(string.Format("The platform version[{0}] is equal to or greater than [{1}]", platformVersionString, version));
            return true;
        }

        public static bool IsMouseSupportable()
        {
            try
            {
                // Mouse support depends solely on platform 7.0 or newer; any exception from the
                // check is logged and treated as unsupported.
                if (DataManager.IsPlatformVersionEqualOrGreater(DataManager.PlatformVersionList.Tizen70))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Unlike the other flags, this one is read on the first access of Value rather than at
        /// type initialization. A throwing lookup is logged and yields false, and Lazy caches the
        /// result for the life of the process.
        /// </summary>
        static Lazy<bool> lazySupportLightWARP = new Lazy<bool>(() =>
        {
            bool supportLightWARP = false;
            try
            {
                supportLightWARP = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector.lightwarp_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
            return supportLightWARP;
        });

        public static bool IsSupportLightWARP
        {
            get
            {
                FSLogger.Info(string.Format("IsSupportLightWARP : {0}", lazySupportLightWARP));
                // The first read here triggers the deferred lookup; later reads return the cached
                // result.
                return lazySupportLightWARP.Value;
            }
        }

        static bool isFirstLaunch = false;
        public static bool IsFirstLaunch
        {
            get { return isFirstLaunch; }
            set { isFirstLaunch = value; }
        }
    }
}
