// Stand-in for the TV's content database service: the preview metadata of each package is kept in
// memory for the run; each store prints `contentdb: SetPreviewMetadata <package> <json>`.
using System.Collections.Generic;
using StubHost;

namespace Tizen.TV.Service.ContentService
{
    public static class ContentDBAPI
    {
        static readonly Dictionary<string, string> previewMetadata = new Dictionary<string, string>();

        /// <summary>Stores the preview metadata (JSON) of a package; false for no package or no data.</summary>
        public static bool SetPreviewMetadata(string json, string packageName)
        {
            if (string.IsNullOrEmpty(packageName) || json == null)
            {
                Host.Print("contentdb", "SetPreviewMetadata " + (packageName ?? "(null)") + " refused: no data");
                return false;
            }
            lock (previewMetadata)
            {
                previewMetadata[packageName] = json;
            }
            Host.Print("contentdb", "SetPreviewMetadata " + packageName + " " + json);
            return true;
        }

        /// <summary>The stored preview metadata of a package; an empty string when none is stored.</summary>
        public static string GetPreviewMetadata(string packageName)
        {
            lock (previewMetadata)
            {
                return packageName != null && previewMetadata.TryGetValue(packageName, out var json) ? json : "";
            }
        }
    }
}
