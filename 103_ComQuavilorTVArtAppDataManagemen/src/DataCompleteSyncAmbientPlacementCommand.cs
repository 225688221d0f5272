/*
 * Stores the category list from a placement response in the database. Recently viewed art is
 * turned on for every lifestyle type except Frame.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncAmbientPlacementCommand : CommandBase
    {
        private AmbientServerGetPlacement placementData;

        internal DataCompleteSyncAmbientPlacementCommand(AmbientServerGetPlacement placementData)
        {
            this.placementData = placementData;
        }

        public override void Execute()
        {
            ArtLog.E("DataCompleteSyncAmbientPlacementCommand Execute+");

            var categories = placementData.CategoryList;

            // Frame gives false, and any other lifestyle type gives true.
            var hasRecentlyArt = SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame;
            DBControl.Instance.UpdateCategory(categories, "", hasRecentlyArt, false);
        }

        public override string ToString()
        {
            return "DataCompleteSyncAmbientPlacementCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
