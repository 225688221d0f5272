/*
 * Decides whether lifestyle features are available on the running TV. A capability query goes
 * through a static table that maps each capability type to a checker. The one registered checker,
 * for Nudge, reads an info-link version string from vconf and pulls a two-digit year and a
 * four-digit version out of it with regular expressions. It then compares both against a minimum
 * pair taken from a table chosen by that year. A separate check combines a system-info feature
 * flag with a screen manager query, and unregistered types, unmatched years and unparsable strings
 * all end as "not available".
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Screen;
using System.Globalization;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class LifestyleCapability
    {
        /// <summary>
        /// Each checker receives the type it is asked about, so one checker can serve several table
        /// entries.
        /// </summary>
        private delegate  bool IsCapabilityAvailable(CapabilityType type);
        public static LifestyleCapability Instance { get; } = new LifestyleCapability();
        /// <summary>
        /// Types missing from this table are reported unavailable without any device query.
        /// </summary>
        static Dictionary<CapabilityType, IsCapabilityAvailable> handlertypeDic =
            new Dictionary<CapabilityType, IsCapabilityAvailable>()
        {
            { CapabilityType.Nudge, IsCapabilityAvailableByInfoLink },   
        };

        /// <summary>
        /// Minimum (year, version) pair per capability, used only when the parsed info-link year
        /// equals NudgePopupAvaliableYear.
        /// </summary>
        static Dictionary<CapabilityType, KeyValuePair<int, int>> capabilityInfolink23 =
            new Dictionary<CapabilityType, KeyValuePair<int, int>>()
        {
            { CapabilityType.Nudge, new KeyValuePair<int, int>(CapabilityDefines.NudgePopupAvaliableYear, CapabilityDefines.NudgePopupAvaliableVersion) },   
        };

        /// <summary>
        /// Returns false rather than throwing for a type with no registered checker.
        /// </summary>
        public bool IsCapabilityAvaliable(CapabilityType type)
        {
            ArtLog.E("type : " + type);
            if (handlertypeDic.TryGetValue(type, out IsCapabilityAvailable isCapable))
            {
                return isCapable(type);
            }
            return false;
        }

        /// <summary>
        /// Requires both flags; the system-info flag is checked first so the screen manager is
        /// queried only on models that report the feature.
        /// </summary>
        public bool IsDisneyCollaborationSupported()
        {
            try
            {
                if (!SystemInfoUtil.IsDisneyCollaborationSupported)
                {
                    ArtLog.E("Not Disney model. No need to check");
                    return false;
                }

                if (!ScreenManagerIsDisneySupport())
                {
                    ArtLog.E("Disney flag does not exist!");
                    return false;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            ArtLog.I("Disney support : (true)");
            return true;
        }

        private bool ScreenManagerIsDisneySupport()
        {
            bool isSupported = false;
            // A negative return code means the flag could not be read, and it is treated as
            // unsupported whatever the out value holds.
            var ret = ScreenManager.ScreenManagerIsDisneySupport(out isSupported);
            if (ret < 0)
            {
                ArtLog.E("Disney flag does not exist!");
                return false;
            }
            return isSupported;
        }

        /// <summary>
        /// Both parts of the device's version must reach the required pair. Example: if the string
        /// parses to year NudgePopupAvaliableYear and version 1200, the result is true when
        /// NudgePopupAvaliableVersion is 1200 or lower and false when it is 1300.
        /// </summary>
        private static bool IsCapabilityAvailableByInfoLink(CapabilityType type)
        {
            ArtLog.E($"IsCapabilityAvailableByInfoLink Type : {type}");
            KeyValuePair<int, int> infolinkVersion = GetInfoLinkVersion();
            ArtLog.E("infoLink : " + infolinkVersion);
            Dictionary<CapabilityType, KeyValuePair<int, int>> dictionary = GetDictionaryByYear(infolinkVersion.Key);
            if (dictionary != null && dictionary.TryGetValue(type, out KeyValuePair<int, int> capability))
            {
                ArtLog.E("capability : " + capability);
                if ((capability.Key <= infolinkVersion.Key) && (capability.Value <= infolinkVersion.Value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Any other year, including 0 from a failed parse, returns null, which the caller treats
        /// as unavailable.
        /// </summary>
        static Dictionary<CapabilityType , KeyValuePair<int,int>> GetDictionaryByYear(int year)
        {
            Dictionary<CapabilityType, KeyValuePair<int, int>> result = null;

            switch(year)
            {
                case CapabilityDefines.NudgePopupAvaliableYear:
                    result = capabilityInfolink23;
                    break;
            }

            return result;
        }

        private static bool IsCapabilityAvailableByTizen(CapabilityType type)
        {
            ArtLog.E($"IsCapabilityAvailableByTizen Type : {type}");
            return false;
        }
        private static string GetTizenVersion()
        {
            return system_info.GetPlatformString(SystemInfoKeyDefine.PlatformVersion);
        }

        private static KeyValuePair<int,int> GetInfoLinkVersion()
        {            
            VconfKeyUtil.GetVconfString("db/comss/infolinkversion", out string version);

            // The same string is parsed twice, once per part, and a part that does not parse
            // becomes 0.
            return new KeyValuePair<int, int>(Parser(version, ParserType.Year), Parser(version, ParserType.Version));
        }

        /// <summary>
        /// Example: for "abc2023-1200" the year pattern captures "23", the last two of the four
        /// digits before the dash, and the version pattern captures "1200".
        /// </summary>
        private static int Parser(string key, ParserType type)
        {
            string result = string.Empty;
            Regex regex = null;

            switch (type)
            {
                case ParserType.Year:
                    regex = new Regex(@".*\d\d(\d\d)-\d\d\d\d");
                    break;
                case ParserType.Version:
                    regex = new Regex(@".*\d\d\d\d-(\d\d\d\d)");
                    break;
            }

            try
            {
                // A null key makes Matches throw ArgumentNullException, which is caught below and
                // leaves the result empty.
                MatchCollection matches = regex?.Matches(key);
                if (matches != null)
                {
                    // If several lines match, the loop keeps the group from the last match.
                    foreach (Match match in matches)
                    {
                        result = match.Groups[1].Value;
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            ArtLog.I("Key :" + key + ", result :" + result);
            // The parse result is not checked, so an empty or unmatched string leaves value at 0.
            int.TryParse(result, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value);
            return value;
        }
    }
}
