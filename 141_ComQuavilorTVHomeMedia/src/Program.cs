/*
 * Starts a TV home-screen media launcher on the CoBA framework and answers its application
 * lifecycle callbacks. Main runs first: it checks the local SQLite database, registers the layer
 * components and their loading order, initializes the framework with initData, creates the media
 * launcher manager and then starts the framework. The Program instance stored in initData.bpiMain
 * receives OnCreate, OnAppControlReceived and the other callbacks. Those callbacks add apps,
 * sources or TV-key entries to the launcher held in the static mlm, trigger resets, or delete the
 * database and exit. Empty marker files report first-screen readiness and handled requests, and
 * low-memory callbacks can end the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Tizen;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using CoBAMain = Tizen.TV.Service.CoBA.Core.CoBA;
using cf = Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Com.Quavilor.TV.Home.Media
{
    /// <summary>
    /// Serves as both the static entry point and the callback object. Only the instance in
    /// initData.bpiMain is handed to CoBAMain.Initialize, so instance state such as initDone
    /// belongs to that instance. The listener interface supplies OnChange, which is registered in
    /// OnCreate.
    /// </summary>
    class Program : BPIMain, IAdditionalConfigIntListener
    {
        static readonly string LOGTAG = "HOME_MEDIA";
        static readonly string HomeMediaPackageName = "com.quavilor.tv.home.media";
        /// <summary>
        /// CheckDBFile keeps the database only if this marker file exists beside it.
        /// </summary>
        static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.media/shared/trusted/db_ready";
        /// <summary>
        /// Deleted at startup when it fails the checks in CheckDBFile, and on a DBError request.
        /// </summary>
        static readonly string dbFile = "/home/owner/apps_rw/com.quavilor.tv.home.media/shared/trusted/sqlite.db";

        /// <summary>
        /// OnLowMemory compares this value with the current category setting. Main passes the same
        /// literal to MediaLauncherManager.
        /// </summary>
        static readonly string MyCategory = "d/media.category";
        static CoBAInitData initData = new CoBAInitData
        {
            packageName = HomeMediaPackageName,
            packageOwnerEmail = "package.owner@mail.example",
            presentationDllName = "ImplViewDB.dll",
            presentationPackageName = "com.quavilor.tv.coba.viewdb",
            resourcePackageName = HomeMediaPackageName,
            logTag = LOGTAG,
            fileLogPath = "/run/user/5001/home-media.txt",
            launcherType = "Media",
            bpiMain = new Program()
        };

        /// <summary>
        /// Set before the process-group attempt in OnAppControlReceived, so a failed attempt is
        /// never retried.
        /// </summary>
        private bool initDone = false;

        /// <summary>
        /// Assigned in Main after CoBAMain.Initialize and before CoBAMain.Start. The appId requests
        /// add components to it.
        /// </summary>
        static MediaLauncherManager mlm = null;
        public string Title => "HOME_MEDIA";

        public Program() { }

        /// <summary>
        /// The manager singletons are created on a pool thread, so OnCreate returns without waiting
        /// for them. The CPU inheritance registration below runs at once and can finish before that
        /// task does.
        /// </summary>
        public void OnCreate()
        {
            FSLogger.Error(string.Format("{0}", "OnCreate"));

            Task.Run(() =>
            {
                Singleton<TVServiceManager>.GetInstance().InitializeServiceListCache();
                FSLogger.Debug(string.Format("{0}", "Create TVServiceManager" + " END"));

                SourceManager.GetInstance();
                FSLogger.Debug(string.Format("{0}", "Create SourceManager" + " END"));

                Singleton<MbrManager>.GetInstance();
                FSLogger.Debug(string.Format("{0}", "Create MbrManager" + " END"));

                Singleton<TVKeyManager>.GetInstance();
                FSLogger.Debug(string.Format("{0}", "Create TVKeyManager" + " END"));

                Singleton<LauncherAddToHomeHandler>.GetInstance();
                FSLogger.Debug(string.Format("{0}", "Create LauncherAddToHomeHandler" + " END"));

                Singleton<KPILogger>.GetInstance();

                // Makes OnChange fire when the SmartHub reset value changes. It is registered
                // inside the same task, only after the managers above exist.
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(ResetManager.SmartHubReset, this);

            });

            FSLogger.Debug(string.Format("ResourceRegisterCpuInheritanceDestination: {0}", DB.PACKAGE_NAME));

            // A local struct must have every field assigned before it is passed, so the pid info
            // is zeroed field by field. OnTerminate unregisters the same package name.
            Tizen.System.ResourcePidInfo info;
            info.Pid = 0;
            info.Tid = IntPtr.Zero;
            info.TidCount = 0;

            Tizen.System.Resource.ResourceRegisterCpuInheritanceDestination(DB.PACKAGE_NAME, info);
        }

        /// <summary>
        /// Some control entries act during the loop: appId, smarthub_reset, DBError, the focus
        /// group tag and livetv_enable. The addToHome and tvkey entries are only collected during
        /// the loop and handled after it, so their order in the request does not matter.
        /// </summary>
        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.Error(string.Format("OnAppControlReceive: {0}", e));
            FSLogger.Error(string.Format("OnAppControlReceive: {0}", e.CallerAppId));

            if (!initDone)
            {
                initDone = true;

                try
                {
                    using (Process process = Process.GetCurrentProcess())
                    {
                        int pid = process.Id;
                        // The caller becomes the owner of the process group and this process
                        // becomes the child. Only the first request does this.
                        int callerPid = AppManagerExtension.GetLastCallerPid(pid);
                        FSLogger.Error(string.Format("SetProcessGroup: OwnerPID [{0}], ChildPID [{1}]", callerPid, pid));
                        AppManagerExtension.SetProcessGroup(callerPid, pid);
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex.Message);
                }
            }

            Dictionary<string, string> values = new Dictionary<string, string>();
            Dictionary<string, string> tvkeyInfo = null;
            // If the request has no control entries, only the completion marker is written.
            if (e.control != null)
            {
                foreach (var item in e.control)
                {
                    FSLogger.Debug(string.Format("OnAppControlReceived   {0} = {1}", item.Key, item.Value));

                    // Contains is a substring test, so any key that includes "appId" takes this
                    // branch. This test comes before all the others.
                    if (item.Key.Contains("appId"))
                    {
                        // The store id is wrapped in a web-app ComponentID. It is added through
                        // WebAppCommon and also to the launcher manager.
                        string comp_id = comp_id = Component.ComponentID(CompWebApp.CLASS_ID, item.Value);
                        {
                            Singleton<WebAppCommon>.GetInstance().AddToHomeByStoreId(item.Value);
                            mlm.Add(comp_id);
                        }
                    }
                    else if (item.Key.Contains("smarthub_reset"))
                    {
                        Singleton<ResetManager>.GetInstance().DoReset(true);
                    }
                    else if (item.Key.Contains("DBError"))
                    {
                        FSLogger.Error("DBError");
                        // Deletes only the database file and leaves the db_ready marker. On the
                        // next start, CheckDBFile finds the marker without the file and deletes
                        // the marker as well.
                        File.Delete(dbFile);
                        Tizen.Applications.Application.Current?.Exit();
                    }
                    else if (item.Key == "addToHomeType"
                        || item.Key == "addToHomeId"
                        || item.Key == "addToHomeFrom")
                    {

                        FSLogger.Debug(string.Format("{0}: {1}", item.Key, item.Value));
                        // Collected here so that type, id and from can be read together after the
                        // loop.
                        values.Add(item.Key, item.Value);
                    }
                    else if (item.Key == "__COBA_REQUEST_FOCUS_GROUPTAG__")
                    {
                        FSLogger.Debug(string.Format("{0}: {1}", item.Key, item.Value));
                        string groupTag = item.Value;
                        if (!string.IsNullOrEmpty(groupTag))
                        {
                            // Reads the ComponentID stored for this group tag. An empty result
                            // leaves ComponentID empty, and then nothing is launched.
                            PreviewManager preview = new PreviewManager();
                            string ComponentID = "";
                            preview.Get(groupTag, "ComponentID", ref ComponentID);

                            FSLogger.Debug(string.Format("GroupTag: {0}, ComponentID: {1}", groupTag, ComponentID));
                            if (!string.IsNullOrEmpty(ComponentID))
                            {
                                // The launch is deferred through an FSEventManager callback. It
                                // passes the resolved ComponentID on under the same focus key.
                                FSEventManager.Send<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object obj) =>
                                {
                                    Dictionary<string, string> controls = new Dictionary<string, string>();
                                    controls.Add("__COBA_REQUEST_FOCUS_GROUPTAG__", ComponentID);
                                    AppLauncher.LaunchApp("com.quavilor.tv.csfs", controls);

                                }));
                            }
                        }
                    }
                    else if (item.Key == "tvkey"
                    || item.Key == "tvkey_uuid"
                    || item.Key == "tvkey_position")
                    {
                        // Created only when a TV-key entry arrives, so null below means none
                        // arrived. tvkey_position is stored, but only tvkey and tvkey_uuid are
                        // read.
                        if (tvkeyInfo == null)
                        {
                            tvkeyInfo = new Dictionary<string, string>();
                        }
                        tvkeyInfo.Add(item.Key, item.Value);
                        FSLogger.Debug("TVKey  (" + item.Key + ": " + item.Value + ")");
                    }
                    else if (item.Key == "livetv_enable")
                    {
                        Singleton<TVKeyManager>.GetInstance().SetTVKeyOption(item.Key, item.Value);
                        // Passes a copy of every control entry, including those not yet iterated.
                        // LaunchHomeByTVKey may still skip the launch because of
                        // __NO_RAISE_WINDOW.
                        LaunchHomeByTVKey(new Dictionary<string, string>(e.control));
                    }
                }
            }

            if (values.Count > 0)
            {
                try
                {
                    string type;
                    values.TryGetValue("addToHomeType", out type);

                    string id;
                    values.TryGetValue("addToHomeId", out id);

                    // Both id and type are needed. A request missing either one is ignored.
                    if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(type))
                    {
                        string from_string;
                        // Source types go ahead only when addToHomeFrom is present; without it
                        // nothing is added. For example, type "sourceBG" with from "SOURCE_PANEL"
                        // and id X stores X as AddedToHomeSourceID and adds X with the background
                        // flag set to true.
                        if ((type == "source" || type == "sourceBG") && values.TryGetValue("addToHomeFrom", out from_string))
                        {
                            // Enum.Parse throws on a name that is not a member of the enum. The
                            // catch below logs the error and nothing is added.
                            AddToHomeManager.AddToHomeFrom from = (AddToHomeManager.AddToHomeFrom)Enum.Parse(typeof(AddToHomeManager.AddToHomeFrom), from_string);
                            if (from == AddToHomeManager.AddToHomeFrom.SOURCE_PANEL)
                            {
                                Singleton<Vdb>.GetInstance().SetCustomKey("AddedToHomeSourceID", id);
                            }
                            FSLogger.Debug(string.Format("AddSourceToMediaLauncher: {0}, {1}, {2}", id, FSLogger.GetEnumName(from), type));
                            Singleton<KPILogger>.GetInstance().SetExtraReference("source");
                            Tizen.TV.Service.CoBA2.Core.CategoryManager.AddSourceToMediaLauncher(id, from, type == "sourceBG");
                        }
                        else if (type == "app")
                        {
                            FSLogger.Debug(string.Format("AddAppToMediaLauncher: {0}", id));
                            Singleton<KPILogger>.GetInstance().SetExtraReference("apps");
                            Tizen.TV.Service.CoBA2.Core.CategoryManager.AddAppToMediaLauncher(id);
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error(string.Format("Can not add to launcher: {0}", ex.Message));
                    FSLogger.Error(ex);
                }
            }


            if (tvkeyInfo != null)
            {
                string tvkey;
                string uuid;

                // Both tvkey and tvkey_uuid must be present, or the TV-key entries are ignored.
                if (tvkeyInfo.TryGetValue("tvkey", out tvkey) && tvkeyInfo.TryGetValue("tvkey_uuid", out uuid))
                {
                    try
                    {
                        if (tvkey == "add")
                        {
                            TVKeyManager.TVKeyProfileInfo profile;
                            // If no profile is found, the error is logged and nothing is added.
                            // The launch below still runs.
                            if (!Singleton<TVKeyManager>.GetInstance().GetTVKeyProfileData(uuid, out profile) || profile == null)
                            {
                                FSLogger.Error(string.Format("There is no data for {0}", uuid));
                            }
                            else
                            {
                                // For uuid "abc" this builds the ComponentID of class "s/livetv"
                                // with value "TVKEY/abc". The remove branch builds the same ID, so
                                // add and remove refer to the same entry.
                                string comp_id = Component.ComponentID("s/livetv", "TVKEY/" + uuid);

                                FSLogger.Error(string.Format("[{0}] id: {1}, compID: {2}", tvkey, uuid, comp_id));

                                if (!AppListManager.GetInstance().CheckComponent(comp_id))
                                {
                                    // A launcherPosition of -1 selects the live-TV source origin.
                                    // Any other position selects the direct-launch origin.
                                    // Existing components are never added twice.
                                    Tizen.TV.Service.CoBA2.Core.CategoryManager.AddSourceToMediaLauncher(comp_id, (profile.launcherPosition == -1) ? AddToHomeManager.AddToHomeFrom.SOURCE_LAUNCHER_FOR_LIVE_TV : AddToHomeManager.AddToHomeFrom.SOURCE_LAUNCHER_FOR_DIRECTLAUNCH, false);
                                }
                                else
                                {
                                    FSLogger.Error(string.Format("{0} is already exist", comp_id));
                                }
                            }
                            LaunchHomeByTVKey(new Dictionary<string, string>(e.control));
                        }
                        else if (tvkey == "remove")
                        {
                            string comp_id = Component.ComponentID("s/livetv", "TVKEY/" + uuid);

                            FSLogger.Error(string.Format("[{0}] id: {1}, compID: {2}", tvkey, uuid, comp_id));

                            if (AppListManager.GetInstance().CheckComponent(comp_id))
                            {
                                AppListManager.GetInstance().RemoveComponent(comp_id);
                            }
                            LaunchHomeByTVKey(new Dictionary<string, string>(e.control));
                        }
                        else
                        {
                            FSLogger.Info(string.Format("{0} is not handled command", tvkey));
                        }
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error(ex);
                    }
                }
            }

            // Runs after every request. CreateFile returns early once the file exists, so only the
            // first request actually creates it.
            CreateFile("/tmp/home_media_done");
        }

        public void OnPause()
        {
            FSLogger.Error(string.Format("{0}", "OnPause"));
        }

        public void OnResume()
        {
            FSLogger.Error(string.Format("{0}", "OnResume"));
        }

        public void OnShow()
        {
            FSLogger.Error(string.Format("{0}", "OnShow"));
        }

        public void OnHide()
        {
            FSLogger.Error(string.Format("{0}", "OnHide"));
        }

        /// <summary>
        /// Level 2 (soft) exits unless this launcher's category is current. Level 4 (hard) exits
        /// when the activate status reads 0. Any other level does nothing.
        /// </summary>
        public void OnLowMemory()
        {
            cf.GetInstance().GetConfigInt(cf.IntKey.OnLowMemoryLevel, out int level);
            FSLogger.Error(string.Format("OnLowMemory : {0}", level));

            switch (level)
            {
                case 2: // SOFT_WARNING
                    string category;
                    cf.GetInstance().GetConfigStr(cf.StrKey.MyCategory, out category);
                    FSLogger.Info(string.Format("Current Category : {0}", category));
                    // The process stays alive only while the current category equals MyCategory.
                    if (category != MyCategory)
                    {
                        FSLogger.Error("Exit on Low Memory : Soft Warning");
                        Tizen.Applications.Application.Current?.Exit();
                        break;
                    }
                    break;
                case 4: // HARD_WARNING
                    int active = 0;
                    Vconf.GetInt("memory/eden/activate_status", out active);
                    FSLogger.Info(string.Format("Home is Active : {0}", active));

                    if (active == 0)
                    {
                        FSLogger.Error("Exit on Low Memory : Hard Warning");
                        Tizen.Applications.Application.Current?.Exit();
                    }

                    break;
            }
        }

        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.Error(string.Format("changedLocale : {0}", changedLocale));
        }

        /// <summary>
        /// Shuts down the framework first, then undoes the CPU inheritance registration made in
        /// OnCreate.
        /// </summary>
        public void OnTerminate()
        {
            FSLogger.Error(string.Format("{0}", "OnTerminate"));

            CoBAMain.Finish();

            FSLogger.Debug(string.Format("ResourceUnregisterCpuInheritanceDestination: {0}", DB.PACKAGE_NAME));
            Tizen.System.Resource.ResourceUnregisterCpuInheritanceDestination(DB.PACKAGE_NAME);
        }

        /// <summary>
        /// Reads a fixed set of vconf keys on a pool thread and discards every value. The method is
        /// async void, so Main continues without waiting and cannot observe its completion.
        /// </summary>
        static async void VconfPreloading()
        {
            await Task.Run(() =>
            {
                int ivalue;
                Vconf.GetInt("db/factory/factory_reset_count", out ivalue);
                Vconf.GetInt("db/factory/service_reset_count", out ivalue);
                Vconf.GetString("db/menu_widget/regionformat");
                Vconf.GetInt("memory/volt/firstscreen_state", out ivalue);
                bool bvalue;
                Vconf.GetBool("db/menu/security/parental-lock", out bvalue);
                Vconf.GetBool("db/menu/broadcasting/channel_lock", out bvalue);
                Vconf.GetString("db/multi-assistant/default_assistant_appid");
                Vconf.GetInt("memory/tvs-ht-service/is_ready", out ivalue);
                Vconf.GetInt("memory/dnet/status", out ivalue);
                Vconf.GetString("db/adagent/ad-moniker");
                Vconf.GetString("db/comss/infolinkversion");
                Vconf.GetBool("db/menu/system/adult_content_lock", out bvalue);
                Vconf.GetString("memory/multiscreen/info");
                Vconf.GetString("memory/mledmultiview/makemyown_status");
                Vconf.GetString("db/ontv/support_setting");
                Vconf.GetInt("memory/display_rotator/status", out ivalue);
                Vconf.GetInt("db/sysman/rotation_state", out ivalue);
                Vconf.GetInt("db/menu/support/use_mode", out ivalue);
                Vconf.GetInt("db/comss/cisblock", out ivalue);
                Vconf.GetInt("db/drm/appdrm_installer", out ivalue);
            });
        }

        /// <summary>
        /// Order matters here. The database check and any pending reset run before
        /// CoBAMain.Initialize. The manager exists and is registered under "Media" before
        /// CoBAMain.Start.
        /// </summary>
        static void Main(string[] args)
        {
            VconfPreloading();
            FSLogger.Error(string.Format("{0}", "Main"));

            BuildConfiguration();
            SetCompList();

            Singleton<PreviewSyncManager>.GetInstance().Start();

            DB.Initialize(HomeMediaPackageName, null);

            CheckDBFile();

            FSSystemProperty.IsEdenProfile = true;

            // A reset recorded before this start is carried out here, before the framework is
            // initialized.
            if (Singleton<ResetManager>.GetInstance().IsReset())
            {
                Singleton<ResetManager>.GetInstance().DoReset(false);
            }

            List<String> prio = new List<string>()
            {
                "com.quavilor.tv.ContentsBrowser",
                "com.quavilor.tv.coba.newhome",
                "com.quavilor.tv.coba.dhcategory",
                "com.quavilor.tv.coba.adagent",
                "com.quavilor.tv.coba.apps"
            };

            // Hands these package names to the component manager as the loading order.
            Singleton<ComponentManager>.GetInstance().SetLoadingOrder(prio);

            CoBAMain.Initialize(initData);

            mlm = new MediaLauncherManager("d/launcher.layer", "d/media.category", MediaLauncherManager.MEDIA_CACHE);

            Singleton<LauncherListManager>.GetInstance().RegisterManager("Media", new LauncherObject(mlm));

            // The first-screen marker is created only after the launcher manager is registered,
            // and before the framework starts.
            CreateFile("/tmp/firstscreen_ready");

            CoBAMain.Start(args);

            FSLogger.Error(string.Format("{0}", "Main" + " END"));
        }

        /// <summary>
        /// Registers the three media layer classes with their allocators. Each uses the same
        /// numeric argument, 4.
        /// </summary>
        static void BuildConfiguration()
        {
            FSLogger.Error(string.Format("{0}", "BuildConfiguration !!!!"));
            ComponentManager cm = Singleton<ComponentManager>.GetInstance();
            cm.AddComponent(MediaFirstscreen.CLASS_ID, MediaFirstscreen.Alloc, 4);
            cm.AddComponent(MediaSystemLayer.CLASS_ID, MediaSystemLayer.Alloc, 4);
            cm.AddComponent(MediaAppLayer.CLASS_ID, MediaAppLayer.Alloc, 4);

            FSLogger.Error(string.Format("{0}", "BuildConfiguration END!!!!"));
        }

        /// <summary>
        /// Leaves an existing file untouched. Otherwise it creates an empty file, because disposing
        /// the writer also closes the stream. Any exception is logged and not rethrown.
        /// </summary>
        public static void CreateFile(String filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    return;
                }
                FSLogger.CheckTime(String.Format("{0}", filename));

                Stream s = File.Open(filename, FileMode.Create);

                using (BinaryWriter writer = new BinaryWriter(s))
                {
                }

                FSLogger.Info(String.Format("{0} is generated", filename));
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        static void SetCompList()
        {
        }

        /// <summary>
        /// The database counts as valid only if the db_ready marker exists, the database file
        /// exists and CheckDBHeader returns true. Otherwise both files are deleted so they stay
        /// consistent. File.Delete does not throw for a missing file.
        /// </summary>
        static void CheckDBFile()
        {
            bool bValid = true;

            try
            {
                if (!File.Exists(dbReady))
                {
                    bValid = false;
                }
                else
                {
                    if (File.Exists(dbFile))
                    {
                        bValid = CheckDBHeader();
                    }
                    else
                    {
                        bValid = false;
                    }
                }

                if (!bValid)
                {
                    File.Delete(dbReady);
                    File.Delete(dbFile);
                }
            }
            catch (Exception)
            {
                // Any exception during the checks also removes both files. Errors during that
                // cleanup are only logged.
                try
                {
                    File.Delete(dbReady);
                    File.Delete(dbFile);
                }
                catch (Exception e)
                {
                    InternalLog.Error(LOGTAG, e.Message);
                }
            }
        }

        /// <summary>
        /// Returns true only for a file of at least 16 bytes whose header passes IsDBHeader. A
        /// 10-byte file returns false without being read.
        /// </summary>
        static bool CheckDBHeader()
        {
            const Int32 dbHeaderLength = 16;
            byte[] buf = new byte[dbHeaderLength];

            using (FileStream fs = File.OpenRead(dbFile))
            {
                long n = fs.Length;
                if (n < dbHeaderLength)
                {
                    InternalLog.Error(LOGTAG, "db len < 16");
                    return false;
                }

                fs.Read(buf, 0, dbHeaderLength);

                if (IsDBHeader(buf))
                {
                    InternalLog.Error(LOGTAG, "DB invalid header");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares bytes 0–5 with the ASCII "SQLite" and bytes 7–12 with "format", the opening
        /// text of the standard SQLite header. Byte 6 and bytes 13–15 are not checked, and the
        /// buffer must hold at least 13 bytes.
        /// </summary>
        static bool IsDBHeader(byte[] buf)
        {
            return (buf[0] == 'S' && buf[1] == 'Q' && buf[2] == 'L'
                    && buf[3] == 'i' && buf[4] == 't' && buf[5] == 'e'
                    && buf[7] == 'f' && buf[8] == 'o' && buf[9] == 'r'
                    && buf[10] == 'm' && buf[11] == 'a' && buf[12] == 't');
        }

        void LaunchHomeByTVKey(Dictionary<string, string> payload)
        {
            // The launch is skipped only when __NO_RAISE_WINDOW equals exactly "enable". Any other
            // value, or a missing key, launches home.
            if (payload.TryGetValue("__NO_RAISE_WINDOW", out string nrw) && nrw == "enable")
            {
                FSLogger.DebugC("__NO_RAISE_WINDOW is enable. Do not launch csfs");
            }
            else
                LaunchHome(payload);
        }

        void LaunchHome(Dictionary<string, string> payload = null)
        {

            FSLogger.Debug("");
            // The app to launch is whatever id the AppIdChangeHistory setting holds when this
            // runs. The payload is forwarded only when one is supplied.
            cf.GetInstance().GetConfigStr(cf.StrKey.AppIdChangeHistory, out string appId);

            if (payload == null)
            {
                AppLauncher.LaunchApp(appId);
            }
            else
            {
                AppLauncher.LaunchApp(appId, payload);
            }
        }

        public void OnChange(string key, int changedValue)
        {
            // Runs the reset only when the SmartHub reset value changes to 0. Other keys and other
            // values are ignored.
            if (key.Equals(ResetManager.SmartHubReset) && changedValue == 0)
            {
                Singleton<ResetManager>.GetInstance().DoReset(true);
            }
        }
    }
}
