/*
 * Wraps the content-service calls of this app behind one shared instance and turns their results
 * into booleans, handles, plain values and LitJson objects. List requests, selection and the
 * delete or move batches run on a browser agent, while RequestListForMusic and
 * SetItemValueForMusic use a second music agent. Some reads (item count, page style, page index,
 * single items, the USB page) pick an agent through getAgent from MCAppStatus flags on every call.
 * The page, count and selection reads take their data from an agent after a list request has been
 * sent to it. DeleteItem and Send store the batch handle in shareHandle, and stopSend reads it, so
 * stopSend acts on the most recent batch. Thumbnail, folder-thumbnail and storage calls go
 * straight to their static APIs. Most failures are logged and reported as false, null, -1, 0 or an
 * empty string rather than thrown.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Multimedia.ContentService;

using LitJson;

namespace Tizen.TV.Service.MyContents
{
    public class MCSealWrap
    {
        /// <summary>
        /// Created once by the static initializer; the constructor is private, so GetInstance is
        /// the only way to reach the agents below.
        /// </summary>
        private static readonly MCSealWrap instance = new MCSealWrap();

        /// <summary>
        /// Browser agent used by requestList, requestSmartViewList, the per-type counts, the item
        /// pages, selection and the delete or move batches.
        /// </summary>
        private ContentAgent conAgent;

        /// <summary>
        /// Second agent for the music player; music requests and played-count writes go here, so
        /// they do not replace the list state held by conAgent.
        /// </summary>
        private ContentAgent conAgentforMP;

        /// <summary>
        /// Both agents are created up front and live as long as the singleton.
        /// </summary>
        private MCSealWrap()
        {
            MCLogger.E("SealWrap  new");
            conAgent = new ContentAgent();
            conAgentforMP = new ContentAgent();
        }

        /// <summary>
        /// Re-evaluated on every call: if any of the three MCAppStatus flags is true the music
        /// agent is returned, otherwise the browser agent. Because the flags can change between
        /// calls, a method that makes several agent calls should take the agent once into a local,
        /// as GetUsbContentItemList does.
        /// </summary>
        private ContentAgent getAgent()
        {
            if ((MCAppStatus.GetInstance().IsContentMusicPlayerExist) || (MCAppStatus.GetInstance().IsMusicPlayerAppExist) || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
            {
                MCLogger.E("music agent!");
                return conAgentforMP;
            }
            else
            {
                MCLogger.E("browser agent!");
                return conAgent;
            }
        }

        /// <summary>
        /// Starts as the zero handle and is overwritten through the out parameter of BatchProcess
        /// in DeleteItem and Send; stopSend passes whatever value is stored here, which is the zero
        /// handle if neither has run.
        /// </summary>
        private ShareHandle shareHandle = (ShareHandle)IntPtr.Zero;

        public static MCSealWrap GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Only the browser agent is disconnected here; the music agent is disconnected at the
        /// start of RequestListForMusic. A failure is only logged.
        /// </summary>
        public void DisconnectCsf()
        {
            ErrorCode errorCode = conAgent.Disconnect();
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error = " + errorCode);
            }
        }

        /// <summary>
        /// Sealed Content Service를 통해 스마트뷰 목록을 요청함
        /// </summary>
        public bool requestSmartViewList(MCRequestOption requestOption, ListCompleteCB cb)
        {
            // Copies seven fields from the options; ModelName, BusValue, DeviceValue, IsPartial
            // and Extension are not set, so they keep the GeneralParam defaults, unlike in
            // requestList. true means RequestList returned ErrorCode.None for cb and IntPtr.Zero
            // user data.
            MCLogger.E(" requestSmartViewList [" + requestOption.param_scan_path + "]");

            GeneralParam param = new GeneralParam();
            param.SourceName = requestOption.param_source_name;
            param.ScanPath = requestOption.param_scan_path;
            param.ContentType = requestOption.param_content_type;
            param.SortCategory = requestOption.param_sort_category;
            param.Preparedata = requestOption.param_prepare_data;
            param.IsUHDMeta = requestOption.param_is_uhd;
            param.FolderId = requestOption.param_folder_id;

            ErrorCode errorCode = conAgent.RequestList(param, cb, IntPtr.Zero);
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error = " + errorCode);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the extension JSON with only the music list filled; the filter variant depends on
        /// whether sourceName equals "SOURCE_MSC" exactly, which is case-sensitive, and a null
        /// sourceName throws a NullReferenceException at the Equals call.
        /// </summary>
        private string addMusicExtension(string sourceName)
        {
            CSFJsonExtension extension = new CSFJsonExtension();

            extension.param_media_extension_music = new List<string>();
            string[] strExtensions = MCMimeType.GetInstance().GetMusicFilter(sourceName.Equals("SOURCE_MSC"));
            foreach (string ext in strExtensions)
            {
                extension.param_media_extension_music.Add(ext);
            }
            return JsonHelper.Convert2Json<CSFJsonExtension>(extension);
        }

        /// <summary>
        /// Fills eight extension lists in turn (image, apk, doc from the wps filter, music, video,
        /// uhd, scsa, pvr) by copying each MCMimeType filter array element by element, then
        /// serializes the whole object to one JSON string for GeneralParam.Extension.
        /// </summary>
        private string addExtension(string sourceName)
        {
            CSFJsonExtension extension = new CSFJsonExtension();

            extension.param_media_extension_image = new List<string>();
            string[] temp_photo = MCMimeType.GetInstance().GetPhotoFilter();
            foreach (string ext in temp_photo)
            {
                extension.param_media_extension_image.Add(ext);
            }

            MCLogger.I(" to add apk filter ");
            extension.param_media_extension_apk = new List<string>();
            string[] temp_apk = MCMimeType.GetInstance().GetApkFilter();
            foreach (string ext in temp_apk)
            {
                extension.param_media_extension_apk.Add(ext);
            }

            MCLogger.I(" to add wps filter ");
            extension.param_media_extension_doc = new List<string>();
            string[] temp_wps = MCMimeType.GetInstance().GetWpsFilter();
            foreach (string ext in temp_wps)
            {
                extension.param_media_extension_doc.Add(ext);
            }

            extension.param_media_extension_music = new List<string>();
            // Same "SOURCE_MSC" check as in addMusicExtension, so browsing and music requests use
            // the same music filter for a given source.
            string[] temp_music = MCMimeType.GetInstance().GetMusicFilter(sourceName.Equals("SOURCE_MSC"));
            foreach (string ext in temp_music)
            {
                extension.param_media_extension_music.Add(ext);
            }

            extension.param_media_extension_video = new List<string>();
            string[] temp_video = MCMimeType.GetInstance().GetVideoFilter();
            foreach (string ext in temp_video)
            {
                extension.param_media_extension_video.Add(ext);
            }

            extension.param_media_extension_uhd = new List<string>();
            string[] temp_uhd = MCMimeType.GetInstance().GetUhdFilter();
            foreach (string ext in temp_uhd)
            {
                extension.param_media_extension_uhd.Add(ext);
            }

            extension.param_media_extension_scsa = new List<string>();
            string[] temp_scsa = MCMimeType.GetInstance().GetSCSAFilter();
            foreach (string ext in temp_scsa)
            {
                extension.param_media_extension_scsa.Add(ext);
            }

            extension.param_media_extension_pvr = new List<string>();
            string[] temp_pvr = MCMimeType.GetInstance().GetPvrFilter();
            foreach (string ext in temp_pvr)
            {
                extension.param_media_extension_pvr.Add(ext);
            }

            return JsonHelper.Convert2Json<CSFJsonExtension>(extension);
        }

        /// <summary>
        /// Sealed Content Service를 통해 Content 목록을 요청함
        /// </summary>
        public bool requestList(MCRequestOption requestOption, ListCompleteCB cb)
        {
            MCLogger.E("SealWrap request ScanPath: [" + requestOption.param_scan_path + "]");

            // An empty or null scan path is only logged; the request is still built and sent with
            // that path.
            if (string.IsNullOrEmpty(requestOption.param_scan_path))
            {
                MCLogger.I("requestOption.param_scan_path is null");
            }

            GeneralParam param = new GeneralParam();
            param.SourceName = requestOption.param_source_name;
            param.ModelName = requestOption.param_model_name;
            param.ScanPath = requestOption.param_scan_path;
            param.ContentType = requestOption.param_content_type;
            param.SortCategory = requestOption.param_sort_category;
            param.Preparedata = requestOption.param_prepare_data;
            param.IsUHDMeta = requestOption.param_is_uhd;
            param.FolderId = requestOption.param_folder_id;
            param.BusValue = requestOption.param_bus_value;
            param.DeviceValue = requestOption.param_device_value;
            param.IsPartial = requestOption.param_is_partial;

            // Unlike the other two list requests, this one sends every media filter, so a single
            // browse can return images, documents, packages, music, video and recordings.
            param.Extension = addExtension(requestOption.param_source_name);

            ErrorCode errorCode = conAgent.RequestList(param, cb, IntPtr.Zero);
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error:" + errorCode);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on the music agent, so the browser list in conAgent stays as it was.
        /// </summary>
        public bool RequestListForMusic(MCRequestOption requestOption, ListCompleteCB cb)
        {
            MCLogger.E("  request list for musicplayer ScanPath:" + requestOption.param_scan_path);
            // The music agent is disconnected before each new request and the result is ignored,
            // so a failed disconnect does not stop the request.
            conAgentforMP.Disconnect();

            GeneralParam param = new GeneralParam();
            param.SourceName = requestOption.param_source_name;
            param.ScanPath = requestOption.param_scan_path;
            param.ContentType = requestOption.param_content_type;
            param.SortCategory = requestOption.param_sort_category;
            param.Preparedata = requestOption.param_prepare_data;
            param.IsUHDMeta = requestOption.param_is_uhd;

            // Partial loading is on only for the exact pair category "CATEGORY-FOLDER-TITLE" and
            // source "SOURCE_MSC"; for example "CATEGORY-FOLDER-TITLE" with "SOURCE_DLNA" gives
            // false. A null sort category throws here.
            if (requestOption.param_sort_category.Equals("CATEGORY-FOLDER-TITLE") && requestOption.param_source_name.Equals("SOURCE_MSC"))
            {
                MCLogger.E("partial is true !");
                param.IsPartial = true;
            }
            else
            {
                param.IsPartial = false;
            }

            param.Extension = addMusicExtension(requestOption.param_source_name);

            // The folder id is copied only for DLNA sources; for any other source FolderId keeps
            // its default. The == string comparison is null-safe, unlike the Equals calls above.
            if (requestOption.param_source_name == "SOURCE_DLNA")
            {
                param.FolderId = requestOption.param_folder_id;
            }

            ErrorCode errorCode = conAgentforMP.RequestList(param, cb, IntPtr.Zero);
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logs the whole request as JSON, then wraps the single save path in a list because the
        /// adapter takes a list of paths.
        /// </summary>
        public bool requestThumbnail(RequestThumbnailCB cb, RequestThumbParam param)
        {
            string strParam = JsonHelper.Convert2Json<RequestThumbParam>(param);
            MCLogger.E("request Thumbnail: [" + strParam + "]");

            List<string> path = new List<string>();
            path.Add(param.param_save_path);

            MCLogger.E("... param_thumb_width : [" + param.param_thumb_width + "], param_thumb_height: [" + param.param_thumb_height + "]");

            try
            {
                // The integer fields are cast to the adapter's enum types and the frame count is
                // narrowed to a byte; the orientation is fixed to Rotate0, and frame seek and the
                // 16-byte option are both off.
                ErrorCode errorCode = ThumbnailAdapter.RequestAsyncCheckJpeg(
                    param.param_origin_path,
                    (ItemMediaType)param.param_media_type,
                    Orientation.Rotate0, //flip_none
                    (ExtendDevType)param.param_source_type,
                    param.param_thumb_width,
                    param.param_thumb_height,
                    (byte)param.param_video_frame_count,
                    false, //need_FrameSeek
                    false, //need16byte
                    path, //save path
                    cb, //completecb
                    param.param_thumb_user_data);

                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error: " + errorCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("Request Async CheckJpeg exception error: " + ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Returns the handle produced by RequestFolderThumbnailPathV2, which
        /// cancelRequestFolderThumb later passes back; a non-None error code returns the zero
        /// handle.
        /// </summary>
        public FolderThumbHandle requestFolderThumb(FolderThumbCB cb, RequestFolderThumbParam param)
        {
            string strParam = JsonHelper.Convert2Json<RequestFolderThumbParam>(param);
            MCLogger.E("request Folder Thumb: [" + strParam + "]");

            FolderThumbHandle handle = (FolderThumbHandle)IntPtr.Zero;

            try
            {
                // The user data is passed as a raw pointer value one greater than
                // param_folder_thumb_user_data; for example user data 5 reaches the callback as
                // pointer value 6.
                IntPtr pCallBackData = new IntPtr(param.param_folder_thumb_user_data + 1);

                MCLogger.E("request start!");

                // The third argument is an empty string here and in the matching cancel call, and
                // the request handle comes back through the out parameter.
                ErrorCode errorCode = FolderThumbnail.RequestFolderThumbnailPathV2(
                    param.param_folder_thumb_path,
                    param.param_folder_thumb_content_type,
                    "",
                    param.param_folder_thumb_request_num,
                    cb,
                    pCallBackData,
                    out handle);

                MCLogger.E("request finish!");


                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error: " + errorCode);
                    return (FolderThumbHandle)IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                // After an exception, the handle as it stood when the call threw is returned,
                // which is the zero value set above unless the call had already assigned it.
                MCLogger.E(" request folder thumb exception error : [" + ex.Message + "]");
            }

            return handle;
        }

        /// <summary>
        /// Cancels the per-file thumbnail requests of ThumbnailAdapter only; folder thumbnail
        /// requests are cancelled one at a time through cancelRequestFolderThumb.
        /// </summary>
        public void CancelAllThumbnailRequest()
        {
            MCLogger.E("cancelAllThumbnailRequest");
            ErrorCode errorCode = ThumbnailAdapter.RequestCancelAll();
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
            }
        }

        public void cancelRequestFolderThumb(MCFolderRequestModel item)
        {
            MCLogger.E("");

            // Passes the same argument shape as requestFolderThumb (path, content type, empty
            // string, request count), with item.Handle in the handle position.
            ErrorCode errorCode = FolderThumbnail.CancelRequestFolderThumbnailPathV2(
                item.FolderPath,
                item.ContentType,
                "",
                item.Num,
                item.Handle);

            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
            }
        }

        /// <summary>
        /// Returns a JsonData with "count" and "storage_devices", where storage_devices is a string
        /// holding JSON array text rather than a nested array; two devices give "[{...},{...}]", so
        /// readers must parse it a second time. Sizes are stored as decimal strings and the class
        /// as its integer value.
        /// </summary>
        public JsonData GetUSBList()
        {
            MCLogger.E(" to get USB list");
            StorageList storageList = new StorageList(StorageDeviceType.ExternalDevice);
            int nItemCount = storageList.GetListCount();

            MCLogger.E("get USB list count: " + nItemCount);

            JsonData storageInfo = new JsonData();
            storageInfo["count"] = nItemCount;

            List<string> devicesList = new List<string>();
            for (int i = 0; i < nItemCount; i++)
            {
                JsonData deviceInfo = new JsonData();
                // Each item is read from the open list by position and disposed right after its
                // fields are copied; the list itself is disposed only after the loop, because the
                // items are created from it.
                StorageItem storageItem = new StorageItem(storageList, i);

                if (storageItem != null)
                {
                    deviceInfo["storage_id"] = storageItem.Id;
                    deviceInfo["storage_name"] = storageItem.Name;
                    deviceInfo["storage_availablesize"] = storageItem.AvailableSize.ToString();
                    deviceInfo["storage_totalsize"] = storageItem.TotalSize.ToString();
                    deviceInfo["storage_mountpath"] = storageItem.MountPath;
                    deviceInfo["storage_serialnumber"] = storageItem.SerialNumber;
                    deviceInfo["storage_vendor"] = storageItem.Vendor;
                    deviceInfo["storage_index"] = storageItem.Index;
                    deviceInfo["storage_address"] = storageItem.Address;
                    deviceInfo["storage_bus"] = storageItem.Bus;
                    deviceInfo["storage_class"] = (int)storageItem.Class;

                    MCLogger.E("get USB list device info: " + deviceInfo.ToString());

                    // Each device becomes its own JSON text, and the texts are then joined with
                    // commas into the array string below.
                    devicesList.Add(deviceInfo.ToJson());

                    storageItem.Dispose();
                }

            }

            // The device string is built once after the loop, so with no devices
            // storage_devices is an empty array.
            string strDevices = string.Join(",", devicesList.ToArray());
            strDevices = "[" + strDevices + "]";
            storageInfo["storage_devices"] = strDevices;

            storageList.Dispose();

            return storageInfo;
        }

        /// <summary>
        /// Builds the same JSON shape as GetUSBList, but for PTP devices.
        /// </summary>
        public JsonData GetPtpList()
        {
            MCLogger.E("to get ptp list start");

            StorageList storageList = new StorageList(StorageDeviceType.Ptp);

            MCLogger.E("to get ptp list end");

            if (storageList == null)
            {
                MCLogger.E("to get ptp list fail");
                return null;
            }

            int nItemCount = 0;
            // An exception while counting is only logged; the count then stays 0, so the result is
            // count 0 with storage_devices "[]" instead of an error.
            try
            {
                nItemCount = storageList.GetListCount();
            }
            catch (Exception ex)
            {
                MCLogger.E("GetPtpList error: " + ex.Message);
            }

            MCLogger.E("get ptp list count: " + nItemCount);

            JsonData storageInfo = new JsonData();
            storageInfo["count"] = nItemCount;

            List<string> devicesList = new List<string>();
            for (int i = 0; i < nItemCount; i++)
            {
                JsonData deviceInfo = new JsonData();
                StorageItem storageItem = new StorageItem(storageList, i);

                if (storageItem != null)
                {
                    deviceInfo["storage_id"] = storageItem.Id;
                    deviceInfo["storage_name"] = storageItem.Name;
                    deviceInfo["storage_availablesize"] = storageItem.AvailableSize.ToString();
                    deviceInfo["storage_totalsize"] = storageItem.TotalSize.ToString();
                    deviceInfo["storage_mountpath"] = storageItem.MountPath;
                    deviceInfo["storage_serialnumber"] = storageItem.SerialNumber;
                    deviceInfo["storage_vendor"] = storageItem.Vendor;
                    deviceInfo["storage_index"] = storageItem.Index;
                    deviceInfo["storage_address"] = storageItem.Address;
                    deviceInfo["storage_bus"] = storageItem.Bus;
                    deviceInfo["storage_class"] = (int)storageItem.Class;

                    storageItem.Dispose();
                }

                // Here the device text is added outside the null check, so each index in the count
                // contributes one entry.
                devicesList.Add(deviceInfo.ToJson());
            }

            string strDevices = string.Join(",", devicesList.ToArray());
            MCLogger.E("s: [" + strDevices + "]");


            strDevices = "[" + strDevices + "]";
            storageInfo["storage_devices"] = strDevices;

            storageList.Dispose();

            return storageInfo;
        }

        /// <summary>
        /// Any error code from GetStorageID replaces the id with the literal "default", so callers
        /// get a string back in every case.
        /// </summary>
        public string GetUsbStorageId(string mountPath)
        {
            string id = "";
            ErrorCode err = ContentAgent.GetStorageID(mountPath, out id);
            if (err != ErrorCode.None) id = "default";

            return id;
        }

        /// <summary>
        /// Registers the DLNA storage callback with IntPtr.Zero user data; a failure is only
        /// logged. UnsetDeviceEvent removes it again.
        /// </summary>
        public void RegisterDlnaCallback(StoragesNotificationCB eventCb)
        {
            ErrorCode errorCode = StorageMgr.SetDlnaCallback(eventCb, IntPtr.Zero);
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
            }
        }

        /// <summary>
        /// false only when SetUsbCallBack returns an error code; an exception is logged and the
        /// method still returns true.
        /// </summary>
        public bool SetUSBEvent(StoragesNotificationCB eventCb)
        {
            MCLogger.E("Set USBEvent start ");
            try
            {
                ErrorCode errorCode = StorageMgr.SetUsbCallBack(eventCb, IntPtr.Zero);
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error: " + errorCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("Set USBEvent  exception error  : [" + ex.Message + "] ");
            }

            MCLogger.E("Set USBEvent end ");

            return true;
        }

        /// <summary>
        /// The USB callback is removed first; if that fails, the method returns false before the
        /// DLNA callback is touched. An exception also returns false.
        /// </summary>
        public bool UnsetDeviceEvent()
        {
            MCLogger.E("");
            try
            {
                ErrorCode errorCode = StorageMgr.UnsetUsbCallback();
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("unset usb callback error: " + errorCode);
                    return false;
                }
                errorCode = StorageMgr.UnsetDlnaCallback();
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("unset dlna callback errorCode: " + errorCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("unset device event exception : [" + ex.Message + "] ");
                return false;
            }

            MCLogger.E("unset device event end ");
            return true;
        }

        #region ContentSvcAgent

        /// <summary>
        /// Applies to whichever agent getAgent picks at this moment; error codes and exceptions are
        /// only logged.
        /// </summary>
        public void SetPageStyle(PageParam pagePara)
        {
            try
            {

                ErrorCode errorCode = getAgent().SetPageStyle(pagePara);
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error");
                }
            }
                
            catch (Exception ex)
            {
                MCLogger.E(" set page style exception error : [" + ex.Message +"]");
            }
        }

        /// <summary>
        /// "item_count_all" comes from GetItemCount, which uses getAgent and is capped at 8000,
        /// while every per-type count is read from conAgent.
        /// </summary>
        public JsonData GetEachCount()
        {
            JsonData itemCount = new JsonData();

            int imageCount = 0;
            int musicCount = 0;
            int videoCount = 0;
            int recordCount = 0;
            int scsaCount = 0;
            int m3uCount = 0;
            int uhdCount = 0;
            int groupCount = 0;
            int emptyCount = 0;
            int allCount = GetItemCount();

            int folderCount = 0;
            int upFolderCount = 0;
            int video360Count = 0;
            int image360Count = 0;
            
            // The || chain short-circuits, so the first type whose count fails ends the checks and
            // the method returns null; callers get all the counts or none.
            if (conAgent.GetItemCountByType(MediaType.Folder, out folderCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.Image, out imageCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.Video, out videoCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.Music, out musicCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.Record, out recordCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.Uhd, out uhdCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.Scsa, out scsaCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.M3u, out m3uCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.Group, out groupCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.Empty, out emptyCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.UpFolder, out upFolderCount) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.ImageFisheye, out image360Count) != ErrorCode.None
                || conAgent.GetItemCountByType(MediaType.VideoFisheye, out video360Count) != ErrorCode.None)
            {
                MCLogger.E("GetItemCount By Type faild.");
                return null;
            }

            itemCount["item_count_all"] = allCount;
            itemCount["item_count_folder"] = folderCount;
            itemCount["item_count_upfolder"] = upFolderCount;
            itemCount["item_count_image"] = imageCount;
            itemCount["item_count_music"] = musicCount;
            itemCount["item_count_video"] = videoCount;
            itemCount["item_count_record"] = recordCount;
            itemCount["item_count_scsa"] = scsaCount;
            itemCount["item_count_empty"] = emptyCount;
            itemCount["item_count_360video"] = video360Count;
            itemCount["item_count_360image"] = image360Count;

            itemCount["item_count_uhd"] = uhdCount;
            itemCount["item_count_group"] = groupCount;
            itemCount["item_count_m3u"] = m3uCount;

            return itemCount;
        }

        /// <summary>
        /// Caps the count at 8000: an agent count of 9500 returns 8000, while 120 returns 120.
        /// </summary>
        public int GetItemCount()
        {
            int count = 0;
            count = getAgent().ItemCount;

            MCLogger.E(string.Format("GetItemCount  count = [{0}]", count));

            if (count > 8000)
            {
                count = 8000;
            }
            return count;
        }


        /// <summary>
        /// Reads one page from conAgent. startIndex is the exclusive end of the loop, clamped to
        /// the item count: with 50 items, index 40 and count 20, the end is 50 and param_count is
        /// 10, so items 40 to 49 are read.
        /// </summary>
        public JsonData GetGroupItemList(int index, int count)
        {
            int itemCount = 0;
            int startIndex = 0;
            int countSelect = 0;

            itemCount = conAgent.ItemCount;
            if ((index + count) <= itemCount)
            {
                startIndex = (index + count);
                countSelect = count;
            }
            else
            {
                // If index is past the end, for example 60 with 50 items, param_count becomes -10,
                // the loop does not run and the list is "[]".
                startIndex = itemCount;
                countSelect = itemCount - index;
            }

            List<string> itemList = new List<string>();
            for (int i = index; i < startIndex; i++)
            {
                string itemValue = "";
                ErrorCode errorCode = conAgent.GetItem(i, out itemValue);
                // One failing GetItem drops the whole page and returns null; items that come back
                // null are skipped, so the list can hold fewer entries than param_count.
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error");
                    return null;
                }
                if (itemValue != null)
                {
                    itemList.Add(itemValue);
                }
            }

            JsonData itemData = new JsonData();
            itemData["param_index"] = index;
            itemData["param_count"] = countSelect;

            // Item Data Object Set
            string list = string.Join(",", itemList.ToArray());
            list = "[" + list + "]";

            // As with the storage lists, param_item_list is a string holding JSON array text built
            // from the raw item strings.
            itemData["param_item_list"] = list;
            return itemData;
        }

        /// <summary>
        /// Same range clamping, null return on error and array-string result as GetGroupItemList,
        /// also over conAgent.
        /// </summary>
        public JsonData GetContentItemList(int index, int count)
        {
            int itemCount = 0;
            int startIndex = 0;
            int countSelect = 0;

            itemCount  = conAgent.ItemCount;
            if ((index + count) <= itemCount)
            {
                startIndex = (index + count);
                countSelect = count;
            }
            else
            {
                startIndex = itemCount;
                countSelect = itemCount - index;
            }

            List<string> itemList = new List<string>();
            for (int i = index; i < startIndex; i++)
            {
                string itemValue = "";
                ErrorCode errorCode = conAgent.GetItem(i, out itemValue);
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error");
                    return null;
                }
                if (itemValue != null)
                {
                    itemList.Add(itemValue);
                }
            }

            JsonData itemData = new JsonData();
            itemData["param_index"] = index;
            itemData["param_count"] = countSelect;

            // Item Data Object Set
            string list = string.Join(",", itemList.ToArray());
            list = "[" + list + "]";

            itemData["param_item_list"] = list;
            return itemData;
        }

        public JsonData GetUsbContentItemList(int index, int count)
        {
            int itemCount = 0;
            int startIndex = 0;
            int countSelect = 0;

            // The agent is taken once, so the count and every item in this page come from the same
            // agent even if the MCAppStatus flags change during the loop.
            ContentAgent agent = getAgent();
            itemCount  = agent.ItemCount;
            if ((index + count) <= itemCount)
            {
                startIndex = (index + count);
                countSelect = count;
            }else
            {
                startIndex = itemCount;
                countSelect = itemCount - index;
            }

            List<string> itemList = new List<string>();
            for (int i = index; i < startIndex; i++)
            {                                               
                // MoveToIndex sets the item that the following GetItemValue calls read, so it must
                // come first; their error codes are not checked, so a failed read still adds an
                // entry with whatever values came back.
                agent.MoveToIndex(i);
                int mediaType = 0;
                agent.GetItemValue("MEDIA_TYPE", out mediaType);
                string filePath = "";
                agent.GetItemValue("FILE_PATH", out filePath);

                JsonData item = new JsonData();
                item["MEDIA_TYPE"] = mediaType;
                item["FILE_PATH"] = filePath;
                // Each entry is a small JSON object with only MEDIA_TYPE and FILE_PATH, in
                // contrast to the full item strings of the other page methods.
                itemList.Add(item.ToJson());
            }

            JsonData itemData = new JsonData();
            itemData["param_index"] = index;
            itemData["param_count"] = countSelect;

            // Item Data Object Set
            string list = string.Join(",", itemList.ToArray());
            list = "[" + list + "]";

            itemData["param_item_list"] = list;
            return itemData;
        }

        /// <summary>
        /// Returns -1 when the agent reports an error code; after an exception the value as it
        /// stood is returned, which is 0 unless the call had set it.
        /// </summary>
        public int GetPageIndex(string contentid)
        {
            int pageIndex = 0;
            try
            {
                ErrorCode errorCode = getAgent().GetPageIndex(contentid, out pageIndex);
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error: " + errorCode);
                    pageIndex = -1;
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("get page index exception error: [" + ex.Message + "]");
            }
            return pageIndex;
        }

        /// <summary>
        /// Returns the prepared play data from conAgent; on an error code the failure is only
        /// logged and the string as it stood is returned.
        /// </summary>
        public string GetPrepareData()
        {
            string strPrepareData = "";
            ErrorCode errorCode = conAgent.PreparePlayData(out strPrepareData);
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
            }
            return strPrepareData;
        }

        /// <summary>
        /// Any error code is reported as not selected.
        /// </summary>
        public bool GetSelectStatus(int index)
        {
            bool selectState = false;
            ErrorCode errorCode = conAgent.GetSelectState(index, out selectState);
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
                selectState = false;
            }
            return selectState;
        }

        /// <summary>
        /// Any error code is reported as a count of 0.
        /// </summary>
        public int GetSelectCount()
        {
            int selectCount = 0;
            ErrorCode errorCode = conAgent.GetSelectionCount(out selectCount);
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
                selectCount = 0;
            }
            return selectCount;
        }

        /// <summary>
        /// The position is passed straight to ToggleSelect on conAgent; a failure is only logged.
        /// </summary>
        public void SetItemSelectStatus(int pageindex)
        {
            ErrorCode errorCode = conAgent.ToggleSelect(pageindex);
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
            }
        }

        /// <summary>
        /// Clears the selection, then walks every item of conAgent and toggles only those whose
        /// media type value appears in typeList, adding up their sizes. For example, with typeList
        /// {1, 3} and items of types 1, 2, 3 sized 100, 50 and 200, the result is 300.
        /// </summary>
        public long SetSelectAllItems(int[] typeList)
        {
            MCLogger.E("");

            DeSelectAllItems();

            int nItemCount = conAgent.ItemCount;
            MCLogger.E(string.Format("nItemCount = [{0}]", nItemCount));

            long selectedFileSize = 0;

            for (int i = 0; i < nItemCount; i++)
            {
                conAgent.MoveToIndex(i);
                int nValue = (int)conAgent.Mediatype;

                MCLogger.E(string.Format("Mediatype nValue = [{0}]", nValue));
                // Items whose type is not in the list are skipped; a null typeList makes
                // Array.IndexOf throw ArgumentNullException.
                int index = Array.IndexOf(typeList, nValue);
                if (index == -1)
                {
                    MCLogger.E(string.Format("[{0}] need not be selected", nValue));
                    continue;
                }
                ulong tmpSize = 0;
                if (conAgent.ToggleSelect(i) == ErrorCode.None)
                {
                    // Size is read from the current item, which MoveToIndex set at the top of this
                    // iteration.
                    tmpSize = conAgent.Size;
                    MCLogger.E(string.Format("tmpSize = [{0}]", tmpSize));
                }
                else
                {
                    // On the first toggle failure the total is reset to 0 and the loop stops;
                    // items toggled before that point stay toggled.
                    selectedFileSize = 0;
                    break;
                }

                // The unsigned size is cast to long before it is added to the total.
                selectedFileSize += (long)tmpSize;

            }

            MCLogger.E(string.Format("selectedFileSize = [{0}]", selectedFileSize));
            return selectedFileSize;
        }

        public void DeSelectAllItems()
        {
            ErrorCode errorCode = conAgent.DeSelectAll();
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
            }
        }

        /// <summary>
        /// Sets the navigation mode on conAgent first, then starts a Delete batch from the HDD
        /// source, with the progress callback carried in the user-data parameter. The resulting
        /// handle is stored in shareHandle for stopSend; error codes are only logged.
        /// </summary>
        public void DeleteItem(ShareNetCompleteCB cbUpdateProgressBar)
        {
            MCLogger.E("");

            conAgent.Navigation = Navigation.KillProcess;

            ShareUserDataParam dataParam = new ShareUserDataParam();
            dataParam.ShareCB = cbUpdateProgressBar;

            ShareParam param = new ShareParam();
            param.SourceDevType = DevType.Hdd;

            ErrorCode errorCode = ErrorCode.None;
            errorCode = conAgent.BatchProcess(ProcessorType.Delete, param, dataParam, out shareHandle);
            
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
            }
        }

        /// <summary>
        /// Same flow as DeleteItem, but as a Move batch to the destination path dest; it also
        /// replaces shareHandle, so stopSend then targets this batch.
        /// </summary>
        public void Send(ShareNetCompleteCB cbUpdateProgressBar, string dest)
        {
            MCLogger.E("");
            conAgent.Navigation = Navigation.KillProcess;

            ShareUserDataParam dataParam = new ShareUserDataParam();
            dataParam.ShareCB = cbUpdateProgressBar;
            MCLogger.E("add sendProgressCB");

            ShareParam param = new ShareParam();
            param.SourceDevType = DevType.Hdd;
            param.DestDevPath = dest;

            ErrorCode errorCode = ErrorCode.None;
            errorCode = conAgent.BatchProcess(ProcessorType.Move, param, dataParam, out shareHandle);
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
            }
        }

        public void SetNavigation(int navi)
        {
            MCLogger.E("navi: " + navi);
            // The integer is cast straight to Navigation without a range check, so any value is
            // passed through to the agent.
            conAgent.Navigation = (Navigation)navi;
        }

        /// <summary>
        /// Stops the batch whose handle was stored last by DeleteItem or Send, with stopType cast
        /// to StopType; errors and exceptions are only logged.
        /// </summary>
        public void stopSend(int stopType)
        {
            MCLogger.E("stopType: " + stopType);
            try
            {
                ErrorCode errorCode = conAgent.StopBatchProcessWithType(shareHandle, (StopType)stopType);
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error: " + errorCode);
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("stop send exception error : [" + ex.Message + "] ");
            }
        }

        #endregion // ContentSvcAgent

        /// <summary>
        /// Moves the conAgent cursor to index, then reads the field named by value; any error code
        /// returns "". The cursor stays at the new index afterwards.
        /// </summary>
        public string getItemValue(int index, string value)
        {
            conAgent.MoveToIndex(index);
            string itemValue = "";
            ErrorCode errorCode = conAgent.GetItemValue(value, out itemValue);
            if (errorCode != ErrorCode.None)
            {
                MCLogger.E("errorCode error: " + errorCode);
                itemValue = "";
            }
            return itemValue;
        }

        /// <summary>
        /// Reads one raw item string from whichever agent getAgent picks; an error code returns
        /// null. After an exception, strItem is passed to JsonMapper.ToObject as it stood.
        /// </summary>
        public JsonData GetItem(int indexOfCsf)
        {
            MCLogger.E(string.Format("GetItem: [{0}] ", indexOfCsf));
            string strItem = "";
            try
            {
                ErrorCode errorCode = getAgent().GetItem(indexOfCsf, out strItem);
                if (errorCode != ErrorCode.None)
                {
                    MCLogger.E("errorCode error");
                    return null;
                }
                MCLogger.E("itemvalue: [" + strItem + "] ");
            }
            catch (Exception ex)
            {
                MCLogger.E("get item exception error : [" + ex.Message + "] ");
            }

            JsonData itemData = JsonMapper.ToObject(strItem);

            return itemData;
        }

        /// <summary>
        /// Moves the music agent to index and writes the played count for that item; both steps run
        /// on conAgentforMP, so the browser agent's cursor is not moved. Exceptions are only
        /// logged.
        /// </summary>
        public void SetItemValueForMusic(int index, int value)
        {
            try
            {
                conAgentforMP.MoveToIndex(index);
                conAgentforMP.PlayedCount = value;
            }
            catch (Exception ex)
            {
                MCLogger.E("set music item value exception error : [" + ex.Message + "] ");
            }
        }

    }
}
