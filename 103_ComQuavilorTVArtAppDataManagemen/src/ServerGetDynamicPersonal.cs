/*
 * Fetches a member-specific dynamic listing for one category and parses it into a ContentsInfo
 * with the same shape used for general dynamic contents. The constructor sends the sub-category
 * ID, dynamic type, member type and a year value, and always marks the request with the app
 * service client ID. ParseData reads the RSP count and returns early on zero. Otherwise it takes
 * partner details and related entries from each list element and converts every child in the
 * element's content array into a ContentList tied to the requesting category. Results build up in
 * Info for the caller to read after a true return.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class ServerGetDynamicPersonal : ServerSyncBase
    {
        /// <summary>
        /// The requesting category, whose identifiers are copied onto every parsed record in
        /// ParseData.
        /// </summary>
        private Category category;
        /// <summary>
        /// Kept only so ParseData can include it in its log line; the request itself gets the
        /// constructor argument directly.
        /// </summary>
        private string memberType = string.Empty;
        public ContentsInfo Info = new ContentsInfo();

        public ServerGetDynamicPersonal(Category item, string memberType)
        {
            category = item;

            Param = GetDefaultParam();
            // Unlike the general dynamic-contents request, this one carries a year and a member
            // type and never sends a version.
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());
            this.memberType = memberType;
            API = ServerDefine.APIName.DynamicPersonal;
            Param.Add(ServerDefine.ParameterKey.SubCategoryID, category.CategoryID);
            Param.Add(ServerDefine.ParameterKey.DynamicType, category.DynamicType);
            Param.Add(ServerDefine.ParameterKey.MemberType, memberType);
            // Set unconditionally here, whereas the thumbnail and home-config requests set the
            // client ID only when an SSO login is active.
            ClientID = ServerDefine.AppServiceID;
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                // Reading the count throws if RSP or its count field is absent, which leads to a
                // false return.
                NumericUtil.TryParse(jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Count].ToString(), out int count);
                ArtLog.I(string.Format("[DynamicPersonal][{0}][{1}][{2}][{3}][{4}][{5}][{6}] listCount({7})",
                    category.ParentID, category.CategoryID, category.LinkID, category.CategoryType, category.SubCategoryType, category.DynamicType, memberType, count));

                // A zero count is a successful empty result, returned before any list access, and
                // Info.RawData is left unassigned.
                if (count == 0)
                {
                    return true;
                }

                // A missing or non-array list throws in the cast or in foreach. Data from earlier
                // elements remains in Info.
                foreach (var item in (JArray)jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.ContentList.List])
                {
                    // This local hides the category field. this.category keeps referring to the
                    // requested category for stamping.
                    var category = JsonConvert.DeserializeObject<ContentsResponseItem>(item.ToString());
                    // Null elements and those whose count is exactly "0" are skipped before
                    // partner, related or content handling.
                    if (category == null || category.Count == "0")
                    {
                        continue;
                    }

                    // partner
                    if (!string.IsNullOrEmpty(category.Address) || !string.IsNullOrEmpty(category.Thumbnail) || !string.IsNullOrEmpty(category.Description))
                    {
                        // Built when any of address, thumbnail or description is present. A later
                        // qualifying element replaces an earlier partner.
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
                        ArtLog.I(string.Format("    [DynamicPersonal][relatedInfo] Count:{0}", category.RelatedInfo.Count));
                        // Each related entry is mutated before being appended, linking it to the
                        // response element's ID and the requester's ParentID as a Category-type
                        // parent.
                        foreach (var content in category.RelatedInfo)
                        {
                            content.ID = content.ID;
                            content.ParentID = category.ID;
                            content.ParentCategoryID = this.category.ParentID;
                            content.ParentType = ContentDefine.RelatedContentType.Category;
                            ArtLog.E("    [DynamicPersonal][relatedInfo] " + content.ParentCategoryID + "," + content.ParentID + "," + content.ID + ", " + content.Type + "," + content.Version + "," + content.Name + "," + content.Url + "," + content.ThumbnailURL);
                        }
                        this.Info.RelatedInfoList.AddRange(category.RelatedInfo);
                    }

                    // The element's content array must exist and be an array; otherwise the catch
                    // reports failure.
                    foreach (var childItem in (JArray)item[ServerDefine.DataKey.ContentList.Content])
                    {
                        var contentItem = new ContentList();

                        // Null-conditional reads let a child omit index, ID, version, order or
                        // page fields without throwing here.
                        NumericUtil.TryParse(childItem[ServerDefine.DataKey.ContentList.Index]?.ToString(), out int index);
                        contentItem.Index = index;
                        contentItem.CategoryID = category.ID;
                        // Note the mapping: CategoryType takes the requested category's
                        // CategoryID, while CategoryID takes the response element's ID.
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

                        // The first version recorded for a page ID wins; repeated page IDs later
                        // in the reply do not update it.
                        if (!string.IsNullOrEmpty(contentItem.PageID) && !Info.Page.ContainsKey(contentItem.PageID))
                        {
                            Info.Page.Add(contentItem.PageID, contentItem.PageVersion);
                        }

                        ArtLog.E("    " + contentItem.ToString());
                        // Children lacking a content ID are logged but not listed, though any page
                        // ID they carry is already in Page.
                        if (!string.IsNullOrEmpty(contentItem.ContentID))
                        {
                            Info.ContentListList.Add(contentItem);
                        }
                    }
                }

                // Reached only after the full list parsed without an exception.
                Info.RawData = RawData;
            }
            catch (Exception e)
            {
                // Exceptions become a false result after logging; partially filled Info is not
                // rolled back.
                ArtLog.E(e.ToString());
                return false;
            }

            ArtLog.I(string.Format("[DynamicPersonal]{0} --------------------------------------------------------------------------------", Info.ContentListList.Count));

            return true;
        }
    }
}
