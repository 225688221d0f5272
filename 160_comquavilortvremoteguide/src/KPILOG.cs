/*
 * Builds usage-log records that pair how a guide page was entered with how it was left, and hands
 * them to `SendEventLog`. `currentEnterBy` is shared state: each page-exit call records it as
 * `entry_by` and then replaces it with that page's exit reason. This chains one page's exit into
 * the next page's entry. The close log uses a fixed event name and category and leaves that state
 * alone.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.UIFW.UIConfig;

namespace com.quavilor.tv.remoteguide
{
    public static class KPILOG
    {
        public static class Entry_By
        {
            public const string IndexPage = "IndexPage";
            public const string Settings = "settings";
            public const string Previous = "previous";
            public const string Next = "next";
            public const string Practiced = "practiced";
        }

        public static class Exit_By
        {
            public const string Previous = "previous";
            public const string Next = "next";
            public const string Practiced = "practiced";
            public const string Return = "return";
            public const string Exit = "exit";
            public const string SelectButton = "SelectButton";
            public const string Button = "button";
            public const string Close = "close";
            public const string others = "others_err"; ////please check the Exit_BY before if exit by a null
        }

        ////initialize with app name

        private static string serviceName = "";

        /// <summary>
        /// Before any page log is sent, the entry reason is `settings`.
        /// </summary>
        private static string currentEnterBy = Entry_By.Settings;
        private static bool disclaimerAgrees = Utils.IsDisclaimerAgreed();
        public static void SetCurrentEnterBy(string value)
        {
            currentEnterBy = value;
        }

        public static void Init(string name)
        {
            serviceName = name;
        }

        public static void SendEventLog(string eventName, string category, Dictionary<string, string> optionInfo = null) { }

        private static string BuildKPIStr(Dictionary<string, string> dicObj)
        {
            Logger.Info("BuildKPIStr");
            string opTionStr = "{";
            foreach(KeyValuePair<string, string> item in dicObj)
            {
                opTionStr = opTionStr + item.Key;
                opTionStr += "=";
                opTionStr += item.Value;
                opTionStr += ";";
            }

            opTionStr = opTionStr.Substring(0, opTionStr.LastIndexOf(';'));
            opTionStr += "}";
            Logger.Info(opTionStr);
            return opTionStr;
        }

        public static void SendKPIEventLog(string eventName, string category, string exitType)
        {
            // The current entry is logged first and then replaced. For example, entry `settings`
            // plus exit `next` logs `{settings, next}`, and the next page then logs `entry_by`
            // `next`.
            Dictionary<string, string> opion = new Dictionary<string, string>();
            opion.Add("entry_by", currentEnterBy);
            opion.Add("exit_by", exitType);
            SendEventLog(eventName, category, opion);
            SetCurrentEnterBy(exitType);
        }

        public static void SendKPIEventAutoLog(string eventName, string category)
        {
            // Same chaining, with the exit reason always `practiced`.
            Dictionary<string, string> opion = new Dictionary<string, string>();
            opion.Add("entry_by", currentEnterBy);
            opion.Add("exit_by", Exit_By.Practiced);
            SendEventLog(eventName, category, opion);
            SetCurrentEnterBy(Exit_By.Practiced);
        }

        public static void SendKPIEventCloseLog(string eventName, string category, int visitedCount)
        {
            // The caller's `eventName` goes into the `cp` field and the visit count into `num`.
            // The entry state is left unchanged.
            Dictionary<string, string> opion = new Dictionary<string, string>();
            opion.Add("cp", eventName);
            opion.Add("num", visitedCount.ToString());
            SendEventLog(Common.EV_CLOSEFROM, Common.CAT_CLOSEFROM, opion);
        }
    }
}
