/*
 * Requests the ambient store placement tree and splits it into flat lists of apps, art and video
 * items, routine presets, and top-level categories. ParseData checks the response status, then
 * calls GetContents three times and GetCategoryList once, all on the same rsp.items array.
 * GetContents relies on IterateForFiltering, a depth-first walk that collects items of one
 * item_type. For each match it writes the ancestor category IDs, attributes and orders onto the
 * matched JSON token itself. GetCategoryList looks only at the top level, building Category
 * objects and, for a category tagged "Routine", storing its sub-category order in DBControl.
 * Because the walks annotate the shared JSON, later steps see those extra keys.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.TV.Network.Curl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class AmbientServerGetPlacement : ServerSyncBase
    {
        /// <summary>
        /// The item_type values used in the placement tree; STATIC_IMAGE and VIDEO both feed
        /// ArtApps.
        /// </summary>
        private const string STRING_CATEGORY = "CATEGORY";
        private const string STRING_TEMPLATEAPP = "TEMPLATEAPP";
        private const string STRING_ART_CONTENT = "STATIC_IMAGE";
        private const string STRING_VIDEO_CONTENT = "VIDEO";
        private const string STRING_ROUTINE = "ROUTINE";

        /// <summary>
        /// Each of these three lists holds the JSON tokens of matching items, carrying the
        /// parentIDs, parentAttributes and parentOrders keys added by IterateForFiltering.
        /// </summary>
        public List<JToken> ArtApps { get; private set; } = new List<JToken>();
        public List<JToken> ContentApps { get; private set; } = new List<JToken>();
        public List<JToken> RoutinePresets { get; private set; } = new List<JToken>();
        /// <summary>
        /// Holds one Category per distinct top-level category ID, in response order.
        /// </summary>
        public List<Category> CategoryList { get; private set; } = new List<Category>();

        /// <summary>
        /// Set once GetCategoryList meets a category tagged "Routine"; nothing in this class sets
        /// it back to false.
        /// </summary>
        public bool IsContainedRoutineCategory { get; private set; }

        /// <summary>
        /// Builds the request parameters from the ambient defaults plus firmcode from CurlManager
        /// and the server config mode string.
        /// </summary>
        public AmbientServerGetPlacement()
        {
            API = "/ciel/ambient/v2/store/placement";
            CacheKey = API + DotCacheKey;
            Param = GetAmbientDefaultParam();
            CurlManager.GetInfoLinkFirmcodeout(out StringBuilder infoLink, out StringBuilder firmcodeout);
            Param.Add("firmcode", firmcodeout.ToString());
            Param.Add("mode", GetAmbientServerConfigString());
        }

        /// <summary>
        /// Turns an item_attribute_list array into a list of strings; when the token is absent it
        /// returns null rather than an empty list, and callers check for null.
        /// </summary>
        private List<string> GetAttribute(JToken jo)
        {
            if (jo == null)
            {
                ArtLog.I("no item_attribute_list");
                return null;
            }

            var attribute = new List<string>();
            foreach (JToken jobj in jo)
            {
                string tagStr = (String)jobj;
                attribute.Add(tagStr);
            }

            return attribute;
        }

        /// <summary>
        /// Depth-first search for items whose item_type equals filter, descending only through
        /// CATEGORY items; items of other types are ignored along with anything beneath them. The
        /// ancestor lists are copied before each recursion so sibling branches do not share them,
        /// and at depth 0 they restart empty for every top-level item. An item lacking item_type,
        /// item_id or an integer item_order is logged and skipped together with its subtree.
        /// </summary>
        private List<JToken> IterateForFiltering(JToken jo, string filter, int depth, List<string> parentIDs = null, List<string> parentAttributes = null, List<int> parentOrders = null)
        {
            var result = new List<JToken>();
            foreach (JToken jobj in jo)
            {
                if (depth <= 0)
                {
                    parentIDs = new List<string>();
                    parentAttributes = new List<string>();
                    parentOrders = new List<int>();
                }

                try
                {
                    string itemType = jobj["item_type"].ToString();
                    string itemID = jobj["item_id"].ToString();
                    int itemOrder = jobj["item_order"].ToObject<int>();
                    List<string> attribute = GetAttribute(jobj["item_attribute_list"]);

                    // Example: a VIDEO inside category C2 (order 1, no attributes), itself inside
                    // top-level C1 (order 3, attributes a and b), gets parentIDs "C1,C2",
                    // parentAttributes ["a,b", ""] and parentOrders [3, 1]. A top-level match gets
                    // "" and two empty arrays.
                    if (itemType == filter)
                    {
                        // array to string
                        jobj["parentIDs"] = string.Join(",", parentIDs);
                        jobj["parentAttributes"] = JArray.FromObject(parentAttributes);
                        jobj["parentOrders"] = JArray.FromObject(parentOrders);
                        result.Add(jobj);
                    }
                    else if (itemType == STRING_CATEGORY)
                    {
                        var childIDs = parentIDs?.ToList();
                        childIDs?.Add(itemID);
                        string strAttribute = attribute != null ? string.Join(",", attribute) : string.Empty;
                        var childAttributes = parentAttributes?.ToList();
                        childAttributes?.Add(strAttribute);
                        var childOrders = parentOrders?.ToList();
                        childOrders?.Add(itemOrder);
                        // The child walk's matches are appended after those already found at this
                        // level, so results follow document order.
                        result = result.Concat(IterateForFiltering(jobj["sub_items"], filter, depth + 1, childIDs, childAttributes, childOrders)).ToList();
                    }
                }
                catch (Exception e)
                {
                    ArtLog.I(e.ToString());
                    continue;
                }
            }
            return result;
        }

        /// <summary>
        /// Walks only the direct children of rsp.items, so nested categories appear in
        /// SubCategoryType strings but do not become Category objects of their own. A per-item
        /// failure, such as a missing item_detail or item_description, skips only that item.
        /// </summary>
        private void GetCategoryList(JToken jo)
        {
            foreach (JToken jobj in jo)
            {
                try
                {
                    string itemType = jobj["item_type"].ToString();
                    var itemID = jobj["item_id"].ToString();
                    var itemName = jobj["item_detail"]["item_name"].ToString();
                    var description = jobj["item_detail"]["item_description"].ToString();
                    if (!string.IsNullOrEmpty(description))
                    {

                        // A description may hold two texts separated by "^ST^". The first is the
                        // default; the second replaces it only when the device locale equals
                        // SI_LOCALEreserved0.
                        var descriptions = description.Split(new[] { "^ST^" }, StringSplitOptions.RemoveEmptyEntries);
                        description = descriptions[0];
                        if ((descriptions.Length > 1) && (SystemInfoUtil.GetLocalSet() == Tizen.TV.System.Config.SystemInfoLocaletE.SI_LOCALEreserved0))
                        {
                            description = descriptions[1];
                        }
                    }

                    NumericUtil.TryParse(jobj["item_order"].ToString(), out int itemOrder);
                    if (itemType == STRING_CATEGORY)
                    {
                        List<string> categoryTag = GetAttribute(jobj["item_attribute_list"]);

                        string iconUrl = null;
                        string version = null;

                        // The "{w}x{h}" token in the thumbnail URL is replaced with the CatUF
                        // thumbnail size. This sits in its own try block, so a missing
                        // item_url_last_modified leaves version null but keeps the icon URL
                        // already computed.
                        try
                        {
                            iconUrl = jobj["item_detail"]["item_url"]?["tv_thumbnail"]?.ToString()?.Replace("{w}x{h}", AmbientBaseInfo.GetThumbnailSize(AmbientBaseInfo.ThumbnailSize.Types.CatUF));
                            version = jobj["item_detail"]["item_url_last_modified"]["tv_thumbnail"].ToString();
                        }
                        catch (Exception e)
                        {
                            ArtLog.I(e.ToString());
                        }
                        ArtLog.E("IconUrlUF :" + iconUrl + " version : " + version);

                        // Make the category for DataAPI.CategoryList
                        if (!CategoryList.Exists(x => x.CategoryID == itemID))
                        {
                            Category tmp = new Category();
                            tmp.CategoryID = itemID;
                            tmp.ParentID = "AMBIENTROOTCATEGORY";
                            tmp.CategoryType = "C_AMBIENT";

                            tmp.CategoryName = itemName;
                            tmp.Description = description;
                            tmp.CategoryName = itemName;
                            tmp.CategoryVersion = version;
                            tmp.Order = itemOrder.ToString();
                            tmp.CategoryOrder = itemOrder;
                            tmp.LogoURL = iconUrl;
                            tmp.LogoPath = string.Empty;
                            tmp.DynamicType = string.Empty;
                            tmp.Tag = categoryTag;
                            tmp.NameType = "TEXT";
                            List<string> subCategoryTypeList = new List<string>();
                            foreach (JToken subItem in jobj["sub_items"])
                            {
                                var itemType_tmp = subItem["item_type"]?.ToString();
                                if (itemType_tmp == STRING_CATEGORY)
                                {
                                    subCategoryTypeList.Add(subItem["item_id"]?.ToString());
                                }
                            }
                            // Lists the IDs of direct child categories, such as "C7,C9"; when
                            // there are none it stores ServerDefine.SubCategoryType.None instead
                            // of an empty string.
                            string subCategoryType = string.Join(",", subCategoryTypeList);
                            tmp.SubCategoryType = string.IsNullOrEmpty(subCategoryType) ? ServerDefine.SubCategoryType.None : subCategoryType;

                            // An "nft" category keeps only its tv_nft URL and sub_items as raw
                            // data. A "customcomp" tag is checked afterwards and overwrites that
                            // with the whole item JSON, which by then includes the parent keys
                            // GetContents wrote into its sub items.
                            if (categoryTag != null)
                            {
                                if (categoryTag.Contains("nft"))
                                {
                                    var userRawData = new JObject();
                                    userRawData.Add("tv_nft", jobj["item_detail"]["item_url"]?["tv_nft"]);
                                    userRawData.Add("sub_items", jobj["sub_items"]);
                                    tmp.UserRawData = userRawData.ToString();
                                }
                            }

                            if (categoryTag != null)
                            {
                                if (categoryTag.Contains("customcomp"))
                                {
                                    tmp.UserRawData = jobj.ToString();
                                }
                            }

                            CategoryList.Add(tmp);

                            // For each routine-tagged category, the stored routine subcategory
                            // order is cleared and rewritten. Each child category's attribute list
                            // is stored with its item_order; a child without attributes is not
                            // stored.
                            if (categoryTag?.Contains("Routine") == true)
                            {
                                IsContainedRoutineCategory = true;
                                DBControl.Instance.ClearRoutineSubcategoryOrder();

                                foreach (JToken subItem in jobj["sub_items"])
                                {
                                    var subItemType_tmp = subItem["item_type"]?.ToString();
                                    if (subItemType_tmp == STRING_CATEGORY)
                                    {
                                        var temp_categoryTag = GetAttribute(subItem["item_attribute_list"]);
                                        var order = subItem["item_order"].ToObject<int>();

                                        if (temp_categoryTag != null)
                                        {
                                            DBControl.Instance.StoreRoutineSubcategoryOrder(temp_categoryTag, order);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        ArtLog.I("Skip this type :" + itemType);
                    }
                }
                catch (Exception e)
                {
                    ArtLog.I(e.ToString());
                    continue;
                }
            }
        }

        /// <summary>
        /// The status check is not caught here, so a non-ok stat reaches the caller as an
        /// exception; otherwise the method returns true. GetContents runs before GetCategoryList,
        /// so the annotated tokens are in place when customcomp raw data is serialized.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            // Is the result ok?
            if (jo["rsp"]["stat"].ToString() != "ok")
            {
                throw new Exception("stat is not ok : " + jo["rsp"]["stat"].ToString());
            }

            GetContents(jo, ContentDefine.ContentType.App);
            ArtLog.I(string.Format("App Content Count : {0}", ContentApps.Count));

            GetContents(jo, ContentDefine.ContentType.StaticImage);
            ArtLog.I(string.Format("Art Content Count : {0}", ArtApps.Count));

            GetContents(jo, ContentDefine.ContentType.Routine);
            ArtLog.I(string.Format("Routine Count : {0}", RoutinePresets.Count));
            GetCategoryList(jo["rsp"]["items"]);
            return true;
        }

        /// <summary>
        /// Replaces the list for the given type with a fresh walk of rsp.items; ArtApps lists
        /// STATIC_IMAGE items first, then VIDEO items. Any other ContentType value leaves all lists
        /// unchanged.
        /// </summary>
        private void GetContents(JObject root, ContentDefine.ContentType type)
        {
            var json = root["rsp"]["items"];
            switch (type)
            {
                case ContentDefine.ContentType.App:
                    ContentApps?.Clear();
                    ContentApps = IterateForFiltering(json, STRING_TEMPLATEAPP, 0);
                    break;
                case ContentDefine.ContentType.StaticImage:
                    ArtApps?.Clear();
                    ArtApps = IterateForFiltering(json, STRING_ART_CONTENT, 0);
                    ArtApps.AddRange(IterateForFiltering(json, STRING_VIDEO_CONTENT, 0));
                    break;
                case ContentDefine.ContentType.Routine:
                    RoutinePresets?.Clear();
                    RoutinePresets = IterateForFiltering(json, STRING_ROUTINE, 0);
                    break;
            }
        }

    }
}
