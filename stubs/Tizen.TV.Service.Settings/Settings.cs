// Stand-in for the TV's settings service (Tizen.TV.Service.Settings.Settings): the menu items an
// app disables while it is shown, kept by app name; each change prints `settings: <app> disables
// a,b,c` or `settings: <app> enables all`.
using System.Collections.Generic;
using StubHost;

namespace Tizen.TV.Service.Settings
{
    public static partial class Settings
    {
        static readonly Dictionary<string, List<string>> disabled = new Dictionary<string, List<string>>();

        /// <summary>Disables one item for the app.</summary>
        public static void DisableItem(string item, string appName) => DisableItemsByList(new[] { item }, 1, appName);

        /// <summary>Disables the first <paramref name="count"/> items of the list for the app.</summary>
        public static void DisableItemsByList(string[] items, int count, string appName)
        {
            var list = new List<string>();
            for (int i = 0; items != null && i < count && i < items.Length; i++)
            {
                list.Add(items[i]);
            }
            lock (disabled)
            {
                if (!disabled.TryGetValue(appName ?? "", out var kept))
                {
                    disabled[appName ?? ""] = kept = new List<string>();
                }
                kept.AddRange(list);
            }
            Host.Print("settings", appName + " disables " + string.Join(",", list));
        }

        /// <summary>Enables one item the app disabled.</summary>
        public static void EnableItem(string item, string appName)
        {
            lock (disabled)
            {
                if (disabled.TryGetValue(appName ?? "", out var kept))
                {
                    kept.Remove(item);
                }
            }
            Host.Print("settings", appName + " enables " + item);
        }

        /// <summary>Enables again every item the app disabled.</summary>
        public static void RemoveDisabledItemsByAppname(string appName)
        {
            lock (disabled)
            {
                disabled.Remove(appName ?? "");
            }
            Host.Print("settings", appName + " enables all");
        }
    }
}
