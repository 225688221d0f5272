/*
 * Runs a TV first-screen app: the lifecycle callbacks set up and tear down everything else, and
 * one instance is passed as `this` to every listener and handler registration. OnCreate reads
 * config, creates the app list manager, and registers voice-action handlers, a service command and
 * config listeners. It also starts a 5-second lazy-init timer and heavier start-up work on
 * background tasks. Config changes come back through the two OnChange overloads, which route to
 * handlers that track the OOBE state (oobeDone), the input source, the PiP setting and a pending
 * contents-browser request. DeleteAllFiles wipes cached data but keeps file names that OnCommand
 * has collected in the shared noResetFiles list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Threading.Tasks;

using Tizen.TV.System;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Page;

using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;

using Tizen.Tv.App.FirstScreen.Hotel;
using Tizen.NUI;

namespace Tizen.Tv.App.FirstScreen

{

    /// <summary>
    /// Implements all these listener interfaces so the same object can answer config changes, voice
    /// actions, timer ticks, service-ready and service-command callbacks, BPI events and Vdb
    /// custom-key changes.
    /// </summary>
    class Program : BPIMain, IConfigIntListener, IConfigStrListener,
        IBixbyHandler, ITimer, IServiceReady, IHandleService, OnBPIListener, IChangeValue
    {
        public string Title { get { return "CSFS"; } }
        /// <summary>
        /// Created in OnCreate with up to three attempts; if every attempt throws it stays null,
        /// and OnSourceChanged checks for that before using it.
        /// </summary>
        private AppListManager alm = null;
        /// <summary>
        /// Starts true and is cleared in OnCreate only when FIRST_SCREEN_DATA is non-zero and no OS
        /// upgrade is in progress. OnMakeYourSmartHub sets it back to true, and OnPnpModeChanged
        /// reads it.
        /// </summary>
        private bool oobeDone = true;

        static private readonly string LOGTAG = "CSFS";

        //! service command list from smarthub dependancy
        private static readonly string SERVICE_CMD_NO_DELETE = "no_delete_on_smarthub_reset";
        /// <summary>
        /// Passed as the description text when the command is registered; OnCommand reads only the
        /// values of the incoming dictionary and treats each one as a file name.
        /// </summary>
        private static readonly string SERVICE_CMD_DOXYGEN = "Key:[index], Value:[name of cache file]";

        // Bixby action

        private string bixbyActionIdOpen = "tvLauncher.Open";
        /// <summary>
        /// Each item name below is registered under both action ids. The id itself is not inspected
        /// later; OnBixbyAction decides from the "action" parameter.
        /// </summary>
        private string bixbyActionIdClose = "tvLauncher.Close";
        /// <summary>
        /// These item names are const because OnBixbyAction uses them as switch case labels.
        /// </summary>
        private const string bixbyItemContents = "ContentsBrowser";
        private const string bixbyItemSettings = "QuickSettings";
        
        //! @deprecated smarthub quick setting
        private const string bixbyItemQS = "settings";

        /// <summary>
        /// Fires OnTimer about 5000 ms after OnCreate, so WidgetLoader and ServicePluginManager are
        /// built later instead of during start-up.
        /// </summary>
        private CSTimer lazyInitTimer = null;
        /// <summary>
        /// Holds the last source seen; OnSourceChanged compares new values against it to skip
        /// repeats.
        /// </summary>
        private string currentSource;
        /// <summary>
        /// Item name that means this screen itself in voice actions. If the config read fails it
        /// becomes empty, and the IsNullOrWhiteSpace check in OnBixbyAction then keeps it from ever
        /// matching.
        /// </summary>
        private string strFirstScreen;
        /// <summary>
        /// Started near the end of OnCreate and stopped first thing in OnTerminate.
        /// </summary>
        private CloneMessagePortHandler messagePortHandler;

        /// <summary>
        /// Refreshed on every OnShow; while it is true, OnSourceChanged returns before recording
        /// the new source or moving focus.
        /// </summary>
        private bool isSetFocusToHotelApp = false;

        /// <summary>
        /// Both fixed files are removed at the end of every DeleteAllFiles run, whatever directory
        /// was passed in.
        /// </summary>
        private static readonly string FN_SMARTHUB = "/home/owner/share/voltapps/firstscreen_data/FromSmarthubToFS.txt";
        private static readonly string FN_SMARTHUB2 = "/home/owner/share/voltapps/firstscreen_data/makeYourSmartDataAssist.txt";

        /// <summary>
        /// Vdb custom key watched in OnResume and OnChangeValue; the value "full" makes TurnOffPIP
        /// run.
        /// </summary>
        private const string VDB_CUSTOM_CURRENT_SHOWMODE = "current_showmode";
        /// <summary>
        /// Static, so it is shared by all callers of the static DeleteAllFiles. OnCommand only adds
        /// to it, and nothing here removes entries.
        /// </summary>
        private static List<string> noResetFiles = new List<string>();

        /// <summary>
        /// Handle returned by RegisterCommand; OnTerminate passes it to UnregisterCommand.
        /// </summary>
        object serviceCommand = null;

        /// <summary>
        /// Set when a contents-browser open request arrives while the screen is not up. It is
        /// consumed once, in OnChange, when CHECK_INPUT_MENU becomes 1.
        /// </summary>
        private Boolean bixbyContentsBrowserOpen = false;

        /// <summary>
        /// Empty; all setup happens in OnCreate.
        /// </summary>
        public Program()
        {
        }

        /// <summary>
        /// Setup order matters here: voice-action ids are set before their handlers are registered,
        /// and the timer handler is set before Start. The slow service and manager construction is
        /// pushed to Task.Run and FSParallelThread, so OnCreate returns before that work finishes.
        /// </summary>
        public void OnCreate()
        {
            // Read first, because the voice-action registrations below use strFirstScreen as an
            // item name.
            try
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FIRST_SCREEN_APP_NAME, out strFirstScreen);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                strFirstScreen = string.Empty;
            }

            using (new CheckTime("OnCreate"))
            {
                // Only the FHD resolution switches the UI resource lookup to high-dimension
                // assets; other resolutions leave the flag as it was.
                if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.FHD)
                {
                    Tizen.TV.UIFW.UIConfig.ResourceUtility.IsHighDimension = true;
                }

                // start service command for smarthub
                serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(SERVICE_CMD_NO_DELETE, SERVICE_CMD_DOXYGEN, this);

                {
                    // Starts at 0, so an unread key counts as "no first-screen data" and oobeDone
                    // stays true.
                    int firstScreenData = 0;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FIRST_SCREEN_DATA, out firstScreenData);
                    // Example: FIRST_SCREEN_DATA = 1 with no OS upgrade clears oobeDone. A later
                    // AUX_MODE change to "OFF" then writes MYSMARTHUB_STATE = "done", which sets
                    // oobeDone back to true through OnMakeYourSmartHub.
                    if (firstScreenData != 0 &&
                        !Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade())
                    {
                        oobeDone = false;
                    }

                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_SOURCE, out currentSource);
                    FSLogger.Debug("currentSource: " + currentSource);

                    // tryLimit is decremented before each attempt, so a run with three failures
                    // logs 2, 1 and 0 and sleeps 10 ms after each failure, including the last one.
                    int tryLimit = 3;
                    while (tryLimit > 0)
                    {
                        // try x times for pakmgr not to make error(blank launcher).
                        // try after check if pakmgr has update after boot.
                        --tryLimit;
                        try
                        {
                            alm = new AppListManager(null);
                            break;
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error(string.Format("{0} {1}", tryLimit, e.Message));
                            // Thread.Sleep
                            global::System.Threading.Thread.Sleep(10);
                        }
                    }

                    // Both action ids are set before any handler is registered under them;
                    // OnTerminate removes the handlers first and then unsets the actions.
                    Singleton<BixbyManager>.GetInstance().SetAction(bixbyActionIdOpen);
                    Singleton<BixbyManager>.GetInstance().SetAction(bixbyActionIdClose);

                    // Bixby
                    Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, strFirstScreen, this); // Open CSFS
                    // The same pair of ids is registered for four item names: strFirstScreen, the
                    // contents item, the settings item and the QS item.
                    Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, strFirstScreen, this); // Hide CSFS

                    // Bixby request to vevt

                    Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemContents, this);  // Open Contents
                    Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemContents, this); // Hide CSFS

                    //! @deprecated smarthub quick setting
                    Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemSettings, this);   // Open Settings(CP page)
                    Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemSettings, this);  // Hide CSFS

                    Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemQS, this);         // Open QS(smarthub)
                    Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemQS, this);        // Hide CSFS

                    // Config
                    RegisterConfigChange();

                    //! Add custom key to disable Vconf auto-sync
                    Singleton<Vdb>.GetInstance().SetCustomKey("aux_hint", "1");

                    // For reducing kpi
                    lazyInitTimer = BPIFactory2.GetInstance().GetLibrary().GetTimer(5000); // 5 sec
                    // The handler must be attached before Start so the single tick reaches
                    // OnTimer.
                    lazyInitTimer.SetHandler(this);
                    lazyInitTimer.Start();

                    // The feature lookup is wrapped in its own try, so a failure is logged and the
                    // rest of OnCreate continues.
                    try
                    {
                        // Initialize for mango specific
                        if (Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/cncontentsbrowser.mango_support"))
                        {
                            FSLogger.Debug("initialize WidgetLoader for cn");
                            // Creates the WidgetLoader singleton during start-up on these devices;
                            // OnTimer requests it again 5 seconds later.
                            Singleton<WidgetLoader>.GetInstance();
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }

                    // set dali texture thread count
                    try
                    {
                        FSLogger.Debug("Set DALI Texture Thread. Local : 10, Web : 2");
                        // Set inside the process before textures are loaded: 10 threads for local
                        // images and 2 for remote ones.
                        EnvironmentVariable.SetEnvironmentVariable("DALI_TEXTURE_LOCAL_THREADS", "10");
                        EnvironmentVariable.SetEnvironmentVariable("DALI_TEXTURE_REMOTE_THREADS", "2");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }

                    // Not awaited, so these singletons may still be under construction when
                    // OnCreate returns. Within the task they are created in order: service list
                    // cache, source managers, MbrManager, then HotelShowController.
                    Task.Run(() =>
                        {
                            // tvlauncher is late to start cold boot.
                            Singleton<TVServiceManager>.GetInstance().InitializeServiceListCache();
                            FSLogger.Debug("Create TVServiceManager END");

                            // Initalize SourceManager.
                            SourceManager.GetInstance();
                            SourceAppManager.GetInstance();
                            FSLogger.Debug("Create SourceAppManager END");

                            Singleton<MbrManager>.GetInstance();
                            FSLogger.Debug("Create MbrManager END");

                            Singleton<HotelShowController>.GetInstance();
                            FSLogger.Debug("Create HotelShowController END");
                        }
                    );

                    // hotel plug-in load (callstorage, camera privilege)
                    messagePortHandler = new CloneMessagePortHandler();
                    // The message port is started before the hotel observer and managers are
                    // created in the following lines.
                    messagePortHandler.StartCloneMessagePort();
                    Singleton<HotelCompObserver>.GetInstance();
                    Singleton<AutoIntializeManager>.GetInstance().Initialize();
                    HotelHomeAppManager.GetInstance().Initialize();
                }

                // Apps FN need to be displayed or not for hotel.
                bool b2bOptionSupport;
                // When the option is unsupported, only the log line runs; when it is supported,
                // the menu entries are hidden either now or once the service reports ready.
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.B2B_OPTION_SUPPORTED, out b2bOptionSupport);
                // Without B2B option support the menu visibility is left as it is;
                // ContextAwareManager.InitService below still runs.
                if (b2bOptionSupport == false)
                {
                    FSLogger.Info("B2bOptionSupport is false, don't set menu visibility.");
                }
                else
                {

                    // If the service is up now, the entries are hidden immediately. Otherwise
                    // OnServiceReady runs the same two invocations when the service arrives.
                    if (Singleton<ServiceManager>.GetInstance().IsServiceReady("change_source_menu_visibility"))
                    {
                        Singleton<ServiceManager>.GetInstance().InvokeService("change_source_menu_visibility", new Dictionary<string, string> { { "UniversalRemote", "Off" } });

                        bool appDownload = false;
                        FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.APP_DOWNLOAD_ON_SERIVE, out appDownload);

                        FSLogger.Debug("App Downloadable is off. Apps tile would not be displayed in System view.");

                        // UniversalRemote is always turned off; Edit, AddToHome and SetUpTV are
                        // turned off only when app download is not allowed.
                        if (!appDownload)
                            Singleton<ServiceManager>.GetInstance().InvokeService("change_source_menu_visibility", new Dictionary<string, string> { { "Edit", "Off" }, { "AddToHome", "Off" }, { "SetUpTV", "Off" } });

                    }
                    else
                    {
                        // wait for service ready
                        // NOTE: '_' is necessary to use Dummy ServiceManager
                        var _ = Singleton<ServiceManager>.GetInstance().RegisterServiceReady("change_source_menu_visibility", this);
                    }
                }

                // Load Library only needed
                FSParallelThread.Task(
                    delegate(object o)
                    {
                        // Runs on an FSParallelThread task; the result is only logged. OnTerminate
                        // calls ContextAwareManager.FiniService.
                        using (new CheckTime("ContextAwareManager.InitService"))
                        {
                            bool InitRet = ContextAwareManager.InitService();
                            FSLogger.Debug(string.Format("ContextAwareManager.InitService {0}", InitRet));
                        }

                        // The task delegate must return an object; no caller uses this null.
                        return null;
                    }
                );
            }
        }

        /// <summary>
        /// A value of 0 means the first-screen dialog was reset for OOBE. The handler marks
        /// MYSMARTHUB_STATE as "reset" and clears both data directories without forcing, so file
        /// names in noResetFiles survive at the top level. The clearing is skipped during an OS
        /// upgrade.
        /// </summary>
        private void OnFirstScreenReset(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("OnFirstScreenReset {0}", changedValue));
            if (changedValue == 0)
            {
                // oobe
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.MYSMARTHUB_STATE, "reset");

                // hotel delete datas
                DeleteAllFiles(DB.PATH_DATA, false);
                DeleteAllFiles(Hotel.Common.Constants.HOTEL_SETTING_SHARED_DATA_PATH, false);
            }
        }

        /// <summary>
        /// Acts only on the value "OFF" while OOBE is still pending (oobeDone false); any other
        /// value is only logged.
        /// </summary>
        private void OnPnpModeChanged(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("changedValue:" + changedValue);

            if (changedValue == "OFF")
            {
                if (!oobeDone)
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.MYSMARTHUB_STATE, "done");
                }
            }
        }

        /// <summary>
        /// Only the exact value "done" sets oobeDone; other values such as "reset" leave it
        /// unchanged.
        /// </summary>
        private void OnMakeYourSmartHub(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("OnMakeYourSmartHub : " + changedValue);

            if (changedValue == "done")
            {
                oobeDone = true;
            }
        }

        /// <summary>
        /// On every pause, HotelShowController writes a marker file under /tmp.
        /// </summary>
        public void OnPause()
        {
            FSLogger.Debug("OnPause");
            Singleton<HotelShowController>.GetInstance().CreateFirstscreenFile("/tmp/firstscreen_done");
        }

        /// <summary>
        /// The null-conditional makes a missing key compare unequal to "full", so PiP is left
        /// alone.
        /// </summary>
        public void OnResume()
        {
            FSLogger.Debug("OnResume");
            if (Singleton<Vdb>.GetInstance().DataCustomKey(VDB_CUSTOM_CURRENT_SHOWMODE)?.ToString() == "full")
            {
                TurnOffPIP();
            }
        }

        /// <summary>
        /// Writing CHECK_INPUT_MENU = 1 is what IsCSFSOnScreen later reads. It also reaches
        /// OnChange through the registered listener, which can open a pending contents browser.
        /// </summary>
        public void OnShow()
        {
            FSLogger.Error("OnShow");
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CHECK_INPUT_MENU, 1);

            isSetFocusToHotelApp = HotelHomeAppManager.GetInstance().SetFocusToHomeApp();
        }

        /// <summary>
        /// Clearing CHECK_INPUT_MENU makes IsCSFSOnScreen report false, so OpenCSFS and the
        /// voice-action paths see the screen as hidden.
        /// </summary>
        public void OnHide()
        {
            FSLogger.Error("OnHide");
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CHECK_INPUT_MENU, 0);
        }

        public void OnLowMemory()
        {
            FSLogger.Error("OnLowMemory");
        }

        /// <summary>
        /// Teardown mirrors OnCreate: message port, hotel managers, command and listeners, view
        /// plugins, voice-action handlers and actions, then the context-aware service.
        /// </summary>
        public void OnTerminate()
        {
            FSLogger.Error("OnTerminate");

            try
            {
                // Wrapped so an exception here is logged and does not stop the remaining teardown
                // steps.
                messagePortHandler.StopCloneMessagePort();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            Singleton<AutoIntializeManager>.GetInstance().Deinitialize();
            HotelHomeAppManager.GetInstance().Deinitialize();

            Singleton<PreviewSyncManager>.GetInstance().Stop();

            // end service command for smarthub
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
            // Runs synchronously, unlike RegisterConfigChange.
            UnRegisterConfigChange();

            ViewPlugin.Finish();
            ViewPluginPage.Finish();

            // Bixby
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, strFirstScreen);
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, strFirstScreen);

            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemContents);
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemContents);

            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemSettings);
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemSettings);

            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemQS);
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemQS);

            Singleton<BixbyManager>.GetInstance().UnsetAction(bixbyActionIdOpen);
            Singleton<BixbyManager>.GetInstance().UnsetAction(bixbyActionIdClose);

            ContextAwareManager.FiniService();
        }

        /// <summary>
        /// Both hotel components see every app control first. Only an exact "delete_private_data" =
        /// "true" entry clears user history and sets UNDEFINED_RUNNING_APP to 1; a null control map
        /// is treated as having no such key.
        /// </summary>
        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.Debug("OnAppControlReceive: " + e.CallerAppId + "," + e);
            // check topic from smarthub_hotel
            Singleton<HotelShowController>.GetInstance().OnAppControlReceived(e);
            HotelHomeAppManager.GetInstance().OnAppControlReceived(e);
            if ((e.control?.ContainsKey("delete_private_data") ?? false) && e.control["delete_private_data"] == "true")
            {
                FSLogger.Debug("CallerAppId: " + e.CallerAppId + " delete_private_data: " + e.control["delete_private_data"]);
                AutoIntializeManager.DeleteUserHistory();
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.UNDEFINED_RUNNING_APP, 1);
            }
        }

        /// <summary>
        /// The same locale string is passed on to TVServiceManager after it is logged with the
        /// current culture.
        /// </summary>
        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.Debug(string.Format("changedLocale : {0}, / Current Culture {1}", changedLocale, global::System.Globalization.CultureInfo.CurrentCulture));

            // Handle locale changed event from TvLauncherEngine
            Singleton<TVServiceManager>.GetInstance().OnLocaleChanged(changedLocale);
        }

        #region IChangeValue
        /// <summary>
        /// Typed-key change callbacks are left empty; only the string-key overload below reacts.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        /// <summary>
        /// Only the current-showmode key is handled. The value is cast to string and compared with
        /// "full"; a null value compares unequal.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            if (key == VDB_CUSTOM_CURRENT_SHOWMODE)
            {
                if ((string)value == "full")
                {
                    TurnOffPIP();
                }
            }
        }
        #endregion

        /// <summary>
        /// Writes 0 only when SERVICE_PIP_ONOFF currently reads 1; any other value is left as it
        /// is.
        /// </summary>
        void TurnOffPIP()
        {
            int PipOnOffValue;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SERVICE_PIP_ONOFF, out PipOnOffValue);
            FSLogger.Debug(string.Format("PipOnOff {0}", PipOnOffValue));
            if (PipOnOffValue == 1)
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.SERVICE_PIP_ONOFF, 0);
            }
        }

        #region Register Config Change Listener

        /// <summary>
        /// The registrations run on a parallel task, so the listeners may not be active yet right
        /// after OnCreate returns.
        /// </summary>
        private void RegisterConfigChange()
        {
            FSParallelThread.Task(
                delegate(object o)
                {
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CURRENT_SOURCE, this);
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.AUX_MODE, this);
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MYSMARTHUB_STATE, this);
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.FIRST_SCREEN_DIALOG, this);
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CHECK_INPUT_MENU, this);

                    // Registers for the custom show-mode key, which arrives in
                    // OnChangeValue(string, object).
                    Singleton<Vdb>.GetInstance().RegisterListener(VDB_CUSTOM_CURRENT_SHOWMODE, this);

                    return null;
                }
            );
        }

        private void UnRegisterConfigChange()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CURRENT_SOURCE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.AUX_MODE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MYSMARTHUB_STATE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.FIRST_SCREEN_DIALOG, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CHECK_INPUT_MENU, this);

            Singleton<Vdb>.GetInstance().UnregisterListener(VDB_CUSTOM_CURRENT_SHOWMODE, this);
        }

        /// <summary>
        /// Only the two registered int keys are expected here; any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("key: {0}, changedValue : {1}, bixbyContentsBrowserOpen : {2}", key, changedValue, bixbyContentsBrowserOpen));
            switch (key)
            {
                case FSConfigAdapter.IntKey.FIRST_SCREEN_DIALOG: // For OOBE mode
                    OnFirstScreenReset(key, changedValue);
                    break;
                case FSConfigAdapter.IntKey.CHECK_INPUT_MENU:
                    // Example: a voice request arrives while hidden, which sets the flag and calls
                    // OpenCSFS. OnShow then writes 1 here, the flag is cleared and the contents
                    // browser opens once.
                    if(changedValue == 1 && bixbyContentsBrowserOpen)
                    {
                        FSLogger.Error("OpenContentsBrowser");
                        bixbyContentsBrowserOpen = false;
                        OpenContentsBrowser();
                    }
                    break;
                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }
        #endregion Register Config Change Listener

        /// <summary>
        /// One-shot: OpenContentsBrowser registers this listener, and the first
        /// CONTENTS_BROWSER_READY unregisters it before relaunching the package with contentbrowser
        /// = 1. Other events are ignored.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            switch (e)
            {
                case BPIEvent.CONTENTS_BROWSER_READY:
                {
                    BPIFactory.GetInstance().UnregisterEvent(this);

                    var param = new Dictionary<string, string> { };
                    param.Add("contentbrowser", "1");
                    AppLauncher.LaunchApp(DB.PACKAGE_NAME, param, false);
                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Routes the three registered string keys to their handlers; any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.CURRENT_SOURCE:
                    OnSourceChanged(key, changedValue);
                    break;
                case FSConfigAdapter.StrKey.AUX_MODE:
                    OnPnpModeChanged(key, changedValue);
                    break;
                case FSConfigAdapter.StrKey.MYSMARTHUB_STATE:
                    OnMakeYourSmartHub(key, changedValue);
                    break;
                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        #region Bixby
        /// <summary>
        /// Builds the two deferred singletons once the 5-second lazy-init timer fires, then returns
        /// false to the timer.
        /// </summary>
        public bool OnTimer()
        {
            using (new CheckTime("Lazy Init"))
            {
                Singleton<WidgetLoader>.GetInstance();
                Singleton<ServicePluginManager>.GetInstance();
            }

            return false;
        }

        /// <summary>
        /// Returns early for a repeated source or while a hotel app holds focus. Otherwise it
        /// records the new source, and it moves list focus only when the screen is up and no live
        /// tuner view is shown.
        /// </summary>
        private void OnSourceChanged(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("OnSourceChanged : changedValue: " + changedValue + ", currentSource: " + currentSource);

            try
            {
                // Do nothing if the value is same as before.
                if (!string.IsNullOrEmpty(currentSource) && changedValue.Contains(currentSource))
                {
                    FSLogger.Debug("same source do notiong");
                    return;
                }

                if (isSetFocusToHotelApp)
                {
                    FSLogger.Debug("Hotel app have to be focused.");
                    return;
                }
                

                // Updated before the alm check, so the new source is recorded even when alm is
                // null.
                currentSource = changedValue;

                if (alm != null)
                {
                    int CheckInputMenu;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CHECK_INPUT_MENU, out CheckInputMenu);
                    int tuner_shown = Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.TUNER_LIVE_IS_SHOWN);
                    // Example: CHECK_INPUT_MENU 1 and TUNER_LIVE_IS_SHOWN 0 move focus. Either
                    // CHECK_INPUT_MENU 0 or a shown tuner skips it.
                    if ((CheckInputMenu != 0) && (tuner_shown == 0))
                    {
                        alm.SetFocusOnShow();
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Reads the "item" and "action" parameters. An item equal to strFirstScreen opens or hides
        /// this screen; the contents, settings and QS items are handled in the switch below;
        /// anything else is logged.
        /// </summary>
        public void OnBixbyAction(BixbyActionRequestEventArgs param)
        {
            string parameter = param.Parameters.GetItem<string>("item");
            string action = param.Parameters.GetItem<string>("action");
            FSLogger.Debug("item:" + parameter + " action:" + action);

            if (!string.IsNullOrWhiteSpace(parameter) && parameter.Equals(strFirstScreen))
            {
                switch (action)
                {
                    case "open":
                        OpenCSFS();
                        break;
                    case "close":
                        HideCSFS();
                        break;
                    default:
                        FSLogger.Debug("invalid bixby parameters action:" + action);
                        break;
                }
            }
            else
            {
                // bixbyItemSettings falls through to the QS case, so both item names behave the
                // same.
                switch (parameter)
                {
                    case bixbyItemContents:
                        switch (action)
                        {
                            case "open":
                            {
                                // If the screen is already up, the contents browser opens at once.
                                // Otherwise the request is stored in bixbyContentsBrowserOpen and
                                // served by OnChange after OnShow.
                                int firstscreenuptstate;
                                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CHECK_INPUT_MENU, out firstscreenuptstate);
                                if (firstscreenuptstate == 1)
                                {
                                    OpenContentsBrowser();
                                }
                                else
                                {
                                    bixbyContentsBrowserOpen = true;
                                    OpenCSFS();
                                }
                                break;
                            }
                            case "close":
                                HideCSFS();
                                break;
                            default:
                                FSLogger.Debug("invalid bixby parameters action:" + action);
                                break;
                        }
                        break;
                    //! @deprecated smarthub quick setting
                    case bixbyItemSettings:
                    case bixbyItemQS:
                        switch (action)
                        {
                            case "open":
                            {
                                int firstscreenuptstate;
                                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CHECK_INPUT_MENU, out firstscreenuptstate);
                                // Launches the package either way, with one extra entry chosen by
                                // screen state.
                                var extraData = new Dictionary<string, string> { };
                                if (firstscreenuptstate == 1)
                                {
                                    // Example: with CHECK_INPUT_MENU 1 the launch carries
                                    // FocusToSystemByKey = "settings"; with 0 it carries
                                    // entry_point = "settings".
                                    extraData.Add("FocusToSystemByKey", bixbyItemQS);
                                }
                                else
                                {
                                    extraData.Add("entry_point", bixbyItemQS);
                                }
                                AppLauncher.LaunchApp(DB.PACKAGE_NAME, extraData, false);
                                break;
                            }
                            case "close":
                                HideCSFS();
                                break;
                            default:
                                FSLogger.Debug("invalid bixby parameters action:" + action);
                                break;
                        }
                        break;
                    default:
                        FSLogger.Debug("invalid bixby parameters item:" + parameter);
                        break;
                }
            }
        }
        #endregion // Bixby

        /// <summary>
        /// Does nothing if the screen is already shown. The window is made visible only when
        /// HotelShowController reports ShowStatus.Show.
        /// </summary>
        private void OpenCSFS()
        {
            using (new CheckTime("OpenCSFS"))
            {
                if (IsCSFSOnScreen())
                {
                    FSLogger.Error("CSFS is aleady shown.");
                    return;
                }

                FSLogger.Info("Open CSFS");
                if (CheckShowStatus())
                    BPIFactory2.GetInstance().SetWindowVisible(true, false);
            }
        }

        /// <summary>
        /// Does nothing when the screen is not shown; otherwise it pauses through BPIFactory2.
        /// </summary>
        private void HideCSFS()
        {
            using (new CheckTime("HideCSFS"))
            {
                if (!IsCSFSOnScreen())
                {
                    FSLogger.Error("CSFS is NOT shown.");
                    return;
                }

                FSLogger.Info("Hide CSFS");
                BPIFactory2.GetInstance().Pause();
            }
        }

        /// <summary>
        /// Stops with an error log when no "d/media.category" component exists. Otherwise it
        /// registers for the ready event first and then requests the first component's page, so
        /// OnBPIEvent can catch CONTENTS_BROWSER_READY.
        /// </summary>
        private void OpenContentsBrowser()
        {
            using (new CheckTime("OpenContentsBrowser"))
            {
                var mediaCategoryList = new List<Component>();
                AppListManager.GetInstance().GetComponents("d/media.category", ref mediaCategoryList);
                if (mediaCategoryList.Count == 0)
                {
                    FSLogger.Error("No media category");
                    return;
                }

                BPIFactory.GetInstance().RegisterEvent(this);
                BPIFactory2.GetInstance().RequestLoadPage(mediaCategoryList[0]);
            }
        }

        /// <summary>
        /// Uses CHECK_INPUT_MENU, which OnShow sets to 1 and OnHide sets to 0, as the visibility
        /// flag; any non-zero value counts as shown.
        /// </summary>
        private static bool IsCSFSOnScreen()
        {
            int isOn;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CHECK_INPUT_MENU, out isOn);
            return isOn != 0;
        }

        #region IServiceReady
        /// <summary>
        /// Performs the same two menu-visibility invocations as OnCreate, for the case where the
        /// service was not ready at start-up.
        /// </summary>
        public void OnServiceReady(string command)
        {
            FSLogger.Debug("OnServiceReady " + command);
            if (command == "change_source_menu_visibility")
            {
                Singleton<ServiceManager>.GetInstance().InvokeService("change_source_menu_visibility", new Dictionary<string, string> { { "UniversalRemote", "Off" } });

                bool appDownload = false;
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.APP_DOWNLOAD_ON_SERIVE, out appDownload);

                FSLogger.Debug("App Downloadable is off. Apps tile would not be displayed in System view.");

                if (!appDownload)  
                    Singleton<ServiceManager>.GetInstance().InvokeService("change_source_menu_visibility", new Dictionary<string, string> { { "Edit", "Off" }, { "AddToHome", "Off" }, { "SetUpTV", "Off" } });
           }
        }
        #endregion

        /// <summary>
        /// True only for ShowStatus.Show; any other status blocks OpenCSFS from making the window
        /// visible.
        /// </summary>
        private static bool CheckShowStatus()
        {
            bool isShowStatus = false;

            if (Singleton<HotelShowController>.GetInstance().CheckShowStatus() == HotelShowController.ShowStatus.Show)
            {
                isShowStatus = true;
            }
            return isShowStatus;
        }

        /// <summary>
        /// Acts only when the vconf reset-ready key reads 1. It then marks OOBE as not done,
        /// force-deletes both data directories, ignoring noResetFiles, and clears the reset state
        /// string.
        /// </summary>
        private static void CheckFactoryReset()
        {
            int firstScreenResetReady = 0;
            Tizen.TV.System.Vconf.GetInt("db/smarthub/reset/firstscreen_reset_ready", out firstScreenResetReady);
            if (firstScreenResetReady == 1)
            {
                //oobe - triggered by APP_CONTROL or Vconf key.
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.OOBE_DONE_INT, 0);
                FSLogger.Info("Delete cache files in " + DB.PATH_DATA + " because of starting OOBE.");
                DeleteAllFiles(DB.PATH_DATA, true);
                DeleteAllFiles(Hotel.Common.Constants.HOTEL_SETTING_SHARED_DATA_PATH, true);
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.FIRST_SCREEN_RESET_STATE, "");
            }
        }

        //! migraton from smarthub
        public static void DeleteAllFiles(string path, bool forceDeleteAll)
        {
            // Do not delete caching data on OS upgrade
            if (Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade())
                return;

            // During an OS upgrade nothing is deleted. Top-level files are skipped when their name
            // is in noResetFiles unless forceDeleteAll is true, but subdirectories are always
            // removed recursively. Example: with noResetFiles = {a.db} and a directory holding
            // a.db, b.db and sub/, a non-forced call leaves only a.db. The two fixed files go
            // last, and the first exception ends the run and is logged at Info level.
            try
            {
                FSLogger.Info(string.Format("DeleteAllFiles {0} {1}", path, forceDeleteAll));
                DirectoryInfo di = new DirectoryInfo(path);
                foreach (global::System.IO.FileInfo fileToDelete in di.GetFiles())
                {
                    if (forceDeleteAll || !noResetFiles.Contains(fileToDelete.Name))
                    {
                        FSLogger.Info("Delete " + fileToDelete.FullName);
                        fileToDelete.Delete();
                    }
                }
                foreach (DirectoryInfo dirToDelete in di.GetDirectories())
                {
                    FSLogger.Info("Delete " + dirToDelete.FullName);
                    dirToDelete.Delete(true);
                }

                if (File.Exists(FN_SMARTHUB))
                {
                    File.Delete(FN_SMARTHUB);
                }
                if (File.Exists(FN_SMARTHUB2))
                {
                    File.Delete(FN_SMARTHUB2);
                }
            }
            catch (Exception e)
            {
                FSLogger.Info("Can't delete file or directory. " + e.Message);
            }
        }

        // service command for smarthub
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            // Only SERVICE_CMD_NO_DELETE is acted on, and its dictionary keys are ignored; each
            // value is added to noResetFiles unless already present. The reply callback is not
            // invoked here.
            FSLogger.Debug(string.Format("{0} : {1}", command, values.Count));
            if (command == SERVICE_CMD_NO_DELETE)
            {
                foreach (var value in values)
                {
                    var name = value.Value;
                    if (noResetFiles.Contains(name))
                    {
                        FSLogger.Debug("[Skip] " + name + " is already added in noResetFiles");
                    }
                    else
                    {
                        noResetFiles.Add(name);
                        FSLogger.Debug("[Add] " + name + " is added in noResetFiles");
                    }
                }
            }
        }
    }
}
