/*
 * Writes the auto free-trial message from the server into the database. A failed write is only
 * logged.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncAutoFreeTrialMessageCommand : CommandBase
    {
        private ServerGetAutoFreeTrialMessage autoFreerTrialMessage;

        internal DataCompleteSyncAutoFreeTrialMessageCommand(ServerGetAutoFreeTrialMessage autoFreeTrialMessage)
        {
            this.autoFreerTrialMessage = autoFreeTrialMessage;
        }

        public override void Execute()
        {
            ArtLog.I($"+");
            // Execute sends no event and reports no failure to its caller, whether or not the
            // update succeeds.
            if (DBControl.Instance.UpdateAutoFreeTrialMessage(this.autoFreerTrialMessage) == false)
            {
                ArtLog.E($"Update AutoFreeTrialMessage failed");
            }
            ArtLog.I($"-");
        }

        public override string ToString()
        {
            return "DataCompleteSyncAutoFreetrialMessageCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
