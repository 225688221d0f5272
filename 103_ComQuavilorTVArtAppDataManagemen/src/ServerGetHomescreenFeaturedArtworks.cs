/*
 * Requests featured artworks for a home screen section and turns the response into ContentList
 * entries plus a page-version map. Each constructor fills Param with the default values, the year,
 * the member type, a Y/N support flag and the panel resolution. The four-argument form also stores
 * the section, takes its RowID as ParentID and adds a version when one is given. ParseData reads
 * the update date and the items from the RSP object. It converts each item that has an ItemID
 * through ConvertToContentList and records the first version seen for each PageID.
 * ConvertToContentList reads Section and ParentID, so its output depends on which constructor ran.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetHomescreenFeaturedArtworks : ServerSyncBase
    {
        public string Version { get; set; }
        public string ParentID { get; set; }

        public List<ContentList> ContentListList { get; set; } = new List<ContentList>();
        public List<FeaturedResponseItem> Items { get; set; } = new List<FeaturedResponseItem>();
        public HomeSection Section { get; set; } = new HomeSection();
        /// <summary>
        /// Maps PageID to PageVersion; when PageIDs repeat, the first version is kept and later
        /// ones are skipped rather than overwriting or throwing.
        /// </summary>
        public Dictionary<string, string> Page { get; set; } = new Dictionary<string, string>();

        public ServerGetHomescreenFeaturedArtworks(string type, bool isSupportArtStore, HomeSection section, string version)
        {
            API = ServerDefine.APIName.HomescreenFeaturedArtworks;
            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());
            Param.Add(ServerDefine.ParameterKey.MemberType, type);
            string isSupportCountry = (isSupportArtStore) ? "Y" : "N";
            Param.Add(ServerDefine.ParameterKey.SupportCountry, isSupportCountry);
            string resolutionType = PanelInfo.CurrentResolution.ToString();
            Param.Add(ServerDefine.ParameterKey.ResolutionType, resolutionType);
            Section = section;
            ParentID = section.RowID;
            // A null or empty version is left out, so the request then carries no version key at
            // all.
            if (string.IsNullOrEmpty(version) == false)
            {
                Param.Add(ServerDefine.ParameterKey.Version, version);
            }
        }

        /// <summary>
        /// With this form Section keeps its default HomeSection and ParentID stays null, so
        /// converted entries take the default section's ID and update date and a null ParentID.
        /// </summary>
        public ServerGetHomescreenFeaturedArtworks(string type, bool isSupportArtStore)
        {
            API = ServerDefine.APIName.HomescreenFeaturedArtworks;
            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());
            Param.Add(ServerDefine.ParameterKey.MemberType, type);
            string isSupportCountry = (isSupportArtStore) ? "Y" : "N";
            Param.Add(ServerDefine.ParameterKey.SupportCountry, isSupportCountry);
            string resolutionType = PanelInfo.CurrentResolution.ToString();
            Param.Add(ServerDefine.ParameterKey.ResolutionType, resolutionType);
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.E("RawData : " + RawData + " ");
                // A missing RSP object throws here and is caught below as a failed parse; a
                // missing update date key just leaves Version null.
                Version = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.HomescreenFeaturedArtworks.UpdateDate]?.ToString();
                string json = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.HomescreenFeaturedArtworks.Items]?.ToString();

                // Items replaces its empty default list, so a JSON null deserializes to null and
                // is reported as a failure just below.
                Items = JsonConvert.DeserializeObject<List<FeaturedResponseItem>>(json);

                if (Items == null)
                {
                    ArtLog.E("Items==null");
                    return false;
                }

                // Entries are appended to the existing ContentListList and Page rather than to
                // fresh collections.
                foreach (FeaturedResponseItem item in Items)
                {
                    if (ConvertToContentList(out ContentList contentListItem, item))
                    {
                        ContentListList.Add(contentListItem);
                    }

                    if (string.IsNullOrEmpty(item.PageID) == false && Page.ContainsKey(item.PageID) == false)
                    {
                        ArtLog.E("     PageID:" + item.PageID + "/" + item.PageVersion);
                        Page.Add(item.PageID, item.PageVersion);
                    }
                }
            }
            catch (Exception exception)
            {
                ArtLog.E(exception.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false, with an empty ContentList, for an item without an ItemID, so ParseData
        /// drops such items.
        /// </summary>
        bool ConvertToContentList(out ContentList contentListItem, FeaturedResponseItem featuredItem)
        {
            contentListItem = new ContentList();

            if (string.IsNullOrEmpty(featuredItem.ItemID) == false)
            {
                contentListItem.CategoryID = Section?.SectionID;
                // The category type is the same fixed string for every converted item, whatever
                // section was passed in.
                contentListItem.CategoryType = "SEC_ART_STORE_FEATURED";
                contentListItem.SubCategoryType = ServerDefine.SubCategoryType.None;
                contentListItem.DynamicType = ServerDefine.DynamicType.None;
                contentListItem.ContentID = featuredItem.ItemID;
                contentListItem.Version = Section?.SectionUpdateDate;
                // The TryParse result is ignored, so ContentOrder takes whatever value it writes
                // out even on failure; for example, an Order of "3" gives 3.
                NumericUtil.TryParse(featuredItem.Order, out int order);
                contentListItem.ContentOrder = order;
                ArtLog.E($"{order}, {featuredItem.Order}");
                contentListItem.ParentID = ParentID;
                return true;
            }

            return false;
        }
    }
}
