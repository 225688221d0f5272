using Tizen.TV.Service.CoBA.Common;
using ContentsBrowser.Common;

namespace ContentsBrowser
{
    /// <summary>
    /// A row of server programs (a content group that is not TV Plus content): one section of
    /// image tiles, each launching its app with the item's payload. The group's description is the
    /// row's subtitle and its background image the row's background.
    /// </summary>
    public class ProgramCategory : CategoryBase
    {
        public ProgramCategory(string groupID, string groupTag, string groupDesc, string groupBgImage) : base(groupID, GROUP_TYPE.PROGRAM, groupTag)
        {
            Data.subtitle = groupDesc ?? "";
            Data.focused_bg_icon = groupBgImage ?? "";
            Data.unfocused_bg_icon = groupBgImage ?? "";
        }

        /// <summary>
        /// Returns false when data is null or holds no items; true once the tiles are built. The
        /// store is written only when the row differs from what it holds.
        /// </summary>
        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            if (data == null)
            {
                return false;
            }
            FSLogger.InfoC($"[CBHome] GroupID = {GroupID}");

            CBColleciton collection = new CBColleciton();
            SafeJsonElement jItem = data[Define.JSON.ITEMS];
            collection.ParseData(data, jItem);
            Utility.PrintWholeReponse(jItem?.ToString());

            PM_ID = CommonDefines.PM_CATEGORY + "_" + this.GroupID;
            Data.title = collection.Group_title;
            Data.group_type = GROUP_TYPE.PROGRAM;
            Data.is_bookmark_row = "n";
            Data.row_id = this.GroupID;
            Data.row_identifier = collection.Group_tag;
            Data.row_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";

            ItemCount = 0;
            if (!string.IsNullOrEmpty(jItem?.ToString()))
            {
                ItemCount = (jItem.Count > CommonDefines.MAX_ITEM_COUNT) ? CommonDefines.MAX_ITEM_COUNT : jItem.Count;
            }
            FSLogger.InfoC($"[CBHome] itemCount = {ItemCount}, Data title = {Data.title}");

            SectionList.Clear();
            SectionList.Add(new SectionBase());
            SectionList[0].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_0";
            SectionList[0].Data.title = collection.Group_title;

            if (ItemCount == 0)
            {
                FSLogger.ErrorC("[CBHome] data error!!!");
                return false;
            }

            for (int i = 0; i < ItemCount; i++)
            {
                CBModel model = collection.Models[i];
                if (string.IsNullOrEmpty(model.Image_url))
                {
                    FSLogger.InfoC("[CBHome] image url is null!");
                    continue;
                }
                TileBase newTile = new TileBase();
                string positionInRow = "(" + (i + 1) + "/" + ItemCount + ")";
                string categoryPosition = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                newTile.Data.ParseTileKPIData(Data.title, GroupID, collection.Group_tag, positionInRow, categoryPosition, model.Track_id, "", "");
                newTile.SetTilePMID(GroupID, "0", i.ToString(), model.Program_id, DeviceInfo.Instance.LineupID);
                newTile.Data.type = CommonDefines.TILE_TYPE_DEFAULT;
                newTile.Data.title = string.IsNullOrEmpty(model.Show_title) ? model.Title : model.Show_title;
                newTile.Data.focused_icon = model.Image_url;
                newTile.Data.image_width = model.Image_width;
                newTile.Data.image_height = model.Image_height;
                newTile.Data.age = model.Parental_rating;
                newTile.Data.deeplink_id = model.DeeplinkID;
                newTile.Data.content_detail.program_id = model.Program_id;
                newTile.Data.content_detail.program_title = newTile.Data.title;
                newTile.Data.content_detail.content_title = newTile.Data.title;
                newTile.Data.content_detail.category_title = Data.title;
                newTile.Data.content_detail.app_id = model.App_id;
                newTile.Data.content_detail.parental_rating = model.Parental_rating;
                newTile.Data.content_detail.hdr = model.Quality;
                newTile.Data.content_detail.year = model.Release_date?.Split('-')[0];
                // The tile launches the content's app with the item's payload.
                newTile.Data.action_type = CommonDefines.ACTION_TYPE_EXTRA_APP_LAUNCH;
                newTile.Data.extra_app_id = model.App_id;
                newTile.Data.action_play_url = string.IsNullOrEmpty(model.Action_play_url) ? model.Payload : model.Action_play_url;
                // The tile launches the same way locked or not (as continue watching does); the
                // home's tile takes the launch from these when it checks the rating lock.
                newTile.Data.additionalDataForLock.unlock_action_play_url = newTile.Data.action_play_url;
                newTile.Data.additionalDataForLock.unlock_extra_app_id = newTile.Data.extra_app_id;
                newTile.Data.additionalDataForLock.lock_action_play_url = newTile.Data.action_play_url;
                newTile.Data.additionalDataForLock.lock_extra_app_id = newTile.Data.extra_app_id;
                newTile.Data.additionalDataForLock.default_focused_icon = newTile.Data.focused_icon;
                newTile.Data.additionalDataForLock.default_type = newTile.Data.type;
                newTile.Data.CalculateAspectRatio();
                if (!string.IsNullOrEmpty(newTile.Data.content_detail.content_title))
                {
                    SectionList[0].TileList.Add(newTile);
                }
            }

            if (CheckDataChanged())
            {
                SetDataToPM();
            }
            return true;
        }
    }
}
