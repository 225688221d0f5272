/*
 * Turns a server On Now payload into a category row with two sections: a Recent section with no
 * tiles, and a second section holding a live-TV tile for each parsed program that has a title.
 * ParseData parses the items through CBColleciton and caps the tile count. For each model it then
 * fills in titles, images, ratings, channel and tuning data. MakeLockDataForEden stores an
 * unlocked and a locked appearance, and SetLockState applies one of them according to the parental
 * lock. After the PM write, the category and its child sections are read back from PMWrapper only
 * to be logged.
 */
using System.Collections.Generic;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    /// <summary>
    /// This class provides functions for configuration of Tiles with respect to Ongoing category;
    /// and also rendering of OnNow as a category in home screen.
    /// </summary>
    public class OngoingCategory : CategoryBase
    {
        public OngoingCategory(string groupTag)
            : base(CommonDefines.GROUP_ID_ONNOW, GROUP_TYPE.ONGOING, groupTag)
        { }

        /// <summary>
        /// This function builds the On Now category, its sections and its tiles from the server data.
        /// </summary>
        /// <param name="categoryIndex">Current index of Ongoing Category in Home</param>
        /// <param name="data">SafeJsonElement Data Structure containing the Ongoing data from server</param>
        /// <returns>Indicates whether the data is recreated and updated to ContentsBrowser</returns>
        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            FSLogger.InfoC("[CBHome] [%s1]", s1: "3.23.05121");

            // A null payload returns false at once and leaves the category untouched. Any non-null
            // payload rewrites the fields below before any further check.
            if (data != null)
            {
                FSLogger.InfoC("[CBHome] Server on now row");

                //Create CollectionData Object and Parse the server Data "items"
                var collectionData = new CBColleciton();
                SafeJsonElement itemsData = data["items"];

                // The loop later indexes Models by tile position, so it relies on Models holding
                // at least as many entries as the capped count of itemsData.
                collectionData.ParseData(data, itemsData);

                // Logs -1 when Models is null.
                FSLogger.InfoC("[CBHome] collection count = %d1", collectionData.Models?.Count ?? -1);
                Utility.PrintWholeReponse(itemsData?.ToString(), false);

                //Sets the Data attribute for Category Object with Data from Collection Object
                PM_ID = CommonDefines.PM_CATEGORY + "_" + GroupID;
                Data.title = collectionData.Group_title;
                ItemCount = 0;

                if (!string.IsNullOrEmpty(itemsData?.ToString()))
                {
                    // ItemCount is the item count capped at MAX_ITEM_COUNT. It stays 0 when
                    // itemsData is null or its text is empty.
                    ItemCount = itemsData.Count > CommonDefines.MAX_ITEM_COUNT ? CommonDefines.MAX_ITEM_COUNT : itemsData.Count;
                }

                Data.group_type = GROUP_TYPE.ONGOING;
                FSLogger.InfoC("[CBHome] itemCount : %d1,Data title = %s1", ItemCount, s1: Data.title);
                Data.is_bookmark_row = "n";
                Data.row_identifier = collectionData.Group_tag;
                Data.row_id = GroupID;
                // Positions are one-based: the first category of 4 gives "(1/4)".
                Data.row_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                Data.priority = 10;
                Data.extension.layer_style = "onnow01";

                // reset SectionList
                SectionList.Clear();

                //Adds recent programs section
                int sectionIndex = 0;
                // SectionList was cleared just above, so index 0 is this new section and the PM_ID
                // suffixes match sectionIndex.
                SectionList.Add(new SectionBase());
                SectionList[sectionIndex].Data.additionalData = "s/livetv.pig_layer@Recent";
                SectionList[sectionIndex].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + sectionIndex;
                sectionIndex++;

                //Adds On Now OnNow Section
                SectionList.Add(new SectionBase());
                SectionList[sectionIndex].Data.title = collectionData.Group_title;
                SectionList[sectionIndex].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + sectionIndex;
                // The section's own PM_ID is embedded in its layer tag, so the tag ends in
                // ".<PM_SECTION>_<GroupID>_1".
                SectionList[sectionIndex].Data.additionalData = "s/livetv.pig_layer@Recommended." + SectionList[sectionIndex].PM_ID;

                // This check comes after the fields and both sections have been rewritten. On
                // empty items the object keeps the new title and two empty sections, but returns
                // false before anything reaches PM.
                if (string.IsNullOrEmpty(itemsData?.ToString()))
                {
                    FSLogger.ErrorC("[CBHome] data error!!!");
                    return false;
                }

                FSLogger.InfoC("[CBHome] Set PM in");

                // Adds Tiles to OnNow Section
                string deviceType = DeviceInfo.Instance.DeviceType;
                // sectionIndex is still 1 here, so every tile goes into the second section. The
                // first tile's PM_ID reads <PM_TILE>_<GroupID>_1_0_<Program_id>.
                for (int tileIndex = 0; tileIndex < ItemCount; tileIndex++)
                {
                    FSLogger.InfoC("[CBHome] tileIndex = %d1", tileIndex);

                    var newTile = new TileBase();
                    newTile.Data.content_detail.category_title = Data.title;
                    newTile.Data.content_detail.row_id = GroupID;
                    newTile.Data.content_detail.row_identifier = collectionData.Group_tag;
                    // Positions count against ItemCount, not against the tiles actually added. If
                    // the middle one of three items has no title, the added tiles read (1/3) and
                    // (3/3).
                    newTile.Data.content_detail.contents_position = "(" + (tileIndex + 1) + "/" + ItemCount + ")";
                    newTile.Data.content_detail.category_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";
                    newTile.Data.content_detail.track_id = collectionData.Models[tileIndex].Track_id;
                    newTile.PM_ID = CommonDefines.PM_TILE + "_" + GroupID + "_" + sectionIndex + "_" + tileIndex + "_" + collectionData.Models[tileIndex].Program_id;
                    newTile.Data.type = CommonDefines.TILE_TYPE_LIVETV;
                    newTile.Data.content_detail.program_id = collectionData.Models[tileIndex].Program_id;
                    // Keeps the part before the first hyphen, so "2019-07-04" gives "2019". A null
                    // Release_date gives null.
                    newTile.Data.content_detail.year = collectionData.Models[tileIndex].Release_date?.Split("-")[0];
                    newTile.Data.content_detail.season = collectionData.Models[tileIndex].Season_number;
                    newTile.Data.content_detail.episode = collectionData.Models[tileIndex].Episode_number;
                    newTile.Data.content_detail.airtime = "";
                    newTile.Data.content_detail.parental_rating = collectionData.Models[tileIndex].Parental_rating;
                    newTile.Data.content_detail.running_time = Utility.TransformTime(collectionData.Models[tileIndex].Running_time);
                    newTile.Data.age = collectionData.Models[tileIndex].Parental_rating;
                    // This value is replaced further down by TuneMgr's request type.
                    newTile.Data.action_type = CommonDefines.ACTION_TYPE_EXTRA_APP_LAUNCH;
                    newTile.Data.content_detail.price = collectionData.Models[tileIndex].License;
                    newTile.Data.content_detail.hdr = collectionData.Models[tileIndex].Quality;
                    newTile.Data.content_detail.metacritic_score = collectionData.Models[tileIndex].Popularity;

                    if (!string.IsNullOrEmpty(collectionData.Models[tileIndex].Image_url))
                    {
                        newTile.Data.focused_icon = collectionData.Models[tileIndex].Image_url;
                        newTile.Data.image_width = collectionData.Models[tileIndex].Image_width;
                        newTile.Data.image_height = collectionData.Models[tileIndex].Image_height;
                    }
                    else
                    {
                        // Without an image URL, image_width and image_height keep the values
                        // TileBase gave them, and MakeLockDataForEden divides those.
                        newTile.Data.focused_icon = CommonDefines.DEFAULT_BACGROUND_PNG;
                    }

                    // changes display mode to DISPLAY_MODE_UNFOCUSED if image is default_image.png
                    if (newTile.Data.focused_icon.Contains(CommonDefines.DEFAULT_IMAGE_FLAG))
                    {
                        newTile.Data.extension.title_display_mode = CommonDefines.TILE_TYPE_DISPLAY_MODE_UNFOCUSED;
                    }

                    // Show_title takes precedence over Title. If both are empty, content_title is
                    // left as TileBase set it.
                    if (!string.IsNullOrEmpty(collectionData.Models[tileIndex].Show_title))
                    {
                        newTile.Data.content_detail.content_title = collectionData.Models[tileIndex].Show_title;
                        newTile.Data.content_detail.program_title = collectionData.Models[tileIndex].Show_title;
                        newTile.Data.title = collectionData.Models[tileIndex].Show_title;
                    }
                    else if (!string.IsNullOrEmpty(collectionData.Models[tileIndex].Title))
                    {
                        newTile.Data.title = collectionData.Models[tileIndex].Title;
                        newTile.Data.content_detail.program_title = collectionData.Models[tileIndex].Title;
                        newTile.Data.content_detail.content_title = collectionData.Models[tileIndex].Title;
                    }

                    //Create DeepLinkData string for Tiles
                    var DeepLinkData = new Dictionary<string, object>();
                    DeepLinkData["DeepLink_Type"] = "Tune";
                    DeepLinkData["callerid"] = "DH";

                    if (!string.IsNullOrEmpty(collectionData.Models[tileIndex].Parental_rating))
                    {
                        DeepLinkData["content_rating"] = collectionData.Models[tileIndex].Parental_rating;
                    }

                    FSLogger.InfoC("[CBHome] provider count = %d1", itemsData[tileIndex]["content_detail"]["providers"]?.Count ?? -1);
                    newTile.Data.content_detail.app_id = collectionData.Models[tileIndex].App_id;

                    //Resolves the channel number used for tuning
                    string channelNumber = "";
                    // A channel number is resolved only for models with a Livetv value. Countries
                    // using a channel list take Virtual_channel, and device type "X" tries
                    // ChannelMap first. Otherwise channelNumber stays an empty string.
                    if (!string.IsNullOrEmpty(collectionData.Models[tileIndex].Livetv))
                    {
                        if (Utility.IsCountryUsingListofChannels())
                        {
                            channelNumber = collectionData.Models[tileIndex].Virtual_channel;
                        }
                        else if (deviceType == "X")
                        {
                            FSLogger.InfoC("[CBHome] deviceType is X.");
                            // A null or empty ChannelMap skips the lookup. A missed TryGetValue
                            // leaves channelNumber null, so the else branch must reassign it from
                            // Virtual_channel.
                            if (DeviceInfo.ChannelMap != null && DeviceInfo.ChannelMap.Count > 0 && DeviceInfo.ChannelMap.TryGetValue(collectionData.Models[tileIndex].Source_id, out channelNumber))
                            {
                                FSLogger.InfoC("[CBHome] channelNumber = %s1", s1: channelNumber);
                            }
                            else
                            {
                                channelNumber = collectionData.Models[tileIndex].Virtual_channel;
                                FSLogger.InfoC("[CBHome] channelNum = %s1", s1: channelNumber);
                            }
                        }
                    }

                    // Start and End must both differ from "-1" for the tile to be marked as in
                    // progress. If either is "-1", display_from, display_until and is_progress are
                    // left unset.
                    if (collectionData.Models[tileIndex].Start != "-1" && collectionData.Models[tileIndex].End != "-1")
                    {
                        newTile.Data.extension.display_from = Utility.Instance.IntegerMaxValueChecker(collectionData.Models[tileIndex].Start);
                        newTile.Data.extension.display_until = Utility.Instance.IntegerMaxValueChecker(collectionData.Models[tileIndex].End);
                        FSLogger.InfoC("[CBHome] display_from = %s1", s1: collectionData.Models[tileIndex].Start);
                        FSLogger.InfoC("[CBHome] display_until = %s1", s1: collectionData.Models[tileIndex].End);
                        newTile.Data.extension.is_progress = "1";
                        newTile.Data.extension.action_type = "pause";
                    }

                    // The tune type selects the play URL, request type and source. MakeActionUrl
                    // may receive an empty channelNumber when no channel was resolved above.
                    TuneMgr.TUNE_TYPE type = TuneMgr.Instance.GetTuneType();
                    newTile.Data.action_play_url = TuneMgr.Instance.MakeActionUrl(type, channelNumber, collectionData.Models[tileIndex].Source_id);
                    newTile.Data.action_type = TuneMgr.Instance.GetRequestType(type);
                    newTile.Data.source = TuneMgr.Instance.GetSourceID(type);

                    // Make AdditionalDataForLock
                    MakeLockDataForEden(newTile, itemsData, tileIndex);

                    // Tiles without a content_title are fully built but dropped here; tiles
                    // without a content_title are never added.
                    if (!string.IsNullOrEmpty(newTile.Data.content_detail.content_title))
                    {
                        FSLogger.InfoC("[CBHome] sectionIndex = %d1", sectionIndex);
                        SectionList[sectionIndex].TileList.Add(newTile);
                    }
                }

                // Only a row that CheckDataChanged reports as changed is written to PM. The method
                // still returns true either way.
                if (CheckDataChanged())
                {
                    SetDataToPM();
                }

                // The read-back uses the fixed GROUP_ID_ONNOW key and only feeds the log lines; it
                // does not affect the return value.
                string data1 = PMWrapper.Instance.Data(CommonDefines.PM_CATEGORY + "_" + CommonDefines.GROUP_ID_ONNOW);
                FSLogger.InfoC("[CBHome] on now data = %s1", s1: data1);
                var sectionArray = PMWrapper.Instance.Childs(CommonDefines.PM_CATEGORY + "_" + CommonDefines.GROUP_ID_ONNOW);
                for (int i = 0; i < sectionArray?.Length; i++)
                {
                    FSLogger.InfoC("[CBHome] on now row section[%d1] = %s1", i, s1: sectionArray[i]);
                    string data2 = PMWrapper.Instance.Data(sectionArray[i]);
                    FSLogger.InfoC("[CBHome] on now row section[%d1].Data = %s1", i, s1: data2);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Switches the tile between its two stored appearances. A locked rating gets the lock
        /// icon, its svg ratio and TILE_TYPE_IMAGE_TITLE_PREVIEW. An unlocked one gets the saved
        /// icon and type back, with svg size 0. Because the defaults live in additionalDataForLock,
        /// this can run again without losing the original look.
        /// </summary>
        private void SetLockState(TileBase.TileData tileData)
        {
            FSLogger.InfoC("[CBHome] [%s1]", s1: "3.23.05121");
            if (ParentLockWrapper.Instance.CheckLock(tileData.content_detail.parental_rating))
            {
                tileData.focused_icon = tileData.additionalDataForLock.lock_focused_icon;
                tileData.extension.svg_width = tileData.additionalDataForLock.lock_svg_width;
                tileData.extension.svg_height = tileData.additionalDataForLock.lock_svg_height;
                tileData.type = CommonDefines.TILE_TYPE_IMAGE_TITLE_PREVIEW;
            }
            else
            {
                tileData.focused_icon = tileData.additionalDataForLock.default_focused_icon;
                tileData.extension.svg_width = 0;
                tileData.extension.svg_height = 0;
                tileData.type = tileData.additionalDataForLock.default_type;
            }
        }

        /// <summary>
        /// Must run after focused_icon, type and image size are final, because it snapshots
        /// focused_icon and type as the unlocked defaults and picks the lock icon from the image
        /// size.
        /// </summary>
        private void MakeLockDataForEden(TileBase newTile, SafeJsonElement itemsData, int tileIndex)
        {
            newTile.Data.additionalDataForLock.default_focused_icon = newTile.Data.focused_icon;
            newTile.Data.additionalDataForLock.default_type = newTile.Data.type;

            // The ratio picks the lock icon shape: 1920x1080 gives about 1.78, so 16:9; 400x600
            // gives about 0.67, so 2:3; and 500x500 gives 1, so 1:1. With a height of 0, a
            // positive width yields infinity, so 16:9, and a zero width yields NaN, which fails
            // both tests and falls to 1:1.
            double assetRatio = newTile.Data.image_width * 1.0 / newTile.Data.image_height;
            if (assetRatio > 1.1)
            {
                newTile.Data.additionalDataForLock.lock_focused_icon = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_thumbnail_lock_16-9"];
                newTile.Data.additionalDataForLock.lock_svg_width = 16;
                newTile.Data.additionalDataForLock.lock_svg_height = 9;
            }
            else if (assetRatio < 0.9)
            {
                newTile.Data.additionalDataForLock.lock_focused_icon = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_thumbnail_lock_2-3"];
                newTile.Data.additionalDataForLock.lock_svg_width = 2;
                newTile.Data.additionalDataForLock.lock_svg_height = 3;
            }
            else
            {
                newTile.Data.additionalDataForLock.lock_focused_icon = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_thumbnail_lock_1-1"];
                newTile.Data.additionalDataForLock.lock_svg_width = 1;
                newTile.Data.additionalDataForLock.lock_svg_height = 1;
            }
            // Applies the lock state right away, so each tile leaves the loop already showing the
            // appearance its parental rating selects.
            SetLockState(newTile.Data);
        }
    }
}
