/*
 * Keeps device, locale, token and feature settings in static fields that mirror Tizen vconf keys
 * and system-setting keys, and adds helpers for a login flag file and for reading feature config.
 * The static constructor runs once. In order, it watches the enforce-login folder, loads every
 * public field tagged SystemInfo or VconfInfo through reflection and registers change callbacks
 * that rewrite those fields, loads the default country, derives the arrow key names from the
 * language, and subscribes to power-state changes. Change callbacks call SetFieldValue again and,
 * for some keys, raise EventMediator events. Atoken picks its token source from the terms-agree
 * state, and RequestSSOAtoken raises a vconf request flag and runs a caller action. Dispose
 * unregisters the power handler and the callbacks set up at start.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using System.Text;

using System.Threading.Tasks;

using Tizen.Applications;

using System.Runtime.InteropServices;

using Tizen.Network.WiFi;

using CSAccount;

using System.IO;

namespace CSAccount.Common_Util

{
    using System.Xml.Serialization;



    using System.Diagnostics;

    using System.Reflection;

    using System.Timers;



    using Tizen.TV.Service.Settings;

    public partial class DeviceInfo

    {



        #region vconf_key

        public const string STR_STOKEN = "SToken";

        public const string STR_ATOKEN = "AToken";

        public const string STR_PREATOKEN = "PreToken";       



        #region SSO Config

        /// <summary>
        /// The vconf path that CountryDefault reads only when countryDefautSettingKey holds the
        /// enum default. It is also the VconfInfo key that fills VconfCountryDefault.
        /// </summary>
        public const string VCONF_KEY_COUNTRY_DEFAULT = "db/sso/sso_country_default";

        /// <summary>
        /// Parsed once from a name string at type load. If the result equals the enum default,
        /// InitCountryDefaultInfo skips the system-setting path and CountryDefault reads vconf
        /// instead.
        /// </summary>
        private static Tizen.TV.System.Information.SystemSettingsKey countryDefautSettingKey = SSOUtil.EnumParse<Tizen.TV.System.Information.SystemSettingsKey>("SYSTEM_SETTINGS_KEY_SSO_SSO_COUNTRY_DEFAULT");

        public const string VCONF_KEY_SSO_RELAUNCH_STATE = "memory/sso/relaunch_status";

        public const string NUMBERPAD_STATUS = "memory/function-osd/number_pad_show";

        public const string VCONF_KEY_SIGNIN_DONE_OOBE = "db/wizard/wizard_currentpage_name";

        public const string VCONF_ACCOUNT_PROFILE_SYNC_COUNT = "memory/sso/profile_sync_count";



        public const string VCONFKEY_ISF_INPUT_PANEL_PORT_GEOMETRY = "memory/isf/input_panel_port_geometry";

        public const string VCONFKEY_ISF_INPUT_PANEL_LAND_GEOMETRY = "memory/isf/input_panel_land_geometry";

        //SSO

        public const string VCONFKEY_SSO_PROCESS_TYPE = "db/sso/process_type";

        public const string VCONFKEY_EASYSETUP_MOBILE_OOBE = "db/easysetup/mobile_oobe";

        public const string VCONFKEY_RESET_TERMS_HOMEDATA = "db/homedatacontrol/data_db_reset";

        public const string VCONFKEY_SKIP_ACCOUNT = "db/sso/skip_account";

        public const string VCONFKEY_ENFORCE_LOGIN = "db/comss/enforcelogin";

        public const string VCONFKEY_DISABLE_ENFORCE_LOGIN = "db/sso/disable_enforcelogin";

        /// <summary>
        /// Besides updating TermsAgreeStatus, the change callback in InitVconfInfos raises
        /// EVENT_TERMS_STATUS_CHANGED for this key.
        /// </summary>
        public const string VCONFKEY_TERMS_AGREE_STATUS = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
        //Access Token

        public const string VCONFKEY_ATOKEN = "db/comss/atoken";

        /// <summary>
        /// Not mirrored by a VconfInfo field. Atoken, RequestSSOAtokenForLogin and RequestSSOAtoken
        /// read it directly into SSOAtoken, and RequestSSOAtoken watches it with a one-shot
        /// callback.
        /// </summary>
        public const string VCONFKEY_SSO_ATOKEN = "db/comss/ssoatoken";

        /// <summary>
        /// InitVconfInfos fills fields tagged VconfInfo through SetFieldValue and rewrites them on
        /// every key change. The declared field type picks the string, bool or int vconf getter.
        /// Only public fields are found, because GetFields() with no flags returns public members
        /// only.
        /// </summary>
        [VconfInfo(VCONFKEY_EASYSETUP_MOBILE_OOBE)]

        public static string EasySetupInOOBE = string.Empty;

        /// <summary>
        /// Only the value 1 counts as agreed. Any other value, including the initial 0, makes
        /// Atoken and UsingPreAtoken take the SSO token path.
        /// </summary>
        [VconfInfo(VCONFKEY_TERMS_AGREE_STATUS)]

        public static int TermsAgreeStatus = 0;

        /// <summary>
        /// ForceLoginSupportByConfig returns false when this holds 2, whatever the other inputs
        /// are.
        /// </summary>
        [VconfInfo(VCONFKEY_ENFORCE_LOGIN)]

        public static int EnforceLoginVconf = 0;

        /// <summary>
        /// When true, ForceLoginSupportByConfig returns false whatever the other inputs are.
        /// </summary>
        [VconfInfo(VCONFKEY_DISABLE_ENFORCE_LOGIN)]

        public static bool DisableLoginVconf = false;

        //SSO give preAtoken for inter solution

        public const string VCONFKEY_PRE_ATOKEN = "db/comss/preatoken";

        /// <summary>
        /// Mirrored like the other vconf fields, but SetFieldValue leaves its value out of the log
        /// by name.
        /// </summary>
        [VconfInfo(VCONFKEY_PRE_ATOKEN)]

        public static string PreAtoken = string.Empty;



        [VconfInfo(VCONF_KEY_COUNTRY_DEFAULT)]

        public static string VconfCountryDefault = String.Empty;



        //For aToken verifycode

        public const string VCONFKEY_REQUEST_GET_SSOATOKEN = "memory/comss/get_ssoatoken";

        //For OOBE check for easy setup

        public const string VCONFKEY_WIZARD_MODE = "memory/wizard/wizard_mode";



        [VconfInfo(VCONFKEY_WIZARD_MODE)]

        public static string WizardMode = string.Empty;



        public const string VCONFKEY_COMSS_INFOLINK = "db/comss/infolinkversion";

        [VconfInfo(VCONFKEY_COMSS_INFOLINK)]

        public static string InfoLinkVersion = string.Empty;



        public const string VCONFKEY_MENU_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";

        /// <summary>
        /// IsHighContrast reads this, with only 1 meaning on. Its change callback also raises
        /// EVENT_HIGHCONTRAST_CHANGED with intValue == 1.
        /// </summary>
        [VconfInfo(VCONFKEY_MENU_HIGHCONTRAST)]

        public static int HighContrast;



        public const string VCONFKEY_MENU_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";

        /// <summary>
        /// IsEnlargeMenu reads this, with only 1 meaning on. Its change callback raises
        /// EVENT_ENLARGE_CHANGED in the same way.
        /// </summary>
        [VconfInfo(VCONFKEY_MENU_FOCUSZOOM)]

        public static int EnlargeMenu;



        public const string VCONFKEY_WELCOME_MODE_STATUS = "memory/welcome_mode/power_animation";

        [VconfInfo(VCONFKEY_WELCOME_MODE_STATUS)]

        public static int WelcomeModeStatus = 0;



        /// <summary>
        /// Atoken falls back to this token after terms agreement when GlobalAtoken is null or
        /// empty. Its value is kept out of the log.
        /// </summary>
        [VconfInfo(VCONFKEY_ATOKEN)]

        public static string GlobalVconfAtoken = String.Empty;



        public const string VCONFKEY_SSP_DOMAIN = "db/sso/ssp_domain";

        [VconfInfo(VCONFKEY_SSP_DOMAIN)]

        public static string SSPDomain = string.Empty;



        public const string VCONFKEY_SSO_SA_USER_COUNTRYCODE = "db/sso/sa_user_country_code";

        [VconfInfo(VCONFKEY_SSO_SA_USER_COUNTRYCODE)]

        public static string SAUserCountryCode = string.Empty;

        #endregion



        #region MessagePort

        public const string MESSAGE_NAME_NEXT = "NEXT_KEY";

        public const string MESSAGE_NAME_PREV = "PREV_KEY";



        public const string MESSAGE_NAME_GOSPECPAGE = "GOSPECPAGE_KEY";



        public const string MESSAGE_NAME_DEFAULT = "DEFAULT_KEY";

        public const string MESSAGE_NAME_NOT_DISPLAY = "NOT_NEED_TO_DISPLAY";

        #endregion



        /// <summary>
        /// Created at type load. EnforceLoginFileMonitor sets its Path and handlers only when the
        /// folder exists; otherwise it never raises events.
        /// </summary>
        private static FileSystemWatcher fileSystemWatcher = new FileSystemWatcher();

        /// <summary>
        /// Extra work to run after a system-setting change callback has refreshed its field.
        /// InitSystemSettingInfos looks it up by setting key, and only LocaleLanguage has an entry.
        /// </summary>
        static Dictionary<Tizen.TV.System.Information.SystemSettingsKey, _EventHandler> SystemKeyCBExtendAction = new Dictionary<Tizen.TV.System.Information.SystemSettingsKey, _EventHandler>() {

            {

                Tizen.TV.System.Information.SystemSettingsKey.LocaleLanguage, new _EventHandler((obj)=>{

                    // Receives the refreshed field value. A value that is not a string skips all
                    // of the language handling.
                    if (obj is string str)

                    {

                        SSOLogger.Info("Language is changed " + str);

                        // Recomputes the arrow key names because the new language may switch text
                        // direction. SetKeyName reads Lang, which SetFieldValue has already
                        // updated before this handler runs.
                        SetKeyName();

                        // The converted name is compared with the current resource culture, so a
                        // new CultureInfo is built only when the culture actually changes.
                        string dotnetLanguageCountryCode = SSOUtil.TizenToDotnetLocale(str);

                        if (!dotnetLanguageCountryCode.Equals(MyAccountTextResources.MyAccountTextResources.Resources.Culture.ToString()))

                        {

                            MyAccountTextResources.MyAccountTextResources.Resources.Culture = new System.Globalization.CultureInfo(dotnetLanguageCountryCode);

                        }



                        // Raised after the culture update so subscribers load resources in the new
                        // language.
                        EventMediator.Trigger(SSOEvent.EVENT_LANGUAGE_CHANGED, str);



                    }



                })

            }



         };

        /// <summary>
        /// Holds the callback registered for each vconf key, so Dispose can pass the same delegate
        /// to IgnoreKeyChanged and the delegates stay reachable. When a key appears twice, only the
        /// last callback is kept.
        /// </summary>
        private static Dictionary<string, Tizen.TV.System.Vconf.VconfCallBack> VconfInfoCB = new Dictionary<string, Tizen.TV.System.Vconf.VconfCallBack> { };

        // Keeps the SSO token change callbacks reachable while the native side may still call them.
        private static readonly List<Tizen.TV.System.Vconf.VconfCallBack> ssoAtokenCBRefs = new List<Tizen.TV.System.Vconf.VconfCallBack>();





        #endregion



        #region Common Default Access Token

        /// <summary>
        /// Cached default country. InitCountryDefaultInfo and its change callback fill it when the
        /// setting key is usable; otherwise CountryDefault fills it from vconf on each read.
        /// </summary>
        private static string countryDefaultStr = string.Empty;



        /// <summary>
        /// Cached SSO token. RequestSSOAtokenForLogin and RequestSSOAtoken refresh it, and Atoken
        /// refreshes it when it is empty; UsingPreAtoken tests it. Being private, reflection in the
        /// init methods skips it.
        /// </summary>
        private static string SSOAtoken = string.Empty;



        /// <summary>
        /// InitSystemSettingInfos fills fields tagged SystemInfo from the named setting and
        /// refreshes them through a change callback. This one is Atoken's first choice after terms
        /// agreement.
        /// </summary>
        [SystemInfo(Tizen.TV.System.Information.SystemSettingsKey.MyaccountToken)]

        public static string GlobalAtoken = string.Empty;




        #endregion



        #region SystemInfoKey

        [SystemInfo(Tizen.TV.System.Information.SystemSettingsKey.TvdName)]

        public static string DeviceName = string.Empty;



        [SystemInfo(Tizen.TV.System.Information.SystemSettingsKey.LocaleCountry)]

        public static string CountryCode = string.Empty;



        [SystemInfo(Tizen.TV.System.Information.SystemSettingsKey.CtcDuid)]

        public static string DUID = string.Empty;



        [SystemInfo(Tizen.TV.System.Information.SystemSettingsKey.CtcModelId)]

        public static string ModelID = string.Empty;



        /// <summary>
        /// Input to VDLangCode and to the right-to-left check. A change to it also runs the
        /// LocaleLanguage entry in SystemKeyCBExtendAction.
        /// </summary>
        [SystemInfo(Tizen.TV.System.Information.SystemSettingsKey.LocaleLanguage)]

        public static string Lang = string.Empty;

        #endregion





        #region Get Global Setting





        #region Hyper Setting



        /// <summary>
        /// DisableMenuItems disables each of these names for this app with one settings call per
        /// name.
        /// </summary>
        public static readonly string[] MenuItems = new string[] { "sm-zoom-to-fill", "osd-language", "softwareupdate", "self-diagnosis", "pip", "signal-information", "broadcasting" };

        /// <summary>
        /// Null when there is no current application or no application info, because of the
        /// null-conditional chain.
        /// </summary>
        public static readonly string CurrentAppID = Tizen.Applications.Application.Current?.ApplicationInfo?.ApplicationId;

        /// <summary>
        /// Set by SetKeyName: NEXT is Right and PREV is Left for left-to-right languages, and they
        /// are swapped for right-to-left ones.
        /// </summary>
        public static string KEYNAME_NEXT { get; set; } = string.Empty;

        public static string KEYNAME_PREV { get; set; } = string.Empty;



        public static readonly string ENFORCE_LOGIN_FOLDER = "/opt/share/com.quavilor.tv.CSAccount";

        public static readonly string ENFORCE_FILE_NAME = "enforce_login";

        /// <summary>
        /// Folder, then '/', then the file name. This full path is what OnChanged compares with
        /// e.FullPath, so both must be built the same way.
        /// </summary>
        public static readonly string ENFORCE_LOGIN_FILE = ENFORCE_LOGIN_FOLDER + '/' + ENFORCE_FILE_NAME;



        /// <summary>
        /// Cached existence of the flag file. EnforceLoginFileMonitor sets it at start and
        /// OnChanged keeps it current. ForceLoginSupport and the read, write and first-run helpers
        /// test this flag rather than the disk.
        /// </summary>
        public static bool EnforceFileExit = false;



        /// <summary>
        /// The order matters: the file flag is set before ForceLoginSupport is logged, and
        /// InitSystemSettingInfos loads Lang before SetKeyName uses it. An exception skips the
        /// remaining steps but is only logged, so the type still loads and unreached fields keep
        /// their initial values.
        /// </summary>
        static DeviceInfo()

        {

            try



            {



                EnforceLoginFileMonitor();

                // At this point the vconf-backed EnforceLoginVconf and DisableLoginVconf still
                // hold their initial values, because InitVconfInfos runs later.
                SSOLogger.Info($"{ForceLoginSupport}");



                InitSystemSettingInfos();

                InitCountryDefaultInfo();

                InitVconfInfos();

                SetKeyName();



                string platformSmartType = System.Environment.GetEnvironmentVariable("PlatformSmartType");

                SSOLogger.Info("Platform smart type: " + platformSmartType);

                // Subscribed last; Dispose removes this handler.
                Tizen.TV.System.Manager.Deviced.StateChanged += OnPowerStateChanged;

            }

            catch (Exception ex)

            {

                SSOLogger.Err("Get accessibility setting error: " + ex.Message + " : " + ex.StackTrace + " ");

            }





        }

        /// <summary>
        /// Relies on CurrentAppID so the settings service can tie the disabled items to this app.
        /// </summary>
        public static void DisableMenuItems()

        {

            SSOLogger.Start();

            foreach (string menu in MenuItems)

            {

                Tizen.TV.Service.Settings.Settings.DisableItem(menu, CurrentAppID);

            }

        }

        /// <summary>
        /// Undoes DisableMenuItems in one call by removing every item disabled under this app id.
        /// </summary>
        public static void EnableMenuItems()

        {

            SSOLogger.Start("EnableZoomFill " + CurrentAppID);

            Tizen.TV.Service.Settings.Settings.RemoveDisabledItemsByAppname(CurrentAppID);

        }









        /// <summary>
        /// Created by the field initializer before the static constructor body runs. All state is
        /// static, so the instance mainly gives access to Dispose.
        /// </summary>
        static readonly DeviceInfo instance = new DeviceInfo();

        public static DeviceInfo Instance

        {

            get { return instance; }

        }

        /// <summary>
        /// When countryDefautSettingKey is default, reads vconf on every get and overwrites the
        /// cache. Otherwise returns the value kept by InitCountryDefaultInfo, which may still be
        /// empty if that setting was never read.
        /// </summary>
        public static string CountryDefault

        {

            get

            {

                if (countryDefautSettingKey == default)

                {

                    SSOLogger.Info("Get CountryDefault From vconf");

                    countryDefaultStr = Tizen.TV.System.Vconf.GetString(VCONF_KEY_COUNTRY_DEFAULT);

                }

                SSOLogger.Info("countryDefault : " + countryDefaultStr);

                return countryDefaultStr;

            }

        }



        /// <summary>

        /// SSO_V6_RF_PD_PH2_CR #27

        /// SA Atoken where can use global

        /// But not all the cases can use atoken

        ///When OOBE before Terms agree, Cannot use Atoken



        /// </summary>

        /// <returns></returns>

        public static string Atoken

        {

            // Before terms agreement, returns the cached SSO token and loads it from vconf only
            // when the cache is empty, so a non-empty cache is never reread here. After agreement,
            // returns GlobalAtoken, or GlobalVconfAtoken when that is null or empty. Example:
            // agreed terms, empty GlobalAtoken and a filled vconf token returns the vconf token.
            get

            {

                if (TermsAgreeStatus != 1)

                {

                    if (string.IsNullOrEmpty(SSOAtoken))

                    {

                        //As App starting not have this variable  before Terms Agree, Global vconf key will not set

                        SSOAtoken = Tizen.TV.System.Vconf.GetString(VCONFKEY_SSO_ATOKEN);

                    }

                    // Logs only whether the token is empty, never the token itself.
                    SSOLogger.Info($"new login process in OOBE before Terms agree, ssoAtoken is empty : {string.IsNullOrEmpty(SSOAtoken)}");

                    return SSOAtoken;



                }

                // Starts with the system-setting token, which is replaced below only when it is
                // null or empty.
                string gets = GlobalAtoken;

                SSOLogger.Info($"get atoken from systeminfo is empty : {string.IsNullOrEmpty(GlobalAtoken)}");

                if (string.IsNullOrEmpty(GlobalAtoken))

                {

                    SSOLogger.Info($"get atoken from systeminfo is empty : {string.IsNullOrEmpty(GlobalVconfAtoken)}");

                    gets = GlobalVconfAtoken;



                }

                return gets;





            }

        }

        /// <summary>
        /// True only before terms agreement while the cached SSO token is empty. It does not
        /// refresh the cache, so callers load SSOAtoken from vconf first, as both request methods
        /// do.
        /// </summary>
        public static bool UsingPreAtoken

        {

            get

            {

                if (TermsAgreeStatus != 1) //Terms not enaged

                {

                    bool isSSOAtokenEmpty = string.IsNullOrEmpty(SSOAtoken);

                    SSOLogger.Info($"isSSOAtokenEmpty : {isSSOAtokenEmpty} ");

                    return isSSOAtokenEmpty;

                }

                return false;

            }



        }

        //Before Tav to use sso

        public static void RequestSSOAtokenForLogin()

        {



            // Refreshes the cache first so UsingPreAtoken decides on the current vconf value. The
            // request flag is raised only when no token is present, and this method sets up no
            // callback or timeout.
            SSOLogger.Start();

            SSOAtoken = Tizen.TV.System.Vconf.GetString(VCONFKEY_SSO_ATOKEN);

            if (UsingPreAtoken)

            {

                Tizen.TV.System.Vconf.SetBool(VCONFKEY_REQUEST_GET_SSOATOKEN, true);



            }





        }

        /// <summary>
        /// Always returns true, even after a caught exception. With a token already cached, the
        /// action runs at once on the caller's thread. Otherwise it registers a one-shot callback
        /// on the SSO token key, sets the request flag and starts a 30 second timer. The action
        /// then runs on a timer thread when the timer fires, whether or not a token has arrived.
        /// </summary>
        public static bool RequestSSOAtoken(Action action)

        {



            SSOLogger.Start($"isSSOAtokenEmpty : {string.IsNullOrEmpty(SSOAtoken)} ");



            try

            {

                //After TavToSSO

                System.Timers.Timer t = new System.Timers.Timer(30000);

                // With AutoReset false, Elapsed fires once, so this path runs the action at most
                // once per call.
                t.AutoReset = false;

                ElapsedEventHandler handler = (object o, ElapsedEventArgs e) =>

                    {

                        SSOLogger.Info("after 30 second, sso atoken also empty then run action");

                        action?.Invoke();

                    };

                //sso token verification for external client

                SSOAtoken = Tizen.TV.System.Vconf.GetString(VCONFKEY_SSO_ATOKEN);

                // Tests the value just loaded from vconf; true means no SSO token is available
                // yet.
                if (UsingPreAtoken) //SSOAtoken is Empty

                {

                    SSOLogger.Info("need to get ssoatoken");

                    // Runs from the native side when the key changes. It reads the key name from
                    // the node and unregisters that key on a worker task, so the unregistration
                    // happens outside the native callback.
                    Tizen.TV.System.Vconf.VconfCallBack tempssoAtokenChangedCB = (node, userData) =>

                      {

                          Tizen.TV.System.VconfKeyNode result = Marshal.PtrToStructure<Tizen.TV.System.VconfKeyNode>(node);

                          string keyName = Marshal.PtrToStringAnsi(result.keyname);

                          System.Action action1 = () =>

                            {

                                Tizen.TV.System.Vconf.UnSetKeyChanged(keyName);

                            };

                          Task.Run(action1);

                      };

                    Tizen.TV.System.Vconf.VconfCallBack ssoAtokenChangedCB = tempssoAtokenChangedCB;

                    // Locked because several calls may add delegates to the shared list at the
                    // same time.
                    lock (ssoAtokenCBRefs)

                    {

                        ssoAtokenCBRefs.Add(ssoAtokenChangedCB);

                    }

                    // The delegate pointer is passed as the user data. ssoAtokenCBRefs keeps a
                    // reference to ssoAtokenChangedCB once this method returns.
                    Tizen.TV.System.Vconf.NotifyKeyChanged(VCONFKEY_SSO_ATOKEN, ssoAtokenChangedCB, Marshal.GetFunctionPointerForDelegate(ssoAtokenChangedCB));

                    // Set only after the callback is registered, so a token written in response to
                    // the flag is not missed.
                    Tizen.TV.System.Vconf.SetBool(VCONFKEY_REQUEST_GET_SSOATOKEN, true);

                    // Attached just before Start, so the timer fires only on this path; the timer
                    // built above is otherwise left unused.
                    t.Elapsed += handler;

                    SSOLogger.Info("Start SSOAtoken timer to check");

                    t.Start();





                }

                else //Not SSOAtoken is Empty

                {

                    //Using preventAtoken



                    SSOLogger.Info("have ssoatoken, then invoke");

                    action?.Invoke();





                }

            }

            catch (Exception e)

            {

                // Exceptions are only logged, and the method still returns true.
                SSOLogger.Err(e.Message + " : " + e.StackTrace);

            }



            return true;

        }

        #endregion



        #region Enforce login



        /// <summary>
        /// Create makes an empty file, or truncates an existing one. Delete does nothing when the
        /// file is missing. EnforceFileExit is not set here; OnChanged updates it when the watcher
        /// is active. Exceptions are logged and rethrown to the caller.
        /// </summary>
        public static void EnforceLoginFileOperation(EnforceLoginFileOperationType filOperationType)

        {

            SSOLogger.Start($"EnforceLoginFileOperation {filOperationType}");

            try

            {

                switch (filOperationType)

                {

                    case EnforceLoginFileOperationType.ENFORCE_LOGIN_FLAG_FILE_CREATE:

                        // Close releases the handle that Create returns, so later reads and writes
                        // can open the file.
                        System.IO.File.Create(ENFORCE_LOGIN_FILE).Close();

                        break;

                    case EnforceLoginFileOperationType.ENFORCE_LOGIN_FLAG_FILE_DELETE:

                        System.IO.File.Delete(ENFORCE_LOGIN_FILE);

                        break;

                    default:

                        SSOLogger.Err("Not Supported Case");

                        break;

                }

            }

            catch (Exception e)

            {

                SSOLogger.Err(e.Message + " : " + e.StackTrace);

                throw e;

            }



        }



        /// <summary>
        /// Acts only when the folder exists: it records whether the file exists, then watches the
        /// folder. If the folder is missing, nothing is watched and EnforceFileExit stays false for
        /// the rest of the run.
        /// </summary>
        private static void EnforceLoginFileMonitor()

        {

            SSOLogger.Start();

            try

            {

                if (System.IO.Directory.Exists(ENFORCE_LOGIN_FOLDER))

                {

                    EnforceFileExit = System.IO.File.Exists(ENFORCE_LOGIN_FILE);

                    SSOLogger.Info($"ENFORCE_LOGIN_FILE exist {EnforceFileExit} and Monitor ENFORCE_LOGIN_FOLDER");



                    // Path must be set before EnableRaisingEvents turns the watch on.
                    fileSystemWatcher.Path = ENFORCE_LOGIN_FOLDER;



                    fileSystemWatcher.Changed += OnChanged;



                    fileSystemWatcher.Created += OnChanged;



                    fileSystemWatcher.Deleted += OnChanged;



                    fileSystemWatcher.EnableRaisingEvents = true;



                }





            }

            catch (Exception e)

            {

                SSOLogger.Err(e.Message + " : " + e.StackTrace);

            }







        }





        /// <summary>
        /// Called for every file in the watched folder, so other paths are ignored. Changed events
        /// leave the flag as it is; only Created and Deleted change it. Renames are not subscribed
        /// and so do not update the flag.
        /// </summary>
        public static void OnChanged(object sender, FileSystemEventArgs e)

        {

            SSOLogger.Start($"{sender} : file : {e.FullPath} : {e.ChangeType}");

            if (e.FullPath == ENFORCE_LOGIN_FILE)

            {

                if (e.ChangeType == WatcherChangeTypes.Deleted)

                {

                    EnforceFileExit = false;

                }

                else if (e.ChangeType == WatcherChangeTypes.Created)

                {

                    EnforceFileExit = true;

                }



            }

            SSOLogger.End($"enforceFileExit {EnforceFileExit}");  



        }



        /// <summary>
        /// Writes only when EnforceFileExit is true, and WriteAllText replaces the whole contents.
        /// Returns false when the flag is false or the write throws.
        /// </summary>
        public static bool EnforceLoginFileOperationUpdateContents(string contents)

        {

            SSOLogger.Start("EnforceLoginFileOperationUpdateContents");

            try

            {





                if (!EnforceFileExit)

                {

                    SSOLogger.Info(ENFORCE_LOGIN_FILE + " is not existed");

                    return false;

                }



                System.IO.File.WriteAllText(ENFORCE_LOGIN_FILE, contents);

            }

            catch (Exception e)

            {

                SSOLogger.Err(e.Message + " : " + e.StackTrace);

                return false;

            }





            return true;

        }

        /// <summary>
        /// The out value is always assigned: the file text on success, or an empty string when the
        /// flag is false or the read throws.
        /// </summary>
        public static bool EnforceLoginFileOperationGetContents(out string contents)

        {

            SSOLogger.Start("EnforceLoginFileOperationGetContents");

            try

            {





                if (!EnforceFileExit)

                {

                    SSOLogger.Info(ENFORCE_LOGIN_FILE + " is not existed");

                    contents = "";

                    return false;

                }



                contents = System.IO.File.ReadAllText(ENFORCE_LOGIN_FILE);

            }

            catch (Exception e)

            {

                SSOLogger.Err(e.Message + " : " + e.StackTrace);

                contents = "";

                return false;

            }





            return true;

        }



        /// <summary>
        /// Returns false at once when the file is absent. An empty file marks a first run: the file
        /// is deleted if config does not force login, otherwise "Y" is written. Example: empty file
        /// with forced login writes Y and returns true; the next call reads Y, changes nothing and
        /// returns true again.
        /// </summary>
        public static bool CheckEnforceLoginUserFirstExperience()

        {

            SSOLogger.Start();



            if (!EnforceFileExit)

            {

                SSOLogger.Info(ENFORCE_LOGIN_FILE + " is not existed");

                return false;

            }



            string readcontents;

            // The return value is ignored. On failure readcontents is an empty string, which takes
            // the first-run branch.
            EnforceLoginFileOperationGetContents(out readcontents);



            SSOLogger.Info("readcontents is " + readcontents);



            if (readcontents.Length == 0) //First Time

            {

                SSOLogger.Info("First Experienced Need to mark or delete");

                if (!ForceLoginSupportByConfig)

                {

                    SSOLogger.Info("need to Delete file");

                    // Can throw, because EnforceLoginFileOperation rethrows, and this method does
                    // not catch it.
                    EnforceLoginFileOperation(EnforceLoginFileOperationType.ENFORCE_LOGIN_FLAG_FILE_DELETE);



                }

                else

                {

                    SSOLogger.Info("need to Mark it by Y");

                    EnforceLoginFileOperationUpdateContents("Y");





                }



            }

            // ForceLoginSupportByConfig is evaluated again here, which reads the feature key once
            // more.
            return ForceLoginSupportByConfig;



        }











        #endregion



        #region Hyper High setting

        /// <summary>
        /// Only 1 counts as on; any other stored value reads as off.
        /// </summary>
        public static bool IsHighContrast

        {

            get

            {

                return HighContrast == 1;

            }

        }

        public static bool IsEnlargeMenu

        {

            get

            {

                return EnlargeMenu == 1;

            }

        }



        /// <summary>
        /// SetKeyName sets this from the language's text direction on start and on every language
        /// change.
        /// </summary>
        public static bool IsReverseOSD

        {

            get;

            set;

        }

        #endregion



        #region FMS Feature Config



        /// <summary>
        /// Each feature property reads config on every get without caching. A failed read yields
        /// the type's default through GetFMSKeyValue, here false.
        /// </summary>
        public static bool WallSupport

        {

            get

            {

                return GetFMSKeyValue<bool>("com.quavilor/featureconf/the_wall_support");

            }

        }



        /// <summary>
        /// A failed or null read returns an empty string rather than null.
        /// </summary>
        public static string ProductDeviceSID

        {

            get

            {

                return GetFMSKeyValue<string>("com.quavilor/featureconf/product.device_sid");

            }

        }

        public static int TheWallVersion

        {

            get

            {

                return GetFMSKeyValue<int>("com.quavilor/featureconf/the_wall_version");

            }

        }



        public static bool ProjectorSupport

        {

            get

            {

                return GetFMSKeyValue<bool>("com.quavilor/featureconf/projector_feature_support");

            }

        }



        public static bool SmartMonitorSupport

        {

            get

            {

                return GetFMSKeyValue<bool>("com.quavilor/featureconf/product.smart_monitor_feature_support");

            }

        }



        public static bool RemovableTunerSupport

        {

            get

            {

                return GetFMSKeyValue<bool>("com.quavilor/featureconf/broadcast.removable_rf_tuner_support");

            }

        }



        public static bool RegistrationSerialSupport

        {

            get

            {

                return GetFMSKeyValue<bool>("com.quavilor/featureconf/account.register_serial");

            }

        }



        /// <summary>
        /// Reads the key directly instead of through GetFMSKeyValue, and maps any exception to
        /// false.
        /// </summary>
        public static bool CustomizationSupport

        {

            get

            {

                bool isSupport = false;



                try

                {

                    //Not Getfmskey because uuid is empty

                    isSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/customization.setting_support");



                }

                catch (Exception ex)

                {

                    SSOLogger.Err("failed to get FMS Value " + ex.Message);

                    isSupport = false;

                }



                return isSupport;

            }

        }



        public static bool BnRSupport

        {

            get

            {

                return GetFMSKeyValue<bool>("com.quavilor/featureconf/bnr.autosetup_support");

            }

        }



        public static bool InternetSyncSupport

        {

            get

            {

                return GetFMSKeyValue<bool>("com.quavilor/featureconf/browser.support");

            }

        }



        //Smart Hub v6 Force Login Not CI 031

        public static bool ForceLoginSupport

        {

            // Needs both the flag file and the config conditions. Example: file present, feature
            // key true, EnforceLoginVconf 0 and DisableLoginVconf false gives true; without the
            // file it gives false whatever the config says.
            get

            {

                if (!EnforceFileExit)

                {

                    SSOLogger.Info("EnforceFile Not Exist");

                    return false;



                }

                return ForceLoginSupportByConfig;

            }

        }



        /// <summary>
        /// Any exception while reading the key counts as not supported.
        /// </summary>
        public static bool ForceLoginFmsSupport

        {

            get

            {



                bool isSupport = false;



                try

                {

                    isSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/account.signin_mandatory");



                }

                catch (Exception ex)

                {

                    SSOLogger.Err(ex.Message + " : " + ex.StackTrace);

                    isSupport = false;

                }



                return isSupport;

            }





        }



        //Smart Hub v6 Force Login Define

        //VconfKey comss/enforcelogin and fms key account.signin_mandatory

        //Enable com.quavilor.tv.CSAccount in enforce_login folder

        //Read the contents read from the file editline.conf 

        //Forbid Skip Account And Exit in HyperHub,ImageHub, onboarding only in this case

        public static bool ForceLoginSupportByConfig

        {

            // True only when the feature key is true, EnforceLoginVconf is not 2 and
            // DisableLoginVconf is false. Example: key true with EnforceLoginVconf 2 gives false.
            // ForceLoginFmsSupport is read twice per get, once for the log and once for the test.
            get

            {



                bool totalForceLogin = false;





                SSOLogger.Info($"forceLoginFmsSupport : {ForceLoginFmsSupport}/// EnforceLoginVconf : {EnforceLoginVconf} /// DisableLoginVconf : {DisableLoginVconf}");

                if (!(ForceLoginFmsSupport) || EnforceLoginVconf == 2 || DisableLoginVconf)

                {

                    totalForceLogin = false;



                }

                else

                {

                    totalForceLogin = true;

                }



                SSOLogger.Info($"totalForceLogin : {totalForceLogin}");







                return totalForceLogin;

            }

        }





        #endregion



        /// <summary>
        /// Read as a bool through GetFMSKeyValue, so a failed read gives false.
        /// </summary>
        public static bool IsPartnerProduct

        {

            get

            {

                return GetFMSKeyValue<bool>("com.quavilor/featureconf/product.partner.string_id");

            }

        }



        /// <summary>
        /// Read from system info on every get and written to the log in full.
        /// </summary>
        public static string SerialNumber

        {

            get

            {

                string serialNumber = Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.SystemInfo_String_Tv_Serial);

                SSOLogger.Info("SerialNumber : " + serialNumber);

                return serialNumber;

            }





        }



        /// <summary>
        /// Returns the text before the first underscore, or "en" when Lang is null or has no
        /// underscore. Example: ko_KR gives ko, while fr or an empty Lang gives en.
        /// </summary>
        public static string VDLangCode

        {

            get

            {

                string defaultLang = "en";



                if (Lang != null)

                {

                    string languageCountryCode = Lang;

                    int pos = languageCountryCode.IndexOf('_');



                    if (pos != -1)

                    {

                        defaultLang = languageCountryCode.Substring(0, pos);

                    }

                }



                return defaultLang;

            }



        }





        #endregion







        /// <summary>
        /// T picks the config getter; for any other T no getter runs and the default of T is kept.
        /// val is dynamic so each branch can store its own type. Exceptions are logged and leave
        /// the default, for example false for bool and 0 for int.
        /// </summary>
        public static T GetFMSKeyValue<T>(string key)

        {

            dynamic val = default(T); //Because val var is empty bool default vlaue will be false



            try

            {

                if (typeof(T) == typeof(bool))

                {

                    val = Tizen.TV.System.Config.system_info.GetCustomBoolean(key);



                }

                else if (typeof(T) == typeof(int))

                {

                    val = Tizen.TV.System.Config.system_info.GetCustomInt(key);



                }

                else if (typeof(T) == typeof(string))

                {

                    val = Tizen.TV.System.Config.system_info.GetCustomString(key);

                }



            }

            catch (Exception e)

            {

                SSOLogger.Err(e.Message + " : " + e.StackTrace);



            }

            SSOLogger.Info($"{key} value is {val}");



            // Only a string read can be null here, so a missing string becomes "", and the dynamic
            // conversion on return yields that empty string.
            if (val == null)

            {

                val = "";

            }



            return val;



        }



        /// <summary>
        /// Reads the key in obj into the static field fi: a string obj is a vconf key and a
        /// SystemSettingsKey obj is a system setting. The field type picks a string, bool or int
        /// getter; other field types are left as they are. Returns the field's new value, or null
        /// when fi or obj is null or a read throws.
        /// </summary>
        private static object SetFieldValue(System.Reflection.FieldInfo fi, object obj)

        {

            if (fi != null && obj != null)

            {

                try

                {



                    SSOLogger.Info($"Get {obj} from systeminfo/vconf {fi.FieldType}");



                    // If obj is neither key kind, the branch's starting value (empty string, false
                    // or -1) is still written, because SetValue runs after the if/else chain.
                    if (fi.FieldType == typeof(string))

                    {

                        string value = string.Empty;

                        if (obj is string)

                        {

                            string key = (string)obj;

                            value = Tizen.TV.System.Vconf.GetString(key);

                        }

                        else if (obj is Tizen.TV.System.Information.SystemSettingsKey)

                        {

                            Tizen.TV.System.Information.SystemSettingsKey key = (Tizen.TV.System.Information.SystemSettingsKey)obj;

                            Tizen.TV.System.Information.SystemSettings.GetValueString(key, out value);

                        }

                        fi.SetValue(null, value);

                    }



                    if (fi.FieldType == typeof(bool))

                    {

                        bool value = false;

                        if (obj is string)

                        {

                            string key = (string)obj;

                            Tizen.TV.System.Vconf.GetBool(key, out value);

                        }

                        else if (obj is Tizen.TV.System.Information.SystemSettingsKey)

                        {

                            Tizen.TV.System.Information.SystemSettingsKey key = (Tizen.TV.System.Information.SystemSettingsKey)obj;

                            Tizen.TV.System.Information.SystemSettings.GetValueBool(key, out value);

                        }

                        fi.SetValue(null, value);





                    }



                    if (fi.FieldType == typeof(int))

                    {

                        int value = -1;

                        if (obj is string)

                        {

                            string key = (string)obj;

                            Tizen.TV.System.Vconf.GetInt(key, out value);

                        }

                        else if (obj is Tizen.TV.System.Information.SystemSettingsKey)

                        {

                            Tizen.TV.System.Information.SystemSettingsKey key = (Tizen.TV.System.Information.SystemSettingsKey)obj;

                            Tizen.TV.System.Information.SystemSettings.GetValueInt(key, out value);

                        }

                        fi.SetValue(null, value);





                    }



                    // Token fields are kept out of the log by name, so renaming one of them would
                    // start logging its value.
                    if (fi.Name != "SSOAtoken" && fi.Name != "PreAtoken" && fi.Name != "GlobalAtoken" && fi.Name != "GlobalVconfAtoken")

                    {

                        SSOLogger.Info($"{fi.Name} value is : {fi.GetValue(null)}");

                    }





                    // The value read back here is what the SystemKeyCBExtendAction handlers
                    // receive, so they see the freshly stored value.
                    return fi.GetValue(null);

                }

                catch (Exception e)

                {

                    SSOLogger.Err(e.Message + " : " + e.StackTrace);

                }



            }

            return null;

        }



        /// <summary>
        /// Runs only when the key is usable. It loads the first value and registers a callback that
        /// overwrites countryDefaultStr on every change, which CountryDefault then returns.
        /// </summary>
        private static void InitCountryDefaultInfo()

        {

            SSOLogger.Start();

            if (countryDefautSettingKey != default)

            {

                SSOLogger.Info("Get CountryDefault From systemsetting");

                Tizen.TV.System.Information.SystemSettings.GetValueString(countryDefautSettingKey, out countryDefaultStr);

                Tizen.TV.System.Information.SystemSettings.SetChangedCb(countryDefautSettingKey, (key, data) => {

                    SSOLogger.Info($"{key} is changed");

                    Tizen.TV.System.Information.SystemSettings.GetValueString(key, out countryDefaultStr);



                }, IntPtr.Zero);

            }



        }



        /// <summary>
        /// Finds the public fields tagged SystemInfo, loads each one, and registers one change
        /// callback per attribute. Each lambda captures its own fi and key, so a callback refreshes
        /// only its own field and looks up only its own extension action.
        /// </summary>
        private static void InitSystemSettingInfos()

        {



            SSOLogger.Start();

            var fields = typeof(DeviceInfo)

                .GetFields()

                .Where(t => t.GetCustomAttributes(typeof(SystemInfoAttribute), false).Length > 0);

            foreach (var fi in fields)

            {

                SSOLogger.Info(fi.Name);

                IEnumerable<SystemInfoAttribute> attributes = fi.GetCustomAttributes(typeof(SystemInfoAttribute), false).Cast<SystemInfoAttribute>();

                foreach(SystemInfoAttribute attribute in attributes)

                {



                    Tizen.TV.System.Information.SystemSettingsKey key = attribute.SystemInfoKey;

                    SetFieldValue(fi, key);



                    Tizen.TV.System.Information.SystemSettings.SetChangedCb(key, (k, userData) =>

                    {

                        SSOLogger.Info($"{k} is changed");

                        // Uses the key that the system reports and reads its value again, instead
                        // of taking the value from the callback data.
                        object valueAfterSet = SetFieldValue(fi, k);

                        // The extension runs only when the refresh returned a value and an entry
                        // exists for the key; only LocaleLanguage has one.
                        if (valueAfterSet != null && SystemKeyCBExtendAction.TryGetValue(key, out _EventHandler handler) && handler != null)

                        {

                            handler(valueAfterSet);



                        }



                    }, IntPtr.Zero);

                }



            }





        }

        /// <summary>
        /// Follows the same pattern as InitSystemSettingInfos but for VconfInfo fields, and also
        /// stores each callback in VconfInfoCB by key so Dispose can pass the same delegate to
        /// IgnoreKeyChanged.
        /// </summary>
        private static void InitVconfInfos()

        {

            SSOLogger.Start();

            var fields = typeof(DeviceInfo)

                .GetFields()

                .Where(t => t.GetCustomAttributes(typeof(VconfInfoAttribute), false).Length > 0);

            foreach (var fi in fields)

            {

                SSOLogger.Info(fi.Name);

                object[] attributes = fi.GetCustomAttributes(typeof(VconfInfoAttribute), false);

                foreach (var attribute in attributes)

                {



                    string VconfInfoKey = ((VconfInfoAttribute)attribute).VconfInfoKey;

                    SetFieldValue(fi, VconfInfoKey);



                    Tizen.TV.System.Vconf.VconfCallBack VconfChangedCB = (node, userData) =>

                    {

                        // The native node is copied into a VconfKeyNode. intValue or strValue is
                        // then read, depending on which key changed.
                        Tizen.TV.System.VconfKeyNode result = Marshal.PtrToStructure<Tizen.TV.System.VconfKeyNode>(node);

                        string keyName = Marshal.PtrToStringAnsi(result.keyname);

                        SSOLogger.Info($"{keyName} value is {result.intValue}");

                        // Re-reads the key from vconf into fi before any event is raised, so event
                        // handlers see the mirrored field already updated.
                        SetFieldValue(fi, keyName);



                        //for other key example sso or tav to ssonotice



                        if (keyName == VCONFKEY_TERMS_AGREE_STATUS)

                        {

                            EventMediator.Trigger(SSOEvent.EVENT_TERMS_STATUS_CHANGED, result.intValue);

                        }

                        else if (keyName == VCONFKEY_MENU_HIGHCONTRAST)

                        {                            

                            EventMediator.Trigger(SSOEvent.EVENT_HIGHCONTRAST_CHANGED, result.intValue == 1);

                        }else if (keyName == VCONFKEY_MENU_FOCUSZOOM)

                        {

                            EventMediator.Trigger(SSOEvent.EVENT_ENLARGE_CHANGED, result.intValue == 1);

                        }else if(keyName == VCONFKEY_EASYSETUP_MOBILE_OOBE)

                        {

                            // For this string key the new value is taken from strValue as ANSI
                            // text.
                            string easysetupinoobe = Marshal.PtrToStringAnsi(result.strValue);

                            EventMediator.Trigger(SSOEvent.EVENT_MOBILE_OOBE_EASYSETUP, easysetupinoobe);

                            

                        }



                    };



                    //Set  Vconf CB

                    Tizen.TV.System.Vconf.VconfCallBack ssoAtokenChangedCB = VconfChangedCB;

                    // An existing entry for the same key is replaced, so only the newest callback
                    // is kept for that key.
                    if (VconfInfoCB.TryGetValue(VconfInfoKey, out _))

                    {



                        VconfInfoCB[VconfInfoKey] = ssoAtokenChangedCB;



                    }

                    else

                    {



                        VconfInfoCB.Add(VconfInfoKey, ssoAtokenChangedCB);



                    }



                    // Registered with zero user data. The delegate stored in VconfInfoCB is the
                    // same one Dispose later passes to IgnoreKeyChanged.
                    Tizen.TV.System.Vconf.NotifyKeyChanged(VconfInfoKey, ssoAtokenChangedCB, System.IntPtr.Zero);

                }





            }





        }







        /// <summary>
        /// Depends on Lang already being loaded. Runs from the static constructor and again on each
        /// language change.
        /// </summary>
        private static void SetKeyName()

        {

            IsReverseOSD = IsScreenOSDReversed();

            KEYNAME_NEXT = IsReverseOSD ? "Left" : "Right";

            KEYNAME_PREV = IsReverseOSD ? "Right" : "Left";



        }

        /// <summary>
        /// An instance method over static state, reached through Instance. It removes the power
        /// handler, the six system-setting callbacks, the country default callback when one was
        /// set, and every vconf callback in VconfInfoCB. An exception stops the remaining steps and
        /// is only logged.
        /// </summary>
        public void Dispose()

        {

            SSOLogger.Start();

            try

            {



                Tizen.TV.System.Manager.Deviced.StateChanged -= OnPowerStateChanged;

                Tizen.TV.System.Information.SystemSettings.UnsetChangedCb(Tizen.TV.System.Information.SystemSettingsKey.LocaleLanguage);

                Tizen.TV.System.Information.SystemSettings.UnsetChangedCb(Tizen.TV.System.Information.SystemSettingsKey.MyaccountToken);

                if (countryDefautSettingKey != default)

                {

                    Tizen.TV.System.Information.SystemSettings.UnsetChangedCb(countryDefautSettingKey);



                }

                Tizen.TV.System.Information.SystemSettings.UnsetChangedCb(Tizen.TV.System.Information.SystemSettingsKey.TvdName);

                Tizen.TV.System.Information.SystemSettings.UnsetChangedCb(Tizen.TV.System.Information.SystemSettingsKey.LocaleCountry);

                Tizen.TV.System.Information.SystemSettings.UnsetChangedCb(Tizen.TV.System.Information.SystemSettingsKey.CtcDuid);

                Tizen.TV.System.Information.SystemSettings.UnsetChangedCb(Tizen.TV.System.Information.SystemSettingsKey.CtcModelId);

                if (VconfInfoCB.Count > 0)

                {

                    foreach (KeyValuePair<string, Tizen.TV.System.Vconf.VconfCallBack> pair in VconfInfoCB)

                    {

                        SSOLogger.Info("IgnoreKeyChanged : " + pair.Key);

                        Tizen.TV.System.Vconf.IgnoreKeyChanged(pair.Key, pair.Value);



                    }



                }



            }

            catch (Exception e)

            {

                SSOLogger.Err(e.Message);



            }

            SSOLogger.End();





        }

        /// <summary>
        /// Only a DeepSleep to Active transition raises EVENT_POWER_ON; the ambient mode values are
        /// only logged.
        /// </summary>
        private static void OnPowerStateChanged(object sender, Tizen.TV.System.Manager.PowerStateChangedEventArgs e)

        {

            SSOLogger.Info("previous power state : " + e.PrevState.ToString());

            SSOLogger.Info("changed power state : " + e.CurState.ToString());



            SSOLogger.Info("previous ambient mode : " + e.PrevMode.ToString());

            SSOLogger.Info("changed ambient mode : " + e.CurMode.ToString());

            if ( (e.PrevState == Tizen.TV.System.Manager.PowerState.DeepSleep && e.CurState == Tizen.TV.System.Manager.PowerState.Active) )

            {

                SSOLogger.Info("Seems power from off to on");

                EventMediator.Trigger(SSOEvent.EVENT_POWER_ON, null);

            }





        }



        private static bool IsScreenOSDReversed()

        {

            SSOLogger.Start();



            // Treats the screen as reversed only when Lang maps to right-to-left; for example
            // ar_AE gives true and en_US gives false.
            bool isScreenOSDReversed = GetUIDirection(Lang) == Tizen.TV.NUI.UIDirection.Rtl;

            SSOLogger.Info($"IsScreenOSDReversed : {isScreenOSDReversed}");



            return isScreenOSDReversed;

        }



        /// <summary>
        /// The prefixes ur_, fa_, ar_, he_ and ckb_ give right-to-left. Everything else is
        /// left-to-right, including a bare code without an underscore such as ar. A null language
        /// makes StartsWith throw.
        /// </summary>
        private static Tizen.TV.NUI.UIDirection GetUIDirection(string language)

        {

            SSOLogger.Info("language:" + language);

            if (language.StartsWith("ur_") || language.StartsWith("fa_") || language.StartsWith("ar_")

                || language.StartsWith("he_") || language.StartsWith("ckb_"))

            {

                return Tizen.TV.NUI.UIDirection.Rtl;

            }

            else

            {

                return Tizen.TV.NUI.UIDirection.Ltr;

            }

        }



    }



}
