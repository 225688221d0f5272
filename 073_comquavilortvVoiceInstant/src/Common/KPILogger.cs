/*
 * Builds KPI event descriptions and sends them to the Tizen TV event logger for voice onboarding
 * screens, popups and setup results. UIStarted stores a start time in whole seconds. Each send
 * method reads current device and app state, turns it into "key=value;" pairs with Combine, wraps
 * them as "{k1=v1;k2=v2}" and passes them to AddEventLogSync with a fixed event name and code.
 * Most send methods put the time since UIStarted in a "du" field, so UIStarted should run first in
 * each flow. The methods of the shared Instance all read the same start time.
 */
namespace com.quavilor.tv.VoiceInstant.Common
{
    using System;

    /// <summary>
    /// Used to send instant analysis KPI data.
    /// Get the DU data form UI started to UI stopped
    /// Generate the App package version for VoiceApp, VoiceClient, FFV
    /// </summary>
    /// Encapsuled methods.
    public class KPILogger
    {
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static readonly KPILogger instance = new KPILogger();

        /// <summary>
        /// Limit of instance retrieval
        /// </summary>
        public static KPILogger Instance { get { return instance; } }

        /// <summary>
        /// Start time in seconds
        /// </summary>
        private long startTime;

        /// <summary>
        /// Service name of KPI Logger
        /// </summary>
        private string serviceName = "";

        /// <summary>
        /// Constructor of KPILogger
        /// </summary>
        public KPILogger()
        {
            // Replaces the empty initializer value; every AddEventLogSync call passes this service
            // name as its first argument.
            serviceName = "23_voice";
        }

        /// <summary>
        /// Get the Start UI time
        /// </summary>
        public void UIStarted()
        {
            // Ticks are 100-nanosecond units, so dividing by TicksPerMillisecond (10,000) and then
            // by 1000 gives whole seconds since 0001-01-01 in local time. Integer division drops
            // fractions: 638,000,000,009,999,999 ticks gives 63,800,000,000,000 ms and then
            // 63,800,000,000 s.
            startTime = DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond / 1000;
        }

        /// <summary>
        /// Method used to get the Interval time from UIStarted to UIStopped
        /// </summary>
        /// <returns>number between Start and Stop time.</returns>
        public string IntervalTime()
        {
            // Uses the same seconds conversion as UIStarted and subtracts the stored start. For
            // example, start 100 and now 112 gives "12". Both values are truncated separately, so
            // the result can differ from the real elapsed time by up to one second. If UIStarted
            // was never called, startTime is 0 and the result is the whole seconds count. The
            // string is never empty, so the "du" pair is always kept.
            return ((DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond / 1000) - startTime).ToString();
        }

        /// <summary>
        /// Combines a key and a value into a "key=value;" pair
        /// </summary>
        private string Combine(string s1, string s2)
        {
            // A null or empty value drops the pair entirely, so the key is left out and never
            // written as "key=". Combine("src", "BT") gives "src=BT;", and Combine("ver_ffv",
            // null) gives "".
            if (!string.IsNullOrEmpty(s2))
                return s1 + "=" + s2 + ";";
            else
                return "";
        }

        /// <summary>
        /// Get the start type of the voice request.
        /// </summary>
        private string GetStartType()
        {
            string startType;
            // Either branch gives a non-empty value, so the "src" pair always appears in the popup
            // description.
            if (VConfKeyControl.IsRemoteMessageMSFVoice())
            {
                startType = "WF";
            }
            else
            {
                startType = "BT";
            }
            return startType;
        }

