using System.Collections.Generic;

namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    /// <summary>
    /// Class of a set of list itmes
    /// </summary>
    public class MVPresetLayoutData
    {
        //
        // param  (PresetServer)
        //
        public int itemCount { get => MVPresetLayoutItems.Count; }

        // Data(PresetServer.title)
        public string Title = string.Empty;
        // Data(PresetServer.guide)
        public string GuideText = string.Empty;

        //
        // Item data (PresetServer.Body(userdata)
        //
        public List<MVPresetLayoutItemData> MVPresetLayoutItems  { get; set; } = new List<MVPresetLayoutItemData>();
    }

}
