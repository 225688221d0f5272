/*
 * Brings the app's services up and shuts them down in stages. PreInitialize sets up events,
 * logging, debug, the database and a four-worker parallel thread pool, unless the NUI BPI
 * implementation is already installed. Initialize applies the animation setting and wipes files
 * after a reset. It also queues download-manager limits sized by resolution and platform, and on
 * Android TV waits for Waydroid and the session bus. Start makes the current thread the main
 * thread, initializes components, tunes rendering and installs ImplNUI, which makes any later
 * PreInitialize return early. Stop finishes the view plugins, and Globals resolves the package
 * paths used to load resource assemblies.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CNMedia;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class ServiceManager
    {
        private const string LOG_TAG = "CSFS";

        /// <summary>
        /// Log file handed to FSLogger in PreInitialize together with LOG_TAG and PACKAGE_ID.
        /// </summary>
        private const string LOG_FILEPATH = "/run/user/5001/csfs.log";

        /// <summary>
        /// Holds the same string as Globals.PACKAGE_ID; both are used as the package identity, so
        /// they must be changed together.
        /// </summary>
        private const string PACKAGE_ID = "com.quavilor.tv.csfs";

        private SynchronizationContext uiSynchronizationContext = null;

        public void PreInitialize()
        {
            // Loaded as a CoBA host's presentation, the host's CoBA.Initialize has set these up.
            if (BPIFactory.GetInstance() is ImplNUI)
            {
                // Skipping here avoids initializing the logger, database and thread pool a second
                // time over the host's setup.
                return;
            }
            FSEventManager.Initialize();
            FSLogger.Initialize(PACKAGE_ID, LOG_TAG, LOG_FILEPATH, "");
            FSDebug.Initialize();
            DB.Initialize(PACKAGE_ID, null);
            FSParallelThread.Initialize(4);
        }

        public void Initialize()
        {
            // A throw from any step is logged and stops the remaining steps, so a failed reset
            // check also skips the download setup and the Android TV waits.
            try
            {
                CheckAnimation();

                if (Singleton<ResetManager>.GetInstance().IsReset())
                {
                    Singleton<ResetManager>.GetInstance().DeleteAllFiles();
                }
                FSLazyThread.RegisterJob(o =>
                {
                    FSDownloadManager.FSInit p = new FSDownloadManager.FSInit();
                    // Default limits are 368,640 bytes per file and 52,428,800 bytes in total,
                    // with the Lifestyle folder capped at 20 MiB.
                    p.MaxFileSize = 360 * 1024;
                    p.MaxSize = 50 * 1024 * 1024;
                    p.UpdateCheck = false;
                    p.CheckValidation = true;
                    p.UseEnhance = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/aifw.aie_support");
                    FSLogger.ErrorC("UseEnhancE: %s1", (p.UseEnhance ? "T" : "F"));

                    uint maxLifestyleSize = (uint)20*1024*1024; //20MB
                    // On UHD the limits become 1 MiB per file and 100 MiB in total, and Lifestyle
                    // becomes 20 MiB * 7 / 2 = 70 MiB; the product 146,800,640 still fits in uint.
                    if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.UHD)
                    {
                        p.MaxFileSize = 1024 * 1024;
                        p.MaxSize = 100 * 1024 * 1024;
                        maxLifestyleSize = (uint)maxLifestyleSize*7/2; //70MB
                    }
                    // Checked after the UHD branch, so on Android TV its 800 KiB and 300 MiB
                    // override the UHD limits, while the Lifestyle cap keeps whatever the
                    // resolution set.
                    if(GUIDef.ANDROID_TV_FLAG == true)
                    {
                        p.MaxFileSize = 800 * 1024;
                        p.MaxSize = 300 * 1024 * 1024;
                    }
                    // Each cache folder gets its own size cap; the fsdm folder shares the overall
                    // MaxSize.
                    p.CategoryList = new Dictionary<string, int>()
                    {
                        {DB.PATH_SHARED_TRUSTED + "/data/image/fsdm/", (int)p.MaxSize},
                        {DB.PATH_SHARED_TRUSTED + "/data/image/Lifestyle/", (int)maxLifestyleSize}
                    };
                    FSDownloadManager.Initialize(p);
                });

                CheckWaydroidReady();

                // wait for dbus ready
                WaitForDBusReady();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public void Start()
        {
            // Records which managed thread Start runs on, so this must be called from the UI
            // thread.
            CurrentState.MainThreadId = Thread.CurrentThread.ManagedThreadId;
            FSLogger.DebugC("MainThread ID: %d1", CurrentState.MainThreadId);

            // Installs the Tizen context only when none exists, so a context already present is
            // kept and then captured.
            if(SynchronizationContext.Current == null)
            {
                TizenSynchronizationContext.Initialize();
            }
            uiSynchronizationContext = SynchronizationContext.Current;

            FSLogger.ErrorC("ComponentEntry.Initialize Start");
            ComponentEntry.Initialize();
            FSLogger.ErrorC("ComponentEntry.Initialize END");
            FSLogger.ErrorC("BlurCapture.Initialize Start");
            BlurCapture.Instance.Initialize();
            FSLogger.ErrorC("BlurCapture.Initialize END");
            RepeatKeyManager.Instance.Delay = 500;
            PopupDefaultValues.NormalPortraitScale = 0.75f;
            Tizen.TV.Application.Window.VirtualScreenLinker.Instance().EnableAutoRemoveByRestack();

            FSLogger.ErrorC("Set DALI Texture Thread. Local : 10, Web : 2");
            Tizen.NUI.EnvironmentVariable.SetEnvironmentVariable("DALI_TEXTURE_LOCAL_THREADS", "10");
            Tizen.NUI.EnvironmentVariable.SetEnvironmentVariable("DALI_TEXTURE_REMOTE_THREADS", "2");

            // Once this runs, PreInitialize sees an ImplNUI and returns without initializing
            // anything.
            BPIFactory.SetInstance(new ImplNUI());
            SourceManager.GetInstance();

            // Only creates the voice-interaction singleton off the main thread; the callback
            // returns no result.
            FSParallelThread.Task(o =>
            {
                // Create Instance
                FSVoiceInteraction.Instance();
                return null;
            }, null, false, 5000);
        }

        public void Stop()
        {
            // Shutdown order: view plugins and pages first, then the components set up in Start.
            ViewPlugin.Finish();
            ViewPluginPage.Finish();
            ComponentEntry.CleanUp();
        }

        private void CheckAnimation()
        {
            using (var ct = new CheckTime("Check Animation"))
            {
                string path = "/home/owner/share/animation";
                if (File.Exists(path) == true)
                {
                    // The match is case-sensitive and "on" is tested first, so "on" or "on off"
                    // enables animation, "off" disables it, and any other text or a missing file
                    // leaves both variables untouched.
                    string onoff = File.ReadAllText(path);
                    if (onoff.Contains("on") == true)
                    {
                        Environment.SetEnvironmentVariable("NUI_ANIMATION_ENABLE_MODE", "1");
                        Environment.SetEnvironmentVariable("FLUX_ANIMATION_ENABLE_MODE", "1");
                    }
                    else if (onoff.Contains("off") == true)
                    {
                        Environment.SetEnvironmentVariable("NUI_ANIMATION_ENABLE_MODE", "0");
                        Environment.SetEnvironmentVariable("FLUX_ANIMATION_ENABLE_MODE", "0");
                    }
                }
            }
        }

        private static void CheckWaydroidReady()
        {
            if(GUIDef.ANDROID_TV_FLAG == true)
            {
                using (var ct = new CheckTime("Check Waydroid Ready"))
                {
                    // The default count is 720; OSCARP uses 480 and PONTUSM uses 600. The value
                    // goes straight to WaitingWaydroidReady.
                    int count = 20 * 36;
                    if (FSSystemProperty.Chipset == "OSCARP")
                    {
                        count = 20 * 24;
                    }
                    else if (FSSystemProperty.Chipset == "PONTUSM")
                    {
                        count = 20 * 30;
                    }
                    FSLogger.ErrorC("Chipset == %s1, count = %d1", count, FSSystemProperty.Chipset);
                    CNMediaAPI.Instance().WaitingWaydroidReady(count);
                }
            }
        }

        private static void WaitForDBusReady()
        {
            if(GUIDef.ANDROID_TV_FLAG == true)
            {
                using (var ct = new CheckTime("CT:Wait SESSION_BUS ready"))
                {
                    try
                    {
                        // A return of 0 is logged as not ready, but startup carries on either way;
                        // thrown errors are logged and swallowed too.
                        if (Tizen.TV.System.SysEvent.SysEvent.WaitDbusReady(Tizen.TV.System.SysEvent.SysEvent.BusType.SESSION_BUS, 10000) == 0)
                        {
                            FSLogger.ErrorC("dbus is not ready");
                        }
                        FSLogger.ErrorC("dbus...");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                }
            }
        }

        private static void LoadResources()
        {
            // Loading runs on a thread-pool task, so the caller does not wait and failures only
            // reach the log.
            Task.Run(() =>
            {
                try
                {
                    FSLogger.DebugC("LoadResources");
                    string path = Globals.SHARED_LIB_PATH;
                    FSLogger.DebugC("Load dll path : %s1 / %s2", path, Globals.RESOURCE_LOGIC_DLL);
                    // Paths are plain concatenation, so SHARED_LIB_PATH must end with a slash, as
                    // it does.
                    global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.RESOURCE_LOGIC_DLL);
                    FSLogger.DebugC("Load dll path : %s1 / %s2", path, Globals.TEXT_RESOURCE_DLL);
                    global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_DLL);
                    FSLogger.DebugC("resource load done");
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            });
        }
    }

    static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.csfs";
        public static string BASE_PATH
        {
            get
            {
                // The package path is looked up from the package manager only while basePath is
                // null.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }
        /// <summary>
        /// Computed once when the class is first initialized, by calling the BASE_PATH getter.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        static string basePath = null;
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceCSFS.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceCSFS.dll";
    }
}
