/*
 * Builds a TV Plus channel row from locally stored preview metadata rather than from the element
 * passed in. ParseData reads the "tvplus" preview JSON through FSContentDBUtil, takes the tiles of
 * its first section and maps each one to a tile that tunes a channel. The data argument is only
 * handed to CBColleciton together with those tiles. Each call rebuilds the row fields and the
 * single section and registers the group in ViewModel.tvplusRowList. Results reach PM only when
 * CheckDataChanged reports a change.
 */
using Tizen.TV.Service.CoBA.Common;
using ContentsBrowser.Common;
using System.Collections.Generic;
using CBTextResources;

namespace ContentsBrowser
{
    public class TVPlusCategory : CategoryBase
    {
        public TVPlusCategory(string groupID, string groupTag) : base(groupID, GROUP_TYPE.TVPLUS, groupTag)
        {
        }

        /// <summary>
        /// Returns false when the stored metadata has no sections[0].tiles or yields no items, and
        /// true otherwise. Unlike the other categories, a null data argument does not stop parsing
        /// here.
        /// </summary>
        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            FSLogger.InfoC($"[CBHome] GroupID = {GroupID}");
            CBColleciton collection = new CBColleciton();

            // The stored metadata string is parsed with JsonMapper. The guard below then checks
            // the path down to sections[0].tiles before it is used.
            string xsiData = Singleton<FSContentDBUtil>.GetInstance().GetPreviewMetadata("tvplus");
            SafeJsonElement xsiJItem = JsonMapper.ToObject(xsiData);

            Utility.PrintWholeReponse(xsiData);

