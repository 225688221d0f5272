/*
 * Brings up and tears down a group of static file-system service components used by the photo
 * player. Init starts them in a fixed order and reports failure as a false result instead of
 * throwing. Dispose finishes the parallel thread, lazy thread and debug components in the reverse
 * of their start order, and logs any error rather than rethrowing it.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.LCC.LCCPlayer.Common;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Resolver;
using static Tizen.TV.LCC.Common.Log;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
    using Log = Tizen.TV.LCC.Common.Log;

    internal class D2DFSSystem : IDisposable
    {

        public D2DFSSystem()
        {
        }

        public bool Init(string pkgName, string logName, string fdPath)
        {
            Log.E($"D2DFSSystem Init - Start {pkgName}, {logName}, {fdPath}");
            try
            {
                // If any step throws, the later steps are skipped and false is returned, while the
                // components already started stay started.
                FSEventManager.Initialize();
                FSLogger.Initialize(pkgName, logName, fdPath, "");
                DB.Initialize(pkgName, null);
                FSDebug.Initialize();
                FSLazyThread.Initialize();
                FSParallelThread.Initialize(8);
                Log.E($"D2DFSSystem Init - End");
                return true;
            }
            catch (Exception e)
            {
                Log.E($"FSEventManager Init Fail {e.ToString()} ");
                return false;
            }
        }

        public void Dispose()
        {
            try
            {
                Log.E("D2DFSSystem Finish");
                FSParallelThread.Finish();
                FSLazyThread.Finish();
                FSDebug.Finish();
                Log.E("D2DFSSystem Finish - End");
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }
    }
}
