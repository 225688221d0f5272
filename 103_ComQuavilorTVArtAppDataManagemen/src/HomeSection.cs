/*
 * Models the JSON tree of rows, which hold sections, which hold HomeItem entries, all mapped
 * through Newtonsoft.Json attributes. Order fields such as row_order and sect_order are kept as
 * the strings received, so any sorting is left to the caller. RowID and HasPersonalItem on
 * HomeSection have no JsonProperty names, so the snake_case keys used by the other fields never
 * fill them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class HomeRow
    {
        [JsonProperty("row_id")]
        public string RowID { get; set; }

        [JsonProperty("row_order")]
        public string RowOrder { get; set; }

        [JsonProperty("row_update_dt")]
        public string RowUpdateDate { get; set; }

        /// <summary>
        /// Sections in this list do not take the row's row_id from the JSON; their RowID has to be
        /// set separately.
        /// </summary>
        [JsonProperty("section")]
        public List<HomeSection> SectionList { get; set; }
    }

    public class HomeSection
    {
        public string RowID { get; set; }

        [JsonProperty("sect_update_dt")]
        public string SectionUpdateDate { get; set; }

        [JsonProperty("sect_id")]
        public string SectionID { get; set; }

        [JsonProperty("sect_order")]
        public string SectionOrder { get; set; }

        [JsonProperty("sect_type")]
        public string SectionType { get; set; }

        [JsonProperty("target_svc")]
        public string TargetService { get; set; }

        [JsonProperty("command")]
        public string Command { get; set; }

        [JsonProperty("dynamic_type")]
        public string DynamicType { get; set; }

        [JsonProperty("req_param")]
        public string Param { get; set; }

        [JsonProperty("link_id")]
        public string LinkID { get; set; }

        [JsonProperty("lang_cd")]
        public string LanguageCode { get; set; }

        [JsonProperty("sect_name")]
        public string SectionName { get; set; }

        [JsonProperty("sect_name_en")]
        public string SectionEnglishName { get; set; }

        [JsonProperty("item_type")]
        public string ItemType { get; set; }

        [JsonProperty("items")]
        public List<HomeItem> Items { get; set; }

        public bool HasPersonalItem { get; set; }

        /// <summary>
        /// Lists the section fields comma-separated after a "[Section][id]" prefix; Items, RowID
        /// and HasPersonalItem are left out.
        /// </summary>
        public override string ToString()
        {
            return "[Section][" + SectionID + "] " + SectionUpdateDate + ","
                + SectionOrder + "," + SectionType + "," + TargetService + ","
                + Command + "," + DynamicType + "," + Param + "," + LinkID + ","
                + LanguageCode + "," + SectionName + "," + SectionEnglishName + ","
                + ItemType;
        }
    }
}
