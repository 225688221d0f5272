/*
 * Plain data holder for one configuration setting: a title, shape and key, plus a list of items,
 * each with a name, info text, image path and color preset.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class ConfigSettingData
    {
        public string Title;
        public string Shape;
        public string Key;
        public List<ItemData> ItemDatas;
        public class ItemData
        {
            public string Name;
            public string InfoText;
            public string ImagePath;
            public string ColorPreset;
        }
    }
}
