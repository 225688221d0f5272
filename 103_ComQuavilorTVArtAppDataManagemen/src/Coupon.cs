/*
 * Maps a coupon record from JSON by the key named on each property, keeping every value, including
 * dates and the expiry flag, as a raw string. The only logic, IsAssignedState, does an exact
 * string test, so null, other casing or added whitespace all count as not assigned.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using Newtonsoft.Json;

    public class Coupon
    {
        [JsonProperty(PropertyName = "cpn_issue_id")]
        public string IssueID { get; set; }

        [JsonProperty(PropertyName = "coupn_id")]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "sub_id")]
        public string SubscriptionID { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string State { get; set; }

        public bool IsAssignedState()
        {
            if (this.State == "Assigned") return true;

            return false;
        }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "cpn_desc")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "nonmember_desc")]
        public string NonmemberDescription { get; set; }

        [JsonProperty(PropertyName = "member_desc")]
        public string MemberDescription { get; set; }

        [JsonProperty(PropertyName = "thumbnail_url")]
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// Validity and redeem dates stay as unparsed strings in whatever format the JSON supplies;
        /// nothing here parses or compares them.
        /// </summary>
        [JsonProperty(PropertyName = "vld_st_dt")]
        public string ValidationStartDate { get; set; }

        [JsonProperty(PropertyName = "vld_ed_dt")]
        public string ValidationEndDate { get; set; }

        [JsonProperty(PropertyName = "rdm_st_dt")]
        public string RedeemedStartDate { get; set; }

        [JsonProperty(PropertyName = "rdm_ed_dt")]
        public string RedeemedEndDate { get; set; }

        /// <summary>
        /// This field is a string, not a bool, and no conversion is done here.
        /// </summary>
        [JsonProperty(PropertyName = "is_expired")]
        public string IsExpired { get; set; }

        [JsonProperty(PropertyName = "update_date")]
        public string UpdateDate { get; set; }
    }
}
