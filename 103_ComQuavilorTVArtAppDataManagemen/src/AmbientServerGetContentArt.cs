/*
 * Builds the art content sync request from a list of JSON items, then completes the prepared
 * entries from the server reply. The constructor parses each item into a Content entry, typed as
 * video when item_type is VIDEO and as static image otherwise. It also builds a ContentList
 * placement grouped by first parent ID and sends the collected IDs as the contentids parameter. An
 * empty list or a parse failure sets validCommand false and leaves API and Param unset. ParseData
 * matches reply entries to ArtInfoList by ID and fills in artist, tags, flags, key fields and the
 * download file chosen by resolution, with its size, checksum, URL and date.
 */
using System.Collections.Generic;
using Tizen.TV.Network.Curl;
using Newtonsoft.Json.Linq;
using System.Linq;
using Newtonsoft.Json;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class AmbientServerGetContentArt : ServerSyncBase
    {
        public List<Content> ArtInfoList { get; private set; } = new List<Content>();

        public Dictionary<string, List<ContentList>> ContentListMap { get; private set; } = new Dictionary<string, List<ContentList>>();

        /// <summary>
        /// Only the video constant is tested; any item_type other than VIDEO, not just
        /// STATIC_IMAGE, becomes a static image.
        /// </summary>
        private const string STRING_ART_CONTENT = "STATIC_IMAGE";
        private const string STRING_VIDEO_CONTENT = "VIDEO";

        private List<string> InitAmbientContentList(List<JToken> artList)
        {
            try
            {
                var idList = new List<string>();

                foreach (var item in artList)
                {
                    var id = item["item_id"].ToString();
                    var itemType = item["item_type"].ToString();
                    var title = item["item_detail"]["item_name"].ToString();
                    var sourceStorage = item["item_detail"]["source_storage"].ToString();
                    var sourceItemId = item["item_detail"]["source_item_id"].ToString();

                    // Thumbnail Size.
                    var previewThumbnailId = "";
                    var detailThumbnailId = "";

                    // The thumbnail IDs chosen here are both the keys looked up in item_url and
                    // the prefixes of the local file names.
                    if (itemType == STRING_VIDEO_CONTENT)
                    {
                        previewThumbnailId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtVideoPreview);
                        detailThumbnailId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtVideoDetail);
                    }
                    else
                    {
                        previewThumbnailId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtImagePreview);
                        detailThumbnailId = AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtImageDetail);
                    }

                    // A missing key gives null, so the thumbnail path below becomes empty and the
                    // URL stays null.
                    var previewThumbnailUrl = item["item_detail"]["item_url"][previewThumbnailId]?.ToString();
                    var detailThumbnailUrl = item["item_detail"]["item_url"][detailThumbnailId]?.ToString();

                    var attr = item["item_attribute_list"]?.ToObject<List<string>>();
                    // Same split as the app items: the first ID is the category, the last the
                    // parent.
                    var parentIds = new List<string>(item["parentIDs"].ToString().Split(','));
                    var rootAttr = (item["parentAttributes"] as JArray)?.FirstOrDefault()?.ToString()?.Split(',').ToList();
                    // The result of the order parse is not checked.
                    NumericUtil.TryParse(item["item_order"].ToString(), out int order);

                    // Paths prefix the thumbnail ID, e.g. ID P and URL ".../a.jpg" give the
                    // download directory plus "P_a.jpg", so the preview and detail files of one
                    // item get distinct names. Artist, tags, file and key fields come later from
                    // ParseData.
                    var art = new Content()
                    {
                        ContentID = id,
                        SourceStorage = sourceStorage,
                        SourceID = sourceItemId,
                        ImagePath = string.Empty,
                        SmallThumbnailPath = string.IsNullOrEmpty(previewThumbnailUrl) ?
                            string.Empty : Config.Path.DownloadThumbnailContentDirectory + previewThumbnailId + "_" + previewThumbnailUrl.Substring(previewThumbnailUrl.LastIndexOf("/") + 1),
                        LargeThumbnailPath = string.IsNullOrEmpty(detailThumbnailUrl) ?
                            string.Empty : Config.Path.DownloadThumbnailContentDirectory + detailThumbnailId + "_" + detailThumbnailUrl.Substring(detailThumbnailUrl.LastIndexOf("/") + 1),
                        ContentVersion = "",
                        ArtistName = "",
                        Title = title,
                        ExecutionTime = "",
                        Url = "",
                        LargeThumbnailUrl = detailThumbnailUrl,
                        SmallThumbnailUrl = previewThumbnailUrl,
                        ContentType = itemType == STRING_VIDEO_CONTENT ?
                            ContentDefine.ContentType.Video : ContentDefine.ContentType.StaticImage,
                        Tags = null,
                        AppID = "com.quavilor.tv.contentimageapp",
                        Attribute = attr,
                        UseWallPaper = false,
                        UseFrame = false,
                        UseNetwork = false,
                        UseVideo = true,
                        BixbyName = sourceStorage + "-" + sourceItemId,
                        BillingTitle = "",
                        RootAttribute = rootAttr
                    };

                    // One placement per item, keyed below by its first parent ID.
                    var list = new ContentList
                    {
                        CategoryID = parentIds.Count > 0 ? parentIds[0] : "",
                        ParentID = parentIds.Count > 0 ? parentIds[parentIds.Count - 1] : "",
                        CategoryType = "",
                        ContentID = art.ContentID,
                        ContentOrder = order,
                        SubCategoryType = "",
                        DynamicType = "",
                        CategoryVersion = ""
                    };

                    idList.Add(id);
                    ArtInfoList.Add(art);
                    if (ContentListMap.ContainsKey(list.CategoryID)) {
                        ContentListMap[list.CategoryID].Add(list);
                    }
                    else {
                        ContentListMap.Add(list.CategoryID, new List<ContentList>() { list });
                    }
                }

                return idList;
            }
            catch (Exception e)
            {
                // Any missing key stops the loop and returns null; entries added before it stay in
                // both collections.
                ArtLog.E(e.StackTrace.Replace("\n", ""));
                return null;
            }
        }

        public AmbientServerGetContentArt(List<JToken> artList, out bool validCommand) : base()
        {
            if (artList is null || artList.Count == 0)
            {
                ArtLog.E("Empty Art App list!");
                validCommand = false;
                return;
            }

            var idList = InitAmbientContentList(artList);

            if (idList is null || idList.Count == 0)
            {
                ArtLog.E("no Art App in Json list or some error during field parse!");
                validCommand = false;
                return;
            }

            ArtLog.E("AmbientServerSyncContentArt  ArtList : " + string.Join(",", idList));

            API = "/ciel/ambient/v1/store/contents";
            // The cache key is the API path plus the base class's DotCacheKey.
            CacheKey = API + DotCacheKey;

            //Param
            Param = GetAmbientDefaultParam();
            // Unlike the app and config requests, no firmcode parameter is added.
            Param.Add("contentids", string.Join(",", idList));

            validCommand = true;
        }

        public override bool ParseData(JObject jo)
        {
            ArtLog.E("BEGIN Parse Data!");

            try
            {
                // The JObject is re-read as text into the typed reply; a missing rsp or
                // contentlist leaves every entry unchanged.
                var contentPlacementObject = JsonConvert.DeserializeObject<ContentPlacementObject>(jo.ToString());
                var contentList = contentPlacementObject?.rsp?.contentlist?.ToList();

                for (int i = 0; i < ArtInfoList.Count; ++i)
                {
                    // Linear search by content ID; with repeated IDs in the reply, the first match
                    // wins.
                    var find = contentList?.Find(x => x.content_id == ArtInfoList[i].ContentID);
                    if (find != null) {
                        var art = ArtInfoList[i];
                        art.ArtistName = find.artist_name;
                        art.Tags = find.mood_list?.ToList();
                        art.UseWallPaper = find.wallpaper_use_yn == "Y";
                        art.UseFrame = find.shadow_use_yn == "Y";
                        // Static images take the image origin resolution and videos the video
                        // origin one; this ID selects the file to download.
                        string resolutionID = art.ContentType == ContentDefine.ContentType.StaticImage ?
                            AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtImageOrigin) :
                            AmbientBaseInfo.GetThumbnailId(AmbientBaseInfo.ThumbnailIds.ArtVideoOrigin);
                        // If no file matches, size and URL become null, checksum 0 and date "0".
                        // An entry without content_file_list throws here, ending the parse with
                        // false.
                        var ContentFile = find.content_file_list.ToList().Find(x => x.resolutionid == resolutionID);
                        art.FileSize = ContentFile != null ? ContentFile.file_size_uncomp.ToString() : null;
                        // The long checksum is cast to uint, which in the default unchecked
                        // context keeps its low 32 bits.
                        art.ImageCRC32 = (uint)(ContentFile != null ? ContentFile.content_checksum : 0);
                        art.Url = ContentFile != null ? ContentFile.content_url : null;
                        // Stored as a decimal string of Unix seconds, or "0" when the date is
                        // missing or unparsable.
                        art.ImagePhotoDate = GetTimeStamp(ContentFile != null ? ContentFile.content_last_modified : null).ToString();
                        art.MasterKeyID = find.masterkey_id;
                        art.ContentKey = find.content_key;
                        art.Description = find.description;
                    }
                }

                ArtLog.E("End Parse Data!");
                return true;
            }
            catch (Exception e)
            {
                // Entries updated before the failure keep their new values.
                ArtLog.E(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Parses with the invariant culture and converts to seconds since the Unix epoch in UTC,
        /// so a stated offset is applied. Null, empty or unparsable text gives 0 rather than
        /// throwing.
        /// </summary>
        long GetTimeStamp(string dateTimeString)
        {
            if (string.IsNullOrEmpty(dateTimeString)) {
                ArtLog.I("dateTimeString is null or empty");
                return 0;
            }

            try
            {
                var dateTimeOffset = DateTimeOffset.Parse(dateTimeString, System.Globalization.CultureInfo.InvariantCulture);
                return dateTimeOffset.ToUnixTimeSeconds();
            }
            catch (Exception e)
            {
                ArtLog.I("Failed to get time stamp : " + e.ToString());
                return 0;
            }
        }
    }
}
