/*
 * Gathers small helpers: null-safe enumeration, dictionary formatting for logs, a multiview
 * eligibility check and a whitelist check by app id, and lookups from process id to app id or last
 * caller. The multiview check reads metadata from the shared AppInformationDataManager singleton.
 * The process lookups catch any exception, log it and return a fallback value (an empty string or
 * -1) rather than throwing.
 */
namespace MSView.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using MSView.Models.AppInfo;
    using Tizen.Applications;
    using Tizen.TV.Application;
    using Tizen.TV.Service.CoBA.Common;
    using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
    using System;
    using MSView.Controls.AppInfo;
    using System.Web;

    internal static class CommonExtension
    {
        /// <summary>
        /// Lets callers enumerate a possibly null sequence without a null check, because null
        /// becomes an empty sequence.
        /// </summary>
        internal static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        internal static string ToDebugString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            // Each pair is written as key=>value, joined by ", " and wrapped in braces; for
            // example {1:"a", 2:"b"} gives "{1=>a, 2=>b}" and an empty dictionary gives "{}".
            return "{" + string.Join(", ", dictionary.Select(kv => kv.Key + "=>" + kv.Value).ToArray()) + "}";
        }

        internal static bool CheckIfSupportMultiviewMeta(string appId)
        {
            FSLogger.Error("CheckIfSupportMultiviewMeta AppID:[" + appId + "]");
            var data = Singleton<AppInformationDataManager>.GetInstance();

            AppMetadata metadata = data.GetAppMetaData(appId);
            // Returns true only when metadata is found and its MultiViewSupport flag is set; a
            // missing entry and an unsupported app both give false.
            if (metadata == null)
            {
                FSLogger.Error("Fail to get AppMetaData");
                return false;
            }
            else if (metadata.MultiViewSupport == false)
            {
                FSLogger.Error("This app does not support Multiview.");
                return false;
            }

            return true;
        }

        internal static bool CheckIfExistInWhiteList(string appID)
        {
            return WhiteListLoader.ExistInWhiteList(appID);
        }

        internal static string GetAppIDByPID(int pid)
        {
            // Starts empty so that a failed lookup returns an empty string; callers should test
            // the result with IsNullOrEmpty.
            string appId = string.Empty;
            try
            {
                appId = ApplicationManager.GetAppId(pid);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get AppId. error:[" + e.Message + "]");
            }

            if (string.IsNullOrEmpty(appId))
            {
                FSLogger.Error("Fail to get AppID");
            }
            else
            {
                FSLogger.Error("This is " + appId + ".");
            }

            return appId;
        }

        internal static int GetLastCallerPID(int processID)
        {
            FSLogger.Error($"GetLastCallerPID processID:[{processID}]");
            // Stays -1 when the lookup throws, so -1 is the failure value callers see.
            int lastCallerProcessID = -1;
            try
            {
                lastCallerProcessID = AppManagerExtension.GetLastCallerPid(processID);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get last caller pid. error:[" + e.Message + "]");
            }

            return lastCallerProcessID;
        }

        private static readonly string WHITELIST_FILE = "/home/owner/share/mvwhitelist";
    }
}
