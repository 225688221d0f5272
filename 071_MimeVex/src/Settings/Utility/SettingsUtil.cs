/*
 * Reads device capabilities and status from the platform. System-info feature keys decide the
 * device type, which is cached and then used to pick device-specific text resources by reflection.
 * Vconf, the SSO service and a JSON status value answer account and registration questions. The
 * Tizen version and the device type are each computed on first use and kept in static fields. The
 * remaining members build preset UI controls and layouts, detach and dispose views, and read an
 * end frame from a Lottie file's markers.
 */
using System;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using System.Reflection;
using Tizen.TV.System.Config;
using static Tizen.TV.System.Config.system_info;
using Tizen.TV.Service.Sso;
using SmartThingsAppResources.TextResources;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using ComponentConstant = Tizen.TV.FLUX.Component.Constant;
using Tizen.TV.Service.IoTPlayer;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using MimeVex.Utility;
using Tizen.System;
using Tizen.Multimedia.Vision;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using Color = Tizen.NUI.Color;
using RendaVan.Common;




namespace MimeVex.Settings.Utility
{
    public class SettingsUtil
    {
        /// <summary>
        /// Read once from the current application when the class is first initialized. Any use of
        /// SettingsUtil triggers this read, including the field setup in SettingsConstant.
        /// </summary>
        public static readonly string packageName = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
        /// <summary>
        /// Cache for GetTVType; NONE means the type has not been computed yet. The field is public,
        /// so setting it back to NONE makes the next call detect the type again.
        /// </summary>
        public static ITVType iTV_Type = ITVType.NONE;
        /// <summary>
        /// Cache for TizenVersion; it stays empty until a parse succeeds.
        /// </summary>
        private static float? tizenVersion = default;
        public static string countryList = string.Empty;

        /// <summary>
        /// Parses the platform version string once and caches it. On any exception it logs and
        /// returns 4.0 without caching, so every later read tries the parse again.
        /// </summary>
        public static float TizenVersion
        {
            get
            {
                try
                {
                    if (!tizenVersion.HasValue)
                    {
                        var versionString = Tizen.TV.System.Config.system_info.GetString(SystemInfoKeye.tizenVersion);
                        Logger.Info("versionString: " + versionString);
                        // A clone of the current culture is changed, not the shared one.
                        // NumberStyles.Any includes AllowCurrencySymbol, under which the parser
                        // takes CurrencyDecimalSeparator as the decimal point. Forcing it to '.'
                        // makes '6.5' parse as 6.5 even in cultures that write decimals with a
                        // comma.
                        CultureInfo local = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                        local.NumberFormat.CurrencyDecimalSeparator = ".";
                        tizenVersion = float.Parse(versionString, System.Globalization.NumberStyles.Any, local);
                        Logger.Info(string.Format("tizenVersion: {0}", tizenVersion));
                    }
                    return tizenVersion.Value;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                }
                return 4.0f;
            }
        }

        /// <summary>
        /// Detects the device type once and stores it in iTV_Type. The checks run in a fixed order,
        /// the first match wins and TV is the default. For example, a device reporting wall version
        /// 2 and projector support becomes MICRO_LED, because that check comes first.
        /// </summary>
        public static ITVType GetTVType()
        {
            if (iTV_Type != ITVType.NONE)
            {
                return iTV_Type;
            }
            if (IsWallSupport())
            {
                iTV_Type = ITVType.WALL;
            }
            else if (IsMicroLEDSupprt())
            {
                iTV_Type = ITVType.MICRO_LED;
            }
            else if (IsProjectorSupport())
            {
                iTV_Type = ITVType.PROJECTOR;
            }
            else if (IsSmartMonitorSupport())
            {
                iTV_Type = ITVType.SMART_MONITOR;
            }
            else if (IsGameScreenMonitorSupport())
            {
                iTV_Type = ITVType.ODYSSEY_ARK;
            }
            else if (IsTunerlessModel())
            {
                iTV_Type = ITVType.SCREEN;
            }
            else
            {
                iTV_Type = ITVType.TV;
            }
            return iTV_Type;
        }

