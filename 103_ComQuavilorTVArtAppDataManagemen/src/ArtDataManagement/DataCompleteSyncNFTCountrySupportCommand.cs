/*
 * Records an NFT country support value: the string given at construction is stored unchanged under
 * the basic-info key "NFTCountrySupport" when the command executes.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement.ArtDataManagement
{
    internal class DataCompleteSyncNFTCountrySupportCommand : CommandBase
    {
        private readonly string support;

        public DataCompleteSyncNFTCountrySupportCommand(string support)
        {
            this.support = support;
        }

        public override void Execute()
        {
            ArtLog.E("support(" + this.support + ")");
            DBControl.Instance.SetBasicInfoValue("NFTCountrySupport", this.support);
        }

        /// <summary>
        /// Output CommandName.
        /// </summary>
        public override string ToString()
        {
            // The thread ID is read when ToString runs, so it names whichever thread calls
            // ToString, not the one that created or executed the command.
            return "DataCompleteSyncNFTCountrySupportCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
