/*
 * Starts the home sidebar process and then serves as its callback object. Main reads a batch of
 * vconf keys in the background and checks or deletes the sidebar database files. It then applies
 * any pending reset, sets the component blacklist and loading order, and hands an init record to
 * CoBA before starting it. The record's bpiMain is a new Program, which then receives lifecycle,
 * app-control, power and action requests delivered through BixbyManager. Requests that arrive
 * while power is not ON are parked in bixbyCategoryId and bixbyOpenCSFS, and OnPowerChange replays
 * them. Most user-facing work ends in launching the main launcher app with a small key/value
 * payload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Tizen;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA2.Core;
using Newtonsoft.Json.Linq;
using Tizen.TV.System;

namespace Com.Quavilor.TV.Home.Sidebar
{
   class Program : BPIMain, IBixbyHandler, FSPowerManager.IListener
   {
      static readonly string LOGTAG = "HOME_SIDEBAR";
      static readonly string HomeSidbarPackageName = "com.quavilor.tv.home.sidebar";

      /// <summary>
      /// Item values compared against the request's "item" parameter in OnBixbyAction, and used as
      /// the second key of every RegisterHandler/UnregisterHandler pair; bixbyItemSettings and
      /// bixbyItemQS take the same branch.
      /// </summary>
      const string bixbyItemCSFS = "com.quavilor.tv.csfs";
      const string bixbyItemContents = "ContentsBrowser";
      const string bixbyItemSettings = "QuickSettings";
      const string bixbyItemQS = "settings";

      /// <summary>
      /// Marker file that must exist for the database at dbFile to be kept; CheckDBFile deletes
      /// both files whenever its check does not pass.
      /// </summary>
      static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/trusted/db_ready";
      static readonly string dbFile = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/trusted/sqlite.db";

      public string Title { get { return "HOME_SIDEBAR"; } }
            
      string bixbyActionIdOpen = "tvLauncher.Open";
      string bixbyActionIdClose = "tvLauncher.Close";
      string bixbyActionIdOpenCategory = "tvLauncher.OpenHomeCategory";
      string bixbyActionIdCloseCategory = "tvLauncher.CloseHomeCategory";

      /// <summary>
      /// Guards the one-time process-group setup in OnAppControlReceived, so only the first app
      /// control triggers it.
      /// </summary>
      bool initDone = false;
      /// <summary>
      /// Created in OnCreate; OpenCSFS and OpenContentsBrowser read its power state and so must not
      /// run before OnCreate.
      /// </summary>
      FSPowerManager pm = null;

      /// <summary>
      /// Category page requested while power was not ON; OnPowerChange opens it at the next ON
      /// transition and clears it after every transition.
      /// </summary>
      string bixbyCategoryId = null;
      /// <summary>
      /// Set when an open request for the CSFS item arrives while power is not ON, so OnPowerChange
      /// can retry OpenCSFS; a close request for that item clears it.
      /// </summary>
      bool bixbyOpenCSFS = false;


      /// <summary>
      /// Reads a fixed list of vconf keys on a thread-pool task and discards every value, so the
      /// reads themselves are the only effect. Main does not wait for this async void method, so
      /// the reads run alongside the rest of startup.
      /// </summary>
      async static void VconfPreloading()
      {
         await Task.Run(() => {
            int value;

            Vconf.GetInt("db/factory/factory_reset_count", out value);
            
            Vconf.GetInt("db/factory/service_reset_count", out value);

            Vconf.GetString("db/menu_widget/regionformat");

            Vconf.GetString("db/eden/launcher/list");
            Vconf.GetInt("db/menu/system/accessibility/highcontrast", out value);

            Vconf.GetString("db/gamehome/launcher/list");
            Vconf.GetInt("db/smarthub/reset/games", out value);

            Vconf.GetInt("memory/volt/firstscreen_state", out value);
            Vconf.GetString("db/quicksetting/list");

            Vconf.GetString("memory/mledmultiview/status");
            Vconf.GetString("memory/multiscreen/info");

            Vconf.GetInt("memory/ssc/is_3dcollobation_supported", out value);


            Vconf.GetString("memory/volume-setting/receiver-device");

            Vconf.GetString("db/btapp/last_btspk_list");
            Vconf.GetInt("file/private/sound/feature/SpeakerSelection", out value);
            Vconf.GetInt("db/bluetooth/status", out value);
            Vconf.GetString("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name");
            Vconf.GetInt("memory/menu/system/time/sleeptimer/savetime", out value);
            Vconf.GetString("db/menu/system/time/sleeptimer/time_t");
            Vconf.GetInt("db/aisound-app/ava_onoff_flag", out value);
            Vconf.GetInt("memory/externalspeaker/handshaking", out value);

            bool b;
            Vconf.GetBool("db/aitech/enable", out b);
            Vconf.GetInt("memory/factoryapp/factory_mode", out value);
            Vconf.GetInt("db/last/enable/ai_volume", out value);
            Vconf.GetInt("db/menu/ai/volume_setting", out value);
            Vconf.GetInt("db/aisound-app/space_fit_sound", out value);
            
            Vconf.GetString("db/menu/network/network_type");
            Vconf.GetInt("db/wifi/enabled", out value);

            Vconf.GetInt("memory/dnet/status", out value);

            Vconf.GetInt("db/menu/support/use_mode", out value);
            Vconf.GetInt("db/login_nudge/state", out value);

            Vconf.GetInt("db/sso/account_count", out value);
            Vconf.GetString("db/multi-assistant/default_assistant_appid");
            
            Vconf.GetInt("memory/tvs-ht-service/is_ready", out value);
            Vconf.GetInt("db/sso/login_status", out value);
            Vconf.GetString("db/first_screen/type");

            Vconf.GetInt("memory/display_rotator/status", out value);
            Vconf.GetInt("db/sysman/rotation_state", out value);

         });
      }

      /// <summary>
      /// The startup order matters. Logging and the component table come first. The database files
      /// are checked and any pending reset is applied before the WatchDog singleton exists. The
      /// blacklist and loading order are set before CoBA.Initialize, and CoBA.Start runs last with
      /// the command-line args.
      /// </summary>
      static void Main(string[] args)
      {
         VconfPreloading();

         FSLogger.SetLogTag(LOGTAG);
         // CheckTimeC markers 1 to 3 log timestamps for the startup phases; launchstart is taken
         // right after marker 1 and passed to CoBA.Initialize.
         FSLogger.CheckTimeC("1 %d1", FSLogger.CurrentTime()); /* 1 */
         long launchstart = FSLogger.CurrentTime();
         BuildConfiguration();
         // CheckTime 2
         FSLogger.CheckTimeC("2 %d1", FSLogger.CurrentTime());


         DB.Initialize(Program.HomeSidbarPackageName);
         CheckDBFile();
         
         FSSystemProperty.IsEdenProfile = true;
         // require the reset working before instantiate WatchDog
         // clear launcher data if it is necessary
         if (Singleton<ResetManager>.GetInstance().IsReset())
         {
            // DoReset(false) here, while an app control carrying smarthub_reset calls
            // DoReset(true) in OnAppControlReceived.
            Singleton<ResetManager>.GetInstance().DoReset(false);
         }

         // not to load, not to show launcher in multiview mode
         List<string> Load_Blacklist = new List<string> {
               "com.quavilor.tv.coba.edenview",
               "com.quavilor.tv.coba.healthview",
               "com.quavilor.tv.coba.dhcategory",
               "com.quavilor.tv.coba.apps"
         };

         Singleton<ComponentManager>.GetInstance().SetBlackList(Load_Blacklist);

         List<string> Load_LoadingOrder = new List<string> {
                "com.quavilor.tv.coba.privacy_app",
                "com.quavilor.tv.coba.search",
                "com.quavilor.tv.coba.art",
                "com.quavilor.tv.ContentsBrowser",
                "com.quavilor.tv.coba.newhome",
                "com.quavilor.tv.coba.quaviloraccount",
                "com.quavilor.tv.coba.source",
                "com.quavilor.tv.coba.setting",
                "com.quavilor.tv.multiscreenlauncher",
                "com.quavilor.tv.coba.multiscreen",
         };

         // Components load in the order listed; the list is handed over before CoBA.Initialize so
         // it is already in place when initialization runs.
         Singleton<ComponentManager>.GetInstance().SetLoadingOrder(Load_LoadingOrder);

         CoBAInitData data = new CoBAInitData();
         // Fills data in place through ref; because FillExternalPackageInitData returns false, the
         // defaults for this package are always used.
         Program.InitialzeInitData(ref data);
         CoBA.Initialize(data, launchstart);
         // CheckTime 3
         FSLogger.CheckTimeC("3 %d1", FSLogger.CurrentTime());

         string AppControlID, AppControlExtraDataKey;
         // Both values are read only so they can be logged at the end of initialization.
         FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.APP_CONTROL_SENDER_APPID, out AppControlID);
         FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.APP_CONTROL_EXTRA_DATA_KEY, out AppControlExtraDataKey);
         FSLogger.ErrorC("Home Sidebar CoBA.Initialize END : %s1 / %s2", AppControlID, AppControlExtraDataKey);

         // WatchDog is first created inside a callback sent through FSEventManager rather than
         // directly, so it is built only after the reset and CoBA.Initialize above.
         FSEventManager.Send(
                 (FSEventManager.Object o) => { var tmp = Singleton<WatchDog>.GetInstance(); }
         );

         CoBA.Start(args);
      }


      /// <summary>
      /// Returns early and leaves initData untouched when FillExternalPackageInitData supplies the
      /// data. Otherwise it sets the package, presentation assembly, logging and load depth, and
      /// installs a new Program as bpiMain. That is the only Program instance created here, so it
      /// carries instance fields such as pm.
      /// </summary>
      static void InitialzeInitData(ref CoBAInitData initData)
      {
         if (Program.FillExternalPackageInitData(ref initData)) {
             // nothing to do
             return;
         }

         initData.packageName = HomeSidbarPackageName;
         initData.presentationPackageName = "com.quavilor.tv.coba.viewdb";
         initData.presentationDllName = "ImplViewDB.dll";

         initData.logTag = LOGTAG;
         initData.fileLogPath = "/run/user/5001/home-sidebar.txt";
         initData.packageOwnerEmail = "package.owner@mail.example";

         initData.loadDepth = 1;

         initData.bpiMain = new Program();
      }

      /// <summary>
      /// Registers SidebarFirstscreen under its CLASS_ID with Alloc as the factory delegate; Main
      /// calls it before the blacklist and loading order are set.
      /// </summary>
      static void BuildConfiguration()
      {
         FSLogger.DebugC("BuildConfiguration !!!!");
         ComponentManager instance = Singleton<ComponentManager>.GetInstance();
         instance.AddComponent(SidebarFirstscreen.CLASS_ID, new DelegateFork(SidebarFirstscreen.Alloc));
      }

      /// <summary>
      /// Decides whether the sidebar database files survive startup. requireReset ends true only
      /// when db_ready and sqlite.db both exist and CheckDBHeader returns true. In every other
      /// case, and on any exception, both files are deleted. Example: db_ready is present and
      /// sqlite.db is 10 bytes long, so CheckDBHeader returns false and both files are removed.
      /// </summary>
      static void CheckDBFile()
      {
         bool requireReset = true;
         try
         {
            if (File.Exists(dbReady))
            {
	            if (File.Exists(dbFile))
	               requireReset = CheckDBHeader();
	            else
	               requireReset = false;
            }
            else
            {
               requireReset = false;
            }

            if (requireReset == false)
            {
               File.Delete(dbReady);
               File.Delete(dbFile);
            }
         }
         catch (Exception)
         {
            // Repeats the deletion if the check itself threw; a failure here is only logged, so
            // startup goes on.
            try
            {
               File.Delete(dbReady);
               File.Delete(dbFile);
            }catch (Exception ex) {
               Tizen.InternalLog.Error(LOGTAG, ex.Message);
            }
         }
      }

      /// <summary>
      /// Returns true only when sqlite.db is at least 16 bytes and its first 16 bytes pass
      /// IsDBHeader; a shorter file returns false without being read. The result becomes
      /// requireReset in CheckDBFile, where true keeps the files.
      /// </summary>
      static bool CheckDBHeader()
      {
         byte[] buf = new byte[16];

         using (FileStream file = File.OpenRead(dbFile))
         {
             long length = file.Length;
             if ( length < 16 ) {
                Tizen.InternalLog.Error(LOGTAG, "db len < 16");
                return false;
             }
             file.Read(buf, 0, 16);

             if (IsDBHeader(buf))
             {
                Tizen.InternalLog.Error(LOGTAG, "DB invalid header");
                return true;
             }
         }
         return false;
      }

      /// <summary>
      /// Compares bytes 0 to 5 and 7 to 12 of the buffer with fixed values; byte 6 and bytes 13 to
      /// 15 are not examined, so the caller must pass at least 13 bytes.
      /// </summary>
      static bool IsDBHeader(byte[] buf)
      {
         return (
            buf[0] == 0x53 && // S
            buf[1] == 0x51 && // Q
            buf[2] == 0x4C && // L
            buf[3] == 0x69 && // i
            buf[4] == 0x74 && // t
            buf[5] == 0x65 && // e
            buf[7] == 0x66 && // f
            buf[8] == 0x6F && // o
            buf[9] == 0x72 && // r
            buf[10] == 0x6D && // m
            buf[11] == 0x61 && // a
            buf[12] == 0x74 //t
         );
      }

      /// <summary>
      /// Creates an empty file at filename if none exists and leaves an existing file untouched.
      /// Disposing the BinaryWriter closes the stream, so the new file is left at zero length;
      /// errors are logged, not thrown.
      /// </summary>
      public static void CreateFile(string filename)
      {
           try
           {
               if(File.Exists(filename))
               {
                  return;
               }
               FSLogger.CheckTimeC("%s1", filename);
               Stream stream = File.Open(filename, FileMode.Create);
               using (BinaryWriter writer = new BinaryWriter(stream))
               {
               }
               FSLogger.InfoC("%s1 is generated",filename);
           }
           catch (System.Exception e)
           {
               FSLogger.Error(e);
           }
      }


      /// <summary>
      /// Always returns false, so InitialzeInitData always applies its own defaults.
      /// </summary>
      static bool FillExternalPackageInitData(ref CoBAInitData initData)
      {
           return false;
      }

      /// <summary>
      /// Dispatches a request on its "item" and "action" parameters. For open, the result code is
      /// sent before the action runs, so the caller gets SUCCESS even when OpenCSFS only parks the
      /// request until power-on. Unknown items or actions are only logged, and no result code is
      /// sent.
      /// </summary>
      public void OnBixbyAction(BixbyActionRequestEventArgs param)
      {      
         string item = param.Parameters.GetItem<string>("item");
         string action = param.Parameters.GetItem<string>("action");
         FSLogger.InfoC("item:%s1 action:%s2", item, action);        

         switch (item) {
            case bixbyItemCSFS:
               switch (action) {
               case "open":
                  SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
                  OpenCSFS();
                  break;                  
               case "close":
                  // Cancels any open request parked while power was off, even though close itself
                  // is reported as UNSUPPORTED.
                  bixbyOpenCSFS = false;
                  SendBixbyResultCode(param.ActionHandlerKey, "UNSUPPORTED");
                  break;
               default:
                  FSLogger.Debug("invalid bixby parameters action:" + action);
                  break;
               }
               break;
            case bixbyItemContents:
               switch (action) {
               case "open":
                  SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
                  OpenContentsBrowser();
                  break;                  
               case "close":
                  SendBixbyResultCode(param.ActionHandlerKey, "UNSUPPORTED");
                  break;
               default:
                  FSLogger.Debug("invalid bixby parameters action:" + action);
                  break;
               }
               break;
            case bixbyItemSettings:
            // Close for the settings items hides the CSFS screen through HideCSFS, then reports
            // SUCCESS.
            case bixbyItemQS:
               switch (action) {
               case "open":
                  SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
                  OpenQuickSetting();
                  break;                  
               case "close":
                  HideCSFS();
                  SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
                  break;
               default:
                  FSLogger.Debug("invalid bixby parameters action:" + action);
                  break;
               }
               break;
            default:
               FSLogger.Debug("invalid bixby parameters item:" + item);
               break;
         }
      }

      /// <summary>
      /// Launches the main launcher only when power is ON and IsCSFSOnScreen reports it hidden.
      /// When power is not ON, the request is parked in bixbyOpenCSFS for OnPowerChange. Requires
      /// pm from OnCreate.
      /// </summary>
      void OpenCSFS()
      {
         using (CheckTime checker = new CheckTime())
         {
            if (pm.PowerState() == FSPowerManager.State.ON)
            {
               if (IsCSFSOnScreen())
               {
                  FSLogger.Error("CSFS is aleady shown.");
               }
               else
               {
                  LaunchHome();
               }
            }
            else 
            {
               FSLogger.Error("current power state is not On.");
               bixbyOpenCSFS = true;
            }
         }
      }
      
      /// <summary>
      /// Only logs when FIRST_SCREEN_STATE is 0; otherwise pauses through BPIFactory.
      /// </summary>
      void HideCSFS()
      {
         using (CheckTime checker = new CheckTime())
         {
            if (!IsCSFSOnScreen())
            {
               FSLogger.Error("CSFS is NOT shown.");
            }
            else 
            {
               FSLogger.Info("Hide CSFS");
               BPIFactory.GetInstance().Pause();
            }
         }
      }
      /// <summary>
      /// Picks the payload key from FIRST_SCREEN_STATE: exactly 1 sends
      /// FocusToSystemByKey=settings, and any other value, such as 0 or 2, sends
      /// entry_point=settings. Unlike OpenCSFS, this launches whatever the power state.
      /// </summary>
      void OpenQuickSetting()
      {
         int FirstscreenState = 0;
         FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FIRST_SCREEN_STATE, out FirstscreenState);
         Dictionary<string, string> payload = new Dictionary<string, string>();
         if(FirstscreenState == 1)
         {
            payload.Add("FocusToSystemByKey", "settings");
         }
         else
         {
            payload.Add("entry_point", "settings");
         }
         LaunchHome(payload);
      }

      /// <summary>
      /// Wraps the code as a JSON object with one result_code property, e.g. {"result_code":
      /// "SUCCESS"}, and completes the request identified by ActionHandlerKey.
      /// </summary>
      void SendBixbyResultCode(int ActionHandlerKey, string code)
      {
         JObject bixbyResult = new JObject();
         bixbyResult["result_code"] = code;
         Singleton<BixbyManager>.GetInstance().CompleteExecutionRequestHandler(ActionHandlerKey, bixbyResult.ToString());
      }

      /// <summary>
      /// Opens the media category page when power is ON; otherwise stores it in bixbyCategoryId so
      /// OnPowerChange opens it at the next ON transition.
      /// </summary>
      void OpenContentsBrowser()
      {
         using (CheckTime checker = new CheckTime())
         {
           string categoryId = "d/media.category";
            if (pm.PowerState() == FSPowerManager.State.ON)
            {
               LaunchHomeWithSwitchPage(categoryId);
            }
            else
            {
               bixbyCategoryId = categoryId;
            }
         }
      }

      /// <summary>
      /// Any nonzero FIRST_SCREEN_STATE counts as shown, whereas OpenQuickSetting tests for exactly
      /// 1 and LaunchHomeForAddToHome for exactly 0.
      /// </summary>
      static bool IsCSFSOnScreen()
      {
         int FirstscreenState = 0;
         FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FIRST_SCREEN_STATE, out FirstscreenState);
         return FirstscreenState != 0;
      }

      /// <summary>
      /// Replays parked requests on an ON transition, first the category page and then the CSFS
      /// open. bixbyOpenCSFS is cleared before OpenCSFS runs, since OpenCSFS sets it again only if
      /// power is not ON. Example: a category stored while OFF is dropped when the next transition
      /// is to a non-ON state, so it is not opened when ON follows.
      /// </summary>
      public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
      {
         if (current == FSPowerManager.State.ON)
         {
            if (!string.IsNullOrEmpty(bixbyCategoryId))
            {
               LaunchHomeWithSwitchPage(bixbyCategoryId);
            }
            if (bixbyOpenCSFS)
            {
               FSLogger.Info("Request to launch csfs");
               bixbyOpenCSFS = false;
               OpenCSFS();
            }
         }
         // Cleared on every power change, ON or not.
         bixbyCategoryId = null;
      }

      /// <summary>
      /// The Task.Run body is not awaited, so the ready flag, socket ready file and manager
      /// singletons may be created after OnCreate returns. The four action ids are declared before
      /// handlers are bound. Each of the four items is bound for both open and close, the same
      /// eight pairs that OnTerminate unregisters.
      /// </summary>
      public void OnCreate()
      {
         using (CheckTime checker = new CheckTime())
         {
            Task.Run(() => {
               Vconf.SetInt("memory/eden/home_sidebar_ready", 1);
               HomeSidebarReady.CreateSocketReadyFile();
               SourceManager.GetInstance();
               FSLogger.DebugC("Create SourceManager END");
               SourceAppManager.GetInstance();
               FSLogger.DebugC("Create SourceAppManager END");
               Singleton<KPILogger>.GetInstance();
            }
            );

            // initialize BixbyAction
            Singleton<BixbyManager>.GetInstance().SetAction(bixbyActionIdOpen);
            Singleton<BixbyManager>.GetInstance().SetAction(bixbyActionIdClose);
            Singleton<BixbyManager>.GetInstance().SetAction(bixbyActionIdOpenCategory);
            Singleton<BixbyManager>.GetInstance().SetAction(bixbyActionIdCloseCategory);
            // register bixbyHandler
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemCSFS, this);
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemCSFS, this);
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemContents, this);
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemContents, this);
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemSettings, this);
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemSettings, this);
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemQS, this);
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemQS, this);

            pm = new FSPowerManager();
            pm.SetListener(this);

            FSLogger.DebugC("ResourceRegisterCpuInheritanceDestination: %s1", DB.PACKAGE_NAME);
            // ResourcePidInfo is a struct used without new, so every field is assigned before it
            // is passed.
            ResourcePidInfo resourcePidInfo;
            resourcePidInfo.Pid = 0;
            resourcePidInfo.Tid = IntPtr.Zero;
            resourcePidInfo.TidCount = 0;
            Resource.ResourceRegisterCpuInheritanceDestination(DB.PACKAGE_NAME, resourcePidInfo);
         }
      }

      /// <summary>
      /// This and the lifecycle callbacks below it, apart from OnTerminate, only log.
      /// </summary>
      public void OnPause()
      {
         FSLogger.ErrorC("OnPause");
      }

      public void OnResume()
      {
         FSLogger.ErrorC("OnResume");
      }

      public void OnShow()
      {
         FSLogger.ErrorC("OnShow");
      }

      public void OnHide()
      {
         FSLogger.ErrorC("OnHide");
      }

      public void OnLowMemory()
      {
         FSLogger.ErrorC("OnLowMemory");
      }

      /// <summary>
      /// Undoes OnCreate: it unregisters the same eight action/item pairs, detaches the power
      /// listener before CoBA.Finish, and then unregisters the CPU inheritance destination.
      /// </summary>
      public void OnTerminate()
      {
         FSLogger.ErrorC("OnTerminate");

         Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemCSFS);
         Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemCSFS);
         Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemContents);
         Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemContents);
         Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemSettings);
         Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemSettings);
         Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemQS);
         Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemQS);

         pm.RemoveListener(this);

         CoBA.Finish();

         FSLogger.DebugC("ResourceUnregisterCpuInheritanceDestination: %s1", DB.PACKAGE_NAME);
         Resource.ResourceUnregisterCpuInheritanceDestination(DB.PACKAGE_NAME);
      }

      /// <summary>
      /// Runs for every app control received; only the first call groups the caller's process with
      /// this one. Each extra-data key takes the first matching branch of the else-if chain, and
      /// keys match by substring, so a key such as "appIdList" also counts as appId. Any
      /// add-to-home request is then handled, and /tmp/home_sidebar_done is created if missing.
      /// </summary>
      public void OnAppControlReceived(AppControlEventArgs e)
      {
         FSLogger.ErrorC("OnAppControlReceive: %s1", e.CallerAppId);

         if (!initDone)
         {
            initDone = true;
            // A failure is logged and not retried, since initDone is already true.
            try
            {
               using (Process currentProcess = Process.GetCurrentProcess())
               {
                  int pid = currentProcess.Id;

                  // GetLastCallerPid gives the owner pid passed first to SetProcessGroup, with
                  // this process as the child.
                  int PPid = AppManagerExtension.GetLastCallerPid(pid);
                  FSLogger.ErrorC("SetProcessGroup: OwnerPID [%d1], ChildPID [%d2]", PPid, pid);
                  AppManagerExtension.SetProcessGroup(PPid, pid);
               }
            }catch(Exception ex) {
               FSLogger.ErrorC(ex.Message);
            }
         }

         bool bAddToHome = false;
         string addToHomeAppId = "";
         if (e.control != null)
         {
            foreach (KeyValuePair<string, string> item in e.control)
            {
               FSLogger.DebugC("OnAppControlReceived   %s1 = %s2", item.Key, item.Value);
               // smarthub_reset is tested before DBError, appId and addToHome, so a key containing
               // several of these substrings takes the earliest branch.
               if (item.Key.Contains("smarthub_reset"))
               {
                  // for factory reset
                  Singleton<ResetManager>.GetInstance().DoReset(true);
                  Vconf.SetInt("memory/eden/smarthub_reset_sidebar", 1);
                  Tizen.Applications.Application.Current.Exit();
               }
               else if(item.Key.Contains("DBError"))
               {
                  FSLogger.ErrorC("DBError");
                  File.Delete(dbFile);
                  // nobody knows about DBError, exit right now.
                  Tizen.Applications.Application.Current?.Exit();
               }
               else if (item.Key.Contains("appId"))
               {
                  // If several keys contain appId, the last value seen wins.
                  addToHomeAppId = item.Value;
                  // add app - set addToHome to true
                  bAddToHome = true;
               }
               else if (item.Key.Contains("addToHome"))
               {
                  bAddToHome = true;
               }
               else if (item.Key == "tvkey" || item.Key == "tvkey_uuid" || item.Key == "tvkey_position" || item.Key == "livetv_enable")
               {
                    // The whole control is copied into the media app's payload, so it receives
                    // every extra, not just the matching key; each matching key triggers its own
                    // launch.
                    LaunchMedia(new Dictionary<string, string>(e.control));
               }
            }
         }

         // always handle addToHome request
         if (bAddToHome)
         {
            // With an app id, the app is force-added to the media category only when CheckAddApp
            // returns false; when it returns true nothing more happens. Without an app id, stored
            // CATEGORY add info decides between a switch with a component add and a plain switch.
            if (!string.IsNullOrEmpty(addToHomeAppId)) {
               if (!Singleton<AddToHomeManager>.GetInstance().CheckAddApp(addToHomeAppId)) {
                  FSLogger.ErrorC("[Force Add] Add %s1 to Media Category", addToHomeAppId);
                  // The launcher is asked to switch to the media page before the app is added to
                  // that category.
                  LaunchHomeForAddToHome("d/media.category");
                  CategoryManager.AddAppToMedia(addToHomeAppId);
               }
            } else {
               // check if add to home info exists
               if (Singleton<AddToHomeManager>.GetInstance().HasAddInfo(AddToHomeManager.AddType.CATEGORY))
               {
                  // switch and add to home
                  Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.CATEGORY);
               }
               else
               {
                  FSLogger.ErrorC("addToHome is requested but there is no add info yet");
                  // just switch only
                  LaunchHomeForAddToHome();   
               }
            }
         }

         // For shortening responce time on first flow
         CreateFile("/tmp/home_sidebar_done");
      }

      /// <summary>
      /// Launches the main launcher only when FIRST_SCREEN_STATE is 0; when it is nonzero nothing
      /// happens. A null or empty switchPage sends a null payload rather than an empty one.
      /// </summary>
      void LaunchHomeForAddToHome(string switchPage = null)
      {
         int FirstscreenState = 0;
         FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FIRST_SCREEN_STATE, out FirstscreenState);
         FSLogger.DebugC("RequestLoad: %s1, FirstScreenState(show: 1, hide: 0): %d1", switchPage, FirstscreenState);
         if (FirstscreenState == 0)
         {
            Dictionary<string, string> payload = null;
            if (!string.IsNullOrEmpty(switchPage))
            {
               payload = new Dictionary<string, string>();
               payload.Add("switch_page", switchPage);                     
            }
            LaunchHome(payload);        
         }
      }

      /// <summary>
      /// Looks up the target app from MAIN_LAUNCHER_APPID on every call and passes the payload
      /// through, or null when none is given.
      /// </summary>
      void LaunchHome(Dictionary<string, string> payload = null)
      {
         FSLogger.DebugC("");
         string pkgname;
         FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MAIN_LAUNCHER_APPID, out pkgname);
         if (payload == null)
            AppLauncher.LaunchApp(pkgname, null);
         else
            AppLauncher.LaunchApp(pkgname, payload);
      }

      /// <summary>
      /// Launches the main launcher twice in order. The first launch sets switch_page to id; the
      /// second reuses the same dictionary after Clear and carries contentbrowser=1 only.
      /// </summary>
      void LaunchHomeWithSwitchPage(string id)
      {
         Dictionary<string, string> payload = new Dictionary<string, string>();
         payload.Add("switch_page", id);
         LaunchHome(payload);

         payload.Clear();
         payload.Add("contentbrowser", "1");
         LaunchHome(payload);
      }

      /// <summary>
      /// Sends the payload to a fixed media app id instead of MAIN_LAUNCHER_APPID.
      /// </summary>
      void LaunchMedia(Dictionary<string, string> payload)
      {
         FSLogger.DebugC("");
         AppLauncher.LaunchApp("com.quavilor.tv.home.media", payload);
      }

      /// <summary>
      /// Only logs the new locale.
      /// </summary>
      public void OnLocaleChanged(string changedLocale)
      {
         FSLogger.ErrorC("OnLocaleChanged : %s1", changedLocale);
      }
   }
}