        /// <summary>
        /// Maps the device type to the name used in resource property names. WALL has no case of
        /// its own and falls to the default, so it yields 'TV'.
        /// </summary>
        public static string GetTVStringType()
        {
            switch (GetTVType())
            {
                case ITVType.MICRO_LED:
                    return "MICRO_LED";
                case ITVType.PROJECTOR:
                    return "PROJECTOR";
                case ITVType.SMART_MONITOR:
                    return "SMART_MONITOR";
                case ITVType.ODYSSEY_ARK:
                    return "ODYSSEY_ARK";
                case ITVType.SCREEN:
                    return "SCREEN";
                case ITVType.TV:
                default:
                    return "TV";
            }
        }

        /// <summary>
        /// Finds a device-specific text by building a property name and reading that static
        /// property of Resources through reflection. For SID 'X' on a projector it tries
        /// REP_DEVICE_PROJECTOR_X, then REP_DEVICE_TV_X. It returns an empty string if neither
        /// exists or both hold null. An empty SID drops the suffix, giving REP_DEVICE_PROJECTOR and
        /// REP_DEVICE_TV.
        /// </summary>
        public static string GetRepDeviceTextResource(string SID)
        {
            string typeString = GetTVStringType();
            string targetSID;
            if (SID.IsNullOrEmpty())
            {
                targetSID = $"REP_DEVICE_{typeString}";
            }
            else
            {
                targetSID = $"REP_DEVICE_{typeString}_{SID}";
            }
            Logger.Info("targetSID = " + targetSID);
            string targetSIDType = "";
            string tvSID = SID.IsNullOrEmpty() ? "REP_DEVICE_TV" : "REP_DEVICE_TV_" + SID;

            // GetProperty returns null when no public property has that exact name, so a missing
            // resource falls through instead of throwing. The TV name is tried only for other
            // device types, because for TV both names are the same.
            if (null != typeof(Resources).GetProperty(targetSID) && null != typeof(Resources).GetProperty(targetSID).GetValue(null, null))
            {
                targetSIDType = typeof(Resources).GetProperty(targetSID).GetValue(null, null).ToString();
            }
            else if (typeString != "TV" && null != typeof(Resources).GetProperty(tvSID) && null != typeof(Resources).GetProperty(tvSID).GetValue(null, null))
            {
                targetSIDType = typeof(Resources).GetProperty(tvSID)?.GetValue(null, null)?.ToString();
            }

            return targetSIDType;
        }

        public static string GetDeviceModel()
        {
            return Tizen.TV.System.Config.system_info.GetString(SystemInfoKeye.Model);
        }

        /// <summary>
        /// IsWallSupport and IsMicroLEDSupprt read the same integer key and accept different
        /// values, 1 and 2, so at most one of them is true.
        /// </summary>
        public static bool IsWallSupport()
        {
            int wallVersion = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
            Logger.Info(string.Format("WallSupported = {0}", wallVersion));
            return wallVersion == 1;
        }

        public static bool IsMicroLEDSupprt()
        {
            int microLEDSupport = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
            Logger.Info(string.Format("is microLED supported  = {0}", microLEDSupport));
            return microLEDSupport == 2;
        }

        public static bool IsProjectorSupport()
        {
            bool isProjectorSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
            Logger.Info(string.Format("is microLED supported  = {0}", isProjectorSupport));
            return isProjectorSupport;
        }

        public static bool IsSmartMonitorSupport()
        {
            bool isSmartMonitorSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            Logger.Info(string.Format("IsSmartMonitorSupport = {0}", isSmartMonitorSupport));
            return isSmartMonitorSupport;
        }

