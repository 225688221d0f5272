/*
 * Maps one subscription plan from JSON, keeping prices, currencies, durations, dates and flags as
 * strings. The constructor sets Index to INVALID_ID (-1), so an object whose JSON lacks "index"
 * keeps -1 instead of 0. That lets a missing index be told apart from a real index of zero.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using Newtonsoft.Json;

    public class Subscription
    {
        /// <summary>
        /// This is static readonly rather than const, so the value is read at run time. Being
        /// internal, it is visible only inside this assembly.
        /// </summary>
        internal static readonly int INVALID_ID = -1;

        public Subscription()
        {
            this.Index = INVALID_ID;
        }

        [JsonProperty(PropertyName = "index")]
        public int Index { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "free_trial_duration")]
        public string FreeTrialDuration { get; set; }

        [JsonProperty(PropertyName = "original_display_price")]
        public string OriginalDisplayPrice { get; set; }

        [JsonProperty(PropertyName = "price")]
        public string Price { get; set; }

        [JsonProperty(PropertyName = "display_price")]
        public string DisplayPrice { get; set; }

        [JsonProperty(PropertyName = "currency")]
        public string Currency { get; set; }

        [JsonProperty(PropertyName = "display_currency")]
        public string DisplayCurrency { get; set; }

        [JsonProperty(PropertyName = "update_dt")]
        public string UpdateDate { get; set; }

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

        /// <summary>
        /// Kept as a string, not a bool, in whatever form the server sends.
        /// </summary>
        [JsonProperty(PropertyName = "is_supported_product")]
        public string IsSupportedProduct { get; set; }
    }
}
