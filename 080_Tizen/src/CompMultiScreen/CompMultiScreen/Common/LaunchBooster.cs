/*
 * Asks the system Boost service to boost the launch of an app, identified by app id and the
 * current process id. The request is tagged as a CHAPI framework call with a Launch event and a
 * boosting time of 0. The Boost object is created on the first call and kept for later calls. Any
 * exception is logged and swallowed, so callers never see a failure.
 */
using System;
using System.Diagnostics;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Boost;

namespace CompMultiScreen.CompMultiScreen.Common {
    internal static class LaunchBooster {
        /// <summary>
        /// Shared by every call and created lazily by BoostRequestByAppId; it is never released.
        /// </summary>
        private static Boost boost;

        internal static void BoostRequestByAppId(string appId)
        {
            try {
                FSLogger.InfoC("BoostRequestByAppId: %s1", s1: appId);

                if (boost == null)
                {
                    boost = new Boost();
                }

                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    int processID = currentProcess.Id;

                    var boostTypeChapiInfo = new BoostCsfsInfo()
                    {
                        parent = new BoostTypeFrameInfo()
                        {
                            frameworkType = BoostTypeFramework.FrameCallChapi
                        },
                        csfsEvent = BoostCsfsEvent.Launch,
                        boostingTimeMs = 0
                    };

                    // The request info is passed as an out argument, so after this call the local
                    // holds whatever the service wrote back.
                    boost.BoostRequestByAppId(appId, processID, out boostTypeChapiInfo);
                }
            } catch (Exception e) {
                FSLogger.Exception(e);
            }
        }
    }
}