        public static bool IsTunerlessModel()
        {
            bool isTunrlessSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/broadcast.removable_rf_tuner_support");
            Logger.Info(string.Format("IsTunerlessModel = {0}", isTunrlessSupport));
            return isTunrlessSupport;
        }

        public static bool IsGameScreenMonitorSupport()
        {
            bool isGameScreenSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor");
            Logger.Info(string.Format("IsGameScreenMonitorSupport = {0}", isGameScreenSupport));
            return isGameScreenSupport;
        }


        /// <summary>
        /// True only when the display rotator is supported and the rotation accessory is not.
        /// Without rotator support, the accessory key is never read.
        /// </summary>
        public static bool IsSeroTV()
        {
            bool bHardwareSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported");
            Logger.Info(string.Format("SYSTEM_INFO_KEY_PORTLAND_SUPPORTED value  {0} ", bHardwareSupport));
            if (!bHardwareSupport)
            {
                return false;
            }
            bool bAccessorySupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.rotation_accessory_support");
            Logger.Info(string.Format("bAccessorySupport value  {0} ", bAccessorySupport));
            return !(bAccessorySupport);
        }

        /// <summary>
        /// Returns true only when the key is read successfully (return code 0) and its value is
        /// non-zero. A failed read and a stored 0 both give false.
        /// </summary>
        public static bool GetVconfDefaultdisclaimeragree()
        {
            Logger.Start();
            int ret;
            if (Tizen.TV.System.Vconf.GetInt(SettingsConstant.VCONF_KEY_DFAULTDISCLAIMERAGREE, out ret) != 0)
            {
                Logger.Error("VCONF_KEY_DFAULTDISCLAIMERAGREE IS ERROR");
                return false;
            }
            else
            {
                if (ret == 0)
                {
                    Logger.Error("VCONF_KEY_DFAULTDISCLAIMERAGREE IS 0");
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Reads the product's text-resource id from system information and uses REP.DEVICE.TV when
        /// the output is empty. The emptiness check on the output string covers both a failed read
        /// and an empty value.
        /// </summary>
        public static string GetProductTypeOSD()
        {
            Tizen.System.Information.TryGetValue("com.quavilor/featureconf/product.device_sid", out string productSID);
            if (productSID.IsNullOrEmpty())
                productSID = "REP.DEVICE.TV";
            return TextTool.GetTextResourceDirectly(productSID);
        }

        public static string GetDeviceNearOSD()
        {
            // Replaces '{0}' in the resource with the product type text; the result is null if the
            // resource is null.
            return SmartThingsAppResources.TextResources.Resources.TV_SID_DEVICEGRAPH_MIX_CAJUL_DEVICE_NEAR_KR_CAAUG?.Replace("{0}", GetProductTypeOSD());
        }

        public static bool IsInbuiltZigBeeModel()
        {
            bool retVal = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/iot_hub.built_in");
            Logger.Info($"retVal: {retVal}");
            return retVal;
        }

        /// <summary>
        /// Builds a single-line text tile from the C_TextTileSingleLine_02 preset with radio
        /// selection, sets its size and text, and shows its check box.
        /// </summary>
        public static TextTileSingleLine CreateSingleLineTextile02WithRadio(int Width, int Height, string Text)
        {
            TextTileSingleLine textTile = new TextTileSingleLine("C_TextTileSingleLine_02", TextTileBase.SelectionTypes.Radio, true)
            {
                UnitSize = new UnitSize(Width, Height),
                MainText = Text
            };
            textTile.CheckBoxVisibility = true;
            return textTile;
        }

        /// <summary>
        /// Hides the view, detaches it from its parent if it has one, disposes it and then clears
        /// the caller's variable through ref. A later call with the same variable therefore does
        /// nothing. The View constraint lets callers pass typed fields by ref directly.
        /// </summary>
        public static void DisposeAndErase<T>(ref T view) where T : Tizen.NUI.BaseComponents.View
        {
            if (view != null)
            {
                view.Hide();
                view.GetParent()?.Remove(view);
                view.Dispose();
                view = null;
            }
        }
        /// <summary>
        /// Inserts the same region-dependent name as GetSTNameText into the resource's '{0}'; the
        /// result is null if that resource is null.
        /// </summary>
        public static string STHubText()
        {
            return SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_ST_HUB?.Replace("{0}", CommonUtility.IsChinaSet() ? SmartThingsAppResources.TextResources.Resources.COM_SID_QUAVILOR_CONNECT : SmartThingsAppResources.TextResources.Resources.TV_SID_SMARTTHINGS);
        }

        public static string GetLocalSet()
        {
            return Tizen.TV.System.Config.system_info.GetString(SystemInfoKeye.LocalSet);
        }

        /// <summary>
        /// Only the value 1 counts as supported.
        /// </summary>
        public static bool IsBLESupport()
        {
            int value = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/ble_support");
            Logger.Info(string.Format("BLESupport = {0}", value));
            return value == 1;
        }

        /// <summary>
        /// Returns the alternative name when CommonUtility.IsChinaSet() is true and the default
        /// name otherwise. The guide texts in SettingsConstant substitute this into their '{0}'.
        /// </summary>
        public static string GetSTNameText()
        {
            if (CommonUtility.IsChinaSet())
            {
                return Resources.COM_SID_QUAVILOR_CONNECT;
            }
            return Resources.TV_SID_SMARTTHINGS;
        }

        public static string GetSTDongleText()
        {
            if (CommonUtility.IsChinaSet())
            {
                return Resources.TV_SID_ST_CCMAR_SC_DONGLE;
            }
            return Resources.TV_SID_ST_CCMAR_ST_DONGLE;
        }

        public static string GetSTHomeText()
        {
            if (CommonUtility.IsChinaSet())
            {
                return SmartThingsAppResources.TextResources.Resources.WDS_SAC_TMBODY_AUTOMATIONS;
            }
            return Resources.TV_SID_ST_CCNOV_SMARTTHINGS_HOME;
        }

        public static string GetTVModelName()
        {
            return Tizen.TV.System.Config.system_info.GetString(SystemInfoKeye.modelName);
        }

        /// <summary>
        /// Any stored login status of 1 or more counts as logged in.
        /// </summary>
        public static bool IsAccountLoggedIn()
        {
            Logger.Start();
            int bValue;
            Vconf.GetInt("db/sso/login_status", out bValue);
            Logger.Info(string.Format("Account Logged is {0}", bValue));
            return bValue >= 1;
        }

        /// <summary>
        /// True when the registration vconf value is a JSON object with a soundbar_availability
        /// field, whatever that field holds; the value is only logged. Text that is not a valid
        /// JSON object makes JObject.Parse throw, and nothing here catches it.
        /// </summary>
        public static bool IsTVAddedToSmartThings()
        {
            string tvNetworkJsonValue = Vconf.GetString(SettingsConstant.TVRegisterInfoVconf);
            if (string.IsNullOrEmpty(tvNetworkJsonValue))
            {
                return false;
            }
            if (!JObject.Parse(tvNetworkJsonValue)
                .TryGetValue("soundbar_availability", out var deviceAvailability))
            {
                Logger.Error("soundbar_availability is null");
                return false;
            }
            Logger.Debug(string.Format("TV register with same sso account: {0}", deviceAvailability));
            return true;
        }

        /// <summary>
        /// Uses the same parsing as the method above, but is true only when soundbar_availability
        /// converts to the integer 1. The explicit (int) cast on the JToken throws if the value
        /// cannot be converted.
        /// </summary>
        public static bool IsTVRegisteredSameAccount()
        {
            string tvNetworkJsonValue = Vconf.GetString(SettingsConstant.TVRegisterInfoVconf);
            if (string.IsNullOrEmpty(tvNetworkJsonValue))
            {
                return false;
            }
            if (!JObject.Parse(tvNetworkJsonValue)
                .TryGetValue("soundbar_availability", out var deviceAvailability))
            {
                Logger.Error("soundbar_availability is null");
                return false;
            }
            if ((int)deviceAvailability == 1)
            {
                Logger.Debug("TV register with same sso account");
                return true;
            }
            else
            {
                Logger.Debug("TV is not registered with same sso account");
                return false;
            }
        }

        /// <summary>
        /// Creates a transparent image box whose resource path is resolved from the given name
        /// through GlobalImageResourceManager.
        /// </summary>
        public static ImageBox CreateImageBox(int width, int height, string url)
        {
            return new ImageBox("C_ImageBox_01")
            {
                UnitSize = new UnitSize(width, height),
                BackgroundColor = Tizen.NUI.Color.Transparent,
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath(url)
            };
        }

        /// <summary>
        /// Returns the SSO login id when GetLoginInfo returns 0. It returns null on any other
        /// return code or on the two caught exception types; other exceptions reach the caller.
        /// </summary>
        public static string GetCurrentLoginIDFromSSO()
        {
            try
            {
                if (Tizen.TV.Service.Sso.Sso.GetLoginInfo(out var info) == 0)
                {
                    return info.LoginId;
                }
            }
            catch (InvalidOperationException e)
            {
                ZenlaLix.Common.Logger.Error(e.Message + "\n" + e.StackTrace);
                return null;
            }
            catch (PlatformNotSupportedException e)
            {
                ZenlaLix.Common.Logger.Error(e.Message + "\n" + e.StackTrace);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Builds a text box from a preset with the given size, weight, text, point size, overflow
        /// option and alignment. Every argument has a default, so callers name only what differs.
        /// </summary>
        public static TextBox CreateTextBox(string preset = "C_TextBoxMultiLine_01",
            string TextWeight = "QuavilorOneUI_400", int width = 1, int height = 1,
            string text = "", int pointsize = 0, int Overflow = 0,
            HorizontalAlignment halign = HorizontalAlignment.Begin, VerticalAlignment valign = VerticalAlignment.Top)
        {
            return new TextBox(preset)
            {
                UnitSize = new UnitSize(width, height),
                TextWeight = TextWeight,
                Text = text,
                PointSize = pointsize,
                OverflowOption = Overflow,
                HorizontalAlign = halign,
                VerticalAlign = valign
            };
        }

        /// <summary>
        /// Creates a transparent layout of the given unit size and attaches parameters for type,
        /// item gap, alignment and padding. Padding defaults to null.
        /// </summary>
        public static Layout GenerateLayout(LayoutTypes type = LayoutTypes.HBox, int gap = 0,
            Aligns align = Aligns.AllBase, Padding p = null, int unitwdth = 1, int unitheight = 1)
        {
            var ret = new Layout()
            {
                UnitSizeHeight = unitheight,
                UnitSizeWidth = unitwdth,
                BackgroundColor = Color.Transparent
            };

            ret.LayoutParam = new FluxLayoutParam()
            {
                type = type,
                ItemGap = gap,
                Align = align,
                Padding = p
            };
            return ret;
        }

        /// <summary>
        /// Returns the end frame of the named marker in a Lottie file. It returns 0 when the file
        /// cannot be read, has no markers or lacks that marker.
        /// </summary>
        public static int GetFrameByMarker(string iconPath, string marker)
        {
            Logger.Start();
            int endFrame = 0;
            var file = LottieTool.ReadLottieFile(iconPath);
            if (null != file)
            {
                var scenes = LottieTool.ParseLottieMarkers(file);
                if (null != scenes && scenes.TryGetValue(marker, out var scene))
                {
                    endFrame = scene.Range.End.Value;
                    Logger.Info(string.Format("endFrame: {0}", endFrame));
                }
            }
            return endFrame;
        }
    }
}
