/*
 * Keeps a lock-guarded list of pending cancel requests. AddCancel records a request, and
 * CheckCancel consumes the first stored request whose id and parent both match. A sync check never
 * looks at the list and always answers false. Each match is removed, so one added request
 * satisfies at most one check.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA2.Core
{
    internal class CancelManager
    {
        /// <summary>
        /// Guards cancelList so that adds and checks from different threads don't interleave.
        /// </summary>
        private object cancelLock = new object();
        private List<Request> cancelList = new List<Request>();

        public void AddCancel(Request req)
        {
            lock (cancelLock)
            {
                FSLogger.DebugC("Add cancel item [%s1, count: %d1]", cancelList.Count, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, req.id);
                cancelList.Add(req);
            }
        }

        /// <summary>
        /// Returns true only for a non-sync call that finds a stored request with the same id and
        /// parent. An empty list gives false.
        /// </summary>
        public bool CheckCancel(string id, Component parent, bool sync)
        {
            if (sync)
            {
                FSLogger.DebugC("Return CheckCancel: %s1 - %s2 is sync", FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, id, parent?.ID);
                return false;
            }

            FSLogger.DebugC("CheckCancel: %s1 - %s2", FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, id, parent?.ID);
            lock (cancelLock)
            {
                foreach (Request req in cancelList)
                {
                    if (req.id == id && req.parent == parent)
                    {
                        // Returning right after Remove means the foreach enumerator is never
                        // advanced over the changed list, which would throw.
                        cancelList.Remove(req);
                        FSLogger.DebugC("2. cancel item [%s1, count: %d1]", cancelList.Count, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, id);
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
