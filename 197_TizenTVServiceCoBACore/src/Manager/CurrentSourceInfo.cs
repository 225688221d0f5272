using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// This class provides CoBA's current source information.
    /// It is updated whenever there is a change in source information
    /// The update is performed by managers responsible for the source.
    /// (ex : ATVManager or HDMIManager)
    /// </summary>
    internal class CurrentSourceInfo
    {
        /// <summary>
        /// Current selected source .
        /// </summary>
        private static Dictionary<string, SourceInfoStatus> currentSource = new Dictionary<string, SourceInfoStatus>();
        /// <summary>
        /// Check the current source status.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// None defaut.
            /// </summary>
            None,
            /// <summary>
            /// Source is selected completed.
            /// </summary>
            Selected,
            /// <summary>
            /// Source is selected as TV Plus.
            /// </summary>
            Selected_TVPlus,
            FRONT = Selected,
            VC = Selected_TVPlus,
            BACKGROUND = None,
            // The names the source component (023) uses: the source plays, the TV shows TV Plus
            // (its layer), only connected (TV Plus is what plays).
            Playing = Selected,
            Layer = Selected_TVPlus,
            ConnectedOnly = Selected_TVPlus,
        }

        /// <summary>
        /// Internal data to manage external source's Ref count and status
        /// </summary>
        public class SourceInfoStatus
        {
            /// <summary>
            /// Ref Count of current source.
            /// </summary>
            public int refCount = 0;
            /// <summary>
            /// Status of  the current source.
            /// </summary>
            public Status status = Status.None;

            /// <summary>
            /// Constructor.
            /// </summary>
            public SourceInfoStatus(int refCount, Status status)
            {
                this.refCount = refCount;
                this.status = status;
            }
        }

        protected static void Add(string sourceID)
        {
            // The dictionary is static and shared by every caller, so each access holds this lock.
            lock (currentSource)
            {
                if (!currentSource.ContainsKey(sourceID))
                {
                    // The first Add creates the entry with a count of 1 and status None. Each
                    // repeated Add only increments the count, so N Adds need N Removes to clear
                    // it.
                    currentSource.Add(sourceID, new SourceInfoStatus(1, Status.None));
                }
                else
                {
                    currentSource[sourceID].refCount++;
                }
                FSLogger.InfoC("[%s1] reference count : %d1", sourceID, currentSource[sourceID].refCount);
            }
        }
        protected static void Remove(string sourceID)
        {
            lock (currentSource)
            {
                if (currentSource.ContainsKey(sourceID))
                {
                    currentSource[sourceID].refCount--;
                    FSLogger.InfoC("[%s1] reference count : %d1", sourceID, currentSource[sourceID].refCount);
                    // The entry is dropped once its count falls below 1. Its status is lost with
                    // it, so a later Add starts again from None.
                    if (currentSource[sourceID].refCount < 1)
                    {
                        currentSource.Remove(sourceID);
                    }
                 }
                 else
                 {
                     FSLogger.ErrorC("[%s1] this cannot be happen!!!", sourceID);
                 }
            }
        }

        protected static void Update(string sourceID, Status status)
        {
            lock (currentSource)
            {
                if (currentSource.ContainsKey(sourceID))
                {
                    currentSource[sourceID].status = status;
                    FSLogger.InfoC("[%s1|%s2]", sourceID, status);
                }
                else
                {
                    // Update never creates an entry. A status set before Add is logged and
                    // discarded.
                    FSLogger.ErrorC("[%s1] this cannot be happen!!!", sourceID);
                }
            }
        }

        /// <summary>
        /// Get count of source type
        /// </summary>
        /// <param name="sourceType">It is TV/AV/COMP/PC/HDMI</param>
        protected static int GetCount(SourceType sourceType)
        {
            lock (currentSource)
            {
                // Matching is by key prefix on the enum name. Any source ID that begins with that
                // name is counted, so the result counts distinct IDs, not their reference counts.
                return currentSource.Where(item => item.Key.StartsWith(sourceType.ToString())).Count();
            }
        }
        /// <summary>
        /// Check current selected source and current source.
        /// </summary>
        public static void GetCurrentSource(out string sourceID, out Status status)
        {
            lock (currentSource)
            {
                // Only entries with Selected or Selected_TVPlus match, because both enum values
                // are at or above Selected. If several entries match, Dictionary enumeration order
                // decides which one is returned.
                var find = currentSource.Where(item => item.Value.status >= Status.Selected).FirstOrDefault();
                sourceID = find.Key;
                // With no match, FirstOrDefault returns a default pair, so sourceID is null and
                // status falls back to 0, which is Status.None.
                status = find.Value?.status ?? 0;
                FSLogger.InfoC("[%s1|%s2]", sourceID, status);
            }
        }
    }
}
