/*
 * Holds one shared setting: the application id of the multiscreen app.
 */
namespace ViewPluginMVIcon.Utils
{
    class Config
    {
        public static string MULTISCREEN_APPID = "com.quavilor.tv.multiscreen";
    }
}
