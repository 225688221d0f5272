namespace Tizen.TV.Service.MyContents
{
    /// <summary>Names of the info icons on content tiles (common icons, or files of the app's resources).</summary>
    public static class MCCommonStrings
    {
        public const string ITEM_PLAY = "i_icon_thumbnailinfo_play";
        public const string ITEM_MUSIC = "i_icon_thumbnailinfo_music";
        public const string ITEM_360PHOTO = "i_icon_thumbnailinfo_360photo";
        public const string ITEM_360VIDEO = "i_icon_thumbnailinfo_360video";
        public const string CONTENTS_ICON_UNSUPPORTED_PHOTO = "contnets icon/mycontents_icon_unsupported_photo.svg";
        public const string CONTENTS_UNSUPPORTED_VIDEO = "contnets icon/mycontents_icon_unsupported_video.svg";
        public const string CONTENTS_UNSUPPORTED_MUSIC = "contnets icon/mycontents_icon_unsupported_music.svg";
        public const string ICON_THUMBNAIL_INFO_INCOMPLETE = "contnets icon/mycontents_icon_thumbnailinfo_incomplete.svg";
    }

    /// <summary>Path pieces: the separator, and the APK mark under the music player's images.</summary>
    public static class MCPath
    {
        public const string MC_SLASH = "/";
        public const string MC_TOP_RIGHT_APK_FILE_ICON = "default_thumb/i_icon_apk.svg";
    }

    /// <summary>Names of the events the views send each other (the same names as MCCommonDefine's EVENT_...).</summary>
    public static class MCEventId
    {
        public const string VIEW_UPDATE_EACH_THUMBNAIL_FOR_FIRST_LAUNCH = MCCommonDefine.EVENT_UPDATE_EACH_THUMB;
        public const string WIDGET_CLEAR_INFOR_PAGE = MCCommonDefine.EVENT_CLEAR_INFOR;
        public const string WIDGET_HIDE_PARTIAL_LOADING = MCCommonDefine.EVENT_HIDE_PARTIAL_LOADING;
    }

    /// <summary>The content types of a list request (MCCommonDefine.CONTENT_TYPE_...).</summary>
    public static class CSFContentType
    {
        public const string CONTENT_IMAGE = MCCommonDefine.CONTENT_TYPE_IMAGE;
        public const string CONTENT_VIDEO = MCCommonDefine.CONTENT_TYPE_VIDEO;
        public const string CONTENT_MUSIC = MCCommonDefine.CONTENT_TYPE_MUSIC;
        public const string CONTENT_PVR = MCCommonDefine.CONTENT_TYPE_PVR;
    }
}
