using System.Collections.Generic;
using Tizen.Applications;

namespace ReflectionEliminatorService
{
    public class PackageUtils
    {
        /// <summary>
        /// Find the installed applications that contain the given metadata key.
        /// </summary>
        /// <param name="metadataKey"> Metadata key</param>
        /// <returns> The applications</returns>
        public static IEnumerable<ApplicationInfo> GetAppInfoFromMetadataKey(string metadataKey)
        {
            // A null value matches apps that declare the key with any value.
            ApplicationInfoMetadataFilter metadataFilter = new ApplicationInfoMetadataFilter();
            metadataFilter.Filter.Add(metadataKey, null);
            // Waits for the async query. Here it is called from the command runner's background
            // task. Returns an empty sequence when no app declares the key.
            return ApplicationManager.GetInstalledApplicationsAsync(metadataFilter).Result;
        }
    }
}
