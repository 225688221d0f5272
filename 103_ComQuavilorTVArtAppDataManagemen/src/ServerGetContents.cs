/*
 * Parses the contents response for a category request into ContentsInfo objects keyed by category
 * ID. Each constructor sets the v4 contents path and the category_id parameter; ParseData then
 * takes the response JObject. For each rsp.list entry whose id matches a Category in categoryList,
 * ParseData builds a ContentsInfo: an optional PartnerInfo, related info stamped with its parent,
 * and one ContentList for each content entry. Page IDs and their versions are gathered both in
 * each ContentsInfo and across the whole response in Page.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetContents : ServerSyncBase
    {
        public Dictionary<string, string> Page { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, ContentsInfo> CategoryContentsInfo { get; set; } = new Dictionary<string, ContentsInfo>();

        private Category section;
        private List<Category> categoryList;

        /// <summary>
        /// section.LinkID, not section.CategoryID, becomes the category_id parameter, while
        /// section.CategoryID becomes the parent ID of the partner info, related info and content
        /// entries that are parsed.
        /// </summary>
        public ServerGetContents(Category section, List<Category> categoryList)
        {
            ArtLog.I("[SyncContentList]+ linkID(" + section.LinkID + ") CategoryID(" + section.CategoryID + ", ParentID(" + section.ParentID + ")");
            this.section = section;
            this.categoryList = categoryList;
            this.Param = this.GetDefaultParam();
            this.API = ServerDefine.APIName.Contents;
            this.Param.Add(ServerDefine.ParameterKey.CategoryID, section.LinkID);
        }

        /// <summary>
        /// This constructor leaves section and categoryList null, so ParseData matches no category
        /// and stores nothing in CategoryContentsInfo or Page, though it still returns true for a
        /// well-formed response.
        /// </summary>
        public ServerGetContents(string categoryID)
        {
            ArtLog.I("[SyncContentList]+ categoryID(" + categoryID + ")");

            this.Param = this.GetDefaultParam();
            this.API = ServerDefine.APIName.Contents;
            this.Param.Add(ServerDefine.ParameterKey.CategoryID, categoryID);
        }

        /// <summary>
        /// Returns false on any exception, for example when rsp or rsp.count is absent or a list is
        /// not a JSON array; entries added before the exception stay in CategoryContentsInfo and
        /// Page.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.E("[+][" + this.section?.LinkID + "] [" + this.section?.CategoryID + "] " + this.section?.CategoryType + " ============================ ");

                NumericUtil.TryParse(jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Count].ToString(), out int listCount);

                // A count of 0 ends parsing with success and nothing stored, and rsp.list is never
                // read.
                if (listCount == 0)
                {
                    ArtLog.E("[-] listCount is 0. return!--------------------------------------------------------------------------------------------------------------------------- ");
                    return true;
                }

                foreach (var item in (JArray)jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.ContentList.List])
                {
                    var arrayItemText = item.ToString();
                    ContentsResponseItem contentsRespItem = JsonConvert.DeserializeObject<ContentsResponseItem>(arrayItemText);
                    // Count is compared as text, so only exactly 0 skips the entry; 00 or a
                    // missing count (null) carries on.
                    if (contentsRespItem == null || contentsRespItem.Count == "0")
                    {
                        ArtLog.E("item is null or count is 0!");
                        continue;
                    }

                    // Entries are matched where the Category's CategoryID equals the entry id; an
                    // entry with no match is dropped without a log line.
                    var category = this.categoryList?.Find(x => x.CategoryID == contentsRespItem.ID);
                    if (category != null)
                    {
                        ContentsInfo contentsInfo = new ContentsInfo();

                        // partner info
                        if (!string.IsNullOrEmpty(contentsRespItem.Address) ||
                            !string.IsNullOrEmpty(contentsRespItem.Thumbnail) ||
                            !string.IsNullOrEmpty(contentsRespItem.Description))
                        {
                            // A PartnerInfo is built only when the address, thumbnail or info is
                            // non-empty, so a logo or name alone gives none.
                            contentsInfo.PartnerInfo = new PartnerInfo(contentsRespItem.ID, this.section?.CategoryID, contentsRespItem.Version,
                                                                        contentsRespItem.Name, contentsRespItem.Address, contentsRespItem.Logo,
                                                                        contentsRespItem.Thumbnail, contentsRespItem.Description,
                                                                        contentsRespItem.StartDate, contentsRespItem.EndDate,
                                                                        contentsRespItem.ExhibitionName);
                            ArtLog.E("   [partnerInfo]" + contentsInfo.PartnerInfo.ToString());
                        }
                        // related info
                        if (contentsRespItem.RelatedInfo != null && contentsRespItem.RelatedInfo.Count > 0)
                        {
                            foreach (var item1 in contentsRespItem.RelatedInfo)
                            {
                                item1.ID = item1.ID;
                                // Each related item is stamped with this entry as its parent and
                                // the section as its parent category, and typed as a category
                                // child, before the list is copied into the ContentsInfo.
                                item1.ParentID = contentsRespItem.ID;
                                item1.ParentCategoryID = this.section?.CategoryID;
                                item1.ParentType = ContentDefine.RelatedContentType.Category;
                                ArtLog.E($"    [relatedInfo][{item1.ID}] {item1.ParentCategoryID},{item1.ParentID},{item1.Type},{item1.Version},{item1.Name},{item1.Url},{item1.ThumbnailURL}");
                            }

                            contentsInfo.RelatedInfoList.AddRange(contentsRespItem.RelatedInfo);
                        }

                        // Throws, so ParseData returns false, if the entry has no content array;
                        // each element becomes one ContentList that takes its type fields from the
                        // matched Category.
                        foreach (var item2 in (JArray)item[ServerDefine.DataKey.ContentList.Content])
                        {
                            ContentList contentList = new ContentList();
                            NumericUtil.TryParse(item2[ServerDefine.DataKey.ContentList.Index]?.ToString(), out int index);
                            contentList.Index = index;
                            contentList.CategoryID = contentsRespItem.ID;
                            contentList.CategoryType = category.CategoryType;
                            contentList.SubCategoryType = category.SubCategoryType;
                            contentList.DynamicType = category.DynamicType;
                            contentList.ContentID = item2[ServerDefine.DataKey.ContentList.ID]?.ToString();
                            contentList.Version = item2[ServerDefine.DataKey.ContentList.Version]?.ToString();
                            NumericUtil.TryParse(item2[ServerDefine.DataKey.ContentList.Order]?.ToString(), out int contentOrder);
                            contentList.ContentOrder = contentOrder;
                            contentList.ParentID = this.section?.CategoryID;
                            contentList.PageID = item2[ServerDefine.DataKey.ContentList.PageID]?.ToString();
                            contentList.PageVersion = item2[ServerDefine.DataKey.ContentList.PageVersion]?.ToString();
                            var printData = contentList.ToString();
                            // A content entry without an id is left out of ContentListList, but
                            // its page_id, if any, is still recorded below.
                            if (!string.IsNullOrEmpty(contentList.ContentID))
                            {
                                contentsInfo.ContentListList.Add(contentList);
                            }

                            if (!string.IsNullOrEmpty(contentList.PageID))
                            {
                                // The first occurrence wins: a repeated page_id keeps the version
                                // seen first, both in this category and in this.Page. For example,
                                // entries p1/v1 and then p1/v2 leave p1 mapped to v1.
                                if (!contentsInfo.Page.ContainsKey(contentList.PageID))
                                {
                                    contentsInfo.Page.Add(contentList.PageID, contentList.PageVersion);
                                }

                                if (!this.Page.ContainsKey(contentList.PageID))
                                {
                                    printData = printData + "  Add page(" + contentList.PageID + ")";
                                    this.Page.Add(contentList.PageID, contentList.PageVersion);
                                }
                            }
                        }

                        // Dictionary.Add throws on a second entry with the same id, which makes
                        // ParseData return false with the earlier categories kept.
                        this.CategoryContentsInfo.Add(contentsRespItem.ID, contentsInfo);
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            ArtLog.I("---------------------------------------------------------------------------------------------------------------------------");
            // Logs one line per stored category with its content count; this runs only after a
            // successful parse with a non-zero count.
            foreach (var data in this.CategoryContentsInfo)
            {
                ArtLog.I(string.Format("{0} : ContentListList.Count({1})", data.Key, data.Value.ContentListList.Count));
            }

            ArtLog.E("[-]--------------------------------------------------------------------------------------------------------------------------- ");
            return true;
        }
    }
}