            // Each level of the path is checked before the next index is taken. A partial document
            // goes to the "Data error" branch and returns false.
            if(xsiJItem!=null && xsiJItem.ContainsKey("sections") &&  xsiJItem["sections"]!=null && xsiJItem["sections"][0] != null && xsiJItem["sections"][0]["tiles"] != null)
            {
                SafeJsonElement jItem = xsiJItem["sections"][0]["tiles"];

                collection.ParseData(data, jItem);



                PM_ID = CommonDefines.PM_CATEGORY + "_" + this.GroupID;
                // Only an empty group title falls back to the localised TV Plus string; a null
                // Group_title is not equal to "" and is kept as it is.
                Data.title = collection.Group_title == "" ? CBTextResources.Resources.TV_SID_QUAVILOR_TV_PLUS : collection.Group_title;
                

                // The raw tile count is then clamped, so a list longer than MAX_ITEM_COUNT yields
                // MAX_ITEM_COUNT.
                this.ItemCount = xsiJItem["sections"][0]["tiles"].Count;

                if (!string.IsNullOrEmpty(jItem?.ToString()))
                {
                    ItemCount = (jItem.Count > CommonDefines.MAX_ITEM_COUNT) ?
                        CommonDefines.MAX_ITEM_COUNT : jItem.Count;
                }

                
                FSLogger.InfoC($"[CBHome] itemCount: {ItemCount}, items = {jItem?.ToString()}");


                Data.is_bookmark_row = "n";
                Data.row_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                Data.row_id = this.GroupID;
                Data.row_identifier = collection.Group_tag;
                Data.is_tvplus_row = Define.StringParam.Bool.TRUE;
                // Every call that passes the guard adds GroupID to the shared
                // ViewModel.tvplusRowList, before any tile is checked.
                ViewModel.tvplusRowList.Add(GroupID);

                Data.extension.force_update = true;

                this.SectionList.Clear();
                this.SectionList.Add(new SectionBase());
                this.SectionList[0].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + 0;
                this.SectionList[0].Data.title = Data.title;

                // With zero items the section has already been reset, and the method returns false
                // without calling SetDataToPM.
                if(ItemCount > 0)
                {
                    FSLogger.InfoC("[CBHome] Set PM in");

                    for (int i = 0; i < ItemCount; i++)
                    {
                        // image url이 빈 경우, item skip 추가.	
                        if(string.IsNullOrEmpty(collection.Models[i].Image_url))
                        {
                            FSLogger.InfoC("[CBHome] image url is null!");
                            continue;
                        }

                        TileBase newTile = new TileBase();

                        // Positions and PM IDs use the raw loop index, so skipped items leave
                        // gaps. With five items and the third skipped, the tiles read "(1/5)",
                        // "(2/5)", "(4/5)" and "(5/5)".
                        string contentsPositionStr = "(" + (i + 1) + "/" + ItemCount + ")";
                        string categoryPositionStr = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";

                        // The KPI data comes from the row title, GroupID and row_identifier, so
                        // those row fields must be set above before this loop runs.
                        newTile.Data.ParseTileKPIData(this.Data.title,
                            GroupID,
                            this.Data.row_identifier,
                            contentsPositionStr,
                            categoryPositionStr,
                            "",
                            Define.StringParam.Bool.TRUE,
                            "");

                        newTile.PM_ID = CommonDefines.PM_TILE + "_" + GroupID + "_" + 0 + "_" + i;
                        newTile.Data.content_detail.program_title = collection.Models[i].Title;
                        newTile.Data.content_detail.license = collection.Models[i].License;
                        newTile.Data.content_detail.parental_rating = collection.Models[i].Parental_rating;
                        //2020-02-02  => [2020, 02, 02]
                        newTile.Data.content_detail.year = collection.Models[i].Release_date?.Split('-')[0];
                        newTile.Data.content_detail.content_title = collection.Models[i].Title;
                        newTile.Data.content_detail.metacritic_score = collection.Models[i].Popularity;

                        newTile.Data.focused_icon = collection.Models[i].Image_url;
                        newTile.Data.content_detail.IsTVPlus = Define.StringParam.Bool.TRUE;
                        newTile.Data.action_type = "TVPLUS_TUNE";
                        newTile.Data.content_detail.hdr = collection.Models[i].Quality;

                        newTile.Data.extension.display_from = Utility.Instance.IntegerMaxValueChecker(collection.Models[i].DisplayFrom);
                        newTile.Data.extension.display_until = Utility.Instance.IntegerMaxValueChecker(collection.Models[i].Display_Until);
                        newTile.Data.extension.is_progress = "1";
                        newTile.Data.extension.action_type = "pause";

                        // ScheduleItem.tune_reference_server_data
                        // {\"tvplus_deeplink_server_info\":\"{\\\"TCServiceId\\\":\\\"48df38a41e_43236_0\\\",\\\"cert_flag\\\":\\\"\\\",\\\"link_type\\\":\\\"DASH\\\",\\\"program_id\\\":\\\"\\\",\\\"provider_id\\\":\\\"43236\\\",\\\"sequence\\\":\\\"\\\",\\\"service_id\\\":\\\"48df38a41e\\\",\\\"title\\\":\\\"\\\"}\"}

                        Dictionary<string, object> cmap = new Dictionary<string, object>();
                        // The deep link is nested JSON. cmap1 is serialised to a string and stored
                        // as the value of tvplus_deeplink_server_info, then cmap is serialised
                        // again, giving a string inside a string. The model's Action_play_url
                        // becomes the TCServiceId, and link_type is "CH".
                        Dictionary<string, object> cmap1 = new Dictionary<string, object>();

                        cmap1["TCServiceId"] = collection.Models[i].Action_play_url;
                        cmap1["cert_flag"] = "";
                        cmap1["link_type"] = "CH";
                        cmap1["provider_id"] = "";
                        cmap1["service_id"] = "";
                        cmap1["sequence"] = "";
                        cmap1["title"] = collection.Models[i].Title;

                        cmap["tvplus_deeplink_server_info"] = cmap1.ToJsonString();
                        newTile.Data.action_play_url = cmap.ToJsonString();

                        // The lock and unlock URLs are the same string as action_play_url, and
                        // is_need_check_lock is false for these tiles.
                        newTile.Data.additionalDataForLock.lock_action_play_url = cmap.ToJsonString();
                        newTile.Data.additionalDataForLock.unlock_action_play_url = cmap.ToJsonString();
                        newTile.Data.additionalDataForLock.default_focused_icon = newTile.Data.focused_icon;
                        // default_type copies newTile.Data.type, which this method never assigns,
                        // so it keeps the TileBase default.
                        newTile.Data.additionalDataForLock.default_type = newTile.Data.type;
                        newTile.Data.additionalDataForLock.is_need_check_lock = false;

                        FSLogger.InfoC("[CBHome]  title = " + collection.Models[i].Title + " start = " + collection.Models[i].DisplayFrom + " end = " + collection.Models[i].Display_Until);

                        var list = new List<string>();
                        list.Add(newTile.Data.content_detail.license);
                        list.Add(newTile.Data.content_detail.parental_rating);
                        list.Add(newTile.Data.content_detail.year);
                        // A tile with an empty content title is built but not added. Its index is
                        // still used up, so later positions and PM IDs do not shift.
                        if (!string.IsNullOrEmpty(newTile.Data.content_detail.content_title))
                        {
                            this.SectionList[0].TileList.Add(newTile);
                        }
                    }


                    // SetDataToPM runs only when CheckDataChanged reports a change; true is
                    // returned either way.
                    if (CheckDataChanged())
                        SetDataToPM();
                }
                else
                {
                    // This branch is reached when the tiles array is present but empty.
                    FSLogger.InfoC("[CBHome] Data count is 0!!!");
                    return false;
                }
            }
            else
            {
                FSLogger.InfoC("[CBHome] Data error!!!");
                return false;
            }

            return true;
        }
    }
}
