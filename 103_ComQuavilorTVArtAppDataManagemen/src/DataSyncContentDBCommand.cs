using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Data sync content DB command.
    /// </summary>
    internal class DataSyncContentDBCommand : CommandBase
    {
        /// <summary>
        /// May be null, because the constructor's callback parameter defaults to null.
        /// </summary>
        private System.EventHandler<bool> ContentDBSyncFinished;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSyncContentDBCommand"/> class.
        /// </summary>
        /// <param name="finishedCallback">Called when the content DB sync finishes.</param>
        internal DataSyncContentDBCommand(System.EventHandler<bool> finishedCallback = null)
        {
            this.ContentDBSyncFinished = finishedCallback;
        }

        /// <summary>
        /// Execute this instance.
        /// </summary>
        public override void Execute()
        {
            ArtLog.I("DataSyncContentDBCommand Execute");
            // Exceptions are only logged, so the finished callback may never be called if the
            // request throws.
            try
            {
                // true is passed along with the callback to RequestSyncAmbientHomeData.
                Singleton<HomeDataManager>.GetInstance().RequestSyncAmbientHomeData(true, this.ContentDBSyncFinished);
            }
            catch(System.Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "DataSyncContentDBCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
