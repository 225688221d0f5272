/*
 * Gives the rest of the app one shared object for reading device capabilities and for reading,
 * writing or watching system settings. Capability flags are read once from feature configuration
 * when the lazily created instance is built. After that they are served from a dictionary, so
 * later changes to that configuration are not seen. Settings go through VconfUtil by key: getters
 * log a failure and substitute a fixed default, setters log failures without throwing, and the
 * Set...Callback methods register change handlers. The mirroring methods combine the capability
 * flags with the standby and remote workspace settings to decide whether to write the start or the
 * stop state.
 */
using System;
using System.Collections.Generic;
using static com.quavilor.tv.sybezo.EnlargeHelper;
using Tizen.TV.Service.Settings;
using System.Diagnostics;
using System.Threading;

namespace com.quavilor.tv.sybezo
{
    public class SystemConfigUtil
    {
        private static SystemConfigUtil instance;

        /// <summary>
        /// Capability flags keyed by feature, filled once in the constructor and only read
        /// afterwards; a feature not added there is reported as unsupported by
        /// GetDeviceFeatureSupport.
        /// </summary>
        private Dictionary<DeviceFeature, bool> values;

		// FMS Define
		static readonly string keyHotelTvSupport = "com.quavilor/featureconf/product.b2b_option_support";				// FMS - Hotel TV
		static readonly string keySmartMonitorSupport = "com.quavilor/featureconf/product.smart_monitor_feature_support";// FMS - Smart Monitor
		static readonly string keyOdysseyArkSupport = "com.quavilor/featureconf/product.is_game_screen_monitor";			// FMS - Odyssey Ark
		static readonly string keyProjectFeatureSupport = "com.quavilor/featureconf/projector_feature_support";		// FMS -Project(Screen)
		/// <summary>
		/// Read as an integer; the constructor treats any value of 2 or more as IS_WALL_TV.
		/// </summary>
		static readonly string keyTheWallVersion = "com.quavilor/featureconf/the_wall_version";						// FMS - The Wall
		/// <summary>
		/// Read as an integer; only the exact value 4 sets IS_LFD.
		/// </summary>
		static readonly string keyProductType = "com.quavilor/featureconf/product.product_type";						// FMS - LFD
		static readonly string keyRemovableRfTunerSupport = "com.quavilor/featureconf/broadcast.removable_rf_tuner_support"; // Mobile screen
		static readonly string keyBizTvP2PDiscovering = "com.quavilor/featureconf/remoteaccess.biztv_need_p2p_discovering"; // FMS - biz_tv need to running mirroring always accessing the Wi-Fi p2p discover
		static readonly string keyWorkmodeSupport = "com.quavilor/featureconf/workmode.support";						// FMS - Work Mode
		static readonly string keyUSBTypecDpAltMode = "com.quavilor/featureconf/product.usb_typec_dp_alt_mode_support"; // FMS - if true : USB_C_DP_ALT

		// Vconf Define
		static readonly string keyVconfRemoveworkspceState = "memory/remoteworkspace/state";
		static readonly string keyVconfTVName = "db/menu/network/devicename/tv_name";
		/// <summary>
		/// Read as an int where 0 means standby is off; SetMirroringCheckAlways and
		/// StartMirroringWhenResume only start mirroring when they read 0 here.
		/// </summary>
		static readonly string keyVconfScreenMirroringStandby = "db/menu/system/security/screen_mirroring_standby"; // 스크린미러링 항시대기 모드
		static readonly string keyVconfLastService = "memory/volt/last_service";			// context
		static readonly string keyVconfLastServiceAppBooting = "memory/volt/last_service_app_booting";	// context-appbooting
		static readonly string keyVconfCurrentSource = "memory/eden/source/current_source";		// current source
		static readonly string keyVconfTouchEnabled = "db/menu/system/touch_control/touch_enable";       // Touch control setting
		static readonly string keyVconfTTS = "db/setting/accessibility/tts";	// Accessibility TTS
		static readonly string keyVconfLanguageCode = "db/menu_widget/language";	// Languages Code
		static readonly string keyVconfRefreshMenu = "db/menu/refresh_menu";
		static readonly string keyVconfMousePointerSize = "db/menu/system/mouse-pointer-size";	// 커서사이즈 설정
		static readonly string keyVconfEnlarge = "db/menu/system/accessibility/focuszoom";	// 확대

