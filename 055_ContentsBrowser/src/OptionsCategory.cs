/*
 * Builds the options row of the home screen locally, without reading the JSON argument. ParseData
 * fills the category's row fields and creates one section. It then appends up to three option
 * tiles in a fixed order: preference (US or IN only), continue watching (only when provider data
 * exists), and lock (only under UMD support). Tile positions are rewritten once all tiles are
 * added, because the final count is unknown while they are built. The row is pushed with
 * SetDataToPM only when CheckDataChanged reports a change.
 */
using ContentsBrowser.Common;
using System;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    public class OptionsCategory : CategoryBase
    {
        /// <summary>
        /// The group type is fixed to OPTIONS here, so callers supply only the ID and tag.
        /// </summary>
        public OptionsCategory(string groupID, string groupTag)
            : base(groupID, GROUP_TYPE.OPTIONS, groupTag)
        {
            FSLogger.InfoC("[CBHome] groupID = %s1",groupID);
        }

        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            FSLogger.InfoC("[CBHome] GroupID = %s1", GroupID);
            try
            {
                // The category key is the category prefix plus the group ID. Section and tile keys
                // below extend the same pattern, e.g. PM_TILE + "_G1_0_1" for the second tile of
                // group G1.
                PM_ID = CommonDefines.PM_CATEGORY + "_" + GroupID;
                // The title template's {0} is replaced with the media string. If the template
                // resource is null, the title stays null through the null-conditional.
                Data.title = CBTextResources.Resources.TV_SID_HOME_MIX_CBAUG_OPTIONS?.Replace("{0}", CBTextResources.Resources.SID_MEDIA?.ToString());
                Data.group_type = GROUP_TYPE.OPTIONS;
                FSLogger.InfoC("[CBHome] Data title = %s1", Data.title);
                Data.is_bookmark_row = "n";
                Data.row_identifier = GroupTag;
                // The position is 1-based against the total category count; categoryIndex 2 with
                // five categories gives "(3/5)".
                Data.row_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                Data.row_id = GroupID;
                Data.extension.layer_style = "optionlist01";

                // The list is cleared first so repeated parses rebuild exactly one section, which
                // the code below addresses as index 0.
                SectionList.Clear();
                SectionList.Add(new SectionBase());
                SectionList[0].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_0";
                SectionList[0].Data.title = "Options";

                FSLogger.InfoC("[CBHome] [%s1]", "3.23.05121");

                int itemCount = 0;
                bool isOptionMenuLock = false;

                // The lock tile is added only when UG support is the UMD type.
                if (CBConfig.UGSupportType == CBConfig.UG_SUPPORT_TYPE.UMD_SUPPORT)
                {
                    isOptionMenuLock = true;
                }

                // id supplies the tile key suffix and itemCount counts added tiles. Both rise
                // together for the first two tiles.
                int id = 0;

                #region Preference setting
                if (DeviceInfo.Instance.CountryCode == "US" || DeviceInfo.Instance.CountryCode == "IN")
                {
                    FSLogger.InfoC("[CBHome] ============add prefer setting===============");
                    TileBase tileBase = new TileBase();
                    tileBase.PM_ID = CommonDefines.PM_TILE + "_" + GroupID + "_0" + "_" + id;
                    tileBase.Data.type = CommonDefines.TILE_TYPE_OPTIONS;
                    tileBase.Data.title = CBTextResources.Resources.TV_SID_HOME_CBAUG_PREFERENCE;
                    tileBase.Data.description = "Options_Tile_Prefer";
                    tileBase.Data.action_type = "";

                    FSLogger.InfoC("[CBHome] title = %s1", tileBase.Data.title);

                    // itemCount still holds the count before this tile, so this value is
                    // provisional, e.g. "(1/0)". The renumbering loop further down overwrites it.
                    tileBase.Data.content_detail.contents_position = "(" + (id + 1) + "/" + itemCount + ")";
                    tileBase.Data.content_detail.row_id = GroupID;
                    tileBase.Data.content_detail.row_identifier = GroupTag;
                    tileBase.Data.content_detail.is_bookmark_tile = "n";
                    tileBase.Data.content_detail.category_title = Data.title;
                    tileBase.Data.content_detail.category_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                    tileBase.Data.additionalDataForLock.is_need_check_lock = false;

                    SectionList[0].TileList.Add(tileBase);
                    id++;
                    itemCount++;
                }
                #endregion

                #region CW setting
                // The row gets a continue-watching tile only when the provider list exists and is
                // non-empty.
                if (ContinueWatchingMgr.Instance.CPDataList != null && ContinueWatchingMgr.Instance.CPDataList.Count > 0)
                {
                    FSLogger.InfoC("[CBHome] ============cw setting===============");
                    TileBase tileBase = new TileBase();
                    tileBase.PM_ID = CommonDefines.PM_TILE + "_" + GroupID + "_0" + "_" + id;
                    tileBase.Data.type = CommonDefines.TILE_TYPE_OPTIONS;
                    tileBase.Data.title = CBTextResources.Resources.TV_SID_TVPLUS_CAJUN_CONTINUE_WATCHING;
                    tileBase.Data.description = "Options_Tile_CW";
                    tileBase.Data.action_type = "";

                    FSLogger.InfoC("[CBHome]");

                    tileBase.Data.content_detail.contents_position = "(" + (id + 1) + "/" + itemCount + ")";
                    tileBase.Data.content_detail.row_id = GroupID;
                    tileBase.Data.content_detail.row_identifier = GroupTag;
                    tileBase.Data.content_detail.is_bookmark_tile = "n";
                    tileBase.Data.content_detail.category_title = Data.title;
                    tileBase.Data.content_detail.category_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                    tileBase.Data.additionalDataForLock.is_need_check_lock = false;

                    SectionList[0].TileList.Add(tileBase);
                    id++;
                    itemCount++;
                }
                #endregion

                FSLogger.InfoC("[CBHome] ============lock===============");
                // The lock tile is always last when present, so id is not advanced after it.
                if (isOptionMenuLock)
                {
                    TileBase tileBase = new TileBase();
                    tileBase.Data.type = CommonDefines.TILE_TYPE_OPTIONS;
                    tileBase.PM_ID = CommonDefines.PM_TILE + "_" + GroupID + "_0" + "_" + id;
                    tileBase.Data.title = CBTextResources.Resources.TV_SID_WEBBROWSER_PARENTAL_LOCK;
                    tileBase.Data.description = "Options_Tile_Lock";
                    tileBase.Data.action_type = "";
                    tileBase.Data.content_detail.contents_position = "(" + (id + 1) + "/" + itemCount + ")";
                    tileBase.Data.content_detail.row_id = GroupID;
                    tileBase.Data.content_detail.row_identifier = GroupTag;
                    tileBase.Data.content_detail.is_bookmark_tile = "n";
                    tileBase.Data.content_detail.category_title = Data.title;
                    tileBase.Data.content_detail.category_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                    tileBase.Data.additionalDataForLock.is_need_check_lock = false;

                    SectionList[0].TileList.Add(tileBase);
                    itemCount++;
                }

                // Positions are renumbered with the final total. With all three tiles present they
                // become "(1/3)", "(2/3)" and "(3/3)".
                int position = 0;
                foreach (TileBase tile in SectionList[0].TileList)
                {
                    position++;
                    tile.Data.content_detail.contents_position = "(" + position + "/" + itemCount + ")";
                }

                // ItemCount matches the number of tiles in the single section.
                ItemCount = itemCount;
                FSLogger.InfoC("[CBHome] OptionList ItemCount = %d1", ItemCount);

                // SetDataToPM runs only when the rebuilt data differs; either way the parse counts
                // as successful.
                if (CheckDataChanged() == true)
                {
                    FSLogger.InfoC("[CBHome] Set PM in");
                    SetDataToPM();
                }
                else
                {
                    FSLogger.InfoC("[CBHome] data not changed");
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and the method falls through to return false, leaving
                // whatever fields were set before the failure.
                FSLogger.ErrorC("[CBHome] error message: %s1", ex.Message);
            }
            return false;
        }
    }
}
