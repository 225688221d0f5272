/*
 * Provides the entry point and lifecycle callbacks of a CoBA-based TV application. Main registers
 * components, checks the database marker and file on disk, runs any pending reset and sets the
 * component loading order. It then passes initData to CoBA.Initialize and CoBA.Start. The
 * lifecycle methods log events and react to app-control keys and low-memory levels, and exit the
 * application in some cases. OnCreate and OnTerminate pair the registration and removal of a CPU
 * inheritance destination, and the first app control received puts this process in its caller's
 * process group.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.System;
using Tizen.Applications;
using System.Diagnostics;
using Tizen;
using Tizen.TV.Application;
using Tizen.TV.System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Tizen.TV.Service.CoBA.BPI;

namespace Com.Quavilor.TV.Home.Art
{
    /// <summary>
    /// Implements BPIMain; the instance stored in initData.bpiMain is a separate Program from any
    /// other that gets created.
    /// </summary>
    class Program : BPIMain
    {
        /// <summary>
        /// Used both as the CoBA log tag and as the tag for InternalLog calls in the database
        /// checks.
        /// </summary>
        static readonly string LOGTAG = "HOME_ART";
        public string Title => "HOME_ART";
        private static readonly string HomeArtPackageName = "com.quavilor.tv.home.art";
        /// <summary>
        /// Marker file: the database at dbFile is kept only when this marker also exists and the
        /// database header matches.
        /// </summary>
        static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.art/shared/trusted/db_ready";
        static readonly string dbFile = "/home/owner/apps_rw/com.quavilor.tv.home.art/shared/trusted/sqlite.db";

        static readonly string MyCategory = "d/art.category";

        /// <summary>
        /// Built during static initialization and passed unchanged to CoBA.Initialize near the end
        /// of Main.
        /// </summary>
        static CoBAInitData initData =
        new CoBAInitData
        {
            packageName = HomeArtPackageName,
            packageOwnerEmail = "package.owner@mail.example",
            presentationDllName = "ImplViewDB.dll",
            presentationPackageName = "com.quavilor.tv.coba.viewdb",
            resourcePackageName = HomeArtPackageName,
            logTag = LOGTAG,
            fileLogPath = "/run/user/5001/home-art.txt",
            bpiMain = new Program(),
        };

        /// <summary>
        /// Per-instance guard so the process-group setup in OnAppControlReceived runs at most once.
        /// </summary>
        private bool initDone = false;

        public Program() { }

        public void OnCreate()
        {
            FSLogger.ErrorC("OnCreate");
            FSLogger.DebugC("ResourceRegisterCpuInheritanceDestination: %s1", DB.PACKAGE_NAME);
            // A zero pid, null thread pointer and zero thread count are passed with the
            // registration; OnTerminate removes the same registration.
            ResourcePidInfo info = new ResourcePidInfo();
            info.Pid = 0;
            info.Tid = IntPtr.Zero;
            info.TidCount = 0;

            Resource.ResourceRegisterCpuInheritanceDestination(DB.PACKAGE_NAME, info);

        }

        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.ErrorC(string.Format("OnAppControlReceive: {0}", e));
            FSLogger.ErrorC("OnAppControlReceive: %s1", e.CallerAppId);

            if (!initDone)
            {
                // The flag is set before the try, so a failure in the setup is logged but never
                // retried on later app controls.
                initDone = true;
                try
                {
                    using (Process currentProcess = Process.GetCurrentProcess())
                    {
                        int currentPid = currentProcess.Id;
                        // Looks up the pid of the last caller of this process and makes it the
                        // owner of this process's group.
                        int ownerPid = AppManagerExtension.GetLastCallerPid(currentPid);
                        FSLogger.ErrorC("SetProcessGroup: OwnerPID [%d1], ChildPID [%d2]", ownerPid, currentPid);
                        AppManagerExtension.SetProcessGroup(ownerPid, currentPid);
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC(ex.Message);
                }
            }

            if (e.control != null)
            {
                // Each key is matched by substring, so any key containing "smarthub_reset" or
                // "DBError" triggers the action.
                foreach (KeyValuePair<string, string> kvp in e.control)
                {
                    FSLogger.DebugC("OnAppControlReceived   %s1 = %s2", kvp.Key, kvp.Value);
                    if (kvp.Key.Contains("smarthub_reset"))
                    {
                        Singleton<ResetManager>.GetInstance().DoReset(true);
                        // After the reset, sets the vconf flag to 1 and exits the application.
                        Vconf.SetInt("memory/eden/smarthub_reset_art", 1);
                        Application.Current.Exit();
                    }
                    else if (kvp.Key.Contains("DBError"))
                    {
                        FSLogger.ErrorC("DBError");
                        // Deletes only the database file, not the db_ready marker. On the next
                        // start CheckDBFile sees the marker without a database and deletes the
                        // marker too.
                        System.IO.File.Delete(dbFile);
                        Application.Current?.Exit();
                    }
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
            int status;
            // Reads the low-memory level from config. Only levels 2 and 4 lead to action; any
            // other value does nothing.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LowMemory, out status);
            FSLogger.ErrorC("OnLowMemory : %d1", status);

            switch(status)
            {
                case 2:
                    string currnetCat;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HomeArtOnStartCat, out currnetCat);
                    FSLogger.InfoC("Current Category : %s1", currnetCat);

                    // Level 2: stays running only when the start category equals MyCategory; for
                    // example, "d/art.category" keeps the app alive and any other value exits.
                    if (currnetCat != MyCategory)
                    {
                        FSLogger.ErrorC("Exit on Low Memory : Soft Warning");
                        Application.Current?.Exit();
                    }
                    break;
                case 4:
                    int isHomeActive;
                    Tizen.TV.System.Vconf.GetInt("memory/eden/activate_status", out isHomeActive);
                    FSLogger.InfoC("Home is Active : %d1", isHomeActive);
                    // Level 4: exits only when the activate_status vconf value reads 0.
                    if (isHomeActive == 0)
                    {
                        FSLogger.ErrorC("Exit on Low Memory : Hard Warning");
                        Application.Current?.Exit();
                    }
                    break;
                default:
                    break;
            }
        }

        public void OnLocaleChanged(String changedLocale)
        {
            FSLogger.ErrorC("changedLocale : %s1", changedLocale);
        }

        public void OnTerminate()
        {
            FSLogger.ErrorC("OnTerminate");

            // CoBA is finished before the CPU inheritance destination that OnCreate registered is
            // removed.
            CoBA.Finish();

            FSLogger.DebugC("ResourceUnregisterCpuInheritanceDestination: %s1", DB.PACKAGE_NAME);
            Resource.ResourceUnregisterCpuInheritanceDestination(DB.PACKAGE_NAME);
        }

        /// <summary>
        /// async void, so Main neither waits for it nor sees its exceptions. The reads run on a
        /// thread pool thread alongside startup, and each result is discarded.
        /// </summary>
        private static async void VconfPreloading()
        {
            await Task.Run(() =>
            {
                int time;
                Vconf.GetInt("db/factory/factory_reset_count", out time);
                Vconf.GetInt("db/factory/service_reset_count", out time);
                Vconf.GetString("db/menu_widget/regionformat");
                Vconf.GetString("db/ambientscreen/routine_activation");
                Vconf.GetInt("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", out time);
                Vconf.GetInt("db/sysman/rotation_state", out time);
                Vconf.GetString("db/multi-assistant/default_assistant_appid");
                Vconf.GetInt("memory/ambientscreen/photo_reset_enable", out time);
            });
        }

        static void Main(string[] args)
        {
            VconfPreloading();
            FSLogger.ErrorC("Main");
            // Components are registered here before the loading order is set and before CoBA
            // starts.
            BuildConfiguration();

            SetCompList();

            Singleton<PreviewSyncManager>.GetInstance().Start();

            DB.Initialize(HomeArtPackageName, null);
            // Checks the database files after DB.Initialize and before the reset check and CoBA
            // start.
            CheckDBFile();
            FSSystemProperty.IsEdenProfile = true;

            // A pending reset is carried out before CoBA starts. It is called with false here,
            // while the app-control path calls it with true.
            if (Singleton<ResetManager>.GetInstance().IsReset())
            {
                Singleton<ResetManager>.GetInstance().DoReset(false);
            }

            List<string> compList = new List<string>
            {
                "com.quavilor.tv.coba.art",
            };
            // The loading order names a single component.
            Singleton<ComponentManager>.GetInstance().SetLoadingOrder(compList);

            CoBA.Initialize(initData);
            CoBA.Start(args);
            FSLogger.ErrorC("Main END");
        }

        static void BuildConfiguration()
        {
            FSLogger.ErrorC("BuildConfiguration !!!!");
            ComponentManager componentManager = Singleton<ComponentManager>.GetInstance();

            componentManager.AddComponent(CompFirstScreen.CLASS_ID, CompFirstScreen.Alloc, 1);
            componentManager.AddComponent(CompSystemLayer.CLASS_ID, CompSystemLayer.Alloc, 1);
            componentManager.AddComponent(CompAppLayer.CLASS_ID, CompAppLayer.Alloc, 1);
            FSLogger.ErrorC("BuildConfiguration END!!!!");
        }

        public void CreateFile(string filename)
        {
            try
            {
                // An existing file is left untouched. Otherwise an empty file is created;
                // disposing the writer closes the stream.
                if (File.Exists(filename))
                {
                    return;
                }
                FSLogger.CheckTimeC(filename);
                Stream s = System.IO.File.Open(filename, System.IO.FileMode.Create);
                using (BinaryWriter writer = new BinaryWriter(s))
                {
                }
                FSLogger.InfoC("%s1 is generated", filename);
            }
            catch (Exception e)
            {
                // Any failure is only logged, and the caller gets no signal.
                FSLogger.Error(e);
            }
        }

        static void SetCompList()
        {
        }

        /// <summary>
        /// Cases: no marker deletes both files; marker plus database keeps both only if
        /// CheckDBHeader returns true; marker without a database deletes both.
        /// </summary>
        static void CheckDBFile()
        {
            bool removable = true;
            try
            {
                if (File.Exists(dbReady) == false) //db_ready check
                {
                    removable = false;
                }
                else if (File.Exists(dbFile)) //db check
                {
                    removable = CheckDBHeader();
                }
                else //no db
                {
                    removable = false;
                }

                if (!removable)
                {
                    // File.Delete does not throw when the file is already missing, so deleting
                    // both paths in every failing case is harmless.
                    File.Delete(dbReady);
                    File.Delete(dbFile);
                }
            }
            catch (Exception e)
            {
                // Any exception, including one thrown by CheckDBHeader while opening or reading,
                // also leads to deleting both files. A failure during that cleanup is only logged.
                try
                {
                    File.Delete(dbReady);
                    File.Delete(dbFile);
                }
                catch (Exception ex)
                {
                    InternalLog.Error(LOGTAG, ex.Message);
                }
            }
        }

        static bool CheckDBHeader()
        {
            // Reads the first 16 bytes of the database file. Files shorter than that are rejected
            // before any read.
            byte[] dbHeader = new byte[16];
            using (FileStream fs = File.OpenRead(dbFile))
            {
                long length = fs.Length;

                if (length < 16) //invalid Header
                {
                    InternalLog.Error(LOGTAG, "db len < 16");
                    return false;
                }

                fs.Read(dbHeader, 0, 16);
                // Returns true only when the header bytes match; a header that does not match
                // falls through and returns false.
                if (IsDBHeader(dbHeader))
                {
                    InternalLog.Error(LOGTAG, "DB invalid header");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares bytes 0 to 5 and 7 to 12 of the buffer. Bytes 6 and 13 to 15 are not examined,
        /// so they may hold any value.
        /// </summary>
        static bool IsDBHeader(byte[] buf)
        {
            if (buf[0] == 0x53 && // character 'S'
                buf[1] == 0x51 && // character 'Q'
                buf[2] == 0x4c && // character 'L'
                buf[3] == 0x69 && // character 'i'
                buf[4] == 0x74 && // character 't'
                buf[5] == 0x65 && // character 'e'
                buf[7] == 0x66 && // character 'f'
                buf[8] == 0x6f && // character 'o'
                buf[9] == 0x72 && // character 'r'
                buf[10] == 0x6d && // character 'm'
                buf[11] == 0x61 && // character 'a'
                buf[12] == 0x74) // character 't'
            {
                return true;
            }

            return false;
        }
    }
}
