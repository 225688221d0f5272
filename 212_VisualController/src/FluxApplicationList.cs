/*
 * Keeps the ids of installed applications whose base screen resolution metadata is "responsive".
 * The constructor starts the fill on a pool thread and returns at once. Until that fill finishes,
 * IsFluxApplication answers false for every id, and it keeps answering false if the query fails.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;

namespace VisualController
{
    class FluxApplicationList
    {
        List<string> fluxAppList = new List<string>();

        public FluxApplicationList()
        {
            CreateFluxApplicationList();
        }

        public bool IsFluxApplication(string appID)
        {
            return fluxAppList.Contains(appID);
        }

        void CreateFluxApplicationList()
        {
            var filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add(DEFINE.META_KEY_BASE_SCREEN_RESOLUTION, "responsive");
            Task.Run(() =>
            {
                Task<IEnumerable<ApplicationInfo>> task = ApplicationManager.GetInstalledApplicationsAsync(filter);
                try
                {
                    // Any query exception ends the task and leaves the list empty.
                    task.Wait();
                }
                catch (Exception e)
                {
                    LOG.E(e.ToString());
                    return;
                }

                if (task.IsCompletedSuccessfully)
                {
                    foreach (var app in task.Result)
                    {
                        fluxAppList.Add(app.ApplicationId);
                    }
                }
                else
                {
                    LOG.E("Fail to Get AppList");
                }
            });
        }
    }
}
