using System;

namespace Tizen.TV.FLUX.Component
{
    public partial class VirtualScreenComponentManager
    {
        /// <summary>The virtual screens' sync state changed: from one state name to another, and whether it was done.</summary>
        public class SyncUpdateEventArgs : EventArgs
        {
            public string PreviousState { get; set; }
            public string CurrentState { get; set; }
            public bool DoneResult { get; set; }
        }

        /// <summary>Raised when a sync update ends (UpdateSyncState with sync off).</summary>
        public event EventHandler<SyncUpdateEventArgs> SyncUpdateDone;

        /// <summary>The state whose virtual screens move in step with their components, and whether they do.</summary>
        public string SyncStateName { get; private set; } = "";

        public bool IsSyncOn { get; private set; }

        /// <summary>
        /// Starts (sync on) or ends (sync off) moving the virtual screens of a state with their
        /// components; ending it reports the update done.
        /// </summary>
        public void UpdateSyncState(string stateName, bool sync)
        {
            string previous = SyncStateName;
            SyncStateName = stateName ?? "";
            IsSyncOn = sync;
            if (!sync)
            {
                SyncUpdateDone?.Invoke(this, new SyncUpdateEventArgs { PreviousState = previous, CurrentState = SyncStateName, DoneResult = true });
            }
        }
    }
}
