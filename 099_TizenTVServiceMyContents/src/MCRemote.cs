using System;
using Tizen.TV.FLUX;
using Tizen.TV.Network.TVConnection;
namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Set of options for a content request; which fields are read depends on the request that is
    /// sent.
    /// </summary>
    public struct MCRequestOption
    {
        public string param_source_name;
        public string param_scan_path;
        public string param_content_type;
        public string param_sort_category;
        public string param_prepare_data;
        public bool param_is_uhd;
        public string param_folder_id;
        public bool param_selected;
        public string param_type;
        public bool in_folder;
        public string thumbnailBase;
        public int param_event;
        public int param_agent;
        public string param_model_name;
        public int param_bus_value;
        public int param_device_value;
        public string param_playlist_name;
        public bool param_is_only_playlist;
        public bool param_is_partial;
        public bool partialUpdate;
    };

    public struct VconfParam
    {
        public string shuffleMode;
        public string repeatMode;
    }

    /// <summary>
    /// Play information for the app named here; need_update marks whether the stored value has to
    /// be refreshed.
    /// </summary>
    public struct VconfPlayInfoParam
    {
        public string app_name;
        public string media_id;
        public bool need_update;
    }

    public delegate void DataReadyDelegate(object eventType);

    public delegate void DeviceConnect(MCDeviceModel device);

    public delegate void DeviceDisConnect(MCDeviceModel device);

    public delegate void DeviceUpdate(MCDeviceModel device);

    /// <summary>
    /// Reports which group and index gained focus in the device list, together with the view that
    /// holds it.
    /// </summary>
    public delegate void DeviceListFocusChange(int group, int index, object view);

    public delegate void GridViewFocusChange(int group, int index);


    /// <summary>
    /// DMR Notify Current Time Position Structure, DMR does
    /// </summary>
    /// <param name="dmrPairId" >DMR Pair ID </param>
    /// <param name="name" > MyContents Library </param>
    /// <param name="timePosition" > Play Time Position </param>
    public struct DmrNotifyCurParam
    {
        public string dmrPairId;
        public string name;
        public int timePosition;
    }


    /// <summary>
    /// DMR Notify Duration Structure, DMR does
    /// </summary>
    /// <param name="dmrPairId" > DMR Pair ID </param >
    /// <param name="name" > MyContents Library </param >
    /// <param name="itemDuration" > Item Play Duration </param >
    public struct DmrNotifyDurParam
    {
        public string dmrPairId;
        public string name;
        public int itemDuration;
    }

    /// <summary>
    /// DMR Notify Stop State Structure, DMR does
    /// </summary>
    /// <param name="dmrPairId" > DMR Pair ID </param >
    /// <param name="name" > MyContents Library </param >
    /// <param name="playingState" > Playing State </param >
    /// <param name="stoppedReason" > Stopped State </param >
    public struct DmrNotifyStopParam
    {
        public string dmrPairId;
        public string name;
        public int playingState;
        /// <summary>
        /// The reason code for the stop, given as a number.
        /// </summary>
        public int stoppedReason;
    }

    /// <summary>
    /// Reqeust Thumbnail Image Structure, App does
    /// </summary>
    /// <param name="origin_path"> Original Content Path</param>
    /// <param name="save_path"> Save Thumnail Path </param>
    /// <param name="media_type"> Media Type </param>
    /// <param name="source_type"> Source Type </param>
    /// <param name="thumb_width"> Thumnail Width </param>
    /// <param name="thumb_height"> Thumnail Height </param>
    /// <param name="orientation"> Thumbnail Orientation </param>
    /// <param name="used_cache"> Used 6x4 Cache Server </param>
    /// <param name="video_frame_count"> Video Frame Count </param>
    /// <param name="thumb_user_data"> Thumbnail UserData </param>
    /// <param name="thumb_type"> Thumbnail Cache Type </param>
    public struct RequestThumbParam
    {
        /// <summary>
        /// Every param_ name matches a tag above without the param_ part.
        /// </summary>
        public string param_origin_path;
        public string param_save_path;
        public int param_media_type;
        public int param_source_type;
        public int param_thumb_width;
        public int param_thumb_height;

        public int param_orientation;
        public int param_used_cache;
        public int param_video_frame_count;
        public int param_thumb_user_data;
        public int param_thumb_type;
    }

    /// <summary>
    /// Request Folder Thumbnail Image Structure, App does 
    /// </summary>
    /// <param name="folder_thumb_path"> Folder Thumbnail Path</param>
    /// <param name="folder_thumb_content_type"> Content Type</param>
    /// <param name="folder_thumb_request_num"> Request Number</param>
    /// <param name="folder_thumb_target_width"> Folder Thumbnail Width</param>
    /// <param name="folder_thumb_target_height"> Folder Thumbnail Height </param>
    /// <param name="folder_thumb_user_data"> User Data</param>
    public struct RequestFolderThumbParam
    {
        public string param_folder_thumb_path;
        public string param_folder_thumb_content_type;
        public int param_folder_thumb_request_num;
        public int param_folder_thumb_target_width;
        public int param_folder_thumb_target_height;
        public int param_folder_thumb_user_data;
    }
}
