/*
 * Turns one bookmark category's JSON into a single-section row of bookmark tiles and writes it to
 * the PM. ParseData passes the element and its "items" list to CBColleciton, which supplies the
 * row title, the row tag and one model per item. It then builds at most
 * CommonDefines.MAX_ITEM_COUNT tiles from those models, and each tile carries a serialized action
 * payload and KPI position data. The PM is written only when CheckDataChanged reports a
 * difference, and the method returns false for null data or an empty item list.
 */
using System.Collections.Generic;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    /**
     * @Class BookmarkCategory
     * @brief BookmarkCategory class is for Bookmark page.
     */
    public class BookmarkCategory : CategoryBase
    {
        /// <summary>
        /// Passes GROUP_TYPE.BOOKMARK to the base class, and forwards groupID and groupTag
        /// unchanged.
        /// </summary>
        public BookmarkCategory(string groupID, string groupTag) : base(groupID, GROUP_TYPE.BOOKMARK, groupTag)
        {
        }

        /**
         * @brief Parse the data to PM.
         * @param[in] categoryIndex category index
         * @param[in] data category data
         */
        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            // Null data returns false at once without touching PM_ID, Data or SectionList, so the
            // previous row state stays as it was.
            if (data != null)
            {
                FSLogger.InfoC(
                    "[CBHome] GroupID = %s1", s1: GroupID);

                CBColleciton bookmarkCollection = new CBColleciton();
                // bookmarkList and bookmarkCollection.Models are indexed with the same j below, so
                // the loop relies on the collection producing one model per list item, in the same
                // order.
                var bookmarkList = data["items"];
                bookmarkCollection.ParseData(data, bookmarkList);

                PM_ID = CommonDefines.PM_CATEGORY + "_" + GroupID;
                Data.title = bookmarkCollection.Group_title;
                Data.extension.layer_style = "bannerlist01";

                // Reset to zero first so a null or empty list leaves no count from an earlier
                // call; if MAX_ITEM_COUNT were 20, a list of 30 items gives 20 and a list of 5
                // gives 5.
                ItemCount = 0;
                if (!string.IsNullOrEmpty(bookmarkList?.ToString()))
                {
                    ItemCount = (bookmarkList.Count > CommonDefines.MAX_ITEM_COUNT) ?
                        CommonDefines.MAX_ITEM_COUNT : bookmarkList.Count;
                }
                FSLogger.InfoC("[CBHome] Data title = %s1,ItemCount : %d1", d1: ItemCount, s1: Data.title);
                Data.row_id = GroupID;
                Data.is_bookmark_row = "y";
                Data.row_identifier = bookmarkCollection.Group_tag;
                // The position is 1-based, so categoryIndex 2 with ViewModel.categoryCount 7 gives
                // "(3/7)".
                Data.row_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";

                // Clearing first makes repeated calls rebuild the row instead of appending to it;
                // the one section is added before the empty check, so a failed parse still leaves
                // a titled empty section.
                SectionList.Clear();

                SectionList.Add(new SectionBase());
                SectionList[0].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_0";
                SectionList[0].Data.title = bookmarkCollection.Group_title;

                // Returning false here skips SetDataToPM, so a bookmark row with no items is not
                // written to the PM.
                if (ItemCount == 0)
                {
                    FSLogger.ErrorC("[CBHome] data error!!!");
                    return false;
                }

                FSLogger.InfoC("[CBHome] Set PM in");

                // All tiles go into section 0; sectionIndex never changes and is also built into
                // each tile's PM ID.
                int sectionIndex = 0;

                for (int j = 0; j < ItemCount; j++)
                {
                    FSLogger.InfoC("[CBHome] index items = %s1", s1: bookmarkList[j]?.ToString());

                    TileBase tile = new TileBase();
                    tile.Data.type = CommonDefines.TILE_TYPE_BOOKMARK;

                    tile.SetTilePMID(GroupID, sectionIndex.ToString(), j.ToString(), 
                        bookmarkCollection.Models[j].Group_id, DeviceInfo.Instance.LineupID);
                    tile.Data.title = bookmarkCollection.Models[j].Group_title;
                    tile.Data.subtitle = bookmarkCollection.Models[j].Group_desc;
                    tile.Data.focused_icon = bookmarkCollection.Models[j].Gog_image_url;

                    // The payload is serialized into action_play_url; last_focus embeds
                    // tile.PM_ID, so SetTilePMID must run before this point.
                    var dic = new Dictionary<string, object>();
                    dic["type"] = "dense";
                    dic["program_id"] = "";
                    dic["layout_id"] = Utility.Instance.LayoutID;
                    dic["rel_id"] = bookmarkCollection.Models[j].Rel_id;
                    dic["group_type"] = bookmarkCollection.Models[j].Group_type;
                    dic["group_id"] = bookmarkCollection.Models[j].Group_id;
                    dic["row_identifier"] = bookmarkCollection.Models[j].Group_tag;
                    dic["last_focus"] = "d/dhcategory.layer.tile@" + tile.PM_ID;
                    dic["title"] = bookmarkCollection.Models[j].Group_title;
                    tile.Data.action_play_url = dic.ToJsonString();
                    tile.Data.extra_app_id = "com.quavilor.tv.ContentsBrowserDetail";
                    FSLogger.InfoC("[CBHome] focused_icon = %s1", s1: tile.Data.focused_icon);
                    FSLogger.InfoC("[CBHome] action_play_url = %s1", s1: tile.Data.action_play_url);

                    // The tile position is 1-based within the capped count, so the third of 5
                    // tiles gives "(3/5)".
                    string contents_position = "(" + (j + 1) + "/" + ItemCount + ")";
                    string category_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                    tile.Data.ParseTileKPIData(Data.title, bookmarkCollection.Models[j].Group_id,
                    bookmarkCollection.Group_tag, contents_position, category_position, "", "","y");
                    tile.Data.additionalDataForLock.is_need_check_lock = false;

                    FSLogger.InfoC("[CBHome] contents_position = %s1, category_position = %s2, is_bookmark_tile = %s3",
                        s1: tile.Data.content_detail.contents_position, s2: tile.Data.content_detail.category_position, 
                        s3: tile.Data.content_detail.is_bookmark_tile);

                    FSLogger.InfoC("[CBHome] row_identifier = %s1, row_id = %s2", s1: tile.Data.content_detail.row_identifier, 
                        s2: tile.Data.content_detail.row_id);

                    SectionList[sectionIndex].TileList.Add(tile);
                }

                // The PM is only written when the data differs from what is stored, but true is
                // returned either way once the tiles are built.
                if(CheckDataChanged()) {
                    SetDataToPM();
                }
                return true;
            }
            return false;
        }
    }
}
