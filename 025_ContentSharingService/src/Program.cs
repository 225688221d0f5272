/*
 * Runs the content sharing service as a Tizen service application. Main initializes the event,
 * logging, thread, database and debug helpers. It then resets CoSS if ResetChecker reports a
 * factory or service reset, and runs the application loop. OnCreate exits early on models whose
 * DDR size is in a small-memory list, unless a force-run file exists. Otherwise it writes a
 * start-flag file, registers for USB config changes, initializes CoSS and opens an IPC stub
 * serving StubService. OnTerminate undoes the registration, disposes the stub and finishes the
 * thread and debug helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;
using Tizen.TV.Service.ContentSharing;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using static Tizen.TV.System.Config.SystemInfo;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using System.IO;

namespace ContentSharingService
{
    public class Program : ServiceApplication, IConfigIntListener
    {
        private Stub stub = null;
        private const string PACKAGE_NAME = "com.quavilor.tv.coss";
        private const string FORCE_TO_RUN = "/home/owner/share/coss";
        private const string NORMAL_START_FLAG = "/tmp/coss-normal";
        private const string LOG_TAG = "CoSS";
        private const string LOG_FILEPATH = "/run/user/5001/CoSS.log";
        private const string PACKAGE_OWNERE_EMAIL = "package.owner@mail.example";
        private const string IPC_PORT = "CoSSIPCPort";
        /// <summary>
        /// OnCreate compares the DDR config value against these four enum members and refuses to
        /// start on a match.
        /// </summary>
        private static readonly List<SystemInfoDdrE> smallDdrSizeFilter = new List<SystemInfoDdrE>() { SystemInfoDdrE.DDR_128, SystemInfoDdrE.DDR_512, SystemInfoDdrE.DDR_1024, SystemInfoDdrE.DDR_MINI };

        protected override void OnCreate()
        {
            FSLogger.Info("[CoSS-S] OnCreate");
            // If the FORCE_TO_RUN file exists, the whole memory check is skipped and the service
            // starts on any model.
            if (!File.Exists(FORCE_TO_RUN)){
                int ddrSizeValue;
                // The call's return value is not checked; whatever integer comes back is cast to
                // SystemInfoDdrE and matched by value.
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SYSTEM_INFO_TOTAL_DDR, out ddrSizeValue);
                SystemInfoDdrE ddrSize = (SystemInfoDdrE)ddrSizeValue;
                FSLogger.Info($"[CoSS-S] DDR Memory Size : {ddrSize}");

                if (smallDdrSizeFilter.Any(smallDdrSize => smallDdrSize == ddrSize))
                {
                    FSLogger.Info("[CoSS-S] CoSS not running on this model (DDR is less than 2.5G)");
                    // ExitAsync only queues Exit, so the return is what stops the rest of
                    // OnCreate; on this path base.OnCreate is not called.
                    ExitAsync();
                    return;
                }
            }

            File.WriteAllText(NORMAL_START_FLAG, "1");

            RegisterConfigChange();

            CoSS.Initialize();

            try
            {
                // If the constructor or Listen throws, an exit is queued but base.OnCreate below
                // still runs, because it sits after the catch.
                stub = new Stub(IPC_PORT);
                stub.Listen(typeof(StubService));
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                ExitAsync();
            }
            base.OnCreate();
        }

        protected override void OnTerminate()
        {
            FSLogger.Info("[CoSS-S] OnTerminate");

            UnRegisterConfigChange();
            try
            {
                // The null-conditional covers starts where OnCreate returned early or the Stub
                // constructor threw, leaving stub null.
                stub?.Dispose();
                stub = null;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            FSParallelThread.Finish();

            // Main also calls FSDebug.Finish after Run returns.
            FSDebug.Finish();
            base.OnTerminate();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
        }

        private void RegisterConfigChange() 
        {
            FSLogger.Info("[CoSS-S] ");
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(IntKey.SYSTEM_USB_DEVICE_CONNECTED, this);
        }

        private void UnRegisterConfigChange() 
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(IntKey.SYSTEM_USB_DEVICE_CONNECTED, this);
        }

        private void ExitAsync() 
        {
            // Exit is posted to the event manager, so it runs later on its dispatch and not inside
            // the caller.
            FSEventManager.Send(delegate (FSEventManager.Object o) { Exit(); });
        }

        /// <summary>
        /// Only SYSTEM_USB_DEVICE_CONNECTED is registered; that case does nothing beyond the log
        /// line, and any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Info($"[CoSS-S] VConf Changed: [{key}] => [{changedValue}]");
            switch (key)
            {
                case FSConfigAdapter.IntKey.SYSTEM_USB_DEVICE_CONNECTED:
                    break;

                default:
                    throw new Exception($"[CoSS-S] Unknown key:{key}");
            }
        }

        static void Main(string[] args)
        {
            try
            {
                // One try block covers all six steps, so an exception skips the remaining ones,
                // yet Main still goes on to run the application.
                FSEventManager.Initialize();
                FSLogger.Initialize(PACKAGE_NAME, LOG_TAG, LOG_FILEPATH);
                FSLazyThread.Initialize();
                DB.Initialize(PACKAGE_NAME);
                FSDebug.Initialize();
                FSParallelThread.Initialize(8);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            FSLogger.Info("[CoSS-S] ");

            // This runs before the application is created, so CoSS.Reset happens before OnCreate
            // calls CoSS.Initialize.
            CheckFactoryReset();

            try
            {
                Program app = new Program();
                app.Run(args);
                app.Dispose();

                FSDebug.Finish();
            }
            catch (Exception e)
            {
                // Exceptions from Run are logged and swallowed, so Main returns normally.
                FSLogger.Error("[CoSS-S] Fail to Run : " + e.Message);
                // Do Nothing. Just return - Tizen Rule
            }
        }

        static void CheckFactoryReset()
        {
            ResetChecker checker = new ResetChecker();
            if (checker.CheckReset())
            {
                // The history is rewritten before CoSS.Reset, so the same counters are not seen as
                // a new reset on the next start.
                checker.UpdateHistory();

                CoSS.Reset();
            }
            checker = null;
        }
    }
}
