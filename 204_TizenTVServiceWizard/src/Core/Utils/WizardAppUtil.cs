/*
 * Static helpers and process-wide state used by the setup wizard. They read feature settings and
 * vconf keys, pull extra data out of app-control requests and reset boot flags. They also build a
 * per-session page-visit history with durations. SetCurrentPageNameForKPI must be called on each
 * page change before SendPageHistoryKPI can close out the session.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.System;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using System.Threading;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    internal class WizardAppUtil
    {
        /// <summary>
        /// These fields are shared, static page-timing state. currentPage is the page being timed,
        /// and pageHistory holds the finished pages joined with "|".
        /// </summary>
        private static long currentPageStartTime = 0;
        private static string pageHistory = null;
        private static string currentPage = null;

        /// <summary>
        /// This holds the sum of the finished page durations, each divided by 1000 and truncated.
        /// </summary>
        private static long totalDurataion = 0;

        private static bool waitingBGM = false;

        private static readonly string fileInitResolutionReady = "/tmp/.volume_init_ready";

        // wizard-vconf
        private static readonly string keyNeedSetupWizard = "db/boot/need_setup_wizard";
        /// <summary>
        /// Writing this value marks the wizard as no longer needed, which is what IsOOBEStatus
        /// checks against.
        /// </summary>
        private const int valueNeedSetupWizardInit = 0;

        private static readonly string keyFirstbootAfterOtm = "db/boot/firstboot_after_otm";
        private const int valueFirstbootAfterOtmInit = 0;

        public static bool HasMultiOOBEPath()
        {
            bool type = true;

            if(!Tizen.System.Information.TryGetValue<bool>("com.quavilor/featureconf/wizard.has_multi_oobe_path", out type))
            {
                FSLogger.Error("com.quavilor/featureconf/wizard.has_multi_oobe_path is failed");
            }

            FSLogger.Info(string.Format("type:{0}", type));
            return type;
        }

        public static String GetOOBEPath()
        {
            String path;

            if(!Tizen.System.Information.TryGetValue<string>("com.quavilor/featureconf/wizard.oobe_pagelist_path", out path))
            {
                FSLogger.Error("com.quavilor/featureconf/wizard.oobe_pagelist_path is failed");
            }

            FSLogger.Info("path" + path);

            return path;
        }

        /// <summary>
        /// The null-conditional chain returns null, not an exception, when the request, its extra
        /// data or the key is missing. It also returns null when the value is not a string.
        /// </summary>
        public static string ExtractValue(AppControl service, string key)
        {
            string value = service?.ExtraData?.Get(key) as string;

            if (value == null)
            {
                FSLogger.Error("get data failed. key:" + key);
            }

            FSLogger.Info("key:" + key + ", value:" + value);
            return value;
        }
        /// <summary>
        /// Unlike the other overload, a missing request, extra data or key gives an empty string
        /// rather than null, and nothing is logged.
        /// </summary>
        public static string ExtractValue(AppControlReceivedEventArgs e, string key)
        {
            string value = null;
            if (e.ReceivedAppControl != null
               && e.ReceivedAppControl.ExtraData != null
               && e.ReceivedAppControl.ExtraData.TryGet(key, out value) == true)
            {
                return value;
            }
            else
                return "";
        }

        /// <summary>
        /// This is an instance property, unlike the static members around it. It maps the
        /// lower-case direction words to PageMovingDirections values.
        /// </summary>
        public Dictionary<string, PageMovingDirections> PageMovingDir { get; private set; } = new Dictionary<string, PageMovingDirections> {
            { "next", PageMovingDirections.Next },
            { "previous", PageMovingDirections.Previous },
            { "jump", PageMovingDirections.Jump },
            { "start", PageMovingDirections.Start }
        };

        /// <summary>
        /// The first call only starts the clock. Each later call closes out the previous page by
        /// adding it to the history and adding its elapsed time, divided by 1000, to the total. For
        /// example, A at time 0 and then B at 2500 gives a history of "A" and adds 2 to the total.
        /// </summary>
        public static void SetCurrentPageNameForKPI(string page)
        {
            long pageDuration = 0;
            long currentTime = FSLogger.CurrentTime();

            if (currentPage == null)
            {
                currentPageStartTime = currentTime;
                currentPage = page;
            }
            else
            {
                pageDuration = (currentTime - currentPageStartTime);

                // The separator is added only once the history has content, so there is no leading
                // "|".
                if (pageHistory != null)
                {
                    pageHistory += "|";
                }

                pageHistory += currentPage;

                totalDurataion = totalDurataion + (pageDuration / 1000);

                currentPageStartTime = currentTime;
                currentPage = page;
            }

        }
        /// <summary>
        /// Nothing happens if timing never started. Otherwise the still-open page is closed out and
        /// a trace is built, such as "{start=init;behavior=A|B;totaldu=7}". start is init for OOBE,
        /// menu for Initial and eden for any other setup type.
        /// </summary>
        public static void SendPageHistoryKPI(SetupTypes type)
        {
            if(currentPage == "" || currentPageStartTime == 0)
            {
                return;
            }
            long pageDuration = 0;
            long currentTime = FSLogger.CurrentTime();
            pageDuration = (currentTime - currentPageStartTime);
            pageHistory += "|";
            pageHistory += currentPage;
            totalDurataion = totalDurataion + (pageDuration / 1000);
            string totalDurataionStr = totalDurataion.ToString();

            string KPITrace = "";
            KPITrace = "{start=";
            if (type == SetupTypes.OOBE)
            {
                KPITrace += "init";
            }
            else if (type == SetupTypes.Initial)
            {
                KPITrace += "menu";
            }
            else
            {
                KPITrace += "eden";
            }
            KPITrace += ";behavior=";
            KPITrace += pageHistory;
            KPITrace += ";totaldu=";
            KPITrace += totalDurataionStr;
            KPITrace += "}";
        }

        public static void SetWaitingBGM(bool wait)
        {
            waitingBGM = wait;
        }
        public static bool GetWaitingBGM()
        {
            return waitingBGM;
        }
        /// <summary>
        /// A missing id, or the value "org.tizen.voice-app", is replaced with
        /// "org.tizen.voice-client".
        /// </summary>
        public static string GetDefaultAssistantAppId()
        {
            string appid;
            appid = Vconf.GetString("db/multi-assistant/default_assistant_appid");
            FSLogger.Info("appid:" + appid);
            if((appid != null && appid.CompareTo("org.tizen.voice-app") == 0) || (appid == null))
            {
                appid = "org.tizen.voice-client";
            }
            return appid;
        }
        
        /// <summary>
        /// The wait runs on a separate thread, so the caller is not blocked while the flag file is
        /// pending.
        /// </summary>
        public static void RunInitResolutionThread()
        {
            Thread thread = new Thread(WatingInitResolutionReady);
            thread.Start();
        }
        
        /// <summary>
        /// InitResolution runs once WaitFlag returns, whatever the outcome of the wait, because no
        /// result of the wait is checked.
        /// </summary>
        public static void WatingInitResolutionReady()
        {
            FSLogger.Error("");
            WizardFileUtil.WaitFlag(fileInitResolutionReady, 10000);
            WizardConfigUtil.InitResolution();
        }

        /// <summary>
        /// A non-zero result from Vconf.SetInt is treated as failure and only logged; no error is
        /// passed to the caller.
        /// </summary>
        public static void InitializeVconfForNeedSetupWizard()
        {
            FSLogger.Info("");
            int ret = Vconf.SetInt(keyNeedSetupWizard, valueNeedSetupWizardInit);
            if (ret != 0)
            {
                FSLogger.Error(string.Format("failed to set need_setup_wizard:{0}", ret));
            }
        }

        public static void InitializeVconfForFirstbootAfterOTM()
        {
            FSLogger.Info("");
            int ret = Vconf.SetInt(keyFirstbootAfterOtm, valueFirstbootAfterOtmInit);
            if (ret != 0)
            {
                FSLogger.Error(string.Format("failed to set FIRSTBOOT_AFTER_OTM:{0}", ret));
            }
        }

        /// <summary>
        /// Only these three page names count as exceptions; any other name, including null, gives
        /// false.
        /// </summary>
        public static bool IsWizardMobileExceptionPage(string pageName)
        {
            if (pageName == "wizard-error" ||
                pageName == "wizard-progress" || 
                pageName == "wizard-delaying")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces every "&lt;&lt;substring&gt;&gt;" placeholder, so ("Hi &lt;&lt;user&gt;&gt;",
        /// "user", "Ann") gives "Hi Ann". A null source gives an empty string.
        /// </summary>
        public static string ConvertString(string source, string substring, string replace)
        {
            string tmp = source;
            if (source == null) return "";
            string match = "<<";
            match += substring;
            match += ">>";
            tmp = tmp.Replace(match, replace);
            return tmp;
        }

        /// <summary>
        /// Any non-zero need_setup_wizard value counts as OOBE pending, so after
        /// InitializeVconfForNeedSetupWizard this returns false.
        /// </summary>
        public static bool IsOOBEStatus()
        {
            int status = 0;
            Vconf.GetInt(WizardAppUtil.keyNeedSetupWizard, out status);
            FSLogger.Error(string.Format("need_setup_wizard[{0}]", status));
            return (status == 0) ? false : true;
        }
    }
}