        /// <summary>
        /// Logger database to get focus app, start type, popup type and app version
        /// </summary>
        public void SendLogOOBEPopup(string popupType)
        {
            // When KPI is not supported, the method only writes a log line and returns before any
            // state is read or an event is sent.
            if (!CommonFunc.IsKPISupported())
            {
                VoiceInstantKPILogger.E("KPI not support!");
                return;
            }
            // The order of concatenation sets the key order in the output. Version pairs for apps
            // whose version comes back empty are dropped by Combine.
            string desc = Combine("path", CommonFunc.GetFocusAppid())
                + Combine("src", GetStartType())
                + Combine("popup_type", popupType)
                + Combine("ver_voiceapp", CommonFunc.GetAPPVersion("org.tizen.voice-app"))
                + Combine("ver_voiceclient", CommonFunc.GetAPPVersion("org.tizen.voice-client"))
                + Combine("ver_ffv", CommonFunc.GetAPPVersion("com.quavilor.tv.farfieldvoice"))
                + Combine("ver_mybixby", CommonFunc.GetAPPVersion("com.quavilor.tv.mybixby"));

            // Cuts at the last ';' to remove the trailing separator. "src" is never empty, so a
            // ';' always exists here. For example, "path=a;src=BT;" becomes "path=a;src=BT".
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            // The result is then "{path=a;src=BT}", the form passed as the event description.
            desc = "{" + desc + "}";
            VoiceInstantKPILogger.E("KpiLogger send kpi desc:" + desc);

            try
            {
                // The arguments are service name, event name, event code and description. Any
                // exception is caught below, so a logging failure never reaches the caller.
                Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, "OOBEPOPUP", "EV013", desc);

            }
            catch (Exception e)
            {
                // Only the exception message is logged; the event is not retried.
                VoiceInstantKPILogger.E("Send OOBEPOPUP kpi logger error [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Logger database to get UI type, action, bixby lang and app version.
        /// </summary>
        public void SendLogBixbyLangSelection(string reason)
        {
            if (!CommonFunc.IsKPISupported())
            {
                VoiceInstantKPILogger.E("KPI not support!");
                return;
            }

            // "du" is always non-empty, so the Substring below always finds a ';'.
            string desc = Combine("du", IntervalTime())
                + Combine("bixbylanguage", VoiceLanguage.GetVoiceLanguage())
                + Combine("terminate", reason) + Combine("ver_voiceapp", CommonFunc.GetAPPVersion("org.tizen.voice-app"))
                + Combine("ver_voiceclient", CommonFunc.GetAPPVersion("org.tizen.voice-client"))
                + Combine("ver_mybixby", CommonFunc.GetAPPVersion("com.quavilor.tv.mybixby"));
            // Same trimming as the popup method: the last ';' comes from the final non-empty pair.
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
            VoiceInstantKPILogger.E("KpiLogger send kpi desc:" + desc);

            try
            {
                // Uses event name BIXBYLANGSELECTION with code PG103 and the same catch-and-log
                // handling.
                Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, "BIXBYLANGSELECTION", "PG103", desc);

            }
            catch (Exception e)
            {
                VoiceInstantKPILogger.E("Send BIXBYLANGSELECTION kpi logger error [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Logger database to get UI type, action, bixby lang and app version in FF.
        /// </summary>
        public void SendLogBixbyFFAgreement(string reason)
        {
            if (!CommonFunc.IsKPISupported())
            {
                VoiceInstantKPILogger.E("KPI not support!");
                return;
            }

            // When the default assistant is the alexa client, nothing is built, logged or sent.
            if (VConfKeyControl.GetDefaultAssistantAppID() != "com.quavilor.tv.alexa-client")
            {
                // Boolean settings are written as "1" or "0". "concurrent" is always "0". "type"
                // is the fixed value BIXBY_SETUP, unlike SendOnboardingLogFarfieldAgreement, which
                // reads it from ProgramControl.
                string desc = Combine("voiceassistant", VConfKeyControl.GetDefaultAssistantAppID())
                    + Combine("du", IntervalTime())
                    + Combine("type", "BIXBY_SETUP")
                    + Combine("farfieldagree", WakeupSettings.Instance.IsFarfieldOn() ? "1" : "0")
                    + Combine("aov", CommonFunc.IsAOVOn() ? "1" : "0")
                    + Combine("terminate", reason)
                    + Combine("concurrent", "0")
                    + Combine("ver_voiceapp",  CommonFunc.GetAPPVersion("org.tizen.voice-app"));
                // The "du" pair is always present, so the cut always finds a ';'.
                desc = desc.Substring(0, desc.LastIndexOf(';'));
                desc = "{" + desc + "}";
                VoiceInstantKPILogger.E("KpiLogger send kpi desc:" + desc);

                try
                {
                    // Uses the same event name and code (FFAGREEMENT, PG104) as
                    // SendOnboardingLogFarfieldAgreement.
                    Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, "FFAGREEMENT", "PG104", desc);

                }
                catch (Exception e)
                {
                    VoiceInstantKPILogger.E("Send FFAGREEMENT kpi logger error [" + e.Message + "]");
                }
            }
        }

        /// <summary>
        /// Logger database to get the app version for Bixby.
        /// </summary>
        public void SendLogBixbyTerms(string reason)
        {
            if (!CommonFunc.IsKPISupported())
            {
                VoiceInstantKPILogger.E("KPI not support!");
                return;
            }

            // "type" comes from the onboarding PageController, and "bixbystorecountry" comes from
            // the country code. The two terms flags are written as "1" or "0".
            string desc =
                Combine("du", IntervalTime()) +
                Combine("type", com.quavilor.tv.VoiceInstant.Onboarding.PageController.Instance.GetOnboardingType()) +
                Combine("bixbystorecountry", VConfKeyControl.GetCountryCode()) +
                Combine("terminate", reason) +
                Combine("alltermagree", TermsUtil.IsAllTermAgree() ? "1" : "0") + // IsAllTermAgree
                Combine("audioagree", TermsUtil.IsAudioAgree() ? "1" : "0") + // IsAudioAgree
                Combine("concurrent", "0") +
                Combine("ver_voiceapp",  CommonFunc.GetAPPVersion("org.tizen.voice-app")) +
                Combine("ver_voiceclient",  CommonFunc.GetAPPVersion("org.tizen.voice-client")) +
                Combine("ver_mybixby", CommonFunc.GetAPPVersion("com.quavilor.tv.mybixby"));
            // Removes the trailing ';' before the braces are added. "du" ensures at least one ';'
            // exists.
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
            VoiceInstantKPILogger.E("KpiLogger send kpi desc:" + desc);

            try
            {
                // Uses event name BIXBYTERMS with code PG105.
                Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, "BIXBYTERMS", "PG105", desc);

            }
            catch (Exception e)
            {
                VoiceInstantKPILogger.E("Send BIXBYTERMS kpi logger error [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Logger database to get UI type, mybixby appversion, promotion and voice language.
        /// </summary>
        public void SendLogBixbyGreeting(string reason)
        {
            if (!CommonFunc.IsKPISupported())
            {
                VoiceInstantKPILogger.E("KPI not support!");
                return;
            }
            // "promotion" is "1" only when the caller application id equals the bixby-promotion
            // id, and "0" otherwise, including when no caller is set.
            string desc = Combine("du", IntervalTime())
                + Combine("terminate", reason)
                + Combine("ver_voiceapp", CommonFunc.GetAPPVersion("org.tizen.voice-app"))
                + Combine("ver_voiceclient", CommonFunc.GetAPPVersion("org.tizen.voice-client"))
                + Combine("ver_mybixby", CommonFunc.GetAPPVersion("com.quavilor.tv.mybixby"))
                + Combine("promotion", CommonFunc.CallerApplicationId == "com.quavilor.tv.bixby-promotion" ? "1" : "0")
                + Combine("voicelanguage", VoiceLanguage.GetVoiceLanguage())
                + Combine("concurrent", "0");
            // Trims the final separator. Here it follows "concurrent=0", which is always present.
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
            VoiceInstantKPILogger.E("KpiLogger send kpi desc:" + desc);

            try
            {
                // Uses event name BIXBYGREETING with code PG106.
                Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, "BIXBYGREETING", "PG106", desc);
            }
            catch (Exception e)
            {
                VoiceInstantKPILogger.E("Send BIXBYGREETING kpi logger error [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Logger database to get UI type, action, bixby lang and app version in Setting complete.
        /// </summary>
        public void SendLogBixbyComplete(string reason)
        {
            if (!CommonFunc.IsKPISupported())
            {
                VoiceInstantKPILogger.E("KPI not support!");
                return;
            }
            // "alltermagree" comes from IsAllTermAgree and "agreedevice" comes from
            // IfAllTermsAccepted, which are two separate TermsUtil checks.
            string desc = Combine("du", IntervalTime())
                + Combine("terminate", reason)
                + Combine("alltermagree", TermsUtil.IsAllTermAgree() ? "1" : "0") // IsAllTermAgree
                + Combine("audioagree", TermsUtil.IsAudioAgree() ? "1" : "0") // IsAudioAgree
                + Combine("farfieldagree", WakeupSettings.Instance.IsFarfieldOn() ? "1" : "0")
                + Combine("aov", CommonFunc.IsAOVOn() ? "1" : "0")
                + Combine("ver_voiceapp",  CommonFunc.GetAPPVersion("org.tizen.voice-app"))
                + Combine("ver_voiceclient",  CommonFunc.GetAPPVersion("org.tizen.voice-client"))
                + Combine("ver_mybixby", CommonFunc.GetAPPVersion("com.quavilor.tv.mybixby"))
                + Combine("agreedevice", TermsUtil.IfAllTermsAccepted() ? "1" : "0")
                + Combine("concurrent", "0");
            // Same trailing-';' removal. "du" and "concurrent" ensure the cut index is valid.
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
            VoiceInstantKPILogger.E("KpiLogger send kpi desc:" + desc);

            try
            {
                // Uses event name BIXBYCOMPLETE with code PG107.
                Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, "BIXBYCOMPLETE", "PG107", desc);
            }
            catch (Exception e)
            {
                VoiceInstantKPILogger.E("Send BIXBYCOMPLETE kpi logger error [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Send the log that belongs to the given page.
        /// </summary>
        public void SendLogBixbyPage(com.quavilor.tv.VoiceInstant.Onboarding.EPageID currentPageID, string reason)
        {
            // Chooses the sender for the page the user is on. For example, WAKEUP_PAGE goes to
            // SendLogBixbyFFAgreement. COMPLETE_PAGE sends nothing here, and page IDs not listed
            // fall out of the switch without sending.
            switch (currentPageID)
            {

                case com.quavilor.tv.VoiceInstant.Onboarding.EPageID.INITIAL_SETUP_PAGE:
                    SendLogBixbyGreeting(reason);
                    break;
                case com.quavilor.tv.VoiceInstant.Onboarding.EPageID.WAKEUP_PAGE:
                    SendLogBixbyFFAgreement(reason);
                    break;
                case com.quavilor.tv.VoiceInstant.Onboarding.EPageID.TERMS_UPDATE_PAGE:
                        SendLogBixbyTerms(reason);
                    break;
                case com.quavilor.tv.VoiceInstant.Onboarding.EPageID.COMPLETE_PAGE:
                    break;
            }
        }
        /// <summary>
        /// Send the farfield agreement log of the onboarding.
        /// </summary>
        public void SendOnboardingLogFarfieldAgreement(string reason, int agree = -1)
        {
            // This method has no IsKPISupported check and no alexa-client check, so it always
            // builds and sends. "type" is the onboarding wizard type from ProgramControl.
            string desc = Combine("voiceassistant", VConfKeyControl.GetDefaultAssistantAppID())
                + Combine("du", IntervalTime())
                + Combine("type", com.quavilor.tv.VoiceInstant.Control.ProgramControl.WizardtTypeOfOnboardingUG)
                + Combine("farfieldagree", WakeupSettings.Instance.IsFarfieldOn() ? "1" : "0")
                + Combine("aov", CommonFunc.IsAOVOn() ? "1" : "0")
                + Combine("terminate", reason)
                + Combine("concurrent", "0")
                + Combine("ver_voiceapp",  CommonFunc.GetAPPVersion("org.tizen.voice-app"));
            // "du" and "concurrent" are always non-empty, so a ';' is always found.
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
            VoiceInstantKPILogger.E("KpiLogger send kpi desc:" + desc);

            try
            {
                // Sends under FFAGREEMENT/PG104, the same event as SendLogBixbyFFAgreement, so
                // both paths feed one event type.
                Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, "FFAGREEMENT", "PG104", desc);

            }
            catch (Exception e)
            {
                VoiceInstantKPILogger.E("Send FFAGREEMENT kpi logger error [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Send the QR code log with the number of code changes and the login result.
        /// </summary>
        public void SendOnboardingLogQRCode(string reason, string newCodecnt, string loginSuccess)
        {
            // The caller supplies newCodecnt and loginSuccess as strings. An empty or null value
            // leaves that key out. There is no IsKPISupported check.
            string desc = Combine("voiceassistant", VConfKeyControl.GetDefaultAssistantAppID())
                + Combine("du", IntervalTime())
                + Combine("type", com.quavilor.tv.VoiceInstant.Control.ProgramControl.WizardtTypeOfOnboardingUG)
                + Combine("newcodecnt", newCodecnt)
                + Combine("loginsuccess", loginSuccess)
                + Combine("terminate", reason);
            // "du" keeps the cut index valid even when the caller's strings are empty.
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
            VoiceInstantKPILogger.E("KpiLogger send kpi desc:" + desc);

            try
            {
                // Uses event name QRCODE with code PG101.
                Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, "QRCODE", "PG101", desc);

            }
            catch (Exception e)
            {
                VoiceInstantKPILogger.E("Send QRCODE kpi logger error [" + e.Message + "]");
            }
        }
        /// <summary>
        /// Logger database to get UI type and terminate reason when MVAComplete is terminated.
        /// </summary>
        public void SendOnboardingLogMVAComplete(string reason)
        {
            // This method sends without checking IsKPISupported and records only the assistant,
            // duration, wizard type, termination reason and a fixed "concurrent=0".
            string desc = Combine("voiceassistant", VConfKeyControl.GetDefaultAssistantAppID())
                + Combine("du", IntervalTime())
                + Combine("type", com.quavilor.tv.VoiceInstant.Control.ProgramControl.WizardtTypeOfOnboardingUG)
                + Combine("terminate", reason)
                + Combine("concurrent", "0");
            // "concurrent=0" is always last, so this cut removes only its trailing ';'.
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
            VoiceInstantKPILogger.E("KpiLogger send kpi desc:" + desc);

            try
            {
                // Uses event name MVACOMPLETE with code PG102. A failure is caught and logged like
                // the other send methods.
                Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, "MVACOMPLETE", "PG102", desc);

            }
            catch (Exception e)
            {
                VoiceInstantKPILogger.E("Send MVACOMPLETE kpi logger error [" + e.Message + "]");
            }
        }
    }
}
