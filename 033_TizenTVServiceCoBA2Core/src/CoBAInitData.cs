/*
 * Holds the inputs that CoBA.Initialize reads: logging identity, presentation plug-in names, the
 * app entry point and tuning values.
 */
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.CoBA2.Core
{
    public sealed class CoBAInitData
    {
        public string packageName;
        public string packageOwnerEmail;
        public string logTag;
        public string fileLogPath;
        public string presentationDllName;
        public string presentationPackageName;
        public string resourcePackageName;
        public BPIMain bpiMain;
        public string initialFocusID;
        public bool audioFeedback = true;
        /// <summary>
        /// Leaving this empty keeps AppListManager.LauncherType as it is, since Initialize only
        /// assigns values that are not empty.
        /// </summary>
        public string launcherType = "";
        public int numParallelThread = 4;
    }
}
