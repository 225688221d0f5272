/*
 * Data classes that Newtonsoft.Json fills from the home UI payload, with each property bound to a
 * snake_case key by JsonProperty rather than by its C# name. HomeUIData is the root and holds rows
 * of HomeUIRow (each with its sections), mediator details and auto-free-trial details.
 * AutoFreeTrialInfo adds checks that read its string fields as exact "Yes" flags and its end time
 * as Unix seconds. The ToString overrides produce log text: the root re-serializes itself to JSON,
 * and the others join their fields.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    internal class HomeUIData
    {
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

        public override string ToString()
        {
            // Serializes with the same JsonProperty names, so the output uses the payload keys and
            // includes the nested rows and info objects, with null members written as null.
            return JsonConvert.SerializeObject(this);
        }
    }

    internal class HomeUIRow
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
    internal class MediatorInfo
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Inside this object the key "mediator_info" is read again, nested under the root's own
        /// "mediator_info" key, and its value lands in Info.
        /// </summary>
        [JsonProperty("mediator_info")]
        public string Info { get; set; }

        public override string ToString()
        {
            // Null fields become empty text; for example Version "2", Title null and Info "x" give
            // "2,,x".
            return Version + "," + Title + "," + Info;
        }
    }

    internal class AutoFreeTrialInfo
    {
        [JsonProperty("auto_free_trial_current_status")]
        public string IsAutoFreeTrialString { get; set; } = string.Empty;

        [JsonProperty("auto_free_trial_available")]
        public string AutoFreeTrialAvailable { get; set; }
        [JsonProperty("auto_free_trial_start")]
        public string StartTime { get; set; }

        [JsonProperty("auto_free_trial_end")]
        public string EndTime { get; set; }

        /// <summary>
        /// True only when the status is exactly "Yes" (case-sensitive) and the end time is not
        /// before now in Unix seconds; an end equal to now still counts. Example: EndTime
        /// "1700000100" with now 1700000000 gives true, and with now 1700000200 gives false. A
        /// missing or unparsable EndTime reads as 0, which is before now, so it gives false.
        /// </summary>
        public bool IsAutoFreeTrial()
        {
            if (string.IsNullOrEmpty(IsAutoFreeTrialString) == true ||
                IsAutoFreeTrialString != "Yes")
            {
                FSLogger.InfoC("(false) IsAutoFreeTrialString(%s1)", s1: IsAutoFreeTrialString);
                return false;
            }

            long currentUtc = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            bool ret = GetAutoFreeTrialEndTime() < currentUtc ? false : true;
            FSLogger.InfoC("(%s1) : IsAutoFreeTrialString(%s2), EndTime(%s3) , currentUtc(%d1)", d1: currentUtc, s1: CommonUtil.Bool2String(ret), s2: IsAutoFreeTrialString, s3: EndTime);
            return ret;
        }

        public bool IsAutoFreeTrialAvailable()
        {
            // Uses the same exact "Yes" match as the status check but with no time test, so null,
            // empty or any other text such as "yes" yields false.
            if (string.IsNullOrEmpty(AutoFreeTrialAvailable) == false)
            {
                if (AutoFreeTrialAvailable != "Yes")
                    return false;
                return true;
            }
            return false;
        }

        public long GetAutoFreeTrialEndTime()
        {
            // The TryParse result is ignored, and on failure endTimeLong stays 0. NumberStyles.Any
            // with the invariant culture also accepts forms with surrounding spaces and thousands
            // separators, such as " 1,700,000,000 ".
            long.TryParse(EndTime, NumberStyles.Any, CultureInfo.InvariantCulture, out long endTimeLong);

            return endTimeLong;
        }

        public override string ToString()
        {
            // Formatting calls IsAutoFreeTrialAvailable but not IsAutoFreeTrial, so logging this
            // object neither reads the clock nor writes a log line of its own.
            return string.Format("IsAutoFreeTrialString({0}/{1}),AutoFreeTrialAvailable({2}/{3}),{4},{5}",
                IsAutoFreeTrialString, IsAutoFreeTrialAvailable(),
                AutoFreeTrialAvailable, IsAutoFreeTrialAvailable(),
                StartTime,
                EndTime);
        }
    }
}
