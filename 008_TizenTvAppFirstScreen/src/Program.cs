/*
 * Holds the program entry point and the app lifecycle handler. Main registers both component
 * classes, opens the DB, fills the CoBA init data, sets a package block list and initializes CoBA.
 * It then reads the work mode from args, sets up the download manager and both view plugins, and
 * starts CoBA last. CoBA gets a new Program as bpiMain for lifecycle callbacks. OnCreate gets the
 * BPI instance and starts a timer on a background task, and OnTimer creates the WidgetLoader
 * singleton. App-control events refresh the work mode and window visibility, locale changes switch
 * the resource culture and request a redraw, and OnTerminate finishes both view plugins.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.BPI;
using Tizen.TV.Service.CoBA2.Core;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Application.Utility;
using Tizen.Tv.App.CoBA.Text.PConScreen;
using System.Globalization;

namespace Tizen.Tv.App.FirstScreen
{
    class Program : BPIMain, ITimer
    {
        /// <summary>
        /// The same tag goes to FSLogger.SetLogTag in Main and to initData.logTag, so both log
        /// through one tag.
        /// </summary>
        private static readonly string LOGTAG = "PConScreen";

        public string Title
        {
            get { return "PConScreen"; }
        }

        /// <summary>
        /// Stays null until OnCreate runs, which is why UpdateGuiVisible checks it before each use.
        /// </summary>
        BPIBase2 bpi = null;
        /// <summary>
        /// Assigned inside the background task in OnCreate, so it is null until that task has run.
        /// </summary>
        CSTimer lazyInitTimer = null;

        public Program() {}

        public void OnCreate()
        {
            FSLogger.Debug("main-OnCreate : bpi getinstance");

            bpi = BPIFactory2.GetInstance();

            using (CheckTime time = new CheckTime("OnCreate"))
            {
                // The timer is set up on a thread-pool task, so OnCreate does not wait for it. The
                // CheckTime block therefore times only the scheduling of the task.
                Task.Run(() =>
                {
                    lazyInitTimer = bpi.GetLibrary().GetTimer(5000);
                    // Registers this object as the ITimer handler, so OnTimer does the deferred
                    // initialization when the timer fires.
                    lazyInitTimer.SetHandler(this);
                    lazyInitTimer.Start();
                });
            }

        }

        public void OnPause()
        {
            FSLogger.Debug("OnPause");
        }

        public void OnResume()
        {
            FSLogger.Debug("OnResume");
        }

        public void OnShow()
        {
            FSLogger.Error("OnShow");
        }

        public void OnHide()
        {
            FSLogger.Error("OnHide");
        }

        public void OnLowMemory()
        {
            FSLogger.Error("OnLowMemory");
        }

        public void OnTerminate()
        {
            FSLogger.Error("OnTerminate");

            // Finishes both view plugin layers that Main initialized with the same package id and
            // list.
            ViewPlugin.Finish();
            ViewPluginPage.Finish();
        }

        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.Debug("OnAppControlReceive: " + e.CallerAppId + "," + e);
            
            // Work mode depends only on whether the STR_WORKMODE key is present. Its value is
            // never read.
            ResourcePConScreen.CheckWorkMode(e.control.ContainsKey(ResourcePConScreen.STR_WORKMODE));
            // The presence of a "preloadapp" key selects the preloading branch in
            // UpdateGuiVisible.
            UpdateGuiVisible(e.control.ContainsKey("preloadapp"));
        }

        private void UpdateGuiVisible(bool isPreloding)
        {
            // Outside work mode, both the GUI and web windows are shown. In work mode the window
            // is hidden while preloading. On first launch it shows the GUI and hides web. Any
            // other work-mode case leaves visibility unchanged.
            if (!ResourcePConScreen.workMode)
            {
                bool visibility_GUI = true;
                bool visibility_Web = true;
                if (bpi != null)
                {
                    bpi.SetWindowVisible(visibility_GUI, visibility_Web);
                }
                else
                {
                    FSLogger.Info("UpdateGuiVisible: bpi is null");
                }
            }
            else if (isPreloding)
            {
                WorkspaceUtil.WindowHideForPreLoading();
            }
            else if (WorkspaceUtil.isFristLaunch)
            {
                if (bpi != null)
                {
                    bpi.SetWindowVisible(true, false);
                }
                else
                {
                    FSLogger.Info("UpdateGuiVisible: when fristlaunch, bpi is null");
                }
                // The flag is cleared even when bpi is null, so this branch runs at most once.
                WorkspaceUtil.isFristLaunch = false;
            }
        }
        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.Debug(string.Format("changedLocale : {0}, / Current Culture {1}", changedLocale, CultureInfo.CurrentCulture));
            // Only Resources.Culture is switched, so later resource lookups use the new language.
            // CultureInfo.CurrentCulture is not changed here.
            CultureInfo culture = LanguageUtil.ConvertTizenLocaleToCultureInfo(changedLocale);
            Resources.Culture = culture;
            FSLogger.Debug(string.Format("Resources.Culture : {0}, {1}, {2}", Resources.Culture, CultureInfo.CurrentCulture, changedLocale));
            // The redraw event lets the components rebuild with the new culture, for example
            // CSFSFirstScreenElement.Update rereading the title.
            Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.PS_EVENT_RE_DRAW);
        }
        public bool OnTimer()
        {
            using (var checktime = new CheckTime("Lazy Init"))
            {
                // Fetching the singleton is the whole deferred step. The instance is not used
                // afterwards, so the work done is whatever happens when it is first obtained.
                var loader = Singleton<WidgetLoader>.GetInstance();
            }
            return false;
        }

        static void Main(string[] args)
        {
            FSLogger.SetLogTag(LOGTAG);

            FSLogger.CheckTime($"1 {FSLogger.CurrentTime()}");
            // Taken between two checkpoints and later passed to CoBA.Initialize as the reference
            // start time.
            long main_time = FSLogger.CurrentTime();
            FSLogger.CheckTime($"2 {FSLogger.CurrentTime()}");

            // Runs before CoBA.Initialize, so both class ids and their Alloc factories are
            // registered by then.
            BuildConfiguration();
            DB.Initialize("com.quavilor.tv.coba.pconscreen");

            CoBAInitData initData = new CoBAInitData();
            // InitialzeInitData writes the package, presentation, log and bpiMain settings into
            // initData through ref.
            InitialzeInitData(ref initData);

            List<string> blackList = new List<string>() {
                "com.quavilor.tv.ambientsetting","com.quavilor.tv.coba.edenview","com.quavilor.tv.coba.ambientcontentart","com.quavilor.tv.coba.ambienttv",
                "com.quavilor.tv.coba.soundmirroring","com.quavilor.tv.coba.mvicon","com.quavilor.tv.coba.ambientcontentabout","com.quavilor.tv.coba.mviotcamera",
                "com.quavilor.tv.coba.mvcontents","org.tizen.ambientapp","com.quavilor.tv.coba.ambientsetting","com.quavilor.tv.coba.mvscreensize","com.quavilor.tv.coba.aodview",
                "com.quavilor.tv.coba.ambientcontentsoundwall","com.quavilor.tv.coba.smartthings","com.quavilor.tv.coba.mvpictureinpicture","com.quavilor.tv.coba.mvsound",
                "com.quavilor.tv.coba.photo","com.quavilor.tv.coba.ambientcontentroutine","com.quavilor.tv.coba.clock","com.quavilor.tv.coba.usbcam","com.quavilor.tv.coba.ambientcontentapp",
                "com.quavilor.tv.coba.qaview","com.quavilor.tv.coba.quickaccess","com.quavilor.tv.coba.specialedition","com.quavilor.tv.coba.decor",
                "com.quavilor.tv.coba.cinemagraph","com.quavilor.tv.coba.adagent", "com.quavilor.tv.digitalbutler-app", "com.quavilor.tv.coba.poster", "com.quavilor.ep.coba.hotel",
                "com.quavilor.tv.coba.setting", "com.quavilor.tv.coba.art", "com.quavilor.tv.coba.apps", "com.quavilor.tv.coba.healthview", "com.quavilor.tv.coba.dhcategory",
                "com.quavilor.tv.coba.livetv", "com.quavilor.tv.coba.search", "com.quavilor.tv.coba.remoteworkspace", "com.quavilor.tv.coba.gamehome",
                "com.quavilor.tv.coba.privacy_app", "com.quavilor.tv.coba.home","com.quavilor.tv.coba.remoteguide", "com.quavilor.tv.coba.socialchat", "com.quavilor.tv.gamehome",
                "com.quavilor.tv.ContentsBrowser", "com.quavilor.tv.coba.setting.devicemanager", "com.quavilor.tv.coba.home-notification", "com.quavilor.tv.coba.mobilebff",
                "com.quavilor.tv.coba.setting.networksettings", "com.quavilor.tv.digitalbutler-app", "com.quavilor.tv.coba.quaviloraccount", "com.quavilor.tv.coba.msview",
                "com.quavilor.tv.coba.tvluxo.res", "com.quavilor.tv.coba.multiscreen", "com.quavilor.tv.coba.mvmobile"};
            // Added after the initializer, so this id ends up last in the list given to
            // SetBlackList.
            blackList.Add("com.quavilor.tv.multiscreenlauncher");
            Singleton<ComponentManager>.GetInstance().SetBlackList(blackList);

            FSLogger.CheckTime($"3 {FSLogger.CurrentTime()}");
            Tizen.TV.Service.CoBA.Core.CoBA.Initialize(initData, main_time);
            FSLogger.CheckTime($"7 {FSLogger.CurrentTime()}");

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STR_KEY_COBA_BUILD, out string build);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STR_KEY_COBA_VERSION, out string version);

            FSLogger.Debug("CoBA.Initialize END : " + build + " / " + version);

            FSLogger.CheckTime($".1");

            // args is indexed directly, so Main needs at least three arguments. With fewer, an
            // IndexOutOfRangeException is thrown before CoBA.Start.
            FSLogger.Debug("[dbg]main's argument0 " + args[0] + ", argument1 " + args[1]);
            // Work mode is on only when args[1] exactly equals STR_WORKMODE. App control events
            // decide it by key presence instead.
            ResourcePConScreen.CheckWorkMode(args[1] == ResourcePConScreen.STR_WORKMODE);

            FSLogger.Debug($"[dbg]main's argument2 {args[2]}, args {args}");

            FSDownloadManager.FSInit fsinit = new FSDownloadManager.FSInit
            {
                MaxFileSize = 368640,  //40 * 9216,
                MaxSize = 104857600,   // 100MBytes
                UpdateCheck = false,    // 업데이트 체크 여부 (true : OFF, false : ON)
                CheckValidation = true  // Valid 체크 여부
            };

            // The download limits are set once, before the view plugins and CoBA.Start.
            FSDownloadManager.Initialize(fsinit);

            FSLogger.CheckTime($".2");
            
            List<string> noLifecycleList = new List<string>()
            {
                "com.quavilor.ep.hotelfs",
                "com.quavilor.tv.coba.msview",
                "org.tizen.ambientapp",
		        "com.quavilor.tv.coba.setting",
                "com.quavilor.tv.coba.art",
                "com.quavilor.tv.coba.apps",
                "com.quavilor.tv.coba.healthview", 
                "com.quavilor.tv.coba.dhcategory",
                "com.quavilor.tv.coba.livetv", 
                "com.quavilor.tv.coba.search", 
                "com.quavilor.tv.coba.remoteworkspace", 
                "com.quavilor.tv.coba.gamehome",
                "com.quavilor.tv.coba.privacy_app",
                "com.quavilor.tv.gamehome",
                "com.quavilor.tv.ContentsBrowser",
                "com.quavilor.tv.digitalbutler-app",
                "com.quavilor.tv.coba.adagent",
                "com.quavilor.tv.coba.mvicon", 
                "com.quavilor.tv.coba.tvluxo.res",
                "com.quavilor.tv.coba.multiscreen",
                "com.quavilor.tv.coba.mvmobile"
            };
            noLifecycleList.Add("com.quavilor.tv.multiscreenlauncher");

            // Both plugin layers get the same package id, the same noLifecycleList and true, and
            // OnTerminate finishes them both.
            ViewPlugin.Initialize("com.quavilor.tv.coba.pconscreen", noLifecycleList, true);
            ViewPluginPage.Initialize("com.quavilor.tv.coba.pconscreen", noLifecycleList, true);
            
            FSLogger.CheckTime($".3");

            // Called last, after component registration, initialization and plugin setup, and
            // passes the original args through.
            Tizen.TV.Service.CoBA.Core.CoBA.Start(args);
        }
        
        private static void BuildConfiguration()
        {
            FSLogger.Debug("BuildConfiguration !!!!");
            ComponentManager componentManager = Singleton<ComponentManager>.GetInstance();
            // CLASS_ID is paired with the static Alloc factory, so the manager can create an
            // instance from the class id alone.
            componentManager.AddComponent(CSFSFirstScren.CLASS_ID, CSFSFirstScren.Alloc, 2);
            componentManager.AddComponent(CompPConScreenCategory.CLASS_ID, CompPConScreenCategory.Alloc, 2);
        }

        private static void InitialzeInitData(ref CoBAInitData initData)
        {
            initData.packageName = "com.quavilor.tv.coba.pconscreen";
            initData.presentationPackageName = "com.quavilor.tv.coba.pconscreen";
            initData.presentationDllName = "ImplNUIPConScreen.dll";
            initData.logTag = LOGTAG;
            initData.fileLogPath = "/run/user/5001/PConScreen.txt";
            initData.packageOwnerEmail = "package.owner@mail.example";
            // A new Program is created here for CoBA's lifecycle callbacks, and bpi and the timer
            // are set on that instance in OnCreate.
            initData.bpiMain = new Program();
        }
    }
}
