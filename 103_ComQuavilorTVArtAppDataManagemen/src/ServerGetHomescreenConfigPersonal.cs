/*
 * Holds the JSON models for a personal home-screen section reply and for featured items. It also
 * contains the request that fetches one personal section and converts its items into ContentList
 * entries held in Info. One constructor takes a HomeSection and a parent ID and keeps both for
 * stamping results. The other sends raw section, link and dynamic-type values and keeps neither.
 * ParseData deserializes the RSP subtree into HomePersonalResponse and maps each item onto the
 * kept section's identifiers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// One item in a personal section reply. Every field, including order, arrives as a string;
    /// order is converted to a number only when mapped to a ContentList.
    /// </summary>
    class HomePersonalResponseItem
    {
        [JsonProperty("item_update_dt")]
        public string ItemUpdateData { get; set; }

        [JsonProperty("item_id")]
        public string ItemID { get; set; }

        [JsonProperty("item_order")]
        public string Order { get; set; }

        [JsonProperty("item_name")]
        public string Name { get; set; }

        [JsonProperty("lang_cd")]
        public string languageCode { get; set; }

        [JsonProperty("item_url")]
        public string URL { get; set; }

        [JsonProperty("playlist_url")]
        public string PlaylistURL { get; set; }

        [JsonProperty("page_id")]
        public string PageID { get; set; }

        [JsonProperty("page_version")]
        public string PageVersion { get; set; }
    }

    /// <summary>
    /// The RSP body of a personal section reply. Its items list is what ParseData iterates.
    /// </summary>
    class HomePersonalResponse
    {
        [JsonProperty("update_dt")]
        public string UpdateData { get; set; }

        [JsonProperty("link_id")]
        public string LinkID { get; set; }

        [JsonProperty("section_name")]
        public string SectionName { get; set; }

        [JsonProperty("section_name_en")]
        public string SectionEnglishName { get; set; }

        [JsonProperty("items")]
        public List<HomePersonalResponseItem> items { get; set; }
    }

    class ServerGetHomescreenConfigPersonal : ServerSyncBase
    {
        public HomePersonalResponse PersonalResponse { get; set; }
        public ContentsInfo Info { get; set; } = new ContentsInfo();
        /// <summary>
        /// Starts as a fresh HomeSection. The five-argument constructor leaves it that way, so
        /// parsed items take their category fields from that default instance.
        /// </summary>
        public HomeSection Section { get; set; } = new HomeSection();
        public string ParentID { get; set; }

        /// <summary>
        /// Builds the request from a home section's IDs and keeps the section and parent ID for
        /// ParseData to stamp onto each item.
        /// </summary>
        public ServerGetHomescreenConfigPersonal(string memberType, bool isSupportArtStore, HomeSection section, string parentID)
        {
            API = ServerDefine.APIName.homescreenPersonal;
            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());

            var resolutionType = PanelInfo.CurrentResolution.ToString();
            Param.Add(ServerDefine.ParameterKey.ResolutionType, resolutionType);
            Param.Add(ServerDefine.ParameterKey.MemberType, memberType);
            string supportCountry = isSupportArtStore ? "Y" : "N";
            Param.Add(ServerDefine.ParameterKey.SupportCountry, supportCountry);

            Param.Add(ServerDefine.ParameterKey.SectionID, section.SectionID);
            Param.Add(ServerDefine.ParameterKey.LinkID, section.LinkID);
            Param.Add(ServerDefine.ParameterKey.DynamicType, section.DynamicType);
            // The app service client ID is attached whatever the login state.
            ClientID = ServerDefine.AppServiceID;
            Section = section;
            ParentID = parentID;
        }

        /// <summary>
        /// Sends the same parameters from raw values but stores no section or parent, so ParentID
        /// stays null for parsed items.
        /// </summary>
        public ServerGetHomescreenConfigPersonal(string memberType, bool isSupportArtStore, string sectionID, string linkID, string dynamicType)
        {
            API = ServerDefine.APIName.homescreenPersonal;
            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());

            var resolutionType = PanelInfo.CurrentResolution.ToString();
            Param.Add(ServerDefine.ParameterKey.ResolutionType, resolutionType);
            Param.Add(ServerDefine.ParameterKey.MemberType, memberType);
            string supportCountry = isSupportArtStore ? "Y" : "N";
            Param.Add(ServerDefine.ParameterKey.SupportCountry, supportCountry);

            Param.Add(ServerDefine.ParameterKey.SectionID, sectionID);
            Param.Add(ServerDefine.ParameterKey.LinkID, linkID);
            Param.Add(ServerDefine.ParameterKey.DynamicType, dynamicType);
            ClientID = ServerDefine.AppServiceID;
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                //update_dt
                //link_id
                //section_name
                //section_name_en
                //items
                //item_update_dt
                //item_id
                //item_order
                //item_name
                //lang_cd
                //item_url
                //playlist_url
                ArtLog.E("RawData : " + RawData + " ");
                var rawData = jo[ServerDefine.DataKey.RSP]?.ToString();
                // A null result, such as an RSP that holds JSON null, is treated as failure before
                // Info is touched.
                PersonalResponse = JsonConvert.DeserializeObject<HomePersonalResponse>(rawData);

                if (PersonalResponse == null)
                {
                    ArtLog.E("PersonalResponse==null");
                    return false;
                }

                ArtLog.E("    " + Section?.ToString());

                // A reply without an items list makes this foreach throw, which the catch reports
                // as false.
                foreach (var item in PersonalResponse.items)
                {
                    var contentItem = new ContentList();
                    // Null-conditional access keeps mapping going if Section has been set to null,
                    // leaving these category fields null.
                    contentItem.CategoryID = Section?.SectionID;
                    contentItem.CategoryType = Section?.SectionType;
                    // The section's command, not a sub-category, is stored as SubCategoryType.
                    contentItem.SubCategoryType = Section?.Command;
                    contentItem.DynamicType = Section?.DynamicType;
                    contentItem.ContentID = item.ItemID;
                    // The item's update timestamp serves as the content version.
                    contentItem.Version = item.ItemUpdateData;
                    NumericUtil.TryParse(item.Order, out int contentOrder);
                    contentItem.ContentOrder = contentOrder;
                    contentItem.ParentID = this.ParentID;
                    contentItem.PageID = item.PageID;
                    contentItem.PageVersion = item.PageVersion;

                    // The first version seen per page ID is kept; later items on the same page do
                    // not overwrite it.
                    if (!string.IsNullOrEmpty(contentItem.PageID) && !Info.Page.ContainsKey(contentItem.PageID))
                    {
                        Info.Page.Add(contentItem.PageID, contentItem.PageVersion);
                    }

                    ArtLog.E("    " + contentItem.ToString());

                    // Items without an ID are not listed, though their page ID may already have
                    // been recorded above.
                    if (!string.IsNullOrEmpty(contentItem.ContentID))
                    {
                        Info.ContentListList.Add(contentItem);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into false, leaving entries added so far in
                // Info.
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// One featured item. It shares the personal item's keys except that it has a link ID instead
    /// of a playlist URL and maps the update timestamp to Version.
    /// </summary>
    class FeaturedResponseItem
    {
        [JsonProperty("item_update_dt")]
        public string Version { get; set; }

        [JsonProperty("item_id")]
        public string ItemID { get; set; }

        [JsonProperty("item_order")]
        public string Order { get; set; }

        [JsonProperty("item_name")]
        public string Name { get; set; }

        [JsonProperty("lang_cd")]
        public string languageCode { get; set; }

        [JsonProperty("item_url")]
        public string URL { get; set; }

        [JsonProperty("link_id")]
        public string LinkID { get; set; }

        [JsonProperty("page_id")]
        public string PageID { get; set; }

        [JsonProperty("page_version")]
        public string PageVersion { get; set; }
    }
}
