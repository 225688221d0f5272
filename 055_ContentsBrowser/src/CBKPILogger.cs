/*
 * Queues analytics (KPI) events in memory and sends them to the platform logger on a worker
 * thread. Init must run before AddEventLog, because it fills the event-name-to-code table that
 * AddEventLog uses to reject unknown events. Init also reads the app version in the background and
 * hands it back to the main thread to be stored as a custom key. AddEventLog turns optional
 * attributes into a description string through BuildDes and appends a KPIData record to the shared
 * pending list. SendKPILog later moves every pending record out of that list and sends each one.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using Tizen.TV.Logger;
using System.Linq;
using ContentsBrowser.Common;

namespace ContentsBrowser
{
    internal class CBKPILogger
    {
        /// <summary>
        /// Maps each accepted event name to the event code sent with it; InitEventList fills it
        /// once and AddEventLog reads it.
        /// </summary>
        private static Dictionary<string, string> eventItems = new Dictionary<string, string>();
        /// <summary>
        /// Pending records shared by AddEventLog, ClearKPILog and the worker task in SendKPILog;
        /// nothing is sent until SendKPILog runs.
        /// </summary>
        private static List<KPIData> kpiDataList = new List<KPIData>();
        private static string serviceName = "";
        private static string appVersion = "";
        /// <summary>
        /// Guards InitEventList so a second Init call does not add the same keys again, which
        /// Dictionary.Add would reject with an exception.
        /// </summary>
        private static bool isInit = false;

        /// <summary>
        /// Perform init operation
        /// </summary>
        public static void Init()
        {
            FSLogger.InfoC("[CBHome] thread = %d1", System.Threading.Thread.CurrentThread.ManagedThreadId);
            if (isInit)
            {
                FSLogger.InfoC("[CBHome] CBKPILogger have been inited");
            }
            else
            {
                InitEventList();
                isInit = true;
            }
            // This runs on every Init call, including repeated ones: the version is read on a
            // worker thread, and CbSetAppVersion is posted back to the main thread to store it.
            CBThreadMgr.Instance.SendTaskToWorkerThread(new WorkerTask((o) =>
            {
                CommonFunctions.Instance.UpdateGroupTagForKPI();
                appVersion = Utility.GetAppVersionForKPILog();
                CBThreadMgr.Instance.SendTaskToMainThread<FSEventManager.Object>(CbSetAppVersion, null);
                return null;
            }));
            FSLogger.InfoC("[CBHome] init end");
        }

        /// <summary>
        /// Clear pending log data
        /// </summary>
        public static void ClearKPILog()
        {
            // Drops pending records that have not been sent yet.
            kpiDataList.Clear();
        }

        /// <summary>
        /// Send log data to KPI server
        /// </summary>
        public static void SendKPILog()
        {
            try
            {
                // The catch below covers only the posting of this task; exceptions thrown while
                // sending happen later on the worker thread, outside it.
                CBThreadMgr.Instance.SendTaskToWorkerThread(new WorkerTask((o) =>
                {
                    if (kpiDataList != null && kpiDataList.Count > 0)
                    {
                        FSLogger.InfoC("[CBHome] kpiDataList.Count = %d1", kpiDataList.Count);
                        // The list is copied and then cleared, so records added while the loop
                        // below runs stay in kpiDataList for the next SendKPILog call.
                        List<KPIData> tmpKPIDataList = new List<KPIData>(kpiDataList);
                        kpiDataList.Clear();
                        for (int i = 0; i < tmpKPIDataList.Count; i++)
                        {
                            FSLogger.InfoC("[CBHome] send eventName = %s1, eventItems = %s2, description = %s3", tmpKPIDataList[i].eventName, tmpKPIDataList[i].eventItems, tmpKPIDataList[i].description);
                            // Each record carries the service name that was captured when it was
                            // queued.
                            Logger.AddEventLogSync(tmpKPIDataList[i].serviceName, tmpKPIDataList[i].eventName, tmpKPIDataList[i].eventItems, tmpKPIDataList[i].description);
                        }
                    }
                    return null;
                }));
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] KPI module exception = %s1", ex.Message);
            }
        }

        private static void CbSetAppVersion(FSEventManager.Object obj)
        {
            // An empty version, as before the worker task in Init sets it, leaves the custom key
            // unchanged.
            if (!string.IsNullOrEmpty(appVersion))
            {
                Singleton<Tizen.TV.Service.CoBA.Core.Vdb>.GetInstance().SetCustomKey("ug_app_version", appVersion);
                FSLogger.InfoC("[CBHome] %s1", Singleton<Tizen.TV.Service.CoBA.Core.Vdb>.GetInstance().DataCustomKey("ug_app_version")?.ToString());
            }
        }

        private static void InitEventList()
        {
            // Records can only be queued after this runs, because AddEventLog rejects any name
            // that is missing from eventItems.
            serviceName = CommonDefines.KPI_SERVICE_NAME_22;
            FSLogger.InfoC("[CBHome] serviceName = %s1", serviceName);
            // Each event has a plain form and a VW_ form, and the VW_ code adds a _VW suffix to
            // the plain code.
            eventItems.Add("CONTENT_IMPRESSION", "EV900");
            eventItems.Add("VW_CONTENT_IMPRESSION", "EV900_VW");
            eventItems.Add("CONTENT_CLICK", "EV901");
            eventItems.Add("VW_CONTENT_CLICK", "EV901_VW");
            eventItems.Add("CONTENT_PLAY", "EV902");
            eventItems.Add("VW_CONTENT_PLAY", "EV902_VW");
            eventItems.Add("GROUP_IMPRESSION", "EV903");
            eventItems.Add("BUTTON_CLICK", "EV904");
            eventItems.Add("VW_BUTTON_CLICK", "EV904_VW");
            eventItems.Add("ENTITY_IMPRESSION", "EV905");
            eventItems.Add("VW_ENTITY_IMPRESSION", "EV905_VW");
            eventItems.Add("ENTITY_CLICK", "EV906");
            eventItems.Add("VW_ENTITY_CLICK", "EV906_VW");
        }

        /// <summary>
        /// Add log
        /// </summary>
        public static void AddEventLog(string eventName, IDictionary<string, object> optionD = null)
        {
            // Before Init the table is empty, so every event is rejected here.
            if (!eventItems.ContainsKey(eventName))
            {
                FSLogger.ErrorC("[CBHome] AddEventLog, Logger instance is null or don't contain eventname key, Fail!");
                return;
            }

            string des;

            if (optionD == null)
            {
                // Without options, a new dictionary holds only the two default attributes.
                des = BuildDes(new Dictionary<string, object>
                    {
                        {"target_group", DeviceInfo.Instance.ConfigValue.tarGroupTag},
                        {"appver", Utility.GetAppVerForRKPI()}
                    },
                    eventName);
            }
            else
            {
                // Defaults are written into the caller's own dictionary, so after the call the
                // caller sees target_group and appver added.
                if (!optionD.ContainsKey("target_group"))
                {
                    optionD["target_group"] = DeviceInfo.Instance.ConfigValue.tarGroupTag;
                }

                if (!optionD.ContainsKey("appver"))
                {
                    optionD["appver"] = Utility.GetAppVerForRKPI();
                }

                des = BuildDes(optionD, eventName);
            }

            try
            {
                KPIData kpiData = new KPIData();
                kpiData.serviceName = serviceName;
                kpiData.description = des;
                kpiData.eventItems = eventItems[eventName];
                kpiData.eventName = eventName;
                // The record is only queued here; SendKPILog delivers it.
                kpiDataList.Add(kpiData);
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[CBHome] KPI module exception = %s1", ex.Message);
            }
        }

        /// <summary>
        /// Produces "{key=value;...}". The three timing fields come first and are not encoded, and
        /// only when all three are present; otherwise they are left out, since the loop skips them.
        /// A missing target_group or appver gets a default, and every other entry is added with its
        /// value URL-encoded in UTF-8. Example: name "a b", target_group "T", appver "2" gives
        /// {name=a+b;target_group=T;appver=2}, in the order the parsed dictionary lists its keys.
        /// </summary>
        private static string BuildDes(IDictionary<string, object> jsonObj, string eventName)
        {
            if (jsonObj == null)
            {
                return "";
            }

            // Round-trips the attributes through JSON so that every value is handled as a string.
            Dictionary<string, string> des = JsonMapper.ToObject<Dictionary<string, string>>(jsonObj.ToJsonString());
            if (des != null)
            {
                string ret = "{";
                if (des.ContainsKey("start_time") && des.ContainsKey("end_time") && des.ContainsKey("duration_time"))
                {
                    ret = ret + "start_time=" + des["start_time"] + ";";
                    ret = ret + "end_time=" + des["end_time"] + ";";
                    ret = ret + "duration_time=" + des["duration_time"] + ";";
                }

                if (!des.ContainsKey("target_group"))
                {
                    ret = ret + "target_group=" + DeviceInfo.Instance.ConfigValue.tarGroupTag + ";";
                }

                if (!des.ContainsKey("appver"))
                {
                    ret = ret + "appver=" + Utility.GetAppVerForRKPI() + ";";
                }

                foreach (var v in des)
                {
                    if (!v.Key.Equals("start_time") && !v.Key.Equals("end_time") && !v.Key.Equals("duration_time"))
                    {
                        ret += v.Key;
                        ret += "=";
                        // A null value appends nothing, which leaves "key=;".
                        ret += v.Value != null ? System.Web.HttpUtility.UrlEncode(v.Value, System.Text.Encoding.UTF8) : v.Value;
                        ret += ";";
                    }
                }

                ret += "}";
                // Removes the trailing separator just before the closing brace, so "{a=1;}"
                // becomes "{a=1}".
                ret = ret.Remove(ret.LastIndexOf(";"), 1);
                FSLogger.InfoC("[CBHome] BuildDes, des = %s1", ret);
                return ret;
            }
            return "";
        }
    }

    /// <summary>
    /// One queued event: its service name, event name, mapped code and the description built by
    /// BuildDes.
    /// </summary>
    internal class KPIData
    {
        public string serviceName { get; set; }
        public string eventName { get; set; }
        public string eventItems { get; set; }
        public string description { get; set; }

        /// <summary>
        /// Every field starts as an empty string rather than null.
        /// </summary>
        public KPIData()
        {
            serviceName = "";
            eventName = "";
            eventItems = "";
            description = "";
        }
    }
}
