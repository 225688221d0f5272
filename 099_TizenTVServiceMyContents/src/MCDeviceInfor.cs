/*
 * Keeps one shared object that caches the high-contrast accessibility flag and turns
 * system-setting and vconf key changes into EventMediator events. Init must be called to load the
 * flag and register the handlers; until then HighContrast stays false. The handlers raise
 * "EventTypeHighcontrastChange", "ExitMycontentsProcess" or "Refresh", or they clear the thumbnail
 * cache. While MCGlobal's HidePopupFlag is false, a refresh is not raised and WaitRefresh is set
 * instead.
 */
using System;

namespace Tizen.TV.Service.MyContents
{
	using Tizen.TV.FLUX;
	using Tizen.TV.Service.Flux.SAF;
	using Tizen.TV.System;
	using Tizen.TV.System.Information;

	public class MCDeviceInfor
    {
		public bool HighContrast { get; private set; } = false;

		/// <summary>
		/// Created when the type is first used; Instance and GetInstance both return this same
		/// object.
		/// </summary>
		static MCDeviceInfor instance = new MCDeviceInfor();
		public static MCDeviceInfor Instance
		{
			get { return instance; }
		}

		public static MCDeviceInfor GetInstance()
		{
			return instance;
		}

		public MCDeviceInfor()
		{
		
		}

		public void Init()
		{
			MCLogger.E("Init");
			// The flag is read before the change callback is registered, so HighContrast holds the
			// current value from the start.
			InitDeviceInfor();

			SystemSettings.SetChangedCb(SystemSettingsKey.AccessibilityHighContrast, onHighContrastChange);
			SystemSettings.SetChangedCb(SystemSettingsKey.LocaleLanguage, onLanguageChanged);
			Vconf.NotifyKeyChanged(MCCommonDefine.DB_MEMORY_PANEL_HIDE, onCECModeChange);
			Vconf.NotifyKeyChanged(MCCommonDefine.DB_MYCONTENT_RESET, onSmartHubReset);
			Vconf.NotifyKeyChanged(MCCommonDefine.DB_USER_PROFILE, onADBFolderChanged);
			Vconf.NotifyKeyChanged(MCCommonDefine.DB_MEMORY_ADB_STATUS, onADBStatusChanged);

		}
		public void InitDeviceInfor()
		{
			SystemSettings.GetValueInt(SystemSettingsKey.AccessibilityHighContrast, out int result);
			// Any nonzero setting maps to true.
			HighContrast = Convert.ToBoolean(result);
			MCLogger.E(String.Format("highContrast =  [{0}]", HighContrast));
		}

		void onHighContrastChange(SystemSettingsKey node, IntPtr userData)
		{
			MCLogger.E("");
			SystemSettings.GetValueInt(SystemSettingsKey.AccessibilityHighContrast, out int result);
			HighContrast = Convert.ToBoolean(result);
			MCLogger.E(String.Format("highContrast = [{0}]", HighContrast));
			EventMediator.Trigger("EventTypeHighcontrastChange", HighContrast);
		}

		void onLanguageChanged(SystemSettingsKey node, IntPtr userData)
		{
			MCLogger.E("db/menu_widget/language");
			// A language change is not applied in place; the process is asked to exit instead.
			EventMediator.Trigger("ExitMycontentsProcess", null);
		}

		void onSmartHubReset(IntPtr node, IntPtr userData)
		{
			MCLogger.E("onSmartHubReset");
			int vconf_result = 0;
			Vconf.GetInt(MCCommonDefine.DB_MYCONTENT_RESET, out vconf_result);
			MCLogger.E("db/mycontents/reset value : " + vconf_result.ToString());

			// A nonzero key is a reset request: the thumbnail cache directory is removed and the
			// key is written back to 0. If that write fires this handler again, it reads 0 and
			// does nothing.
			if (vconf_result != 0)
			{
				MCLogger.E("Remove thumbnail cache file");
				MCThumbStorageUtil.RemoveThumbnailDir();
				Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
			}
		}
		//  Panel OFF Handler
		void onCECModeChange(IntPtr node , IntPtr userData)
		{
			MCLogger.E("onCECModeChange");
			int vconf_result = 0;
			Vconf.GetInt(MCCommonDefine.DB_MEMORY_PANEL_HIDE, out vconf_result);
			MCLogger.E("memory/volt/panel_hide value: " + vconf_result.ToString());
			// Only the value 1 leads to an exit; any other value is ignored.
			if (1 == vconf_result)
			{
				MCLogger.E("to exit mycontents");
				EventMediator.Trigger("ExitMycontentsProcess", null);
			}
		}

		void onADBFolderChanged(IntPtr node, IntPtr userData)
		{
			MCLogger.E("onADBFolderChanged db/autodatabackup/userprofile ");
			// A refresh is wanted only when MCADBFolderUtility reports a folder name change for
			// the device type the app was launched with.
			if (MCADBFolderUtility.GetInstance().IsADBFolderNameChange(MCLaunchParamters.GetInstance().DeviceType))
			{
				if (!MCGlobal.GetInstance().HidePopupFlag)
				{
					MCGlobal.GetInstance().WaitRefresh = true;

				}
				else
				{
					EventMediator.Trigger("Refresh", null);
				}
			}
		}

		void onADBStatusChanged(IntPtr node, IntPtr userData)
		{
			MCLogger.E("onADBStatusChanged memory/autodatabackup/adb_status ");
			// ADB status changes are acted on only when the app was launched for a USB or USB PVR
			// device.
			if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
			{
				if (!MCGlobal.GetInstance().HidePopupFlag)
				{
					MCGlobal.GetInstance().WaitRefresh = true;

				}
				else
				{
					EventMediator.Trigger("Refresh", null);
				}
				
			}
		}

	}
}
