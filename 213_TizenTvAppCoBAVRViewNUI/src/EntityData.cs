using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// An element's UI data, read from its UIJson (the setting components' preview data: title,
    /// subtitle, icons, whether it separates groups, and the extension's own fields).
    /// </summary>
    internal class UIData
    {
        public string title;
        public string subtitle;
        public string focused_icon;
        public string unfocused_icon;
        public string type;
        public bool item_separator;
        public JObject extension = new JObject();
    }

    /// <summary>A setting item of the pad: its entity, the current element's data and every element's.</summary>
    internal class EntityData
    {
        public Entity entity;
        public UIData currentData;
        public List<UIData> UiDataList;
        public int currentIndex;
        public int currentEntityIndex;
    }

    /// <summary>An entity the presentation was given and the parent it was added under.</summary>
    internal class EntityParentInfo
    {
        public Entity entity;
        public object parent;
    }

    internal static class EntityParse
    {
        /// <summary>Reads the element's UIJson into data; false when there is none or it is not an object.</summary>
        public static bool ParseElment(Element element, ref UIData data)
        {
            if (string.IsNullOrEmpty(element?.UIJson))
            {
                return false;
            }
            try
            {
                data = JsonConvert.DeserializeObject<UIData>(element.UIJson) ?? data;
                data.extension ??= new JObject();
                return true;
            }
            catch (Exception e)
            {
                CommLogger.Error("UIJson error: " + e.Message);
                return false;
            }
        }
    }

    /// <summary>What each setting item looked like when last given (its UIJson, visibility and element count).</summary>
    internal class LastTimeItem
    {
        public string UiJson;
        public bool Visible;
        public int ElementsCount;
        public bool isAdd;

        private static readonly Dictionary<string, LastTimeItem> items = new Dictionary<string, LastTimeItem>();

        public static LastTimeItem Instance { get; } = new LastTimeItem();

        public void OnSet(string id, string uiJson, bool visible, int elementsCount, bool isAdd)
        {
            items[id] = new LastTimeItem { UiJson = uiJson, Visible = visible, ElementsCount = elementsCount, isAdd = isAdd };
        }

        public LastTimeItem OnGet(string id) => id != null && items.TryGetValue(id, out LastTimeItem item) ? item : null;
    }

    /// <summary>The group of the setting list each item was put in.</summary>
    internal class GroupDictionary
    {
        private readonly Dictionary<string, int> groups = new Dictionary<string, int>();

        public static GroupDictionary Instance { get; } = new GroupDictionary();

        public void OnCreate(string id, int group) => groups[id] = group;

        public int OnGetGroupIndex(string id) => groups.TryGetValue(id, out int group) ? group : ResourceDef.EditableGroup;
    }
}
