using System;
using System.IO;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// Gives the view plug-ins the local file of an image their entity names: a local path as it
    /// is (a relative one under the presentation's resource folder, when it set one), a remote URL
    /// through the home's path handler (which downloads it; empty until it has).
    /// </summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        private GetPathHandler pathHandler;

        private ResourceManager()
        {
        }

        /// <summary>The home's handler that downloads a remote image and gives its local path.</summary>
        public void SetGetPathHandler(GetPathHandler handler)
        {
            pathHandler = handler;
        }

        /// <summary>The presentation's resource folder (SetResourceRootDir).</summary>
        public string ResourcePath { get; private set; }

        public void SetResourcePath(string path)
        {
            ResourcePath = path;
        }

        public void GetLocalPath(Entity entity, string url, out string localPath)
        {
            localPath = LocalPath(entity, url);
        }

        public void GetLocalPath(Entity entity, string focusedUrl, string unfocusedUrl, out string focusedPath, out string unfocusedPath)
        {
            focusedPath = LocalPath(entity, focusedUrl);
            unfocusedPath = LocalPath(entity, unfocusedUrl);
        }

        private string LocalPath(Entity entity, string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return url;
            }
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return string.IsNullOrEmpty(ResourcePath) || Path.IsPathRooted(url) ? url : Path.Combine(ResourcePath, url);
            }
            if (pathHandler == null)
            {
                FSLogger.DebugC("No path handler for %s1 (%s2)", s1: url, s2: entity?.ID);
                return "";
            }
            return pathHandler(url, true) ?? "";
        }
    }
}
