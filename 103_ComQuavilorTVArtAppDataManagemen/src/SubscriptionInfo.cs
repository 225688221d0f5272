/*
 * Combines plan fields with the user's subscription state (subscribed, cancel status, renewal
 * date, first start date) and turns those strings into booleans by exact matching. It derives from
 * ContentBase. Its two lookup overrides throw NotSupportedException, while Clone returns a
 * MemberwiseClone. UserUpdateDate and FreeTrialDuration carry no JSON key name, so they bind only
 * to keys spelled like the property names.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using Newtonsoft.Json;

    public class SubscriptionInfo : ContentBase
    {
        #region Property

        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "isSubscribed")]
        public string IsSubscribed { get; set; }

        [JsonProperty(PropertyName = "price")]
        public string Price { get; set; }

        [JsonProperty(PropertyName = "original_display_price")]
        public string OriginalDisplayPrice { get; set; }

        [JsonProperty(PropertyName = "display_price")]
        public string DisplayPrice { get; set; }

        [JsonProperty(PropertyName = "currency")]
        public string Currency { get; set; }

        [JsonProperty(PropertyName = "display_currency")]
        public string DisplayCurrency { get; set; }

        [JsonProperty(PropertyName = "duration")]
        public string Duration { get; set; }

        [JsonProperty(PropertyName = "plan_title")]
        public string PlanTitle { get; set; }

        [JsonProperty(PropertyName = "benefits")]
        public string Benefits { get; set; }

        [JsonProperty(PropertyName = "disclaimer")]
        public string Disclaimer { get; set; }

        [JsonProperty(PropertyName = "order")]
        public string DisplayOrder { get; set; }

        [JsonProperty(PropertyName = "is_supported_product")]
        public string IsSupportedProduct { get; set; }

        [JsonProperty(PropertyName = "cancel_status")]
        public string CancelStatus { get; set; }

        [JsonProperty(PropertyName = "renewal_date")]
        public string RenewalDate { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "update_dt")]
        public string UpdateDate { get; set; }

        public string UserUpdateDate { get; set; }

        [JsonProperty(PropertyName = "first_sub_start_date")]
        public string FirstSubStartDate { get; set; }

        public string FreeTrialDuration { get; set; }

        #endregion Property

        /// <summary>
        /// Any value other than exactly "0" counts as a free trial, including null, empty or "00".
        /// Example: "7" gives true, "0" gives false, null gives true.
        /// </summary>
        public bool IsFreeTrialItem()
        {
            if (!(this.FreeTrialDuration == "0"))
                return true;

            return false;
        }

        /// <summary>
        /// True only for the exact string "Yes"; "yes", "Y" or null give false.
        /// </summary>
        public bool IsSubscribedStatus()
        {
            if (!(this.IsSubscribed == "Yes"))
                return false;

            return true;
        }

        /// <summary>
        /// Uses the same exact "Yes" match as IsSubscribedStatus, applied to CancelStatus.
        /// </summary>
        public bool IsCancelStatus()
        {
            if (!(this.CancelStatus == "Yes"))
                return false;

            return true;
        }

        /// <summary>
        /// A subscription does not serve as a list source (as Content); Clone copies its fields.
        /// </summary>
        public override bool GetContents(global::System.Collections.Generic.List<ContentBase> list)
        {
            // Throws rather than returning false, so code calling through ContentBase must not
            // reach this with a SubscriptionInfo.
            throw new global::System.NotSupportedException();
        }

        public override bool GetContent(ref ContentBase contentBase, string id)
        {
            throw new global::System.NotSupportedException();
        }

        public override object Clone()
        {
            // Shallow copy; every property declared in this class is a string, and strings are
            // immutable.
            return MemberwiseClone();
        }
    }
}
