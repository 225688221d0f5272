using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Tizen.Applications;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Loads the service plug-ins of the installed apps (the first screen creates it on its lazy
    /// init, beside the WidgetLoader): each app whose metadata names a service plug-in DLL gets a
    /// ServicePluginHelper, which loads that DLL from the app's shared/res and calls its Load().
    /// </summary>
    public class ServicePluginManager : Singleton<ServicePluginManager>
    {
        private static readonly string SERVICE_PLUGIN_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-service-plugin";

        private readonly Dictionary<string, ServicePluginHelper> helpers = new Dictionary<string, ServicePluginHelper>();

        ServicePluginManager()
        {
            using (new CheckTime("ServicePluginManager Start"))
            {
                try
                {
                    ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
                    // Any value: the value is the plug-in's DLL name.
                    filter.Filter.Add(SERVICE_PLUGIN_METADATA_KEY, null);
                    IEnumerable<ApplicationInfo> infoList = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;

                    foreach (ApplicationInfo appInfo in infoList)
                    {
                        // The helper finds the app by its store id (an app from no store by its app id).
                        string storeId = FSWebApp.GetAppInfoByStoreIdOrAppId(appInfo.ApplicationId)?.StoreId ?? appInfo.ApplicationId;
                        if (helpers.ContainsKey(storeId))
                        {
                            continue;
                        }
                        ServicePluginHelper helper = new ServicePluginHelper(storeId);
                        helpers[storeId] = helper;
                        if (helper.HasServicePlugin)
                        {
                            helper.Load();
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }
    }
}
