/*
 * Requests the "myroutine" routine list from the ambient routine endpoint and turns the response
 * into AmbientContentRoutine objects held in MyRoutineList. The constructor fills the request
 * parameters. ParseData gets the parsed response and checks its status. It then reads the routine
 * subcategory order from DBControl and builds one routine per JSON entry. Finally it calls
 * SortMyRoutineList, which orders the list newest-first by last modification and numbers the
 * entries. ParseData appends to MyRoutineList rather than clearing it.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.TV.Network.Curl;
using System.Globalization;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class AmbientServerGetMyRoutine : ServerSyncBase
    {
        /// <summary>
        /// Filled by ParseData; once SortMyRoutineList has run, each entry's Order equals its
        /// index.
        /// </summary>
        public List<AmbientContentRoutine> MyRoutineList { get; private set; } = new List<AmbientContentRoutine>();

        /// <summary>
        /// Builds the request from the ambient default parameters plus mode, firmcode and
        /// platformid; the last two come from the StringBuilder out values CurlManager returns.
        /// </summary>
        public AmbientServerGetMyRoutine()
        {
            API = "/ciel/ambient/v1/config/routine/myroutine";
            ClientID = "CLIENT_ID_PLACEHOLDER";
            CacheKey = API + DotCacheKey;
            Param = GetAmbientDefaultParam();

            CurlManager.GetInfoLinkFirmcodeout(out StringBuilder infoLink, out StringBuilder firmcodeout);
            CurlManager.GetDUIDValue(out StringBuilder DUID, out StringBuilder platformId);
            Param.Add("mode", GetAmbientServerConfigString());
            Param.Add("firmcode", firmcodeout.ToString());
            Param.Add("platformid", platformId.ToString());
        }

        /// <summary>
        /// Returns false if the status check, or anything else outside the per-routine loop,
        /// throws. A missing routines array is only logged, and the method still returns true with
        /// nothing added.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            try
            {
                if (jo["rsp"]["stat"].ToString() != "ok")
                {
                    throw new Exception("stat is not ok. [" + jo["rsp"]["stat"].ToString() +"]");
                }

                // When the DBControl lookup fails, the subcategory falls back to the single entry
                // "myroutine"; subCategorySubOrder keeps whatever the out call assigned.
                if (DBControl.Instance.GetRoutineSubcategoryOrderByAttribute("myroutine", out List<string> subCategoryOrder, out int subCategorySubOrder) == false)
                {
                    subCategoryOrder = new List<string>() { "myroutine" };
                }

                if (jo["rsp"]["routines"] == null)
                {
                    ArtLog.E("[rsp][routines] : null");
                    return true;
                }

                ArtLog.D("[rsp][routines] : " + jo["rsp"]["routines"].ToString());
                string routineIds = string.Empty;
                // Each routine is parsed in its own try block, so an entry missing a field such as
                // interval or last_modified is logged and skipped while the rest are still added.
                foreach (JToken routine in jo["rsp"]["routines"])
                {
                    try
                    {
                        string routineID = routine["routine_id"].ToString();
                        string routineName = routine["routine_name"].ToString();

                        string startTime = routine["start_time"].ToString();
                        string endTime = routine["end_time"].ToString();
                        int interval = routine["interval"].ToObject<int>();
                        string createdDate = routine["created"].ToString();
                        DateTime tempTime = routine["last_modified"].ToObject<DateTime>();
                        // last_modified is read as a DateTime and written back with the invariant
                        // culture, so SortMyRoutineList can parse it with that same culture
                        // whatever the device locale.
                        string lastModifiedDate = tempTime.ToString(CultureInfo.InvariantCulture);
                        List<string> routineSubItemIDs = null;
                        string routineSubItemIDsStr = string.Empty;
                        if (routine["sub_items"] != null)
                        {
                            // Sub items are sorted by their item_order token before the IDs are
                            // collected. For example, orders 2:"b" and 1:"a" give the IDs "a,b"
                            // and the log text "[1:a],[2:b],". Items that DataAPI.GetContentItem
                            // cannot find are dropped, so the ID list can be shorter than
                            // sub_items.
                            JArray sortedSub = new JArray(routine["sub_items"].OrderBy(x => x["item_order"]));
                            routineSubItemIDs = new List<string>();
                            foreach (JToken subItem in sortedSub)
                            {
                                string itemID = subItem["item_id"].ToString();
                                if (DataAPI.GetContentItem(out Content content, itemID) == false)
                                {
                                    ArtLog.E("Routine content [" + itemID + "] doesn't exist in placement");
                                    continue;
                                }

                                int index = subItem["item_order"].ToObject<int>();
                                routineSubItemIDs.Add(itemID);
                                routineSubItemIDsStr += string.Format("[{0}:{1}],", index, itemID);
                            }
                        }
                        ArtLog.E(routineID + "(" + routineName + ") sub_items : " + routineSubItemIDsStr);

                        // The subcategory is the DB order joined with commas, and the routine name
                        // fills both name slots. Order starts at 0 until sorting, and a routine
                        // without sub_items gets an empty ID string.
                        var content_routine = new AmbientContentRoutine(
                            routineID,
                            subCategoryOrder == null ? "myroutine" : string.Join(",", subCategoryOrder),
                            subCategorySubOrder,
                            0, // Order
                            routineSubItemIDs != null ? string.Join(",", routineSubItemIDs) : string.Empty,
                            routineName, // RoutineName
                            string.Empty,
                            startTime,
                            endTime,
                            interval,
                            string.Empty,
                            routineName, // Name
                            string.Empty,
                            string.Empty,
                            Config.GetResourcePath("com.quavilor.tv.coba.art", "routine/lifestyle_home_routine_i_myroutine_on.svg"),
                            Config.GetResourcePath("com.quavilor.tv.coba.art", "routine/lifestyle_home_routine_i_myroutine_off.svg"));
                        content_routine.CreatedDate = createdDate;
                        content_routine.LastModifiedDate = lastModifiedDate;
                        MyRoutineList.Add(content_routine);

                        routineIds += "[" + content_routine.RoutineID + "(" + content_routine.Name + ")],";
                    }
                    catch (Exception e)
                    {
                        ArtLog.I(e.Message);
                        continue;
                    }
                }

                ArtLog.E("MyRoutine : " + routineIds);
                SortMyRoutineList();

                return true;
            }
            catch (Exception e)
            {
                ArtLog.I("GetMyRoutineList err " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Sorts newest first: modifications at 10:00, 12:00 and 11:00 become 12:00, 11:00, 10:00
        /// with Order 0, 1, 2. If any date fails to parse, the sort is abandoned and the existing
        /// order is numbered instead.
        /// </summary>
        private void SortMyRoutineList()
        {
            // sorted by desc time (last modified)
            try
            {
                MyRoutineList = MyRoutineList.OrderByDescending(x => DateTime.Parse(x.LastModifiedDate, CultureInfo.InvariantCulture)).ToList();
            }
            catch (Exception e)
            {
                ArtLog.I(e.Message);
            }

            // Assign order
            for (int i = 0; i < MyRoutineList.Count; i++)
            {
                MyRoutineList[i].Order = i;
            }
        }
    }
}
