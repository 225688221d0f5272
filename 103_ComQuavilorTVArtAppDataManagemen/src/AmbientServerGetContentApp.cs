/*
 * Builds the template-app content sync request from a list of JSON items, then completes the
 * prepared entries from the server reply. The constructor first parses each item into a Content
 * entry and a ContentList placement, grouped by category ID, and sends the collected IDs as the
 * templateappids parameter. An empty list or a parse failure reports validCommand false and leaves
 * API and Param unset. ParseData then matches reply entries to the prepared Content objects by ID
 * and fills in vendor, tags, usage flags and description. It therefore relies on the constructor
 * having filled ContentAppList.
 */
using System.Collections.Generic;
using Tizen.TV.Network.Curl;
using Newtonsoft.Json.Linq;
using System.Linq;
using Newtonsoft.Json;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class AmbientServerGetContentApp : ServerSyncBase
    {
        /// <summary>
        /// Filled in input order by InitAmebintContentList; ParseData updates these same objects in
        /// place.
        /// </summary>
        public List<Content> ContentAppList { get; private set; } = new List<Content>();

        /// <summary>
        /// Keyed by the first ID in each item's parentIDs; each list keeps its placements in input
        /// order.
        /// </summary>
        public Dictionary<string, List<ContentList>> ContentListMap { get; private set; } = new Dictionary<string, List<ContentList>>();

        /// <summary>
        /// IDs whose matched entries get UseNetwork set in ParseData.
        /// </summary>
        private List<string> useNetworkContentIDs;

        private List<string> InitAmebintContentList(List<JToken> appList)
        {
            try
            {
                var idList = new List<string>();

                foreach (var item in appList)
                {
                    var id = item["item_id"].ToString();
                    var title = item["item_detail"]["item_name"].ToString();
                    // The {w}x{h} placeholder becomes the app preview size from AmbientBaseInfo,
                    // and the detail URL below gets the detail size.
                    var previewThumbnailUrl = item["item_detail"]["item_url"]["icon"].ToString().Replace("{w}x{h}", AmbientBaseInfo.GetThumbnailSize(AmbientBaseInfo.ThumbnailSize.Types.AppPreview));
                    var detailThumbnailUrl = item["item_detail"]["item_url"]["screenshot1"].ToString().Replace("{w}x{h}", AmbientBaseInfo.GetThumbnailSize(AmbientBaseInfo.ThumbnailSize.Types.AppDetail));
                    // Joins the icon and screenshot1 stamps with a comma; a missing stamp leaves
                    // its side empty, so a lone screenshot stamp T gives ",T".
                    var lastmodfied = item["item_detail"]["item_url_last_modified"]["icon"]?.ToString() + "," + item["item_detail"]["item_url_last_modified"]["screenshot1"]?.ToString();
                    var attr = item["item_attribute_list"]?.ToObject<List<string>>();
                    // parentIDs "A,B,C" gives category A and parent C below; a single "A" gives A
                    // for both.
                    var parentIds = new List<string>(item["parentIDs"].ToString().Split(','));
                    var rootAttr = (item["parentAttributes"] as JArray)?.FirstOrDefault()?.ToString()?.Split(',').ToList();
                    NumericUtil.TryParse(item["item_order"].ToString(), out int order);

                    // Local thumbnail paths use the URL's last path segment, e.g. ".../x/icon.png"
                    // becomes the download directory plus "icon.png". Vendor, tags and the
                    // wallpaper, frame, video and network flags are set later by ParseData.
                    var result = new Content
                    {
                        ContentID = id,
                        ImagePath = string.Empty,
                        SmallThumbnailPath = string.IsNullOrEmpty(previewThumbnailUrl) ?
                            string.Empty : Config.Path.DownloadThumbnailContentDirectory + previewThumbnailUrl.Substring(previewThumbnailUrl.LastIndexOf("/") + 1),
                        LargeThumbnailPath = string.IsNullOrEmpty(detailThumbnailUrl) ?
                            string.Empty : Config.Path.DownloadThumbnailContentDirectory + detailThumbnailUrl.Substring(detailThumbnailUrl.LastIndexOf("/") + 1),
                        ContentVersion = lastmodfied,
                        ArtistName = "",
                        Title = title,
                        ExecutionTime = "",
                        Url = "",
                        SmallThumbnailUrl = previewThumbnailUrl,
                        LargeThumbnailUrl = detailThumbnailUrl,
                        ContentType = ContentDefine.ContentType.App,
                        Tags = null,
                        AppID = "",
                        Attribute = attr,
                        UseWallPaper = false,
                        UseFrame = false,
                        UseNetwork = false,
                        UseVideo = false,
                        BixbyName = "",
                        BillingTitle = "",
                        RootAttribute = rootAttr
                    };

                    var list = new ContentList
                    {
                        CategoryID = parentIds.Count > 0 ? parentIds[0] : "",
                        ParentID = parentIds.Count > 0 ? parentIds[parentIds.Count - 1] : "",
                        CategoryType = "",
                        ContentID = id,
                        ContentOrder = order,
                        SubCategoryType = "",
                        DynamicType = "",
                        CategoryVersion = ""
                    };

                    idList.Add(id);
                    ContentAppList.Add(result);
                    // Items sharing a first parent ID append to one list.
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
                // Any missing key ends the loop and returns null, while entries added before it
                // stay in ContentAppList and ContentListMap.
                ArtLog.E(e.StackTrace.Replace("\n", ""));
                return null;
            }
        }

        public AmbientServerGetContentApp(List<JToken> appList, out bool validCommand, List<string> useNetworkContentIDs) : base()
        {
            if (appList is null || appList.Count == 0)
            {
                ArtLog.E("Empty Ambient Content App list!");
                validCommand = false;
                return;
            }

            var idList = InitAmebintContentList(appList);

            if (idList is null || idList.Count == 0)
            {
                ArtLog.E("no Ambient Content App in Json list or some error during field parse!");
                validCommand = false;
                return;
            }

            ArtLog.E("AmbientServerSyncContentApp  AppList : " + string.Join(",", idList));
            this.useNetworkContentIDs = useNetworkContentIDs;

            API = "/ciel/ambient/v1/store/templateapp";
            // The cache key is this API path with the base class's DotCacheKey appended.
            CacheKey = API + DotCacheKey;

            //Param
            Param = GetAmbientDefaultParam();
            CurlManager.GetInfoLinkFirmcodeout(out var databaseFirm, out var hwFirm);
            Param.Add("firmcode", hwFirm.ToString());
            // IDs go in input order, e.g. "a,b"; a duplicate ID is sent twice.
            Param.Add("templateappids", string.Join(",", idList));

            validCommand = true;
        }

        public override bool ParseData(JObject jo)
        {
            List<ContentAppPlacementObject.Rsp.TemplateAppList> rspList = null;

            try
            {
                // The JObject is turned back into text and read into the typed reply; a missing
                // rsp or list leaves every entry unchanged.
                var contentAppPlacementObject = JsonConvert.DeserializeObject<ContentAppPlacementObject>(jo.ToString());
                rspList = contentAppPlacementObject?.rsp?.templateapplist?.ToList();

                foreach (var content in ContentAppList)
                {
                    // Linear search per entry; if the reply repeats an ID, the first match wins.
                    var find = rspList?.Find(x => x.templateapp_id == content.ContentID);

                    if (find != null) {
                        content.ArtistName = find.templateapp_vendor;
                        content.Tags = find.mood_list?.ToList();
                        // Only the exact text "Y" sets a flag; anything else, including null,
                        // gives false.
                        content.UseWallPaper = find.wallpaper_use_yn == "Y";
                        content.UseFrame = find.shadow_use_yn == "Y";
                        content.UseVideo = find.video_use_yn == "Y";
                        content.BixbyName = find.templateapp_group_name;
                        content.Description = find.description;

                        // network history sync
                        if (useNetworkContentIDs.Contains(content.ContentID)) {
                            content.UseNetwork = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failure returns false, but entries already updated keep their new values.
                ArtLog.E(e.StackTrace);
                return false;
            }

            return true;
        }
    }
}
