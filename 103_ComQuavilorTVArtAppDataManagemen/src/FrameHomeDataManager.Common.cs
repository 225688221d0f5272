/*
 * Membership helpers for the vconf summary written on Frame devices. GetMemberShipStatus reports
 * free_trial while the cached home data's auto free trial window covers the current UTC time, and
 * otherwise member or non_member from the subscription preference. GetMemStatusFromVconf reads the
 * status back from the same key UpdateHomeData writes. GetSectionProperty maps a server category
 * type to a layer name.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Sso;
using Tizen.TV.UIFW.UIConfig;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    //Extension method Section
    internal partial class HomeDataManager
    {
        /// <summary>
        /// Start and end are Unix seconds compared with strict bounds, e.g. start 100 and end 200:
        /// 150 is running, while 100 and 200 are not. An unparsable time becomes 0 through
        /// TryParse, so a bad end time means the trial never runs.
        /// </summary>
        bool CheckFreeTrialState(AutoFreeTrialInfo freeTrialInfo)
        {
            if (freeTrialInfo == null)
                return false;

            // Any flag text other than exactly "No" counts as enabled, including "no", as long as
            // both times are present.
            if (string.IsNullOrEmpty(freeTrialInfo.IsAutoFreeTrialString) ||
                freeTrialInfo.IsAutoFreeTrialString == "No" || string.IsNullOrEmpty(freeTrialInfo.StartTime)
                || string.IsNullOrEmpty(freeTrialInfo.EndTime))
            {
                ArtLog.E("NO Avaliable Free Trail Info!");
                return false;
            }

            DateTimeOffset utcNow = DateTimeOffset.UtcNow;
            long timeNowInSecond = utcNow.ToUnixTimeSeconds();

            try
            {
                long temp = 0;
                long.TryParse(freeTrialInfo.StartTime, NumberStyles.Any, CultureInfo.InvariantCulture, out temp);
                long StartTime = temp;
                long.TryParse(freeTrialInfo.EndTime, NumberStyles.Any, CultureInfo.InvariantCulture, out temp);
                long EndTime = temp;

                if (timeNowInSecond > StartTime && timeNowInSecond < EndTime)
                {
                    ArtLog.E("Free Trial Running!");
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                ArtLog.E("CheckFreeTrialState [" + e.Message + "]");
                return false;
            }
        }

        string GetMemberShipStatus()
        {
            string memStatusResult = "non_member";
            // Free trial takes precedence over the subscription preference. A null previewObj
            // skips the trial check entirely.
            if ((previewObj != null) && CheckFreeTrialState(previewObj.AutoFreeTrialStatus))
            {
                //case 1 ,free trial
                memStatusResult = "free_trial";
            }
            else
            {
                PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtSubscribeStatus, out string subScribed);
                // Only the exact string "Yes" counts as subscribed. A missing or differently cased
                // value gives non_member.
                if ("Yes".Equals(subScribed))
                {
                    //case 2 , member
                    memStatusResult = "member";
                }
                else
                {
                    //case 3 , non member
                    memStatusResult = "non_member";
                }
            }
            return memStatusResult;
        }

        string GetMemStatusFromVconf()
        {
            try
            {
                // Returns an empty string if the key holds invalid JSON or lacks mem_status.
                VconfKeyUtil.GetVconfString("db/lifestylehome/launcher/list", out string vconfValue);
                JObject jo = JObject.Parse(vconfValue);
                return (string)jo["mem_status"] ?? string.Empty;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                return string.Empty;
            }
        }

        string GetSectionProperty(string categoryType)
        {
            // Unlisted types fall into the same layer as the content types, so only the listed
            // category-like types produce CategoryLayer.
            switch (categoryType)
            {
                case "SEC_ART_AMBIENT_CATEGORY":
                case "SEC_CLIENT_MY_PAGE":
                case "SEC_ART_STORE_ARTIST":
                case "SEC_ART_STORE_CATEGORY":
                case "SEC_ART_STORE_POPULAR_CATEGORY":
                    return "CategoryLayer";
                case "SEC_AMBIENT_CONTENT":
                case "SEC_ART_STORE_CONTENT":
                    return "ContentAppLayer";
                default:
                    return "ContentAppLayer";
            }
        }

    }
}
