/*
 * Requests the dynamic-contents listing for one category and flattens the reply into a
 * ContentsInfo. The constructor turns the category into request parameters: sub-category ID,
 * dynamic type, and a version when one is known. ParseData then walks the RSP list. From each list
 * element it takes partner details and related entries, and it turns every child in the element's
 * content array into a ContentList stamped with the requesting category's identifiers. Everything
 * lands in Info, which callers read after ParseData returns true.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class ServerGetDynamicContents : ServerSyncBase
    {
        /// <summary>
        /// The requesting category. ParseData reads its ParentID, CategoryID, SubCategoryType and
        /// DynamicType to stamp every parsed record, so it has to be set before parsing.
        /// </summary>
        private Category category;
        /// <summary>
        /// Created once per instance. ParseData adds to its lists and page map rather than
        /// replacing them.
        /// </summary>
        public ContentsInfo Info { get; set; } = new ContentsInfo();

        public ServerGetDynamicContents(Category item)
        {
            category = item;

            Param = GetDefaultParam();
            API = ServerDefine.APIName.DynamicContents;

            Param.Add(ServerDefine.ParameterKey.SubCategoryID, category.CategoryID);
            Param.Add(ServerDefine.ParameterKey.DynamicType, category.DynamicType);
            // The version key is omitted entirely when the category has no CategoryVersion, rather
            // than sent empty.
            if (!string.IsNullOrEmpty(item.CategoryVersion))
            {
                Param.Add(ServerDefine.ParameterKey.Version, item.CategoryVersion);
            }
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.I("[+][DynamicContents][" + category.ParentID + "][" + category.CategoryID + "][" + category.LinkID + "][" + category.CategoryType + "][" + category.SubCategoryType + "][" + category.DynamicType + "]");

                // A missing RSP or count field makes this chain throw, and the catch turns that
                // into a false result.
                NumericUtil.TryParse(jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Count].ToString(), out int count);
                // A zero count is a successful empty reply. Info is left untouched and RawData is
                // not copied into it.
                if (count == 0)
                {
                    return true;
                }

                // A missing list casts to null and fails in foreach, and a non-array fails the
                // cast. Either ends in the catch, with earlier elements already added to Info.
                foreach (var item in (JArray)jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.ContentList.List])
                {
                    // This local shadows the field. Inside the loop, category is the response
                    // element and this.category is the category that was requested.
                    var category = JsonConvert.DeserializeObject<ContentsResponseItem>(item.ToString());
                    // Elements that deserialize to null, or whose count is exactly the string "0",
                    // contribute nothing. No partner, related or content entries are taken from
                    // them.
                    if (category == null || category.Count == "0")
                        continue;

                    // partner
                    if (!string.IsNullOrEmpty(category.Address) || !string.IsNullOrEmpty(category.Thumbnail) || !string.IsNullOrEmpty(category.Description))
                    {
                        // Any one of address, thumbnail or description is enough to build a
                        // partner. Each qualifying element overwrites the previous one, so the
                        // last wins.
                        this.Info.PartnerInfo = new PartnerInfo(category.ID,
                                this.category.ParentID,
                                category.Version,
                                category.Name,
                                category.Address,
                                category.Logo,
                                category.Thumbnail,
                                category.Description,
                                category.StartDate,
                                category.EndDate,
                                category.ExhibitionName);
                        ArtLog.E("    [DynamicContents][partnerInfo]" + Info.PartnerInfo.ToString());
                    }

                    // related info
                    if (category.RelatedInfo != null && category.RelatedInfo.Count > 0)
                    {
                        ArtLog.I(string.Format("    [DynamicContents][relatedInfo] Count:{0}", category.RelatedInfo.Count));
                        // Related entries are re-parented in place before being added: parent is
                        // the response element, parent category is the requester's parent, and
                        // parent type is Category.
                        foreach (var content in category.RelatedInfo)
                        {
                            content.ID = content.ID;
                            content.ParentID = category.ID;
                            content.ParentCategoryID = this.category.ParentID;
                            content.ParentType = ContentDefine.RelatedContentType.Category;
                            ArtLog.E("    [DynamicContents][relatedInfo] " + content.ParentCategoryID + "," + content.ParentID + "," + content.ID + ", " + content.Type + "," + content.Version + "," + content.Name + "," + content.Url + "," + content.ThumbnailURL);
                        }
                        this.Info.RelatedInfoList.AddRange(category.RelatedInfo);
                    }

                    // A missing content array on an element fails the cast or iteration, and the
                    // catch returns false.
                    foreach (var childItem in (JArray)item[ServerDefine.DataKey.ContentList.Content])
                    {
                        var contentItem = new ContentList();

                        // The null-conditional lets a child without an index field reach TryParse
                        // instead of throwing here.
                        NumericUtil.TryParse(childItem[ServerDefine.DataKey.ContentList.Index]?.ToString(), out int index);
                        contentItem.Index = index;
                        contentItem.CategoryID = category.ID;
                        // CategoryType receives the requesting category's CategoryID, not its
                        // CategoryType. CategoryID holds the response element's own ID.
                        contentItem.CategoryType = this.category.CategoryID;
                        contentItem.SubCategoryType = this.category.SubCategoryType;
                        contentItem.DynamicType = this.category.DynamicType;
                        contentItem.ContentID = childItem[ServerDefine.DataKey.ContentList.ID]?.ToString();
                        contentItem.Version = childItem[ServerDefine.DataKey.ContentList.Version]?.ToString();
                        NumericUtil.TryParse(childItem[ServerDefine.DataKey.ContentList.Order]?.ToString(), out int contentOrder);
                        contentItem.ContentOrder = contentOrder;
                        contentItem.ParentID = this.category.ParentID;
                        contentItem.PageID = childItem[ServerDefine.DataKey.ContentList.PageID]?.ToString();
                        contentItem.PageVersion = childItem[ServerDefine.DataKey.ContentList.PageVersion]?.ToString();

                        // Only the first version seen per page is kept. Children with page P1 at
                        // v1 and then P1 at v2 leave Page holding P1 mapped to v1.
                        if (!string.IsNullOrEmpty(contentItem.PageID) && !Info.Page.ContainsKey(contentItem.PageID))
                        {
                            Info.Page.Add(contentItem.PageID, contentItem.PageVersion);
                        }

                        ArtLog.E("    " + contentItem.ToString());
                        // A child without a content ID is dropped from ContentListList, but its
                        // page was already registered above.
                        if (!string.IsNullOrEmpty(contentItem.ContentID))
                        {
                            Info.ContentListList.Add(contentItem);
                        }
                    }
                }

                // RawData is copied only after every element has parsed without an exception.
                Info.RawData = RawData;
            }
            catch (Exception e)
            {
                // Any failure during parsing is logged and reported as false. Entries added before
                // the failure stay in Info.
                ArtLog.E(e.ToString());
                return false;
            }

            ArtLog.I(string.Format("[-][DynamicContents]{0} --------------------------------------------------------------------------------", Info.ContentListList.Count));

            return true;
        }
    }
}
