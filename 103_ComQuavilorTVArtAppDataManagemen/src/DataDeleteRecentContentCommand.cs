/*
 * Removes the recent items with the given IDs from the database in one call. The list is passed on
 * as received, with no null or empty check here.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataDeleteRecentContentCommand : CommandBase
    {
        private readonly List<string> deletedIDList;

        internal DataDeleteRecentContentCommand(List<string> deletedIDList)
        {
            this.deletedIDList = deletedIDList;
        }

        public override void Execute()
        {
            ArtLog.E($"+");
            DBControl.Instance.DeleteRecentItems(deletedIDList);
            ArtLog.E($"-");
        }

        public override string ToString()
        {
            return "DataDeleteRecentContentCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
