/*
 * Owns the MobileBFF IPC endpoint and watches the Smart Hub disclaimer vconf key. The constructor
 * subscribes to the key and then opens a Stub on PORT that serves MobileBFFService; Dispose closes
 * the stub and then unsubscribes. Every change of the key runs a check: if the "mobilebff" package
 * is missing, the disclaimer value is 1 and the mobile-setup flag is nonzero, a store install is
 * started for MOBILEBFF_APPID.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;
using Tizen.TV.System;
using Tizen.Tv.App.CoBA.Components.MobileBFF.FunctionalLayer;
using Tizen.TV.DownloadableApplications;
using Tizen.Applications;
using System.Runtime.CompilerServices;
using Tizen.TV.System.Manager;
using static Tizen.TV.DownloadableApplications.AppManager;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF.IPC
{
    internal class MobileBFFStub
    {
        private static readonly string PORT = "MOBILE_BFF_PORT";

        /// <summary>
        /// Static, so it is shared by all instances: a second construction replaces it, and Dispose
        /// on any instance clears it.
        /// </summary>
        internal static Stub _stub = null;
        static readonly string MOBILEBFF_APPID = "YOUR_MOBILEBFF_STORE_APP_ID";

        public MobileBFFStub()
        {
            FSLogger.Info("Constructor");
            RegisterVconf();
            this.CreateMobileBFFStub();
        }

        public void Dispose()
        {
            FSLogger.Info("Dispose");
            this.DisposeMobileBFFStub();
            DeRegisterVconf();
        }

        private void CreateMobileBFFStub()
        {
            try
            {
                _stub = new Stub(PORT);
                _stub.Listen(typeof(MobileBFFService));
            }
            catch (Exception e)
            {
                // A failure is only logged, so the service is not reachable but construction still
                // completes.
                FSLogger.Error($"Exception : {e}");
            }
        }

        private void DisposeMobileBFFStub()
        {
            FSLogger.Info("DisposeMobileBFFStub");
            // The null-conditional call tolerates a stub that was never created.
            _stub?.Dispose();
            _stub = null;
        }


        private void RegisterVconf()
        {
            Vconf.NotifyKeyChanged("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", NotifyTncChanges, IntPtr.Zero);
        }

        private void DeRegisterVconf()
        {
            // Uses the same key and callback as RegisterVconf, which removes that subscription.
            Vconf.IgnoreKeyChanged("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", NotifyTncChanges);
        }

        private void NotifyTncChanges(IntPtr node, IntPtr userData)
        {
            CheckAndInstallMobileBFF();
        }

        /// <summary>
        /// Locks on the instance, so overlapping vconf notifications run this check one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void CheckAndInstallMobileBFF()
        {
            if (!IsMobileBFFAppInstalled())
            {
                FSLogger.Info("Mobilebff Request : IsMobileBFFAppInstalled , Value : not installed");
                int disclaimerVal = 0;
                Vconf.GetInt("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", out disclaimerVal);
                // An install starts only when the disclaimer value is exactly 1 and
                // setting_by_mobile is nonzero.
                if (disclaimerVal == 1)
                {
                    int settingsMobile = 0;
                    Vconf.GetInt("db/wizard/setting_by_mobile", out settingsMobile);
                    if (settingsMobile != 0)
                        InstallMobileBFFApp();
                }

            }
            else
                FSLogger.Info("Mobilebff Request : IsMobileBFFAppInstalled , Value : installed");
        }

        private bool IsMobileBFFAppInstalled()
        {
            bool installed = false;
            try
            {
                // Any exception from the lookup, such as the package not being found, counts as
                // not installed.
                installed = PackageManager.GetPackage("mobilebff") != null ? true : false;
            }
            catch (Exception e)
            {
                FSLogger.Info($"IsMobileBFFAppInstalled : There is no package {e}");
            }

            return installed;
        }

        private void InstallMobileBFFApp()
        {
            try
            {
                InstallControl installControl = new InstallControl(MOBILEBFF_APPID);
                AppManager appManager = new AppManager();
                // The callback only logs progress; a completed or failed install changes no state
                // here.
                appManager.Install(installControl, (storeId, type, progress, errorcode, userData) =>
                {
                    FSLogger.Debug($"{storeId} {type} {progress} {errorcode}");
                    if (type == AppManager.CallBackEventType.CompleteInstall)
                    {
                        FSLogger.Debug("MobileBFF is succesfully installed.");
                    }
                });
            }
            catch (Exception e)
            {
                FSLogger.Debug(e.ToString());
            }
        }
    }
}
