/*
 * Exposes static setting queries that each log a not-supported message and return fixed values
 * instead of reading any device setting. String results are built by appending "Not Supported" to
 * a builder that already holds "Not Available", and every bool method returns true.
 */
using System.Collections.Generic;
using System.Text;

namespace Tizen.TV.Service.Magicinfo.EpCommonApi
{
    public class ep_setting
    {
        public ep_setting()
        {

        }
        ~ep_setting()
        {

        }

        public static string GetRunningNetworkSchedule()
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
             // The builder starts with "Not Available", so after Append the result is "Not
             // AvailableNot Supported"; 256 is only the initial capacity.
             global::System.Text.StringBuilder str = new global::System.Text.StringBuilder("Not Available", 256);
             str.Append("Not Supported");
             return str.ToString();
        }

        /// <summary>
        /// Overwrites strPath with the same fixed text and reports true whatever the caller passed
        /// in.
        /// </summary>
        public static bool GetDefaultContent(ref string strPath)
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            bool ret = true;
            global::System.Text.StringBuilder str = new global::System.Text.StringBuilder("Not Available", 256);
            str.Append("Not Supported");
            strPath = str.ToString();
            return ret;
        }

        public static string GetDefaultStoragePath()
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            global::System.Text.StringBuilder str = new global::System.Text.StringBuilder("Not Available", 256);
            str.Append("Not Supported");
            return str.ToString();
        }

        /// <summary>
        /// Only logs; the given path is not stored anywhere, so a later GetDefaultContent still
        /// returns the fixed text.
        /// </summary>
        public static void SetDefaultContent(string strPath)
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
        }

        /// <summary>
        /// These three return true but leave their ref arguments exactly as passed, so channelMap,
        /// channelCount and channelNo keep the caller's prior values.
        /// </summary>
        public static bool GetLastLocalChannelNo(ref Dictionary<string, int> channelMap)
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            return true;
        }

        public static bool GetChannelCount(ref int channelCount)
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            return true;
        }

        public static bool GetLastNetworkChannelNo(ref int channelNo)
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            return true;
        }
    }
}
