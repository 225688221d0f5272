/*
 * Looks up the quick editor's texts on every read of a property, so a change of Culture shows on
 * the next read without anything being rebuilt.
 */
using System.Globalization;
using System.Resources;

namespace Tizen.Tv.App.FirstScreen.HotelQuickSetting.Text
{
    /// <summary>
    /// The quick editor's own texts, by id, from its text resource
    /// (Tizen.Tv.App.FirstScreen.HotelQuickSetting.Text.Resources) in the culture set.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// Made on the first read of any text and kept for every later one; it reads from this
        /// assembly's embedded resources.
        /// </summary>
        internal static ResourceManager ResourceManager
            => resourceMan ??= new ResourceManager("Tizen.Tv.App.FirstScreen.HotelQuickSetting.Text.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Left null, lookups use the calling thread's current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Tries the set culture, then its parent cultures, then the neutral resource; an id found
        /// in none of them gives null.
        /// </summary>
        private static string Get(string id) => ResourceManager.GetString(id, Culture);

        /// <summary>
        /// nameof makes each property's own name its id, so renaming the property renames the
        /// lookup too, and the two can't drift apart by a typo.
        /// </summary>
        internal static string COM_REMOVED_SUCCESSFULLY => Get(nameof(COM_REMOVED_SUCCESSFULLY));
        internal static string COM_SID_MOVE => Get(nameof(COM_SID_MOVE));
        internal static string COM_SID_RESET => Get(nameof(COM_SID_RESET));
        internal static string COM_TV_SID_SAVE => Get(nameof(COM_TV_SID_SAVE));
        internal static string TV_SID_ADD_ITEM => Get(nameof(TV_SID_ADD_ITEM));
        internal static string TV_SID_HOTEL_DISCARD => Get(nameof(TV_SID_HOTEL_DISCARD));
        internal static string TV_SID_HOTEL_EDIT_ITEMS_QUICK_SETTINGS_CHANGE => Get(nameof(TV_SID_HOTEL_EDIT_ITEMS_QUICK_SETTINGS_CHANGE));
        internal static string TV_SID_HOTEL_HOMEUI_ALL_ITEMS_BEEN_ADDED => Get(nameof(TV_SID_HOTEL_HOMEUI_ALL_ITEMS_BEEN_ADDED));
        internal static string TV_SID_HOTEL_HOMEUI_REPLACE_ITEM => Get(nameof(TV_SID_HOTEL_HOMEUI_REPLACE_ITEM));
        internal static string TV_SID_HOTEL_HOMEUI_SURE_WANT_TO_DISCARD_CHANGES => Get(nameof(TV_SID_HOTEL_HOMEUI_SURE_WANT_TO_DISCARD_CHANGES));
        internal static string TV_SID_HOTEL_HOMEUI_WANT_TO_REMOVE_THIS_ITEM => Get(nameof(TV_SID_HOTEL_HOMEUI_WANT_TO_REMOVE_THIS_ITEM));
        internal static string TV_SID_HOTEL_RESET_SCREEN_DEFAULT_SETTING => Get(nameof(TV_SID_HOTEL_RESET_SCREEN_DEFAULT_SETTING));
        internal static string TV_SID_HOTEL_RESET_SUCCESSFULLY => Get(nameof(TV_SID_HOTEL_RESET_SUCCESSFULLY));
        internal static string TV_SID_HOTEL_SAVED_SUCCESSFULLY => Get(nameof(TV_SID_HOTEL_SAVED_SUCCESSFULLY));
        internal static string TV_SID_MULTI_VIEW_NAME_KR_REMOTE => Get(nameof(TV_SID_MULTI_VIEW_NAME_KR_REMOTE));
        internal static string TV_SID_SETTINGS_INTELLIGNET_MODE => Get(nameof(TV_SID_SETTINGS_INTELLIGNET_MODE));
        internal static string UID_REMOVE => Get(nameof(UID_REMOVE));
    }
}
