/*
 * Holds the auto free trial fields, which arrive from JSON as strings, and turns them into
 * booleans and epoch-second times. IsAutoFreeTrial needs the status to be exactly "Yes" and the
 * parsed end time not to be earlier than the current UTC seconds. IsAutoFreeTrialAvailable needs
 * its own field to be exactly "Yes".
 */
using Newtonsoft.Json;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AutoFreeTrialInfo
    {
        [JsonProperty("auto_free_trial_current_status")]
        public string IsAutoFreeTrialString { get; set; } = String.Empty;

        [JsonProperty("auto_free_trial_available")]
        public string AutoFreeTrialAvailable { get; set; }

        [JsonProperty("auto_free_trial_start")]
        public string StartTime { get; set; }

        [JsonProperty("auto_free_trial_end")]
        public string EndTime { get; set; }

        public bool IsAutoFreeTrial()
        {
            if (string.IsNullOrEmpty(IsAutoFreeTrialString) || IsAutoFreeTrialString != "Yes")
            {
                ArtLog.I($"(false) IsAutoFreeTrialString({IsAutoFreeTrialString})");
                return false;
            }

            long currentUtc = DataUtil.GetUtcDateTimeSeconds();
            // The trial still counts at equality: with end 1000 and now 1000 the result is true,
            // and with now 1001 it is false.
            bool ret = !(this.GetAutoFreeTrialEndTime() < currentUtc);
            ArtLog.I($"({ret}) : IsAutoFreeTrialString({IsAutoFreeTrialString}), EndTime({EndTime}) < currentUtc({currentUtc})");
            return ret;
        }

        public bool IsAutoFreeTrialAvailable()
        {
            if (!string.IsNullOrEmpty(this.AutoFreeTrialAvailable))
            {
                // string.Equals is ordinal and case-sensitive, so "yes" or "YES" counts as
                // unavailable.
                if(!this.AutoFreeTrialAvailable.Equals("Yes"))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        public long GetAutoFreeTrialStartTime()
        {
            NumericUtil.TryParse(StartTime, out long retTime);
            return retTime;
        }

        public long GetAutoFreeTrialEndTime()
        {
            NumericUtil.TryParse(EndTime, out long retTime);
            return retTime;
        }

        public override String ToString()
        {
            // Formatting calls both checks, so each ToString reads the clock and writes the
            // IsAutoFreeTrial log line.
            return String.Format("IsAutoFreeTrialString({0}/{1}),AutoFreeTrialAvailable({2}/{3}),{4},{5}",
                                 IsAutoFreeTrialString, IsAutoFreeTrial(), AutoFreeTrialAvailable, IsAutoFreeTrialAvailable(), StartTime, EndTime);
        }
    }
}
