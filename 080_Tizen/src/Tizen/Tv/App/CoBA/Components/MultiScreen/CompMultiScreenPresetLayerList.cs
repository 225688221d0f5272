/*
 * Supplies the layer's child component IDs from the shared preset data: one fixed leading entry
 * followed by one preset tile ID per preset, or an empty array when no data list exists. GetItems
 * returns true in both cases.
 */
using CompMultiScreen.CompMultiScreen.Control;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class CompMultiScreenPresetLayerList : ComponentCache
    {

        public CompMultiScreenPresetLayerList()
        {

        }

        public override bool GetItems(out string[] items)
        {
            items = GetPresetTiles();
            return true;
        }

        private string[] GetPresetTiles()
        {
            FSLogger.Error("[MVP] GetPresetTiles");
            var list = Singleton<MVPresetDataControl>.GetInstance().GetDataList();
            string[] items = new string[0];
            int index = 0;
            if (list != null)
            {
                // The array holds one slot more than the list for the fixed first entry; for
                // example, 3 presets give 4 IDs, with the fixed one at index 0 and the tiles at 1
                // to 3.
                items = new string[list.Count+1];
                items[index++] = "d/multiscreen.mled.multihdmi";
                foreach (MVPresetDataControl.PresetData.Rsp.Presets data in list)
                {
                    items[index++] = Component.ComponentID(CompMultiScreenPresetTile.CLASS_ID, data.id);
                }
            }
            else{
                FSLogger.Error("[MVP] DataList is null");
                items = new string[0];
            }
            return items;
        }
    }
}
