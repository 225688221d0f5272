/*
 * Counts nested bulk operations in one static counter shared by every instance. Creating the first
 * tracker turns UI updates off, and disposing the last one turns them back on. Each new tracker
 * replaces the static callback, so both calls go to the most recently supplied delegate.
 */
using System;
using Tizen.NUI;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    internal class BulkOperationTracker : IDisposable
    {
        static int bulkOperationCount;

        public delegate void SetUiUpdateEnabledImplNUI(bool enabled);
        static SetUiUpdateEnabledImplNUI SetUiUpdateEnabled;

        public BulkOperationTracker(SetUiUpdateEnabledImplNUI setUiUpdateEnabled)
        {
            FSLogger.Debug("BulkOperationTracker begin");
            SetUiUpdateEnabled = setUiUpdateEnabled;
            bulkOperationCount++;
            // Only the outermost tracker (count going from 0 to 1) disables updates. Nested
            // trackers only add to the count.
            if (bulkOperationCount == 1)
            {
                SetUiUpdateEnabled(false);
            }
        }

        public void Dispose()
        {
            bulkOperationCount--;
            // Updates come back only when the count returns to 0, so they stay off until every
            // nested tracker is disposed.
            if (bulkOperationCount == 0)
            {
                SetUiUpdateEnabled(true);
            }
            FSLogger.Debug("BulkOperationTracker end");
        }

        public static bool IsActive() 
        {
            return bulkOperationCount > 0;
        }
    }
}
