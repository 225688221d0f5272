/*
 * Maps the user's subscription status from JSON, plus plan details (title, prices, currency)
 * grouped as additional fields, and a FreeTrialAvailable flag with no JSON key name. The status
 * checks use exact "Yes" matching. ToString prints the status fields for logs.
 */
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class SubscriptionUser
    {
        #region Property

        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "isSubscribed")]
        public string IsSubscribed { get; set; }

        [JsonProperty(PropertyName = "cancel_status")]
        public string CancelStatus { get; set; }

        [JsonProperty(PropertyName = "renewal_date")]
        public string RenewalDate { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// The "update_dt" key lands in UserUpdateDate here, while SubscriptionInfo maps the same
        /// key to UpdateDate and leaves its UserUpdateDate unmapped. Copying between the two types
        /// has to pair these fields by hand.
        /// </summary>
        [JsonProperty(PropertyName = "update_dt")]
        public string UserUpdateDate { get; set; }

        [JsonProperty(PropertyName = "first_sub_start_date")]
        public string FirstSubStartDate { get; set; }

        #endregion Property

        #region Additional
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "price")]
        public string Price { get; set; }

        [JsonProperty(PropertyName = "display_price")]
        public string DisplayPrice { get; set; }

        [JsonProperty(PropertyName = "currency")]
        public string Currency { get; set; }

        [JsonProperty(PropertyName = "display_currency")]
        public string DisplayCurrency { get; set; }

        /// <summary>
        /// A bool that defaults to false, unlike the string flags around it.
        /// </summary>
        public bool FreeTrialAvailable { get; set; }

        #endregion Additional

        /// <summary>
        /// True only for the exact string "Yes"; null or "yes" give false.
        /// </summary>
        public bool IsSubscribedStatus()
        {
            if (!(this.IsSubscribed == "Yes"))
                return false;

            return true;
        }

        /// <summary>
        /// The same exact "Yes" test, applied to CancelStatus.
        /// </summary>
        public bool IsCancelStatus()
        {
            if (!(this.CancelStatus == "Yes"))
                return false;

            return true;
        }

        /// <summary>
        /// Omits the additional plan fields and FreeTrialAvailable.
        /// </summary>
        public override string ToString()
        {
            return "ID(" + this.ID + "),IsSubscribed(" + this.IsSubscribed + "),CancelStatus(" + this.CancelStatus + "),RenewalDate(" + this.RenewalDate + "),UserUpdateDate(" + this.UserUpdateDate + "),FirstSubStartDate(" + this.FirstSubStartDate + "),Description(" + this.Description + ")";
        }

    }
}
