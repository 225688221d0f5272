/*
 * Parses a JSON thumbnail description into typed objects and indexes it for lookup by string keys.
 * SetDynamicThumb first clears the maps, then deserializes the root and records its title. It then
 * flattens each section and each of its items into one shared map, keyed by composed IDs, and
 * keeps both the section key order and each section's list of tile keys. Callers then walk
 * SectionIDs, TileIDs and the Get...Info methods, which return copies, empty lists or null instead
 * of throwing on unknown keys. DynamicThumbEnable reports whether any tile was indexed, and does
 * so only for one product lifestyle type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    class DynamicThumItemType
    {
        public const string FeaturedPlaylist = "featured_playlist";
        public const string FeaturedPersonalPlaylist = "featured_personal_playlist";
        public const string FeaturedArtistPlaylist = "featured_artist_playlist";
        public const string ArtistFeaturedCuration = "artist_featured_curation";
        public const string Artwork = "artwork";
        public const string PromoWeb = "promo_web";
        public const string SubctgFeaturedCuration = "subctg_featured_curation";
        public const string PersonalSubctgFeaturedCuration = "personal_subctg_featured_curation";
        public const string Video = "video";
        public const string PromoImg = "promo_img"; // Promotion Img
        public const string App = "app";
    }

    /// <summary>
    /// Property names match the JSON keys, so Json.NET binds them without attributes.
    /// </summary>
    class DynamicThumbRoot
    {
        public string status { get; set; }
        public string version { get; set; }
        public string title { get; set; }
        public ThumbnailInfo[] thumbnail_info { get; set; }
    }

    class ThumbnailInfo
    {
        public int index { get; set; }
        public string type { get; set; }
        public DynamicThumbItem[] items { get; set; }
    }

    class DynamicThumbItem
    {
        public int count { get; set; }
        public string type { get; set; }
        public int index { get; set; }
        public string layout { get; set; }
        public string main_text { get; set; }
        public string sub_text { get; set; }
        public List<string> thumb_url { get; set; }
        public string focus_url { get; set; }
        public string link_info { get; set; }
        public string dynamic_type { get; set; }
        public LaunchInfo launch_info { get; set; }
        public ExtraInfo extra_info { get; set; }
        public LaunchAppInfo launch_app_info { get; set; }
    }

    class LaunchInfo
    {
        public string app_id { get; set; }
        public object[] param { get; set; }
        public string error_type { get; set; }
        public string error_appid { get; set; }
        /// <summary>
        /// Kept as a raw JToken, so this field accepts any JSON shape.
        /// </summary>
        public JToken error_param { get; set; }
    }

    class ExtraInfo
    {
        public string mode { get; set; }
        public string command { get; set; }
        public string content_type { get; set; }
        public string id { get; set; }
    }

    class LaunchAppInfo
    {
        public int duration { get; set; }
        public string text { get; set; }
        public string thumb_url { get; set; }
    }

    internal class LifestyleHomeDynamicThumbManager : Common.Singleton<LifestyleHomeDynamicThumbManager>
    {
        /// <summary>
        /// Holds both levels in one map: section keys map to ThumbnailInfo and tile keys map to
        /// DynamicThumbItem. The getters cast with "as", so asking for the wrong kind of key yields
        /// null.
        /// </summary>
        Dictionary<string, object> itemMap = new Dictionary<string, object>();

        public string RowTitle { get; private set; } = string.Empty;
        /// <summary>
        /// Section keys in the order they appear in the JSON.
        /// </summary>
        List<string> sectionIDs = new List<string>();
        /// <summary>
        /// Maps a section key to its tile keys, in item order.
        /// </summary>
        Dictionary<string, List<string>> tileIDs = new Dictionary<string, List<string>>();

        public void SetDynamicThumb(string json)
        {
            // Clearing first means a null, empty or unparseable input leaves the maps empty
            // instead of holding older data. RowTitle is not reset here, so it keeps its previous
            // value.
            itemMap.Clear();
            sectionIDs.Clear();
            tileIDs.Clear();

            if(string.IsNullOrEmpty(json))
            {
                Common.FSLogger.Error("SetDynamicThumb json is null or empty");
                return;
            }

            try
            {
                var rootObj = JsonConvert.DeserializeObject<DynamicThumbRoot>(json);
                if (null == rootObj)
                {
                    Common.FSLogger.Error("rootObj is null !");
                    return;
                }

                RowTitle = rootObj.title;

                // If thumbnail_info or a section's items is null, the resulting exception is
                // caught below, and the entries indexed before it stay in place.
                foreach (var item in rootObj.thumbnail_info)
                {
                    // For example, type "video" with index 2 gives the key "video_2".
                    string strThumItemKey = string.Format("{0}_{1}", item.type, item.index);

                    // Dictionary.Add throws on a repeated key, so a repeated type/index pair ends
                    // parsing at that point and keeps the earlier entries.
                    itemMap.Add(strThumItemKey, item);
                    sectionIDs.Add(strThumItemKey);

                    foreach (var dynamicThumbMap in item.items)
                    {
                        // The section key is prefixed, so "video_2" with item type "app" and index
                        // 0 gives "video_2_app_0". Items with the same type and index in different
                        // sections therefore get different keys.
                        string strDynamicThumItemKey = string.Format("{0}_{1}_{2}", strThumItemKey, dynamicThumbMap.type, dynamicThumbMap.index);
                        itemMap.Add(strDynamicThumItemKey, dynamicThumbMap);

                        // The list is created with the first tile, so a section with no items gets
                        // no entry here and TileIDs returns an empty list for it.
                        if (tileIDs.ContainsKey(strThumItemKey))
                        {
                            tileIDs[strThumItemKey].Add(strDynamicThumItemKey);
                        }
                        else
                        {
                            tileIDs.Add(strThumItemKey, new List<string> { strDynamicThumItemKey });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Common.FSLogger.Error(e.Message);
            }
        }

        public List<string> SectionIDs()
        {
            // Returns a copy, so callers cannot reorder or change the stored list.
            return new List<string>(sectionIDs);
        }

        public ThumbnailInfo GetSectionInfo(string sectionId)
        {
            if (itemMap.ContainsKey(sectionId))
                return itemMap[sectionId] as ThumbnailInfo;

            return null;
        }

        public List<string> TileIDs(string sectionId)
        {
            if (tileIDs.ContainsKey(sectionId))
                return new List<string>(tileIDs[sectionId]);

            return new List<string>();
        }
        public DynamicThumbItem GetTileInfo(string tileId)
        {
            if (itemMap.ContainsKey(tileId))
                return itemMap[tileId] as DynamicThumbItem;

            return null;

        }
        
        public bool DynamicThumbEnable()
        {
            // Every product type other than TYPE_L gets false, whatever data is loaded.
            if(ProductUtil.GetInstance().LifeStyleType != LifeStyleTypes.TYPE_L)
            {
                return false;
            }
            
            // True only when the last load indexed at least one tile.
            return tileIDs.Count > 0;
        }
    }
}
