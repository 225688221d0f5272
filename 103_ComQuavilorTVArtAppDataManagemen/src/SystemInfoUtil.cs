/*
 * Reads device configuration from the Tizen TV system_info service and exposes it to the art app
 * as static flags and values. Most feature flags live in Lazy fields whose factories call the
 * catching Get* wrappers. Each of those keys is therefore read at most once per process, and a
 * failed read falls back to a fixed default. The public properties return, log and sometimes
 * combine these cached values. Several methods, such as flash size, year, panel size, device SID,
 * CES mode, light sensor and platform version, read on every call instead. Cached values ignore
 * configuration changes made after their first read until the process restarts.
 */
using System;
using System.Text;
using Tizen;
using Tizen.Content.MediaContent;
using Tizen.Applications;
using Tizen.TV.System.Config;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// All members are static and there is no instance state, so the lazy fields are shared by
    /// every caller in the process.
    /// </summary>
    public class SystemInfoUtil
    {
        /// <summary>
        /// Each lazy flag follows the same pattern: the factory runs on the first Value access, and
        /// when the wrapper reports a failed read the hard-coded default in the else branch is
        /// used. Here the default is false, so an unreadable key turns off IsSupportOcfTvThing and,
        /// through it, IsSupportMobilePlugin.
        /// </summary>
        private static Lazy<bool> lazySupportOcfTvThing = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/ocf_tv_thing_support", out var value))
                return value;
            else
                return false;
        });
        /// <summary>
        /// Feeds IsHotelEditable, where a false value makes the ambient editable regardless of the
        /// hotel flag.
        /// </summary>
        private static Lazy<bool> lazySupportB2BOption = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support", out var value))
                return value;
            else
                return false;
        });
        /// <summary>
        /// Read by a numeric system info key rather than a custom string key; IsHotelEditable only
        /// consults it when the B2B option is on.
        /// </summary>
        private static Lazy<bool> lazyHotelEditable = new Lazy<bool>(() =>
        {
            if (GetSystemInfoBoolean((SystemInfoKeye)10037, out var value))
                return value;
            else
                return false;
        });
        private static Lazy<bool> lazyEnergyRegulation = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/setting.eu_energy_regulation", out var value))
                return value;
            else
                return false;
        });
        /// <summary>
        /// This factory and the next two log their value at error level once, when first evaluated;
        /// their getters add no log of their own.
        /// </summary>
        private static Lazy<bool> lazyAmbientLiteSupport = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/ambient_screen_lite_support", out var value))
            {
                ArtLog.E($"IsAmbientLiteSupport : {value}");
                return value;
            }
            else
                return false;
        });
        private static Lazy<bool> lazyAmbientLuxoSupport = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/ambient.luxo_contents_support", out var value))
            {
                ArtLog.E($"IsAmbientLuxoSupport : {value}");
                return value;
            }
            else
                return false;
        });
        private static Lazy<bool> lazyAmbientSlideShowOnlySupport = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/ambient.slideshow_only_support", out var value))
            {
                ArtLog.E($"IsAmbientSlideShowOnlySupport : {value}");
                return value;
            }
            else
                return false;
        });
        private static Lazy<bool> lazyAmbientPictureSettingSupport = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/ambient.picture_setting_support", out var value))
                return value;
            else
                return false;
        });
        /// <summary>
        /// Together with lazyBuriedInstallation this feeds IsAutoBrightnessSupport; both default to
        /// false, so missing keys leave auto brightness enabled.
        /// </summary>
        private static Lazy<bool> lazyEcoBrightnessOptimizationDisable = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/product.eco_brightness_optimization_disable", out var value))
                return value;
            else
                return false;
        });
        /// <summary>
        /// Another numeric system info key; a failed read gives false, which does not block auto
        /// brightness.
        /// </summary>
        private static Lazy<bool> lazyBuriedInstallation = new Lazy<bool>(() =>
        {
            if (GetSystemInfoBoolean((SystemInfoKeye)823, out var value))
                return value;
            else
                return false;
        });
        /// <summary>
        /// Unlike most flags, this one and lazyMyBgSettingSupport default to true, so a device
        /// without the key keeps the feature.
        /// </summary>
        private static Lazy<bool> lazyFavoriteSupport = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/ambient.favorite_support", out var value))
                return value;
            else
                return true;
        });
        private static Lazy<bool> lazyMyBgSettingSupport = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/ambient.my_background_setting_support", out var value))
                return value;
            else
                return true;
        });
        /// <summary>
        /// Width and height fall back to 1920 by 1080 when the custom int can't be read; a value
        /// that reads successfully, including 0, is used as is.
        /// </summary>
        private static Lazy<int> lazyGraphicsMaxResolutionWidth = new Lazy<int>(() =>
        {
            if (GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width", out var value))
            {
                ArtLog.E($"GraphicsMaxResolutionWidth : {value}");
                return value;
            }
            else
                return 1920;
        });
        private static Lazy<int> lazyGraphicsMaxResolutionHeight = new Lazy<int>(() =>
        {
            if (GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height", out var value))
            {
                ArtLog.E($"GraphicsMaxResolutionHeight : {value}");
                return value;
            }
            else
                return 1080;
        });
        private static Lazy<bool> lazyTlogSupport = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/ambient.tlog_support", out var value))
                return value;
            else
                return false;
        });
        /// <summary>
        /// C# enum casts accept any int, so a value with no matching SystemInfoLocaletE member
        /// still becomes that enum value; only a failed read gives Invalid.
        /// </summary>
        private static Lazy<SystemInfoLocaletE> lazyLocalSet = new Lazy<SystemInfoLocaletE>(() =>
        {
            if (GetInt(SystemInfoKeye.TvSiteLocale, out var value))
                return (SystemInfoLocaletE)value;
            else
                return SystemInfoLocaletE.Invalid;
        });
        /// <summary>
        /// Backs IsSupportedArtAppChinaService; false when the key can't be read.
        /// </summary>
        private static Lazy<bool> lazyChinaServiceSupported = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/frame_tv.artapp_china_service_supported", out var value))
                return value;
            else
                return false;
        });
        /// <summary>
        /// Only IsMLED reads this; the default 0 on a failed read makes IsMLED false.
        /// </summary>
        private static Lazy<int> lazyTheWallVersion = new Lazy<int>(() =>
        {
            if (GetCustomInt("com.quavilor/featureconf/the_wall_version", out var value))
                return value;
            else
                return 0;
        });
        /// <summary>
        /// Defaults to true, so IsSupportAmbient reports support unless the key reads successfully
        /// as false.
        /// </summary>
        private static Lazy<bool> lazyAmbientScreenSupport = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/ambient_screen_support", out var value))
                return value;
            else
                return true;
        });
        /// <summary>
        /// Frame is checked before Serif, so a device with both keys set is Frame, and neither set
        /// gives TV. These calls go to system_info directly, not through the catching wrappers, so
        /// an exception is not replaced by a default. With a value factory, Lazy stores that
        /// exception and rethrows it on every later Value access. The true argument makes
        /// initialization thread-safe.
        /// </summary>
        private static Lazy<LifeStyleTypes> lazyLifeStyleType = new Lazy<LifeStyleTypes>(() =>
        {
            if (Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv"))
            {
                Tizen.TV.Service.CoBA.Common.FSLogger.Error("FRAME!!");
                return LifeStyleTypes.Frame;
            }
            else if (Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/serif_tv"))
            {
                Tizen.TV.Service.CoBA.Common.FSLogger.Error("SERIF!!");
                return LifeStyleTypes.Serif;
            }
            else
            {
                Tizen.TV.Service.CoBA.Common.FSLogger.Error("TV");
                return LifeStyleTypes.TV;
            }
        }, true);
        /// <summary>
        /// A failed read caches string.Empty; the value is read once, so the serial number stays
        /// fixed for the process lifetime.
        /// </summary>
        private static Lazy<string> lazySerialNumber = new Lazy<string>(() =>
        {
            if (GetString(SystemInfoKeye.DeviceSerialNumber, out var strValue))
                return strValue;
            else
                return string.Empty;
        });
        /// <summary>
        /// Backs the lsAndroidOnTizenSupport property; false when the key can't be read.
        /// </summary>
        private static Lazy<bool> lazyAndroidOnTizenSupport = new Lazy<bool>(() =>
		{
			if (GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support", out var value))
				return value;
			else
				return false;
		});
		private static Lazy<bool> lazyDisneyCollaborationSupport = new Lazy<bool>(() =>
        {
            if (GetCustomBoolean("com.quavilor/featureconf/lifestyle.disney_collaboration_support", out var value))
                return value;
            else
                return false;
        });

        /// <summary>
        /// No log here, unlike most getters; the factory logs its choice once through FSLogger.
        /// </summary>
        public static LifeStyleTypes LifeStyleType
        {
            get
            {
                return lazyLifeStyleType.Value;
            }
        }

        /// <summary>
        /// Check if the TV supports OCF TV Thing
        /// </summary>
        public static bool IsSupportOcfTvThing
        {
            get
            {
                // Every access writes a log line, but the key itself is read only on the first
                // access.
                ArtLog.I($"IsSupportOcfTvThing : {lazySupportOcfTvThing.Value}");
                return lazySupportOcfTvThing.Value;
            }
        }

        /// <summary>
        /// Check if the TV supports B2B Option
        /// </summary>
        public static bool IsSupportB2BOption
        {
            get
            {
                ArtLog.I($"IsSupportB2BOption : {lazySupportB2BOption.Value}");
                return lazySupportB2BOption.Value;
            }
        }

        /// <summary>
        /// Check if the TV support editable Ambient
        /// </summary>
        public static bool IsHotelEditable
        {
            get
            {
                // Without the B2B option the ambient is always editable; with it, the hotel flag
                // decides. Example: B2B true and hotel flag false gives false; B2B false gives
                // true whatever the hotel flag holds.
                bool retVal = IsSupportB2BOption ? lazyHotelEditable.Value : true;
                // IsSupportB2BOption is evaluated again here, so each call logs the B2B line
                // twice, though no key is reread.
                ArtLog.I($"B2B Support : {IsSupportB2BOption} , HotelAmbientEditable : {lazyHotelEditable.Value} => Ambient Editable ? {retVal}");
                return retVal;
            }
        }

        /// <summary>
        /// Check if the TV supports Mobile Plugin
        /// </summary>
        public static bool IsSupportMobilePlugin
        {
            get
            {
                // Requires both OCF TV Thing support and an editable ambient. OCF false gives
                // false without evaluating IsHotelEditable. Example: OCF true, B2B true and hotel
                // flag false gives false.
                bool retVal = IsSupportOcfTvThing ? IsHotelEditable : false;
                ArtLog.I($"OcfTvThing Support : {IsSupportOcfTvThing} , Ambient Editable : {IsHotelEditable} => Support mobile plugin ? {retVal}");
                return retVal;
            }
        }

        /// <summary>
        /// Get boolean key value from system info
        /// </summary>
        /// <param name="key">SystemInfoKeye</param>
        /// <param name="value">value</param>
        /// <returns>true:success, false:fail</returns>
        public static bool GetSystemInfoBoolean(SystemInfoKeye key, out bool value)
        {
            // The out value is set to false first, so a caller that ignores the return still gets
            // false after a failure; the lazy factories use the return value to pick their own
            // default instead.
            value = false;
            try
            {
                value = system_info.GetBoolean(key);
                ArtLog.I($"GetBoolean key : {key}, value : {value}");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                // Any exception from system_info is logged and reported as a false return, never
                // rethrown.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Whether the EU energy regulation
        /// </summary>
        public static bool IsEnergyRegulation
        {
            get
            {
                ArtLog.I($"IsEnergyRegulation : {lazyEnergyRegulation.Value}");
                return lazyEnergyRegulation.Value;
            }
        }

        /// <summary>
        /// Whether the ambient lite is supported
        /// </summary>
        /// <returns>true if supported, false if not supported</returns>
        public static bool IsAmbientLiteSupport
        {
            get
            {
                return lazyAmbientLiteSupport.Value;
            }
        }

        /// <summary>
        /// Whether the ambient luxo contents are supported
        /// </summary>
        /// <returns>true if supported, false if not supported</returns>
        public static bool IsAmbientLuxoSupport
        {
            get
            {
                return lazyAmbientLuxoSupport.Value;
            }
        }

        /// <summary>
        /// Whether only the ambient slide show is supported
        /// </summary>
        /// <returns>true if supported, false if not supported</returns>
        public static bool IsAmbientSlideShowOnlySupport
        {
            get
            {
                return lazyAmbientSlideShowOnlySupport.Value;
            }
        }

        /// <summary>
        /// Whether the ambient picture setting is supported
        /// </summary>
        /// <returns>true if supported, false if not supported</returns>
        public static bool IsAmbientPictureSettingSupport
        {
            get
            {
                ArtLog.I($"IsAmbientPictureSettingSupport : {lazyAmbientPictureSettingSupport.Value}");
                return lazyAmbientPictureSettingSupport.Value;
            }
        }

        /// <summary>
        /// Whether the auto brightness option is supported.
        /// The auto brightness function is disabled if Eco brightness optimization is disabled.
        /// And buried installation should be disabled.
        /// </summary>
        /// <returns>true if supported, false if not supported</returns>
        public static bool IsAutoBrightnessSupport
        {
            get
            {
                // Auto brightness is offered only when neither the
                // eco-brightness-optimization-disable flag nor the buried-installation flag is
                // set. Example: false and false gives true; false and true gives false.
                bool retVal = !lazyEcoBrightnessOptimizationDisable.Value && !lazyBuriedInstallation.Value;
                ArtLog.I($"EcoBrightnessOptimizationDisable : {lazyEcoBrightnessOptimizationDisable.Value} , BuriedInstallation : {lazyBuriedInstallation.Value} -> IsAutoBrightnessSupport : {retVal}");
                return retVal;
            }
        }

        /// <summary>
        /// Whether the favorite gallery button is supported
        /// </summary>
        /// <returns>true if supported, false if not supported</returns>
        public static bool IsFavoriteSupport
        {
            get
            {
                ArtLog.I($"IsFavoriteSupport : {lazyFavoriteSupport.Value}");
                return lazyFavoriteSupport.Value;
            }
        }

        /// <summary>
        /// Whether the my background setting menu is supported
        /// </summary>
        public static bool IsMyBgSettingSupport
        {
            get
            {
                ArtLog.I($"IsMyBgSettingSupport : {lazyMyBgSettingSupport.Value}");
                return lazyMyBgSettingSupport.Value;
            }
        }

        /// <summary>
        /// Get graphics maximum supported resolution width
        /// </summary>
        /// <returns>graphics maximum supported resolution width value number</returns>
        public static int GraphicsMaxResolutionWidth
        {
            get
            {
                ArtLog.D($"GraphicsMaxResolutionWidth : {lazyGraphicsMaxResolutionWidth.Value}");
                return lazyGraphicsMaxResolutionWidth.Value;
            }
        }

        /// <summary>
        /// Get graphics maximum supported resolution height
        /// </summary>
        /// <returns>graphics maximum supported resolution height value number</returns>
        public static int GraphicsMaxResolutionHeight
        {
            get
            {
                ArtLog.D($"GraphicsMaxResolutionHeight : {lazyGraphicsMaxResolutionHeight.Value}");
                return lazyGraphicsMaxResolutionHeight.Value;
            }
        }

        /// <summary>
        /// Check if Tlog suppport?
        /// </summary>
        /// <returns>true if supported, false if not supported</returns>
        public static bool IsTlogSupport
        {
            get
            {
                ArtLog.I($"IsTlogSupport : {lazyTlogSupport.Value}");
                return lazyTlogSupport.Value;
            }
        }

        /// <summary>
        /// Get a custom Boolean value
        /// </summary>
        /// <param name="key">custom key value</param>
        /// <param name="value">value</param>
        /// <returns>true:success, false:fail</returns>
        public static bool GetCustomBoolean(string key, out bool value)
        {
            // Same contract as GetSystemInfoBoolean but keyed by a custom string; most lazy flags
            // in this class go through here.
            value = false;
            try
            {
                value = system_info.GetCustomBoolean(key);
                ArtLog.I($"GetCustomBoolean key : {key}, value : {value}");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get int key value from system info
        /// </summary>
        /// <param name="key">SystemInfoKeye</param>
        /// <param name="value">value</param>
        /// <returns>true:success, false:fail</returns>
        public static bool GetInt(SystemInfoKeye key, out int value)
        {
            // Leaves 0 and returns false on failure; lazyLocalSet turns that failure into Invalid.
            value = 0;
            try
            {
                value = system_info.GetInt(key);
                ArtLog.I($"GetInt key : {key}, value : {value}");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get custom int
        /// </summary>
        /// <param name="key">custom key value</param>
        /// <param name="value">value</param>
        /// <returns>true:success, false:fail</returns>
        public static bool GetCustomInt(string key, out int value)
        {           
            // Backs the resolution and wall version lazies, whose factories replace the 0 left
            // here on failure with their own defaults (1920, 1080 and 0).
            value = 0;
            try
            {
                value = system_info.GetCustomInt(key);
                ArtLog.I($"GeCustomtInt key : {key}, value : {value}");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get string key value from system info
        /// </summary>
        /// <param name="key">SystemInfoKeye</param>
        /// <param name="value">value</param>
        /// <returns>true:success, false:fail</returns>
        public static bool GetString(SystemInfoKeye key, out string value)
        {
            // Leaves string.Empty on failure; a value returned by system_info is passed through as
            // is.
            value = string.Empty;
            try
            {
                value = system_info.GetString(key);
                ArtLog.I($"GetString key : {key}, value : {value}");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get string key value from system info by custom key value
        /// </summary>
        /// <param name="key">custom key value</param>
        /// <param name="value">value</param>
        /// <returns>true:success, false:fail</returns>
        public static bool GetCustomString(string key, out string value)
        {
			// Same empty-string-on-failure contract as GetString, for a custom string key.
			value = string.Empty;
            try
            {
                value = system_info.GetCustomString(key);
                ArtLog.I("GetCustomString key : " + key + ", value : " + value);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check if the device CES mode
        /// If the device is CES mode it will return true otherwise return false
        /// </summary>
        /// <returns>true if the device is CES mode false if not </returns>
        public static bool IsCesMode()
        {
			// Any exception leaves isCES false, so an unreadable key is treated as not being in
			// CES mode; unlike the lazies, the key is read on every call.
			bool isCES = false;
			try
			{
				isCES = system_info.GetBoolean(SystemInfoKeye.CESRoomDemo);
			}
			catch (Exception e)
			{
                ArtLog.E(e.ToString());
			}
			return isCES;
		}
		/// <summary>The site locale of a locale name ("zh_CN", "ko_KR"); Invalid for others.</summary>
		public static SystemInfoLocaletE GetCurrentLocaletEnum(string locale)
		{
			// Matching is exact and case-sensitive, so "zh_cn" or "zh-CN" return Invalid, and a
			// null locale also reaches default.
			switch (locale)
			{
				case "zh_CN":
					return SystemInfoLocaletE.LocaleZH;
				case "ko_KR":
					return SystemInfoLocaletE.Kr;
				default:
					return SystemInfoLocaletE.Invalid;
			}
		}

		public static SystemInfoLocaletE GetLocalSet()
		{
			// Returns the cached locale read from TvSiteLocale, whereas GetCurrentLocaletEnum maps
			// a name passed in; the result is Invalid when the read failed.
			return lazyLocalSet.Value;
		}

		public static int GetFlashSize()
		{
			string customKey = "com.quavilor/featureconf/flash_size";
			// Read on every call without the catching wrapper, so anything system_info throws
			// reaches the caller rather than becoming 0.
			var value = system_info.GetCustomInt(customKey);
			ArtLog.I($"{customKey}({value})");
			return value;
        }

        public static int GetYear()
        {
            string customKey = "com.quavilor/featureconf/product.tv_year";
            // Same direct, uncached read as GetFlashSize.
            var value = system_info.GetCustomInt(customKey);
            ArtLog.I($"{customKey}({value})");
            return value;
        }

        public static bool IsSupportedArtAppChinaService
        {
            get
            {
                ArtLog.I($"lazyChinaServiceSupported({lazyChinaServiceSupported.Value})");
                return lazyChinaServiceSupported.Value;
            }
        }

        public static bool GetPlatformVersion(out string version)
        {
            // Queries the standard Tizen platform version feature key; the success flag from
            // TryGetValue is returned unchanged.
            bool r = Tizen.System.Information.TryGetValue("http://tizen.org/feature/platform.version", out version);
            ArtLog.I($"ret({r}) {"http://tizen.org/feature/platform.version"}({version})");
            return r;
        }

        public static bool IsPlatformVersionEqualOrGreater(float version)
        {
            // Failing to read or to parse the version returns false, the same answer as an older
            // platform, so the result alone can't tell these cases apart. Example: if "6.5" parses
            // to 6.5, a request for 6.0 returns true and a request for 7.0 returns false.
            if (!GetPlatformVersion(out var platformVersion))
            {
                ArtLog.I($"Failed to get platform version");
                return false;
            }

            if (!NumericUtil.TryParse(platformVersion, out float version_float))
            {
                ArtLog.I($"Failed to parse platform version[{platformVersion}]");
                return false;
            }

            // Equal values pass, so a platform of exactly the requested version returns true.
            if (version_float < version)
            {
                ArtLog.I($"The platform version[{platformVersion}] is less than [{version}]");
                return false;
            }

            ArtLog.I($"The platform version[{platformVersion}] is equal to or greater than [{version}]");
            return true;
        }

		public static int GetPanelSize()
		{
            // Read on every call through system_info.GetInt directly, so a failure throws instead
            // of yielding 0.
            var value = Tizen.TV.System.Config.SystemInfoKeye.TizenProductionModelPanelSize;
            var panelSize = system_info.GetInt(value);
			ArtLog.I($"{value}({panelSize})");
            return panelSize;
        }

        public static bool IsMLED()
        {
            // Only a wall version of exactly 2 counts; 0 (the default on failure), 1 or 3 all
            // return false.
            bool r = lazyTheWallVersion.Value == 2;
            ArtLog.I($"TheWallVersion : {lazyTheWallVersion.Value} , ret ({r})");
            return r;
        }

        public static bool IsIgnoreLightsensor()
        {
			// The success flag is dropped. The wrapper's out value is false on failure, so an
			// unreadable key means the light sensor is not ignored. Nothing is cached, so each
			// call rereads the key.
			GetCustomBoolean($"com.quavilor/featureconf/artapp.ignore_lightsensor_in_artmode", out var ishIgnoreLightsensor);
			return ishIgnoreLightsensor;
        }

        public static string GetProductDeviceSID()
        {
            string customKey = "com.quavilor/featureconf/product.device_sid";
            // Direct, uncached read; exceptions from system_info are not caught here.
            string deviceSID = system_info.GetCustomString(customKey);
            ArtLog.I($"deviceSID({deviceSID})");
            return deviceSID;
        }

        /// <summary>
        /// Check if the ambient screen is supported or not.
        /// </summary>
        /// <returns>true if supported, false if not supported</returns>
        public static bool IsSupportAmbient()
        {
            bool r = lazyAmbientScreenSupport.Value;
            ArtLog.I($"isSupportAmbient : {lazyAmbientScreenSupport.Value} , ret ({r})");
            return r;
        }

        public static string GetSerialNumber
        {
            get
            {
                // The ?? only guards the log text; the returned value is the cached one unchanged,
                // which is string.Empty after a failed read.
                ArtLog.I($"{lazySerialNumber.Value ?? ""}");
                return lazySerialNumber.Value;
            }
        }
		/// <summary>
		/// Whether Android On Tizen is available 
		/// </summary>
		/// <returns>Return true if Supported, or false if not</returns>
		public static bool lsAndroidOnTizenSupport
		{
			get
		{
			ArtLog.I($"lsAndroidOnTizenSupport : {lazyAndroidOnTizenSupport.Value}");
			return lazyAndroidOnTizenSupport.Value;
		}
		}

        public static bool IsDisneyCollaborationSupported
        {
            get
            {
                ArtLog.I($"lazyDisneyCollaborationSupport({lazyDisneyCollaborationSupport.Value})");
                return lazyDisneyCollaborationSupport.Value;
            }
        }
    }
}