		/// <summary>
		/// Guards the first creation of the instance in Instance.
		/// </summary>
		private static readonly object _lock = new object();

		public static SystemConfigUtil Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lock)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited, and a second construction would
                        // re-read every flag into a separate object.
                        if (instance == null)
                        {
                            instance = new SystemConfigUtil();
                        }
                    }
                }
                return instance;
            }
        }

		/// <summary>
		/// Private so that Instance is the only way to get an object; all ten capability flags are
		/// read here, so feature configuration is queried only on first access to Instance.
		/// </summary>
		private SystemConfigUtil()
		{
			this.values = new Dictionary<DeviceFeature, bool>();

			bool bValue;

			// Return values of GetFMSKeyValue are ignored: on a failed read the out value is its
			// default, false here or 0 for the integer reads, so the feature is stored as
			// unsupported.
			SystemInfoUtil.GetFMSKeyValue(keyHotelTvSupport, out bValue);
			this.values.Add(DeviceFeature.IS_HOTEL_TV, bValue);

			SystemInfoUtil.GetFMSKeyValue(keySmartMonitorSupport, out bValue);
			this.values.Add(DeviceFeature.IS_SMART_MONITOR, bValue);

			SystemInfoUtil.GetFMSKeyValue(keyOdysseyArkSupport, out bValue);
			this.values.Add(DeviceFeature.IS_ODYSSEY_ARK, bValue);

			SystemInfoUtil.GetFMSKeyValue(keyProjectFeatureSupport, out bValue);
			this.values.Add(DeviceFeature.IS_PROJECTOR, bValue);

			SystemInfoUtil.GetFMSKeyValue(keyRemovableRfTunerSupport, out bValue);
			// IS_SCREEN takes its value from the removable RF tuner key, not from a key of its own
			// name.
			this.values.Add(DeviceFeature.IS_SCREEN, bValue);


			int iValue;

			SystemInfoUtil.GetFMSKeyValue(keyTheWallVersion, out iValue);
			// Example: a version of 2 or 3 gives true, while 1 or a failed read (0) gives false.
			this.values.Add(DeviceFeature.IS_WALL_TV, iValue >= 2);

			SystemInfoUtil.GetFMSKeyValue(keyProductType, out iValue);
			// Example: a product type of 4 gives true, while 3, 5 or a failed read (0) gives
			// false.
			this.values.Add(DeviceFeature.IS_LFD, iValue == 4);

			SystemInfoUtil.GetFMSKeyValue(keyBizTvP2PDiscovering, out bValue);
			this.values.Add(DeviceFeature.IS_BIZ_TV_NEED_P2P_DISCOVERING, bValue);

			SystemInfoUtil.GetFMSKeyValue(keyWorkmodeSupport, out bValue);
			this.values.Add(DeviceFeature.IS_WORKMODE_SUPPORT, bValue);

			SystemInfoUtil.GetFMSKeyValue(keyUSBTypecDpAltMode, out bValue);
			this.values.Add(DeviceFeature.IS_USB_C_DP_ALT_SUPPORT, bValue);
		}

        /// <summary>
        /// Returns the cached flag; a name not added in the constructor is logged and reported as
        /// false rather than throwing a KeyNotFoundException.
        /// </summary>
        public bool GetDeviceFeatureSupport(DeviceFeature name)
        {
            if (!values.ContainsKey(name))
            {
                Logger.Error(String.Format("GetDeviceFeatureSupport {0} is error", name));
                return false;
            }

            return values[name];
        }

        public string GetDeviceName()
        {
            // Success is judged by a null result rather than a return value; a null name is logged
            // and returned as an empty string, so callers never receive null.
            VconfUtil.GetVconfValue(keyVconfTVName, out string deviceNameStr);
            if (deviceNameStr == null)
            {
                Logger.Error("Faild get voconf " + keyVconfTVName);
                return "";
            }
            Logger.Debug("Get TV name :  " + deviceNameStr);
            return deviceNameStr;
        }

        // 원격 조작 상태 설정
        public void SetRemoteWorkspaceState(RaMirroringState state)
        {
            Logger.Debug(String.Format("SetRemoteWorkspaceState state {0}", state));
            // The enum is written as its int value; a failed write is only logged, so callers
            // cannot tell that the state was not stored.
            bool ret = VconfUtil.SetVconfValue(keyVconfRemoveworkspceState, (int)state);
            if (ret == false)
            {
                Logger.Error("Faild set voconf " + keyVconfRemoveworkspceState);
            }
        }

        public void GetRemoteWorkspaceState(out int pIsOn)
        {
            bool ret = VconfUtil.GetVconfValue(keyVconfRemoveworkspceState, out pIsOn);
            if (ret == false)
            {
                Logger.Error("Faild get vconf " + keyVconfRemoveworkspceState);
                // On a failed read the state is reported as 0.
                pIsOn = 0;
            }
            Logger.Debug(String.Format("GetRemoteWorkspaceState : {0}", pIsOn));
        }

        public void GetAlwaysScreenMirroring(out int pIsOn)
        {
            bool ret = VconfUtil.GetVconfValue(keyVconfScreenMirroringStandby, out pIsOn);
            if (ret == false)
            {
                Logger.Error("Faild get vconf " + keyVconfScreenMirroringStandby);
                // A failed read gives 0, which the mirroring methods treat as standby being off.
                pIsOn = 0;
            }
            Logger.Debug(String.Format("GetAlwaysScreenMirroring : {0}", pIsOn));
        }

        public void GetStateOfTTS(out bool isOn)
        {
            bool ret = VconfUtil.GetVconfValue(keyVconfTTS, out isOn);
            if (ret == false)
            {
                Logger.Error("Faild get vconf " + keyVconfTTS);
                // A failed read reports TTS as off, which keeps TTSController silent.
                isOn = false;
            }
            Logger.Debug(String.Format("get vconf : {0}", isOn));
        }


	/// <summary>
	/// get system locale language code
	/// </summary>
	public void GetLanguageCode(out string languageCode)
	{
		VconfUtil.GetVconfValue(keyVconfLanguageCode, out languageCode);
		// On failure languageCode stays null, so callers must handle a null code.
		if (languageCode == null)
		{
			Logger.Error("Faild get vconf " + keyVconfLanguageCode);
			languageCode = null;
		}

		Logger.Debug("get vconf : " + languageCode);
	}

	/// <summary>
	/// 마우스 포인터 크기 조회
	/// </summary>
	/// <param name="pIsOn">1(Small), 2(Middle), 3(Large)</param>
	public void GetMousePointerSize(out int pIsOn)
	{
		bool ret = VconfUtil.GetVconfValue(keyVconfMousePointerSize, out pIsOn);
		if (ret == false)
		{
			Logger.Error("Faild get vconf " + keyVconfMousePointerSize);
			// A failed read falls back to 1, the smallest of the sizes listed above.
			pIsOn = 1;
		}
		Logger.Debug(String.Format("GetMousePointerSize : {0}", pIsOn));
	}

	/// <summary>
	/// 확대기능 여부
	/// </summary>
	/// <param name="EnlargeState">0(off),1(on)</param>
	public void GetEnlargeState(out int EnlargeState)
	{
		bool ret = VconfUtil.GetVconfValue(keyVconfEnlarge, out EnlargeState);
		if (ret == false)
		{
			Logger.Error("Faild get vconf " + keyVconfEnlarge);
			// A failed read reports the feature as off (0).
			EnlargeState = 0;
		}
		Logger.Debug(String.Format("GetEnlargeState : {0}", EnlargeState));
	}

	/// <summary>
	/// Writes two values in turn; the second write is attempted even if the first fails, and
	/// neither failure reaches the caller.
	/// </summary>
	public void SetLastService()
		{
			bool ret = VconfUtil.SetVconfValue(keyVconfLastService, "app-source");
			if (ret == false)
			{
				Logger.Error("Vconf.SetString " + keyVconfLastService + " is error");
			}

			ret = VconfUtil.SetVconfValue(keyVconfLastServiceAppBooting, "com.quavilor.tv.coba.pconscreen");
			if (ret == false)
			{
				Logger.Error("Vconf.SetString " + keyVconfLastServiceAppBooting + " is error");
			}
		}

		public void SetCurrentSource()
		{
			// The value written is a JSON object string naming the source type.
			bool ret = VconfUtil.SetVconfValue(keyVconfCurrentSource, "{\"source_type\":\"remoteworkspace\"}");
			if (ret == false)
			{
				Logger.Error("Vconf.SetString " + keyVconfCurrentSource + " is error");
			}
		}

		/// <summary>
		/// Registers func with VconfUtil for changes of the TV name key; the other Set...Callback
		/// methods below do the same, each for its own key.
		/// </summary>
		public void SetDeviceNameChangedCallback(Action<IntPtr, IntPtr> func, IntPtr data)
        {
			Logger.Debug("SetDeviceNameChangedCallback");
			VconfUtil.AddVconfChangedCallback(keyVconfTVName, func, IntPtr.Zero);
        }

        public void SetMirroringChangedCallback(Action<IntPtr, IntPtr> func, IntPtr data)
        {
			Logger.Debug("SetMirroringChangedCallback");
			VconfUtil.AddVconfChangedCallback(keyVconfScreenMirroringStandby, func, IntPtr.Zero);
		}

        public void SetRAStateChangedCallback(Action<IntPtr, IntPtr> func, IntPtr data)
        {
			Logger.Debug("SetRAStateChangedCallback");
			VconfUtil.AddVconfChangedCallback(keyVconfRemoveworkspceState, func, IntPtr.Zero);
		}

        public void SetTouchStateChangedCallback(Action<IntPtr, IntPtr> func, IntPtr data)
        {
			Logger.Debug("SetTouchStateChangedCallback");
			VconfUtil.AddVconfChangedCallback(keyVconfTouchEnabled, func, IntPtr.Zero);
		}

		/// <summary>
		/// 마우스 포인터 크기 설정
		/// </summary>
		/// <param name="func">1(Small), 2(Middle), 3(Large)</param>
		public void SetMousePointerSizeCallback(Action<IntPtr, IntPtr> func, IntPtr data)
		{
			Logger.Debug("SetMousePointerSizeCallback");
			VconfUtil.AddVconfChangedCallback(keyVconfMousePointerSize, func, IntPtr.Zero);
		}

		/// <summary>
		/// 확대기능 여부
		/// </summary>
		/// <param name="func">0(off),1(on)</param>
		public void SetEnlargeCallback(Action<IntPtr, IntPtr> func, IntPtr data)
		{
			Logger.Debug("SetEnlargeCallback");
			VconfUtil.AddVconfChangedCallback(keyVconfEnlarge, func, IntPtr.Zero);
		}

		public void SetDisableMenu(bool isDisable)
        {
			Logger.Debug(String.Format("SetDisableMenu : {0}", isDisable));
			// Clears every item this package disabled earlier, so each call replaces the previous
			// set rather than adding to it; with isDisable false the menu ends up fully
			// re-enabled.
			Settings.RemoveDisabledItemsByAppname(ResourceSybeZo.PACKAGE_ID);
			if (isDisable)
            {
				string[] items = { "picturesize", "pip", "setup", "broadcasting" };
				// Disables these four menu items under this package's ID.
				Settings.DisableItemsByList(items, items.Length, ResourceSybeZo.PACKAGE_ID);
			}
			// need refresh or not
			bool ret = VconfUtil.SetVconfValue(keyVconfRefreshMenu, 1);
			// The refresh value 1 is written on both paths, so the menu is asked to refresh after
			// enabling as well as after disabling.
			if (ret == false)
			{
				Logger.Error("Vconf.SetInt " + keyVconfRefreshMenu + " is error");
			}
		}

		/// <summary>
		/// 보드 상태에 따라 Mirroring 상태를 변경한다.
		/// </summary>
		public void SetMirroringCheckAlways()
        {
			// Acts only on IS_LFD devices and does nothing otherwise.
			if (GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
			{
				GetAlwaysScreenMirroring(out int isOn);
				// Standby off (0) starts mirroring and any other value stops it; for example, a
				// standby value of 1 writes RA_MIRRORING_STOP.
				if (isOn == 0)
				{
					Logger.Debug("AlwaysMirroring is off, Start mirroring");
					SetRemoteWorkspaceState(RaMirroringState.RA_MIRRORING_START);
				}
				else
				{
					Logger.Debug("AlwaysMirroring is on, Stop mirroring");
					SetRemoteWorkspaceState(RaMirroringState.RA_MIRRORING_STOP);
				}
			}
		}

		/// <summary>
		/// Mirorring의 상태를 보드에 따라 다르게 체크하고 필요하면 Mirroring을 시작한다.
		/// </summary>
		public void StartMirroringWhenResume()
        {
			// Returns without any change unless at least one of IS_HOTEL_TV,
			// IS_BIZ_TV_NEED_P2P_DISCOVERING or IS_LFD is set.
			if (!GetDeviceFeatureSupport(DeviceFeature.IS_HOTEL_TV) && !GetDeviceFeatureSupport(DeviceFeature.IS_BIZ_TV_NEED_P2P_DISCOVERING) && !GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
				return;

			GetAlwaysScreenMirroring(out int isOn);
			if (isOn == 0)
			{
				GetRemoteWorkspaceState(out int vconfRa);			
				Logger.Debug(String.Format("RemoteWorkspaceState vconf is changed {0}", vconfRa));
				// Starts only when standby is off and the stored state reads 0, so a state already
				// stored as nonzero is left alone; a failed read of either value counts as 0.
				if (vconfRa == 0)
				{
					SetRemoteWorkspaceState(RaMirroringState.RA_MIRRORING_START);
					Logger.Debug("SetRemoteWorkspaceState RA_MIRRORING_START");
				}
			}
		}

		/// <summary>
		/// StartMirroring 호출하는 위치에 따라 보드 상태에 따라 Mirroring 여부를 체크하는 함수를 다르게 호출하도록 함.
		/// </summary>
		public void StartMirroring(bool isResume)
        {
			Logger.Debug(String.Format("StartMirroring : {0}", isResume));
			if (isResume)
			{
				// On resume, hotel or P2P-discovering devices start unconditionally; the LFD
				// branch is reached only when neither of those flags is set, and there the standby
				// setting decides through SetMirroringCheckAlways.
				if (GetDeviceFeatureSupport(DeviceFeature.IS_HOTEL_TV) || GetDeviceFeatureSupport(DeviceFeature.IS_BIZ_TV_NEED_P2P_DISCOVERING))
				{
					SetRemoteWorkspaceState(RaMirroringState.RA_MIRRORING_START);
				}
                else if (GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
                {
					SetMirroringCheckAlways();
				}
			}
			else //pause
            {
				// On pause, a device with any of the three flags stops mirroring; other devices
				// leave the state untouched.
				if (GetDeviceFeatureSupport(DeviceFeature.IS_HOTEL_TV) || GetDeviceFeatureSupport(DeviceFeature.IS_BIZ_TV_NEED_P2P_DISCOVERING) || GetDeviceFeatureSupport(DeviceFeature.IS_LFD))
				{
					SetRemoteWorkspaceState(RaMirroringState.RA_MIRRORING_STOP);
				}
			}
		}

		/// <summary>
		/// Reports touch as disabled when the setting cannot be read.
		/// </summary>
		public bool IsTouchEnabled()
		{
			bool ret = VconfUtil.GetVconfValue(keyVconfTouchEnabled, out bool isOn);
			if (ret == false)
			{
				Logger.Error("Faild get vconf " + keyVconfTouchEnabled);
				isOn = false;
			}
			Logger.Debug(String.Format("get vconf : {0}", isOn));
			return isOn;
		}
	}
}
