/*
 * Supplies the child ids for the recent layer. At most one recent-tile id is returned, built from
 * the name of the single recent saved entry. An empty array is returned when there is no recent
 * data, and GetItems always reports success.
 */
namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Tizen.TV.ScreenOnScreen.MMOSaveData;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;

    public class CompMultiScreenRecentLayerList : ComponentCache
    {
        public CompMultiScreenRecentLayerList()
        {
        }

        public override bool GetItems(out string[] items)
        {
            items = GetRecentTiles();
            return true;
        }

        private string[] GetRecentTiles()
        {
            FSLogger.Error("[MVP] GetRecentTiles");
            List<string> tiles = new List<string>();

            MMOSaveData ret = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MMODataControl>.GetInstance().GetRecentData();
            // The tile's instance id is the saved entry's name, so that tile can look up its data
            // by that name.
            if (ret != null)
                tiles.Add(Component.ComponentID(CompMultiScreenRecentTile.CLASS_ID, ret.name));

            foreach (string str in tiles)
            {
                FSLogger.Error("[MVP] " + str);
            }

            return tiles.ToArray();
        }
    }
}
