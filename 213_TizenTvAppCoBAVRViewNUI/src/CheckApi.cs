/*
 * Static helpers that read device feature flags and vconf keys to decide what the virtual remote
 * may do, plus shared static flags such as IsExit and IsNumberOnly. Support checks query
 * system_info, operator profiles and the foreground app id. The VCONF region writes pad visibility
 * keys and edits a JSON state string stored under db/function-osd/virtualremote_states.
 * SetPadShowVconf depends on ViewTypes.viewType and ViewTypes.realPadType being set beforehand,
 * and reads the stored JSON through GetState before calling EnviromentCheck.SetStates. The power
 * and USB handlers hide the pad and raise an exit event only while IsExit is false.
 */
using System;
using LitJson;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Log.Module.Core;
using Tizen.TV.Security.CA;
using Tizen.TV.Security.CA.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Manager;
using static Tizen.Tv.App.CoBA.VRView.NUI.TypeDef;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    internal class CheckApi
    {
        /// <summary>
        /// ExitByKeys
        /// </summary>
        public static string ExitByKeys = null;
        /// <summary>
        /// IsExit
        /// </summary>
        public static bool IsExit = false;
        /// <summary>
        /// IsNumberOnly
        /// </summary>
        public static bool IsNumberOnly = false;
        /// <summary>
        /// PreviousInputKey
        /// </summary>
        public static string PreviousInputKey = null;
        public static bool IsInputNumbers { get; set; } = true;
        public static bool IsChannelInput { get; set; } = false;
        public static bool IsSettingFirstTimeTts { get; set; } = false;
        public static bool IsLoadingFinished { get; set; } = false;

        public static bool isMhegHbbtvTTXType = false;
        public static bool isSupportEuropeanModel = false;
        public static bool IsFilterInputBoxCreate = false;
        public static bool isSupportDefaultColorMode = false;
        public static bool isLayoutSuppotVoice = false;
        public static bool isAppRunning = false;

        /// <summary>
        /// Reads vconf and logs on every access, so each read gives the current value rather than a
        /// cached one.
        /// </summary>
        public static string CurrentFullAppId
        {
            get
            {
                string currentApp = Vconf.GetString("memory/appfw/current_fullscreen_appid");

                CommLogger.Error("currentApp: " + currentApp);
                return currentApp;
            }
        }

        public static string CurrentPartialAppId
        {
            get
            {
                string currentApp = Vconf.GetString("memory/appfw/current_partial_appid");

                CommLogger.Error("currentApp: " + currentApp);
                return currentApp;
            }
        }

        #region Support Check
        /// <summary>
        /// TVKey Profile Support
        /// </summary>
        public static bool TVKeyAppSupport()
        {
            // Returns true as soon as an installed operator profile with slotId 10 or higher has a
            // TvMode equal to the current one. It returns false when the profile API is missing,
            // the query fails, no profile matches or any exception is thrown. A match first marks
            // the TVKey Home button as disused, then clears that mark if the ESOURCE_APP entry has
            // a non-empty application URL.
            try
            {
                OperatorProfile profile = API.GetOperatorProfile();
                if (profile == null)
                {
                    CommLogger.Error("GetOperatorProfile FAILED.");
                    return false;
                }

                bool res = profile.GetInstalledOperatorProfiles(out var profiles);
                if (res && profiles != null)
                {
                    CommLogger.Error(string.Format("GetInstalledOperatorProfiles profiles count {0}", profiles.Count));
                    foreach (OperatorProfile.OperatorProfileData p in profiles)
                    {
                        // Profiles in low slots are ignored; e.g. slotId 3 is skipped and slotId
                        // 12 is checked.
                        if (p.slotId < 10)
                        {
                            continue;
                        }
                        // The current TvMode is read again for each candidate profile, through a
                        // navigation object that the using block disposes. If that object is null,
                        // curTvMode stays as newly constructed.
                        TvMode curTvMode = new TvMode();
                        using (IServiceNavigation servNav = TVServiceAPI.Instance().CreateServiceNavigation((Profile)1, 0))
                        {
                            if (servNav != null)
                            {
                                servNav.GetTvMode(curTvMode);
                            }
                        }
                        CommLogger.Error(string.Format(" {0} {1}", p.profileType, p.tvMode));
                        if (p.tvMode == curTvMode)
                        {
                            CommLogger.Error("This TVkey profile is currently active.");
                            DisUseKey.IsDisusedBtnTVKeyHome = true;

                            OperatorApplications appType = API.GetOperatorApplications();
                            if (appType == null)
                            {
                                CommLogger.Error("GetOperatorApplications FAILED.");
                                // A profile match still counts as supported when the applications
                                // API is unavailable, and the Home button stays disused.
                                return true;
                            }

                            OperatorApplications.Info info = appType.GetApplicationInfo(OperatorApplications.OperatorAppType.ESOURCE_APP);
                            // The null-conditional check treats a null URL like an empty one, so
                            // only a URL of length 1 or more re-enables the Home button.
                            if (info.applicationURL?.Length > 0)
                            {
                                CommLogger.Error("TVKEY ESOURCE_APP is supported.");
                                DisUseKey.IsDisusedBtnTVKeyHome = false;
                            }
                            return true;
                        }
                    }
                }
                else
                {
                    CommLogger.Error(string.Format("GetInstalledOperatorProfiles failed [{0}/{1}]", res, (profiles != null)));
                    return false;
                }
            }
            catch (DllNotFoundException e)
            {
                CommLogger.Error("TVKey is NOT Supported. " + e.Message);
                return false;
            }
            catch (Exception ex)
            {
                CommLogger.Error("Error: " + ex.Message);
                return false;
            }
            // Reached when profiles were listed but none passed both the slot check and the TvMode
            // check.
            return false;
        }

        public static bool IsNumberOnlyPad()
        {
            // These are the four numeric-only layouts. Both branches set IsNumberOnly, so it
            // always matches the value returned.
            if (ViewTypes.realPadType == ResourceDef.LayoutNumIp || ViewTypes.realPadType == ResourceDef.LayoutNumPin ||
                ViewTypes.realPadType == ResourceDef.LayoutNumZip || ViewTypes.realPadType == ResourceDef.LayoutNumSpin)
            {
                IsNumberOnly = true;
                CommLogger.Error("number only");
                return true;
            }
            else
            {
                IsNumberOnly = false;
                return false;
            }
        }

        public static bool IsContainsDisplayNumber()
        {
            // Null-safe substring match: any launch mode containing display_number returns true.
            if (null != EntryParameters.launch_mode)
            {
                if (EntryParameters.launch_mode.Contains("display_number"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// POWER Changed Event
        /// </summary>
        public static void RegisterPowerEventHandler()
        {
            // The handler is kept in a local and then subscribed to background standby. When the
            // app is not already exiting, it hides the pad through SetPadShowVconf and raises an
            // exit with EXIT_REASON_ETC.
            EventHandler<PowerOffEventArgs> handler = null;
            handler = (sender, args) =>
            {
                CommLogger.Info(string.Format("Poweroff reason is: {0},IsExit {1}", args.Reason, IsExit));
                if (false == IsExit)
                {
                    SetPadShowVconf((int)ResourceDef.VConfState.HIDE);
                    EventMgr.Instance.OnPlayExitEvent(ResourceDef.EXIT_REASON_ETC);
                }
            };
            Deviced.EnteredBackGroundStandby += handler;
        }

        public static void RegisterUsbConnectedEventHandler()
        {
            EventHandler<UsbDeviceActionEventArgs> handler = null;

            handler = (sender, args) =>
            {
                CommLogger.Info(string.Format("UsbConnected is: {0} ,IsExit {1}", args.Action, IsExit));
                // Only a mounted action triggers the exit; other USB actions are logged and
                // ignored.
                if (false == IsExit && args.Action == "mounted")
                {
                    SetPadShowVconf((int)ResourceDef.VConfState.HIDE);
                    EventMgr.Instance.OnPlayExitEvent(ResourceDef.EXIT_REASON_ETC);
                }
            };
            UsbDevice.UsbConnected += handler;
        }
        #endregion

        #region Check Functions:Input/Focus/AppRun/Dep/Volume...
        public static bool IsSupportSecert()
        {
            // Returns true only when the voice-recognize feature flag is on and the signage UI
            // style flag is off.
            CommLogger.Debug();
            /* kantM Hotel TV smart control do not have pause/play key */
            bool isSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/function_osd.support_voice_recognize");
            if (!isSupport)
            {
                CommLogger.Error("kantM Hotel TV smart control do not have pause/play key");
                return false;
            }
            bool isLFD = system_info.GetCustomBoolean("com.quavilor/featureconf/function_osd.use_signage_ui_style");
            if (isLFD)
            {
                CommLogger.Debug("LFD Product");
                return false;
            }
            return true;
        }

        public static bool AppIsRunning()
        {
            // Starts false and becomes true when the foreground app is not "none". It can then be
            // cleared for the configured web app or the ad-suite app. A false result gets a second
            // chance from the last-service fallback below.
            bool @retval = false;
            string fullscreenApp = Vconf.GetString("memory/wrt/most_recent_foreground");
            if (null != fullscreenApp)
            {
                CommLogger.Info(fullscreenApp ?? "");
                // This one app id returns false at once, which also skips the fallback.
                if (fullscreenApp == "IoUE7W2Qpd.VideoCall")
                {
                    CommLogger.Error("Video Call is Running, don't support playback!");
                    return false;
                }
                if (fullscreenApp != "none")
                {
                    @retval = true;
                    /* web app check*/
                    string epopId = system_info.GetCustomString("com.quavilor/featureconf/epop.webid");
                    // With a configured web app id, the downloadable-app database is consulted,
                    // and a matching AppId clears the result. Database errors are logged and leave
                    // the result true.
                    if (null != epopId)
                    {
                        CommLogger.Error("web appid: " + epopId + ", " + fullscreenApp);
                        try
                        {
                            AppDB appDB = new AppDB();
                            DownloadableApp dataRow = appDB.GetDownloadableApp(epopId);
                            if (null != dataRow && dataRow.AppId == fullscreenApp)
                            {
                                @retval = false;
                            }
                        }
                        catch (Exception e)
                        {
                            CommLogger.Error(e.Message ?? "");
                        }
                    }
                    else
                    {
                        // Without a configured web app id, the ad-suite app id stored in vconf
                        // plays the same role.
                        string darAdsuiteApp = Vconf.GetString("db/dar/adsuite/appid");
                        if (null != darAdsuiteApp)
                        {
                            CommLogger.Info("dar_adsuite_appid: " + darAdsuiteApp);
                            if (fullscreenApp == darAdsuiteApp)
                            {
                                @retval = false;
                            }
                        }
                    }
                }
            }
            // Example: the foreground is "none", last_service is "app-source" and
            // last_service_app_booting equals an entry of NativeAppList, so the result becomes
            // true. Any other booting id leaves it false.
            if (@retval == false)
            {
                /* HbbTV, MHEG app has return 'none' */
                string value = Vconf.GetString("memory/volt/last_service");
                CommLogger.Debug("last_service : " + value);
                if (null != value && value == "app-source")
                {
                    string appId = Vconf.GetString("memory/volt/last_service_app_booting");
                    if (null != appId)
                    {
                        CommLogger.Debug("last_service_app_booting : " + appId);
                        for (uint i = 0; i < NativeAppList.Length; i++)
                        {
                            if (appId == NativeAppList[i])
                            {
                                @retval = true;
                                break;
                            }
                        }
                    }
                }
            }

            CommLogger.Error(string.Format("AppIsRunning: {0}", @retval));

            return @retval;
        }

        public static bool CheckDuringPnp()
        {
            //memory/wizard/wizard_mode : PNP_SETUP
            string wizardMode = Vconf.GetString("memory/wizard/wizard_mode");
            // Returns true only when wizard_mode is exactly PNP_SETUP. A missing key counts as not
            // in setup.
            if (null != wizardMode)
            {
                if (wizardMode == "PNP_SETUP")
                {
                    CommLogger.Error("During PNP. Skip to launch 123 or TTS.");
                    return true;
                }
            }
            return false;
        }

        public static bool IsSupportVolumeKey()
        {
            // The result follows ResourceDef.TestVolumeKey directly.
            if (ResourceDef.TestVolumeKey)
                return true;
            else
                return false;
        }
        #endregion

        #region VCONF API
        /// <summary>
        /// state
        /// </summary>
        public static void SetPadShowVconf(int value)
        {
            // The first condition reduces to viewType being NUMBER, OPTION, CHANNEL or SETTING.
            // Those views write number_pad_show and any other view writes virtual_remote_show,
            // both asynchronously. HIDE is replaced by INIT on every virtual_remote_show write,
            // but on number_pad_show only when realPadType is the PIN layout.
            CommLogger.Error(string.Format("{0}", value));
            //[BPI Menu] Setting、Option、channel Menu not called VConf(memory/function-osd/virtual_remote_show)
            if (!(ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_NUMBER &&
                ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_OPTION &&
                ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_CHANNEL) ||
                ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_SETTING)
            {
                if (ViewTypes.realPadType == ResourceDef.LayoutNumPin && value == (int)ResourceDef.VConfState.HIDE)
                {
                    value = (int)ResourceDef.VConfState.INIT;
                }
                Vconf.SetIntAsync("memory/function-osd/number_pad_show", value);
            }
            else
            {
                if (value == (int)ResourceDef.VConfState.HIDE)
                {
                    value = (int)ResourceDef.VConfState.INIT;
                }
                Vconf.SetIntAsync("memory/function-osd/virtual_remote_show", value);
            }

            // The pad type falls back to EntryParameters.type when realPadType is null or empty.
            string type = ViewTypes.realPadType;
            if (string.IsNullOrEmpty(type))
            {
                type = EntryParameters.type;
            }
            string numpadType;
            // numpadType starts as the stored "type" entry, or "none" when the JSON string or the
            // key is missing.
            GetState("type", out numpadType);
            // value is tested after any HIDE-to-INIT replacement above.
            if (value == (int)ResourceDef.VConfState.SHOW)
            {
                // The stored type is replaced only for a NUMBER view whose layout is not
                // numeric-only, or for an OPTION or SETTING view. For example, a NUMBER view with
                // the PIN layout keeps the stored type.
                if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER && ViewTypes.realPadType != ResourceDef.LayoutNumIp && ViewTypes.realPadType != ResourceDef.LayoutNumPin && ViewTypes.realPadType != ResourceDef.LayoutNumSpin && ViewTypes.realPadType != ResourceDef.LayoutNumZip ||
                ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION || ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_SETTING)
                {
                    //set state json {"type": "option"}
                    if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER)
                    {
                        numpadType = "number";
                    }
                    else if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION)
                    {
                        numpadType = "option";
                    }
                    else if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_SETTING)
                    {
                        numpadType = "setting";
                    }
                }
                EnviromentCheck.SetStates(type, "show", numpadType);
            }
            else
            {
                EnviromentCheck.SetStates(type, "hide", numpadType);
            }
        }

        /// <summary>
        /// Parses the whole state JSON on each call. value defaults to "none", and the method
        /// returns true only when the string exists and contains the key.
        /// </summary>
        public static bool GetState(string id, out string value)
        {
            CommLogger.Info("get last memory");
            value = "none";
            string jsonStr = Vconf.GetString("db/function-osd/virtualremote_states");
            if (null == jsonStr)
            {
                CommLogger.Info("states is null!");
                return false;
            }
            CommLogger.Info("states: " + jsonStr);

            JsonData jsonObj = JsonMapper.ToObject(jsonStr);

            if (null != jsonObj)
            {
                if (jsonObj.ContainsKey(id))
                {
                    value = (string)jsonObj[id];
                    CommLogger.Info("get " + id + ": " + value);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes "none" for an existing key, which is the same as GetState's default. The store is
        /// left untouched when the string or the key is absent. isAsync chooses SetStringAsync or
        /// the blocking SetString.
        /// </summary>
        public static void ClearState(string id, bool isAsync = true)
        {
            CommLogger.Info("clear last memory");
            string jsonStr = Vconf.GetString("db/function-osd/virtualremote_states");
            if (null == jsonStr)
            {
                return;
            }
            JsonData jsonObj = JsonMapper.ToObject(jsonStr);

            if (null != jsonObj)
            {
                if (jsonObj.ContainsKey(id))
                {
                    jsonObj[id] = "none";
                    jsonStr = jsonObj.ToString();
                    CommLogger.Info("cleared states: " + jsonStr);
                    if (isAsync)
                    {
                        Vconf.SetStringAsync("db/function-osd/virtualremote_states", jsonStr);
                    }
                    else
                    {
                        Vconf.SetString("db/function-osd/virtualremote_states", jsonStr);
                    }
                }
            }
        }

        /// <summary>
        /// Both outputs start at INIT. A failed first read returns before the second key is read,
        /// so value1 then stays INIT. Failures are only logged.
        /// </summary>
        public static void GetPadState(out int value, out int value1)
        {
            value = (int)ResourceDef.VConfState.INIT;
            value1 = (int)ResourceDef.VConfState.INIT;
            int retSet = Vconf.GetInt("memory/function-osd/number_pad_show", out value);
            if (retSet != 0)
            {
                CommLogger.Error(string.Format("Get Error Vconf, memory/function-osd/number_pad_show: {0}", retSet));
                return;
            }

            retSet = Vconf.GetInt("memory/function-osd/virtual_remote_show", out value1);
            if (retSet != 0)
            {
                CommLogger.Error(string.Format("Get Error Vconf, memory/function-osd/virtual_remote_show: {0}", retSet));
                return;
            }
        }

        /// <summary>
        /// SetPositionVconf
        /// </summary>
        public static void SetPositionVconf(Direction dir)
        {
            CommLogger.Debug(string.Format("========= SET DIR: {0} ======================", dir));
            // Stores the direction as its integer enum value.
            Vconf.SetIntAsync("db/functionosd/position", (int)dir);
        }
        #endregion

        public static bool IsSupportPvrRedordings()
        {
            bool bSupportRecordings = system_info.GetCustomBoolean("com.quavilor/featureconf/pvr.pvr_support");

            CommLogger.Error(string.Format("bSupportRecordings: {0}", bSupportRecordings));
            return bSupportRecordings;
        }

        /// <summary>
        /// CheckFocusedApp
        /// </summary>
        public static bool CheckFocusedApp(string appName)
        {
            // Checks the fullscreen app id first and the partial app id second. Each property
            // access does its own vconf read.
            if (appName == CurrentFullAppId)
            {
                return true;
            }
            else if (appName == CurrentPartialAppId)
            {
                return true;
            }
            return false;
        }

        public static KeyPadCheck.SCColorType GetScType()
        {
            // Example: sc_type 8 gives EColor_Black, while sc_type 3 falls to EColor_White, as
            // does any value outside the five listed.
            int sc_type = TVProductCheck.GetSCTypeValue();
            CommLogger.Error(string.Format("sc_type: {0}", sc_type));
            if (1 == sc_type
                || 8 == sc_type
                || 10 == sc_type
                || 11 == sc_type
                || 14 == sc_type)
            {
                return KeyPadCheck.SCColorType.EColor_Black;
            }
            else
            {
                return KeyPadCheck.SCColorType.EColor_White;
            }
        }

        public static bool IsNeedPreload()
        {
            // Sizes 0, 1 and 5 turn preloading off; e.g. size 2 returns true.
            int size = system_info.GetCustomInt("com.quavilor/featureconf/ddr_memory_size");
            CommLogger.Error(string.Format("DDR Size: {0}", size));
            if (0 == size
                || 5 == size
                || 1 == size)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool IsFactoryReset()
        {
            // Example: a stored count of 2 and a vconf count of 3 returns true and saves 3, so the
            // next call sees 3 > 3 fail and returns false. A nonzero vconf return also gives
            // false.
            int curValue = LaunchCountMemory.GetResetCount();
            int retValue = Vconf.GetInt("db/factory/factory_reset_count", out int vcValue);
            if (retValue == 0 && vcValue > curValue)
            {
                CommLogger.Error(string.Format("vconf Factory count: {0}, file factory count: {1}", vcValue, curValue));
                LaunchCountMemory.SetResetCount(vcValue);
                return true;
            }
            return false;
        }

        public static int GetChannelDigitCount()
        {
            // Returned as read, with no range check.
            int DigitCount = system_info.GetCustomInt("com.quavilor/featureconf/broadcasting.bpapputil.channel_digit_count");
            return DigitCount;
        }

        public static void SetTvviewVconf(string type)
        {
            Vconf.SetStringAsync("memory/tv-viewer/more_key_option_type", type);
        }

        public static string GetNetWorkType()
        {
            return Vconf.GetString("db/menu/network/network_type");
        }

        public static int GetNetWorkStatus()
        {
            // A nonzero return is only logged; status is returned either way.
            int ret = Vconf.GetInt("memory/dnet/status", out int status);
            if (ret != 0)
            {
                CommLogger.Debug("[VCONF] memory/dnet/status failed.[VCONF]");
            }
            return status;
        }

        public static string GetFileType(ViewTypes.ViewType type)
        {
            // Maps the passed type to its resource file name. Any view other than SETTING, OPTION
            // or NUMBER gives an empty string.
            CommLogger.Info(string.Format("View Type: {0}", ViewTypes.viewType));
            if (type == ViewTypes.ViewType.E_VIEW_SETTING)
            {
                return ResourceDef.FILE_SETTING;
            }
            else if (type == ViewTypes.ViewType.E_VIEW_OPTION)
            {
                return ResourceDef.FILE_OPTION;
            }
            else if (type == ViewTypes.ViewType.E_VIEW_NUMBER)
            {
                return ResourceDef.FILE_NUMBER;
            }
            else
            {
                return "";
            }
        }

        #region Private Member
        private static bool isFirstLaunch = true;
        /// <summary>
        /// App ids accepted by the last-service fallback in AppIsRunning, compared by exact string
        /// equality.
        /// </summary>
        private static readonly string[] NativeAppList = new string[] { "org.tizen.netflix-app", "org.tizen.primevideo", "org.tizen.browser" };
        #endregion
    }
}
