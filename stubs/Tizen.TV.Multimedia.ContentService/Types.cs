// Stand-in for the TV's content service (Tizen.TV.Multimedia.ContentService): its result codes,
// event numbers, media types, handles, parameter records and callback shapes, as the callers use
// them. The service's list, storage, thumbnail and share parts are in the files beside this one.
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum ErrorCode
    {
        None = 0,
        InvalidParameter = -1,
        InvalidOperation = -2,
        NotConnected = -3,
        NoData = -4,
    }

    /// <summary>What a list, share or thumbnail callback reports, numbered as the service does.</summary>
    public enum EventType
    {
        SEF_CSF_EVENT_REQUEST_LIST_SUCCESS = 0,
        SEF_CSF_EVENT_REQUEST_LIST_ERROR = 1,
        SEF_CSF_EVENT_REQUEST_LIST_CANCEL = 2,
        SEF_CSF_EVENT_PARTIAL_UPDATE = 3,
        SEF_CSF_EVENT_GET_UHD_META_SUCCESS = 4,
        SEF_CSF_EVENT_SHARE_FAIL = 14,
        SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED = 18,
        SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED = 19,
        SEF_CSF_EVENT_SHARE_FILE_UPDATE = 20,
    }

    /// <summary>An item's kind, the number each item's MEDIA_TYPE holds.</summary>
    public enum MediaType
    {
        Invalid = 0,
        Folder = 1,
        Image = 2,
        Video = 3,
        Audio = 4,
        Music = 5,
        Record = 6,
        Device = 7,
        Unknown = 8,
        Group = 9,
        Uhd = 10,
        Scsa = 11,
        KeepSearchViewState = 12,
        UpFolder = 13,
        Empty = 14,
        ImageFisheye = 15,
        VideoFisheye = 16,
        AllMediaList = 17,
        Apk = 18,
        Doc = 19,
        M3u = 20,
    }

    /// <summary>The media kind a thumbnail request names.</summary>
    public enum ItemMediaType
    {
        MEDIA_TYPE_NONE = 0,
        MEDIA_TYPE_IMAGE = 1,
        MEDIA_TYPE_VIDEO = 2,
        MEDIA_TYPE_MUSIC = 3,
        MEDIA_TYPE_PVR = 4,
        MEDIA_TYPE_SCSA = 5,
    }

    public enum Orientation
    {
        Rotate0 = 0,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3,
    }

    /// <summary>The source a thumbnail request comes from (the service's source ids).</summary>
    public enum ExtendDevType
    {
        None = 0,
        PvrUsb = 100,
        Hdd = 101,
        Usb = 102,
        Ptp = 103,
        Dlna = 104,
    }

    /// <summary>Which entries a page of the list holds.</summary>
    public enum PageStyle
    {
        PAGE_STYLE_ONEDEPTH = 0,
        PAGE_STYLE_ONEDEPTH_WITHFOLDER = 1,
        PAGE_STYLE_ONEDEPTH_WITH_TOPFOLDER_WITHFOLDER = 2,
        PAGE_STYLE_GROUP = 3,
        PAGE_STYLE_GROUP_WITH_FOLDER = 4,
        PAGE_STYLE_GROUP_WITH_TOPFOLDER_WITHFOLDER = 5,
        PAGE_STYLE_SELECTED = 6,
    }

    public enum PageOrder
    {
        PAGE_ORDER_ASC = 0,
        PAGE_ORDER_DESC = 1,
    }

    public enum ThumbnailResultType
    {
        EV_CSF_ERROR_NONE = 0,
        EV_CSF_REQUEST_THUMBNAIL_SUCCESS = 1,
        EV_CSF_REQUEST_THUMBNAIL_FAIL = 2,
        EV_CSF_REQUEST_FOLDER_THUMB_SUCCESS = 3,
    }

    public enum StorageDeviceType
    {
        ExternalDevice = 0,
        Ptp = 1,
        Dlna = 2,
        // The names the art app uses: a USB storage is an external device; the TV's memory card.
        Usb = ExternalDevice,
        Mmc = 3,
    }

    /// <summary>A storage's class: 1 is a camera (PTP), 0 a mass storage.</summary>
    public enum StorageClass
    {
        MassStorage = 0,
        Ptp = 1,
        Dlna = 2,
    }

    public enum StorageEvent
    {
        Added = 1,
        Removed = 2,
    }

    public enum AsfServiceConnectorState
    {
        Disconnected = 0,
        Connected = 1,
    }

    /// <summary>What the agent does with the app while a batch job runs.</summary>
    public enum Navigation
    {
        None = 0,
        KillProcess = 1,
    }

    public enum ProcessorType
    {
        Delete = 0,
        Copy = 1,
        Move = 2,
    }

    public enum DevType
    {
        None = 0,
        Hdd = 1,
        Usb = 2,
    }

    public enum StopType
    {
        Cancel = 0,
        Suspend = 1,
    }

    public struct AgentHandle
    {
        public IntPtr Handle;
        public static explicit operator AgentHandle(IntPtr p) => new AgentHandle { Handle = p };
        public static explicit operator IntPtr(AgentHandle h) => h.Handle;
    }

    public struct ShareHandle
    {
        public IntPtr Handle;
        public static explicit operator ShareHandle(IntPtr p) => new ShareHandle { Handle = p };
        public static explicit operator IntPtr(ShareHandle h) => h.Handle;
    }

    public struct FolderThumbHandle
    {
        public IntPtr Handle;
        public static explicit operator FolderThumbHandle(IntPtr p) => new FolderThumbHandle { Handle = p };
        public static explicit operator IntPtr(FolderThumbHandle h) => h.Handle;
    }

    /// <summary>One storage as an event hands it over: its index in the service's device table.</summary>
    public struct StorageHandle
    {
        public IntPtr Handle;
    }

    /// <summary>Progress of a batch job, as the share callback's pointer points at it.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ShareStatusInfo
    {
        public ulong ulTotalFileCount;
        public ulong ulDoneFileCount;
        [MarshalAs(UnmanagedType.LPStr)]
        public string strCurrentFileName;
        public long llCurFileSize;
        public long llSuccessFileSize;
        public long llProgressedFileSize;
        public long llTotalFileSize;
    }

    /// <summary>A list request.</summary>
    public class GeneralParam
    {
        public string SourceName { get; set; }
        public string ModelName { get; set; }
        public string ScanPath { get; set; }
        public string ContentType { get; set; }
        public string SortCategory { get; set; }
        public string Preparedata { get; set; }
        public bool IsUHDMeta { get; set; }
        public string FolderId { get; set; }
        public int BusValue { get; set; }
        public int DeviceValue { get; set; }
        public bool IsPartial { get; set; }
        /// <summary>JSON: param_media_extension_image/_video/_music/_pvr/_apk/_doc/... lists of extensions.</summary>
        public string Extension { get; set; }
    }

    public class PageParam
    {
        public int Mask { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public bool NeedPadding { get; set; }
        public int GroupIndex { get; set; }
        public PageOrder Order { get; set; }
    }

    public class ShareParam
    {
        public DevType SourceDevType { get; set; }
        public string DestDevPath { get; set; }
    }

    public class ShareUserDataParam
    {
        public ShareNetCompleteCB ShareCB { get; set; }
    }

    public class ThumbnailResult
    {
        public ThumbnailResultType Thumb_error_code { get; set; }
        public string[] Save_path { get; set; }
        public int UserData { get; set; }
    }

    public delegate bool ListCompleteCB(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, string szData);
    public delegate bool ShareNetCompleteCB(IntPtr pUserData, ShareHandle share, EventType eventtype, IntPtr pShareStatus);
    public delegate bool FolderThumbCB(IntPtr pUserData, FolderThumbHandle handle, string szData);
    public delegate bool RequestThumbnailCB(ThumbnailResult result);
    public delegate void StoragesNotificationCB(IntPtr userData, StorageEvent eventType, ref StorageHandle storages);
    public delegate void AsfServiceConnectorCB(AsfServiceConnectorState state, IntPtr userData);
}
