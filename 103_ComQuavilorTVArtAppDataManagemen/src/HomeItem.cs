/*
 * Models one home-screen item read from JSON with Newtonsoft.Json and orders items through
 * IComparable. ItemOrder is a numeric-looking string, compared first by length and then by text,
 * with Index breaking ties. Index and SectionID have no JsonProperty, so the snake_case keys used
 * by the other fields never fill them.
 */
using Newtonsoft.Json;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class HomeItem : IComparable<HomeItem>
    {
        public int Index { get; set; }
        public string SectionID { get; set; }

        [JsonProperty("item_id")]
        public string ItemID { get; set; }

        [JsonProperty("item_name")]
        public string ItemName { get; set; }

        [JsonProperty("lang_cd")]
        public string LanguageCode { get; set; }

        [JsonProperty("item_url")]
        public string ItemUrl { get; set; }

        [JsonProperty("representative_id")]
        public string RepresentativeID { get; set; }

        [JsonProperty("Item_type")]
        public string ItemType { get; set; }

        [JsonProperty("item_extra_info")]
        public string ItemExtraInfo { get; set; }

        [JsonProperty("item_update_dt")]
        public string ItemUpdateData { get; set; }

        [JsonProperty("target_svc")]
        public string TargetService { get; set; }

        [JsonProperty("command")]
        public string Command { get; set; }

        [JsonProperty("dynamic_type")]
        public string DynamicType { get; set; }

        /// <summary>
        /// Defaults to "0" so that an item without item_order still has a non-null order for
        /// CompareTo.
        /// </summary>
        [JsonProperty("item_order")]
        public string ItemOrder { get; set; } = "0";

        [JsonProperty("req_param")]
        public string Param { get; set; }

        [JsonProperty("tag")]
        public string Tag { get; set; }

        [JsonProperty("item_name_en")]
        public string EnglishName { get; set; }

        [JsonProperty("page_id")]
        public string PageID { get; set; }

        [JsonProperty("page_version")]
        public string PageVersion { get; set; }

        [JsonProperty("item_count")]
        public string ItemCount { get; set; }

        /// <summary>
        /// Comparing length first makes digit strings sort numerically: "9" against "10" gives
        /// lengths 1 and 2, so "9" comes first, while plain text order would put "10" first. Equal
        /// lengths fall back to string comparison ("12" before "15"), and identical orders fall
        /// back to Index. Both items and both ItemOrder values must be non-null.
        /// </summary>
        public int CompareTo(HomeItem other)
        {
            if (this.ItemOrder == other.ItemOrder)
            {
                return this.Index.CompareTo(other.Index);
            }

            int len = this.ItemOrder.Length.CompareTo(other.ItemOrder.Length);
            if (0 == len)
            {
                return this.ItemOrder.CompareTo(other.ItemOrder);
            }

            return len;
        }

        public override string ToString()
        {
            // Builds a one-line dump such as "3[item][1][id][cmd][type][count]name,..." with the
            // bracketed fields first and the rest comma-separated; ItemName follows the ItemCount
            // bracket with no separator.
            return $"{this.Index}" + "[item][" + $"{this.ItemOrder}]" + "[" + $"{this.ItemID}]" + "[" + $"{this.Command}]" + "[" + $"{this.DynamicType}]" + "[" + $"{this.ItemCount}]" + $"{this.ItemName}," + $"{this.ItemType}," + $"{this.ItemExtraInfo}," + $"{this.RepresentativeID}," + $"{this.EnglishName}," + $"{this.PageID}," + $"{this.PageVersion}," + $"{this.ItemUrl}";
        }
    }
}
