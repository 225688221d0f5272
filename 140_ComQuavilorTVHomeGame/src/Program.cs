/*
 * Runs the game home service process: Main preloads settings, registers layer components, checks
 * the local SQLite database and then hands control to CoBA, which calls back into the Program
 * instance held in initData through the lifecycle methods. OnAppControlReceived is the main input
 * path; it pins the process group once and acts on app-control keys. It can reset the hub, drop
 * the database or forward a focus request to another app. It can also add a source or app to the
 * first component of the game category. OnLowMemory exits the process depending on the configured
 * warning type, and OnCreate and OnTerminate register and unregister the package as a CPU
 * inheritance destination as a matched pair.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Application;
using Tizen.Applications;
using Tizen;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.Home.Game
{
    class Program : BPIMain, IHandleService
    {
        public string Title
        {
            get { return "HOME_GAME"; }
        }

        /// <summary>
        /// Set on the first app control so the process group is assigned only once per process
        /// lifetime, even though app controls can arrive many times.
        /// </summary>
        private bool initDone = false;
        public Program()
        {

        }

        public void OnCreate()
        {
            FSLogger.ErrorC("OnCreate");

            FSLogger.DebugC("ResourceRegisterCpuInheritanceDestination: %s1", DB.PACKAGE_NAME);
            System.IntPtr tid = new IntPtr();
            tid = IntPtr.Zero;

            // Pid 0, a zero Tid and TidCount 0 register the package name with no specific thread
            // list; OnTerminate removes the same registration by package name.
            Tizen.System.ResourcePidInfo targetInfo = new Tizen.System.ResourcePidInfo()
            {
                Pid = 0,
                Tid = tid,
                TidCount = 0,
            };

            Tizen.System.Resource.ResourceRegisterCpuInheritanceDestination(DB.PACKAGE_NAME, targetInfo);
        }

        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.ErrorC(string.Format("OnAppControlReceive: {0}", e));
            FSLogger.ErrorC("OnAppControlReceive: %s1", e.CallerAppId);

            // Written on every app control, but CreateFile returns early once the file exists, so
            // only the first call creates it.
            CreateFile("/tmp/home_game_done");

            if (!initDone)
            {
                initDone = true;
                // Any failure while looking up the caller or setting the group is only logged, so
                // the app control is still processed; initDone stays true, so it is not retried.
                try{
                	using (Process p = Process.GetCurrentProcess())
					{
						int childPid = p.Id; 

						// The last caller's pid becomes the group owner and this process the
						// child, so ownerPid is the app that sent the app control.
						int ownerPid = AppManagerExtension.GetLastCallerPid(childPid);

						FSLogger.ErrorC("SetProcessGroup: OwnerPID [%d1], ChildPID [%d2]", ownerPid, childPid);
						AppManagerExtension.SetProcessGroup(ownerPid, childPid);
					}
                }catch (Exception err){
                	FSLogger.ErrorC(err.Message);
                }
            }
            
            // Collects only the three addToHome keys; Dictionary.Add throws if the same key is
            // added twice.
            Dictionary<string, string> values = new Dictionary<string, string>();

            if (e.control != null)
            {
                foreach (KeyValuePair<string, string> value in e.control)
                {
                    FSLogger.DebugC("OnAppControlReceived   %s1 = %s2", value.Key, value.Value);
                    if (value.Key == "addToHomeType" || value.Key == "addToHomeId" || value.Key == "addToHomeFrom")
                    {
                        FSLogger.Debug(value.Key + ": " + value.Value);
                        values.Add(value.Key, value.Value);
                    }
                    else if (value.Key.Contains("smarthub_reset"))
                    {
                        // Performs the reset, flags it in vconf and then asks the application to
                        // exit.
                        Singleton<ResetManager>.GetInstance().DoReset(true);
                        Vconf.SetInt("memory/eden/smarthub_reset_game", 1);
                        Application.Current.Exit();
                    }
                    else if (value.Key.Contains("DBError"))
                    {
                        FSLogger.ErrorC("DBError");
                        // Deletes the SQLite file but not the db_ready file; on the next start
                        // CheckDBFile finds db_ready without sqlite.db, treats it as invalid and
                        // deletes db_ready too.
                        File.Delete(dbFile);
                        Application.Current?.Exit();
                    }
                    else if (value.Key == "__COBA_REQUEST_FOCUS_GROUPTAG__")
                    {
                        FSLogger.DebugC("%s1: %s2", value.Key, value.Value);
                        var groupTag = value.Value;

                        // HG에서 GroupTag를 화면에 보이게 설정하기 전에 csfs에게 요청한다.
                        if(!string.IsNullOrEmpty(groupTag))
                        {
                            // Looks up the ComponentID stored for the group tag; if none is found,
                            // componentId stays empty and no request is sent.
                            var pvmgr = new PreviewManager();
                            var componentId = "";
                            pvmgr.Get(groupTag, "ComponentID", ref componentId);
                            FSLogger.DebugC("GroupTag: %s1, ComponentID: %s2", groupTag, componentId);

                            if(!string.IsNullOrEmpty(componentId))
                            {
                                // The launch of the csfs app is wrapped in a callback given to
                                // FSEventManager.Send instead of being called here, and it passes
                                // the resolved component id under the same key it arrived with.
                                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((x) => {
                                    var dic = new Dictionary<string, string>();
                                    dic.Add("__COBA_REQUEST_FOCUS_GROUPTAG__", componentId);

                                    AppLauncher.LaunchApp("com.quavilor.tv.csfs", dic);
                                }));
                            }
                        }
                    }
                }
            }

            if (values.Count > 0)
            {
                // Only components[0] of the game category is used as the target of every add
                // below.
                List<Component> components = new List<Component>();
                var mgr = AppListManager.GetInstance();
                mgr.GetComponents("d/game.category", ref components);
                
                try
                {
                    string type;
                    values.TryGetValue("addToHomeType", out type);

                    string hid;
                    values.TryGetValue("addToHomeId", out hid);

                    // Because this return is inside the try, an empty category ends the call after
                    // logging, without reaching the add logic.
                    if (null == components || 0 == components.Count)
                    {
                        FSLogger.Exception(new System.Exception("Fail to find game category"));
                        return;
                    }

                    // Both id and type must be non-empty; an unknown type such as "widget" matches
                    // no branch and is silently ignored.
                    if (!string.IsNullOrEmpty(hid) && !string.IsNullOrEmpty(type))
                    {
                        string sourceGroupTag;
                        // Source types also need addToHomeFrom; without it neither the source
                        // branch nor the app branch runs, so nothing is added.
                        if ((type == "source" || type == "sourceBG") && values.TryGetValue("addToHomeFrom", out sourceGroupTag))
                        {
                            // Enum.Parse throws for a name that is not an AddToHomeFrom member,
                            // for example "xyz", and the catch below logs it as a failed add.
                            var addToHomeFrom = (AddToHomeManager.AddToHomeFrom)Enum.Parse(typeof(AddToHomeManager.AddToHomeFrom), sourceGroupTag);

                            FSLogger.Debug(string.Format("AddSourceToMediaLauncher: {0}, {1}", hid, addToHomeFrom));
                            if (type == "source")
                            {
                                components[0].AddSource(hid, addToHomeFrom);
                            }
                            else if (type == "sourceBG")
                            {
                                components[0].AddSourceBG(hid, addToHomeFrom);
                            }
                        }
                        else if (type == "app")
                        {
                            FSLogger.Debug("AddAppToMediaLauncher: " + hid);
                            components[0].AddApp(hid);
                        }
                    }
                }
                catch (System.Exception err)
                {
                    FSLogger.Error("Can not add to launcher: " + err.Message);
                    FSLogger.Error(err);
                }
            }
        }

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
            int type;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MEMORYWARNING_TYPE, out type);
            FSLogger.ErrorC("OnLowMemory : %d1", type);

            // Types other than 2 and 4 are logged and otherwise ignored.
            switch(type)
            {
                case 2: // soft warning
                    string category = "";
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENTCATEGORY, out category);

                    FSLogger.InfoC("Current Category : %s1", category);
                    // Under a soft warning the process exits only when the current category
                    // differs from this app's own "d/game.category".
                    if(category != MyCategory)
                    {
                        FSLogger.ErrorC("Exit on Low Memory : Soft Warning");
                        Application.Current?.Exit();
                    }
                    break;

                case 4: // hard warning
                    int hasActivatedHome;
                    Vconf.GetInt("memory/eden/activate_status", out hasActivatedHome);
                    FSLogger.InfoC("Home is Active : %d1", hasActivatedHome);

                    // Under a hard warning the process exits only when activate_status reads 0, so
                    // an active home keeps running.
                    if(hasActivatedHome == 0)
                    {
                        FSLogger.ErrorC("Exit on Low Memory : Hard Warning");
                        Application.Current?.Exit();
                    }
                    break;
            }
        }

        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.ErrorC("changedLocale : %s1", changedLocale);
        }

        public void OnTerminate()
        {
            FSLogger.ErrorC("OnTerminate");
            // CoBA is finished first, then the CPU inheritance registration from OnCreate is
            // removed.
            Tizen.TV.Service.CoBA.Core.CoBA.Finish();

            FSLogger.DebugC("ResourceUnregisterCpuInheritanceDestination: %s1", DB.PACKAGE_NAME);

            Tizen.System.Resource.ResourceUnregisterCpuInheritanceDestination(DB.PACKAGE_NAME);
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
        }

        /// <summary>
        /// async void with the work on Task.Run: Main does not wait for it, so these reads run
        /// alongside startup and their results are discarded; only the act of reading them matters
        /// here.
        /// </summary>
        static async void VconfPreloading()
        {
            await Task.Run(() =>
            {
                Vconf.GetInt("db/factory/factory_reset_count", out int _);
                Vconf.GetInt("db/factory/service_reset_count", out int _);
                Vconf.GetString("db/menu_widget/regionformat");
                Vconf.GetString("db/gamehome/launcher/list");
                Vconf.GetString("db/source-list/source-name");
                Vconf.GetInt("db/smarthub/reset/games", out int _);
                Vconf.GetInt("memory/display_rotator/status", out int _);
                Vconf.GetInt("db/sysman/rotation_state", out int _);
                Vconf.GetString("db/first_screen/type");
                Vconf.GetString("memory/eden/current_page");
                Vconf.GetInt("memory/volt/firstscreen_state", out int _);
                Vconf.GetString("memory/appfw/current_fullscreen_appid");
                Vconf.GetString("db/multi-assistant/default_assistant_appid");
                Vconf.GetInt("memory/tvs-ht-service/is_ready", out int _);
                Vconf.GetString("db/adagent/ad-moniker");
            });
        }

        static void Main(string[] args)
        {
            // Fired first, so the vconf reads overlap with the rest of startup.
            VconfPreloading();

            FSLogger.ErrorC("Main");
            
            // Components are registered before CoBA.Initialize and Start, and the loading order is
            // set before them too.
            BuildConfiguration();
            SetCompList();
            Singleton<PreviewSyncManager>.GetInstance().Start();
            // DB is initialized before CheckDBFile, and the check may then delete the database
            // files.
            DB.Initialize(HomeGamePackageName, null);
            CheckDBFile();
            FSSystemProperty.IsEdenProfile = true;

            // A pending reset is handled at startup with false, unlike the app-control path, which
            // passes true and then exits.
            if (Singleton<ResetManager>.GetInstance().IsReset())
            {
                Singleton<ResetManager>.GetInstance().DoReset(false);
            }

            List<string> compList = new List<string>{"com.quavilor.tv.gamehome"};
            Singleton<ComponentManager>.GetInstance().SetLoadingOrder(compList);

            // initData supplies the package names, log settings and the Program instance created
            // with the class statics that receives the lifecycle callbacks.
            Tizen.TV.Service.CoBA.Core.CoBA.Initialize(initData);
            Tizen.TV.Service.CoBA.Core.CoBA.Start(args);

            FSLogger.ErrorC("Main END");
        }

        static void BuildConfiguration()
        {
            FSLogger.ErrorC("BuildConfiguration !!!!");
            ComponentManager mgr = Singleton<ComponentManager>.GetInstance();
            // All three layer components are added with the same value 4.
            mgr.AddComponent(CompFirstScreen.CLASS_ID, CompFirstScreen.Alloc, 4);
            mgr.AddComponent(CompSystemLayer.CLASS_ID, CompSystemLayer.Alloc, 4);
            mgr.AddComponent(CompAppLayer.CLASS_ID, CompAppLayer.Alloc, 4);
            FSLogger.ErrorC("BuildConfiguration END!!!!");

        }

        /// <summary>
        /// Creates an empty file once; the BinaryWriter only closes the stream it wraps, and any IO
        /// error is logged rather than thrown.
        /// </summary>
        public void CreateFile(string filename)
        {
            try
            {
                if(File.Exists(filename))
                {
                    return;
                }

                FSLogger.CheckTimeC(filename);

                Stream f = File.Open(filename, FileMode.Create);

                using (BinaryWriter writer = new BinaryWriter(f))
                {
                    // nothing to do
                }

                FSLogger.InfoC("%s1 is generated", filename);
            }
            catch (System.Exception err)
            {
                FSLogger.Error(err);
            }
        }

        private static readonly string LOGTAG = "HOME_GAME";
        private static readonly string HomeGamePackageName = "com.quavilor.tv.home.game";
        private static readonly string dbReady = "/home/owner/apps_rw/" + HomeGamePackageName + "/shared/trusted/db_ready";
        private static readonly string dbFile = "/home/owner/apps_rw/" + HomeGamePackageName + "/shared/trusted/sqlite.db";
        private static readonly string MyCategory = "d/game.category";

        private static CoBAInitData initData = new CoBAInitData
        {
            packageName = HomeGamePackageName,
            packageOwnerEmail = "package.owner@example.com",
            presentationDllName = "ImplViewDB.dll",
            presentationPackageName = "com.quavilor.tv.coba.viewdb",
            resourcePackageName = HomeGamePackageName,
            logTag = LOGTAG,
            fileLogPath = "/run/user/5001/home-game.txt",

            bpiMain = new Program(),
        };

        static void SetCompList()
        {
        }

        /// <summary>
        /// The database is kept only when db_ready exists, sqlite.db exists and its header passes;
        /// in every other case both files are deleted. For example, db_ready present with a 10-byte
        /// sqlite.db makes CheckDBHeader return false, so both are removed.
        /// </summary>
        static void CheckDBFile()
        {
            bool dbValid = true;
            try
            {
                if (!File.Exists(dbReady))
                {
                    dbValid = false;
                }
                else if (File.Exists(dbFile))
                {
                    dbValid = CheckDBHeader();
                }
                else
                {
                    dbValid = false;
                }

                if (!dbValid)
                {
                    File.Delete(dbReady);
                    File.Delete(dbFile);
                }
            }
            catch (Exception)
            {
                // If the check itself throws, for example when sqlite.db cannot be opened,
                // deletion is retried here; a failure of that retry is only logged.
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
        /// Reads the first 16 bytes and returns true only when they start with the SQLite signature
        /// that IsDBHeader checks; shorter files return false before reading.
        /// </summary>
        static bool CheckDBHeader()
        {
            byte[] buf = new byte[16];
            using (var sqliteFile = File.OpenRead(dbFile))
            {
                long fileLength = sqliteFile.Length;
                if (fileLength < 16)
                {
                    InternalLog.Error(LOGTAG, "db len < 16");
                    return false;
                }

                sqliteFile.Read(buf, 0, 16);
                if (IsDBHeader(buf))
                {
                    InternalLog.Error(LOGTAG, "DB invalid header");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares bytes 0–5 and 7–12 with "SQLite" and "format"; byte 6 and bytes 13–15 are not
        /// compared.
        /// </summary>
        static bool IsDBHeader(byte[] buf)
        {
            return buf[0] == 'S' &&
                   buf[1] == 'Q' &&
                   buf[2] == 'L' &&
                   buf[3] == 'i' &&
                   buf[4] == 't' &&
                   buf[5] == 'e' &&
                   buf[7] == 'f' &&
                   buf[8] == 'o' &&
                   buf[9] == 'r' &&
                   buf[10] == 'm' &&
                   buf[11] == 'a' &&
                   buf[12] == 't';
        }
    }
}
