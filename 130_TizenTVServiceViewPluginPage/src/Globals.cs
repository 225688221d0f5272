/*
 * Resolves and caches the install path of the package, then derives the shared resource folder and
 * the text resource assembly name from it. ResourceTts uses these to load localized text.
 */
using System.Runtime.Loader;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

using CoBACommon = Tizen.TV.Service.CoBA.Common;
using CoBAText = Tizen.Tv.App.CoBA.Text.PConScreen;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.edenview";

        /// <summary>
        /// Declared before SHARED_LIB_PATH, so its null initializer runs first. If the order were
        /// swapped, the initializer would reset the cached path to null after SHARED_LIB_PATH had
        /// already filled it.
        /// </summary>
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // The package manager is queried on first access only; later reads return the
                // cached string.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// Evaluated once during type initialization, which triggers the BASE_PATH lookup.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourcePresentation.resources.dll";
    }
}
