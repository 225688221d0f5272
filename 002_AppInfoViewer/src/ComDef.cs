namespace AppInfoViewer
{
    /// <summary>The names the viewer reads: its log tag, the upgrader's package and files, vconf keys.</summary>
    static class ComDef
    {
        public const string LOG_TAG = "AppInfoViewer";

        /// <summary>The built-in app upgrader, whose run the info area follows.</summary>
        public const string UPGRADER_PACKAGE_ID = "com.quavilor.tizen.app-upgrader";

        /// <summary>The folder where the upgrader writes the id of the app it downloads, and that file.</summary>
        public const string INFO_FOLDER_PATH = "/tmp/";
        public const string DOWNLOADING_INFO_NAME = "app-upgrader-downloading";

        public const string VCONF_SERVER_UPGRADE_ENABLED = "db/app-upgrader/server_upgrade_enabled";
        public const string VCONF_WAS_APP_SYNC_GROUP_LIST_READY_KEY = "memory/was/app_group_list_ready";
        public const string VCONF_TIZEN_API_VERSION = "db/dotnet/tizen_api_version";

        public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
    }
}
