/*
 * Serves the app's translated texts: each property looks up its text id through one shared
 * ResourceManager, in the culture held by Culture.
 */
using System.Globalization;
using System.Resources;

namespace NotificationAppTextResources
{
    /// <summary>
    /// The app's translatable texts, by text id, in the culture Culture names.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Stays null until ResourceManager is first read. All later reads share the instance
        /// created then.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Looks up the base name "NotificationAppTextResources.Resources" in the assembly that
        /// holds this class, so the resource file must be compiled into that same assembly under
        /// that name.
        /// </summary>
        public static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("NotificationAppTextResources.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// When this is null, ResourceManager.GetString uses the current UI culture of the thread.
        /// Setting it changes the result of every text property from the next read on.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Every property runs a fresh lookup on each read, so no text is cached here. An id that
        /// is missing from every culture yields null.
        /// </summary>
        public static string COM_SID_CLOSE => ResourceManager.GetString("COM_SID_CLOSE", Culture);
        public static string COM_SID_DELETE_ALL => ResourceManager.GetString("COM_SID_DELETE_ALL", Culture);
        public static string COM_SID_OFF => ResourceManager.GetString("COM_SID_OFF", Culture);
        public static string COM_SID_ON => ResourceManager.GetString("COM_SID_ON", Culture);
        public static string COM_SID_POPUP_WIDGET_SHOW_GUIDE => ResourceManager.GetString("COM_SID_POPUP_WIDGET_SHOW_GUIDE", Culture);
        public static string COM_SID_SETTINGS => ResourceManager.GetString("COM_SID_SETTINGS", Culture);
        public static string COM_SID_VOICE_NOTIFICATION => ResourceManager.GetString("COM_SID_VOICE_NOTIFICATION", Culture);
        public static string TV_SID_CMS_NOTIFICATION => ResourceManager.GetString("TV_SID_CMS_NOTIFICATION", Culture);
        public static string TV_SID_NOTIFI_NEW_NOTI => ResourceManager.GetString("TV_SID_NOTIFI_NEW_NOTI", Culture);
    }
}
