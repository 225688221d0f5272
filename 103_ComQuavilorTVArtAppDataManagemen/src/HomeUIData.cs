/*
 * JSON model for the home screen. It is nested as data, then rows, sections and tiles, with
 * optional detail objects on each tile. Only HomeUIData has logic. Its ToString first reorders and
 * trims the tree in place, then serializes it with Json.NET. Because of this, calling ToString
 * changes the object: rows, sections and tiles end up sorted by position, and each row keeps at
 * most MAX_TILES_CNT tiles.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// HomeUIData.
    /// 
    /// The model class.
    class HomeUIData
    {
        /// <summary>
        /// This limit applies per row, summed across all of that row's sections. It does not apply
        /// per section.
        /// </summary>
        static int MAX_TILES_CNT = 40;

        [JsonProperty("app_pkg_name")]
        public string app_pkg_name { get; set; }
        [JsonProperty("data_update_type")]
        public int data_update_type { get; set; }
        [JsonProperty("third_party_apps")]
        public List<string> third_party_apps { get; set; }
        [JsonProperty("rows")]
        public List<HomeUIRow> rows { get; set; }
        [JsonProperty("mediator_info")]
        public MediatorInfo MediatorInfo { get; set; }
        [JsonProperty("auto_free_trial_status")]
        public AutoFreeTrialInfo AutoFreeTrialStatus { get; set; }
        [JsonProperty("auto_free_trial_message")]
        public AutoFreeTrialMessage AutoFreeTrialMessage { get; set; }
        [JsonProperty("dynamic_thumbnail")]
        public string DynamicThumbnail { get; set; }

        /// <summary>
        /// Format runs on this instance before serialization, so the returned JSON shows the sorted
        /// and trimmed lists. Later callers also see those changes on the object itself.
        /// </summary>
        public override string ToString()
        {
            // Format following the rule#1
            // If a section of tiles is more than MAX_TILES_CNT, strip the rest tiles.
            // If there is no tile in section, strip the section.
            Format();
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Catches every exception and only logs its message. If sorting or removal fails partway,
        /// ToString still serializes whatever state was reached.
        /// </summary>
        private void Format()
        {
            try
            {
                ArtLog.I("Format following the rule#1 -- Start");
                if (rows != null)
                {
                    // Rows are sorted ascending by position. The comparer reads position from both
                    // rows without a null check, so a null entry in rows fails inside Sort, before
                    // the per-row null check below.
                    rows.Sort((HomeUIRow row1, HomeUIRow row2) => 
                    {
                        return row1.position - row2.position;
                    });
                    foreach (var row in rows)
                    {
                        // Rows that are null or have no sections list are skipped and left as they
                        // are.
                        if (row != null && row.sections != null)
                        {
                            row.sections.Sort((HomeUISection sec1, HomeUISection sec2) =>
                            {
                                return sec1.position - sec2.position;
                            });
                            // Empty sections are collected here and removed after the loop.
                            // Removing them from row.sections while enumerating it would throw
                            // InvalidOperationException.
                            List<HomeUISection> emptySectionList = new List<HomeUISection>();
                            // This counter restarts for each row and runs through its sections in
                            // sorted order. Example: sections of 30, 15 and 5 tiles become 30, 10
                            // and 0, and the third section is then dropped.
                            int totalTileCount = 0;
                            foreach (var section in row.sections)
                            {
                                // A null section, or one whose tiles list is null, is neither
                                // trimmed nor removed.
                                if (section != null && section.tiles != null)
                                {
                                    // The tiles over the limit are gathered first and removed
                                    // after the loop, for the same enumeration reason as the
                                    // section list.
                                    List<HomeUITile> exceedTiles = new List<HomeUITile>();
                                    section.tiles.Sort((HomeUITile tile1, HomeUITile tile2) =>
                                    {
                                        return tile1.position - tile2.position;
                                    });
                                    // Tiles are counted after sorting, so the ones dropped are
                                    // those with the highest positions.
                                    foreach (var tile in section.tiles)
                                    {
                                        totalTileCount++;
                                        // With MAX_TILES_CNT at 40, the 41st tile of the row and
                                        // every later one is marked.
                                        if (totalTileCount > MAX_TILES_CNT)
                                        {
                                            exceedTiles.Add(tile);
                                        }
                                    }
                                    foreach (var tile in exceedTiles)
                                    {
                                        section.tiles.Remove(tile);
                                    }

                                    // This catches sections emptied by trimming. It also catches
                                    // sections whose tiles list was already empty.
                                    if (section.tiles.Count == 0)
                                    {
                                        emptySectionList.Add(section);
                                    }
                                }
                            }

                            // Removal uses reference equality on the section objects collected
                            // above.
                            foreach (var section in emptySectionList)
                            {
                                row.sections.Remove(section);
                            }

                        }
                    }
                }
                ArtLog.I("Format following the rule#1 -- End");
            }
            catch (Exception ex)
            {
                // Only the message is logged. The stack trace is lost.
                ArtLog.E(ex.Message);
            }
        }
    }

    /// A model class.
    class HomeUIRow
    {
        [JsonProperty("row_id")]
        public string row_id { get; set; }
        [JsonProperty("position")]
        public int position { get; set; }
        [JsonProperty("tv_nft")]
        public string tv_nft { get; set; }
        [JsonProperty("tv_nft_cp")]
        public string tv_nft_cp { get; set; }
        [JsonProperty("property")]
        public string property { get; set; }
        [JsonProperty("extra")]
        public string extra { get; set; }
        [JsonProperty("sections")]
        public List<HomeUISection> sections { get; set; }
    }

    /// A model class.
    class HomeUISection
    {
        /// <summary>
        /// This property is excluded from both serialization and deserialization, so it never
        /// appears in the JSON.
        /// </summary>
        [JsonIgnore]
        public string id { get; set; }
        [JsonProperty("section_id")]
        public string section_id { get; set; }
        [JsonProperty("title")]
        public string title { get; set; }
        [JsonProperty("english_title")]
        public string english_title { get; set; }
        [JsonProperty("position")]
        public int position { get; set; }
        [JsonProperty("section_category_type")]
        public string section_category_type { get; set; }
        [JsonProperty("section_dynamic_type")]
        public string section_dynamic_type { get; set; }
        [JsonProperty("section_description")]
        public string section_description { get; set; }
        [JsonProperty("tiles")]
        public List<HomeUITile> tiles { get; set; }
    }

    /// A model class.
    class HomeUITile
    {
        [JsonProperty("tile_id")]
        public string tile_id { get; set; }
        [JsonProperty("extra_app_id")]
        public string extra_app_id { get; set; }
        [JsonProperty("position")]
        public int position { get; set; }
        [JsonProperty("title")]
        public string title { get; set; }
        [JsonProperty("subtitle")]
        public string subtitle { get; set; }
        [JsonProperty("description")]
        public string description { get; set; }
        [JsonProperty("preview_description")]
        public string preview_description { get; set; }
        [JsonProperty("image_url")]
        public string image_url { get; set; }
        [JsonProperty("image_path")]
        public string image_path { get; set; }
        [JsonProperty("type")]
        public string type { get; set; }
        [JsonProperty("tile_type")]
        public string tile_type { get; set; }
        [JsonProperty("use_network")]
        public bool use_network { get; set; }
        [JsonProperty("custom_bg_tag")]
        public bool custom_bg_tag { get; set; }
        [JsonProperty("action_type")]
        public string action_type { get; set; }
        [JsonProperty("action_play_url")]
        public string action_play_url { get; set; }
        [JsonProperty("routine_info")]
        public HomeUITileRoutineInfo routine_info { get; set; }
        [JsonProperty("deep_link_info")]
        public HomeUITileDeeplinkInfo deep_link_info { get; set; }
        [JsonProperty("banner_info")]
        public HomeUITileBannerInfo banner_info { get; set; }
        [JsonProperty("frame_tile_info")]
        public HomeUITileFrameInfo frame_tile_info { get; set; }
    }

    /// A model class.
    class HomeUITileRoutineInfo
    {
        [JsonProperty("start_time")]
        public string start_time { get; set; }
        [JsonProperty("end_time")]
        public string end_time { get; set; }
        [JsonProperty("icon_on_path")]
        public string icon_on_path { get; set; }
        [JsonProperty("icon_off_path")]
        public string icon_off_path { get; set; }
        [JsonProperty("interval")]
        public int interval { get; set; }
        [JsonProperty("related_contents")]
        public List<RelatedContentInfo> related_contents { get; set; }

        /// <summary>
        /// Nested type used only as the element type of related_contents.
        /// </summary>
        internal class RelatedContentInfo
        {
            [JsonProperty("content_id")]
            public string content_id { get; set; }
            [JsonProperty("content_icon_path")]
            public string content_icon_path { get; set; }
        }
    }

    /// A model class.
    class HomeUITileDeeplinkInfo
    {
        [JsonProperty("deep_link_mode")]
        public string deep_link_mode { get; set; }
        [JsonProperty("deep_link_command")]
        public string deep_link_command { get; set; }
        [JsonProperty("deep_link_type")]
        public string deep_link_type { get; set; }
        [JsonProperty("deep_link_id")]
        public string deep_link_id { get; set; }
        [JsonProperty("deep_link_extra")]
        public string deep_link_extra { get; set; }
    }

    /// A model class.
    class HomeUITileBannerInfo
    {
        [JsonProperty("bnr_type")]
        public string bnr_type { get; set; }
        [JsonProperty("bnr_name_sub")]
        public string bnr_name_sub { get; set; }
        [JsonProperty("bnr_desc")]
        public string bnr_desc { get; set; }
        [JsonProperty("bnr_btn_label")]
        public string bnr_btn_label { get; set; }
        [JsonProperty("qr_url")]
        public string qr_url { get; set; }
        [JsonProperty("qr_image_path")]
        public string qr_image_path { get; set; }
        [JsonProperty("bnr_more_text")]
        public string bnr_more_text { get; set; }
        [JsonProperty("kpi_banner_type")]
        public string kpi_banner_type { get; set; }
        [JsonProperty("kpi_link_type")]
        public string kpi_link_type { get; set; }
        [JsonProperty("rtl_image_url")]
        public string rtl_image_url { get; set; }
    }

    /// A model class.
    class HomeUITileFrameInfo
    {
        [JsonProperty("tag")]
        public string tag { get; set; }
        [JsonProperty("tile_category_type")]
        public string tile_category_type { get; set; }
        [JsonProperty("tile_category_dynamic_type")]
        public string tile_category_dynamic_type { get; set; }
        [JsonProperty("group_tag")]
        public string group_tag { get; set; }
        [JsonProperty("entity_title")]
        public string entity_title { get; set; }
        [JsonProperty("entity_id")]
        public string entity_id { get; set; }
        [JsonProperty("preinstalled")]
        public bool preinstalled { get; set; }
    }
}
