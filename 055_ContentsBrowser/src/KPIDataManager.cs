/*
 * Gathers tile impression data per group_tag and later sends one KPI event per group. The first
 * tile seen for a group is stored as it arrives. Later tiles of that group are appended to the
 * stored entry with "|" separators. InsertKPIDataList logs every stored entry, then clears both
 * collections for the next round.
 */
using ContentsBrowser.Common;
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    public class KPIDataManager
    {
        private static KPIDataManager instance = new KPIDataManager();
        /// <summary>
        /// Tracks which group tags already have an entry in descriptionDic; the two are filled
        /// together and cleared together.
        /// </summary>
        private static List<string> groupTagList = new List<string>();
        private static Dictionary<string, SafeJsonElement> descriptionDic = new Dictionary<string, SafeJsonElement>();

        public static KPIDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        private KPIDataManager()
        {
            FSLogger.InfoC("[CBHome]");
        }

        public void initDataManager()
        {
            groupTagList.Clear();
            descriptionDic.Clear();
        }

        /// <summary>
        /// If an exception is thrown partway through, it is logged and initDataManager is skipped,
        /// so the stored entries remain.
        /// </summary>
        public void InsertKPIDataList()
        {
            try
            {
                foreach (var item in descriptionDic)
                {
                    IDictionary<string, dynamic> kpiData = item.Value?.ToDictionary();
                    // The event name depends on the viewing-agreement flag at the time of sending,
                    // not at the time of collection.
                    if (DeviceInfo.Instance.ViewingAgree == "true")
                    {
                        CBKPILogger.AddEventLog("VW_CONTENT_IMPRESSION", kpiData);
                    }
                    else
                    {
                        CBKPILogger.AddEventLog("CONTENT_IMPRESSION", kpiData);
                    }
                }
                initDataManager();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", s1: e.Message);
            }
        }

        /// <summary>
        /// Exceptions, such as a stored entry lacking one of the appended keys, are caught and
        /// logged, so a bad tile leaves the other groups unaffected.
        /// </summary>
        public void MakeTileImpressionData(SafeJsonElement inputData, string eventName)
        {
            try
            {
                if ((inputData == null) || (!inputData.ContainsKey("group_tag")))
                {
                    FSLogger.InfoC("[CBHome] wrong data input !!! return");
                    return;
                }
                string groupTag = inputData["group_tag"]?.ToString();
                if (groupTagList.Contains(groupTag))
                {
                    FSLogger.InfoC("[CBHome] start attach string");
                    SafeJsonElement jsonData;
                    descriptionDic.TryGetValue(groupTag, out jsonData);
                    FSLogger.InfoC("[CBHome] eventName = %s1", s1: eventName);
                    if(eventName.Equals("VW_CONTENT_IMPRESSION")){
                          FSLogger.InfoC("[CBHome] IN !!!");
                          // For example, a stored entity_id "a" and an incoming "b" give "a|b";
                          // entity_id and track_info are joined only for VW_CONTENT_IMPRESSION.
                          jsonData.Update("entity_id", jsonData["entity_id"].ToString() + "|" + inputData["entity_id"].ToString());
                          jsonData.Update("track_info", jsonData["track_info"].ToString() + "|" + inputData["track_info"].ToString());
                    }                                        
                    // entity_pos is joined for every event name, so positions "1", "2" and "3"
                    // become "1|2|3".
                    jsonData.Update("entity_pos", jsonData["entity_pos"].ToString() + "|" + inputData["entity_pos"].ToString());
                    FSLogger.InfoC("[CBHome] %s1", s1: jsonData.ToString());
                }
                else
                {
                    FSLogger.InfoC("[CBHome] not contain in Dictionary");
                    // The incoming element itself becomes the group's entry, and later tiles of
                    // the group are merged into it.
                    groupTagList.Add(groupTag);
                    descriptionDic.Add(groupTag, inputData);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", s1: e.Message);
            }
        }
    }
}
