namespace Tizen.TV.Service.MyContents
{
    public static partial class MCCommonDefine
    {
        /// <summary>
        /// The kind of a content service entry, as its MEDIA_TYPE number gives it (the numbers of
        /// the service's MediaType).
        /// </summary>
        public enum AVContainerType
        {
            MC_CONTAINER_INVALID_TYPE = 0,
            MC_CONTAINER_FOLDER_TYPE = 1,
            MC_CONTAINER_IMAGE_TYPE = 2,
            MC_CONTAINER_VIDEO_TYPE = 3,
            MC_CONTAINER_AUDIO_TYPE = 4,
            MC_CONTAINER_MUSIC_TYPE = 5,
            MC_CONTAINER_PVR_TYPE = 6,
            MC_CONTAINER_DEVICE_TYPE = 7,
            MC_CONTAINER_UNKNOWN_TYPE = 8,
            MC_CONTAINER_GROUP_TYPE = 9,
            MC_CONTAINER_UHD_VIDEO_TYPE = 10,
            MC_CONTAINER_SCSA_TYPE = 11,
            MC_CONTAINER_KEEP_SEARCHVIEWSTATE_TYPE = 12,
            MC_CONTAINER_UPFOLDER_TYPE = 13,
            MC_CONTAINER_EMPTY_TYPE = 14,
            MC_CONTAINER_360PHOTO_TYPE = 15,
            MC_CONTAINER_360VIDEO_TYPE = 16,
            MC_CONTAINER_ALL_MEDIALIST_TYPE = 17,
            MC_CONTAINER_APK_TYPE = 18,
            MC_CONTAINER_DOC_TYPE = 19,
        }

        /// <summary>
        /// The message boxes under the names the edit and mouse code give them (the MsgBoxType
        /// numbers): delete the selection, storage full, the version/log box.
        /// </summary>
        public enum MessageBoxType
        {
            DELETE_SELECTED = MsgBoxType.eMsgBoxTypeDelSelectedItems,
            LOG_MSG = MsgBoxType.eMsgBoxTypeMycontentVersion,
            SYSTEM_SIZE_FULL = MsgBoxType.eMsgBoxTypeStorageIsNotEnough,
        }

        /// <summary>
        /// Where a delete was started, as the delete box's "delType" carries it: from the long
        /// press menu (DelType.DelFromLongPress) or from the option menu's multi-select
        /// (DelType.DelFromOption, which leaves multi-select after the delete).
        /// </summary>
        public enum TriggerDeleteType
        {
            TRI_DEL_TYPE_LONGPRESS_DEL = DelType.DelFromLongPress,
            TRI_DEL_TYPE_DEL_ALL = DelType.DelFromOption,
        }

        /// <summary>
        /// Grid kinds other than the content views; this app has none, so its one "see all" kind
        /// is a view type no grid has.
        /// </summary>
        public static class GridType
        {
            public const ContentViewType GRID_TYPE_SEE_ALL = (ContentViewType)(-1);
        }

        /// <summary>Depth of the folder path stack: the device's root, one folder in.</summary>
        public const int s_PATH_ROOT = 0;
        public const int s_PATH_CHILD = 1;

        /// <summary>The list request's content type for everything (folders included).</summary>
        public const string CONTENT_FOLDER = CONTENT_TYPE_FOLDER;

        /// <summary>Thumbnail sub-folders of the photo and recording views.</summary>
        public const string PHOTO = "Photo";
        public const string RECORD = "Record";

        /// <summary>The document viewer app, as the app store knows it.</summary>
        public const string APK_PKG_WPS_DANGBEI = APP_ID_WPS;

        /// <summary>The key of the app list in the app store's search answer.</summary>
        public const string DANGBEI_STOE_SEARCH_KEY = "list";
    }

    /// <summary>How a delete was started when neither menu started it (the multi-select edit view has left already).</summary>
    public enum DeleteTypes
    {
        NONE = -1,
    }
}
