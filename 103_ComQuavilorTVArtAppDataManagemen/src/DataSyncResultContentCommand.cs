using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Data sync result content command.
    /// </summary>
    internal class DataSyncResultContentCommand : CommandBase
    {
        private readonly bool ret;
        private readonly ErrorDefine.ErrorType errorType;
        private readonly FrameContentDataSyncResult syncResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSyncResultContentCommand"/> class.
        /// </summary>
        /// <param name="ret">If set to <c>true</c> ret.</param>
        /// <param name="errorType">Error type.</param>
        /// <param name="result">Sync result.</param>
        internal DataSyncResultContentCommand(bool ret, ErrorDefine.ErrorType errorType, FrameContentDataSyncResult result)
        {
            this.ret = ret;
            this.errorType = errorType;
            this.syncResult = result;
        }

        /// <summary>
        /// Execute this instance.
        /// </summary>
        public override void Execute()
        {
            ArtLog.E($"DataSyncResultContentCommand Execute! ret({this.ret}), errorType({this.errorType}), syncResult:{this.syncResult}");
            // State mirrors ret, so the cast below never sees a null value.
            this.State = this.ret;
            if (ret)
            {
                // The home data is refreshed only on success. The sync-finished event is still
                // sent when the sync fails.
                Singleton<HomeDataManager>.GetInstance().RequestSyncFrameHomeData(this.syncResult);
            }
            // Always sent, so that listeners leave the server sync state even after a failure.
            SendServerSyncResultEvent((bool)this.State);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "DataSyncResultContentCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Sends the server sync result event.
        /// </summary>
        /// <param name="result">If set to <c>true</c> result.</param>
        public void SendServerSyncResultEvent(bool result)
        {
            ArtLog.E("+");
            // The sync state is set to Finish before the event goes out, so listeners see a state
            // that is already finished.
            ServerManager.Instance.SetServerSyncState(ServerSyncState.Finish, ServerSyncType.None);
            ArtLog.E($"{result}");
            ArtLog.E("Server sync");
            var message = new DataEventMessage();
            // Listeners read the "mode" and "result" keys from this message.
            message.AddItem("mode", DataUpdatedMode.DoneServerSync);
            message.AddItem("result", result);
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, message),
                DataManager.GetMainContext());
            ArtLog.I("-");
        }
    }
}
