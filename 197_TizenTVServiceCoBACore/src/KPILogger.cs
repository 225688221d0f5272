/*
 * Records home-screen usage analytics (KPI) when the media category page or the sidebar is shown
 * and hidden, and sends each record to Tizen.TV.Logger. Page changes come through the config
 * listener and BPI events arrive through OnBPIEvent; these call the show, hide and sidebar
 * methods, which hand work to KPIManager or build KPIData and pass it to Send. Send checks
 * support, disclaimer agreement and network, fills in shared reference fields, and queues
 * SendEvent on a parallel task. The hide reason and the clicked component are kept as instance
 * state; a setter stores them and the next hide event reads them and then resets them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed class KPILogger : Singleton<KPILogger>, OnBPIListener, IConfigStrListener, IDisclaimerChangedListener,IAdditionalConfigStrListener
    {
        /// <summary>
        /// Used by SendEvent when no service name is passed; for example, a TizenYear of "24" gives
        /// "24_smarthub".
        /// </summary>
        internal static string SERVICE_NAME = FSSystemProperty.TizenYear + "_smarthub";
        /// <summary>
        /// Config key that the constructor reads and registers for; its value is kept in
        /// targetGroup.
        /// </summary>
        private static string ugVconf = "rtc/db/comss/targetgrouptag/welrolor";

        /// <summary>
        /// Previous raw entry string, kept so that two "resume" calls in a row can be detected.
        /// </summary>
        private string beforeInref = "";
        /// <summary>
        /// Holds the literal text "null" when the config value is empty, and is copied into every
        /// KPIData that passes through Send.
        /// </summary>
        private string targetGroup = "null";
        private string inReference = null;
        private string extraReference = null;
        private string barReference = null;
        private string barHideReason = null;
        private string fileFirstTime = ".saveFirstTime";
        /// <summary>
        /// For example, a TizenYear of "24" gives 2000 + 24 - 1 = 2023; SendHideKPIEvent uses this
        /// to decide whether lastShowTime can be trusted.
        /// </summary>
        private readonly static int productYear = 2000 + int.Parse(FSSystemProperty.TizenYear, NumberStyles.Any, CultureInfo.InvariantCulture) - 1;
        /// <summary>
        /// Set each time a show event is actually sent; hide events measure their duration from
        /// this value.
        /// </summary>
        private DateTime lastShowTime = DateTime.Now;
        /// <summary>
        /// Default reason, restored after each hide event is sent.
        /// </summary>
        private string hideReason = "External";

        /// <summary>
        /// Component passed to SetHideReason and reported by the next media hide event.
        /// </summary>
        private Component selectedComp = null;
        /// <summary>
        /// Component passed to SetBarHideReason and reported by the next sidebar hide event.
        /// </summary>
        private Component selectedCategoryComp = null;

        private string currentPage = "";

        /// <summary>
        /// Both flags are filled in on first read and cached for the life of the instance.
        /// </summary>
        private bool? sidebarMode = null;
        private bool? supportKPI = null;

        /// <summary>
        /// Maps known entry strings to short codes; unknown strings leave inReference as it was. A
        /// second "resume" right after a "resume" overrides the result with "rtkey", so a single
        /// "resume" changes nothing.
        /// </summary>
        public void SetInReference(string str)
        {
            if (string.IsNullOrEmpty(str)) return;
            FSLogger.DebugC("before:%s1 / now:%s2", beforeInref, str);
            switch (str)
            {
                case "booting":
                case "cold_booting":
                    inReference = "astart";
                    break;
                case "smarthub_key":
                    inReference = "shkey";
                    break;
                case "source_key":
                    inReference = "srckey";
                    break;
                case "exit_key":
                    inReference = "exkey";
                    break;
                case "androidmenu_key":
                    inReference = "amkey";
                    break;
            }
            if (beforeInref == "resume" && str == "resume")
            {
                inReference = "rtkey";
            }
            beforeInref = str;

            FSLogger.DebugC("KPI inReference:%s1", inReference);
        }

        public void SetExtraReference(string str)
        {
            // Empty input is ignored, so the last non-empty value stays and is attached to every
            // later Send.
            if (string.IsNullOrEmpty(str)) return;

            FSLogger.DebugC("KPI extraReference:%s1", str);
            extraReference = str;
        }

        /// <summary>
        /// Checks once whether the flag file exists; creating or deleting the file later has no
        /// effect on the cached result.
        /// </summary>
        private bool IsSidebarMode
        {
            get
            {
                if (!sidebarMode.HasValue)
                {
                    string sidebarFlag = DB.PATH_ROOT + "shared/res/SidebarMode";
                    sidebarMode = File.Exists(sidebarFlag);
                    FSLogger.ErrorC("SidebarMode : %s1", sidebarMode.Value ? "T" : "F");
                }
                return sidebarMode.Value;
            }
        }

        /// <summary>
        /// True only on an Eden profile when either sidebar mode is on or the package name matches;
        /// otherwise false, and the result is cached.
        /// </summary>
        private bool IsKPISupport
        {
            get
            {
                if (!supportKPI.HasValue)
                {
                    supportKPI = false;
                    if (!FSSystemProperty.IsEdenProfile)
                    {
                        supportKPI = false;
                    }
                    else if (IsSidebarMode)
                    {
                        supportKPI = true;
                    }
                    else if (DB.PACKAGE_NAME == "com.quavilor.tv.home.media")
                    {
                        supportKPI = true;
                    }
                }
                return supportKPI.Value;
            }
        }

        internal static void ReleaseInstance()
        {
            var d = GetInstance();
            if (d != null)
            {
                d = null;
            }
        }

        /// <summary>
        /// When KPI is not supported, no listeners are registered, so no events arrive and Send
        /// returns early.
        /// </summary>
        private KPILogger()
        {
            using (new CheckTime("KPILogger", ".ctor"))
            {
                if (!IsKPISupport) return;
                BPIFactory.GetInstance().RegisterEvent(this);
                Disclaimer.GetInstance().RegisterEventHandler(this);

                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CURRENT_PAGE, this);

                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(ugVconf,this);
                // Reads the current value at once so targetGroup is set before any change is
                // reported.
                FSConfigAdapter.GetInstance().GetConfigStr(ugVconf, out targetGroup);
                if (string.IsNullOrEmpty(targetGroup)) targetGroup = "null";
            }
        }

        /// <summary>
        /// Undoes the constructor's registrations; because IsKPISupport is cached, it takes the
        /// same branch the constructor took.
        /// </summary>
        ~KPILogger()
        {
            if (!IsKPISupport) return;
            BPIFactory.GetInstance().UnregisterEvent(this);
            Disclaimer.GetInstance().UnregisterEventHandler(this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CURRENT_PAGE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(ugVconf,this);
        }

        /// <summary>
        /// Stores the reason and component for the next SendHideKPIEvent, which uses them and then
        /// resets them.
        /// </summary>
        internal void SetHideReason(string reason, Component clickedComp = null)
        {
            FSLogger.DebugC(clickedComp?.ID);
            this.hideReason = reason;
            this.selectedComp = clickedComp;
        }

        /// <summary>
        /// clickedComp must not be null, because its ID is read; the values are used by
        /// SendHideSideBarEvent.
        /// </summary>
        internal void SetBarHideReason(string reason, Component clickedComp)
        {
            FSLogger.DebugC(clickedComp.ID);
            this.barHideReason = reason;
            this.selectedCategoryComp = clickedComp;
        }

        /// <summary>
        /// Detects moves into and out of "d/media.category" by comparing against the stored
        /// previous page. For example, "d/media.category" followed by "x" hides, "x" followed by
        /// "d/media.category" shows, and the same page twice does nothing. currentPage starts as
        /// "", so a first change to the category counts as entering it.
        /// </summary>
        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.CURRENT_PAGE:
                    FSLogger.DebugC("%s1, %s2", this.currentPage,changedValue);

                    if (this.currentPage == "d/media.category" && changedValue != "d/media.category")
                    {
                        HideMedia();
                    }
                    else if(this.currentPage != "d/media.category" && changedValue == "d/media.category")
                    {
                        SendShowKPIEvent();
                    }
                    // Must run after the comparison, or no page transition would ever be seen.
                    this.currentPage = changedValue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Does nothing in sidebar mode. Impression events go out on a background task only when UG
        /// is not supported, and the hide event is queued separately through FSEventManager.
        /// </summary>
        private void HideMedia()
        {
            if (this.IsSidebarMode) return;
            if (!ContentKPIManager.GetInstance().IsUGSupported())
            {
                    FSParallelThread.Task((o) =>
                    {
                        try
                        {
                            SendImpressionEvent();
                        }
                        catch (Exception e)
                        {
                            FSLogger.Exception(e);
                        }
                        return null;
                    });
            }
            FSEventManager.Send((o) =>
            {
                SendHideKPIEvent("d/media.category");
            });
        }

        void IAdditionalConfigStrListener.OnChange(string key, string changedValue)
        {
            // Unlike the constructor, an empty value here is stored as it is and is not replaced
            // with "null".
            if (key == ugVconf)
            {
                targetGroup = changedValue;
            }
        }

        void IDisclaimerChangedListener.OnDisclaimerChanged(object arg)
        {
            Disclaimer.GetInstance().IsDisclaimerAgreeDefault();
        }

        void OnBPIListener.OnBPIEvent(BPIEvent e)
        {
            FSLogger.DebugC("[Event Received] %s1", FSLogger.GetEnumName(e));
            string str = "";
            switch (e)
            {
                case BPIEvent.CONTENT_CATEGORY_FOCUSED:
                    SendShowKPIEvent();
                    break;
                case BPIEvent.CLOSE_ALL_APP:
                    HideMedia();
                    break;
                case BPIEvent.VIEW_DETAIL_KEY_LONG_PRESSED:
                    // Goes through the singleton instance, which is this class itself.
                    Singleton<KPILogger>.GetInstance().SetExtraReference("longpress");
                    break;
                case BPIEvent.USER_GROUP_FOCUSED:
                    // Remembers the page that was current when the sidebar gained focus and clears
                    // any earlier category selection, so a stale component is not reported on
                    // USER_GROUP_LOST.
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_PAGE, out str);
                    this.barReference = str;
                    selectedCategoryComp = null;
                    break;
                case BPIEvent.USER_GROUP_LOST:
                    SendHideSideBarEvent();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Changes the KPIData it is given by filling in the entry point from config,
        /// extraReference and targetGroup. Nothing is sent if support, agreement or network is
        /// missing, or if GetEventInformation returns an empty description.
        /// </summary>
        internal void Send(KPIData data, string serviceName = null)
        {
            if (!IsKPISupport) return;
            var agreed = Disclaimer.GetInstance().IsDisclaimerAgreeDefault();
            FSLogger.DebugC("agreed : %s1", agreed ? "T" : "F");
            if (!agreed)
            {
                FSLogger.DebugC("KPI block duo to not agreed.");
                return;
            }
            if (!FSNetworkUtil.FlagNetworkConnected())
            {
                FSLogger.DebugC("KPILogger Network connect fail");
                return;
            }
            FSLogger.DebugC("%s1, %s2 KPILogger Send", serviceName, FSLogger.GetEnumName(data.TcName));

            string homeRef;
            FSConfigAdapter.GetInstance().GetConfigStr("memory/eden/home_entrypoint", out homeRef);
            data.InReference = homeRef;
            data.ExtraReference = extraReference;
            data.ugTargetGruop = targetGroup;
            string eventName;
            string category;
            string desc;
            data.GetEventInformation(data.TcName, out eventName, out category, out desc);
            if (string.IsNullOrEmpty(desc))
            {
                return;
            }
            try
            {
                // SendEvent only queues a task, so errors raised inside that task do not reach
                // this catch.
                SendEvent(eventName, category, desc, serviceName);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        internal void SendMenuHide(KPIData data, string serviceName)
        {
            Send(data, serviceName);
        }

        /// <summary>
        /// Runs on a parallel task. An empty service name is replaced with SERVICE_NAME, and a
        /// LoggerException is only logged by its message.
        /// </summary>
        private void SendEvent(string eventName, string category, string desc, string serviceName = null)
        {
            FSParallelThread.Task((o) =>
            {
                FSLogger.DebugC("SendEvent %s1 Run", eventName);
                try
                {
                    if (string.IsNullOrEmpty(serviceName)) serviceName = SERVICE_NAME;

                    FSLogger.DebugC("serviceName:%s1 / eventName:%s2 / category:%s3", serviceName, eventName, category);
                    FSLogger.DebugC("desc:%s1", desc);
                    Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, eventName, category, desc);
                }
                catch (LoggerException lex)
                {
                    FSLogger.DebugC("MESSAGE %s1", lex.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            });
        }

        /// <summary>
        /// The page is read again inside the task. If the page has already changed by the time the
        /// task runs, nothing is sent and lastShowTime stays as it was.
        /// </summary>
        private void SendShowKPIEvent()
        {
            if (IsSidebarMode) return;

            FSParallelThread.Task(o =>
            {
                var str = "";
                try
                {
                    using (new CheckTime("SendShowKPIEvent", "SendShowKPIEvent"))
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_PAGE, out str);
                        if (str != "d/media.category") return null;
                        lastShowTime = DateTime.Now;
                        KPIManager.SendShowMedia();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            });
        }

        /// <summary>
        /// Sends three events for each impression entry: content, view and group. Any exception
        /// ends the loop, so entries that come after a failure are not sent.
        /// </summary>
        private void SendImpressionEvent()
        {
            try
            {
                Dictionary<string, ContentKPIManager.SendData> impData = ContentKPIManager.GetInstance().GetImpressionData();
                if (impData == null || impData.Count == 0)
                {
                    return;
                }
                foreach (var data in impData)
                {
                    FSLogger.DebugC("%s1 %s2 %s3 %s4 %s5",
                        data.Key, data.Value.groupPos, data.Value.groupTitle, data.Value.contentPos, data.Value.contentTitles);
                    KPIData kpi = new KPIData();

                    kpi.TcName = KPIData.TcNameType.CONTENT_IMPRESSION_HOME;
                    kpi.GroupTitle = data.Value.groupTitle;
                    kpi.GroupPos = data.Value.groupPos;
                    kpi.ContentPos = data.Value.contentPos;
                    // Drops the last '|' and everything after it; for example, "1|2|3|" becomes
                    // "1|2|3", and "a|b" becomes "a".
                    int index = kpi.ContentPos.LastIndexOf('|');
                    if (index != -1) kpi.ContentPos = kpi.ContentPos.Substring(0, index);

                    Send(kpi);

                    // Reuses the same object, so the second event also carries the trimmed
                    // ContentPos and GroupTitle set above.
                    kpi.TcName = KPIData.TcNameType.VW_CONTENT_IMPRESSION_HOME;
                    kpi.ContentTitles = data.Value.contentTitles;
                    index = kpi.ContentTitles.LastIndexOf('|');
                    if (index != -1) kpi.ContentTitles = kpi.ContentTitles.Substring(0, index);
                    // Limits the titles to 50 characters after trimming; a 70-character string
                    // keeps its first 50.
                    var len = kpi.ContentTitles.Length > 50 ? 50 : kpi.ContentTitles.Length;
                    kpi.ContentTitles = kpi.ContentTitles.Substring(0, len);
                    Send(kpi);

                    // A fresh object keeps the content fields out of the group event.
                    KPIData groupKpi = new KPIData();
                    groupKpi.TcName = KPIData.TcNameType.GROUP_IMPRESSION_HOME;
                    groupKpi.GroupTitle += data.Value.groupTitle;
                    groupKpi.GroupPos += data.Value.groupPos;
                    Send(groupKpi);
                }
            }
            catch (Exception e) { FSLogger.Error(e); }
        }

        /// <summary>
        /// When the power state is INSTANTON, the reason becomes "Instant off" and the clicked
        /// component is dropped. The method returns for any other page or a null reason; otherwise
        /// it sends the event, resets the reason and component, and clears preview memory.
        /// </summary>
        private void SendHideKPIEvent(string page)
        {
            using (new CheckTime("SendHideKPIEvent", "SendHideKPIEvent"))
            {
                FSLogger.DebugC(page);
                if (selectedComp == null) FSLogger.DebugC("sel null");
                FSPowerManager powerManager = new FSPowerManager();
                if (powerManager.PowerState() == FSPowerManager.State.INSTANTON)
                {
                    this.hideReason = "Instant off";
                    this.selectedComp = null;
                }
                if (this.hideReason == null) FSLogger.DebugC("hideReason null");

                if (page != "d/media.category" || this.hideReason == null) return;

                // For example, a show at 10:00:00 and a hide at 10:00:42.7 give 42.7 seconds,
                // which the cast cuts to 42. A show time whose year is before productYear gives 0.
                double duration = lastShowTime.Year >= productYear ? DateTime.Now.Subtract(lastShowTime).TotalSeconds : 0;
                FSLogger.DebugC("F/S is HIDE (reason %s1, duration launcher %f1", this.hideReason, duration);

                KPIManager.SendHideMedia((int)duration, this.hideReason, this.selectedComp);

                this.hideReason = "External";
                this.selectedComp = null;

                PreviewManager.GetInstance().ClearMemory();
            }
        }

        /// <summary>
        /// Only runs in sidebar mode. It reports barReference from the last USER_GROUP_FOCUSED,
        /// then resets the reason and component on the worker task.
        /// </summary>
        private void SendHideSideBarEvent()
        {
            if (!IsSidebarMode) return;

            FSParallelThread.Task(o =>
            {
                try
                {
                    using (new CheckTime("SendHideSideBarEvent", "SendHideSideBarEvent"))
                    {
                        KPIManager.SendHideSideBar(barReference, barHideReason, selectedCategoryComp);
                        this.barHideReason = "External";
                        this.selectedCategoryComp = null;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            });
        }
    }
}
