using System.IO;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class ResourceLiveTV
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.livetv";
        public static string BASE_PATH
        {
            get
            {
                // Resolved lazily on first read and cached; a null result from Path is not cached,
                // so it is retried.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug($"[{PACKAGE_ID}] Base Path : [{basePath}]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so this reads BASE_PATH while basePath is
        /// still null and the getter resolves the package path here; the later basePath = null
        /// initializer then clears it, so the next BASE_PATH read resolves it again.
        /// </summary>
        public static readonly string RESOURCE_BASE_PATH = BASE_PATH + "/shared/res/";

        private static string basePath = null;

        public static void Prepare()
        {
            FSLogger.Debug("ResourceLiveTV : " + BASE_PATH);
        }

    }



}
