using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    /// <summary>
    /// Static helpers for the first-run setup flow. Every query reads a product configuration key,
    /// logs the value, and on any exception logs it and answers false (or 0), so a missing or
    /// unreadable key reads as "not supported".
    /// </summary>
    internal class WizardFeatureUtil
    {
        private static bool duplicateCallFlag = false;
        private static bool showDebug = false;
        private static bool supportCES = false;
        /// <summary>
        /// Whether the current TV is an LFD (signage) product.
        /// </summary>
        /// <returns>True if the current TV is an LFD type, false otherwise.</returns>
        public static bool IsLFDType()
        {
            try
            {
                // An exception here, such as a missing key, is caught below and reported as "not
                // LFD".
                int type = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");

                FSLogger.Info(string.Format("type:{0}", type));
                // Only product type 4 counts as LFD. Every other value returns false.
                if ((type == 4))
                {
                    FSLogger.Info("LFD type");
                    return true;
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            return false;
        }
        /// <summary>
        /// Whether the current TV is an SBOX (signage) product.
        /// </summary>
        /// <returns>True if the current TV is an SBOX type, false otherwise.</returns>
        public static bool IsSBOXType()
        {
            try
            {
                // The same lfd_sbb_type key is read by IsKIOSKType. One value cannot be both SBOX
                // and KIOSK, so at most one of the two returns true.
                string type = system_info.GetCustomString("com.quavilor/featureconf/lfd_sbb_type");

                FSLogger.Info("type:" + type);
                // CompareTo is ordinal-sensitive and matches exactly, so "sbox" or "SBOX " does
                // not match. A null value throws on this call, is caught, and gives false.
                if (type.CompareTo("SBOX") == 0)
                {
                    FSLogger.Info("SBOX type");
                    return true;
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            return false;
        }
        /// <summary>
        /// Whether the current LFD/SBOX product is a KIOSK.
        /// </summary>
        /// <returns>True if the current product is an LFD/SBOX type and a KIOSK, false otherwise.</returns>
        public static bool IsKIOSKType()
        {
            try
            {
                string type = system_info.GetCustomString("com.quavilor/featureconf/lfd_sbb_type");

                FSLogger.Info("type:" + type);
                // An exact match on "KIOSK" is required. A null or unreadable value goes through
                // the catch and returns false.
                if (type.CompareTo("KIOSK") == 0)
                {
                    FSLogger.Info("KIOSK type");
                    return true;
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
            return false;
        }
        /// <summary>
        /// Whether the current TV is an IWB (digital board) product.
        /// </summary>
        /// <returns>True if the current TV is an IWB type, false otherwise.</returns>
        public static bool IsIWBMode()
        {
            bool iwbMode = false;
            bool penseeMode = false;

            try
            {
                // If this read throws, pensee_support is not read. Both flags stay false and the
                // method returns false.
                iwbMode = system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support");
                penseeMode = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");

                FSLogger.Error(string.Format("iwb_support= {0}, pensee_support = {1}", iwbMode, penseeMode));
                // A PenSee device also reports iwb_support. The pensee flag takes priority so it
                // is not shown as a plain IWB, which makes IsIWBMode and IsPenSeeType never both
                // true.
                if (iwbMode && !penseeMode)
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
            return false;
        }
        /// <summary>
        /// Whether the current TV is a PenSee product.
        /// </summary>
        /// <returns>True if the current TV is a PenSee type, false otherwise.</returns>
        public static bool IsPenSeeType()
        {
            bool penseeMode = false;

            try
            {
                penseeMode = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");

                FSLogger.Error(string.Format("com.quavilor/featureconf/pensee_support value is {0}", penseeMode));
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            return penseeMode;
        }
        /// <summary>
        /// Whether the current TV is a Portland product.
        /// </summary>
        /// <returns>True if the current TV is a Portland type, false otherwise.</returns>
        public static bool IsPortlandSupported()
        {
            bool isPortrait = false;

            try
            {
                // Reads the display rotator key. A failed read leaves false, and that false is
                // still logged below.
                isPortrait = system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Error(string.Format("com.quavilor/featureconf/display_rotator_supported value is {0}", isPortrait));

            return isPortrait;
        }
        /// <summary>
        /// Whether the accessory-based rotation menu is supported.
        /// </summary>
        /// <returns>True if the rotation accessory feature is supported, false otherwise.</returns>
        public static bool IsRotationAccessorySupported()
        {
            bool isPortrait = false;

            try
            {
                // Accessory-based rotation is a separate key from display_rotator_supported.
                // Either one can be true without the other.
                isPortrait = system_info.GetCustomBoolean("com.quavilor/featureconf/product.rotation_accessory_support");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Error(string.Format("com.quavilor/featureconf/product.rotation_accessory_support value is {0}", isPortrait));

            return isPortrait;
        }
        /// <summary>
        /// Whether the B2B mode menu is supported.
        /// </summary>
        /// <returns>True if B2B mode is supported, false otherwise.</returns>
        public static bool IsB2BOptionSupported()
        {
            bool supported = false;
            try
            {
                // The result is logged at Info level after the catch, so the fallback value is
                // recorded even when the read fails.
                supported = system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Info(string.Format("supported = {0}", supported));

            return supported;
        }
        /// <summary>
        /// Whether the projector menu is supported.
        /// </summary>
        /// <returns>True if the projector feature is supported, false otherwise.</returns>
        public static bool IsProjectorSupported()
        {
            bool isProjector = false;

            try
            {
                // A failed read is logged and reported as no projector support.
                isProjector = system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Error(string.Format("com.quavilor/featureconf/projector_feature_support  value is {0}", isProjector));

            return isProjector;
        }
        /// <summary>
        /// Whether the smart monitor feature is supported.
        /// </summary>
        /// <returns>True if the smart monitor feature is supported, false otherwise.</returns>
        public static bool IsSmartMonitorSupported()
        {
            bool isSmartMonitor = false;

            try
            {
                // Same read-log-return pattern. False is used when the key cannot be read.
                isSmartMonitor = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Error(string.Format("com.quavilor/featureconf/product.smart_monitor_feature_support  value is {0}", isSmartMonitor));

            return isSmartMonitor;
        }
        /// <summary>
        /// Whether the multi bridge radio menu is supported.
        /// </summary>
        /// <returns>True if the multi bridge radio is supported, false otherwise.</returns>
        public static bool IsMBRSupported()
        {
            bool isMBR = false;

            try
            {
                // A failure leaves isMBR false. The value is logged at Error level whether or not
                // the read succeeded.
                isMBR = system_info.GetCustomBoolean("com.quavilor/featureconf/mbr_support");

            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Error(string.Format("MBR Support is :{0}", isMBR));

            return isMBR;

        }
        /// <summary>
        /// Reads the tv_model_type integer and returns 0 if the read throws.
        /// </summary>
        private static int GetTVModelType()
        {
            int type = 0;

            try
            {
                type = system_info.GetCustomInt("com.quavilor/featureconf/tv_model_type");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Info(string.Format("TV Model Type is [{0}]", type));

            return type;
        }
        /// <summary>
        /// Whether the automatic detection feature is supported.
        /// </summary>
        /// <returns>True if Automatic detection is supported, false otherwise.</returns>
        public static bool IsSupportAutoDetection()
        {
            bool status = false;
            try
            {
                // Reads the MVPD auto-detection key. An exception gives false.
                status = system_info.GetCustomBoolean("com.quavilor/featureconf/autodetection.mvpd_support");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
            FSLogger.Info(string.Format("Auto Detect Support = {0}", status));
            return status;
        }
        /// <summary>
        /// Whether the current TV is an internal cert or live product.
        /// </summary>
        /// <returns>True if the current TV is an internal cert product, false otherwise.</returns>
        public static bool IsShowDebug()
        {
            // The result is cached after the first decision. Later calls return it without
            // touching system_info or the file system, so a change in cert option, CES mode or
            // /etc/release during the process's life is not seen.
            if (duplicateCallFlag)
            {
                return showDebug;
            }

            try
            {
                int type = system_info.GetInt(SystemInfoKeye.TcisV2CertOption);
                FSLogger.Error($"value [{type}]");
                switch (type)
                {
                    // Cert options 1, 2 and 3 hide debug options. Any other value, including 0,
                    // falls through to the CES and release checks.
                    case 1:
                    case 2:
                    case 3:
                        {
                            FSLogger.Error("cert option have been set hide, should not show not for sale");

                            duplicateCallFlag = true;
                            showDebug = false;

                            return showDebug;
                        }
                }

                // Checked only after the cert option passes. When it is true, debug options stay
                // hidden whatever the release file says.
                supportCES = system_info.GetBoolean(SystemInfoKeye.SupportContinuousEnhancingSystemMode);
                FSLogger.Error($"value[{supportCES}]");
                if (supportCES == true)
                {
                    duplicateCallFlag = true;
                    showDebug = false;

                    return showDebug;
                }

                // Debug options show only when none of the earlier checks hid them and this file
                // is absent. Its presence alone decides; the contents are not read.
                if (File.Exists("/etc/release"))
                {
                    duplicateCallFlag = true;
                    showDebug = false;

                    return showDebug;
                }

                // All three checks passed, so this is the only path that caches true.
                duplicateCallFlag = true;
                showDebug = true;

                return showDebug;
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
            // Reached only when reading the settings throws. The flag is not set here, so the next
            // call retries the whole check instead of caching false.
            return false;
        }
        /// <summary>
        /// Whether smart smart control is supported.
        /// </summary>
        /// <returns>True if smart smart control is supported, false otherwise.</returns>
        public static bool FlagSupportSmartControl()
        {
            bool result = false;

            try
            {
                // Reads the Bluetooth smart control profile key. An exception gives false.
                result = system_info.GetCustomBoolean("com.quavilor/featureconf/bt_profile_bt_smart_control");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
            FSLogger.Info(string.Format("status : {0}", result));
            return result;
        }
        /// <summary>
        /// Whether IR Brasting is supported in BuiltIn Device
        /// </summary>
        public static bool FlagSupportIRBlasterForBuiltIn()
        {
            // Only model type 0 can report IR blasting. GetTVModelType also returns 0 when its
            // read throws, so a failed read is treated the same as type 0.
            if (GetTVModelType() == 0)
            {
                bool bCxCoreIrOneRemoteSupport = false;
                bool bCxCoreIrBlasting = false;
                try
                {
                    bCxCoreIrOneRemoteSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/cx_core_ir_one_remote");
                    FSLogger.Info(string.Format("com.quavilor/featureconf/cx_core_ir_one_remote, nResult = {0}", bCxCoreIrOneRemoteSupport));
                    // cx_core_ir_blasting is read only when cx_core_ir_one_remote is false. When
                    // one-remote is true, the blasting flag stays false but the result is already
                    // true.
                    if (!bCxCoreIrOneRemoteSupport)
                    {
                        bCxCoreIrBlasting = system_info.GetCustomBoolean("com.quavilor/featureconf/cx_core_ir_blasting");
                        FSLogger.Info(string.Format("option = com.quavilor/featureconf/cx_core_ir_blasting, bCxCoreIrBlasting = {0}", bCxCoreIrBlasting));
                    }
                }
                catch (Exception exception)
                {
                    FSLogger.Error(exception);
                }
                // If the first read throws, both flags stay false. If the second read throws,
                // one-remote is already false, so the result is false either way.
                return (bCxCoreIrOneRemoteSupport || bCxCoreIrBlasting);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Whether the current TV is a Serif product.
        /// </summary>
        /// <returns>True if the current TV is a Serif type, false otherwise.</returns>
        public static bool IsSupportSerifTV()
        {
            bool isSupported = false;

            try
            {
                // A failed read reports the set as not Serif.
                isSupported = system_info.GetCustomBoolean("com.quavilor/featureconf/serif_tv");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Error(string.Format("IsSerifTV[{0}]", isSupported));

            return isSupported;

        }

        /// <summary>
        /// Whether the current TV is an OutdoorTV.
        /// </summary>
        /// <returns>True if the current TV is an OutdoorTV type, false otherwise.</returns>
        public static bool IsSupportOutdoorTV()
        {
            bool isSupported = false;

            try
            {
                // This key is the outdoor product image flag. An exception gives false.
                isSupported = system_info.GetCustomBoolean("com.quavilor/featureconf/outdoor_tv_product_image_support");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Error(string.Format("return ={0}", isSupported));

            return isSupported;
        }
        /// <summary>
        /// Whether current device supports Wall feature.
        /// </summary>
        /// <returns>True if Wall feature is supported, false otherwise.</returns>
        public static bool IsWallSupported()
        {
            bool supported = false;

            try
            {
                // A failed read reports Wall as unsupported.
                supported = system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Error(string.Format("return ={0}", supported));

            return supported;
        }
        /// <summary>
        /// Whether the device is FrameTV.
        /// </summary>
        /// <returns>True if the device support FrameTV, false otherwise.</returns>
        public static bool IsFrameTV()
        {
            bool result = false;

            try
            {
                // A failed read reports the device as not FrameTV.
                result = system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
            FSLogger.Error(string.Format("bSupport : {0}", result));
            return result;
        }
        /// <summary>
        /// Whether the device supports ART mode.
        /// </summary>
        /// <returns>True if the device supports ART mode, false otherwise.</returns>
        public static bool IsArtModeOnly()
        {
            bool result = false;

            try
            {
                // The value is true only when the key says art mode is the only mode. A failed
                // read gives false.
                result = system_info.GetCustomBoolean("com.quavilor/featureconf/artapp.artmode_only_support");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
            FSLogger.Error(string.Format("bSupport : {0}", result));
            return result;
        }
        /// <summary>
        /// Check whether "com.quavilor/featureconf/frame_portrait_mode_support" feature or not.
        /// </summary>
        /// <returns>True if the current device supports Frame Portrait feature supported, false otherwise.</returns>
        public static bool IsFramePortraitMode()
        {
            bool frame32 = false;

            try
            {
                // A failed read gives false, which is the value logged.
                frame32 = system_info.GetCustomBoolean("com.quavilor/featureconf/frame_portrait_mode_support");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
            FSLogger.Info(string.Format("frame32={0}", frame32));
            return frame32;
        }
        /// <summary>
        /// Checks whether the eco brigthness optimization setting is disable or not.
        /// </summary>
        /// <returns>True if eco brightness optimization setting is disable, false otherwise.</returns>
        public static bool IsEcoBrightnessOptimizationDisable()
        {
            bool result = false;

            try
            {
                // True means the optimization is disabled. The false fallback on error therefore
                // means it is treated as enabled.
                result = system_info.GetCustomBoolean("com.quavilor/featureconf/product.eco_brightness_optimization_disable");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
            FSLogger.Error(string.Format("eco_brightness_optimization_disable :{0}", result));
            return result;
        }
        /// <summary>
        /// Whether the current TV is an QD product.
        /// </summary>
        /// <returns>True if the current TV is an QD type, false otherwise.</returns>
        public static bool IsQDType()
        {
            bool result = false;

            try
            {
                // QD is decided by the pixel shift menu item key. A failed read gives false.
                result = system_info.GetCustomBoolean("com.quavilor/featureconf/setting.menuitem.pixel_shift_support");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            FSLogger.Error(string.Format("menuitem.pixel_shift_support :{0}", result));

            return result;
        }
    }
}
