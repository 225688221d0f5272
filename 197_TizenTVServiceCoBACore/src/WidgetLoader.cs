/*
 * Finds installed applications that metadata marks as FS widgets, loads each widget's assembly
 * from the package's shared resources and calls its Load methods. The loaded objects are kept in a
 * list. The singleton constructor starts a background thread for the first scan and subscribes to
 * package install progress, so TPK packages that complete installation later are loaded the same
 * way. Both paths need a widget-name metadata entry, which supplies both the DLL name and the type
 * name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Tizen.Applications;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class WidgetLoader : Singleton<WidgetLoader>
    {
        private static readonly string FS_WIDGET_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-widget";
        private static readonly string FS_WIDGET_NAME_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-widget-name";

        /// <summary>
        /// Holds a reference to each widget object after its Load call, which keeps those objects
        /// reachable for the singleton's lifetime.
        /// </summary>
        private List<object> listObj = new List<object>();
        private EventHandler<PackageManagerEventArgs> packageEventHandler = null;

        WidgetLoader()
        {
            using (new CheckTime("WidgetLoader Start"))
            {
                Thread loader = new Thread(_ => LoadWidgets());
                loader.Start();

                FSLogger.Debug("");

                packageEventHandler = new EventHandler<PackageManagerEventArgs>(OnPackageProgressChanged);
                PackageManager.InstallProgressChanged += packageEventHandler;
            }
        }

        private void LoadWidgets() {
            FSThread.SetName("FSWgtLoad");
            using (new CheckTime("Loading Widgets"))
            {
                try {
                    ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
                    filter.Filter.Add(FS_WIDGET_METADATA_KEY, "true");

                    // The async query runs on the thread pool and this thread blocks on Result
                    // until the full list arrives. A failure there, or in any later step outside
                    // LoadWidget, is caught below and ends the whole scan.
                    IEnumerable<ApplicationInfo> infoList = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;

                    foreach (ApplicationInfo appInfo in infoList)
                    {
                        if (appInfo.Metadata.TryGetValue(FS_WIDGET_NAME_METADATA_KEY, out string widgetName))
                        {
                            LoadWidget(appInfo.PackageId, widgetName);
                        }
                        else
                        {
                            FSLogger.Error("[{0}] No METADATA KEY: {1}", appInfo.PackageId, FS_WIDGET_NAME_METADATA_KEY);
                        }
                    }
                } catch (Exception e) {
                    FSLogger.Error(e);
                }
            }
        }


        /// <summary>
        /// Acts only on the Completed state of TPK packages; every other state or package type does
        /// nothing. This path must check that the support flag equals "true" itself, because no
        /// metadata filter is applied here as in the startup scan.
        /// </summary>
        void OnPackageProgressChanged(object sender, PackageManagerEventArgs e)
        {
            try {
                if (e.PackageType != PackageType.TPK) {
                    return;
                }
                #pragma warning disable CA1416
                switch (e.State) {
                    case PackageEventState.Completed:
                        FSLogger.Debug("{0} installed", e.PackageId);
                        // The ApplicationInfo is disposed when the block ends; a null result is
                        // logged and leaves the switch.
                        using (ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(e.PackageId)) {
                            if (appInfo == null) { 
                                FSLogger.Error("appInfo is null pkgID: [{0}]", e.PackageId);
                                break;
                            }
                            if (!appInfo.Metadata.TryGetValue(FS_WIDGET_METADATA_KEY, out string value) || value != "true") {
                                FSLogger.Debug("[{0}] No METADATA KEY: {1}", appInfo.PackageId, FS_WIDGET_METADATA_KEY);
                                break;
                            }
                            if (appInfo.Metadata.TryGetValue(FS_WIDGET_NAME_METADATA_KEY, out string widgetName))
                            {
                                LoadWidget(appInfo.PackageId, widgetName);
                            }
                            else
                            {
                                FSLogger.Error("[{0}] No METADATA KEY: {1}", appInfo.PackageId, FS_WIDGET_NAME_METADATA_KEY);
                            }
                        }
                        break;
                    default:
                        break;
                }
                #pragma warning restore CA1416 
            } catch (Exception ex) {
                FSLogger.Error(ex);
            }
        }

        /// <summary>
        /// Any failure, including an empty path or a false privilege flag, is logged and swallowed,
        /// so one bad widget does not stop the others from loading.
        /// </summary>
        private void LoadWidget(string packageID, string widgetName) {
            try {

                bool needPrivilege = false;
                string pkgPath = PackageManagerAgent.GetInstance().Path(packageID, ref needPrivilege);
                if (string.IsNullOrEmpty(pkgPath) || !needPrivilege)
                {
                    throw new Exception("[" + packageID + "] package is null or package.Privileges is null!!!");
                }

                // For example, package path /opt/pkg and widget name Clock give
                // /opt/pkg/shared/res/Clock.dll, and the created type is also named Clock.
                string widgetPath = pkgPath + "/shared/res/" + widgetName + ".dll";
                object widgetObj = AssemblyLoader.CreateByName(widgetPath, widgetName);
                // Each public method named Load is invoked with no arguments, and the object is
                // appended to listObj after each such call.
                foreach (MethodInfo method in widgetObj.GetType().GetMethods())
                {
                    if(method.Name == "Load")
                    {
                        method.Invoke(widgetObj, null);
                        listObj.Add(widgetObj);
                    }
                }

            } catch(Exception e) {
                FSLogger.Error(e);
            }
        }

    }

}
