/*
 * Wraps the content database's preview-metadata get and set calls for a package in a shared
 * singleton, holding one lock around each call so calls through this instance never overlap.
 */
using Tizen.TV.Service.ContentService;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSContentDBUtil : Singleton<FSContentDBUtil>
    {
        private readonly object autolock = new object();

        public string GetPreviewMetadata(string packageName)
        {
            lock (autolock)
            {
                return ContentDBAPI.GetPreviewMetadata(packageName);
            }
        }

        public bool SetPreviewMetadata(string jsonStr, string packageName)
        {
            lock (autolock)
            {
                return ContentDBAPI.SetPreviewMetadata(jsonStr, packageName);
            }
        }
    }
}
