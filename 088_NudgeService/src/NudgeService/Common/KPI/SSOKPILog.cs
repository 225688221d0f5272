/*
 * Builds and sends SSO event-log (KPI) records. Init captures the launching app id, the nudge
 * count from the launch request and the wizard mode into static fields. SendEventLog then looks
 * the category up in KpiItems to get an event name and a description builder, and passes both to
 * the platform event logger. Init should run before SendEventLog; otherwise the caller and
 * from-type parts of the description come out empty and nudge_no stays "-1". For example, after
 * Init with caller "a.b", count "3" and a non-wizard mode, SendEventLog(PG061, "x") sends the
 * description "{x;nudge_no=3;from=a.b;fromtype=SSO_ALONE_SETUP}".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.Applications;

namespace NudgeService.Common.KPI
{
    /// <summary>
    /// Description builder that takes one string and returns one. Inside this namespace it hides
    /// System.Func, so the Func&lt;string&gt; in KpiItems means this delegate, not a parameterless
    /// function.
    /// </summary>
    public delegate TResult Func<out TResult>(string input);

    public enum WizardTypeEnum
    {
        WIZARD_PNP,
        WIZARD_INIT_SETUP,                      ///< Plug on TV default
        WIZARD_TERMS_SETUP,                     ///< Poexisting setting
        WIZARD_SMARTHUB_SETUP,                  ///< Smart hub related service selector
        WIZARD_HOTPLUG_SETUP,                   ///< Input source by hotplug
        WIZARD_SSO_SETUP,                       ///< Initial wizard SSO App
        WIZARD_SSO_ALONE_SETUP,                 ///< When execute SSO App alone, Started without Wizard
        WIZARD_FULL_SSO_SETUP,
    }

    public enum KPICategory
    {
        PG061,      // KPI ID.SSOLOG
    }

    public class SSOKPILog
    {
        // This App Event Information
        private static string LOG_SERVICE_NAME = "sso";
        private static string LOG_CS_NAME = "customizationservice";
        private static long startTime = 0;

        /// <summary>
        /// Nudge count taken from the launch request's extra data; it stays "-1" when Init has not
        /// run or received no app control.
        /// </summary>
        private static string launchCount = "-1";

        private static string Caller;
        private static string fromType;

        /// <summary>
        /// Maps each category to its event name and the builder that makes its description text. A
        /// category missing here is logged and sent with an empty name and an empty description.
        /// </summary>
        private static Dictionary<KPICategory, KeyValuePair<string, Func<string>>> KpiItems = new Dictionary<KPICategory, KeyValuePair<string, Func<string>>>()
        {
            {KPICategory.PG061,     KeyValuePair.Create<string, Func<string>>(ConstDefinesSub.PG061KPIName,     GetLoginNudge) },      // KPI ID.SSO_DATA.220106.001
        };

        public static void SetCaller(string caller)
        {
            Logger.Start();
            Caller = caller;
            Logger.End();
        }

        public static string GetCaller()
        {
            Logger.Start();
            try
            {
                return Caller;
            }
            catch (Exception ex)
            {
                Logger.Err(ex.Message);
                return null;
            }
        }

        public static void Init(ReceivedAppControl appControl)
        {
            Logger.Start();

            if (appControl != null)
            {
                Caller = appControl.CallerApplicationId;
                // When ExtraData is null the whole call is skipped and launchCount keeps its
                // earlier value.
                appControl.ExtraData?.TryGet("NUDGE_COUNT_FOR_BUNDLE", out launchCount);
                Logger.Info("caller " + Caller + " launch count " + launchCount);

            }
            fromType = Tizen.TV.System.Vconf.GetString("memory/wizard/wizard_mode");
            // Wizard modes that WizardTypeMode.IsBelong accepts are kept as they are. Any other
            // value, including a missing one, is replaced with "SSO_ALONE_SETUP".
            if (WizardTypeMode.IsBelong(fromType))
            {
                Logger.Info("launch by wizard");
            }
            else
            {
                fromType = "SSO_ALONE_SETUP";
            }
            Logger.Info("from type is [" + fromType + "]");
            Logger.End();
        }

        public static void SendEventLog(KPICategory eEvent, string input = null)
        {
            Logger.Info();
            SendLogSync(ref eEvent, input);
        }

        private static string GetFromType()
        {
            return "fromtype" + "=" + fromType;
        }
        private static string GetLaunchType()
        {
            string param = "";
            // Gives "from=<caller>;fromtype=<type>". A null caller or type adds nothing after the
            // '='.
            param += "from" + "=" + Caller + ";";
            param += GetFromType();
            return param;
        }

        private static string GetLaunchTypeAppName()
        {
            string param = "";
            param += "appname" + "=" + Caller + ";";
            param += GetFromType();
            return param;
        }

        private static string GetEVCategory(KPICategory EVID)
        {
            // The category string is the enum member name, e.g. "PG061".
            string category = EVID.ToString();
            return category;
        }

        private static string GetEVEventName(KPICategory EVID)
        {
            if (!KpiItems.ContainsKey(EVID))
            {
                Logger.Err("Error !!! No this  EVID");
                return "";
            }
            string key = KpiItems[EVID].Key;
            return key;
        }

        private static string GetEVDescription(KPICategory EVID, string input = null)
        {
            if (!KpiItems.ContainsKey(EVID))
            {
                Logger.Err("Error !!! No this  EVID");
                return "";
            }
            // Returns null when the builder is null, and "" when the category is not in KpiItems.
            string value = KpiItems[EVID].Value?.Invoke(input);
            return value;
        }

        private static void SendLogSync(ref KPICategory eEvent, string input = null)
        {
            Logger.Info();
            var eventName = GetEVEventName(eEvent);
            var category = GetEVCategory(eEvent);
            var eventDescription = GetEVDescription(eEvent, input);

            Logger.Info($"[Name] = {eventName}, [Category] = {category}, [Description] = {eventDescription}");

            try
            {
                Logger.Err("Try AddEventLogSync");
                // Sends synchronously. Exceptions are caught below, so a failed send is only
                // logged and never reaches the caller.
                Tizen.TV.Logger.Logger.AddEventLogSync(LOG_SERVICE_NAME, eventName, category, eventDescription);
            }
            catch (Exception ex)
            {
                Logger.Err("KPI module exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Produces "{from=...;fromtype=...}" and does not use its argument.
        /// </summary>
        public static string GetDefaultDesc(string inputs)
        {
            string descString = "{";
            descString += GetLaunchType();
            descString += "}";
            return descString;
        }

        /// <summary>
        /// The caller's input comes first, then the nudge count, then the launch fields. For
        /// example, input "x" gives "{x;nudge_no=-1;from=...;fromtype=...}".
        /// </summary>
        private static string GetLoginNudge(string input)
        {
            string descString = "{";
            descString += input + ";";
            descString += "nudge_no" + "=" + launchCount + ";";
            descString += GetLaunchType();
            descString += "}";
            return descString;
        }
    }
}
