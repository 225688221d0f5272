using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.MMOSaveData;

namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    /// <summary>
    /// Class of a single item includes a app information with app's title and app's icon
    /// </summary>
    public class MVPresetLayoutItemData
    {
        //
        // layout data
        //
        public int appCount { get => itemDataList.Count; }

        //
        // layout data (v2020, v2021)
        //
        public MMOStyle style = MMOStyle.NONE;
        // fixed (PresetServer)
        public string ItemGuideText = string.Empty;
        // fixed (PresetServer)
        public int LayoutId = -1;

        //
        // Item data List<MVPresetLayoutItem>
        //
        public List<MVPresetLayoutItem> itemDataList  { get; set; } = new List<MVPresetLayoutItem>();
    }
}
