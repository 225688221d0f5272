/*
 * Static helpers shared across the service: they sort a DeviceType into USB, smart-view, DLNA or
 * PTP groups, read the high-contrast accessibility setting, check through MCAppStatus whether any
 * music-playing app is present, run a logged layout update, scale a value into unit size, and turn
 * a system locale string into a hyphenated culture name. None of the methods keep state of their
 * own, so they can be called in any order.
 */
using System;

namespace Tizen.TV.Service.MyContents
{
	using Tizen.TV.FLUX;
	using Tizen.TV.System.Information;
	using static Tizen.TV.Service.MyContents.MCCommonDefine;

	public class MCCommonFunction
	{
		public static bool IsUSBDevice(DeviceType type)
		{
			MCLogger.E(String.Format("type : [{0}]", type));
			return (type == DeviceType.DEVICE_TYPE_USB_PVR || type == DeviceType.DEVICE_TYPE_USB);
		}
		public static bool IsSmartViewDevice(DeviceType type)
		{
			return (type == DeviceType.DEVICE_TYPE_PC_SMARTVIEW || type == DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW);
		}
		public static bool IsDLNADevice(DeviceType type)
		{
			return (type == DeviceType.DEVICE_TYPE_DLNA);
		}
		public static bool IsPTPDevice(DeviceType type)
		{
			return (type == DeviceType.DEVICE_TYPE_PTP);
		}
		/// <summary>
		/// Reads the setting on every call rather than caching it, and treats any nonzero value as
		/// enabled.
		/// </summary>
		public static bool IsHighContrast()
        {
            SystemSettings.GetValueInt(SystemSettingsKey.AccessibilityHighContrast, out int result);
            MCLogger.E($"...... current highContrast = [{result}]");
            if (result == 0)
				return false;
			return true;
		}
		public static bool IsMusicExist()
		{
			return (MCAppStatus.GetInstance().IsMusicPlayerAppExist
					|| MCAppStatus.GetInstance().IsDMRMusicPlayerExist
					|| MCAppStatus.GetInstance().IsContentMusicPlayerExist
					|| MCAppStatus.GetInstance().IsAVControlAppExist
					|| MCAppStatus.GetInstance().IsSearchMusicPlayerExist);

		}
		public static void UpdateLayout(Tizen.TV.FLUX.Component.ComponentBase obj)
		{
			if (obj != null)
			{
				MCLogger.E($"[{obj.Name}] View UpdateLayout start");
				obj.UpdateLayout();
				MCLogger.E($"[{obj.Name}] View UpdateLayout end");
			}
		}
		/// <summary>
		/// Divides by MCOSDDefines.SCALE_RATIO and rounds to the nearest integer. Math.Round's
		/// default sends exact halves to the even neighbour, so a value of 2.5 ratios becomes 2 and
		/// 3.5 ratios becomes 4.
		/// </summary>
		public static int GetUnitValue(double value)
        {
			return Convert.ToInt32(Math.Round(1.0 * value / MCOSDDefines.SCALE_RATIO));
        }

		/// <summary>
		/// locale must be non-null, since Contains is called on it first.
		/// </summary>
		public static String ToLocalLang(String locale)
		{
			MCLogger.E("toLocalLang syste lang: "+ locale);
			// Drops the suffix from the first dot onward, e.g. "en_US.UTF-8" becomes "en_US" and
			// is returned as "en-US".
			if (locale.Contains(".")) {
				locale = locale.Substring(0, locale.IndexOf('.'));
			}
			// Only the listed codes are rewritten. Anything else passes through and just has its
			// underscores turned into hyphens, while a mapped code goes through both steps, e.g.
			// "ckb_I" becomes "ckb_IQ" and then "ckb-IQ".
			switch(locale)
			{
				case "az_AZ":
					locale = "az-Cyrl-AZ";
					break;
				case "bs_BA":
					locale = "bs";
					break;
				case "ckb_I":
					locale = "ckb_IQ";
					break;
				case "sr_RS":
					locale = "sr";
					break;
				case "uz_UZ":
				case "uz_UZ@cyrillic":
					locale = "uz-Cyrl-UZ";
					break;
				case "pa_PK":
					locale = "pa-IN";
					break;
				case "kok_I":
					locale = "kok_IN";
					break;
				case "ha_NG":
					locale = "ha-Latn-NG";
					break;
				case "ku_TR":
					locale = "ku";
					break;
			}
			return locale.Replace('_', '-');
		}
	}
}
