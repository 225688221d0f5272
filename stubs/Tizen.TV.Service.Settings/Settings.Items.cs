// Stand-in for the TV's settings menu items as apps read them (Tizen.TV.Service.Settings.Settings):
// an item is named by its menu path; the run's settings give it:
//   settings.item.<path>.value=<v>            (GetItemValue; absent: false)
//   settings.item.<path>.enable=0|1           (GetItemEnable; default 1)
//   settings.item.<path>.visible=0|1          (GetItemPathVisible; default 1)
//   settings.item.<path>.datalist=<id>,<name>;<id>,<name>...   (GetItemDataList; default none)
//   settings.item.<path>.data.<id>.enable / .visible=0|1       (default 1 for an id in the list, else 0)
using System.Collections.Generic;
using StubHost;

namespace Tizen.TV.Service.Settings
{
    public static partial class Settings
    {
        static string Item(string path, string key) => Host.Setting("settings.item." + path + "." + key);

        static bool Flag(string path, string key, bool fallback)
        {
            var v = Item(path, key);
            return v == null ? fallback : v == "1" || v.ToLowerInvariant() == "true";
        }

        public static bool GetItemValue(string path, out string valueType, out string value)
        {
            value = Item(path, "value");
            valueType = value == null ? null : "string";
            value ??= "";
            return valueType != null;
        }

        public static bool GetItemEnable(string path, out bool enabled)
        {
            enabled = Flag(path, "enable", true);
            return true;
        }

        public static bool GetItemPathVisible(string path, out bool visible)
        {
            visible = Flag(path, "visible", true);
            return true;
        }

        /// <summary>The item's choices, each "id,name".</summary>
        public static bool GetItemDataList(string path, out List<string> dataList)
        {
            dataList = new List<string>();
            foreach (var entry in (Item(path, "datalist") ?? "").Split(';'))
            {
                if (entry.Trim().Length > 0)
                {
                    dataList.Add(entry.Trim());
                }
            }
            return true;
        }

        static bool HasData(string path, string dataId)
        {
            GetItemDataList(path, out var list);
            return list.Exists(e => e.Split(',')[0] == dataId);
        }

        public static bool GetItemDataListEnable(string path, string dataId, out bool enabled)
        {
            enabled = Flag(path, "data." + dataId + ".enable", HasData(path, dataId));
            return true;
        }

        public static bool GetItemDataListVisible(string path, string dataId, out bool visible)
        {
            visible = Flag(path, "data." + dataId + ".visible", HasData(path, dataId));
            return true;
        }
    }
}
