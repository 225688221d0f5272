/*
 * Builds the search row from a server category element. The items pass through CBColleciton, and
 * the row becomes one section: a search shortcut tile followed by up to MAX_ITEM_COUNT bookmark
 * tiles, each launching an external search app with that item's keywords. ParseData fills the row
 * fields and PM IDs, rebuilds SectionList from scratch, and calls AddSearchShortcutTile, which
 * needs section 0 to exist already. The result goes to PM through SetDataToPM only when
 * CheckDataChanged reports a change.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using ContentsBrowser.Common;

namespace ContentsBrowser
{
    /// <summary>
    /// SearchCategory 클래스
    /// </summary>
    public class SearchCategory : CategoryBase
    {
        /// <summary>
        /// SearchCategory 클래스 생성자
        /// </summary>
        /// <param name="groupID">groupID</param>
        /// <param name="groupTag">groupTag</param>
        public SearchCategory(string groupID, string groupTag) : base(groupID, GROUP_TYPE.SEARCH, groupTag)
        {
        }

        /// <summary>
        /// 데이터 파싱 수행
        /// </summary>
        /// <param name="categoryIndex">카테고리 인덱스</param>
        /// <param name="data">category data</param>
        /// <returns>true : 성공, false : 실패</returns>
        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            // A null element returns false at once and leaves the existing row fields and sections
            // as they were.
            if (data != null)
            {
                FSLogger.InfoC($"[CBHome] GroupID = {GroupID}");

                CBColleciton collection = new CBColleciton();

                // jItem may be null when the element has no ITEMS key; the null-conditional checks
                // below allow for that until the explicit error return.
                SafeJsonElement jItem = data[Define.JSON.ITEMS];
                collection.ParseData(data, jItem);
                Utility.PrintWholeReponse(jItem?.ToString());

                // The PM IDs form a prefix chain: group "g7" gives the category ID PM_CATEGORY +
                // "_g7", and the section and tile IDs below add the section index and tile index
                // to the same GroupID.
                PM_ID = CommonDefines.PM_CATEGORY + "_" + this.GroupID;

                Data.extension.layer_style = "bannerlist01";
                Data.title = collection.Group_title;

                // ItemCount is reset and then clamped, so a list longer than MAX_ITEM_COUNT yields
                // exactly MAX_ITEM_COUNT. A null or empty-string items element keeps it at 0.
                this.ItemCount = 0;

                if (!string.IsNullOrEmpty(jItem?.ToString()))
                {
                    ItemCount = (jItem.Count > CommonDefines.MAX_ITEM_COUNT) ?
                        CommonDefines.MAX_ITEM_COUNT : jItem.Count;
                }

                FSLogger.InfoC($"[CBHome] itemCount = {ItemCount}, Data title = {Data.title}");

                Data.is_bookmark_row = "y";
                // Positions are one-based: categoryIndex 2 with ViewModel.categoryCount 10 gives
                // "(3/10)".
                Data.row_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                Data.row_id = this.GroupID;
                Data.row_identifier = collection.Group_tag;

                // Clearing first makes a reparse replace the section instead of appending to it.
                // Section 0 must exist before AddSearchShortcutTile runs, because that method
                // writes into SectionList[0].
                this.SectionList.Clear();
                this.SectionList.Add(new SectionBase());
                this.SectionList[0].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + 0;
                this.SectionList[0].Data.title = collection.Group_title;

                // Search Shortcut
                AddSearchShortcutTile();

                // The shortcut tile is already in section 0 when this check fails. The method then
                // returns false and never calls SetDataToPM.
                if (jItem == null || jItem.ToString() == null)
                {
                    FSLogger.ErrorC("[CBHome] data error!!!");
                    return false;
                }

                FSLogger.InfoC("[CBHome] Set PM in");

                // item
                for (int i = 0; i < ItemCount; i++)
                {
                    TileBase newTile = new TileBase();
                    // contents_position is counted against the clamped ItemCount, and the shortcut
                    // tile is not included, so the first item is "(1/n)".
                    newTile.Data.content_detail.contents_position = "(" + (i + 1) + "/" + this.ItemCount + ")";
                    newTile.Data.content_detail.category_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                    newTile.Data.content_detail.is_bookmark_tile = "y";
                    newTile.Data.content_detail.row_identifier = collection.Group_tag;
                    newTile.Data.type = CommonDefines.TILE_TYPE_BOOKMARK;

                    newTile.Data.content_detail.category_title = this.Data.title;

                    // Tile IDs carry section 0, the loop index and the item's Program_id. For
                    // example, i = 1 with program "p9" ends in "_0_1_p9", while the shortcut's ID
                    // ends in "_0_0".
                    newTile.PM_ID = CommonDefines.PM_TILE + "_" + GroupID + "_" + 0 + "_" + i + "_" + collection.Models[i].Program_id;
                    newTile.Data.title = collection.Models[i].Title;

                    newTile.Data.focused_icon = collection.Models[i].Image_url;
                    // The launch parameters are serialised into action_play_url as JSON. A later
                    // dictionary assignment replaces an earlier one, so the "data" value that
                    // reaches the string is the one embedding this tile's PM_ID.
                    Dictionary<string, object> cc = new Dictionary<string, object>();
                    cc["keywords"] = collection.Models[i].Payload;
                    cc["caller_id"] = "com.quavilor.tv.ContentsBrowser";
                    cc["data"] = "com.quavilor.tv.ContentsBrowser";
                    cc["enter_point"] = "ug_search_row";
                    cc["data"] = "d/dhcategory.layer.tile@" + newTile.PM_ID;
                    newTile.Data.extra_app_id = "com.quavilor.tv.searchall";
                    newTile.Data.action_type = CommonDefines.ACTION_TYPE_EXTRA_APP_LAUNCH;
                    newTile.Data.action_play_url = cc.ToJsonString();
                    newTile.Data.content_detail.hdr = collection.Models[i].Quality;

                    FSLogger.InfoC("[CBHome] action_play_url = " + newTile.Data.action_play_url);
                    this.SectionList[0].TileList.Add(newTile);
                }

                // The method returns true whether or not data changed; PM is only written when
                // CheckDataChanged says so.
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
        /// 바로가기 타일 추가
        /// </summary>
        private void AddSearchShortcutTile()
        {
            FSLogger.InfoC("[CBHome] [3.23.05121]");

            // The shortcut tile gets only a type, a localised title, a PM ID and the search app
            // ID; no action_type is set here.
            TileBase shortCutTile = new TileBase();
            shortCutTile.Data.type = "VPCBSearchShortcut";
            // Resource
            shortCutTile.Data.title = CBTextResources.Resources.COM_TV_SID_SEARCH;
            // The ID ends in "_0_0", meaning section 0 and position 0, with no program part.
            shortCutTile.PM_ID = CommonDefines.PM_TILE + "_" + GroupID + "_" + 0 + "_" + 0;
            shortCutTile.Data.extra_app_id = "com.quavilor.tv.searchall";

            SectionList[0].TileList.Add(shortCutTile);
        }
    }
}
