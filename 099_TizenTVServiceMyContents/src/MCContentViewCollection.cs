/*
 * Turns list results from the CSF content service, reached through the MCSealWrap singleton, into
 * lazily filled item models and groups that the My Contents views read by index. A request method
 * (requestFirstData, requestList or requestSmartViewData) starts a list request. Its callback sets
 * a page style, fetches the raw list, fills dataList with placeholder MCContentBaseModel entries,
 * and then calls setDataReady from a task continuation; setDataReady passes a JSON summary to the
 * bound DataReadyDelegate. GetItem fills each placeholder from the service on first access.
 * Thumbnail results come back through onThumbnail and onFolderThumbPathCB, which update the models
 * and raise EventMediator events that carry the list index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using System.Linq;
using System.Globalization;
using Resources = TextResources.TextResources.Resources;



namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Content View Model
    /// </summary>
    class MCContentViewCollection
    {
        /// <summary>
        /// Seal wrap
        /// </summary>
        MCSealWrap sealWrap = null;
        /// <summary>
        /// Content item list
        /// </summary>
        private List<object> dataList = null;

        /// <summary>
        /// Group item list
        /// </summary>
        private List<object> groupList = null;

        /// <summary>
        /// Holds one MCFolderRequestModel for each folder thumbnail request made by
        /// requestFolderThumbnail. cancelRequestFolderThumb uses them to cancel each request and
        /// then empties the list. The list is created on first use, so it is null until a folder
        /// thumbnail has been requested.
        /// </summary>
        private List<Object> foldreqlist = null;

        /// <summary>
        /// Group index
        /// </summary>
        private int groupIndex = -1;

        /// <summary>
        /// Item count
        /// </summary>
        private int itemCount = 0;

        /// <summary>
        ///In folder
        /// </summary>
        private bool isInfolder = false;

        /// <summary>
        /// Sort type
        /// </summary>
        private string sortType = null;

        /// <summary>
        /// Source Type
        /// </summary>
        private String sourceType = null;

        /// <summary>
        /// Smart View second folder id list
        /// </summary>
        private List<string> SmartView2ndFolderId = new List<string>();

        /// <summary>
        /// Smart View first folder id list
        /// </summary>
        private List<string> SmartView1stFolderId = new List<string>();

        /// <summary>
        /// Smart View scan path
        /// </summary>
        private string smartViewScanPath = "";

        /// <summary>
        /// Smart View Content Type
        /// </summary>
        private string smartViewContentType = "";

        /// <summary>
        /// Total count
        /// </summary>
        private int totalCount = 0;

        /// <summary>
        /// Event Type
        /// </summary>
        private EventType eventType = EventType.SEF_CSF_EVENT_REQUEST_LIST_SUCCESS;

        /// <summary>
        /// Partial event
        /// </summary>
        private bool partialEvent = false;

        /// <summary>
        /// Thumbnail Base
        /// </summary>
        private string thumbnailBase;

        /// <summary>
        /// Request List Result
        /// </summary>
        private bool requestListRes = true;

        /// <summary>
        /// Get smart view second folder timer
        /// </summary>
        private global::System.Threading.Timer getSmartView2ndFolerTimer = null;

        /// <summary>
        /// Get smart view content timer
        /// </summary>
        private global::System.Threading.Timer getSmartViewContentTimer = null;

        /// <summary>
        /// Data ready delegate
        /// </summary>
        private DataReadyDelegate dataReadyEvent = null;

        /// <summary>
        /// Copied from param_selected on music player requests. When requestType is
        /// requestDataForMusicplayer, getItems asks for PAGE_STYLE_SELECTED if this is true and
        /// PAGE_STYLE_ONEDEPTH if it is false. Browser requests ignore it.
        /// </summary>
        private bool selected = false;

        /// <summary>
        /// Counts the PVR items whose file is still being recorded; getUsbItem counts them while it
        /// builds placeholders. getUsbItem resets it to zero at the start of every call, so it
        /// reflects only the latest USB list and keeps its old value after DLNA or PTP loads.
        /// </summary>
        private int recordingNum = 0;

        /// <summary>
        /// Set to requestDataForBrowser or requestDataForMusicplayer by the callers shown. It picks
        /// the thumbnail size in requestThumbnail and the page mask in getItems, and setDataReady
        /// reports it back. It starts with the browser value, so a thumbnail request made before
        /// any list request uses browser sizes.
        /// </summary>
        private string requestType = "requestDataForBrowser";

        /// <summary>
        /// Holds the content type given to the latest requestFolderThumbnail call.
        /// onFolderThumbDone reads it to pick a fallback icon. When several folder requests are in
        /// flight, every failed one uses the type set last, not the type of its own request.
        /// </summary>
        private string contenttype = "";

        /// <summary>
        /// Folder thumbnail callback
        /// </summary>
        private FolderThumbCB folderthumbnailcb;

        /// <summary>
        /// Smart View second depth folder callback
        /// </summary>
        private ListCompleteCB smartview2nddepthcb;

        /// <summary>
        /// Smart View first depth folder callback
        /// </summary>
        private ListCompleteCB smartview1nddepthcb;

        /// <summary>
        /// Content list parse callback
        /// </summary>
        private ListCompleteCB contentlistparsecb;

        /// <summary>
        /// First data done callback
        /// </summary>
        private ListCompleteCB firstdatadonecb;

        /// <summary>
        /// Smart View content list callback
        /// </summary>
        private ListCompleteCB smartviewcontentlistcb;

        /// <summary>
        /// Thumbnail callback
        /// </summary>
        private RequestThumbnailCB onthumbnailcb;

        /// <summary>
        /// Constructor of this class
        /// </summary>
        public MCContentViewCollection()
        {
            MCLogger.E("Construct ContentViewCollection");
            // Every call to the content service goes through this wrapper. The page style set on
            // it decides what GetItemCount and the list fetches return, so each loader below sets
            // its style before it reads counts.
            sealWrap = MCSealWrap.GetInstance();
            // Each handler is bound to a delegate once and kept in a field. These fields are the
            // delegate objects passed to sealWrap for folder thumbnails, list parsing, the Smart
            // View depth lookups and plain thumbnails.
            folderthumbnailcb = onFolderThumbPathCB;
            smartview2nddepthcb = getSmartView2ndDepthFolderId;
            smartview1nddepthcb = getSmartView1stDepthFolderId;
            contentlistparsecb = contentListParse;
            firstdatadonecb = firstDataDone;
            smartviewcontentlistcb = onSmartViewContentListParse;
            onthumbnailcb = onThumbnail;
        }

        /// <summary>
        ///  Get Item from Seal wrap
        /// </summary>
        /// <param name="indexOfList"> index of item in list</param>
        /// <returns> Item object </returns>
        public MCContentBaseModel GetItem(int indexOfList)
        {
            MCLogger.I("");

            MCContentBaseModel item = null;

            // Any exception, including a failed list access or a parse error inside
            // getItemFromCsf, is logged here and turns into a null result instead of reaching the
            // caller.
            try
            {
                // Before any list result has arrived, or after Clear, there is no list, and every
                // index returns null.
                if (dataList == null)
                {
                    MCLogger.E("dataList is null, return");

                    return null;
                }

                if (indexOfList < 0 || indexOfList >= dataList.Capacity)
                {
                    MCLogger.E("invalid index >= dataList.Capacity, return");
                    return null;
                }

                item = (MCContentBaseModel)dataList[indexOfList];

                if (item == null)
                {
                    MCLogger.E("item is null, return");
                    return null;
                }

                // Entries start as placeholders with DataFlag false. The first access fills
                // ItemData from the service and later calls return the cached model. The fill
                // happens in place on the same object, so the item returned below already carries
                // the new data when the fetch succeeds.
                if (item.DataFlag == false)
                {
                    getItemFromCsf(indexOfList);
                }
            }
            catch (Exception e)
            {
                MCLogger.E("new  error: " + e.Message);
                return null;
            }

            return item;
        }

        /// <summary>
        /// Fetches the raw JSON for one placeholder by the item's position in the service list
        /// (IndexOfCsf), not its position in dataList. The two differ because empty entries are
        /// skipped when the list is built. The parser is chosen by launch device type: DLNA and
        /// Smart View share one parser, PTP has its own, and every other device type is read as
        /// USB.
        /// </summary>
        private void getItemFromCsf(int indexOfList)
        {
            MCLogger.E(string.Format("index: [{0}]", indexOfList));

            MCContentBaseModel item = (MCContentBaseModel)dataList[indexOfList];

            if (item == null)
            {
                MCLogger.E("item is null, return");

                return;
            }

            // Guards against a second fetch for an item that is already filled, which would
            // replace its model and lose thumbnail state set since then.
            if (item.DataFlag == true)
            {
                MCLogger.E("data flag is true, return ");
                return;
            }

            int idx = item.IndexOfCsf;

            JsonData jsonData = sealWrap.GetItem(idx);

            // On a null response DataFlag stays false, so the next GetItem for this index asks the
            // service again.
            if (jsonData == null)
            {
                MCLogger.E("Get null Item , return ");
                return;
            }

            MCLogger.E(string.Format("res: [{0}]", jsonData));

            MCContentModel data;
            if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType)
                || MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                data = getDlnaItemValue(jsonData, indexOfList);
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                data = getPtpItemValue(jsonData, indexOfList);
            }
            else
            {
                data = getUsbItemValue(jsonData, indexOfList);
            }

            // A parser can return null for a type it does not model. DataFlag still becomes true
            // in that case, so no later retry happens and ItemData stays null; readers of ItemData
            // must allow for that.
            item.ItemData = data;
            item.DataFlag = true;
        }

        /// <summary>
        ///  Set Dlna Item Value 
        /// </summary>
        /// <param name="jd"> items</param>
        /// <param name="index"> index of list</param>
        private MCContentModel getDlnaItemValue(JsonData jd, int index)
        {
            MCLogger.E("");
            MCContentModel data = null;

            JsonData item = jd;
            // MEDIA_TYPE is read as an int and mapped to the local item type, and every branch
            // below keys off that type. Folders keep their display name, title and CSF id but get
            // no URL, time or thumbnail key.
            MCCommonDefine.ContentItemType ct_type = MCUtility.GetInstance().convertMediaType((int)item["MEDIA_TYPE"]);
            MCLogger.E(string.Format("item : [{0}], type = [{1}]", item, ct_type));

            if (ct_type == MCCommonDefine.ContentItemType.eItemFolder)
            {
                data = new MCContentModel(
                       index,
                       (String)item["DISPLAY_NAME"],
                       (String)item["TITLE"],
                       ct_type,
                       (String)item["ID_CSF"],
                       "",
                       0,
                       "",
                       MCCommonDefine.FolderType.Default);
            }
            else if (ct_type == MCCommonDefine.ContentItemType.eItemUpFolder)
            {
                // The upper-folder entry gets the localized label as both display name and title
                // and has no id or path, so only its type identifies it.
                data = new MCContentModel(
                       index,
                       Resources.SID_UPPER_FOLDER,
                       Resources.SID_UPPER_FOLDER,
                       ct_type,
                       "",
                       "",
                       0,
                       "",
                       MCCommonDefine.FolderType.Default);
            }
            else if (ct_type >= MCCommonDefine.ContentItemType.eItemVideo && ct_type <= MCCommonDefine.ContentItemType.eItemSCSA)
            {
                // The range check depends on the enum order from eItemVideo through eItemSCSA.
                // Types outside that range, other than the two folder kinds handled above, leave
                // data null and the method returns null.
                long ls = 0;
                string dateTaken = item["DATE_TAKEN"].ToString();
                MCLogger.E("video/photo/music/pvr DATE_TAKEN = [" + dateTaken + "]");

                if (!string.IsNullOrEmpty(dateTaken))
                {
                    try
                    {
                        // DATE_TAKEN is parsed with the current culture's date rules and turned
                        // into whole seconds by subtracting the ticks of the start date below. One
                        // tick is 100 ns, so a value exactly one day after that start gives 86400.
                        // An empty value or a failed parse leaves 0.
                        DateTime modifyData = Convert.ToDateTime(dateTaken);
                        MCLogger.E(string.Format("modifyData = [{0}]", modifyData));
                        DateTime startTime = new DateTime(1970, 1, 1);
                        TimeSpan ts = new TimeSpan(modifyData.Ticks - startTime.Ticks);
                        MCLogger.E(string.Format("ts = [{0}]", ts));
                        ls = (Int64)ts.TotalSeconds;
                    }
                    catch (Exception e)
                    {
                        MCLogger.E("modifyData error : [" + e.Message + "]");
                        ls = 0;
                    }
                }

                MCLogger.E(string.Format("modify = [{0}]", ls));

                StringBuilder idStr = new StringBuilder();
                // The thumbnail key joins ID_CSF, an underscore, MODIFIED_TIME and SIZE, with no
                // separator between the last two. For example, id a1 with time 100 and size 2048
                // gives a1_1002048. A change in time or size produces a different key, so the
                // cache lookup below misses for a changed file. The PTP and USB parsers build the
                // key the same way.
                idStr.Append((String)item["ID_CSF"]).Append("_").Append(item["MODIFIED_TIME"]?.ToString()).Append(item["SIZE"]?.ToString());

                MCLogger.E("thumbId: [" + idStr.ToString() + "]");

                data = new MCContentModel(
                    index,
                    (String)item["DISPLAY_NAME"],
                    (String)item["TITLE"],
                    ct_type,
                    (String)item["ID_CSF"],
                    (String)item["URL"],
                    ls,
                    idStr.ToString(),
                    MCCommonDefine.FolderType.Default);

                MCLogger.E("video  data.ContentId: [" + data.ContentId + "]");

                // check thumbnail exist or not
                if (MCCommonFunction.IsMusicExist())
                {
                    MCLogger.E("music exist, check thumbnail exist or not");

                    if (MCThumbStorageUtil.ThumbnailFileExist(idStr.ToString(), "requestDataForMusicplayer"))
                    {
                        data.ThumbDone = true;
                        data.ThumbnailPath = MCThumbStorageUtil.GetTumbnailFile(idStr.ToString(), "requestDataForMusicplayer");

                        MCLogger.E("music thumb exist");
                    }
                }
                else
                {
                    MCLogger.E("browser exist, check thumbnail exist or not");

                    if (MCThumbStorageUtil.ThumbnailFileExist(idStr.ToString(), "requestDataForBrowser"))
                    {
                        data.ThumbDone = true;
                        data.ThumbnailPath = MCThumbStorageUtil.GetTumbnailFile(idStr.ToString(), "requestDataForBrowser");

                        MCLogger.E("browser thumb exist");
                    }
                }

                MCLogger.E("video data.ThumbnailPath: [" + data.ThumbnailPath + "]");

                // Photo and video kinds get format, size, width and height. Only plain and 360
                // video read DURATION, and only the 360 kinds read STITCH_TYPE. Available is true
                // when PLAYED_COUNT parses to zero or more. These parses are not wrapped here, so
                // a missing field throws up to GetItem, which returns null and leaves the
                // placeholder unfilled.
                switch (ct_type)
                {
                    case MCCommonDefine.ContentItemType.eItemPhoto:
                    case MCCommonDefine.ContentItemType.eItem360Photo:
                    case MCCommonDefine.ContentItemType.eItem360Video:
                    case MCCommonDefine.ContentItemType.eItemVideo:
                    case MCCommonDefine.ContentItemType.eItemUHDVideo:
                        {
                            if (ct_type == MCCommonDefine.ContentItemType.eItem360Video || ct_type == MCCommonDefine.ContentItemType.eItemVideo)
                            {
                                data.Duration = Int64.Parse(item["DURATION"].ToString(), CultureInfo.InvariantCulture);
                            }
                            data.Format = (String)item["FORMAT"];
                            data.Available = (Int32.Parse(item["PLAYED_COUNT"].ToString(), CultureInfo.InvariantCulture) >= 0) ? true : false;
                            data.Size = Int64.Parse(item["SIZE"]?.ToString(), CultureInfo.InvariantCulture);
                            data.Width = Int32.Parse(item["WIDTH"].ToString(), CultureInfo.InvariantCulture);
                            data.Height = Int32.Parse(item["HEIGHT"].ToString(), CultureInfo.InvariantCulture);

                            // GetThumbpath
                            data.GetThumbPath = (String)item["THUMBNAIL_PATH"];

                            if (ct_type == MCCommonDefine.ContentItemType.eItem360Photo || ct_type == MCCommonDefine.ContentItemType.eItem360Video)
                            {
                                data.StitchType = Int32.Parse(item["STITCH_TYPE"].ToString(), CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case MCCommonDefine.ContentItemType.eItemMusic:
                        {
                            // Music stores the date-taken seconds as Lastsaved and also reads the
                            // DRM flag, album, artist and genre. The other kinds in the range,
                            // such as PVR and SCSA, fall to the default case and keep only the
                            // constructor fields.
                            data.Lastsaved = ls;
                            data.Drm = (Boolean)item["IS_DRM"];
                            data.Duration = Int64.Parse(item["DURATION"].ToString(), CultureInfo.InvariantCulture);
                            data.Format = (String)item["FORMAT"];
                            data.Available = (Int32.Parse(item["PLAYED_COUNT"].ToString(), CultureInfo.InvariantCulture) >= 0) ? true : false;
                            data.Size = Int64.Parse(item["SIZE"]?.ToString(), CultureInfo.InvariantCulture);
                            data.Album = (String)item["ALBUM"];
                            data.Artist = (String)item["ARTIST"];
                            data.Genre = (String)item["GENRE"];

                            // GetThumbpath
                            data.GetThumbPath = (String)item["THUMBNAIL_PATH"];
                            break;
                        }
                    default:
                        break;
                }
            }

            return data;
        }

        /// <summary>
        ///  Set PTP Item Value 
        /// </summary>
        /// <param name="jd"> items</param>
        /// <param name="index"> index of list</param>
        private MCContentModel getPtpItemValue(JsonData jd, int index)
        {
            MCLogger.E("");
            JsonData item = null;

            MCContentModel data = null;

            int i = index;
            item = jd;

            // Each PTP item is built only from its own JSON object. The index argument becomes the
            // model's index, as in the other parsers.
            MCCommonDefine.ContentItemType ct_type = MCUtility.GetInstance().convertMediaType((int)item["MEDIA_TYPE"]);
            MCLogger.E(string.Format("item : [{0}], type: [{1}]", item, ct_type));

            // For PTP, video through Dst (every media kind and folders) is handled here. PVR inside that range gets no model, so
            // the method returns null for it.
            if (ct_type >= MCCommonDefine.ContentItemType.eItemVideo && ct_type <= MCCommonDefine.ContentItemType.eItemDst)
            {
                if (ct_type == MCCommonDefine.ContentItemType.eItemPvr)
                {
                    // PVR does not need to get below information.
                }
                else
                {
                    // MODIFIED_TIME is parsed as an integer with invariant culture. If parsing
                    // fails the model gets 0, but the thumbnail key below still uses the raw text.
                    Int64 longVlaue = 0;
                    try
                    {
                        MCLogger.E("item[ MODIFIED_TIME ]:" + item["MODIFIED_TIME"].GetJsonType().ToString());
                        longVlaue = Int64.Parse(item["MODIFIED_TIME"].ToString(), CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        MCLogger.E("MODIFIED_TIME error: " + e.Message);
                    }

                    StringBuilder idStr = new StringBuilder();
                    idStr.Append((String)item["ID_CSF"]).Append("_").Append(item["MODIFIED_TIME"]?.ToString()).Append(item["SIZE"]?.ToString());

                    MCLogger.E("thumbId: [" + idStr.ToString() + "]");

                    // PTP items use FILE_PATH as the item path, where the DLNA parser uses URL.
                    data = new MCContentModel(
                        i,
                        (String)item["DISPLAY_NAME"],
                        (String)item["TITLE"],
                        ct_type,
                        (String)item["ID_CSF"],
                        (String)item["FILE_PATH"],
                        longVlaue,
                        idStr.ToString(),
                        MCCommonDefine.FolderType.Default);

                    // Folders are inside the handled range but skip the cache lookup. PTP items
                    // check only the browser cache, even when the music player is present.
                    if (ct_type != MCCommonDefine.ContentItemType.eItemFolder)
                    {
                        if (MCThumbStorageUtil.ThumbnailFileExist(idStr.ToString(), "requestDataForBrowser"))
                        {
                            data.ThumbDone = true;
                            data.ThumbnailPath = MCThumbStorageUtil.GetTumbnailFile(idStr.ToString(), "requestDataForBrowser");
                        }
                    }

                    // Photo and video kinds are read the same way as in the DLNA parser. UHD video
                    // only computes and logs its played-count check, and other kinds keep just the
                    // constructor fields.
                    switch (ct_type)
                    {
                        case MCCommonDefine.ContentItemType.eItemPhoto:
                        case MCCommonDefine.ContentItemType.eItem360Photo:
                        case MCCommonDefine.ContentItemType.eItem360Video:
                        case MCCommonDefine.ContentItemType.eItemVideo:
                            {
                                if (ct_type == MCCommonDefine.ContentItemType.eItem360Video || ct_type == MCCommonDefine.ContentItemType.eItemVideo)
                                {
                                    data.Duration = Int64.Parse(item["DURATION"].ToString(), CultureInfo.InvariantCulture);
                                }
                                MCLogger.E("eItemPhoto||eItem360Photo||eItem360Video||eItemVideo");

                                data.Format = (String)item["FORMAT"];
                                data.Available = (Int32.Parse(item["PLAYED_COUNT"].ToString(), CultureInfo.InvariantCulture) >= 0) ? true : false;
                                data.Size = Int64.Parse(item["SIZE"]?.ToString(), CultureInfo.InvariantCulture);
                                data.Width = Int32.Parse(item["WIDTH"].ToString(), CultureInfo.InvariantCulture);
                                data.Height = Int32.Parse(item["HEIGHT"].ToString(), CultureInfo.InvariantCulture);

                                // GetThumbpath
                                data.GetThumbPath = (String)item["THUMBNAIL_PATH"];

                                if (ct_type == MCCommonDefine.ContentItemType.eItem360Photo || ct_type == MCCommonDefine.ContentItemType.eItem360Video)
                                {
                                    data.StitchType = Int32.Parse(item["STITCH_TYPE"].ToString(), CultureInfo.InvariantCulture);
                                }

                                break;
                            }
                        case MCCommonDefine.ContentItemType.eItemUHDVideo:
                            {
                                MCLogger.E(string.Format("eItemUHDVideo type item: [{0}]", item));
                                bool itemPlayedCount = (Int32.Parse(item["PLAYED_COUNT"].ToString(), CultureInfo.InvariantCulture) >= 0) ? true : false;
                                MCLogger.E(string.Format("eItemUHDVideo data.IsPlayAvailable = [{0}]", itemPlayedCount));
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
            else if (ct_type == MCCommonDefine.ContentItemType.eItemUpFolder)
            {
                data = new MCContentModel(
                    i,
                    Resources.SID_UPPER_FOLDER,
                    Resources.SID_UPPER_FOLDER,
                    ct_type,
                    "",
                    "",
                    0,
                    "",
                    MCCommonDefine.FolderType.Default);
            }

            if (data != null)
            {
                MCLogger.E("return data ContentId: [" + data.ContentId + "]");
            }

            return data;
        }

        /// <summary>
        ///  Set USB Item Value 
        /// </summary>
        /// <param name="jd"> items </param>
        /// <param name="indexOfList"> index of list</param>
        private MCContentModel getUsbItemValue(JsonData jd, int indexOfList)
        {
            // A null input returns null, which getItemFromCsf stores as the item's data while
            // still marking it filled.
            if (jd == null)
            {
                MCLogger.E("jd is null. return null");
                return null;
            }

            MCLogger.E(string.Format("jd: [{0}]", jd));
            JsonData item = jd;
            MCContentModel data = null;
            MCCommonDefine.ContentItemType ct_type = MCUtility.GetInstance().convertMediaType((int)item["MEDIA_TYPE"]);
            MCLogger.E(string.Format("type: [{0}]", ct_type));
            // PVR items are handled separately below.
            if (ct_type >= MCCommonDefine.ContentItemType.eItemVideo && ct_type <= MCCommonDefine.ContentItemType.eItemDst
                && ct_type != MCCommonDefine.ContentItemType.eItemPvr)
            {
                // For USB media the model's time value is the integer MODIFIED_TIME, not a parsed
                // date. It falls back to 0 when the value does not parse.
                Int64 modify = 0;

                try
                {
                    modify = Int64.Parse(item["MODIFIED_TIME"].ToString(), CultureInfo.InvariantCulture);
                    MCLogger.E(string.Format("MODIFIED_TIME: [{0}]", modify));
                }
                catch (Exception e)
                {
                    MCLogger.E("MODIFIED_TIME error: [" + e.Message + "]");
                }

                StringBuilder idStr = new StringBuilder();
                idStr.Append((String)item["ID_CSF"]).Append("_").Append(item["MODIFIED_TIME"]?.ToString()).Append(item["SIZE"]?.ToString());

                MCLogger.E("thumbId: [" + idStr.ToString() + "]");
                data = new MCContentModel(
                    indexOfList,
                    (String)item["DISPLAY_NAME"],
                    (String)item["TITLE"],
                    ct_type,
                    (String)item["ID_CSF"],
                    (String)item["FILE_PATH"],
                    modify,
                    idStr.ToString(),
                    MCCommonDefine.FolderType.Default);
                // Folders skip the cache lookup. When the music player is present, every other
                // kind checks the music cache. Otherwise eItemApk and eItemWps entries are skipped
                // and the rest check the browser cache.
                if (ct_type != MCCommonDefine.ContentItemType.eItemFolder)
                {
                    if (MCCommonFunction.IsMusicExist())
                    {
                        if (MCThumbStorageUtil.ThumbnailFileExist(idStr.ToString(), "requestDataForMusicplayer"))
                        {
                            MCLogger.E("... music thumbId exist");
                            data.ThumbDone = true;
                            data.ThumbnailPath = MCThumbStorageUtil.GetTumbnailFile(idStr.ToString(), "requestDataForMusicplayer");
                        }
                    }
                    else
                    {
                        if (ct_type != MCCommonDefine.ContentItemType.eItemApk && ct_type != MCCommonDefine.ContentItemType.eItemWps)
                        {
                            if (MCThumbStorageUtil.ThumbnailFileExist(idStr.ToString(), "requestDataForBrowser"))
                            {
                                MCLogger.E("... photo/video/music thumbId exist");
                                data.ThumbDone = true;
                                data.ThumbnailPath = MCThumbStorageUtil.GetTumbnailFile(idStr.ToString(), "requestDataForBrowser");
                            }
                        }
                    }
                }

                switch (ct_type)
                {
                    case MCCommonDefine.ContentItemType.eItemPhoto:
                    case MCCommonDefine.ContentItemType.eItem360Photo:
                    case MCCommonDefine.ContentItemType.eItem360Video:
                    case MCCommonDefine.ContentItemType.eItemVideo:
                        {
                            // PLAYED_COUNT is cast before the try block, so a value that is not an
                            // int throws out of the parser. Inside the try, the first failed parse
                            // stops the block, but fields set before it keep their values and the
                            // item is still returned.
                            int itemPlayedCount = (int)item["PLAYED_COUNT"];
                            MCLogger.E(string.Format("itemPlayedCount = [{0}]", itemPlayedCount));
                            try
                            {
                                if (ct_type == MCCommonDefine.ContentItemType.eItem360Video || ct_type == MCCommonDefine.ContentItemType.eItemVideo)
                                {
                                    data.Duration = Int64.Parse(item["DURATION"].ToString(), CultureInfo.InvariantCulture);
                                }
                                data.Format = (String)item["FORMAT"];
                                MCLogger.E("item[PLAYED_COUNT].tostring = [" + item["PLAYED_COUNT"].ToString() + "]");
                                data.Available = (Int32.Parse(item["PLAYED_COUNT"].ToString(), CultureInfo.InvariantCulture) >= 0) ? true : false;
                                data.Size = Int64.Parse(item["SIZE"]?.ToString(), CultureInfo.InvariantCulture);
                                data.Width = Int32.Parse(item["WIDTH"].ToString(), CultureInfo.InvariantCulture);
                                data.Height = Int32.Parse(item["HEIGHT"].ToString(), CultureInfo.InvariantCulture);

                                if (ct_type == MCCommonDefine.ContentItemType.eItem360Photo || ct_type == MCCommonDefine.ContentItemType.eItem360Video)
                                {
                                    data.StitchType = Int32.Parse(item["STITCH_TYPE"].ToString(), CultureInfo.InvariantCulture);
                                }
                                MCLogger.E(string.Format("type = [{0}], data.Available = [{1}]", ct_type.ToString(), data.Available));
                            }
                            catch (Exception e)
                            {
                                MCLogger.E(" parse video data error : " + e.ToString());
                            }
                            break;
                        }
                    case MCCommonDefine.ContentItemType.eItemApk:
                        {
                            MCLogger.E(string.Format(" apk data :[{0}]-", data));

                            try
                            {
                                data.Format = (String)item["FORMAT"];
                                MCLogger.E(" data.Format = [" + data.Format + "]");

                                // eItemApk and eItemWps entries are always marked available and
                                // keep only format and size. Each has its own try, so a bad size
                                // leaves the format already set.
                                data.Available = true;
                                data.Size = Int64.Parse(item["SIZE"]?.ToString(), CultureInfo.InvariantCulture);

                                // All apps apk thumnails are same, so set them to zero
                                data.Width = 0;
                                data.Height = 0;

                                MCLogger.E(string.Format("type = [{0}], data.Available = [{1}]", ct_type.ToString(), data.Available));
                            }
                            catch (Exception e)
                            {
                                MCLogger.E(" parse apk data error : " + e.ToString());
                            }
                            break;
                        }
                    case MCCommonDefine.ContentItemType.eItemWps:
                        {
                            MCLogger.E(string.Format(" wps data :[{0}]-", data));

                            try
                            {
                                data.Format = (String)item["FORMAT"];
                                MCLogger.E(" data.Format = [" + data.Format + "]");

                                data.Available = true;
                                data.Size = Int64.Parse(item["SIZE"]?.ToString(), CultureInfo.InvariantCulture);

                                // All apps apk thumnails are same, so set them to zero
                                data.Width = 0;
                                data.Height = 0;

                                MCLogger.E(string.Format("type = [{0}], data.Available = [{1}]", ct_type.ToString(), data.Available));
                            }
                            catch (Exception e)
                            {
                                MCLogger.E(" parse wps data error : " + e.ToString());
                            }
                            break;
                        }
                    case MCCommonDefine.ContentItemType.eItemUHDVideo:
                        {
                            MCLogger.E(string.Format("eItemUHDVideo type: [{0}]", item));

                            data.Format = (String)item["FORMAT"];
                            data.Size = Int64.Parse(item["SIZE"]?.ToString(), CultureInfo.InvariantCulture);
                            bool itemPlayedCount = (Int32.Parse(item["PLAYED_COUNT"].ToString(), CultureInfo.InvariantCulture) >= 0) ? true : false;
                            MCLogger.E(string.Format("eItemUHDVideo data.IsPlayAvailable = [{0}]", itemPlayedCount));
                            break;
                        }
                    // Music takes Lastsaved from MODIFIED_TIME rather than from a date field. The
                    // album, artist and genre strings are cleaned below before they are stored on
                    // the model.
                    case MCCommonDefine.ContentItemType.eItemMusic:
                        {
                            data.Lastsaved = Int64.Parse(item["MODIFIED_TIME"].ToString(), CultureInfo.InvariantCulture);
                            data.Drm = (Boolean)item["IS_DRM"];
                            data.Duration = Int64.Parse(item["DURATION"].ToString(), CultureInfo.InvariantCulture);
                            data.Format = (String)item["FORMAT"];
                            data.Available = (Int32.Parse(item["PLAYED_COUNT"].ToString(), CultureInfo.InvariantCulture) >= 0) ? true : false;
                            data.Size = Int64.Parse(item["SIZE"]?.ToString(), CultureInfo.InvariantCulture);

                            String album = (String)item["ALBUM"];
                            String artist = (String)item["ARTIST"];
                            String genre = (String)item["GENRE"];

                            album = album.Replace("�", "");
                            artist = artist.Replace("�", "");
                            genre = genre.Replace("�", "");
                            MCLogger.E("After replay special char: album: [" + album + "] artist: [" + artist + "] genre: [" + genre + "]");

                            data.Album = album;
                            data.Artist = artist;
                            data.Genre = genre;
                            MCLogger.E(string.Format("type = [{0}], data.Available = [{1}], item PLAYED_COUNT = [{2}]",
                                ct_type.ToString(), data.Available, Int32.Parse(item["PLAYED_COUNT"].ToString(), CultureInfo.InvariantCulture)));
                            break;
                        }
                    default:
                        break;
                }
            }
            else if (ct_type == MCCommonDefine.ContentItemType.eItemUpFolder)
            {
                data = new MCContentModel(
                       indexOfList,
                       Resources.SID_UPPER_FOLDER,
                       Resources.SID_UPPER_FOLDER,
                       ct_type,
                       "",
                       "",
                       0,
                       "",
                       MCCommonDefine.FolderType.Default);
            }
            else if (ct_type == MCCommonDefine.ContentItemType.eItemPvr)
            {
                MCLogger.E("set pvr info");

                // PVR entries use PROGRAM_TITLE as display name, title and program title.
                // START_TIME, not a modification time, becomes the model's time value.
                string pvrTitle = (String)item["PROGRAM_TITLE"];
                MCLogger.E("set pvr info prgmTitle = [" + pvrTitle + "]");
                long pvrStartTime = Int64.Parse(item["START_TIME"].ToString(), CultureInfo.InvariantCulture);

                StringBuilder idStr = new StringBuilder();
                idStr.Append((String)item["ID_CSF"]).Append("_").Append(item["MODIFIED_TIME"]?.ToString()).Append(item["SIZE"]?.ToString());

                MCLogger.E("........pvr... thumbId: [" + idStr.ToString() + "]");

                data = new MCContentModel(
                indexOfList,
                pvrTitle,
                pvrTitle,
                ct_type,
                (String)item["ID_CSF"],
                (String)item["FILE_PATH"],
                pvrStartTime,
                idStr.ToString(),
                MCCommonDefine.FolderType.Default);

                data.DisplayName = pvrTitle;
                data.ProgramTitle = pvrTitle;
                data.Duration = Int64.Parse(item["DURATION"].ToString(), CultureInfo.InvariantCulture);
                data.Size = Int64.Parse(item["SIZE"]?.ToString(), CultureInfo.InvariantCulture);
                data.IsLocalRecord = (Boolean)item["IS_LOCAL_RECORD"];
                data.IsAudioOnly = (Boolean)item["HAS_AUDIO_ONLY"];
                // Recording state and CI-thumbnail state come from MCPvrApi, looked up by the
                // item's file path.
                data.IsRecording = MCPvrApi.IsRecording((String)item["FILE_PATH"]);
                data.IsCIThumb = MCPvrApi.IsCIThumb((String)item["FILE_PATH"]);
                // PVR items read PLAY_COUNT, where the other kinds read PLAYED_COUNT. The field is
                // read twice: once parsed from text and once cast for the log.
                data.Available = (Int32.Parse(item["PLAY_COUNT"].ToString(), CultureInfo.InvariantCulture) >= 0) ? true : false;
                int pvrItemPlayedCount = (int)item["PLAY_COUNT"];

                MCLogger.E(string.Format("pvrItemPlayedCount = [{0}]", pvrItemPlayedCount));
                MCLogger.E(string.Format("pvr data.Available = [{0}]", data.Available));

                // Within this block the first field that fails to parse stops the block, and the
                // fields after it keep their defaults. The item is still returned, and the lock
                // logic below still runs.
                try
                {
                    // HD defaults to NONE and is parsed only when the key exists and holds a
                    // non-empty value, so records without it do not throw here.
                    data.Hd = MCCommonDefine.VideoHDValue.NONE;

                    if ((item.ContainsKey("HD") && item["HD"] != null)
                        && item["HD"].ToString() != "")
                    {
                        data.Hd = (MCCommonDefine.VideoHDValue)Int32.Parse(item["HD"].ToString(), CultureInfo.InvariantCulture);

                        MCLogger.E(string.Format("pvr HD is not null, data.Hd = [{0}]", data.Hd));
                    }
                    MCLogger.E(string.Format("pvr data.Hd = [{0}]", data.Hd));

                    data.Guidance = (String)item["GUIDANCE"];
                    data.Synopsis = (String)item["SYNOPSIS"];

                    // CHANNEL_TYPE is converted to the enum once and used for both the signal type
                    // and the TV mode.
                    MCCommonDefine.ChannelType chType = (MCCommonDefine.ChannelType)Int32.Parse(item["CHANNEL_TYPE"].ToString(), CultureInfo.InvariantCulture);
                    data.ChannelName = (String)item["CHANNEL_NAME"];
                    data.ChannelNum = (String)item["CHANNEL_NUM"];
                    data.ModifiedMonth = (String)item["MODIFIED_MONTH"];
                    data.SignalType = MCUtility.GetInstance().GetSignalType(chType);

                    data.TvMode = MCUtility.GetInstance().getTvMode(chType);

                    MCLogger.E("data.SignalType = [" + data.SignalType + "]");
                    MCLogger.E("data.TvMode = [" + data.TvMode + "]");

                    MCLogger.E("getUsbItem item FILE_PATH: [" + (String)item["FILE_PATH"] + "]");
                    // Enum.Parse with two arguments accepts a member name or numeric text, and
                    // matching is case-sensitive. A value that matches neither throws into the
                    // catch below.
                    data.IncompleteReason = (MCCommonDefine.IncompleteReasonEnum)Enum.Parse(typeof(MCCommonDefine.IncompleteReasonEnum), item["INCOMPLETE_REASON"].ToString());
                    MCLogger.E(string.Format("data.IncompleteReason: [{0}]", data.IncompleteReason));
                    data.IsExpiredRecord = MCPvrApi.IsFileExpired((String)item["FILE_PATH"]);
                    MCLogger.E(string.Format("data.IsExpiredRecord: [{0}]", data.IsExpiredRecord));
                }
                catch (Exception e)
                {
                    MCLogger.E("get pvr infor error: " + e.Message);
                }

                // The lock rules are applied in this order. A rating of 0 or 255 is unlocked. Any
                // other rating at or above the configured DVB lock value locks, so with a lock
                // value of 12 a rating of 14 locks and a rating of 10 leaves IsLocked unchanged.
                // CONTENT_LOCK set to true then forces a lock. checklocked runs last, so when its
                // feature flag is on it decides the final value.
                try
                {
                    int rating = Int32.Parse(item["PARENTAL_RATING"].ToString(), CultureInfo.InvariantCulture);
                    MCLogger.E("getUsbItem rating: " + rating);

                    int lockValue = 0;
                    lockValue = getRatingLock();

                    MCLogger.E("RatingLock = " + lockValue);

                    if (rating == 0)
                    {
                        data.IsLocked = false;
                    }
                    else if (255 == rating)
                    {
                        data.IsLocked = false;
                    }
                    else if (rating >= lockValue)
                    {
                        data.IsLocked = true;
                    }
                    MCLogger.E("data.IsLocked: " + data.IsLocked);

                    bool contentLock = false;
                    contentLock = (Boolean)item["CONTENT_LOCK"];
                    MCLogger.E("contentLock: " + contentLock);
                    if (contentLock == true)
                    {
                        data.IsLocked = true;
                    }

                    checklocked(rating, data);
                }
                catch (Exception e)
                {
                    MCLogger.E("error2: " + e.Message);
                }
                MCLogger.E("IsLocked set end");

                MCLogger.E("... pvr thumbId: [" + idStr.ToString() + "]");
                // PVR thumbnails are looked up only in the browser cache, even when the music
                // player is present.
                if (MCThumbStorageUtil.ThumbnailFileExist(idStr.ToString(), "requestDataForBrowser"))
                {
                    MCLogger.E("... pvr thumbId exist");
                    data.ThumbDone = true;
                    data.ThumbnailPath = MCThumbStorageUtil.GetTumbnailFile(idStr.ToString(), "requestDataForBrowser");
                }
            }

            return data;
        }

        /// <summary>
        /// Get rating lock
        /// </summary>
        /// <returns> rating lock </returns>
        private int getRatingLock()
        {
            // Reads the DVB program rating threshold through MCUtility.GetVonfInt. getUsbItemValue
            // compares every non-zero PVR rating other than 255 against this value.
            MCLogger.E("");
            int lockValue = 0;
            lockValue = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PROGRAM_RATING_LOCK_DVB);
            MCLogger.E(string.Format("lockValue: [{0}]", lockValue));
            return lockValue;

        }

        /// <summary>
        ///  Check locked data
        /// </summary>
        /// <param name="rating">rating of setting program</param>
        /// <param name="data"> MCContentModel data </param>
        private void checklocked(int rating, MCContentModel data)
        {
            // Applies the packed-rating check only when the PVR lock feature flag is on. Otherwise
            // IsLocked keeps whatever value the caller set, including a lock from CONTENT_LOCK.
            MCLogger.E(string.Format("about contentLock data.IsLocked: [{0}]", data.IsLocked));

            bool isLocked = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/mycontents.pvr_lock");
            MCLogger.E("islocked : " + isLocked.ToString());
            if (isLocked == true)
            {
                int tempTv = 0;
                int tempMpa = 0;
                int tempEnglish = 0;
                int tempFrench = 0;
                int tempData = 0;

                // The rating holds four 4-bit fields, read from high to low as TV, MPA, English
                // and French. For example, 0x1234 gives TV 1, MPA 2, English 3 and French 4.
                tempData = rating & 0xF000;
                tempTv = tempData >> 12;
                tempData = rating & 0x0F00;
                tempMpa = tempData >> 8;
                tempData = rating & 0x00F0;
                tempEnglish = tempData >> 4;
                tempData = rating & 0x000F;
                tempFrench = tempData;

                bool ratingAuth = false;

                MCLogger.E("tvRating : " + tempTv.ToString() + ", mpaRating : " + tempMpa.ToString()
                    + ", englishRating : " + tempEnglish.ToString() + ", frenchRating : " + tempFrench.ToString());

                int ratingY = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_Y);
                int ratingY7 = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_Y7);
                int ratingG = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_G);
                int ratingPG = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_PG);
                int rating14 = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_14);
                int ratingMA = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_MA);

                MCLogger.E(string.Format("value ratingY: [{0}], ratingY7: [{1}], ratingG: [{2}], RATING_PG: [{3}], RATING_14: [{4}], RATING_MA: [{5}]",
                ratingY, ratingY7, ratingG, ratingPG, rating14, ratingMA));

                // TV levels 1 to 6 each map to their own setting, and a level locks when its
                // setting is non-zero. Level 0 and levels above 6 never lock through this path.
                // For example, TV 3 with the G setting at 1 sets ratingAuth to true.
                if (1 == tempTv)
                {
                    if (ratingY != 0)
                    {
                        ratingAuth = true;
                    }
                }
                else if (2 == tempTv)
                {
                    if (ratingY7 != 0)
                    {
                        ratingAuth = true;
                    }
                }
                else if (3 == tempTv)
                {
                    if (ratingG != 0)
                    {
                        ratingAuth = true;
                    }
                }
                else if (4 == tempTv)
                {
                    if (ratingPG != 0)
                    {
                        ratingAuth = true;
                    }
                }
                else if (5 == tempTv)
                {
                    if (rating14 != 0)
                    {
                        ratingAuth = true;
                    }
                }
                else if (6 == tempTv)
                {
                    if (ratingMA != 0)
                    {
                        ratingAuth = true;
                    }
                }
                else
                {
                    ratingAuth = false;
                }

                int vconfCanadianEnglish = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_CANADIAN_ENGLISh_RATING);
                int vconfCanadianFrench = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_CANADIAN_FRENCH_RATING);
                int vconfMovie = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_MOVIE_RATING);

                MCLogger.E(string.Format("vconfCanadianEnglish = [{0}]", vconfCanadianEnglish));
                MCLogger.E(string.Format("vconfCanadianFrench = [{0}]", vconfCanadianFrench));
                MCLogger.E(string.Format("vconfMovie = [{0}]", vconfMovie));

                // The item is unlocked only when the English, French and movie checks all pass. A
                // check passes when its setting is 0, its rating field is 0, or the setting is
                // greater than the field. So an English setting of 3 with a field of 3 fails and
                // locks, while a setting of 4 passes. A TV match from above locks no matter what
                // these checks give.
                if (!((vconfCanadianEnglish == 0 || tempEnglish == 0 || vconfCanadianEnglish > tempEnglish) &&
                      (vconfCanadianFrench == 0 || tempFrench == 0 || vconfCanadianFrench > tempFrench) &&
                      (vconfMovie == 0 || tempMpa == 0 || vconfMovie > tempMpa)) ||
                    (ratingAuth == true))
                {
                    data.IsLocked = true;
                }
                else
                {
                    data.IsLocked = false;
                }

                // When the PVR rating lock setting is false, this overrides everything above and
                // the item is unlocked.
                bool ratingLockValue = MCUtility.GetInstance().GetVconfBool(MCCommonDefine.DB_PVR_RATING_LOCK);
                MCLogger.E("ratingLock value: " + ratingLockValue);
                if (ratingLockValue == false)
                {
                    data.IsLocked = false;
                }
            }
            else
            {
                MCLogger.E("LocalSet not SD_MEXICO");
            }
        }

        /// <summary>
        /// Set Launch param of USB
        /// </summary>
        /// <param name="param"> launch parameters data </param>
        public void setUsbLaunchItem(JsonData param)
        {
            // Builds a single music entry straight from launch parameters and marks it filled, so
            // GetItem returns it without asking the service. It is appended to any existing list,
            // so after a list load it ends up last, at an index other than 0.
            MCLogger.E(string.Format("param = [{0}]", param));
            MCContentModel item = new MCContentModel(0, "", (String)param["title"], MCCommonDefine.ContentItemType.eItemMusic, "", (String)param["url"], 0, "", MCCommonDefine.FolderType.Default);
            item.Artist = (String)param["artist"];

            // Both indexes are 0 because this entry does not come from a service list.
            MCContentBaseModel data = new MCContentBaseModel(0, 0);
            data.ItemData = item;
            data.DataFlag = true;
            if (dataList == null)
            {
                dataList = new List<object>(1);
            }

            dataList.Add(data);
        }

        /// <summary>
        /// Get Media Type
        /// </summary>
        /// <param name="itemType"> item type </param>
        public ItemMediaType getMediaType(MCCommonDefine.ContentItemType itemType)
        {
            // Types that have no thumbnail media kind, such as folders, eItemApk and eItemWps, map
            // to -1 cast to the enum.
            ItemMediaType value = (ItemMediaType)(-1);
            switch (itemType)
            {
                case MCCommonDefine.ContentItemType.eItemVideo:
                case MCCommonDefine.ContentItemType.eItemUHDVideo:
                case MCCommonDefine.ContentItemType.eItem360Video:
                    {
                        value = ItemMediaType.MEDIA_TYPE_VIDEO;
                        break;
                    }
                case MCCommonDefine.ContentItemType.eItemPhoto:
                case MCCommonDefine.ContentItemType.eItem360Photo:
                    {
                        value = ItemMediaType.MEDIA_TYPE_IMAGE;
                        break;
                    }
                case MCCommonDefine.ContentItemType.eItemMusic:
                    {
                        value = ItemMediaType.MEDIA_TYPE_MUSIC;
                        break;
                    }
                case MCCommonDefine.ContentItemType.eItemPvr:
                    {
                        value = ItemMediaType.MEDIA_TYPE_PVR;
                        break;
                    }
                case MCCommonDefine.ContentItemType.eItemSCSA:
                    {
                        value = ItemMediaType.MEDIA_TYPE_SCSA;
                        break;
                    }
                default:
                    break;
            }

            return value;
        }

        /// <summary>
        /// request thumbnail
        /// </summary>
        /// <param name="indexOfList"> index of list </param>
        /// <param name="savePath"> save path of thumbnail</param>
        /// <param name="source"> source type </param>
        public bool requestThumbnail(int indexOfList, string savePath, MCCommonDefine.CSFSourceType source)
        {
            // Builds a thumbnail request for one list entry and passes it to the service with
            // onThumbnail as the callback. The result arrives later, with the list index carried
            // back in UserData.
            MCLogger.E("savePath: [" + savePath + "]");

            // first, check memory size
            ulong availSize = MCThumbStorageUtil.GetMyContentsAvailableSpace();
            MCLogger.E("AvailableMemory: " + availSize + "KB");
            // Available space is reported in KB, so 10 * 1024 is a floor of 10240 KB. With 10240
            // KB or less free, no request is made.
            if (availSize <= 10 * 1024)
            {
                MCLogger.E("AvailableMemory + MyContentsOccupy < 10M, don't save it");
                return false;
            }

            RequestThumbParam info = new RequestThumbParam();
            if (indexOfList >= dataList.Count)
            {
                MCLogger.E("index >= dataList.Capacity");
                return false;
            }

            // The entry must already be filled through GetItem, because a placeholder whose
            // ItemData is still null is rejected below.
            MCContentBaseModel itemBase = (MCContentBaseModel)dataList[indexOfList];
            if (itemBase == null)
            {
                MCLogger.E("itemBase is null, return");

                return false;
            }

            MCContentModel item = itemBase.ItemData;

            if (item == null)
            {
                MCLogger.E("item is null, return");

                return false;
            }

            info.param_save_path = savePath;

            info.param_media_type = (int)getMediaType(item.MediaItemType);

            info.param_source_type = (int)source;
            MCLogger.E("request thumbnail ... requestType: [" + requestType + "]");
            // Browser requests use the square browser thumbnail size. Any other request type uses
            // eight times the standard thumb width and height.
            if (requestType == "requestDataForBrowser")
            {
                info.param_thumb_width = MCOSDDefines.BROWSER_THUMB_SIZE;
                info.param_thumb_height = MCOSDDefines.BROWSER_THUMB_SIZE;
            }
            else
            {
                info.param_thumb_width = MCOSDDefines.THUMB_WIDTH * 8;
                info.param_thumb_height = MCOSDDefines.THUMB_HEIGHT * 8;
            }

            info.param_orientation = 0;
            info.param_used_cache = 0;
            info.param_video_frame_count = 1;
            // The list index travels as user data and comes back in ThumbnailResult.UserData.
            // onThumbnail uses it to find the item again.
            info.param_thumb_user_data = indexOfList;

            // USB sources are thumbnailed from the item's file path with thumb type 1. Other
            // sources use the THUMBNAIL_PATH the service supplied, with type 0.
            if (source == MCCommonDefine.CSFSourceType.CSF_EX_USB_ID)
            {
                info.param_thumb_type = 1;
                info.param_origin_path = item.FilePath;
            }
            else
            {
                info.param_thumb_type = 0;
                info.param_origin_path = item.GetThumbPath;
            }
            sealWrap.requestThumbnail(onthumbnailcb, info);
            return false;
        }

        /// <summary>
        /// request folder thumbnail
        /// </summary>
        /// <param name="index"> index of list</param>
        /// <param name="width"> width of thumbnail</param>
        /// <param name="heigh"> height of thumbnail</param>
        /// <param name="source"> source type</param>
        /// <param name="contentType"> content type of folder</param>
        public void requestFolderThumbnail(int index, int width, int heigh, MCCommonDefine.CSFSourceType source, string contentType)
        {
            // Asks the service for one folder's representative content. The answer goes to
            // onFolderThumbPathCB, which may then make an ordinary thumbnail request for the first
            // item it names.
            MCLogger.E(string.Format("index = [{0}]", index));
            // This is stored before any validation, so even a call rejected below changes the
            // fallback icon type that onFolderThumbDone uses.
            contenttype = contentType;

            RequestFolderThumbParam info = new RequestFolderThumbParam();

            if (index >= dataList.Count)
            {
                MCLogger.E("index >= dataList.Capacity");
                return;
            }

            MCContentBaseModel itemBase = (MCContentBaseModel)dataList[index];
            if (itemBase == null)
            {
                MCLogger.E("itemBase is null, return");

                return;
            }

            MCContentModel item = itemBase.ItemData;

            if (item == null)
            {
                MCLogger.E("item is null, return");

                return;
            }

            MCLogger.E(string.Format("FolderType = [{0}]", item.FolderType));

            info.param_folder_thumb_content_type = contentType;

            info.param_folder_thumb_target_width = width;
            info.param_folder_thumb_target_height = heigh;
            // One representative item is requested, and onFolderThumbPathCB reads only the first
            // entry of the returned item and type arrays.
            info.param_folder_thumb_request_num = 1;
            info.param_folder_thumb_path = item.FilePath;
            info.param_folder_thumb_user_data = index;

            // The returned handle is kept together with the folder path and content type so that
            // cancelRequestFolderThumb can cancel the request later.
            FolderThumbHandle res = sealWrap.requestFolderThumb(folderthumbnailcb, info);
            MCFolderRequestModel reqmodel = new MCFolderRequestModel(item.FilePath, contentType, 1, res);
            if (foldreqlist == null)
            {
                foldreqlist = new List<object>(1);
            }

            foldreqlist.Add(reqmodel);
        }

        /// <summary>
        /// Get save path
        /// </summary>
        /// <param name="uuid"> thumbnail id </param>
        private string getFolderThumbnailSavePath(string uuid)
        {
            // Get save path
            string savePath = "";

            // The file name is the thumbnail id plus a jpg extension. For example, id a1_1002048
            // gives a1_1002048.jpg under the folder thumbnail base path.
            savePath = MCThumbStorageUtil.GetFolderThumbnailBasePath() + "/" + uuid + ".jpg";

            MCLogger.E("savePath = [" + savePath + "]");

            return savePath;
        }

        /// <summary>
        /// Request folder thumbnail path callback
        /// </summary>
        /// <param name="pUserData"> user data</param>
        /// <param name="handle"> handle </param>
        /// <param name="szData"> thumbnail path </param>
        private bool onFolderThumbPathCB(IntPtr pUserData, FolderThumbHandle handle, string szData)
        {
            // Receives the service's folder summary as JSON text. The fields read are an error
            // code, a folder thumbnail type, and parallel arrays of item paths and item types.
            MCLogger.E("szData:" + szData);
            JsonData jd = JsonHelper.ParseJson(szData);
            if (jd == null)
            {
                MCLogger.E("data is null");
                return false;
            }

            // User data is read as the list index plus one, so a pointer value of 0 gives -1 and
            // is treated as no folder.
            int folderIndex = (int)pUserData - 1;

            MCLogger.E("folder index: " + folderIndex);
            if (folderIndex == -1)
            {
                MCLogger.E("Can't find folder index");
                return false;
            }

            // get item
            MCContentBaseModel item = GetItem(folderIndex);

            if (GetContentDataList() == null || item == null)
            {
                MCLogger.E("GridList is null");
                return false;
            }

            // An error code of 0 means success. The reported folder type is copied onto the model
            // before the method decides whether anything else is needed.
            if (int.Parse(jd["csf_folder_thumbnail_error_code"]?.ToString(), CultureInfo.InvariantCulture) == 0)
            {
                MCCommonDefine.FolderType folderThumnailType = (MCCommonDefine.FolderType)(int)jd["csf_folder_thumbnail_type"];

                MCLogger.E(string.Format("eventcode success folder_thumb_type = [{0}]", folderThumnailType));
                item.ItemData.FolderType = folderThumnailType;
                if (folderThumnailType == MCCommonDefine.FolderType.FolderExistThumbnail)
                {
                    // For a folder that has a thumbnail, on a model with recording support,
                    // MCPvrApi decides from the first item's path whether to show it. If not, the
                    // folder is shown as having no content and ThumbnailDone is raised for its
                    // index without an image request.
                    bool modelSupportFlag = MCUtility.GetInstance().GetRecordSupportFlag();

                    if (modelSupportFlag == true)
                    {
                        bool show = MCPvrApi.IsShowFolderthumbnail(jd["csf_folder_thumbnail_items"][0].ToString());

                        if (show == false)
                        {
                            item.ItemData.FolderType = MCCommonDefine.FolderType.FolderNoContent;

                            ThreadMgr.StartNewTask(() =>
                            {
                                MCLogger.E("pvr no need to request folder thumbnail");
                            }, (t) => { Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("ThumbnailDone", folderIndex); }, true);

                            return true;
                        }
                    }

                    // The same 10240 KB free-space floor as requestThumbnail applies. Below it the
                    // folder keeps its type but no event is raised.
                    ulong availSize = MCThumbStorageUtil.GetMyContentsAvailableSpace();
                    MCLogger.E("AvailableMemory: " + availSize + "KB");
                    if (availSize <= 10 * 1024)
                    {
                        MCLogger.E("AvailableMemory + MyContentsOccupy < 10M");
                        return false;
                    }
                    // exist thumbnail, request current top dir thumbnail
                    RequestThumbParam info = new RequestThumbParam();
                    // The first listed item becomes the thumbnail source, and its type comes from
                    // the parallel types array. The image is saved under the folder's thumb id at
                    // a fixed 109 by 79, with the source type set to DLNA. The result returns
                    // through onThumbnail, which routes it to onFolderThumbDone because the
                    // folder's type is no longer Default.
                    info.param_origin_path = jd["csf_folder_thumbnail_items"][0].ToString();
                    info.param_media_type = (int)MCUtility.GetInstance().convertMediaType(int.Parse(jd["csf_folder_thumbnail_itemstype"][0].ToString(), CultureInfo.InvariantCulture));
                    info.param_save_path = getFolderThumbnailSavePath(item.ItemData.ThumbId);
                    info.param_thumb_width = 109;
                    info.param_thumb_height = 79;
                    info.param_source_type = (int)MCCommonDefine.CSFSourceType.CSF_EX_DLNA_ID;
                    info.param_video_frame_count = 1;
                    info.param_thumb_user_data = folderIndex;
                    sealWrap.requestThumbnail(onthumbnailcb, info);
                } // folder in folder or folder no content, set default
                else if (folderThumnailType == MCCommonDefine.FolderType.FolderInFolder || folderThumnailType == MCCommonDefine.FolderType.FolderNoContent)
                {
                    // Folders that hold only folders, or nothing, need no image request. The event
                    // alone reports them as done, with the type already stored on the model.
                    ThreadMgr.StartNewTask(() =>
                    {
                        MCLogger.E("on folder ThumbType folder in folder or folder no content");
                    }, (t) => { Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("ThumbnailDone", folderIndex); }, true);
                }
                return true;
            }
            else
            {
                // On a service error the folder is marked as having no content and ThumbnailDone
                // is still raised, so listeners hear about every folder they asked for.
                MCLogger.E("eventcode fail !");
                // error
                item.ItemData.FolderType = MCCommonDefine.FolderType.FolderNoContent;
                ThreadMgr.StartNewTask(() =>
                {
                    MCLogger.E("folder no content");
                }, (t) => { Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("ThumbnailDone", folderIndex); }, true);

                return false;
            }
        }

        /// <summary>
        /// Folder thumbnail done callback
        /// </summary>
        /// <param name="InValue"> value </param>
        public bool onFolderThumbDone(ThumbnailResult InValue)
        {
            // Completes a folder thumbnail. On success the saved path is stored if the folder was
            // marked as having a thumbnail; on failure a default icon is chosen from contenttype.
            // In both cases ThumbnailDone is raised with the folder index from a task
            // continuation.
            ThumbnailResultType eventCode = ThumbnailResultType.EV_CSF_ERROR_NONE;
            try
            {
                if (InValue == null)
                {
                    MCLogger.I("nValue is null, return");
                    return false;
                }

                // Once the application is terminating, results are dropped without touching the
                // models.
                if (MCGlobal.GetInstance().GetTerminateStatus())
                {
                    MCLogger.E("mycontent is exiting no need to update!");
                    return false;
                }

                eventCode = InValue.Thumb_error_code;
                MCLogger.E(string.Format("eventCode = [{0}]", eventCode));

                // Here the user data is the list index itself, as set in the request built by
                // onFolderThumbPathCB.
                int folderIndex = InValue.UserData;

                MCLogger.E("folder index: " + folderIndex);
                if (folderIndex < 0)
                {
                    MCLogger.E("Can't find folder index");
                    return false;
                }

                // get item
                MCContentBaseModel item = GetItem(folderIndex);

                if (GetContentDataList() == null)
                {
                    MCLogger.E("GridList is null");
                    return false;
                }

                if (item == null)
                {
                    MCLogger.E("item is null");
                    return false;
                }

                if (item.ItemData == null)
                {
                    MCLogger.E("ItemData is null");
                    return false;
                }

                // Only folder entries are updated. A result whose index points at a non-folder
                // entry is dropped.
                if (item.MediaItemType != MCCommonDefine.ContentItemType.eItemFolder)
                {
                    MCLogger.E(string.Format("ItemData type is [{0}], not folder", item.MediaItemType));
                    return false;
                }

                MCLogger.E("eventCode =" + eventCode);
                if (eventCode != ThumbnailResultType.EV_CSF_REQUEST_THUMBNAIL_SUCCESS)
                {
                    MCLogger.I("updateFolderIcon eventCode fail contenttype =" + contenttype);
                    string folderImage = null;

                    // CONTENT-FOLDER leaves folderImage null, so the stored path is cleared.
                    // Music, video, PVR and image types get default icons, and PVR shares the
                    // video icon. Any other type, including an empty string, returns without
                    // raising the event.
                    if (contenttype.Equals("CONTENT-FOLDER"))
                    {
                    }
                    else if (contenttype.Equals("CONTENT-MUSIC"))
                    {
                        folderImage = MCResourceController.GetMyContentsResourcePath("default icon/mycontents_icon_default_music.svg");
                    }
                    else if (contenttype.Equals("CONTENT-VIDEO"))
                    {
                        folderImage = MCResourceController.GetMyContentsResourcePath("default icon/mycontents_icon_default_video.svg");
                    }
                    else if (contenttype.Equals("CONTENT-PVR"))
                    {
                        folderImage = MCResourceController.GetMyContentsResourcePath("default icon/mycontents_icon_default_video.svg");
                    }
                    else if (contenttype.Equals("CONTENT-IMAGE"))
                    {
                        folderImage = MCResourceController.GetMyContentsResourcePath("default icon/mycontents_icon_default_photo.svg");
                    }
                    else
                    {
                        MCLogger.I("not folder");
                        return false;
                    }
                    MCLogger.I("eventCode fail folderImage = [" + folderImage + "]");
                    item.ItemData.FolderType = MCCommonDefine.FolderType.RequestThumbnailFail;
                    item.ItemData.ThumbnailPath = folderImage;
                    MCLogger.I("eventCode fail thumbnail done  ");
                }
                else
                {
                    // Save_path[0] is stored only when the folder is marked FolderExistThumbnail.
                    // For other types the event is raised without a new path.
                    if (item.ItemData.FolderType == MCCommonDefine.FolderType.FolderExistThumbnail)
                    {
                        MCLogger.E(string.Format("eventCode success index: [{0}],  thumbnail path: [{1}]", folderIndex, InValue.Save_path[0]));
                        item.ItemData.ThumbnailPath = InValue.Save_path[0];
                    }

                    MCLogger.I("eventCode success thumbnail done  ");
                }

                ThreadMgr.StartNewTask(() =>
                {
                    MCLogger.E("on folder Thumbnail finish");
                    // csf event callback doesn't run in UI thread, so CreateView() will crash
                }, (t) =>
                {
                    EventMediator.Trigger("ThumbnailDone", folderIndex);
                }, true);
            }
            catch (Exception e)
            {
                MCLogger.E("new  error: " + e.Message);
            }
            // True is returned even when the body threw and the error was logged, so the caller
            // cannot tell success from a caught failure.
            return true;
        }

        /// <summary>
        /// cancel request folder thumbnail
        /// </summary>
        public void cancelRequestFolderThumb()
        {
            // Cancels each tracked folder request, then all plain thumbnail requests as well, and
            // forgets the handles. Results for the cancelled requests are not waited for.
            MCLogger.E("");
            if (foldreqlist == null)
            {
                MCLogger.E("foldreqlist is null");
                return;
            }
            for (int i = 0; i < foldreqlist.Count; i++)
            {
                MCFolderRequestModel folreq = (MCFolderRequestModel)foldreqlist[i];
                sealWrap.cancelRequestFolderThumb(folreq);
            }
            sealWrap.CancelAllThumbnailRequest();
            foldreqlist.Clear();
        }

        /// <summary>
        /// Cancel all thumbnail request
        /// </summary>
        public void CancelAllThumbnailRequest()
        {
            sealWrap.CancelAllThumbnailRequest();
        }

        /// <summary>
        /// Request thumbnail info callback
        /// </summary>
        /// <param name="InValue"> thumbnail info  </param>
        private bool onThumbnail(ThumbnailResult InValue)
        {
            // Single entry point for thumbnail results. Folder-thumbnail successes go to
            // onFolderThumbDone. Plain successes for entries whose FolderType is not Default also
            // go there, which covers the images requested from onFolderThumbPathCB. All other
            // result codes are ignored.
            MCLogger.I("");
            ThumbnailResultType eventCode = ThumbnailResultType.EV_CSF_REQUEST_FOLDER_THUMB_SUCCESS;
            if (InValue == null)
            {
                MCLogger.I("InValue is null, return");
                return false;
            }
            eventCode = InValue.Thumb_error_code;
            MCLogger.E(string.Format("eventCode = [{0}]", eventCode));
            switch (eventCode)
            {
                case ThumbnailResultType.EV_CSF_REQUEST_FOLDER_THUMB_SUCCESS:
                    onFolderThumbDone(InValue);
                    break;
                case ThumbnailResultType.EV_CSF_REQUEST_THUMBNAIL_SUCCESS:
                    {
                        int indexOfList = InValue.UserData;
                        MCLogger.E(string.Format("indexOfList = [{0}]", indexOfList));

                        string thumPath = InValue.Save_path[0];
                        MCLogger.E("thumPath = [" + thumPath + "]");

                        // get Item
                        MCContentBaseModel item = GetItem(indexOfList);
                        MCLogger.E("item = " + item?.ItemData?.DisplayName);

                        if (item != null)
                        {
                            MCLogger.E("FolderType = " + item?.ItemData?.FolderType);
                            // folder thumbnail
                            if (item.ItemData?.FolderType != MCCommonDefine.FolderType.Default)
                            {
                                onFolderThumbDone(InValue);
                                break;
                            }

                            // The new file is registered in the thumbnail cache under the item's
                            // key: in the music player's store when it is running, otherwise in
                            // the browser's. Only when registration succeeds does the model get
                            // the path and an event get raised.
                            bool result = MCThumbStorageUtil.Add(item?.ItemData?.ThumbId, thumPath,
                                (MCCommonFunction.IsMusicExist()) ? "requestDataForMusicplayer" : "requestDataForBrowser");

                            if (result == true)
                            {
                                if (item.ItemData != null)
                                {
                                    item.ItemData.ThumbDone = true;
                                    item.ItemData.ThumbnailPath = thumPath;
                                    MCLogger.E("thum exist");
                                }

                                MCLogger.E("thumPath = " + thumPath);

                                ThreadMgr.StartNewTask(() =>
                                {
                                    MCLogger.E("finish");

                                }, (t) =>
                                {
                                    //csf event callback doesn't run in UI thread, so CreateView() will crash
                                    if (MCCommonFunction.IsMusicExist())
                                    {
                                        MCLogger.E("musicplayer exist, to update music thumbnail");

                                        EventMediator.Trigger("MusicPlayerThumbnailDone", indexOfList);
                                    }
                                    else
                                    {
                                        MCLogger.E("browser exist, to update grid item thumbnail");
                                        EventMediator.Trigger("ThumbnailDone", indexOfList);
                                    }
                                }, true);
                            }
                            else
                            {
                                MCLogger.E("Add err = " + item?.ItemData?.DisplayName);
                            }
                            MCLogger.E(string.Format("eventCode = [{0}]", eventCode));
                        }
                        break;
                    }
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// clear smart view data
        /// </summary>
        public void clearSmartViewData()
        {
            // Clears only the first-level pairs, so the next requestSmartViewData starts again
            // from the top-level folder lookup. requestSmartViewData clears the second-level list
            // itself.
            MCLogger.I("");
            SmartView1stFolderId.Clear();
        }

        /// <summary>
        /// clear data
        /// </summary>
        public void Clear()
        {
            // Drops both lists, so GetItem returns null until the next load allocates fresh ones.
            // Folder request handles, Smart View ids and recordingNum are left as they are.
            MCLogger.E("clear all data");
            if (dataList != null)
            {
                dataList.Clear();
                dataList = null;
            }

            if (groupList != null)
            {
                groupList.Clear();
                groupList = null;
            }
        }

        /// <summary>
        /// Get fist request of the data
        /// </summary>
        /// <param name="requestOption"> request list info </param>
        public bool requestFirstData(MCRequestOption requestOption)
        {
            // Starts a fresh list request whose result goes to firstDataDone. firstDataDone looks
            // for a DCIM folder before deciding what to show.
            MCLogger.E("");
            sortType = requestOption.param_sort_category;
            sourceType = requestOption.param_source_name;

            // Registers thumbnailFileRemove, so removing a browser thumbnail file clears ThumbDone
            // on the matching entry.
            MCThumbStorageUtil.AddFileRemoveEventCallback(thumbnailFileRemove, "requestDataForBrowser");
            sealWrap.DisconnectCsf();
            return sealWrap.requestList(requestOption, firstDataDone);
        }

        /// <summary>
        /// Callback of request_first_data
        /// </summary>
        /// <param name="pUserData"> user data</param>
        /// <param name="agent"> request handle </param>
        /// <param name="eventtype"> event type </param>
        /// <param name="nHandle"> agent handle </param>
        /// <param name="szData"> event data </param>
        private bool firstDataDone(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, string szData)
        {
            // On success it looks for a top-level DCIM folder. When one is found, the
            // EnterPtpFolder event asks for it by id and no data-ready notice is sent from here.
            // Otherwise the root is loaded into dataList and setDataReady follows. An error sends
            // setDataReady without loading items.
            MCLogger.E("resultEvent:" + eventtype.ToString());
            switch (eventtype)
            {
                //SEF_CSF_EVENT_REQUEST_LIST_SUCCESS = 0,
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_SUCCESS:
                    String id = getDCIMFolder();
                    if (id == null)
                    {
                        MCLogger.E(" firstDataDone not find id");
                        getPtpRootContents();
                        ThreadMgr.StartNewTask(() =>
                        {
                            MCLogger.E("firstDataDone  getPtpRootContents finish");
                            // csf event callback doesn't run in UI thread, so CreateView() will crash
                        }, (t) =>
                        {
                            MCLogger.E("firstDataDone finish thread id:" + Thread.CurrentThread.ManagedThreadId.ToString());
                            setDataReady();
                        }, true);
                    }
                    else
                    {
                        ThreadMgr.StartNewTask(() =>
                        {
                            MCLogger.E("finish");
                            // csf event callback doesn't run in UI thread, so CreateView() will crash
                        }, (t) =>
                        {
                            MCLogger.E("finish thread id:" + Thread.CurrentThread.ManagedThreadId.ToString());
                            EventMediator.Trigger("EnterPtpFolder", id);
                        }, true);
                    }
                    break;
                //SEF_CSF_EVENT_REQUEST_LIST_ERROR = 1,
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_ERROR:
                    ThreadMgr.StartNewTask(() =>
                    {
                        MCLogger.E("fail finish");
                        // csf event callback doesn't run in UI thread, so CreateView() will crash
                    }, (t) =>
                    {
                        MCLogger.E("finish thread id:" + Thread.CurrentThread.ManagedThreadId.ToString());
                        setDataReady();
                    }, true);
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Get the root contents of the PTP device
        /// </summary>
        private void getPtpRootContents()
        {
            MCLogger.E("getPtp Root Contents");
            //csf request list success and the data service have finish makeing  item list to single folder
            PageParam info = new PageParam();

            // Uses the same page setup as the other loaders: a sort-dependent mask, 8 columns by 2
            // rows, no padding, every group, ascending order.
            info.Mask = getPageStylebyCategory(sortType);
            info.Column = 8;
            info.Row = 2;
            info.NeedPadding = false;
            info.GroupIndex = -1;
            info.Order = PageOrder.PAGE_ORDER_ASC;
            try
            {
                sealWrap.SetPageStyle(info);

                int itemTotalCount = sealWrap.GetItemCount();
                MCLogger.I("totalCount: " + itemTotalCount.ToString());

                // An existing list is kept and new placeholders are appended to it, so Clear has
                // to run first to get a root list without leftovers.
                if (dataList == null)
                {
                    dataList = new List<Object>(itemTotalCount);
                }


                getItemList(0, itemTotalCount);
            }
            catch (Exception e)
            {
                MCLogger.E("getItems error: " + e.Message);
            }
        }

        /// <summary>
        /// Find the DCIM folder
        /// </summary>
        /// <returns> id of the DCIM folder, or null </returns>
        private String getDCIMFolder()
        {
            //csf request list success and the data service have finish makeing  item list to single folder
            PageParam info = new PageParam();
            info.Mask = getPageStylebyCategory(sortType);
            info.Column = 8;
            info.Row = 2;
            info.NeedPadding = false;
            info.GroupIndex = -1;
            info.Order = PageOrder.PAGE_ORDER_ASC;
            try
            {
                sealWrap.SetPageStyle(info);
                int itemTotalCount = sealWrap.GetItemCount();
                // Fetches every item in one call. The first item whose DISPLAY_NAME is exactly
                // DCIM, case included, returns its ID_CSF. Any error is logged and treated as not
                // found.
                JsonData itemList = sealWrap.GetContentItemList(0, itemTotalCount);
                MCLogger.E("JsonItems:" + itemList);

                if (itemList != null)
                {
                    int realCount = (int)itemList["param_count"];
                    String contentid = "";
                    JsonData item = null;
                    JsonData items = null;
                    contentid = (String)itemList["param_item_list"];
                    // param_item_list is itself a JSON string, so it is parsed a second time to
                    // get the item array.
                    items = JsonMapper.ToObject(contentid);
                    if (items != null)
                    {
                        for (int i = 0; i < realCount; i++)
                        {
                            item = items[i];
                            MCLogger.E("item :" + i + " : " + item);

                            if ((String)item["DISPLAY_NAME"] == "DCIM")
                            {
                                MCLogger.E("getDCIMFolder get DCIM:");
                                String id_csf = (String)item["ID_CSF"];
                                return id_csf;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("getItems error: " + e.Message);
            }
            return null;

        }

        /// <summary>
        /// Request data for NUI smart view
        /// </summary>
        /// <param name="options"> request list info </param>
        /// <param name="type"> folder type </param>
        public bool requestSmartViewData(MCRequestOption options, String type)
        {
            // Smart View data takes up to three list requests: the top level (cached as name and
            // id pairs in SmartView1stFolderId), a second level under the chosen folder, and then
            // the contents of one second-level folder. Each step's callback starts the next, and
            // every failure path ends in requestSmartViewDataFail, so the view still gets a
            // data-ready notice.
            MCLogger.E("type: [" + type + "], param_scan_path : [" + options.param_scan_path + "]");

            // Disposing the timers of an earlier chain stops their scheduled runs before a new
            // chain begins.
            if (getSmartView2ndFolerTimer != null)
            {
                getSmartView2ndFolerTimer.Dispose();
                getSmartView2ndFolerTimer = null;
            }

            if (getSmartViewContentTimer != null)
            {
                getSmartViewContentTimer.Dispose();
                getSmartViewContentTimer = null;
            }
            SmartView2ndFolderId.Clear();

            // The scan path and content type are kept in fields because the timer callbacks build
            // their own request options from them.
            smartViewScanPath = options.param_scan_path;
            smartViewContentType = options.param_content_type;

            MCLogger.E(string.Format("self.SmartView1stFolderId.length: [{0}]", SmartView1stFolderId.Count));

            if (SmartView1stFolderId.Count > 0)
            {

                String folderId = "";
                // Names sit at even indexes and ids at odd ones. With Photos, p1, Music, m1 and
                // type Music, folderId becomes m1. When a name appears twice, the last match wins.
                for (int i = 0; i < SmartView1stFolderId.Count; i += 2)
                {
                    if (type == SmartView1stFolderId[i])
                    {
                        folderId = SmartView1stFolderId[i + 1];
                        MCLogger.E("content base collection requestSmartViewDataList Finde folder");
                    }
                }

                // When no name matches, the scan path on the caller's options is cleared and
                // failure is reported at once.
                if (folderId == "")
                {
                    options.param_scan_path = "";
                    MCLogger.E("csf requestList  requestSmartViewDataList fail,  display no data");
                    requestSmartViewDataFail();
                    return false;
                }
                options.param_folder_id = folderId;
                sortType = options.param_sort_category;
                sourceType = options.param_source_name;
                MCLogger.E(": scanPath: [" + options.param_scan_path + "] contentType: [" + options.param_content_type + "] sortType: [" + options.param_sort_category + "]");
                MCLogger.E("getSmartView2ndDepthFolder");
                // With cached top-level ids, the request goes straight to the second level.
                if (sealWrap.requestSmartViewList(options, smartview2nddepthcb) == false)
                {
                    requestSmartViewDataFail();
                    MCLogger.E("csf requestList  getSmartView2ndDepthFolderId fail,  display no data");
                }
            }
            else
            {
                MCLogger.E("getSmartView1stDepthFolder");
                sortType = options.param_sort_category;
                sourceType = options.param_source_name;
                MCLogger.E(": scanPath: [" + options.param_scan_path + "] contentType: [" + options.param_content_type + "] sortType: [" + options.param_sort_category + "]");
                // Without cached ids, the top level is requested first, and its callback fills the
                // cache.
                sealWrap.DisconnectCsf();
                if (sealWrap.requestSmartViewList(options, getSmartView1stDepthFolderId) == false)
                {
                    requestSmartViewDataFail();
                    MCLogger.E("getSmartView1stDepthFolder fail,  display no data");
                }
            }
            // Returns true whenever a request was attempted, even one that failed to start. That
            // failure is reported through the data-ready notice instead.
            return true;
        }

        /// <summary>
        /// Callback of request_data_NUI
        /// </summary>
        /// <param name="pUserData"> user data</param>
        /// <param name="agent"> request handle </param>
        /// <param name="eventtype"> event type </param>
        /// <param name="nHandle"> agent handle </param>
        /// <param name="szData"> event data </param>
        public bool getSmartView1stDepthFolderId(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, string szData)
        {
            MCLogger.E("eventType:" + eventtype.ToString());
            switch (eventtype)
            {
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_SUCCESS:
                    MCLogger.E("SEF_CSF_EVENT_REQUEST_LIST_SUCCESS ");
                    MCLogger.E("self.SmartView1stFolderId.length:" + SmartView1stFolderId.Count.ToString());
                    // The cache is filled only when it is empty, so a repeated success event does
                    // not add duplicate pairs.
                    if (SmartView1stFolderId.Count == 0)
                    {
                        MCLogger.E("self.SmartView1stFolderId.length === 0");

                        getSmartView1stItems();
                    }
                    break;
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_ERROR:
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_CANCEL:
                    // An error or a cancellation ends the chain with a data-ready notice and
                    // returns false to the service.
                    requestSmartViewDataFail();
                    return false;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Get the first depth folder ids of SmartView
        /// </summary>
        public bool getSmartView1stItems()
        {
            //csf request list success and the data service have finish makeing  item list to single folder
            PageParam info = new PageParam();

            // Uses the groupIndex field, initialised to -1, where the other loaders pass -1
            // directly.
            info.Mask = getPageStylebyCategory(sortType);
            info.Column = 8;
            info.Row = 2;
            info.NeedPadding = false;
            info.GroupIndex = groupIndex;
            info.Order = PageOrder.PAGE_ORDER_ASC;
            sealWrap.SetPageStyle(info);

            int item_count = sealWrap.GetItemCount();
            itemCount = item_count;

            MCLogger.E("getSmartView1stItems total item count:" + item_count.ToString());
            // Each item adds its TITLE and then its ID_CSF, building the flat pair list that the
            // lookups walk two at a time.
            for (int i = 0; i < itemCount; i++)
            {
                String contentid = getItemValue(i, "ID_CSF");
                String foldName = getItemValue(i, "TITLE");

                MCLogger.E("folderName: " + foldName);
                MCLogger.E("contentid: " + contentid);
                SmartView1stFolderId.Add(foldName);
                SmartView1stFolderId.Add(contentid);
            }

            if (getSmartView2ndFolerTimer != null)
            {
                getSmartView2ndFolerTimer.Dispose();
                getSmartView2ndFolerTimer = null;
            }

            // A due time of 0 runs the callback at once on a thread-pool thread, outside this
            // service callback. The callback disposes the timer first, so the 1000 ms period
            // normally never fires a second time.
            getSmartView2ndFolerTimer = new global::System.Threading.Timer(new TimerCallback(onGetSmartView2ndFolerTimeOut), this, 0, 1000);

            MCLogger.E("get SmartView 1st Items id finish");

            return true;
        }

        /// <summary>
        /// get item value
        /// </summary>
        /// <param name="index"> index of list </param>
        /// <param name="field"> field of info </param>
        public string getItemValue(int index, string field)
        {
            return sealWrap.getItemValue(index, field);
        }

        /// <summary>
        /// on get smart view 2nd folder on timer interval
        /// </summary>
        /// <param name="obj"> use this data for timer</param>
        public void onGetSmartView2ndFolerTimeOut(object obj)
        {
            MCLogger.E("");
            if (getSmartView2ndFolerTimer != null)
            {
                getSmartView2ndFolerTimer.Dispose();
                getSmartView2ndFolerTimer = null;
            }

            String folderId = "";
            String folderName = "";

            // The top-level folder is chosen by content type: images use Photos, music uses Music,
            // and every other type uses Videos. The names must match the TITLE values cached from
            // the top level exactly.
            if (smartViewContentType.Equals("CONTENT-IMAGE"))
            {
                folderName = "Photos";
            }
            else if (smartViewContentType.Equals("CONTENT-MUSIC"))
            {
                folderName = "Music";
            }
            else
            {
                folderName = "Videos";
            }

            for (int i = 0; i < SmartView1stFolderId.Count; i += 2)
            {
                MCLogger.E("SmartView1stFolderId " + SmartView1stFolderId[i]);
                if (folderName == SmartView1stFolderId[i])
                {
                    folderId = SmartView1stFolderId[i + 1];
                }
            }

            if (folderId == "")
            {
                MCLogger.E("csf requestList fail,  display no data");
                requestSmartViewDataFail();
            }
            else
            {
                MCLogger.E("smartViewScanPath = " + smartViewScanPath);
                // The second-level request is built from scratch with the DLNA source, the folder
                // category, the browser request type, and the stored scan path and content type.
                MCRequestOption requestOption = new MCRequestOption();
                requestOption.param_source_name = "SOURCE_DLNA";
                requestOption.param_scan_path = smartViewScanPath;
                requestOption.param_content_type = smartViewContentType;
                requestOption.param_sort_category = "CATEGORY-FOLDER";
                requestOption.param_prepare_data = "test";
                requestOption.param_folder_id = folderId;
                requestOption.param_type = "requestDataForBrowser";

                if (sealWrap.requestSmartViewList(requestOption, smartview2nddepthcb) == false)
                {
                    requestSmartViewDataFail();
                    MCLogger.E("csf requestList fail,  display no data");
                }
            }
        }

        /// <summary>
        /// Get the second folder id of SmartView
        /// </summary>
        /// <param name="pUserData"> user data </param>
        /// <param name="agent"> request handle </param>
        /// <param name="eventtype"> event type </param>
        /// <param name="nHandle"> agent handle </param>
        /// <param name="szData"> event data </param>
        public bool getSmartView2ndDepthFolderId(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, string szData)
        {
            MCLogger.E("eventType:" + eventtype.ToString());
            switch (eventtype)
            {
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_SUCCESS:
                    MCLogger.E("SEF_CSF_EVENT_REQUEST_LIST_SUCCESS ");
                    MCLogger.E("self.SmartView2ndFolderId.length:" + SmartView2ndFolderId.Count.ToString());
                    // The list is cleared before it is refilled, so a repeated success event does
                    // not mix pairs from two responses.
                    SmartView2ndFolderId.Clear();
                    getSmartView2ndDepthFolder();
                    break;
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_ERROR:
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_CANCEL:
                    requestSmartViewDataFail();
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Get the second depth folder ids of SmartView
        /// </summary>
        public bool getSmartView2ndDepthFolder()
        {
            PageParam info = new PageParam();

            info.Mask = getPageStylebyCategory(sortType);
            info.Column = 8;
            info.Row = 2;
            info.NeedPadding = false;
            info.GroupIndex = groupIndex;
            info.Order = PageOrder.PAGE_ORDER_ASC;
            sealWrap.SetPageStyle(info);

            int item_count = sealWrap.GetItemCount();
            MCLogger.E("total item count:" + item_count.ToString());
            // An empty second level ends the chain with a failure notice and starts no timer.
            if (item_count == 0)
            {
                MCLogger.E("csf requestList fail,  display no data");
                requestSmartViewDataFail();
                return false;
            }
            else
            {
                for (int i = 0; i < item_count; i++)
                {
                    String contentid = getItemValue(i, "ID_CSF");
                    String foldName = getItemValue(i, "TITLE");
                    MCLogger.E("folderName: [" + foldName + "], contentid: [" + contentid + "]");
                    SmartView2ndFolderId.Add(foldName);
                    SmartView2ndFolderId.Add(contentid);
                }

                if (getSmartViewContentTimer != null)
                {
                    getSmartViewContentTimer.Dispose();
                    getSmartViewContentTimer = null;
                }

                // Uses the same one-shot timer pattern as the first level, with a 500 ms period.
                getSmartViewContentTimer = new global::System.Threading.Timer(new TimerCallback(onGetSmartViewContent), this, 0, 500);

                MCLogger.E("id finish");
                return true;
            }
        }

        /// <summary>
        /// Timer for get contents
        /// </summary>
        /// <param name="obj"> use this param for timer </param>
        public void onGetSmartViewContent(object obj)
        {
            MCLogger.E("");
            if (getSmartViewContentTimer != null)
            {
                getSmartViewContentTimer.Dispose();
                getSmartViewContentTimer = null;
            }

            String folderId = "";
            MCLogger.E("SmartView2ndFolderId length" + SmartView2ndFolderId.Count.ToString());
            // Pairs are added two at a time, so a count above 2 means at least two folders. The
            // second folder's id at index 3 is then used, otherwise the first folder's id at index
            // 1. With A, a, B, b the request uses b. With no folders the id is empty.
            if (SmartView2ndFolderId.Count > 2)
            {
                folderId = SmartView2ndFolderId[3];
            }
            else if (SmartView2ndFolderId.Count > 1)
            {
                folderId = SmartView2ndFolderId[1];
            }
            else
            {
                MCLogger.E("SmartView2ndFolderId length < 1 set scanPath = null");
                folderId = "";
            }

            MCRequestOption requestOption = new MCRequestOption();
            requestOption.param_source_name = "SOURCE_DLNA";
            requestOption.param_scan_path = smartViewScanPath;
            requestOption.param_content_type = smartViewContentType;
            requestOption.param_sort_category = "CATEGORY-FOLDER";
            requestOption.param_prepare_data = "test";
            requestOption.param_folder_id = folderId;
            requestOption.param_type = "requestDataForBrowser";

            // Before the list request, the photo player's settings are written from these options
            // and the browser thumbnail removal hook is registered, as requestList does for
            // browser requests.
            MCPhotoController.writeVconfForPhotoPlayer(requestOption);
            MCThumbStorageUtil.AddFileRemoveEventCallback(thumbnailFileRemove, "requestDataForBrowser");

            // requestType switches to the browser value, so later thumbnail sizes and getItems use
            // browser settings.
            requestType = requestOption.param_type;
            MCLogger.E("to requestType = [" + requestType + "]");
            sealWrap.requestList(requestOption, smartviewcontentlistcb);
        }

        /// <summary>
        /// Parse Events of Smart View Content List
        /// </summary>
        /// <param name="pUserData"> user data</param>
        /// <param name="agent"> request handle </param>
        /// <param name="eventtype"> event type </param>
        /// <param name="nHandle"> agent handle </param>
        /// <param name="szData"> event data </param>
        public bool onSmartViewContentListParse(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, string szData)
        {
            MCLogger.E(string.Format("eventType = [{0}]", eventtype));
            // UHD metadata events are acknowledged without touching the list or sending a notice.
            if (eventtype == EventType.SEF_CSF_EVENT_GET_UHD_META_SUCCESS)
            {
                MCLogger.E("getUhdMetaDataSuccess return");
                return true;
            }

            switch (eventtype)
            {
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_SUCCESS:
                    //csf request list success and the data service have finish makeing  item list to single folder
                    MCLogger.E("parse SEF_CSF_EVENT_REQUEST_LIST_SUCCESS ");
                    MCLogger.E("SmartView2ndFolderId.length:" + SmartView2ndFolderId.Count.ToString());
                    MCLogger.E("SmartView1stFolderId.length:" + SmartView1stFolderId.Count.ToString());
                    // Loads the items into dataList on this callback's thread. The notice is
                    // raised afterwards from the task continuation.
                    getItems();
                    ThreadMgr.StartNewTask(() =>
                    {
                        MCLogger.E("Content List Parse finish");
                        // csf event callback doesn't run in UI thread, so CreateView() will crash
                    }, (t) =>
                    {
                        MCLogger.E("requestList finish thread id:" + Thread.CurrentThread.ManagedThreadId.ToString());
                        setDataReady();
                    }, true);
                    break;

                case EventType.SEF_CSF_EVENT_REQUEST_LIST_ERROR:
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_CANCEL:
                    MCLogger.E(string.Format("request list eventType: [{0}]", eventtype));
                    requestSmartViewDataFail();
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Request smart view data fail
        /// </summary>
        public void requestSmartViewDataFail()
        {
            MCLogger.E("SmartView requestList fail,  display no data");
            // Sends the data-ready notice with whatever eventType and lists are current. It does
            // not clear dataList, so items from an earlier load stay readable.
            ThreadMgr.StartNewTask(() =>
            {
                MCLogger.E("firstDataDone fail finish");
                // csf event callback doesn't run in UI thread, so CreateView() will crash
            }, (t) =>
            {
                MCLogger.E("firstDataDone finish thread id:" + Thread.CurrentThread.ManagedThreadId.ToString());
                setDataReady();
            }, true);
        }

        /// <summary>
        /// request list about folder, pvr.
        /// </summary>
        /// <param name="requestOption">Request list info</param>
        public bool requestList(MCRequestOption requestOption)
        {
            // requestType is stored before the empty check, so even a rejected call changes it.
            MCLogger.E(string.Format("requestOption.isPartial : [{0}]", requestOption.param_is_partial));
            requestType = requestOption.param_type;
            MCLogger.E("to requestType = [" + requestType + "]");
            if (string.IsNullOrEmpty(requestOption.param_type))
            {
                return false;
            }

            sortType = requestOption.param_sort_category;
            sourceType = requestOption.param_source_name;

            // [Lifecycle]:After MyContents launches, for the first time, if users start playing music in the media list, 
            // user may press BACK key to exit MyContents when it is playing. Then start MyContents, it causes two 
            // Browser APP runs. Then CSF will be abnormal, and then MyContents media list no data.
            if (requestOption.param_type.Equals("requestDataForBrowser") && !requestOption.partialUpdate)
            {
                MCLogger.E("requestList  DisconnectCsf ");
                sealWrap.DisconnectCsf();
            }

            if (requestOption.param_type.Equals("requestDataForMusicplayer"))
            {
                MCLogger.E("to request data for musicplayer");

                // The selected flag matters only to getItems for music player requests.
                selected = requestOption.param_selected;

                MCThumbStorageUtil.AddFileRemoveEventCallback(thumbnailFileRemove, "requestDataForMusicplayer");
                // Music requests use a separate service call, but both paths use contentListParse
                // as the callback.
                requestListRes = sealWrap.RequestListForMusic(requestOption, contentlistparsecb);
            }
            else if (requestOption.param_type.Equals("requestDataForBrowser"))
            {
                isInfolder = requestOption.in_folder;
                MCLogger.E(string.Format("requestList in_folder: [{0}]", isInfolder));
                thumbnailBase = requestOption.thumbnailBase;

                if (MCGlobal.GetInstance().IsFirstLaunch && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    // skip write vcon, PhotoPlayer will write too many vconf when launching
                }
                else
                {
                    MCLogger.E("to write vconf for photoplayer");
                    MCPhotoController.writeVconfForPhotoPlayer(requestOption);
                }

                MCThumbStorageUtil.AddFileRemoveEventCallback(thumbnailFileRemove, "requestDataForBrowser");
                requestListRes = sealWrap.requestList(requestOption, contentlistparsecb);

                // A request that fails to start never reaches contentListParse, so the notice is
                // raised here instead to let the view show an empty list.
                if (requestListRes == false)
                {
                    MCLogger.E("requestList fail, will not trigger contentListParse, create UI directly");
                    ThreadMgr.StartNewTask(() =>
                    {
                        MCLogger.E("requestList fail, display no contents");
                        // csf event callback doesn't run in UI thread, so CreateView() will crash
                    }, (t) =>
                    {
                        MCLogger.E(string.Format("requestList fail, thread id: [{0}]", Thread.CurrentThread.ManagedThreadId));
                        setDataReady();
                    }, true);
                }
            }
            // A request type other than the two handled values leaves requestListRes at its
            // previous value, and that value is returned.
            return requestListRes;
        }

        /// <summary>
        /// Content List Parse
        /// </summary>
        /// <param name="pUserData">User data</param>
        /// <param name="agent">Request handle.</param>
        /// <param name="eventtype">Event type</param>
        /// <param name="nHandle">Agent handle</param>
        /// <param name="szData">Event data.</param>
        private bool contentListParse(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, string szData)
        {
            MCLogger.E("");
            // The Streamline annotations close marker 203 and wrap the parse and task setup in
            // marker 204.
            StreamLineLog.End(203);
            StreamLineLog.Start(204, Interop.Streamline.AnnotateColor.Red, "ContentViewCollection.contentListParse");

            // Parsing runs for every event type. The notice is sent afterwards in every case,
            // including errors and partial updates, and carries the event type that parseCotnent
            // recorded.
            parseCotnent(agent, eventtype, nHandle);

            ThreadMgr.StartNewTask(() =>
            {
                MCLogger.E("parseCotnent finish");
                // csf event callback doesn't run in UI thread, so CreateView() will crash
            }, (t) =>
            {
                MCLogger.E(string.Format("requestList finish thread id: [{0}]", Thread.CurrentThread.ManagedThreadId));
                setDataReady();
            }, true);
            StreamLineLog.End(204);

            return true;
        }

        /// <summary>
        /// Bind the data ready event callback
        /// </summary>
        /// <param name="eventCb"> Data ready event </param>
        public void BindDataReadyCommand(DataReadyDelegate eventCb)
        {
            // Only one listener is kept, and binding again replaces it.
            dataReadyEvent = eventCb;
        }

        /// <summary>
        /// Send a notice when data is ready
        /// </summary>
        private void setDataReady()
        {
            MCLogger.E("setDataReady");
            // The notice carries the last list event type as an int, whether that event was
            // partial, and the request type. With no listener bound, nothing happens.
            JsonData data = new JsonData();
            data["RequestCode"] = (int)eventType;
            data["PartialEvent"] = partialEvent;
            data["RequestType"] = requestType;
            dataReadyEvent?.Invoke(data);
        }

        /// <summary>
        /// Parse contents in callback of csf
        /// </summary>
        /// <param name="agent"> request list handle </param>
        /// <param name="eventtype"> event type </param>
        /// <param name="nHandle"> agent handle </param>
        private void parseCotnent(AgentHandle agent, EventType eventtype, int nHandle)
        {
            // Records the event type and the partial flag for setDataReady. An nHandle of 0 means
            // a full result, and any other value means a partial one.
            eventType = eventtype;
            MCLogger.E(string.Format("resultEvent: [{0}]", eventType));
            partialEvent = (nHandle == 0) ? false : true;

            switch (eventType)
            {
                //SEF_CSF_EVENT_REQUEST_LIST_SUCCESS = 0,
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_SUCCESS:
                    //csf request list success and the data service have finish makeing  item list to single folder
                    if (sortType.Equals("CATEGORY-FOLDER-DATE") || sortType.Equals("CATEGORY-FOLDER-CHANNEL_NUM"))
                    {
                        MCLogger.E("sortType : [" + sortType + "]");
                        getGroups();
                    }
                    MCLogger.E("To get items");

                    getItems();
                    break;

                //SEF_CSF_EVENT_REQUEST_LIST_ERROR = 1,
                case EventType.SEF_CSF_EVENT_REQUEST_LIST_ERROR:
                    //csf can't read the Device path ,so the data count is zero.
                    MCLogger.E("request fail");
                    break;

                //SEF_CSF_EVENT_PARTIAL_UPDATE = 3,
                case EventType.SEF_CSF_EVENT_PARTIAL_UPDATE:
                    MCLogger.E("partial update");
                    break;

                default:
                    break;
            }


        }

        /// <summary>
        /// Get page style by condition
        /// </summary>
        /// <param name="sortType"> sort type </param>
        private int getPageStylebyCategory(String sortType)
        {
            // PageStyle
            int pageStyle = 0;
            // Title sorts, the UHD-with-upper-folder sort, and every unlisted sort give a
            // one-level page. Date and channel sorts give a grouped page. Being inside a folder
            // selects the variant with the top-folder entry in each case.
            switch (sortType)
            {
                case "CATEGORY-FOLDER-TITLE":
                case "CATEGORY-UHD-FOLDER-WITHUPFOLDER":
                    {
                        if (isInfolder == true)
                        {
                            pageStyle = (int)PageStyle.PAGE_STYLE_ONEDEPTH_WITH_TOPFOLDER_WITHFOLDER;
                        }
                        else
                        {
                            pageStyle = (int)PageStyle.PAGE_STYLE_ONEDEPTH_WITHFOLDER;
                        }
                        break;
                    }
                case "CATEGORY-FOLDER-DATE":
                case "CATEGORY-FOLDER-CHANNEL_NAME":
                case "CATEGORY-FOLDER-CHANNEL_NUM":
                    {
                        if (isInfolder == true)
                        {
                            pageStyle = (int)PageStyle.PAGE_STYLE_GROUP_WITH_TOPFOLDER_WITHFOLDER;
                        }
                        else
                        {
                            pageStyle = (int)PageStyle.PAGE_STYLE_GROUP_WITH_FOLDER;
                        }
                        break;
                    }
                default:
                    {
                        if (isInfolder == true)
                        {
                            pageStyle = (int)PageStyle.PAGE_STYLE_ONEDEPTH_WITH_TOPFOLDER_WITHFOLDER;
                        }
                        else
                        {
                            pageStyle = (int)PageStyle.PAGE_STYLE_ONEDEPTH_WITHFOLDER;
                        }
                        break;
                    }
            }
            return pageStyle;
        }

        /// <summary>
        /// Get page style of group 
        /// </summary>
        private int getPageStyleofGroup()
        {
            return (int)PageStyle.PAGE_STYLE_GROUP;
        }

        /// <summary>
        /// Update group list
        /// </summary>
        /// <param name="itemTotalCount"> Total items count </param>
        private void updateGroupList(int itemTotalCount)
        {
            MCLogger.E("itemTotalCount:" + itemTotalCount.ToString());
            // With no group list there is nothing to reconcile, and the method returns before
            // counting.
            if (groupList == null)
            {
                return;
            }
            int sizeCount = 0;
            int groupCount = groupList.Count;

            for (int i = 0; i < groupCount; i++)
            {
                MCContentGroupModel group = groupList[i] as MCContentGroupModel;

                if (group != null)
                {
                    sizeCount += group.Size;
                }
                else
                {
                    MCLogger.E("group " + i.ToString() + " is null");
                }
            }

            // Items that no group covers go into one extra unnamed group at the end. For example,
            // groups of 3 and 4 with 10 items add a group of 3 at index 2. When the groups already
            // cover every item, nothing is added.
            if (itemTotalCount > sizeCount)
            {
                MCLogger.E("add new group size:" + (itemTotalCount - sizeCount).ToString());
                MCContentGroupModel group = new MCContentGroupModel(groupCount, "", itemTotalCount - sizeCount);
                groupList.Add(group);
            }
            MCLogger.E(" groupcount :" + groupList.Count.ToString());
        }

        /// <summary>
        /// Get group lists
        /// </summary>
        private void getGroups()
        {
            MCLogger.E("");
            JsonData jdata = null;
            String groupValue = "";
            JsonData groupValues = null;

            PageParam info = new PageParam();
            // Switches the service to the group page style, so GetItemCount here counts groups,
            // not items. getItems switches back to an item style afterwards.
            info.Mask = getPageStyleofGroup();
            info.Column = 8;
            info.Row = 2;
            info.NeedPadding = false;
            info.GroupIndex = -1;
            info.Order = PageOrder.PAGE_ORDER_ASC;
            sealWrap.SetPageStyle(info);

            int groupCount = sealWrap.GetItemCount();
            JsonData jGroupData = null;
            try
            {
                jdata = sealWrap.GetGroupItemList(0, groupCount);

            }
            catch (Exception e)
            {
                MCLogger.E("error:" + e.Message);
            }

            MCLogger.E("JsonItems:" + jdata);
            if (jdata != null)
            {
                int realgroupCount = (int)jdata["param_count"];
                MCLogger.E("groupCount = " + realgroupCount.ToString());

                MCContentGroupModel group = null;
                groupValue = (String)jdata["param_item_list"];
                groupValues = JsonMapper.ToObject(groupValue);

                try
                {
                    if (groupValues != null)
                    {
                        // Inside a folder, group 0 is an unnamed group of size one placed ahead of
                        // the service groups, which move to indexes 1 to n. For example, two
                        // service groups give three entries.
                        if (isInfolder == true)
                        {
                            groupList = new List<object>(realgroupCount);
                            for (int i = 0; i < realgroupCount + 1; i++)
                            {
                                if (i == 0)
                                {
                                    group = new MCContentGroupModel(0, "", 1);
                                    groupList.Add(group);
                                }
                                else
                                {
                                    jGroupData = groupValues[i - 1]; // group data is not sorted
                                    MCLogger.E("item " + (i - 1) + " : " + jGroupData);

                                    group = new MCContentGroupModel(i, (String)jGroupData["DISPLAY_NAME"], (int)jGroupData["GROUP_ITEM_COUNT"]);
                                    groupList.Add(group);
                                }
                            }
                        }
                        else
                        {
                            // Outside a folder, a count of 0 leaves groupList as it was, which is
                            // null after Clear. updateGroupList then skips reconciling.
                            if(realgroupCount > 0)
                            {
                                groupList = new List<object>(realgroupCount);
                            }

                            for (int i = 0; i < realgroupCount; i++)
                            {
                                jGroupData = groupValues[i]; // group data is not sorted
                                MCLogger.E("item " + i + " : " + jGroupData);

                                group = new MCContentGroupModel(i, (String)jGroupData["DISPLAY_NAME"], (int)jGroupData["GROUP_ITEM_COUNT"]);
                                groupList.Add(group);
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("itemList error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Get items lists
        /// </summary>
        private void getItems()
        {
            MCLogger.E(string.Format(" get items requestType = [{0}], selected = [{1}]", requestType, selected));
            try
            {
                // PageParam
                PageParam info = new PageParam();
                // Music player requests use a one-level or selected-only mask depending on the
                // selected flag. Every other request type takes its mask from the sort category.
                if (!String.IsNullOrEmpty(requestType) && requestType.Equals("requestDataForMusicplayer"))
                {
                    if (selected == false)
                    {
                        info.Mask = (int)PageStyle.PAGE_STYLE_ONEDEPTH;
                    }
                    else
                    {
                        info.Mask = (int)PageStyle.PAGE_STYLE_SELECTED;
                    }
                }
                else
                {
                    info.Mask = getPageStylebyCategory(sortType);
                }
                info.Column = 8;
                info.Row = 2;
                info.NeedPadding = false;
                info.GroupIndex = -1;
                info.Order = PageOrder.PAGE_ORDER_ASC;
                sealWrap.SetPageStyle(info);

                // totalCount is the item count under the page style just set. At 0, no list is
                // created and dataList stays as it was.
                totalCount = sealWrap.GetItemCount();
                MCLogger.E("totalCount :" + totalCount.ToString());

                if (totalCount > 0)
                {
                    if (dataList == null)
                    {
                        dataList = new List<object>(totalCount);
                    }

                    getItemList(0, totalCount);

                    // Only browser requests reconcile groups. They pass the number of kept
                    // entries, which leaves out empty items.
                    if (!String.IsNullOrEmpty(requestType) && requestType.Equals("requestDataForBrowser"))
                    {
                        int realCount = dataList.Count;
                        MCLogger.E("realCount :" + realCount.ToString());

                        updateGroupList(realCount);
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("error:" + e.Message);
            }
        }

        /// <summary>
        ///  Get USB item
        /// </summary>
        /// <param name="itemList"> item list </param>
        /// <param name="index"> index of item </param>
        private void getUsbItem(JsonData itemList, int index)
        {
            MCLogger.E("");

            int realCount = (int)itemList["param_count"];
            MCLogger.E(string.Format("realCount: [{0}]", realCount));

            String contentid = "";
            JsonData items = null;
            JsonData item = null;
            MCContentBaseModel data = null;

            int count = 0;
            // The count is reset on each call and incremented as the list is built, so it covers
            // only this response.
            recordingNum = 0;

            contentid = (String)itemList["param_item_list"];
            items = JsonMapper.ToObject(contentid);
            if (items != null)
            {
                for (int i = index; i < realCount; i++)
                {
                    item = items[i];

                    MCCommonDefine.ContentItemType ct_type = MCUtility.GetInstance().convertMediaType((int)item["MEDIA_TYPE"]);

                    if (ct_type == MCCommonDefine.ContentItemType.eItemEmpty) // Invisible
                    {
                        continue;
                    }
                    // The loop starts at index in the parsed array and runs to param_count,
                    // skipping empty entries. Each kept entry records its position i in the
                    // service list and count, its position among kept entries. For example, types
                    // photo, empty, video give (0,0) and (2,1).
                    data = new MCContentBaseModel(i, count);
                    data.MediaItemType = ct_type;

                    if (ct_type == MCCommonDefine.ContentItemType.eItemPvr)
                    {
                        // PVR entries get their recording state now, before GetItem fills them, so
                        // GetRecordingCount is current when the data-ready notice goes out.
                        data.IsRecording = MCPvrApi.IsRecording((String)item["FILE_PATH"]);

                        if (data.IsRecording == true)
                        {
                            recordingNum++;
                            MCLogger.E(string.Format("getUsbItem i = [{0}], recordingNum = [{1}]", i, recordingNum));
                        }
                    }

                    dataList.Add(data);
                    count++;
                }
            }
        }

        /// <summary>
        ///  Get PTP item
        /// </summary>
        /// <param name="itemList"> item list </param>
        /// <param name="index"> index of item </param>
        private void getPTPItem(JsonData itemList, int index)
        {
            MCLogger.E("");

            if (itemList == null)
            {
                MCLogger.E("itemList is null, return");

                return;
            }

            int realCount;
            // These lines only log the shape of the response. If logging throws, the method
            // returns without adding anything.
            try
            {
                MCLogger.E("itemList:" + itemList.ToString());
                MCLogger.E("GetJsonType:" + itemList.GetJsonType().ToString());
                MCLogger.E("ContainsKey:" + itemList.ContainsKey("param_count"));
            }
            catch (Exception e)
            {
                MCLogger.E("error: " + e.Message);
                return;
            }
            realCount = (int)itemList["param_count"];
            MCLogger.E("realCont:" + realCount.ToString());

            String contentid = "";
            JsonData items = null;
            JsonData item = null;
            MCContentBaseModel data = null;

            int count = 0;

            contentid = (String)itemList["param_item_list"];
            items = JsonMapper.ToObject(contentid);
            if (items != null)
            {
                for (int i = index; i < realCount; i++)
                {
                    item = items[i];

                    MCCommonDefine.ContentItemType ct_type = MCUtility.GetInstance().convertMediaType((int)item["MEDIA_TYPE"]);
                    MCLogger.I(string.Format("type: [{0}], index: [{1}], item: [{2}]", ct_type, i, item));

                    if (ct_type == MCCommonDefine.ContentItemType.eItemEmpty) // Invisible
                    {
                        continue;
                    }

                    // Uses the same placeholder scheme as getUsbItem, without recording state.
                    data = new MCContentBaseModel(i, count);
                    data.MediaItemType = ct_type;

                    dataList.Add(data);
                    count++;
                }
            }
        }

        /// <summary>
        ///  Get DLNA item
        /// </summary>
        /// <param name="itemList"> item list </param>
        /// <param name="index"> index of item </param>
        private void getDLNAItem(JsonData itemList, int index)
        {
            if (itemList == null)
            {
                MCLogger.E("itemList is null, return");

                return;
            }

            int realCount = (int)itemList["param_count"];
            MCLogger.E("realCont:" + realCount.ToString());

            String content_id = "";
            JsonData items = null;
            JsonData item = null;
            MCContentBaseModel data = null;

            int count = 0;

            content_id = (String)itemList["param_item_list"];
            items = JsonMapper.ToObject(content_id);
            if (items != null)
            {
                for (int i = index; i < realCount; i++)
                {
                    item = items[i];

                    MCCommonDefine.ContentItemType ct_type = MCUtility.GetInstance().convertMediaType((int)item["MEDIA_TYPE"]);
                    MCLogger.E("type:" + ct_type.ToString() + ", item :" + i + " : " + item);

                    if (ct_type == MCCommonDefine.ContentItemType.eItemEmpty) // Invisible
                    {
                        continue;
                    }
                    // Uses the same placeholder scheme as getUsbItem. The position among kept
                    // entries becomes each item's dataList position.
                    data = new MCContentBaseModel(i, count);
                    data.MediaItemType = ct_type;

                    dataList.Add(data);
                    count++;
                }
            }
        }

        /// <summary>
        /// Get items
        /// </summary>
        /// <param name="startIndex"> start index </param>
        /// <param name="count"> get counts</param>
        private void getItemList(int startIndex, int count)
        {
            MCLogger.E(string.Format("startIndex: [{0}]", startIndex));
            MCLogger.E("get JsonItems from seal");

            JsonData itemList = null;

            // The USB list call serves every source; only the placeholder builder changes with
            // sourceType. A null sourceType throws in Equals and is caught below, leaving the list
            // unchanged.
            itemList = sealWrap.GetUsbContentItemList(startIndex, count);

            MCLogger.E(string.Format("JsonItems: [{0}]", itemList));

            if (itemList != null)
            {
                try
                {
                    if (sourceType.Equals("SOURCE_DLNA"))
                    {
                        getDLNAItem(itemList, startIndex);
                    }
                    else if (sourceType.Equals("SOURCE_PTP"))
                    {
                        getPTPItem(itemList, startIndex);
                    }
                    else
                    {
                        getUsbItem(itemList, startIndex);
                    }

                }
                catch (Exception e)
                {
                    MCLogger.E("error: [" + e.Message + "]");
                }
            }
        }

        /// <summary>
        /// Get page index
        /// </summary>
        /// <param name="contentid"> content id </param>
        public int GetPageIndex(string contentid)
        {
            // thumbnailFileRemove treats a result of -1 as a key with no matching service item.
            return sealWrap.GetPageIndex(contentid);
        }

        /// <summary>
        /// To record what items has broken path in order to update items that in same dir
        /// </summary>
        /// <param name="index"> index of item </param>
        /// <param name="value"> item value </param>
        public void SetItemValueForMusic(int index, int value)
        {
            MCSealWrap.GetInstance().SetItemValueForMusic(index, value);
        }

        /// <summary>
        /// Get smart view second folder id
        /// </summary>
        /// <returns> smart view second folder id list</returns>
        public List<string> getSmartView2ndFolderId()
        {
            return SmartView2ndFolderId;
        }

        /// <summary>
        /// Get content list data
        /// </summary>
        /// <returns> content list data </returns>
        public List<object> GetContentDataList()
        {
            return dataList;
        }

        /// <summary>
        /// Get Recording count
        /// </summary>
        /// <returns> recoding count </returns>
        public int GetRecordingCount()
        {
            return recordingNum;
        }

        /// <summary>
        /// Get group list
        /// </summary>
        /// <returns> group list of content </returns>
        public List<object> GetGroupList()
        {
            return groupList;
        }

        /// <summary>
        /// Get preapre data
        /// </summary>
        /// <returns> pre data </returns>
        public string GetPrepareData()
        {
            string prepareData = sealWrap.GetPrepareData();
            return prepareData;
        }

        /// <summary>
        /// Get sort type
        /// </summary>
        /// <returns> sort type </returns>
        public String GetSortType()
        {
            return sortType;
        }

        /// <summary>
        /// Get each count
        /// </summary>
        /// <param name="editCountParam"> edit count param data </param>
        public void GetEachCount(EditCountParam editCountParam)
        {
            // Each count is parsed from text with invariant culture. A null response sets all
            // twelve fields to zero, so no value from an earlier call survives.
            JsonData item = sealWrap.GetEachCount();
            if (item != null)
            {
                MCLogger.E(string.Format("item = [{0}]", item));
                editCountParam.totalCount = Int32.Parse(item["item_count_all"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.folderCount = Int32.Parse(item["item_count_folder"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.upperFolderCount = Int32.Parse(item["item_count_upfolder"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.imagecount = Int32.Parse(item["item_count_image"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.musiccount = Int32.Parse(item["item_count_music"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.recordcount = Int32.Parse(item["item_count_record"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.scsacount = Int32.Parse(item["item_count_scsa"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.uhdcount = Int32.Parse(item["item_count_uhd"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.videocount = Int32.Parse(item["item_count_video"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.emptycount = Int32.Parse(item["item_count_empty"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.video360count = Int32.Parse(item["item_count_360video"].ToString(), CultureInfo.InvariantCulture);
                editCountParam.image360count = Int32.Parse(item["item_count_360image"].ToString(), CultureInfo.InvariantCulture);
            }
            else
            {
                MCLogger.E("GetEachCount jsonData is null");

                editCountParam.totalCount = 0;
                editCountParam.folderCount = 0;
                editCountParam.upperFolderCount = 0;
                editCountParam.imagecount = 0;
                editCountParam.musiccount = 0;
                editCountParam.recordcount = 0;
                editCountParam.scsacount = 0;
                editCountParam.uhdcount = 0;
                editCountParam.videocount = 0;
                editCountParam.emptycount = 0;
                editCountParam.video360count = 0;
                editCountParam.image360count = 0;
            }
        }

        /// <summary>
        /// Get select status of item
        /// </summary>
        /// <param name="index"> index of item </param>
        /// <returns> item select status </returns>
        public bool GetSelectStatus(int index)
        {
            bool isSelected = false;
            isSelected = sealWrap.GetSelectStatus(index);
            return isSelected;
        }

        /// <summary>
        /// Get count of selected items
        /// </summary>
        /// <returns> counts of selected items </returns>
        public int GetSelectCount()
        {
            int count = 0;
            count = sealWrap.GetSelectCount();
            MCLogger.E(string.Format("GetSelectCount, count = [{0}]", count));
            return count;
        }

        /// <summary>
        /// Set item is selected
        /// </summary>
        /// <param name="pageindex"> page index of item </param>
        public void SetItemSelectStatus(int pageindex)
        {
            sealWrap.SetItemSelectStatus(pageindex);
        }

        /// <summary>
        /// Set all selected  
        /// </summary>
        /// <param name="typeList"> type list </param>
        public long SetSelectAllItems(int[] typeList)
        {
            // Returns the total size of the selection as reported by the wrapper, for the item
            // types given in typeList.
            long selectedSize = sealWrap.SetSelectAllItems(typeList);
            MCLogger.E("SetSelectAllItems, selectedSize = " + selectedSize.ToString());
            return selectedSize;
        }

        /// <summary>
        /// Set all  to deSelected  
        /// </summary>
        public void DeSelectAllItems()
        {
            sealWrap.DeSelectAllItems();
        }

        /// <summary>
        /// Delet selected items  
        /// </summary>
        /// <param name="cbUpdateProgressBar"> share net complete callback function </param>
        public void DeleteItem(ShareNetCompleteCB cbUpdateProgressBar)
        {
            MCLogger.E("DeleteItem");
            sealWrap.DeleteItem(cbUpdateProgressBar);
        }

        /// <summary>
        /// Send selected items  
        /// </summary>
        /// <param name="cbUpdateProgressBar"> share net complete callback function </param>
        /// <param name="dest"> device .. </param>
        public void Send(ShareNetCompleteCB cbUpdateProgressBar, string dest)
        {
            MCLogger.E("Send");
            sealWrap.Send(cbUpdateProgressBar, dest);
        }

        /// <summary>
        /// Set navigation 
        /// </summary>
        /// <param name="navi"> navigation  </param>
        public void SetNavigation(int navi)
        {
            MCLogger.E(" SetNavigation");
            sealWrap.SetNavigation(navi);
        }

        /// <summary>
        /// Stop things
        /// </summary>
        /// <param name="SuspendValue"> suspend value </param>
        public void StopSend(int SuspendValue)
        {
            sealWrap.stopSend(SuspendValue);
        }

        /// <summary>
        /// Runs when a cached thumbnail file is removed. It maps the key to a service index, finds
        /// the placeholder with that IndexOfCsf, and clears ThumbDone on it if it is filled.
        /// Unfilled entries need no change, because filling checks the cache again.
        /// </summary>
        private void thumbnailFileRemove(string key)
        {
            int idx = GetPageIndex(key);
            MCLogger.E(string.Format("thumbnailFileRemove id: [{0}] csf index : [{1}]", key, idx));

            if (idx == -1)
            {
                MCLogger.E("thumbnailFileRemove can not find file " + key);
                return;
            }

            for (int i = 0; i < dataList.Count; i++)
            {
                MCContentBaseModel item = (MCContentBaseModel)dataList[i];

                if (idx == item.IndexOfCsf)
                {
                    // Only ThumbDone is cleared. ThumbnailPath keeps the old value, so readers
                    // should check ThumbDone before they use the path.
                    if (item.DataFlag)
                    {
                        item.ItemData.ThumbDone = false;
                    }

                    return;
                }
            }
        }

        public void DisconnectCsf()
        {
            sealWrap.DisconnectCsf();
        }
    }
}
