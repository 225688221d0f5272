/*
 * Answers questions about the device and platform by reading four kinds of sources: integer,
 * boolean and string keys through FSConfigAdapter, custom feature keys and standard keys through
 * system_info, Vconf keys, and the presence of marker files. Each property does its lookup on
 * first read and keeps the answer in a private static nullable or sentinel field, so later reads
 * skip the lookup. Most getters catch lookup exceptions, log them and return a fixed fallback
 * without storing it, so the next read tries again. A few answers are built from others:
 * IsDebugMode and IsDevelopMode first ask IsSdkEmulator, and IsMLED reads TheWallVersion.
 * IsEdenProfile is never looked up and only holds what callers assign.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Tizen.TV.System.Config;
using Tizen.TV.System;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Class for getting system properties
    /// </summary>
    public static class FSSystemProperty
    {
        /// <summary>
        /// Resolution buckets returned by Resolution. Several names share one numeric value, so ==
        /// treats FHD and Image2K as equal, and likewise UHD, Type4K, FOUR_K, IMAGE_UHD and
        /// Image4K. ToString on such a value may print any one of its alias names.
        /// </summary>
        public enum ImageResolution
        {
            Image2K,
            Image4K,
            // Callers name the two resolutions also by their panel names.
            FHD = Image2K,
            UHD = Image4K,
            Type4K = Image4K,
            FOUR_K = Image4K,
            // The names the lifestyle plug-in (113) uses; an 8K panel is one this TV never reports.
            IMAGE_UHD = Image4K,
            /// <summary>
            /// Image8K has no explicit value, so it takes one more than the member just before it.
            /// IMAGE_UHD equals Image4K (1), so Image8K and RESOLUTION_8K are 2. Inserting an
            /// implicitly numbered member between IMAGE_UHD and this line would shift Image8K to 3.
            /// </summary>
            Image8K,
            RESOLUTION_8K = Image8K,
        }

        /// <summary>
        /// Each nullable field caches one property: null means not yet looked up. Once set, no code
        /// here clears it, so a value read at start-up stays for the life of the process.
        /// </summary>
        private static bool? isTizenLite = null;
        private static bool? isAnimationSupport = null;
        private static bool? isPremiumAnimationSupport = null;
        private static bool? isSdkEmulator = null;
        /// <summary>
        /// isDebugMode and isDevelopMode use an int instead of a nullable bool: -1 means not yet
        /// decided, 0 means false and 1 means true.
        /// </summary>
        private static int isDebugMode = -1;
        private static int isDevelopMode = -1;
        private static bool? isTheWall = null;
        private static ImageResolution? resolution = null;
        private static bool? isPerfMode = null;
        private static float? tizenVersion = null;
        /// <summary>
        /// chipset and tizenYear have no separate flag. Their getters treat null or empty as not
        /// loaded.
        /// </summary>
        private static string chipset = null;
        private static string tizenYear = null;
        private static int? numberOfTuner = null;
        private static bool? isProjector = null;
        private static bool? isPortland = null;
        private static bool? isSmartMonitor = null;
        private static bool? isMLED = null;
        /// <summary>
        /// edenMode is not read from any source. It stays false until a caller sets IsEdenProfile.
        /// </summary>
        private static bool edenMode = false;
        private static int? theWallVersion = null;
        private static bool? isLightHome = null;
        private static bool? isTVPLUSSupport = null;
        private static bool? isTVtoLuxo = null;
        private static bool? isContextAwareSupport = null;
        private static bool? isAndroid = null;
        private static bool? isAutoDetectionOOBESupport = null;
        private static bool? isUnpluggedSourceDisplayed = null;
        private static bool? isSignage = null;
        private static bool? isEdenForB2BTV = null;
        private static bool? isB2BSupport = null;
        private static bool? isAppDownloadable = null;
        private static bool? isVisualControllerSupport = null;
        private static bool? isBizTV = null;
        private static bool? isAccoutSignInMandatory = null;
        private static bool? isChinaTV = null;

        public static bool IsTizenLite
        {
            get
            {
                // Unlike most getters here, this one has no try/catch, so an exception from
                // FSConfigAdapter reaches the caller and nothing is cached. The raw integer is
                // cast to SystemInfoPlatformTypeE. Only the LITE member gives true; any other
                // value, including one outside the enum, gives false.
                if (!isTizenLite.HasValue)
                {
                    int intPlatformSmartType = 0;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PlatformSmartType, out intPlatformSmartType);
                    SystemInfoPlatformTypeE platformSmartType = (SystemInfoPlatformTypeE)intPlatformSmartType;
                    FSLogger.DebugC("PlatformSmartType: (%d1) %s1", intPlatformSmartType, FSLogger.GetEnumName(platformSmartType));
                    isTizenLite = (platformSmartType == SystemInfoPlatformTypeE.LITE) ? true : false;
                }
                return isTizenLite.Value;
            }
        }

        /// <summary>
        /// Is this support animation?
        /// </summary>
        public static bool IsAnimationSupport
        {
            get
            {
                // There is no try/catch here either. If the config read throws, the exception
                // reaches the caller and the field stays null, so the next read queries again.
                if (!isAnimationSupport.HasValue)
                {
                    bool animationSupport = false;
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.AnimationSupport, out animationSupport);
                    FSLogger.DebugC("AnimationSupport?: %s1", animationSupport ? "T" : "F");
                    isAnimationSupport = animationSupport;
                }
                return isAnimationSupport.Value;
            }
        }

        /// <summary>
        /// Is this support Premium Theme Animation?
        /// </summary>
        public static bool IsPremiumAnimationSupport
        {
            get
            {
                if (!isPremiumAnimationSupport.HasValue)
                {
                    string themeType;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ThemeType, out themeType);
                    FSLogger.DebugC("themetype?: %s1", themeType);
                    // Only the exact lowercase string "premium" enables it, because string.Equals
                    // is ordinal and case-sensitive. "Premium" gives false. A null or empty theme
                    // type gives false without calling Equals.
                    if (!String.IsNullOrEmpty(themeType) && themeType.Equals("premium"))
                    {
                        isPremiumAnimationSupport = true;
                    }
                    else
                    {
                        isPremiumAnimationSupport = false;
                    }
                }
                return isPremiumAnimationSupport.Value;
            }
        }

        /// <summary>
        /// Is this EMulator?
        /// </summary>
        public static bool IsSdkEmulator
        {
            get
            {
                if (!isSdkEmulator.HasValue)
                {
                    int sdkEmulator = 0;
                    Vconf.GetInt("db/sdk/emulator", out sdkEmulator);
                    FSLogger.DebugC("sdkEmulator: %d1", sdkEmulator);
                    // Only a stored value of exactly 1 marks an emulator; 0, 2 or any other number
                    // gives false. The result is cached with no exception handling, and both
                    // IsDebugMode and IsDevelopMode depend on it.
                    isSdkEmulator = sdkEmulator == 1;
                }
                return isSdkEmulator.Value;
            }
        }

        /// <summary>
        /// Is this Debug Mode?
        /// </summary>
        public static bool IsDebugMode
        {
            get
            {
                // Returns the cached decision when one exists. The value -1 means the checks below
                // have not run yet.
                if (FSSystemProperty.isDebugMode != -1)
                    return FSSystemProperty.isDebugMode == 1;

                // The emulator check comes first. On the SDK emulator, debug mode is always off,
                // even if /etc/debug exists there, and the file system is not touched.
                if (FSSystemProperty.IsSdkEmulator)
                {
                    FSSystemProperty.isDebugMode = 0;
                    return false;
                }
                try
                {
                    FileInfo info = new FileInfo("/etc/debug");
                    // Debug mode is on only when the marker file /etc/debug exists; its contents
                    // are not read.
                    FSSystemProperty.isDebugMode = info.Exists ? 1 : 0;
                    return FSSystemProperty.isDebugMode == 1;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                // Reached only when FileInfo throws. The failure is cached as debug mode on, so
                // later reads return true without retrying.
                FSSystemProperty.isDebugMode = 1;
                return true;
            }
        }

        /// <summary>
        /// Is this Develop Mode?
        /// </summary>
        public static bool IsDevelopMode
        {
            get
            {
                if (FSSystemProperty.isDevelopMode != -1)
                    return FSSystemProperty.isDevelopMode == 1;

                // As in IsDebugMode, the emulator check runs before any file check and caches
                // develop mode as off.
                if (FSSystemProperty.IsSdkEmulator)
                {
                    FSSystemProperty.isDevelopMode = 0;
                    return false;
                }
                try
                {
                    FileInfo release = new FileInfo("/etc/release");
                    FileInfo demo = new FileInfo("/etc/demo");
                    // The logic is inverted compared with IsDebugMode. Either /etc/release or
                    // /etc/demo marks a non-develop build, and only a device with neither file
                    // counts as develop mode (cached as 1).
                    FSSystemProperty.isDevelopMode = (release.Exists || demo.Exists) ? 0 : 1;
                    FSLogger.DebugC("isDevelopMode = %d1", isDevelopMode);
                    return FSSystemProperty.isDevelopMode == 1;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                // A FileInfo failure is cached as develop mode on, the same fallback IsDebugMode
                // uses.
                FSSystemProperty.isDevelopMode = 1;
                return true;
            }
        }

        /// <summary>
        /// Is Product TheWall?
        /// </summary>
        public static bool IsTheWall
        {
            get
            {
                try
                {
                    if (!isTheWall.HasValue)
                    {
                        bool theWallSupport = false;
                        FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TheWallSupport, out theWallSupport);
                        FSLogger.DebugC("TheWall?: %s1", theWallSupport ? "T" : "F");
                        isTheWall = theWallSupport;
                    }
                    return isTheWall.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                // Reached only after an exception. False is returned but not stored, so the next
                // read queries the config again.
                return false;
            }
        }

        /// <summary>
        /// Get Cloud Image Resolution
        /// </summary>
        public static ImageResolution Resolution
        {
            get
            {
                try
                {
                    if (!resolution.HasValue)
                    {
                        // Width and height both come from system_info custom integers. If either
                        // read throws, nothing is cached and the catch supplies the fallback.
                        int width = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
                        int height = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");
                        FSLogger.DebugC("width:%d1, height:%d2", width, height);

                        // Only the exact 3840x2160 size, in either order, counts as Image4K. For
                        // example, 2160 wide by 3840 high gives Image4K, while 1920x1080,
                        // 3840x2161 or 7680x4320 all fall to Image2K.
                        if ((width == 3840 && height == 2160) || (width == 2160 && height == 3840))
                        {
                            resolution = ImageResolution.Image4K;
                        }
                        else
                        {
                            resolution = ImageResolution.Image2K;
                        }
                    }
                    return resolution.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                // On a failed read the fallback is Image2K, which is not cached, so the next read
                // tries again. This getter never returns Image8K.
                return ImageResolution.Image2K;
            }
        }

        public static bool IsPerfMode
        {
            get
            {
                try
                {
                    if (!isPerfMode.HasValue)
                    {
                        // File.Exists answers false rather than throwing for a missing or
                        // unreadable path, so a missing marker is simply cached as false.
                        isPerfMode = File.Exists("/etc/perf");
                    }
                    return isPerfMode.Value;
                }
                catch (Exception e)
                {
                    FSLogger.DebugC("MESSAGE : %s1", e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Get TizenVersion.
        /// </summary>
        public static float TizenVersion
        {
            get
            {
                try
                {
                    if (!tizenVersion.HasValue)
                    {
                        string versionString;
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TizenVersion, out versionString);
                        FSLogger.DebugC("versionString: %s1", versionString);
                        // The culture is cloned because CurrentCulture may be read-only. Changing
                        // the copy leaves the process culture as it was.
                        CultureInfo cultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                        // NumberStyles.Any includes AllowCurrencySymbol. With that flag, .NET
                        // parsing takes the currency decimal separator as the decimal point and
                        // still accepts the number separator as an alternative. Setting it to "."
                        // lets a version string such as "6.5" parse as 6.5 whatever the current
                        // culture.
                        cultureInfo.NumberFormat.CurrencyDecimalSeparator = ".";
                        tizenVersion = Single.Parse(versionString, NumberStyles.Any, cultureInfo);
                        FSLogger.DebugC("tizenVersion: %f1", tizenVersion.GetValueOrDefault());
                    }
                    return tizenVersion.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    // Any failure, including a null or non-numeric version string, is logged and
                    // returns 4.0. The fallback is not cached, so each later read tries the parse
                    // again.
                    return 4;
                }
            }
        }

        /// <summary>
        /// Get chipset.
        /// </summary>
        public static string Chipset
        {
            get
            {
                try
                {
                    // The check is IsNullOrEmpty rather than HasValue. An empty chipset string is
                    // therefore looked up again on every read until a non-empty one arrives.
                    if (string.IsNullOrEmpty(chipset))
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ChipSet, out chipset);
                        FSLogger.DebugC("Chipset:%s1", chipset);
                    }
                    return chipset;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    // On an exception the getter returns an empty string, and this catch stores
                    // nothing.
                    return "";
                }
            }
        }

        /// <summary>
        /// Get TV year
        /// </summary>
        public static string TizenYear
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(tizenYear))
                    {
                        int intTizenYear = 0;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TizenYear, out intTizenYear);
                        FSLogger.DebugC("TvYear:%d1", intTizenYear);
                        // The integer year is stored as text, so 23 becomes "23". That string is
                        // never empty, so even a returned 0 ("0") is cached.
                        tizenYear = intTizenYear.ToString();
                    }
                    return tizenYear;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    // On an exception the fallback is the string "18", which is not cached.
                    return "18";
                }
            }
        }

        /// <summary>
        /// Get Number of anttenas
        /// </summary>
        public static int NumberOfTuner
        {
            get
            {
                try
                {
                    if (!numberOfTuner.HasValue)
                    {
                        int number_of_Tuner = 0;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NumberOfTuner, out number_of_Tuner);
                        numberOfTuner = number_of_Tuner;
                        FSLogger.DebugC("numberOfTuner: %d1", number_of_Tuner);
                    }

                    // A successful read of 0 tuners is cached. The 0 returned from the catch is
                    // not cached, so a failed read is retried.
                    return numberOfTuner.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Is Product Projector?
        /// </summary>
        public static bool IsProjector
        {
            get
            {
                try
                {
                    if (!isProjector.HasValue)
                    {
                        // This is the pattern most feature getters below follow. One system_info
                        // custom boolean is read once and cached. On an exception, false is
                        // returned without caching.
                        isProjector = system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
                        FSLogger.DebugC("Projector?: %s1", isProjector.GetValueOrDefault() ? "T" : "F");
                    }
                    return isProjector.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Is Product Portland?
        /// </summary>
        public static bool IsPortland
        {
            get
            {
                try
                {
                    if (!isPortland.HasValue)
                    {
                        // True only when the display rotator is supported and the rotation
                        // accessory is not. For example, (true, false) gives true, while (true,
                        // true) or (false, anything) give false. Because && short-circuits, the
                        // accessory key is read only when the first key is true.
                        isPortland = system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported") && !system_info.GetCustomBoolean("com.quavilor/featureconf/product.rotation_accessory_support");
                        FSLogger.DebugC("Portland?: %s1", isPortland.GetValueOrDefault() ? "T" : "F");
                    }
                    return isPortland.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Is Product Smart Monitor
        /// </summary>
        public static bool IsSmartMonitor
        {
            get
            {
                try
                {
                    if (!isSmartMonitor.HasValue)
                    {
                        isSmartMonitor = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                        FSLogger.DebugC("SmartMonitor?: %s1", isSmartMonitor.GetValueOrDefault() ? "T" : "F");
                    }
                    return isSmartMonitor.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Is Product Micro MLED
        /// </summary>
        public static bool IsMLED
        {
            get
            {
                try
                {
                    if (!isMLED.HasValue)
                    {
                        // Derived from TheWallVersion rather than read directly. TheWallVersion
                        // swallows its own exceptions and returns 0 without caching. If that read
                        // fails here, IsMLED caches false for good, even though TheWallVersion
                        // itself will try again on a later read.
                        isMLED = (TheWallVersion == 2);
                        FSLogger.DebugC("Micro MLED?: %s1", isMLED.GetValueOrDefault() ? "T" : "F");
                    }
                    return isMLED.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Is Product Eden Profile
        /// </summary>
        public static bool IsEdenProfile
        {
            get
            {
                // Every read logs the current value. There is no lookup behind it.
                FSLogger.DebugC("IsEdenProfile : %s1", edenMode ? "T" : "F");
                return edenMode;
            }
            set
            {
                // Whatever a caller assigns is what every later read in the process returns.
                edenMode = value;
            }
        }

        /// <summary>
        /// Get TheWall version
        /// </summary>
        public static int TheWallVersion
        {
            get
            {
                try
                {
                    if (!theWallVersion.HasValue)
                    {
                        int version = 0;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TheWallVersion, out version);
                        theWallVersion = version;
                        FSLogger.DebugC("theWallVersion: %d1", theWallVersion.GetValueOrDefault());
                    }
                    return theWallVersion.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                // A config exception yields 0, which IsMLED reads as not Micro MLED.
                return 0;
            }
        }

        /// <summary>
        /// Is Product LightHome?
        /// </summary>
        public static bool IsLightHome
        {
            get
            {
                try
                {
                    if (!isLightHome.HasValue)
                    {
                        isLightHome = system_info.GetCustomBoolean("com.quavilor/featureconf/luxo.lighthome_support");
                        FSLogger.ErrorC("IsLightHome?: %s1", isLightHome.GetValueOrDefault() ? "T" : "F");
                    }
                    return isLightHome.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Is this support TV PLUS App?
        /// </summary>
        public static bool IsTVPLUSSupport
        {
            get
            {
                try
                {
                    if (!isTVPLUSSupport.HasValue)
                    {
                        isTVPLUSSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.tvplus_support");
                        FSLogger.InfoC("IsTVPLUSSupport?: %s1", isTVPLUSSupport.GetValueOrDefault() ? "T" : "F");
                    }
                    return isTVPLUSSupport.Value;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception: %s1", e.Message);

                }
                return false;
            }
        }

        /// <summary>
        /// Is this support TVtoLuxo control?
        /// </summary>
        public static bool IsTVtoLuxo
        {
            get
            {
                try
                {
                    if (!isTVtoLuxo.HasValue)
                    {
                        isTVtoLuxo = system_info.GetCustomBoolean("com.quavilor/featureconf/mirroring.tv_to_luxo_support");
                        FSLogger.ErrorC("IsTVtoLuxo?: %s1", isTVtoLuxo.GetValueOrDefault() ? "T" : "F");
                    }
                    return isTVtoLuxo.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Is Context Aware Support?
        /// </summary>
        public static bool IsContextAwareSupport
        {
            get
            {
                try
                {
                    if (!isContextAwareSupport.HasValue)
                    {
                        isContextAwareSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/contextaware.service_enable");
                        FSLogger.InfoC("IsContextAwareSupport?: %s1", isContextAwareSupport.GetValueOrDefault() ? "T" : "F");
                    }
                    return isContextAwareSupport.Value;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception: %s1", e.Message);

                }
                return false;
            }
        }

        /// <summary>
        /// Is Product Android?
        /// </summary>
        public static bool IsAndroidTV
        {
            get
            {
                try
                {
                    if (!isAndroid.HasValue)
                    {
                        isAndroid = system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
                        FSLogger.ErrorC("isAndroid?: %s1", isAndroid.GetValueOrDefault() ? "T" : "F");
                    }
                    return isAndroid.Value;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Is AutoDetectionOOBE Support?
        /// </summary>
        public static bool IsAutoDetectionOOBESupport
        {
            get
            {
                if (!isAutoDetectionOOBESupport.HasValue)
                {
                    try
                    {
                        bool support = system_info.GetCustomBoolean("com.quavilor/featureconf/autodetection.mvpd_support");
                        FSLogger.DebugC("[autodetection.mvpd_support|%s1]", support ? "T" : "F");

                        isAutoDetectionOOBESupport = support;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsAutoDetectionOOBESupport] - %s1", e.Message);
                        // The fallback on an exception is true, not false as in most getters here.
                        // It is not cached, so the lookup is retried on the next read.
                        return true;
                    }
                }

                return isAutoDetectionOOBESupport.Value;
            }
        }

        /// <summary>
        /// Is Unplugged Source Displayed?
        /// </summary>
        public static bool IsUnpluggedSourceDisplayed
        {
            get
            {
                if (!isUnpluggedSourceDisplayed.HasValue)
                {
                    try
                    {
                        bool support = system_info.GetCustomBoolean("com.quavilor/featureconf/sourceservice.display_unplugged_source");
                        FSLogger.DebugC("[sourceservice.display_unplugged_source|%s1]", support ? "T" : "F");

                        isUnpluggedSourceDisplayed = support;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsUnpluggedSourceDisplayed] - %s1", e.Message);
                        // This getter also falls back to true, uncached, when system_info throws.
                        return true;
                    }
                }

                return isUnpluggedSourceDisplayed.Value;
            }
        }

        /// <summary>
        /// Is Signage
        /// </summary>
        public static bool IsSignage
        {
            get
            {
                if (!isSignage.HasValue)
                {
                    try
                    {
                        int productType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                        bool iwb = system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support");
                        FSLogger.DebugC("[product.product_type|%d1][iwb_support|%s1]", productType, iwb ? "T" : "F");

                        // Signage requires product type 4 and iwb_support off. For example, type 4
                        // with iwb false gives true, type 4 with iwb true gives false, and any
                        // other type gives false. Both keys are read before the check, so either
                        // read throwing lands in the catch.
                        isSignage = (productType == 4) && (!iwb);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsSignage] - %s1", e.Message);
                        // A failed read returns true without caching. A device whose keys cannot
                        // be read is treated as signage until a read succeeds.
                        return true;
                    }
                }

                return isSignage.Value;
            }
        }

        /// <summary>
        /// Is Eden For B2BTV
        /// </summary>
        public static bool IsEdenForB2BTV
        {
            get
            {
                try
                {
                    if (!isEdenForB2BTV.HasValue)
                    {
                        isEdenForB2BTV = system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
                        FSLogger.ErrorC("isEdenForB2BTV?: %s1", isEdenForB2BTV.GetValueOrDefault() ? "T" : "F");
                    }
                    return isEdenForB2BTV.Value;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[IsB2BTV] - %s1", e.Message);
                }
                return false;
            }
        }


        public static bool IsB2BSupport
        {
            get
            {
                try
                {
                    if (!isB2BSupport.HasValue)
                    {
                        isB2BSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
                        FSLogger.ErrorC("isB2bSupport: %s1", isB2BSupport.GetValueOrDefault() ? "T" : "F");
                    }
                    return isB2BSupport.Value;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[isB2bSupport] - %s1", e.Message);
                    // This getter returns from inside the catch, unlike most here. The result is
                    // the same uncached false.
                    return false;
                }
            }
        }

        public static bool IsAppDownloadable
        {
            get
            {
                try
                {
                    if (!isAppDownloadable.HasValue)
                    {
                        // Reads a standard system_info key through GetBoolean rather than a custom
                        // feature key. It is cached the same way.
                        isAppDownloadable = system_info.GetBoolean(SystemInfoKeye.APP_DOWNLOADABLE);
                        FSLogger.ErrorC("isAppDownloadable: %s1", isAppDownloadable.GetValueOrDefault() ? "T" : "F");
                    }
                    return isAppDownloadable.Value;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[isAppDownloadable] - %s1", e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Is Visual Controller Support?
        /// </summary>
        public static bool IsVisualControllerSupport
        {
            get
            {
                if (!isVisualControllerSupport.HasValue)
                {
                    try
                    {
                        bool support = system_info.GetCustomBoolean("com.quavilor/featureconf/multiview.visual_controller_support");
                        FSLogger.DebugC("[multiview.visual_controller_support|%s1]", support ? "T" : "F");

                        isVisualControllerSupport = support;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsVisualControllerSupport] - %s1", e.Message);
                        // Falls back to true, uncached, like IsAutoDetectionOOBESupport.
                        return true;
                    }
                }

                return isVisualControllerSupport.Value;
            }
        }

        public static bool IsBizTV
        {
            get
            {
                try
                {
                    if (!isBizTV.HasValue)
                    {
                        bool bizTVSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/biz_tv");
                        FSLogger.ErrorC("isBizTV ?: %s1", bizTVSupport ? "T" : "F");
                        isBizTV = bizTVSupport;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[IsBizTV] - %s1", e.Message);
                    return false;
                }

                // The cached value is returned outside the try. On success it has just been set.
                // After an exception the catch has already returned false, so .Value is never
                // reached with an empty field.
                return isBizTV.Value;
            }
        }

        /// <summary>
        /// Is Account sign in Mendatory?
        /// </summary>
        public static bool IsAccoutSignInMandatory
        {
            get
            {
                try
                {
                    if (!isAccoutSignInMandatory.HasValue)
                    {
                        isAccoutSignInMandatory = system_info.GetCustomBoolean("com.quavilor/featureconf/account.signin_mandatory");
                        FSLogger.DebugC("isAccoutSignInMandatory?: %s1", isAccoutSignInMandatory.GetValueOrDefault() ? "T" : "F");
                    }
                    // Only the feature flag is cached. The two Vconf values below and the marker
                    // file are read again on every call, so the result can change while the
                    // process runs.
                    int retVconf = 0;
                    bool disableEnforceLogin = false;
                    Vconf.GetInt("db/comss/enforcelogin", out retVconf);
                    Vconf.GetBool("db/sso/disable_enforcelogin", out disableEnforceLogin);

                    // All four conditions must hold: the feature flag is true,
                    // db/comss/enforcelogin is exactly 1, db/sso/disable_enforcelogin is false,
                    // and the enforce_login marker file is present. For example, flag true,
                    // enforcelogin 1 and disable false, but no file, gives false. Because &&
                    // short-circuits, File.Exists is checked only when the other three pass.
                    return ((isAccoutSignInMandatory.Value) && ((retVconf == 1) && (!disableEnforceLogin)) && (File.Exists("/opt/share/com.quavilor.tv.CSAccount/enforce_login")));
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                return false;
            }
        }

        public static bool IsChinaTV
        {
            get
            {
                try
                {
                    if (!isChinaTV.HasValue)
                    {
                        string diveshifunction = system_info.GetString(SystemInfoKeye.COUNTRY_MODEL);
                        // The country model must equal "CHI_DTV" exactly; == on strings is ordinal
                        // and case-sensitive. A null value gives false.
                        if (diveshifunction == "CHI_DTV")
                        {
                            isChinaTV = true;
                        }
                        else
                        {
                            isChinaTV = false;
                        }
                        FSLogger.DebugC("isChinaTV?: %s1", isChinaTV.GetValueOrDefault() ? "T" : "F");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
                // GetValueOrDefault covers the exception path. If the lookup threw, the field
                // stays null, this returns false, and the lookup is repeated on the next read.
                return isChinaTV.GetValueOrDefault();
            }
        }
    }
}
