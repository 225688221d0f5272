/*
 * Keeps device settings for the home screen in one shared instance: it reads platform
 * configuration keys (vconf) on demand, caches them, and reacts to their change notifications by
 * refreshing the caches and scheduling data fetches. Init must run first. It fills vconfDict with
 * each key's value type, storage path and change handler, then subscribes those handlers and a set
 * of network events. Property getters go through getVconfValue, which reads a key only while its
 * cached value is null, and the change handlers call updateVconfValue to overwrite that cache
 * before acting. The values taken from the MSO config JSON, the channel lists and the timer-driven
 * refetches all build on these caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Collections.Concurrent;
using ContentsBrowser.Common;
using Tizen.Applications;
using static Tizen.Applications.PackageManager;
using Newtonsoft.Json;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Information;
using Tizen.TV.System.Config;
using Tizen.TV.Device.Terms;
using Tizen.TV.System;
using System.Timers;
using System.Collections;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace ContentsBrowser
{
    public class DeviceInfo
    {
        public struct ConfigData
        {
            public string splash_url;
            public string tarGroupTag;
        }

        /// <summary>
        /// Selects which Vconf getter updateVconfValue calls for a key. TERMS has no case in that
        /// switch, so a key declared with it would never get a value from that method; no entry in
        /// InitKeyChange uses TERMS.
        /// </summary>
        public enum VconfGetType
        {
            STRING,
            INT,
            BOOL,
            DOUBLE,
            TERMS
        }

        private string infolinkVer;
        /// <summary>
        /// Milliseconds since the Unix epoch (UTC) at the moment InitLaunchTime ran; 0 until then.
        /// </summary>
        public static long launched_at = 0L;
        /// <summary>
        /// Created during static initialisation, so the constructor's Init call runs the first time
        /// the class is touched; Instance returns this object.
        /// </summary>
        private static DeviceInfo instance = new DeviceInfo();
        public static Dictionary<string, string> ChannelMap = null;
        public static bool bChannelMapExist = false;
        public static string targetgrouptag = "";
        public static bool channelResetFlag = false;
        public static string onNowGroupTag = String.Empty;

        private string firmcode = null;
        private string localSet = null;
        private string lineupID;
        private string headendID;
        private string deviceType;
        /// <summary>
        /// -1 marks a value not yet derived from MsoConfig; the SourceId and ETvSource getters
        /// derive again while their field still holds -1.
        /// </summary>
        private int sourceId = -1;
        private int eTvSource = -1;
        /// <summary>
        /// Parsed form of the msoConfig key; null means the MsoConfig getter parses the cached
        /// string on its next read.
        /// </summary>
        private SafeJsonElement jsonMsoConfig = null;
        /// <summary>
        /// Set only after every Init step has returned; Init tests it both before and after taking
        /// initLock.
        /// </summary>
        private bool isInitFinish = false;
        private string ppallwoview;
        private string viewingAgree;
        private string guid;
        /// <summary>
        /// Delay in ms handed to the language-change timer; it grows by 5000 per change up to 60000
        /// and is reset to 0 by SetLangChangeDefaultTimer.
        /// </summary>
        private uint nLangChangeDelayTimer = 0;
        /// <summary>
        /// True from a language change until the delayed tick for that change runs.
        /// </summary>
        public bool bWaitLangChanged = false;
        /// <summary>
        /// Maps a logical key name to its vconf path, value type, change handler and cached value;
        /// filled once by InitKeyChange and used by getVconfValue and updateVconfValue.
        /// </summary>
        private Dictionary<string, VconfInfo> vconfDict = new Dictionary<string, VconfInfo>();
        /// <summary>
        /// Guards the SSO refetch timer so that a burst of login-status changes schedules only one
        /// refetch; ReFectchHomeData clears it.
        /// </summary>
        private bool ssoLoginStatusChangeIsCalled = false;
        /// <summary>
        /// Taken from the size of the last list fetched by GetChannelListData and zeroed by
        /// ClearChannelList.
        /// </summary>
        private int channelListCount = 0;
        /// <summary>
        /// Raw channel entries from the tuner wrapper, either channel numbers or source ids
        /// depending on the country; ChannelList and SourceIdList are rebuilt from it.
        /// </summary>
        private List<string> channelInfoData = new List<string>();
        IList<string> channelList = new List<string>();
        IList<int> sourceIdList = new List<int>();
        private object initLock = new object();
        /// <summary>
        /// 0 here and -1 in the two fields below are the not-yet-read markers for ProductYear,
        /// EnforceLogin and AccountDefaultDisclaimeragree; if the platform itself reports that
        /// marker value, the getter reads again on every access.
        /// </summary>
        private int productYear = 0;
        private int enforceLogin = -1;
        private int accountDefaultDisclaimeragree = -1;

        /// <summary>
        /// Public, so any extra object made with it runs its own Init with its own dictionary and
        /// subscriptions; the shared object is the one kept in instance.
        /// </summary>
        public DeviceInfo()
        {
            Init();
        }

        public static DeviceInfo Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// member is filled in by the compiler with the calling member's name and is used only in
        /// the log line.
        /// </summary>
        public void Init([CallerMemberName]string member = "")
        {
            FSLogger.InfoC("[CBHome] Caller = " + member + ", Init in");
            using (new CheckDeadlock("Init", "Init"))
            {
                // Double-checked: the unlocked test skips the lock once setup is done, and the
                // second test inside the lock stops a thread that waited on the lock from
                // repeating the setup.
                if (false == isInitFinish)
                {
                    FSLogger.InfoC("[CBHome] initLock wait");
                    lock (initLock)
                    {
                        FSLogger.InfoC("[CBHome] initLock get");
                        if (false == isInitFinish)
                        {
                            FSLogger.InfoC("[CBHome] " + "device info init start");
                            // Restarts the language-change delay series at 0 and clears the wait
                            // flag.
                            SetLangChangeDefaultTimer();
                            // InitKeyChange must fill vconfDict before AddKeyNotify walks it; in
                            // the other order no change handler would be registered.
                            InitKeyChange();
                            AddKeyNotify();
                            AddNetworkChangedCB();
                            InitLaunchTime();
                            // Set last, so a throw in any step above leaves it false and a later
                            // Init call reaches the steps again.
                            isInitFinish = true;
                        }
                    }
                    FSLogger.InfoC("[CBHome] initLock release");
                }
            }
            FSLogger.InfoC("[CBHome] Init out");
        }
        /// <summary>
        /// Detaches only the six network event handlers; the vconf change notifications added by
        /// AddKeyNotify stay registered.
        /// </summary>
        public void UnregisterEvent()
        {
            FSLogger.InfoC("[CBHome] Dispose in");
            RemoveNetworkChangedCB();
            FSLogger.InfoC("[CBHome] Dispose out");
            return;
        }
        /// <summary>
        /// Stores the current UTC time as whole milliseconds since 1970-01-01. DateTime ticks are
        /// 100 ns, so dividing the tick difference by 10*1000 gives milliseconds: one second is
        /// 10,000,000 ticks, which becomes 1000.
        /// </summary>
        void InitLaunchTime()
        {
            DateTime origi = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime date2suku = DateTime.Now;
            date2suku = date2suku.ToUniversalTime();   // GMT時間に変換
            long date2 = date2suku.Ticks;
            // The epoch value is already of UTC kind, so this conversion leaves it unchanged.
            origi = origi.ToUniversalTime();

            launched_at = (date2 - origi.Ticks) / (10 * 1000);
            FSLogger.InfoC($"[CBHome] init end launched_at = {launched_at}");
        }

        /// <summary>
        /// Subscribes each dictionary entry that has both a vconf path and a handler.
        /// infolinkVersion and targetGroupTag have no handler, so once read their cached values are
        /// not refreshed by notifications.
        /// </summary>
        private void AddKeyNotify()
        {
            foreach (string key in vconfDict.Keys)
            {
                if (vconfDict[key].vconfString != "" && null != vconfDict[key].onProcess)
                {
                    // IntPtr.Zero is passed as user data, so each handler receives zero in its
                    // userData argument.
                    Vconf.NotifyKeyChanged(vconfDict[key].vconfString, vconfDict[key].onProcess, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Registers every key the class reads. Each VconfInfo gets the value type, the vconf path
        /// and the handler called on change; the fourth argument is the starting cached value,
        /// which is null for every entry except numberOfVirtualServices, so those are read lazily
        /// on first access.
        /// </summary>
        void InitKeyChange()
        {
            FSLogger.InfoC("[CBHome] [" + CBRelease.VERSION + "]");

            vconfDict.Add("countryCode", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_COMSS_COUNTRYCODE, OnCountryCodeChange, null, null));
            vconfDict.Add("langCode", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_MENU_WIDGET_LANGUAGE, OnLangCodeChange, null, null));
            // The TV Plus status is read now so that OnTVPlusStatusChange has a real prior value
            // to compare with on the first change.
            int TVPlusValue = 0;
            Vconf.GetInt(CommonDefines.VCONF_TVPLUS_STATUS, out TVPlusValue);
            vconfDict.Add("numberOfVirtualServices", new VconfInfo(VconfGetType.INT, CommonDefines.VCONF_TVPLUS_STATUS, OnTVPlusStatusChange, TVPlusValue, null));
            vconfDict.Add("edenStatus", new VconfInfo(VconfGetType.INT, CommonDefines.VCONF_EDEN_SHOW_STATUS, OnEdenStatusChange, null, null));
            vconfDict.Add("msoConfig", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_MW_MSO_CONFIG, OnMsoConfigChange, null, null));
            vconfDict.Add("themeType", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_THEME_THEME_TYPE, OnThemeTypeChange, null, null));
            vconfDict.Add("disclaimer", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_DISCLAIMER, OnDisclaimerChange, null, null));
            vconfDict.Add("bTTSOn", new VconfInfo(VconfGetType.BOOL, CommonDefines.VCONF_DB_SETTING_TTS, OnTTSChange, null, null));
            vconfDict.Add("channelLock", new VconfInfo(VconfGetType.BOOL, CommonDefines.DB_MENU_BROADCASTING_CHANNEL_LOCK, OnChannelLockChange, null, null));
            vconfDict.Add("ratingLock", new VconfInfo(VconfGetType.BOOL, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK, OnRatingLockChange, null, null));
            vconfDict.Add("ratingLockDVB", new VconfInfo(VconfGetType.INT, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB, OnRatingLockDVBChange, null, null));
            vconfDict.Add("ratingLockTVY", new VconfInfo(VconfGetType.INT, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y, OnRatingLockUSChange, null, null));
            vconfDict.Add("ratingLockTVY7", new VconfInfo(VconfGetType.INT, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7, OnRatingLockUSChange, null, null));
            vconfDict.Add("ratingLockTVG", new VconfInfo(VconfGetType.INT, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_G, OnRatingLockUSChange, null, null));
            vconfDict.Add("ratingLockTVPG", new VconfInfo(VconfGetType.INT, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG, OnRatingLockUSChange, null, null));
            vconfDict.Add("ratingLockTV14", new VconfInfo(VconfGetType.INT, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_14, OnRatingLockUSChange, null, null));
            vconfDict.Add("ratingLockTVMA", new VconfInfo(VconfGetType.INT, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_14, OnRatingLockUSChange, null, null));
            vconfDict.Add("ratingLockMovie", new VconfInfo(VconfGetType.INT, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE, OnRatingLockUSChange, null, null));
            vconfDict.Add("ratingLockMovieNR", new VconfInfo(VconfGetType.INT, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR, OnRatingLockUSChange, null, null));
            vconfDict.Add("ratingLockKR", new VconfInfo(VconfGetType.BOOL, CommonDefines.DB_MENU_BROADCASTING_PROGRAM_ADULT_LOCK_KR, OnRatingLockKRChange, null, null));
            vconfDict.Add("hostUrl", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_COMSS_HOST_URL, OnHostUrlChange, null, null));
            vconfDict.Add("isIpcontrol", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_MVPD_IS_IPCONTROL, OnIsIPControlChange, null, null));
            vconfDict.Add("aToken", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_COMSS_ATOKEN, OnATokenChange, null, null));
            vconfDict.Add("adPSID", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_AD_PSID, OnPSIDChange, null, null));
            vconfDict.Add("duid", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_COMSS_DUID, OnDuidChange, null, null));
            vconfDict.Add("modelId", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_COMSS_MODELID, OnModelIDChange, null, null));
            vconfDict.Add("highContrast", new VconfInfo(VconfGetType.INT, CommonDefines.VCONF_DB_MENU_HIGHCONTRAST, OnHighConstrastChange, null, null));
            vconfDict.Add("enlarge", new VconfInfo(VconfGetType.INT, CommonDefines.VCONF_DB_MENU_FOCUSZOOM, OnEnlargeChange, null, null));
            vconfDict.Add("infolinkVersion", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_COMSS_INFOLINK_VERSION, null, null, null));
            vconfDict.Add("universalGuideConfig", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_UNIVERSALGUIDE_CONFIG, OnUniversalGuideConfigChange, null, null));
            vconfDict.Add("targetGroupTag", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_WELROLOR_TARGET_GROUP_TAG, null, null, null));
            vconfDict.Add("edenLauncherList", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_EDEN_LAUNCHER_LIST, OnEdenLauncherListChange, null, null));
            vconfDict.Add("ssoLoginStatus", new VconfInfo(VconfGetType.INT, CommonDefines.VCONF_DB_SSO_LOGIN_STATUS, OnSSOLoginStatusChange, null, null));
            vconfDict.Add("needSetupWizard", new VconfInfo(VconfGetType.INT, CommonDefines.VCONF_DB_BOOT_NEED_SETUP_WIZARD, OnNeedSetupWizard, null, null));
            vconfDict.Add("defaultDisclaimeragree", new VconfInfo(VconfGetType.INT, CommonDefines.ACCOUNT_DEFAULT_DISCLAIMERAGREE, OnDefaultDisclaimeragree, null, null));
            vconfDict.Add("wizardMode", new VconfInfo(VconfGetType.STRING, CommonDefines.VCONF_DB_WIZARD_MODE, OnWizardMode, null, null));
            vconfDict.Add("enforceLogin", new VconfInfo(VconfGetType.INT, CommonDefines.VCONF_DB_ENFORCE_LOGIN, OnEnforceLoginChanged, null, null));
        }

        /// <summary>
        /// All six network events arrive here. Work is scheduled only while the device reports
        /// POWERON, and the timer defers the connectivity check to NetworkChangeTimerTick.
        /// </summary>
        private void OnNetworkChangedCallback(object sender, EventArgs e)
        {
            if (PrinoRiaLayer.GetPowerState() == FSPowerManager.State.POWERON)
            {
                FSLogger.ErrorC("[CBHome] " + "OnNetworkChangedCallback start");
                TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.NETWORK_STATUS_CHANGE, CommonDefines.TIMER_NETWORK_CHANGE_FETCH_DATA, NetworkChangeTimerTick);
            }

        }

        /// <summary>
        /// The typed getters below unbox the cached object, so the cast must match the entry's
        /// VconfGetType: INT entries hold int, BOOL entries hold bool, STRING entries hold string.
        /// </summary>
        public int ProgramRatingLockDVB
        {
            get => (int)getVconfValue("ratingLockDVB");
        }
        public bool ProgramRatingLock
        {
            get => (bool)getVconfValue("ratingLock");
        }
        public bool ChannelLock
        {
            get => (bool)getVconfValue("channelLock");
        }
        public DeviceInfo.ConfigData ConfigValue { get; set; }

        public string HostUrl
        {
            get => (string)getVconfValue("hostUrl");
        }
        /// <summary>
        /// Read from system info on first access and cached; the read repeats only while the field
        /// is still null.
        /// </summary>
        public string LocalSet
        {
            get
            {
                if (null == localSet)
                {
                    localSet = system_info.GetString(SystemInfoKeye.LocalSet);
                }
                return localSet;
            }
        }
        /// <summary>
        /// A stored code of AA is reported as US; every other value is passed through unchanged.
        /// </summary>
        public string CountryCode
        {
            get
            {
                string country = (string)getVconfValue("countryCode");
                if (country.Equals("AA"))
                    return "US";
                return country;
            }
        }

        /// <summary>
        /// Raw menu language string as stored; VDLangCode and IsOSDReversed derive from it.
        /// </summary>
        public string LangCode => (string)getVconfValue("langCode");

        /// <summary>
        /// Takes the part of the menu language before the first dot, e.g. ko_KR.UTF-8 gives ko_KR.
        /// A null, empty or dot-free value yields the default en.
        /// </summary>
        public string VDLangCode
        {
            get
            {
                string languageCode = "en";
                if (LangCode is String parsedString &&
                    String.IsNullOrEmpty(parsedString) == false)
                {
                    int index = parsedString.IndexOf('.');
                    if (index != -1)
                    {
                        languageCode = parsedString.Substring(0, index);
                    }
                }

                return languageCode;
            }
        }
        public string Ipcontrol => (string)getVconfValue("isIpcontrol");
        /// <summary>
        /// A raw country of AA returns a fixed lineup id without touching the cache. Otherwise the
        /// id is taken from MsoConfig on first read and cached until the setter, used by
        /// OnMsoConfigChange, replaces it.
        /// </summary>
        public string LineupID
        {
            get
            {
                if (CountryCode == null)
                {
                    FSLogger.InfoC("[CBHome] " + "this.CountryCode == null");
                }
                string rawCountry = (string)getVconfValue("countryCode");
                if (rawCountry != null && rawCountry.Equals("AA"))
                {
                    return CommonDefines.LINEUP_ID_AA_COUNTRY;
                }

                if (null == lineupID)
                {
                    lineupID = GetLineupIDFromMso(MsoConfig);
                }
                return lineupID;
            }
            set
            {
                lineupID = value;
            }
        }

        /// <summary>
        /// Cached after the first system-info read and can be overridden through the setter; every
        /// read is logged.
        /// </summary>
        public string FirmCode
        {
            get
            {
                if (null == firmcode)
                {
                    firmcode = system_info.GetString(SystemInfoKeye.TizenVersion);
                }

                FSLogger.InfoC("[CBHome] " + "firmcode = " + firmcode);

                return firmcode;
            }
            set => firmcode = value;
        }
        /// <summary>
        /// Like the other one-line getters, this returns what was cached at first read unless the
        /// key's change handler has refreshed it since.
        /// </summary>
        public string InfolinkVer => (string)getVconfValue("infolinkVersion");
        /// <summary>
        /// Enlarge and HighContrast are INT keys; Convert.ToBoolean maps 0 to false and any other
        /// number to true.
        /// </summary>
        public bool Enlarge => System.Convert.ToBoolean(getVconfValue("enlarge"));
        public bool HighContrast => System.Convert.ToBoolean(getVconfValue("highContrast"));
        public string ModelID => (string)getVconfValue("modelId");

        public string Duid => (string)getVconfValue("duid");
        /// <summary>
        /// targetGroupTag has no change handler, so once a non-null string has been read this
        /// returns that same value for the life of the object.
        /// </summary>
        public string TargetGroupTag => (string)getVconfValue("targetGroupTag");

        /// <summary>
        /// Asks the SSO service on every read and overwrites the field, so a value given to the
        /// setter lasts only until the next get.
        /// </summary>
        public String Guid
        {
            get
            {
                guid = GetGuid();
                return guid;
            }
            set => guid = value;

        }

        /// <summary>
        /// Parsed lazily from the cached msoConfig string. OnMsoConfigChange assigns the newly
        /// parsed element directly, and assigning null makes the next read parse the cached string
        /// again.
        /// </summary>
        public SafeJsonElement MsoConfig
        {
            get
            {
                if (null == jsonMsoConfig)
                {
                    jsonMsoConfig = SafeJsonElement.Parse((string)getVconfValue("msoConfig"));
                }
                return jsonMsoConfig;
            }
            set
            {
                jsonMsoConfig = value;
            }
        }
        /// <summary>
        /// HeadendID, DeviceType, SourceId and ETvSource share one pattern: derive from MsoConfig
        /// while the field holds its empty marker (null or -1), then cache. OnMsoConfigChange
        /// resets and refills them.
        /// </summary>
        public string HeadendID
        {
            get
            {
                if (null == headendID)
                {
                    headendID = GetHeadendIDFromMso(MsoConfig);
                }

                FSLogger.InfoC("[CBHome] " + "this.headendID = " + headendID);

                return headendID;
            }
            set
            {
                headendID = value;
            }
        }
        public string DeviceType
        {
            get
            {
                if (null == deviceType)
                {
                    deviceType = GetDeviceTypeFromMso(MsoConfig);
                }
                FSLogger.InfoC("[CBHome] " + "this.deviceType =" + deviceType);
                return deviceType;
            }
            set
            {
                deviceType = value;
            }
        }
        public int SourceId
        {
            get
            {
                if (-1 == sourceId)
                {
                    sourceId = GetSourceIdFromMso(MsoConfig);
                }
                FSLogger.InfoC("[CBHome] " + "this.sourceId = " + sourceId);
                return sourceId;
            }
            set
            {
                sourceId = value;
            }
        }
        public int ETvSource
        {
            get
            {
                if (-1 == eTvSource)
                {
                    eTvSource = GetETvSourceIdFromMso(MsoConfig);
                }
                FSLogger.InfoC("[CBHome] " + "this.eTvSource = " + eTvSource);
                return eTvSource;
            }
            set
            {
                eTvSource = value;
            }
        }

        public string UnivresalGuideConfig => (string)getVconfValue("universalGuideConfig");
        /// <summary>
        /// Parses the launcher JSON on each read and collects app_layer.list[i].id, e.g.
        /// {"app_layer":{"list":[{"id":"a"},{"id":"b"}]}} gives [a, b]. A missing app_layer or list
        /// yields an empty list rather than null.
        /// </summary>
        public List<string> EdenLauncherList
        {
            get
            {
                List<string> ret = new List<string>();
                SafeJsonElement jsonConfig = JsonMapper.ToObject((string)getVconfValue("edenLauncherList"));

                if (jsonConfig != null && jsonConfig["app_layer"] != null)
                {
                    SafeJsonElement items = jsonConfig["app_layer"]["list"];
                    for (int i = 0; items != null && i < items.Count; ++i)
                    {
                        ret.Add((string)items[i]["id"]);
                        FSLogger.InfoC("[CBHome] " + "launcher list id = " + (string)items[i]["id"]);
                    }
                }
                FSLogger.InfoC("[CBHome]");

                return ret;
            }
        }

        /// <summary>
        /// Read through the cache; OnNeedSetupWizard, OnWizardMode and OnSSOLoginStatusChange
        /// refresh these three entries.
        /// </summary>
        public int NeedSetupWizard => (int)getVconfValue("needSetupWizard");

        public string WizardMode => (string)getVconfValue("wizardMode");

        public int SsoLoginStatus => (int)getVconfValue("ssoLoginStatus");

        public int ProductYear
        {
            get
            {
                if (0 == productYear)
                {
                    productYear = system_info.GetCustomInt(CommonDefines.PRODUCT_TV_YEAR);
                }
                return productYear;
            }
        }

        public int AccountDefaultDisclaimeragree
        {
            get
            {
                if (-1 == accountDefaultDisclaimeragree)
                {
                    accountDefaultDisclaimeragree = (int)getVconfValue("defaultDisclaimeragree");
                }
                return accountDefaultDisclaimeragree;
            }
        }

        public int EnforceLogin
        {
            get
            {
                if (-1 == enforceLogin)
                {
                    enforceLogin = (int)getVconfValue("enforceLogin");
                }
                return enforceLogin;
            }
        }

        /// <summary>
        /// Not cached: queried from system info on every read, and any exception from that query is
        /// reported as false.
        /// </summary>
        public bool AccountSigninMandatory
        {
            get
            {
                try
                {
                    return system_info.GetCustomBoolean(CommonDefines.SYSTEM_ACCOUNT_SIGNIN_MANDATORY);
                }
                catch (Exception)
                {
                    FSLogger.ErrorC("[CBHome] " + "AccountSigninMandatory" + " can't get value. return false");
                    return false;
                }
            }
        }

        /// <summary>
        /// These four are refreshed in the cache by their own change handlers.
        /// </summary>
        public string PSID => (string)getVconfValue("adPSID");
        public string AToken => (string)getVconfValue("aToken");
        public string Disclaimer => (string)getVconfValue("disclaimer");
        public int EdenStatus => (int)getVconfValue("edenStatus");

        /// <summary>
        /// ViewingAgree and PPAllowView are filled from the terms agreement on first read and
        /// refreshed by OnDisclaimerChange; their setters are private.
        /// </summary>
        public string ViewingAgree
        {
            get
            {
                if (null == viewingAgree)
                {
                    viewingAgree = GetViewingInfo();
                }
                return viewingAgree;
            }
            private set
            {
                viewingAgree = value;
            }
        }
        public string PPAllowView
        {
            get
            {
                if (null == ppallwoview)
                {
                    ppallwoview = GetPPAllowValue();
                }
                return ppallwoview;
            }
            private set
            {
                ppallwoview = value;
            }
        }

        public bool TTSOn => (bool)getVconfValue("bTTSOn");

        /// <summary>
        /// Reads config.str_additional_info_with_json_format, which carries JSON inside a string,
        /// parses it and returns its strLineUpID. Returns null when the config element, either key
        /// or the inner JSON is missing.
        /// </summary>
        private string GetLineupIDFromMso(SafeJsonElement mso)
        {
            string ret = null;
            if (mso != null && mso.ContainsKey("config"))
            {
                // The ?. together with ?? false makes a null config element count as not
                // containing the key.
                if ((mso.GetValue("config")?.ContainsKey("str_additional_info_with_json_format")) ?? false)
                {
                    SafeJsonElement config = JsonMapper.ToObject(mso.GetValue("config").GetValue("str_additional_info_with_json_format")?.ToString());
                    if (config != null && config.ContainsKey("strLineUpID"))
                    {
                        ret = config.GetValue("strLineUpID")?.ToString();
                        FSLogger.InfoC("[CBHome] " + "strLineUpID = " + ret);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Unlike the lineup id, strHeadend sits directly under config, not inside the embedded
        /// JSON string; strDeviceType below is read the same way.
        /// </summary>
        private string GetHeadendIDFromMso(SafeJsonElement mso)
        {
            string ret = null;
            if (mso != null && mso.ContainsKey("config"))
            {
                if ((mso.GetValue("config")?.ContainsKey("strHeadend")) ?? false)
                {
                    FSLogger.InfoC("[CBHome] " + "strHeadend");
                    ret = mso.GetValue("config").GetValue("strHeadend")?.ToString();
                }
            }
            return ret;
        }

        private string GetDeviceTypeFromMso(SafeJsonElement mso)
        {
            string ret = null;
            if (mso != null && mso.ContainsKey("config"))
            {
                if ((mso.GetValue("config")?.ContainsKey("strDeviceType")) ?? false)
                {
                    FSLogger.InfoC("[CBHome] " + "strDeviceType");
                    ret = mso.GetValue("config").GetValue("strDeviceType")?.ToString();
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns config.source only when it is a JSON integer, otherwise -1. Int32.TryParse
        /// writes 0 to ret when it fails, so integer text it cannot parse comes back as 0, which
        /// the SourceId getter then keeps.
        /// </summary>
        private int GetSourceIdFromMso(SafeJsonElement mso)
        {
            int ret = -1;
            if (mso != null && mso.ContainsKey("config"))
            {
                if ((mso.GetValue("config")?.ContainsKey("source")) ?? false)
                {
                    if (mso.GetValue("config").GetValue("source")?.IsInt ?? false)
                    {
                        if (Int32.TryParse(mso.GetValue("config").GetValue("source")?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out ret))
                        {
                            FSLogger.InfoC("[CBHome] " + "source = " + ret);
                        }
                        else
                        {
                            FSLogger.InfoC("[CBHome] " + "can not parse for source value.");
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same rule as GetSourceIdFromMso, but eTvSource is read from the JSON embedded in
        /// str_additional_info_with_json_format, as the lineup id is.
        /// </summary>
        private int GetETvSourceIdFromMso(SafeJsonElement mso)
        {
            int ret = -1;
            if (mso != null && mso.ContainsKey("config"))
            {
                if ((mso.GetValue("config")?.ContainsKey("str_additional_info_with_json_format")) ?? false)
                {
                    SafeJsonElement config = JsonMapper.ToObject(mso.GetValue("config").GetValue("str_additional_info_with_json_format")?.ToString());
                    if (config != null && config.ContainsKey("eTvSource"))
                    {
                        if (config.GetValue("eTvSource")?.IsInt ?? false)
                        {
                            if (Int32.TryParse(config.GetValue("eTvSource")?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out ret))
                            {
                                FSLogger.InfoC("[CBHome] " + "eTvSource = " + ret);
                            }
                            else
                            {
                                FSLogger.InfoC("[CBHome] " + "can not parse for eTvSource value.");
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Any agreement value above 0 for the viewing item counts as agreed. Returns upper-case
        /// TRUE or FALSE, while GetViewingInfo returns lower-case true or false from the same
        /// query.
        /// </summary>
        public string GetPPAllowValue()
        {
            int agree = 0;
            // agree starts at 0, so if the call leaves it unchanged the result is FALSE.
            Tizen.TV.Device.Terms.Terms.GetInstance().GetDisclaimerItemAgreement("viewing", ref agree);
            FSLogger.InfoC("[CBHome] " + "PPAllowValue = " + agree);
            if (agree > 0)
            {
                return "TRUE";
            }
            else
            {
                return "FALSE";
            }
        }

        public string GetViewingInfo()
        {
            int agree = 0;
            Tizen.TV.Device.Terms.Terms.GetInstance().GetDisclaimerItemAgreement("viewing", ref agree);
            FSLogger.ErrorC("[CBHome] " + "PPAllowValue = " + agree);
            if (agree > 0)
            {
                return "true";
            }
            else
            {
                return "false";
            }

        }

        /// <summary>
        /// For the listed countries the answer is false without reading the stored PIN; everywhere
        /// else it is true only when the stored PIN equals 0000.
        /// </summary>
        public bool IsDefaultPinCode()
        {
            FSLogger.InfoC("[CBHome] start");

            Int32 country;
            SystemSettings.GetValueInt(SystemSettingsKey.LocaleCountry, out country);
            // The int setting is cast straight to the enum; any value not listed in the cases
            // takes the default branch and goes on to the PIN check.
            SystemSettingsCountry countryCode = (SystemSettingsCountry)country;
            FSLogger.InfoC("[CBHome] SYSTEM_SETTINGS_KEY_COUNTRY : " + FSLogger.GetEnumName(countryCode));
            switch (countryCode)
            {
                case SystemSettingsCountry.Australia:
                case SystemSettingsCountry.NewZealand:
                case SystemSettingsCountry.UK:
                case SystemSettingsCountry.CIS:
                case SystemSettingsCountry.Russia:
                case SystemSettingsCountry.Ukraine:
                    FSLogger.InfoC("[CBHome] this country no default pin.");
                    return false;
                default:
                    break;
            }

            string password = Vconf.GetString("db/menu/system/change_pin");
            FSLogger.InfoC("[CBHome] pin password read");
            if (password == "0000")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Any status other than the disabled constant counts as enabled.
        /// </summary>
        public bool isTVPlusEnabled
        {
            get
            {
                int vconfValue = (int)getVconfValue("numberOfVirtualServices");
                if (vconfValue == CommonDefines.VALUE_TVPLUS_DISABLED)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// The vconf change handlers below share one pattern: refresh the cached value with
        /// updateVconfValue first, then act, so getters called afterwards see the new value.
        /// </summary>
        void OnModelIDChange(IntPtr node, IntPtr userData)
        {
            updateVconfValue("modelId");
            FSLogger.InfoC("[CBHome] OnModelIDChange = " + (string)vconfDict["modelId"].value);
        }
        /// <summary>
        /// After refreshing the country, recomputes the guide support type and stores whether the
        /// country supports it: UNSUPPORT also clears all view-model data and stores false,
        /// UMD_SUPPORT stores true, CW_SUPPORT stores false.
        /// </summary>
        void OnCountryCodeChange(IntPtr node, IntPtr userData)
        {
            string oldCountryCode = (string)vconfDict["countryCode"].value;
            updateVconfValue("countryCode");
            FSLogger.InfoC("[CBHome] OnCountryCodeChange = " + (string)vconfDict["countryCode"].value);

            CBConfig.UpdateUGSupportType();

            CBConfig.UG_SUPPORT_TYPE newUGSupportType = CBConfig.UGSupportType;
            if (newUGSupportType == CBConfig.UG_SUPPORT_TYPE.UNSUPPORT)
            {
                FSLogger.InfoC("[CBHome]");

                ViewModel.Instance.ClearAllData(null, false);
                CommonFunctions.Instance.UpdateUGConfig("SupportUGCountry", false);
            }
            else if (newUGSupportType == CBConfig.UG_SUPPORT_TYPE.UMD_SUPPORT)
            {
                CommonFunctions.Instance.UpdateUGConfig("SupportUGCountry", true);
            }
            else if (newUGSupportType == CBConfig.UG_SUPPORT_TYPE.CW_SUPPORT)
            {
                CommonFunctions.Instance.UpdateUGConfig("SupportUGCountry", false);
            }
        }

        /// <summary>
        /// Refreshes the language, clears the cached home update token, switches the text
        /// resources' culture, then defers the refetch through a timer whose delay grows with each
        /// change.
        /// </summary>
        void OnLangCodeChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome] OnLangCodeChange");
            try
            {
                updateVconfValue("langCode");

                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_HOME_UPDATETOKEN, "", true);

                string new_language = Instance.LangCode;
                if (!String.IsNullOrEmpty(new_language))
                {
                    FSLogger.InfoC("[CBHome] menu language = " + new_language + ", TizenToDotnetLocale(menuLanguage) = " + CommonFunctions.Instance.TizenToDotnetLocale(new_language));
                    // If CultureInfo rejects the converted name it throws; the catch below logs
                    // it, and the timer and wait flag are then not set for this change.
                    CBTextResources.Resources.Culture = new CultureInfo(CommonFunctions.Instance.TizenToDotnetLocale(new_language));
                }
                // The delay comes from GetLangChangeDelayTimer, so repeated changes wait longer: 5
                // s for the first, 10 s for the second, and so on up to 60 s.
                TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.LANGUAGE_CHANGE, GetLangChangeDelayTimer(), OnLangCodeChangeTimerTick);
                // Set after the timer has been started; OnLangCodeChangeTimerTick clears it.
                bWaitLangChanged = true;

                UpdateLiveTVSetupTitle();
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC("[CBHome] exception error : " + exception.Message);
            }
        }

        /// <summary>
        /// Re-reads both agreement strings so that ViewingAgree and PPAllowView reflect the new
        /// disclaimer state instead of their first cached values.
        /// </summary>
        void OnDisclaimerChange(IntPtr node, IntPtr userData)
        {
            updateVconfValue("disclaimer");
            FSLogger.InfoC("[CBHome] OnDisclaimerChange = " + (string)vconfDict["disclaimer"].value);
            ppallwoview = GetPPAllowValue();
            viewingAgree = GetViewingInfo();
        }

        /// <summary>
        /// Theme changes and access-token changes both trigger an immediate home data fetch.
        /// </summary>
        void OnThemeTypeChange(IntPtr node, IntPtr userData)
        {
            updateVconfValue("themeType");
            FSLogger.InfoC("[CBHome] OnThemeTypeChange = " + (string)vconfDict["themeType"].value);
            ServerRequestMgr.Instance.FetchHomeDataSRM();
        }

        void OnDuidChange(IntPtr node, IntPtr userData)
        {
            updateVconfValue("duid");
            FSLogger.InfoC("[CBHome] OnDuidChange = " + (string)vconfDict["duid"].value);
        }

        void OnHostUrlChange(IntPtr node, IntPtr userData)
        {
            updateVconfValue("hostUrl");
            FSLogger.InfoC("[CBHome] OnHostUrlChange = " + (string)vconfDict["hostUrl"].value);
        }

        void OnPSIDChange(IntPtr node, IntPtr userData)
        {
            updateVconfValue("adPSID");
            FSLogger.InfoC("[CBHome] OnPSIDChange = " + (string)vconfDict["adPSID"].value);
        }

        /// <summary>
        /// updateVconfValue masks this key's value in its log line.
        /// </summary>
        void OnATokenChange(IntPtr node, IntPtr userData)
        {
            updateVconfValue("aToken");
            FSLogger.InfoC("[CBHome] AToken changed");
            ServerRequestMgr.Instance.FetchHomeDataSRM();
        }
        /// <summary>
        /// Defers a channel-cache reset and full fetch through the MSO_CHANGE_OR_CHANNEL_DONE timer
        /// type, the same one that MSO config changes use.
        /// </summary>
        void OnIsIPControlChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome] " + "VCONF_DB_MVPD_IS_IPCONTROL");
            updateVconfValue("isIpcontrol");
            TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.MSO_CHANGE_OR_CHANNEL_DONE, CommonDefines.TIMER_IP_CONTROL_CHANGE_FETCH_DATA, MSOConfigChangeTimerTick);
        }

        /// <summary>
        /// Acts only on a change from ON to OFF; in that case KPI data is sent, impression logs are
        /// cleared and install monitoring is added on a worker thread, off the notification
        /// callback.
        /// </summary>
        void OnEdenStatusChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome] " + "VCONF_EDEN_SHOW_STATUS");
            try
            {
                // If edenStatus was never read before, this first read fetches the current value,
                // so old and new match and the ON-to-OFF branch is skipped for that change.
                int oldStatus = (int)getVconfValue("edenStatus");
                updateVconfValue("edenStatus");
                int newStatus = (int)getVconfValue("edenStatus");
                FSLogger.InfoC("[CBHome] old status is: " + oldStatus + ", eden status changed = " + newStatus);
                if ((oldStatus == CommonDefines.EDEN_STATUS_ON) && (newStatus == CommonDefines.EDEN_STATUS_OFF))
                {
                    CBThreadMgr.Instance.SendTaskToWorkerThread(o =>
                    {
                        KPIDataManager.Instance.InsertKPIDataList();
                        CBKPILogger.SendKPILog();
                        PrinoRiaObserver.ImpressionLogTable?.Clear();
                        ContinueWatchingMgr.Instance.AddMonitorInstall();
                        return null;
                    });
                }

            }
            catch (Exception error)
            {
                FSLogger.ErrorC("[CBHome] error message : " + error.Message);
            }

        }
        /// <summary>
        /// This key was preloaded in InitKeyChange, so oldValue holds a real prior reading. On a
        /// worker thread: enabled to disabled removes the TV Plus rows and turns the deep-link CP
        /// off; disabled to disabled does nothing; any other change rebuilds the TV Plus channel
        /// map, turns the CP on and schedules a fetch.
        /// </summary>
        void OnTVPlusStatusChange(IntPtr node, IntPtr userData)
        {
            int oldValue = (int)getVconfValue("numberOfVirtualServices");
            updateVconfValue("numberOfVirtualServices");
            int newValue = (int)getVconfValue("numberOfVirtualServices");
            FSLogger.InfoC("[CBHome] VCONF_TVPLUS_STATUS old = " + oldValue + ", new = " + newValue);
            CBThreadMgr.Instance.SendTaskToWorkerThread(o =>
            {
                // oldValue and newValue are captured before the task is queued, so the comparison
                // uses the values seen when the notification arrived.
                if ((oldValue != CommonDefines.VALUE_TVPLUS_DISABLED) &&
                    (newValue == CommonDefines.VALUE_TVPLUS_DISABLED))
                {
                    FSLogger.InfoC("[CBHome] " + "VCONF_TVPLUS_STATUS change to disabled, remove TV plus row.");
                    Utility.Instance.ClearTVPlusChannelMap();
                    // Each removal is queued with FetchDataMgr together with the ViewModel method
                    // that applies it, rather than called directly.
                    FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.UPDATETVPLUS, null, DateTime.UtcNow, ViewModel.Instance.RemoveTVPlusRow, false, nameof(OnTVPlusStatusChange));
                    FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.UPDATELIVEOTT, null, DateTime.UtcNow, ViewModel.Instance.RemoveTVPlusResultInLIVEOTTRow, false, nameof(OnTVPlusStatusChange));

                    ContinueWatchingMgr.Instance.UpdateCPEnableStatus(CommonDefines.APP_ID_TVPLUS_DEEPLINKER, false);
                    FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.UPDATECW, null, DateTime.UtcNow,
                        ContinueWatchingMgr.Instance.UpdateContinueWatchingData, false, nameof(OnTVPlusStatusChange));
                }
                else if ((oldValue == CommonDefines.VALUE_TVPLUS_DISABLED) &&
                    (newValue == CommonDefines.VALUE_TVPLUS_DISABLED))
                {
                    //"TVPLUS" disable->disable do not handle
                    return null;
                }
                else
                {
                    FSLogger.InfoC("[CBHome] TVPus Channel List is changed.");
                    Utility.Instance.ClearTVPlusChannelMap();
                    Utility.Instance.CollectTVPlusChannel();
                    ContinueWatchingMgr.Instance.UpdateCPEnableStatus(CommonDefines.APP_ID_TVPLUS_DEEPLINKER, true);
                    // Unlike the MSO tick, TVPlusChannelChangedTimerTick only fetches and leaves
                    // the regular channel caches as they are.
                    TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.MSO_CHANGE_OR_CHANNEL_DONE, CommonDefines.TIMER_IP_CONTROL_CHANGE_FETCH_DATA, TVPlusChannelChangedTimerTick);
                }
                return null;
            });
        }
        /// <summary>
        /// Compares the previous parsed config with the new string and returns early when both are
        /// empty or the text is unchanged. Otherwise it swaps in the new config, clears and
        /// re-derives the five MSO-derived values, and schedules a channel reset and refetch.
        /// </summary>
        void OnMsoConfigChange(IntPtr node, IntPtr userData)
        {
            // MsoConfig is read before updateVconfValue, so if it was never parsed it is parsed
            // here from the old cached string.
            string oldValue = MsoConfig?.ToString();
            // The {} check only chooses the log message, and it ignores case.
            if (0 != String.Compare(oldValue, "{}", true, CultureInfo.InvariantCulture))
            {
                FSLogger.InfoC("[CBHome] Mso_config changed old value = " + oldValue);
            }
            else
            {
                FSLogger.InfoC("[CBHome] old value is null");
            }

            updateVconfValue("msoConfig");
            string newValue = (string)getVconfValue("msoConfig");

            FSLogger.InfoC("[CBHome] Mso_config changed new value = " + newValue);

            try
            {
                FSLogger.InfoC("[CBHome] set next polling data to empty string.");
                // Clears the stored next-polling value; a failure is logged and the handler
                // carries on.
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_NEXT_POLLING, "", true);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] error is: " + e.Message);
            }

            SafeJsonElement newMSO = null;
            if (String.IsNullOrEmpty(newValue))
            {
                newMSO = null;
            }
            else
            {
                newMSO = JsonMapper.ToObject(newValue);
            }

            // Early exit when neither an old nor a new config exists; nothing is reset in that
            // case.
            if (null == oldValue && null == newMSO)
            {
                FSLogger.ErrorC("[CBHome] Mso_config old and new value are all null!!!");
                return;
            }
            else if ((null != oldValue) && (null != newMSO) && (0 == String.Compare(newMSO.ToString(), oldValue, CultureInfo.InvariantCulture, CompareOptions.None)))
            {
                // Same serialized text as before, so the derived fields and timers are left as
                // they are.
                FSLogger.InfoC("[CBHome]Mso_config old and new value are same!!!");
                return;
            }

            MsoConfig = newMSO;
            FSLogger.InfoC("[CBHome] reset all of key related to mso");
            // Resetting first leaves the fields empty when newMSO is null; the getters then derive
            // again from MsoConfig on their next read.
            HeadendID = null;
            LineupID = null;
            DeviceType = null;
            SourceId = -1;
            ETvSource = -1;
            if (newMSO != null)
            {
                HeadendID = GetHeadendIDFromMso(newMSO);
                LineupID = GetLineupIDFromMso(newMSO);
                DeviceType = GetDeviceTypeFromMso(newMSO);
                SourceId = GetSourceIdFromMso(newMSO);
                ETvSource = GetETvSourceIdFromMso(newMSO);
            }
            PrinoRiaLayer.CheckRegisterTvsSignal();

            // Tests the fields directly, not the properties, so a null here does not trigger
            // another derivation.
            if (string.IsNullOrEmpty(lineupID) || string.IsNullOrEmpty(deviceType))
            {
                // The empty-config delay is used when lineup id or device type is missing, the
                // change delay below otherwise; both lead to MSOConfigChangeTimerTick.
                TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.MSO_CHANGE_OR_CHANNEL_DONE, CommonDefines.TIMER_MSO_CONFIG_EMPTY_FETCH_DATA, MSOConfigChangeTimerTick);
                return;
            }
            TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.MSO_CHANGE_OR_CHANNEL_DONE, CommonDefines.TIMER_MSO_CONFIG_CHANGE_FETCH_DATA, MSOConfigChangeTimerTick);
        }
        /// <summary>
        /// Clears the cached channel lists and the TV Plus channel map before the fetch, so channel
        /// data is rebuilt for it; MSOConfigChangeTimerTick does the same steps.
        /// </summary>
        public void ChannelChangedTimerTick(Object source, EventArgs e)
        {
            FSLogger.InfoC("[CBHome]");

            Instance.ClearChannelList();
            Utility.Instance.ClearTVPlusChannelMap();
            ServerRequestMgr.Instance.FetchDataSRM(false);
        }

        /// <summary>
        /// Ends the language-change wait, then refetches full data for UMD_SUPPORT or the
        /// continue-watching data for CW_SUPPORT; other support types fetch nothing.
        /// </summary>
        void OnLangCodeChangeTimerTick(Object source, EventArgs e)
        {
            FSLogger.InfoC("[CBHome]");

            var ugSupportType = CBConfig.UGSupportType;
            bWaitLangChanged = false;

            if (ugSupportType == CBConfig.UG_SUPPORT_TYPE.UMD_SUPPORT)
            {
                ServerRequestMgr.Instance.FetchDataSRM(false);
            }
            else if (ugSupportType == CBConfig.UG_SUPPORT_TYPE.CW_SUPPORT)
            {
                ContinueWatchingMgr.Instance.ParseUnsupportCWData(null);
            }
        }

        void MSOConfigChangeTimerTick(Object source, EventArgs e)
        {
            FSLogger.InfoC("[CBHome]");

            Instance.ClearChannelList();
            Utility.Instance.ClearTVPlusChannelMap();
            ServerRequestMgr.Instance.FetchDataSRM(false);
        }

        private void TVPlusChannelChangedTimerTick(Object source, EventArgs e)
        {
            FSLogger.InfoC("[CBHome] " + "TVPlusChannelChangedTimerTick");
            ServerRequestMgr.Instance.FetchDataSRM(false);
        }

        /// <summary>
        /// Refreshes the cached guide config and defers the continue-watching update to its own
        /// timer.
        /// </summary>
        void OnUniversalGuideConfigChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome] OnUniversalGuideConfigChange");
            updateVconfValue("universalGuideConfig");

            TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.UPDATE_CONTINUE_WATCHING_DATA, CommonDefines.TIMER_UPDATE_CONTINUE_WATCHING, ContinueWatchingMgr.Instance.DelayUpdateContinueWatchingTimerTick);
        }

        /// <summary>
        /// Every change clears KPI data and impression logs on a worker thread, but the home
        /// refetch timer starts only when no refetch is pending; ReFectchHomeData clears the flag
        /// when it runs.
        /// </summary>
        void OnSSOLoginStatusChange(IntPtr node, IntPtr userData)
        {
            updateVconfValue("ssoLoginStatus");
            int live_ott_status = (int)getVconfValue("ssoLoginStatus");
            FSLogger.InfoC("[CBHome] " + live_ott_status);

            CBThreadMgr.Instance.SendTaskToWorkerThread(o =>
            {
                FSLogger.InfoC("[CBHome] OnSSOLoginStatusChange start clear KPI Log");
                KPIDataManager.Instance.initDataManager();
                CBKPILogger.ClearKPILog();
                PrinoRiaObserver.ImpressionLogTable?.Clear();
                return null;
            });

            if (false == ssoLoginStatusChangeIsCalled)
            {
                ssoLoginStatusChangeIsCalled = true;
                TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.SSO_LOGIN_STATUS, CommonDefines.TIMER_SSO_LOGIN_STATUS, ReFectchHomeData);
            }
        }

        /// <summary>
        /// This handler and the three after it only refresh the dictionary entry and log the new
        /// value.
        /// </summary>
        void OnNeedSetupWizard(IntPtr node, IntPtr userData)
        {
            updateVconfValue("needSetupWizard");
            int needSetupWizard = (int)getVconfValue("needSetupWizard");
            FSLogger.InfoC("[CBHome] " + needSetupWizard);
        }

        void OnDefaultDisclaimeragree(IntPtr node, IntPtr userData)
        {
            updateVconfValue("defaultDisclaimeragree");
            int disclaimerafree = (int)getVconfValue("defaultDisclaimeragree");
            FSLogger.InfoC("[CBHome] " + disclaimerafree);
        }

        void OnWizardMode(IntPtr node, IntPtr userData)
        {
            updateVconfValue("wizardMode");
            string wizardMode = (string)getVconfValue("wizardMode");
            FSLogger.InfoC("[CBHome] " + wizardMode);
        }

        void OnEnforceLoginChanged(IntPtr node, IntPtr userData)
        {
            updateVconfValue("enforceLogin");
            int enforceLogin = (int)getVconfValue("enforceLogin");
            FSLogger.InfoC("[CBHome] " + enforceLogin);
        }

        void ReFectchHomeData(Object source, EventArgs e)
        {
            ssoLoginStatusChangeIsCalled = false;
            ServerRequestMgr.Instance.FetchHomeDataSRM();
        }

        /// <summary>
        /// Runs after the network-change delay. The fetch check is queued on a worker thread only
        /// when the network is connected; otherwise the event ends here.
        /// </summary>
        void NetworkChangeTimerTick(Object source, EventArgs e)
        {
            FSLogger.InfoC("[CBHome]");

            bool isNetworkConnected = FSNetworkUtil.FlagNetworkConnected();
            FSLogger.InfoC("[CBHome] isNetworkConnected = " + (isNetworkConnected ? "TRUE" : "FALSE"));
            if (isNetworkConnected)
            {
                CBThreadMgr.Instance.SendTaskToWorkerThread(o =>
                {
                    ServerRequestMgr.Instance.CheckFetchDataSRM();
                    return null;
                });
            }
        }

        /// <summary>
        /// Only refreshes and logs; Convert.ToBoolean on the cached int gives the logged flag.
        /// </summary>
        void OnHighConstrastChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome] OnHighConstrastChange");
            updateVconfValue("highContrast");
            bool _HighContrast = System.Convert.ToBoolean(vconfDict["highContrast"].value);
            FSLogger.InfoC("[CBHome] OnHighConstrastChange: " + (_HighContrast ? "TRUE" : "FALSE"));
        }

        void OnEnlargeChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome] OnEnlargeChange");
            updateVconfValue("enlarge");
            bool _Enlarge = System.Convert.ToBoolean(vconfDict["enlarge"].value);
            FSLogger.InfoC("[CBHome] OnEnlargeChange:: " + (_Enlarge ? "TRUE" : "FALSE"));
        }

        /// <summary>
        /// Registered for every US rating key; it returns early when CountryCode is not US.
        /// </summary>
        public void OnRatingLockUSChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome] OnRatingLockUSChange");

            if (CountryCode != CommonDefines.COUNTRY_CODE_US)
            {
                FSLogger.ErrorC("[CBHome] country is not US, do not handle");
                return;
            }

            ProcessParentalLockChange();
        }

        /// <summary>
        /// Acts on the adult-lock change only when CountryCode is KR.
        /// </summary>
        public void OnRatingLockKRChange(IntPtr node, IntPtr userData)
        {
            if (CountryCode != CommonDefines.COUNTRY_CODE_KR)
            {
                FSLogger.ErrorC("[CBHome] country is not KR, do not handle");
                return;
            }

            ProcessParentalLockChange();
        }

        /// <summary>
        /// The channel lock is acted on only where IsCountryUsingChannelLock holds, that is KR or
        /// IN.
        /// </summary>
        public void OnChannelLockChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome] DB_MENU_BROADCASTING_CHANNEL_LOCK");
            updateVconfValue("channelLock");

            if (IsCountryUsingChannelLock() == false)
            {
                FSLogger.ErrorC("[CBHome] not fit current case, do not trigger ParentalLockChanged event");
                return;
            }

            ProcessParentalLockChange();
        }

        /// <summary>
        /// Skipped only when the country uses both the channel lock and the EU-style lock; any
        /// other combination goes on.
        /// </summary>
        public void OnRatingLockDVBChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome] OnRatingLockDVBChange");
            updateVconfValue("ratingLockDVB");

            if (IsCountryUsingChannelLock() == true && IsCountryUsingEUParentalLock() == true)
            {
                FSLogger.ErrorC("[CBHome] not fit current case, do not trigger ParentalLockChanged event");
                return;
            }

            ProcessParentalLockChange();
        }

        /// <summary>
        /// Skipped when the country uses either the channel lock or the EU-style lock, so this
        /// general rating lock is handled only for the remaining countries.
        /// </summary>
        public void OnRatingLockChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome] OnRatingLockChange");

            updateVconfValue("ratingLock");
            FSLogger.InfoC("[CBHome] ProgramRatingLock = " + (ProgramRatingLock ? "TRUE" : "FALSE"));

            if (IsCountryUsingChannelLock() == true || IsCountryUsingEUParentalLock() == true)
            {
                FSLogger.ErrorC("[CBHome] not fit current case, do not trigger ParentalLockChanged event");
                return;
            }

            ProcessParentalLockChange();
        }

        private void ProcessParentalLockChange()
        {
            FSLogger.InfoC("[CBHome] ProcessParentalLockChange");
        }

        void OnTTSChange(IntPtr node, IntPtr userData)
        {
            updateVconfValue("bTTSOn");
        }

        /// <summary>
        /// True only when the system DtvType value is 1.
        /// </summary>
        public bool IsCountryUsingEUParentalLock()
        {
            Int32 dtvType = system_info.GetInt(SystemInfoKeye.DtvType);

            FSLogger.InfoC("[CBHome] dtvType: " + dtvType);

            return (dtvType == 1 ? true : false);
        }

        /// <summary>
        /// Uses CountryCode, so a stored AA is treated as US here and gives false.
        /// </summary>
        public bool IsCountryUsingChannelLock()
        {
            bool isUseChannelLock = false;
            var localSet = CountryCode;

            FSLogger.InfoC("[CBHome] localSet = " + localSet);

            // Exact match only; any other code, including null, gives false.
            if ((localSet == "KR") || (localSet == "IN"))
            {
                isUseChannelLock = true;
            }

            FSLogger.InfoC("[CBHome] ret = " + (isUseChannelLock ? "TRUE" : "FALSE"));

            return isUseChannelLock;
        }

        /// <summary>
        /// True for language codes starting with ur_, fa_, ar_, he_ or ckb_, which are
        /// right-to-left scripts.
        /// </summary>
        public bool IsOSDReversed()
        {
            string Lang = LangCode;
            if (Lang != null)
            {
                FSLogger.InfoC("[CBHome] Lang = " + Lang);

                // The prefixes include the underscore, so a bare code such as ar without a region
                // part does not match.
                if (String.IsNullOrEmpty(Lang) == false &&
                    (Lang.StartsWith("ur_")
                    || Lang.StartsWith("fa_")
                    || Lang.StartsWith("ar_")
                    || Lang.StartsWith("he_")
                    || Lang.StartsWith("ckb_")))
                    return true;
            }
            return false;
        }
        public int ChannelListCount
        {
            get
            {
                FSLogger.ErrorC("[CBHome] channelListCount  = " + channelListCount);
                return channelListCount;
            }
        }

        /// <summary>
        /// Compares the deviceType field, not the DeviceType property, so it is false until the
        /// property getter or OnMsoConfigChange has filled that field.
        /// </summary>
        public bool IsMbrDeviceType
        {
            get
            {
                if (deviceType == CommonDefines.MBR_DEVICE_TYPE)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Empties all three channel caches; ChannelList and SourceIdList can rebuild only after
        /// channelInfoData is filled again.
        /// </summary>
        public void ClearChannelList()
        {
            channelList.Clear();
            sourceIdList.Clear();
            channelInfoData.Clear();
            channelListCount = 0;
        }
        /// <summary>
        /// For MBR device types the lists stay empty and channelListCount stays 0. Otherwise the
        /// fetch result replaces channelInfoData, which becomes null if the fetch fails.
        /// </summary>
        public void ReGetChannelList()
        {
            FSLogger.InfoC("[CBHome]");
            ClearChannelList();
            if (IsMbrDeviceType)
            {
                return;
            }
            channelInfoData = GetChannelListData();
            FSLogger.InfoC("[CBHome] end");
        }

        /// <summary>
        /// Rebuilt lazily: when the cached list is empty, each non-empty entry of channelInfoData
        /// is parsed as an int, e.g. ["5", "abc", "7"] gives [5, 7], with the bad entry logged and
        /// skipped.
        /// </summary>
        public IList<int> SourceIdList
        {
            get
            {

                // A set IsUsedCacheMap flag is consumed here: it is cleared and both channel
                // caches are dropped, so both are rebuilt from channelInfoData; whichever of this
                // getter or ChannelList runs first consumes the flag.
                if (TuneWrapper.Instance.IsUsedCacheMap)
                {
                    TuneWrapper.Instance.IsUsedCacheMap = false;
                    channelList.Clear();
                    sourceIdList.Clear();
                }

                FSLogger.InfoC("[CBHome] sourceIdList count = " + (sourceIdList == null ? 0 : sourceIdList.Count));
                FSLogger.InfoC("[CBHome] channelInfoData count = " + (channelInfoData == null ? 0 : channelInfoData.Count));

                // The rebuild happens only for an empty list, so a list with items is returned as
                // it is.
                if ((sourceIdList != null) && (sourceIdList.Count <= 0) && (channelInfoData != null))
                {
                    var channles = channelInfoData;
                    if (channles != null && channles.Count > 0)
                    {
                        FSLogger.InfoC("[CBHome] channelData is not empty");
                        for (int i = 0; i < channles.Count; i++)
                        {
                            if (channles[i] != null && !String.IsNullOrEmpty(channles[i]))
                            {
                                try
                                {
                                    int value = Int32.Parse(channles[i].ToString(), CultureInfo.InvariantCulture);
                                    sourceIdList.Add(value);
                                }
                                catch (Exception ex)
                                {
                                    FSLogger.ErrorC("[CBHome]Exception Occured : " + ex.Message);
                                }
                            }
                        }
                        FSLogger.InfoC("[CBHome] sourceIDList parse success : " + sourceIdList.Count);
                    }
                }
                return sourceIdList;
            }
            // null empties the current list in place; any other value replaces the reference, so
            // later reads return the caller's list and it is not rebuilt while it has items.
            set
            {
                FSLogger.InfoC("[CBHome] sourceIdList setter");
                if (value == null)
                {
                    FSLogger.InfoC("[CBHome] sourceIdList value null !! clear sourceIdList");
                    sourceIdList.Clear();
                    return;
                }
                FSLogger.InfoC("[CBHome] set value sourceIdList = " + (value != null ? value.ToString() : null));
                sourceIdList = value;
            }
        }

        /// <summary>
        /// Same lazy rebuild and cache-flag handling as SourceIdList, but every non-null entry is
        /// kept as text without parsing.
        /// </summary>
        public IList<string> ChannelList
        {
            get
            {
                Utility.Instance.PerformanceCheck("Original Code GetChannelList START");
                if (TuneWrapper.Instance.IsUsedCacheMap)
                {
                    TuneWrapper.Instance.IsUsedCacheMap = false;
                    channelList.Clear();
                    sourceIdList.Clear();
                }
                FSLogger.InfoC("[CBHome] DeviceInfo.ChannelList");
                if ((channelList != null) && (channelList.Count <= 0) && (channelInfoData != null))
                {
                    FSLogger.InfoC("[CBHome] DeviceInfo.ChannelList data not null");
                    var channles = channelInfoData;
                    if (channles == null)
                    {
                        return channelList;
                    }
                    if (channles != null && channles.Count > 0)
                    {
                        FSLogger.InfoC("[CBHome] channelData is not empty");
                        for (int i = 0; i < channles.Count; i++)
                        {
                            if (channles[i] != null)
                            {
                                channelList.Add(channles[i].ToString());
                            }
                        }
                        FSLogger.InfoC("[CBHome] channelData parse success : " + channelList.Count);
                    }
                }

                Utility.Instance.PerformanceCheck("Original Code  GetChannelList END");

                return channelList;
            }
            set
            {
                FSLogger.InfoC("[CBHome] channelList setter");
                if (value == null)
                {
                    FSLogger.InfoC("[CBHome] set null !! clear channelList");
                    channelList.Clear();
                    return;
                }
                channelList = value;
            }
        }
        /// <summary>
        /// Returns null for MBR device types or when the tuner call throws. Countries that use a
        /// channel list get channel numbers; all others get source ids. On success channelInfoData
        /// and channelListCount are updated here as well.
        /// </summary>
        public List<string> GetChannelListData()
        {
            try
            {
                if (IsMbrDeviceType)
                {
                    return null;
                }
                List<string> channelDataResult;

                if (Utility.IsCountryUsingListofChannels())
                {
                    channelDataResult = TuneWrapper.Instance.GetChannelNumberList();
                }
                else
                {
                    channelDataResult = TuneWrapper.Instance.GetSourceIdList();
                }
                channelInfoData = channelDataResult;
                // Should the tuner return null, reading Count throws and the catch below turns
                // that into a null result.
                channelListCount = channelDataResult.Count;
                FSLogger.InfoC("[CBHome] channel list count: " + channelDataResult.Count);
                return channelDataResult;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] getChannelListData Exception Occurred : " + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Subscribes the same callback to four connection events and two Wi-Fi events; an
        /// exception is logged and stops the subscriptions that follow it.
        /// </summary>
        private void AddNetworkChangedCB()
        {
            //Network status change
            try
            {
                FSLogger.InfoC("[CBHome] " + "NetworkCB init start");
                ConnectionManager.ConnectionTypeChanged += OnNetworkChangedCallback;
                ConnectionManager.EthernetCableStateChanged += OnNetworkChangedCallback;
                ConnectionManager.IPAddressChanged += OnNetworkChangedCallback;
                ConnectionManager.ProxyAddressChanged += OnNetworkChangedCallback;
                WiFiManager.ConnectionStateChanged += OnNetworkChangedCallback;
                WiFiManager.DeviceStateChanged += OnNetworkChangedCallback;
                FSLogger.InfoC("[CBHome] " + "NetworkCB init end");
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] " + ex.Message);
            }
        }

        private void RemoveNetworkChangedCB()
        {
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnNetworkChangedCallback;
                ConnectionManager.EthernetCableStateChanged -= OnNetworkChangedCallback;
                ConnectionManager.IPAddressChanged -= OnNetworkChangedCallback;
                ConnectionManager.ProxyAddressChanged -= OnNetworkChangedCallback;
                WiFiManager.ConnectionStateChanged -= OnNetworkChangedCallback;
                WiFiManager.DeviceStateChanged -= OnNetworkChangedCallback;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] " + ex.Message);
            }

        }

        /// <summary>
        /// Returns null for an unregistered key. A null cached value triggers a read, so a string
        /// key whose read returns null is read again on every access.
        /// </summary>
        private object getVconfValue(string key)
        {
            FSLogger.InfoC("[CBHome] " + key);
            if (!vconfDict.ContainsKey(key))
            {
                FSLogger.InfoC("[CBHome] Vconf is not in the dictionary. Please add it! key = " + key);
                return null;
            }

            if (null == vconfDict[key].value)
            {
                updateVconfValue(key);
            }
            return vconfDict[key].value;
        }

        /// <summary>
        /// Reads the key with the Vconf getter that matches its type and overwrites the cached
        /// value. BOOL, INT and DOUBLE store a boxed value on every call, so after one read those
        /// entries are not null.
        /// </summary>
        private void updateVconfValue(string key)
        {
            FSLogger.InfoC("[CBHome]");
            if (!vconfDict.ContainsKey(key))
            {
                FSLogger.InfoC("[CBHome] Vconf is not in the dictionary. Please add it! key = " + key);
                return;
            }

            string vconfString = vconfDict[key].vconfString;
            VconfGetType type = vconfDict[key].type;
            switch (type)
            {
                case VconfGetType.BOOL:
                    {
                        bool b;
                        Vconf.GetBool(vconfString, out b);
                        vconfDict[key].value = b;
                        break;
                    }
                case VconfGetType.DOUBLE:
                    {
                        double d;
                        Vconf.GetDouble(vconfString, out d);
                        vconfDict[key].value = d;
                        break;

                    }
                case VconfGetType.INT:
                    {
                        int i;

                        Vconf.GetInt(vconfString, out i);
                        vconfDict[key].value = i;
                        break;
                    }
                case VconfGetType.STRING:
                    {
                        string s = Vconf.GetString(vconfString);
                        vconfDict[key].value = s;
                        break;
                    }
            }
            // The aToken value is masked in the log; every other value is logged as text.
            FSLogger.InfoC("[CBHome]"
                                + " key= " + key + " ,vconfString= " + vconfString + " ,value= " + (key == "aToken" ? "***" : vconfDict[key].value?.ToString()));
        }
        /// <summary>
        /// Refreshes the title guide item only when CheckDisclaimer passes and the cached category
        /// list contains the live TV setup component; any exception is logged.
        /// </summary>
        private void UpdateLiveTVSetupTitle()
        {
            try
            {
                if (CommonFunctions.Instance.CheckDisclaimer())
                {
                    List<string> ret = new List<string>();
                    string categoryJsonString = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CATEGORY_ID_LIST);
                    FSLogger.InfoC("[CBHome] categoryIDList = " + categoryJsonString);
                    List<string> componentIdList = CBConfig.GetComponentIDAll(JsonMapper.ToObject(categoryJsonString));
                    if (componentIdList.Contains(CommonDefines.COMPONENT_ID_LIVETV_SETUP))
                    {
                        LiveTVSetupCategory.Instance.UpdateData((int)LiveTVSetupCategory.ContentsContentsIndex.TitleGuide);
                    }
                }

            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] " + ex.Message);
            }
        }

        private string GetGuid()
        {
            return Tizen.TV.Service.Sso.Sso.GetGuid();
        }

        /// <summary>
        /// Outside UMD_SUPPORT it only refreshes the layer on a worker thread. With UMD_SUPPORT it
        /// collects dedicated-row app ids missing from the new launcher list and queues their
        /// removal, e.g. dedicated [a, b, c] with launcher [a, c] removes b.
        /// </summary>
        void OnEdenLauncherListChange(IntPtr node, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome]");
            try
            {
                Utility.PrintWholeReponse(userData.ToString(), false);
                updateVconfValue("edenLauncherList");

                if (CBConfig.UGSupportType != CBConfig.UG_SUPPORT_TYPE.UMD_SUPPORT)
                {
                    CBThreadMgr.Instance.SendTaskToWorkerThread(o =>
                    {
                        PrinoRiaLayer.UpdateLayer();
                        return null;
                    });

                    return;
                }
                List<string> newLauncherList = EdenLauncherList;
                List<string> deleteAppIds = new List<string>();
                // The ?. makes a null DedicatedList compare as false, so the loop ends at once.
                for (int i = 0; i < ViewModel.DedicatedList?.Count; i++)
                {
                    string appid = ViewModel.DedicatedList[i];
                    if (false == newLauncherList.Contains(appid))
                    {
                        deleteAppIds.Add(appid);
                        FSLogger.InfoC("[CBHome] Need remove row, appid: " + appid);
                        continue;
                    }
                }
                FSLogger.InfoC("[CBHome] deleteAppIds count is: " + deleteAppIds.Count);

                // Nothing is queued when every dedicated app is still in the launcher list.
                if (deleteAppIds.Count > 0)
                {
                    var deleteAppIdsJson = deleteAppIds.ToSafeJsonElement();
                    if (null != deleteAppIdsJson)
                    {
                        FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.UPDATEDEDICATED, deleteAppIdsJson, DateTime.UtcNow, ViewModel.Instance.RemoveDedicatedRow, false, nameof(OnEdenLauncherListChange));
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.InfoC("exception is: " + e.Message);
            }
        }
        /// <summary>
        /// Adds 5000 ms per call and caps at 60000: the first call returns 5000, the twelfth 60000,
        /// and later calls keep returning 60000 until SetLangChangeDefaultTimer resets the counter.
        /// </summary>
        private uint GetLangChangeDelayTimer()
        {
            // 60 * 1000 ms, a cap of one minute.
            const uint maxTime = 60 * 1000;
            if (nLangChangeDelayTimer >= maxTime)
            {
                FSLogger.InfoC("[CBHome] LangChangeDelayTimer = " + maxTime);
                return maxTime;
            }

            nLangChangeDelayTimer += 5 * 1000;

            FSLogger.InfoC("[CBHome] LangChangeDelayTimer = " + nLangChangeDelayTimer);
            return nLangChangeDelayTimer;
        }
        /// <summary>
        /// Called from Init; resetting here restarts the delay series at 5 s for the next language
        /// change.
        /// </summary>
        public void SetLangChangeDefaultTimer()
        {
            FSLogger.InfoC("[CBHome] [" + CBRelease.VERSION + "]");
            nLangChangeDelayTimer = 0;
            bWaitLangChanged = false;
        }
    }
}
