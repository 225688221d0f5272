/*
 * Builds the request for preset routine details, then merges the server's reply into routine
 * objects built from placement JSON. The constructor turns each placement token into an
 * AmbientContentRoutine and collects their IDs into a comma-separated "routineids" query
 * parameter, alongside "firmcode" and "mode". ParseData later reads the reply's routine list and
 * matches entries to RoutineInfoList by routine ID. Matched routines get their content ID list and
 * description from the reply. RoutineInfoList is the state shared between the constructor and
 * ParseData, so the request and the merge cover the same routines in the same order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Network.Curl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class AmbientServerGetRoutine : ServerSyncBase
    {
        /// <summary>
        /// Filled in the constructor in the same order as the incoming tokens. ParseData then
        /// changes these objects in place instead of replacing them.
        /// </summary>
        public List<AmbientContentRoutine> RoutineInfoList { get; private set; } = new List<AmbientContentRoutine>();

        /// <summary>
        /// The routines must be built before Param is filled, because the "routineids" value is
        /// taken from them. A placement token that lacks a required key throws out of this
        /// constructor, since nothing here catches it.
        /// </summary>
        public AmbientServerGetRoutine(List<JToken> jTokenList)
        {
            foreach (var item in jTokenList)
            {
                RoutineInfoList.Add(CreateContentRoutineWithPlacementInfo(item));
            }

            API = "/ciel/ambient/v1/store/routine/preset";
            CacheKey = API + DotCacheKey;
            Param = GetAmbientDefaultParam();

            CurlManager.GetInfoLinkFirmcodeout(out _, out StringBuilder firmCode);
            Param.Add("firmcode", firmCode.ToString());

            Param.Add("mode", GetAmbientServerConfigString());

            var routineIDsList = new List<string>();
            foreach (var routineInfo in RoutineInfoList)
            {
                routineIDsList.Add(routineInfo.RoutineID);
            }

            // For example, routines with IDs "a" and "b" give routineids=a,b. An empty token list
            // gives an empty value.
            Param.Add("routineids", String.Join(",", routineIDsList));
        }

        /// <summary>
        /// Deserializes the whole reply into the typed preset object and enriches every routine in
        /// RoutineInfoList by index. A missing rsp or routines node leaves the detail list null,
        /// and then no routine matches. It returns false only when deserialization or the loop
        /// itself throws.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            try
            {
                var jsonObject = JsonConvert.DeserializeObject<RoutinePresetPlacementObject>(jo.ToString());

                List<RoutinePresetPlacementObject.Rsp.RoutineList> detailRoutineInfoList = jsonObject?.rsp?.routines?.ToList();

                for (int i = 0; i < RoutineInfoList.Count; ++i)
                {
                    // Each call catches its own exceptions, so a malformed entry for one routine
                    // doesn't stop the remaining routines from being enriched.
                    AddDetailedInfosToContentRoutine(i, detailRoutineInfoList);
                }
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Maps one placement token to a routine with the indexer chain, so any absent node throws.
        /// The order values are kept so callers can sort.
        /// </summary>
        private AmbientContentRoutine CreateContentRoutineWithPlacementInfo(JToken item)
        {
            var contentRoutineID = item["item_id"].ToString();

            // For sorting.
            int order = item["item_order"].ToObject<int>();

            var title = item["item_detail"]["item_name"].ToString();

            // The server URLs carry a "{w}x{h}" placeholder that is replaced with the size string
            // for each image kind. The preview and the two icons use different size types.
            var thumbnailOriginalUrl = item["item_detail"]["item_url"]["tv_thumbnail"].ToString().Replace("{w}x{h}", AmbientBaseInfo.GetThumbnailSize(AmbientBaseInfo.ThumbnailSize.Types.RoutinePreview));
            var iconOnThumbnailOriginalUrl = item["item_detail"]["item_url"]["tv_icon_rtn_on"].ToString().Replace("{w}x{h}", AmbientBaseInfo.GetThumbnailSize(AmbientBaseInfo.ThumbnailSize.Types.RoutineIcon));
            var iconOffThumbnailOriginalUrl = item["item_detail"]["item_url"]["tv_icon_rtn_off"].ToString().Replace("{w}x{h}", AmbientBaseInfo.GetThumbnailSize(AmbientBaseInfo.ThumbnailSize.Types.RoutineIcon));
            var conentsInfoThumbnailOriginalUrl = item["item_detail"]["item_url"]["tv_conts_thumb"].ToString().Replace("{w}x{h}", AmbientBaseInfo.GetThumbnailSize(AmbientBaseInfo.ThumbnailSize.Types.RoutineContsThumb));

            var description = item["item_detail"]["item_description"].ToString();

            // Parsed as a DateTime and re-rendered with the invariant culture, so the stored text
            // doesn't depend on the device locale.
            var lastModified = item["item_detail"]["item_url_last_modified"]["tv_icon_rtn_on"].ToObject<DateTime>().ToString(CultureInfo.InvariantCulture);

            var startTime = item["item_detail"]["start_time"].ToString();
            var endTime = item["item_detail"]["end_time"].ToString();
            var interval = item["item_detail"]["interval"].ToObject<int>();

            string categoryID = null;
            // Only the last element is used. For example, parentAttributes ["x","y"] gives
            // categoryID "y". A missing, non-array or empty value leaves it null, and parentOrders
            // works the same way with a default of 0.
            if (item["parentAttributes"] is JArray jObj && jObj.Any())
            {
                categoryID = jObj.Last().ToString();
            }

            // For sorting.
            int categoryOrder = 0;
            if (item["parentOrders"] is JArray jArray && jArray.Any())
            {
                categoryOrder = jArray.Last().ToObject<int>();
            }

            return new AmbientContentRoutine(
                                             contentRoutineID,
                                             categoryID,
                                             categoryOrder,
                                             order,
                                             "",
                                             title,
                                             "",
                                             startTime,
                                             endTime,
                                             interval,
                                             thumbnailOriginalUrl,
                                             title,
                                             description,
                                             lastModified,
                                             iconOnThumbnailOriginalUrl,
                                             iconOffThumbnailOriginalUrl);
        }

        /// <summary>
        /// Finds the reply entry whose routine_id equals this routine's ID and overwrites
        /// ContentIDList and Description on the routine. With no match, the routine keeps its
        /// placement data.
        /// </summary>
        private void AddDetailedInfosToContentRoutine(int index, List<RoutinePresetPlacementObject.Rsp.RoutineList> detailRoutineInfoList)
        {
            try
            {
                var detailedRoutineInfo = detailRoutineInfoList?.Find(x => x.routine_id == RoutineInfoList[index].RoutineID);

                if (detailedRoutineInfo != null)
                {
                    AmbientContentRoutine targetRoutine = RoutineInfoList[index];
                    if (detailedRoutineInfo.sub_items != null)
                    {
                        var items = new List<RoutinePresetPlacementObject.Rsp.RoutineList.SubItem>(detailedRoutineInfo.sub_items);
                        // The comparer returns -1 when the first order is larger, so the sort is
                        // descending. For example, sub-item orders 1, 3, 2 give content IDs in
                        // order 3, 2, 1. The sort runs on a copy, so the deserialized array is
                        // left unchanged.
                        items.Sort((item1, item2) => (item1.item_order > item2.item_order) ? -1 : (item1.item_order == item2.item_order) ? 0 : 1);

                        // Add content ids list
                        targetRoutine.ContentIDList = new List<string>(items.Select(item => item.item_id));
                    }

                    // Add routine's description
                    string routineDescription = detailedRoutineInfo.routine_description_detail;
                    if (routineDescription != null)
                    {
                        string[] Delimiter = { "^ST^" };
                        // The detail text is split on the literal "^ST^". For example, "A^ST^B"
                        // gives ["A","B"], and empty pieces are dropped.
                        string[] DescriptionSplit = routineDescription.Split(Delimiter, StringSplitOptions.RemoveEmptyEntries);

                        targetRoutine.Description = DescriptionSplit[0];

                        // Korea has 1 more desc
                        if (DescriptionSplit.Length > 1 && SystemInfoUtil.GetLocalSet() == Tizen.TV.System.Config.SystemInfoLocaletE.Kr)
                        {
                            targetRoutine.Description = DescriptionSplit[1];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
        }
    }
}
