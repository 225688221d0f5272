/*
 * Builds a TV Plus content row from the ITEMS of the server element. It keeps only items that have
 * an image URL, whose provider and service pass Utility.IsValidTVPlusContents, and whose start and
 * end times are not "-1". The constructor calls Utility.CollectTVPlusChannel. MakeLockDataForEden
 * later resolves each item's channel service ID from the TV Plus dictionary and falls back to
 * TuneWrapper when the lookup gives an empty part. ParseData rebuilds the row fields and one
 * section and pushes to PM only on change. SetLockState sizes the tile's SVG from the lock
 * dimensions when the parental rating is locked.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using ContentsBrowser.Common;

namespace ContentsBrowser
{
    /// <summary>
    /// TVPlusBypassCategory 클래스
    /// </summary>
    public class TVPlusContentCategory : CategoryBase
    {
        /// <summary>
        /// TVPlusBypassCategory 클래스 생성자
        /// </summary>
        /// <param name="groupID">groupID</param>
        /// <param name="groupTag">groupTag</param>
        public TVPlusContentCategory(string groupID, string groupTag) : base(groupID, GROUP_TYPE.TVPLUSBYPASS, groupTag)
        {
            // This runs once per instance, before any ParseData call.
            Utility.Instance.CollectTVPlusChannel();
        }

        /// <summary>
        /// 데이터 파싱 수행
        /// </summary>
        /// <param name="categoryIndex">카테고리 인덱스</param>
        /// <param name="data">category data</param>
        /// <returns>true : 성공, false : 실패</returns>
        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            // A null element returns false without touching the row fields or the sections.
            if (data != null)
            {
                FSLogger.InfoC($"[CBHome] GroupID = {GroupID}");

                CBColleciton collection = new CBColleciton();

                SafeJsonElement jItem = data[Define.JSON.ITEMS];
                collection.ParseData(data, jItem);
                Utility.PrintWholeReponse(jItem?.ToString());

                this.ItemCount = 0;

                if (!string.IsNullOrEmpty(jItem?.ToString()))
                {
                    // A list longer than MAX_ITEM_COUNT is clamped to MAX_ITEM_COUNT; a null or
                    // empty items element keeps 0.
                    ItemCount = (jItem.Count > CommonDefines.MAX_ITEM_COUNT) ?
                        CommonDefines.MAX_ITEM_COUNT : jItem.Count;
                }

                PM_ID = CommonDefines.PM_CATEGORY + "_" + this.GroupID;
                Data.title = collection.Group_title;

                FSLogger.InfoC($"[CBHome] itemCount : {ItemCount}, Data title = {Data.title}");

                Data.is_bookmark_row = "n";
                Data.row_identifier = collection.Group_tag;
                Data.row_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                Data.row_id = this.GroupID;
                Data.is_tvplus_row = Define.StringParam.Bool.TRUE;
                // GroupID is added to the shared ViewModel.tvplusRowList on every non-null call,
                // even when the items check below fails.
                ViewModel.tvplusRowList.Add(GroupID);
                Data.group_type = GROUP_TYPE.TVPLUSBYPASS;

                Data.extension.force_update = true;

                this.SectionList.Clear();
                
                this.SectionList.Add(new SectionBase());
                // The section title is always the localised TV Plus string, while the row title
                // comes from the server group title.
                this.SectionList[0].Data.title = CBTextResources.Resources.TV_SID_QUAVILOR_TV_PLUS;
                this.SectionList[0].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + 0;
                
                

                // At this point section 0 has already been reset to empty, so missing items leave
                // an empty section and return false without a PM update.
                if (jItem == null || jItem.ToString() == null)
                {
                    FSLogger.ErrorC("[CBHome] data error!!!");
                    return false;
                }

                FSLogger.InfoC("[CBHome] Set PM in");

                // item
                int index = 0;
                for (int i = 0; i < ItemCount; i++)
                {
                    //  ScheduleItem.tune_reference_server_data
                    //  {\"tvplus_deeplink_server_info\":\"{\\\"TCServiceId\\\":\\\"48df38a41e_43236_0\\\",\\\"cert_flag\\\":\\\"\\\",\\\"link_type\\\":\\\"DASH\\\",\\\"program_id\\\":\\\"\\\",\\\"provider_id\\\":\\\"43236\\\",\\\"sequence\\\":\\\"\\\",\\\"service_id\\\":\\\"48df38a41e\\\",\\\"title\\\":\\\"\\\"}\"}
                    //  {\"tvplus_deeplink_server_info\": \"{\\\"TCServiceId\\\": \\\"dab8994695_7706_0\\\", \\\"cert_flag\\\": \\\"\\\", \\\"link_type\\\": \\\"CH\\\", \\\"program_id\\\": \\\"\\\", \\\"provider_id\\\": \\\"7706\\\", \\\"sequence\\\": \\\"\\\", \\\"service_id\\\": \\\"dab8994695\\\", \\\"title\\\": \\\"\\\"}\"}
                    // image url이 빈 경우, item skip 추가.	
                    if (string.IsNullOrEmpty(collection.Models[i].Image_url))
                    {
                        // A skipped item keeps its index, so later positions and PM IDs keep their
                        // raw numbers.
                        FSLogger.InfoC("[CBHome] image url is null!");
                        continue;
                    }
                    TileBase newTile = new TileBase();


                    newTile.Data.content_detail.IsTVPlus = Define.StringParam.Bool.TRUE;
                    newTile.Data.content_detail.category_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                    // contents_position uses the raw index against the clamped ItemCount; index 4
                    // of 10 gives "(5/10)".
                    newTile.Data.content_detail.contents_position = "(" + (i + 1) + "/" + ItemCount + ")";
                    newTile.Data.content_detail.row_id = GroupID;
                    newTile.Data.content_detail.row_identifier = collection.Group_tag;

                    // index is never changed, so every tile goes to section 0. SetTilePMID also
                    // receives the loop index, the Program_id and the device LineupID.
                    newTile.SetTilePMID(GroupID, index.ToString(), i.ToString(), collection.Models[i].Program_id, DeviceInfo.Instance.LineupID);
                    newTile.Data.type = CommonDefines.TILE_TYPE_LIVE_CONTENT;
                    // json : title	"Home Shopping +"
                    newTile.Data.title = collection.Models[i].Title;
                    newTile.Data.content_detail.category_title = this.Data.title;

                    newTile.Data.content_detail.track_id = collection.Models[i].Track_id;
                    newTile.Data.content_detail.license = collection.Models[i].License;
                    newTile.Data.content_detail.program_title = collection.Models[i].Title;
                    newTile.Data.content_detail.year = collection.Models[i].Release_date?.Split('-')[0];
                    newTile.Data.content_detail.parental_rating = collection.Models[i].Parental_rating;
                    newTile.Data.content_detail.content_title = collection.Models[i].Title;
                    newTile.Data.focused_icon = collection.Models[i].Image_url;
                    newTile.Data.content_detail.metacritic_score = collection.Models[i].Popularity;

                    // 종영 Contents skip
                    if (Utility.Instance.IsValidTVPlusContents(collection.Models[i].Provider_id, collection.Models[i].Service_id))
                    {
                        // Start and end come straight from the raw JSON at
                        // content_detail.providers[0].tvplus, not from the model, so jItem[i] and
                        // collection.Models[i] must describe the same item.
                        string start_time = jItem[i]["content_detail"]["providers"][0]["tvplus"]["start"];
                        string end_time = jItem[i]["content_detail"]["providers"][0]["tvplus"]["end"];

                        // A value of "-1" for either time skips the item. The
                        // CheckValieContentsWithTime result is only logged, so an item outside its
                        // time window is still added.
                        if (start_time != (-1L).ToString() && end_time != (-1L).ToString())
                        {
                            FSLogger.InfoC("[CBHome] Item Title = " + collection.Models[i].Title +
                                "  start time : " + start_time + "  end time : " +
                                end_time + " isValidTime : " +
                                (Utility.Instance.CheckValieContentsWithTime(start_time, end_time) ? "TRUE" : "FALSE"));


                            newTile.Data.extension.display_from = start_time;
                            newTile.Data.extension.display_until = end_time;
                            newTile.Data.extension.is_progress = "1";
                        }
                        else
                        {
                            FSLogger.ErrorC("[CBHome] Exception !!! start ,endtime key is not exist or null");
                            continue;
                        }

                        newTile.Data.action_type = "TVPLUS_TUNE";

                        // This must run after focused_icon and type are set, because it copies
                        // both into the lock defaults. It also sets action_play_url.
                        MakeLockDataForEden(newTile, collection.Models[i]);

                        newTile.Data.extension.action_type = "pause";
                        newTile.Data.content_detail.hdr = collection.Models[i].Quality;

                        List<string> lockList = new List<string>();

                        lockList.Add(newTile.Data.content_detail.license);
                        lockList.Add(newTile.Data.content_detail.parental_rating);
                        lockList.Add(newTile.Data.content_detail.year);

                        FSLogger.InfoC("[CBHome] action_play_url = " + newTile.Data.action_play_url);
                        // Items rejected by IsValidTVPlusContents fall through without a tile, and
                        // their positions stay unfilled.
                        this.SectionList[0].TileList.Add(newTile);
                    }
                }

                if (CheckDataChanged())
                    SetDataToPM();

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The SVG size is first reset to 0 by 0, and the lock dimensions are applied only when
        /// CheckLock reports the rating as locked. An unlocked tile ends at 0 by 0.
        /// </summary>
        private void SetLockState(TileBase.TileData tileData)
        {
            FSLogger.InfoC("[CBHome]");
            tileData.extension.svg_width = 0;
            tileData.extension.svg_height = 0;

            if (ParentLockWrapper.Instance.CheckLock(tileData.content_detail.parental_rating))
            {
                tileData.extension.svg_width = tileData.additionalDataForLock.lock_svg_width;
                tileData.extension.svg_height = tileData.additionalDataForLock.lock_svg_height;
            }
        }

        /// <summary>
        /// Resolves the channel service ID used as action_play_url and as both lock URLs.
        /// </summary>
        private void MakeLockDataForEden(TileBase newTile, CBModel model)
        {
            string tcServiceId;
            string serviceId = model.Service_id;
            string providerId = model.Provider_id;

            var TCServiceId_Title = Utility.Instance.GetTCServiceIdInTVPlusDictionary(serviceId, providerId);

            // Only the part before the first underscore is kept; for example, "x1_News" gives
            // "x1".
            string tuneByPassString = TCServiceId_Title.Split('_')[0];

            // An empty first part, such as from an empty dictionary value, falls back to
            // TuneWrapper, whose result is converted with ToString.
            if (string.IsNullOrEmpty(tuneByPassString))
            {
                tcServiceId = TuneWrapper.Instance.GetServiceIDForTVPLUS(model.Service_id, model.Provider_id).ToString();
            }
            else
            {
                tcServiceId = tuneByPassString;
            }

            newTile.Data.additionalDataForLock.lock_action_play_url = tcServiceId;
            newTile.Data.additionalDataForLock.unlock_action_play_url = tcServiceId;
            // All three URLs hold the bare service ID string, unlike the nested JSON that
            // TVPlusCategory builds.
            newTile.Data.action_play_url = tcServiceId;
            newTile.Data.additionalDataForLock.default_focused_icon = newTile.Data.focused_icon;
            newTile.Data.additionalDataForLock.default_type = newTile.Data.type;

            newTile.Data.CalculateAspectRatio();
            // SetLockState runs last, so its svg_width and svg_height values are the final ones
            // for the tile.
            SetLockState(newTile.Data);
        }
    }
}
