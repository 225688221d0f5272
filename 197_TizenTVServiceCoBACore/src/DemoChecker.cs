/*
 * Watches USB mount and unmount events to install or uninstall a demo package from the drive. Each
 * matching event starts a worker thread that checks whether the demo .tpk file is in the mount
 * root. The thread passes the path, the result and the package name through FSEventManager.Send to
 * CbCheckDemo. That callback installs the package when the file is present and not yet installed,
 * and uninstalls it otherwise. A one-time subscription to install progress then checks the
 * package's privilege and, when AddDirect is set, adds the "d/demo" tile.
 */
using System;
using System.IO;
using System.Threading;

using Tizen.Applications;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System.Manager;


namespace Tizen.TV.Service.CoBA.Core
{
    public class DemoChecker : Singleton<DemoChecker>
    {
        /// <summary>
        /// When true, a finished and privileged install also inserts the "d/demo" component into
        /// the app list if it is not there yet.
        /// </summary>
        public bool AddDirect { get; set; } = false;

        /// <summary>
        /// Set on the first install attempt and never cleared, so the install progress handler is
        /// subscribed at most once per instance.
        /// </summary>
        private EventHandler<PackageManagerEventArgs> eventHandler = null;

        private DemoChecker()
        {
            UsbDevice.UsbConnected += CheckDemoFromUSB;
        }

        void CheckDemoFromUSB(object sender, UsbDeviceActionEventArgs arg)
        {
            if (string.Equals(arg.Action, "mounted") || string.Equals(arg.Action, "unmounted"))
            {
                FSLogger.DebugC(arg.Action);
                string path = "";
                try
                {
                    // The cast expects UsbDeviceEventArgs; a failed cast or path lookup is logged
                    // and no check thread is started.
                    path = ((UsbDeviceEventArgs)arg).UsbDevice.GetMountPath();
                } catch(Exception e)
                {
                    FSLogger.ErrorC(e.Message);
                    return;
                }
                Thread demoThread = new Thread(() => m_CheckUSBForDemo(path));
                demoThread.Start();
            }
        }

        private void m_CheckUSBForDemo(String mountPath)
        {
            FSThread.SetName("CheckUSB4Demo");
            FSLogger.DebugC("->%s", "com.quavilor.tv.coba.demo.tpk");
            bool fileExist = false;
            FSLogger.DebugC("USB MountPath : %s", mountPath);

            // A blank path skips the file check and reports the file as missing, which leads
            // CbCheckDemo to its uninstall branch.
            if (!string.IsNullOrWhiteSpace(mountPath))
            {
                try
                {
                    var fileInfo = new FileInfo(mountPath + "/com.quavilor.tv.coba.demo.tpk");
                    fileExist = fileInfo.Exists;
                }
                catch(Exception e)
                {
                    FSLogger.DebugC(e.Message);
                    // An exception here ends the thread without sending anything, so no install or
                    // uninstall follows.
                    return;
                }

            }
            FSEventManager.Send(CbCheckDemo, new FSEventManager.Object(null, mountPath, fileExist, "com.quavilor.tv.coba.demo"));
            FSLogger.DebugC("DemoThread Terminated");
        }

        private void CbCheckDemo(FSEventManager.Object o)
        {
            // Parameters are read back by position: path at 0, file flag at 1 and package name at
            // 2, the order in which they follow the first argument of the Object built in
            // m_CheckUSBForDemo.
            var mountPath = o.param[0] as string;
            var packageName = o.param[2].ToString();
            var fileExist = (bool)o.param[1];
            var appListManager = new Core.AppListManager(null);

            FSLogger.DebugC("FileCheck:%s", fileExist ? "T" : "F");
            if(fileExist)
            {
                bool demoCompExists = ComponentInstaller.ExistComponentByPackageId(packageName);
                FSLogger.DebugC("packageName:%s : %s", packageName, demoCompExists ? "T" : "F");
                // An already installed package is left alone, so mounting the same drive again
                // does nothing.
                if (demoCompExists) return;

                string demoFullPath = mountPath + "/" + packageName + ".tpk";
                bool installResult = ComponentInstaller.InstallTpkComponent(packageName, demoFullPath);
                if (installResult == true)
                {
                    ToastPopup popup = new ToastPopup("Start installing demo package");
                    popup.Show();
                }

                // Subscribes even when InstallTpkComponent returned false; the handler keeps the
                // package name from this first call.
                if (eventHandler == null)
                {
                    eventHandler = (object sender, PackageManagerEventArgs e) =>
                            PackageInstallEvent(sender, e, packageName);
                    PackageManager.InstallProgressChanged += eventHandler;
                }

            }
            else
            {
                // Both an unmount and a mount without the file end here, and the demo package is
                // removed if it is installed.
                bool demoCompExists = ComponentInstaller.ExistComponentByPackageId(packageName);
                if (demoCompExists)
                {
                    ComponentInstaller.UninstallTpkComponent(packageName);
                }
            }
        }

        void PackageInstallEvent(object sender, PackageManagerEventArgs e, String packageName)
        {
            string demo = "d/demo";
            try
            {
                FSLogger.DebugC("e.PackageId:%s, e.State:%s, e.Progress:%d", e.PackageId, FSLogger.GetEnumName(e.State), e.Progress);

                // Progress events for other packages and states other than Completed are only
                // logged.
                if (e.PackageId == packageName && e.State == PackageEventState.Completed)
                {
                    bool compPrivilege = false;
                    var compPath = PackageManagerAgent.GetInstance().Path(e.PackageId, ref compPrivilege) + "/shared/res/";
                    ToastPopup popup = null;
                    FSLogger.DebugC("privilege : %s", (compPrivilege) ? "T" : "F");

                    // A package without the privilege is uninstalled right after its install
                    // completes, and no tile is added.
                    if (!compPrivilege)
                    {
                        ComponentInstaller.UninstallTpkComponent(packageName);
                        popup = new ToastPopup("[" + e.PackageId + "] is not signed as Platform Level!!!");
                        popup.Show();
                        return;
                    }
                    popup = new ToastPopup("Demo package is installed");
                    popup.Show();

                    if (AddDirect)
                    {
                        // The insert is queued through FSEventManager and checks CheckComponent
                        // first, so the tile is not added twice.
                        FSEventManager.Send((s) =>
                        {
                            var appListManager = new Core.AppListManager(null);
                            if (!appListManager.CheckComponent(demo))
                            {
                                appListManager.InsertComponent(null, demo);
                            }
                        });
                    }
                }
            }
            catch(Exception ex)
            {
                FSLogger.Error(ex);
            }
        }
    }
}
