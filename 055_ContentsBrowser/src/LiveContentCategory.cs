/*
 * Builds one content row from a JSON feed of live TV, TV Plus, live-OTT and OTT items and
 * publishes it through PMWrapper. ParseData first fills the row's metadata and sections, then
 * turns each feed item into a tile. It drops items whose source is unavailable or that yield no
 * play URL, and derives each kept tile's PM id, link type, payload, progress window and lock
 * state. The lock helpers and SetLockState run last for each tile, using the defaults that the
 * earlier steps saved. RemoveTVPlusResultInLIVEOTTRow can later prune one no-longer-valid TV Plus
 * tile from an already parsed row and republish it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Newtonsoft.Json;

namespace ContentsBrowser
{
    /// <summary>
    /// A category for the ONGOING group type. The ONNOW group gets a two-section preview layout and
    /// tuner-based tiles; every other group gets one section.
    /// </summary>
    public class LiveContentCategory : CategoryBase
    {
        /// <summary>
        /// Provider type names matched against content_detail.providers[0].type in the feed.
        /// ParseData compares them with exact ==, while MakeLinkType and MakePayload ignore case.
        /// </summary>
        private string LIVETV = "LIVETV";
        private string TVPLUS = "TVPLUS";
        private string LIVEOTT = "LIVEOTT";
        private string OTT = "OTT";
        /// <summary>
        /// Set by MakeTVPlusPayload from the second underscore part of a TV Plus mapping and copied
        /// into content_detail.year for non-ONNOW TV Plus tiles. It keeps its last value when a
        /// mapping has no second part.
        /// </summary>
        private string tvplusChannelNumber = "";
        /// <summary>
        /// Country code to fallback parental rating, used only for ONNOW TV Plus tiles whose feed
        /// rating is empty.
        /// </summary>
        private Dictionary<string, string> ratingPair = new Dictionary<string, string>();
        /// <summary>
        /// startTime and endTime are fields, not locals. They are reset to -1 for each item and
        /// only read from the feed for TVPLUS and LIVETV items.
        /// </summary>
        private string startTime = "";
        private string endTime = "";

        /// <summary>
        /// Asks Utility to collect the TV Plus channels before any parsing, then fills the fallback
        /// rating table for five countries.
        /// </summary>
        public LiveContentCategory(string groupID, string groupTag) : base(groupID, GROUP_TYPE.ONGOING, groupTag)
        {
            FSLogger.InfoC("[CBHome] [%s" + 1 + "]");
            Utility.Instance.CollectTVPlusChannel();
            if(ratingPair.Count <= 0) {
                ratingPair.Add("DE", "FSK:18");
                ratingPair.Add("ES", "18");
                ratingPair.Add("GB", "18");
                ratingPair.Add("IN", "A");
                ratingPair.Add("US", "TV-MA");
            }
        }

        /// <summary>
        /// Returns false when data is null or the items array is empty, and true once tiles have
        /// been built and the row has been handed to PM. Row metadata and sections are rebuilt
        /// before the empty check, so an empty feed still resets them.
        /// </summary>
        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            FSLogger.InfoC("[CBHome] GroupID = %s" + 1, s1: GroupID);
            // Starts true only for ONNOW and becomes false once any LIVETV item gets past the skip
            // checks. If it is still true after the loop, no such item got that far, and the row
            // is registered as a TV Plus row.
            bool isLiveTVInItems = GroupID == CommonDefines.GROUP_ID_ONNOW;
            if (data != null)
            {
                // The items are parsed twice: itemsData.Models gives typed fields per item, and
                // jData is read directly for the provider type and times. Both are indexed by the
                // same i, so they must stay in the same order.
                CBColleciton itemsData = new CBColleciton();
                var jData = data["items"];
                itemsData.ParseData(data, jData);
                FSLogger.InfoC("[CBHome] collection count = %d" + 1, d1: itemsData.Models?.Count ?? -1);
                Utility.PrintWholeReponse(jData?.ToString());

                Data.group_type = GROUP_TYPE.ONGOING;
                Data.title = itemsData.Group_title;
                // The row's PM id is PM_CATEGORY plus "_" plus GroupID. The section PM ids and
                // MakeOTTPayload's last_focus are built from it.
                PM_ID = CommonDefines.PM_CATEGORY + "_" + GroupID;
                ItemCount = 0;
                if (!string.IsNullOrEmpty(jData?.ToString())) {
                    // Caps the scan at MAX_ITEM_COUNT. If the feed holds more items than that, the
                    // extra ones are never looked at.
                    ItemCount = jData.Count > CommonDefines.MAX_ITEM_COUNT? CommonDefines.MAX_ITEM_COUNT: jData.Count;
                }
                FSLogger.InfoC("[CBHome] itemCount : %d" + 1 + ", Data title = %s" + 1, d1: ItemCount, s1: Data.title);
                Data.is_bookmark_row = "n";
                Data.priority = 0;
                Data.row_id = GroupID;
                Data.row_identifier = itemsData.Group_tag;
                // One-based position among all categories, for example categoryIndex 2 with 6
                // categories gives "(3/6)".
                Data.row_position = "(" + (categoryIndex + 1) + "/" + ViewModel.categoryCount + ")";

                int sectionListIndex = 0;
                SectionList.Clear();
                // ONNOW gets two sections, a Recent pig layer and a Recommended one.
                // sectionListIndex is left at 1, so every tile from this method goes into the
                // second section. Other groups get one section at index 0.
                if(GroupID == CommonDefines.GROUP_ID_ONNOW) {
                    Data.priority = 10;
                    Data.extension.layer_style = "onnow01";
                    SectionList.Add(new SectionBase());
                    SectionList[sectionListIndex].Data.additionalData = "s/livetv.pig_layer@Recent";
                    SectionList[sectionListIndex].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + sectionListIndex;
                    sectionListIndex++;
                    SectionList.Add(new SectionBase());
                    SectionList[sectionListIndex].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_" + sectionListIndex;
                    SectionList[sectionListIndex].Data.title = itemsData.Group_title;
                    SectionList[sectionListIndex].Data.additionalData = "s/livetv.pig_layer@Recommended." + SectionList[sectionListIndex].PM_ID;
                } else {
                    SectionList.Add(new SectionBase());
                    SectionList[sectionListIndex].PM_ID = CommonDefines.PM_SECTION + "_" + GroupID + "_0";
                    SectionList[sectionListIndex].Data.title = itemsData.Group_title;
                }

                // Checked only after sections are rebuilt, so a row with no items keeps its fresh,
                // empty sections.
                if(string.IsNullOrEmpty(jData?.ToString())) {
                    FSLogger.ErrorC("[CBHome]data error!!!");
                    return false;
                }
                bool isTVPlusEnabled = DeviceInfo.Instance.isTVPlusEnabled;
                // Stays false for every group except ONNOW. Any LIVETV item in another group is
                // therefore skipped by the check below.
                bool isLiveTVAvailable = false;
                if(GroupID == CommonDefines.GROUP_ID_ONNOW) {
                    isLiveTVAvailable = IsLiveTVAvailable();
                }
                for (int i = 0; i < ItemCount; i++)
                {
                    var providerType = (string)jData[i]["content_detail"]["providers"][0]["type"];
                    // Reset for each item so that OTT and LIVEOTT items, which read no times, do
                    // not carry over the previous item's window. The "-1" value is what disables
                    // the progress fields further down.
                    startTime = ((long)-1).ToString();
                    endTime = ((long)-1).ToString();
                    // TV Plus items are skipped when their provider and service ids fail the TV
                    // Plus validity check, or when TV Plus is disabled on the device.
                    if(providerType == LIVETV && !isLiveTVAvailable) {
                        FSLogger.InfoC("[CBHome] IT'S NOT AVAILABLE LIVETV = %s" + 1 + " ", s1: itemsData.Models[i].Show_title);
                        continue;
                    }else if(providerType == TVPLUS && !CheckAvailableTVPlusChannel(itemsData.Models[i].Provider_id, itemsData.Models[i].Service_id, isTVPlusEnabled)) {
                        FSLogger.InfoC("[CBHome] TVPLUS invalid contents = %s" + 1, s1: itemsData.Models[i].Show_title);
                        continue;
                    }

                    TileBase newTile = new TileBase();
                    // Uses the feed index and not the count of kept tiles, so skipped items leave
                    // gaps. With ItemCount 4 and item 2 skipped, the tiles get "(1/4)", "(3/4)"
                    // and "(4/4)".
                    string positionInRow = "(" + (i+1) + "/" + ItemCount + ")";
                    string categoryPositionInList = "(" + (categoryIndex+1) + "/" + ViewModel.categoryCount + ")";
                    newTile.Data.ParseTileKPIData(Data.title, GroupID, itemsData.Group_tag, positionInRow, categoryPositionInList,itemsData.Models[i].Track_id, "", "");
                    // ONNOW tiles are video previews and carry the feed rating. Tiles in other
                    // rows get an empty parental_rating, which is what SetLockState later checks.
                    if (GroupID == CommonDefines.GROUP_ID_ONNOW) {
                        newTile.Data.type = CommonDefines.TILE_TYPE_HOME_VIDEO_PREVIEW;
                        newTile.Data.content_detail.parental_rating = itemsData.Models[i].Parental_rating;
                        // For an ONNOW TV Plus item without a rating, the device country picks a
                        // fallback, for example "GB" gives "18". Countries not in the table leave
                        // the rating empty.
                        if(providerType == TVPLUS && string.IsNullOrEmpty(itemsData.Models[i].Parental_rating)) {
                            var countryCode = DeviceInfo.Instance.CountryCode;
                            if (!string.IsNullOrEmpty(countryCode) && ratingPair.ContainsKey(countryCode))
                            {
                                ratingPair.TryGetValue(countryCode, out var value);
                                newTile.Data.content_detail.parental_rating = value;
                            }
                        }
                    } else {
                        newTile.Data.type = CommonDefines.TILE_TYPE_LIVE_CONTENT;
                        newTile.Data.content_detail.parental_rating = "";
                    }
                    if(providerType == TVPLUS) {
                        startTime = (string)jData[i]["content_detail"]["providers"][0]["tvplus"]["start"];
                        endTime = (string)jData[i]["content_detail"]["providers"][0]["tvplus"]["end"];

                        // The TV Plus PM key is the mapped service id string when Utility has one,
                        // otherwise "serviceId_providerId", followed by the time window. Service
                        // "S", provider "P", no mapping, start "100" and end "200" give
                        // "S_P_100_200".
                        string chInfoKey = itemsData.Models[i].Service_id + "_" + itemsData.Models[i].Provider_id;
                        string tcServiceId = Utility.Instance.GetTCServiceIdInTVPlusDictionary(itemsData.Models[i].Service_id, itemsData.Models[i].Provider_id);
                        string infoKey = string.IsNullOrEmpty(tcServiceId) ? chInfoKey : tcServiceId;
                        string tvPlusInfoKey = infoKey + "_" + startTime + "_" + endTime;
                        newTile.SetLiveTVTilePMID(GroupID, itemsData.Models[i].Program_id + "+LiveContent", DeviceInfo.Instance.LineupID, tvPlusInfoKey);
                    } else if(providerType == LIVETV) {
                        startTime = (string)jData[i]["content_detail"]["providers"][0]["livetv"]["start"];
                        endTime = (string)jData[i]["content_detail"]["providers"][0]["livetv"]["end"];

                        // Live TV tiles are keyed by channel id plus the time window, so the same
                        // program on a new airing gets a different PM id.
                        string livetvInfoKey = itemsData.Models[i].ChannelID + "_" + startTime + "_" + endTime;
                        newTile.SetLiveTVTilePMID(GroupID, itemsData.Models[i].Program_id + "+LiveContent", DeviceInfo.Instance.LineupID, livetvInfoKey);
                    }
                    FSLogger.InfoC("[CBHome] tileid  = %s" + 1, s1: newTile.PM_ID);
                    newTile.Data.content_detail.program_id = itemsData.Models[i].Program_id;
                    newTile.Data.content_detail.IsTVPlus = (providerType == TVPLUS)? "true": "false";
                    // age always takes the raw feed rating, even in non-ONNOW rows where
                    // parental_rating was blanked above.
                    newTile.Data.age = itemsData.Models[i].Parental_rating;
                    if (!string.IsNullOrEmpty(itemsData.Models[i].Image_url))
                    {
                        newTile.Data.focused_icon = itemsData.Models[i].Image_url;
                        newTile.Data.image_width = itemsData.Models[i].Image_width;
                        newTile.Data.image_height = itemsData.Models[i].Image_height;
                    }
                    else
                    {
                        FSLogger.InfoC("[CBHome] image url is null!");
                        newTile.Data.focused_icon = CommonDefines.DEFAULT_BACGROUND_PNG;
                    }
                    // Tiles showing a default image, including the fallback background, switch
                    // their title to the unfocused display mode.
                    if(newTile.Data.focused_icon.Contains(CommonDefines.DEFAULT_IMAGE_FLAG)) {
                        newTile.Data.extension.title_display_mode = CommonDefines.TILE_TYPE_DISPLAY_MODE_UNFOCUSED;
                    }

                    // Show_title wins over Title. When both are empty, content_title is not set
                    // here, and the check before adding the tile decides whether it is kept.
                    if (!string.IsNullOrEmpty(itemsData.Models[i].Show_title))
                    {
                        newTile.Data.content_detail.program_title = itemsData.Models[i].Show_title;
                        newTile.Data.content_detail.content_title = itemsData.Models[i].Show_title;
                        newTile.Data.title = itemsData.Models[i].Show_title;
                    }else if (!string.IsNullOrEmpty(itemsData.Models[i].Title))
                    {
                        newTile.Data.content_detail.program_title = itemsData.Models[i].Title;
                        newTile.Data.content_detail.content_title = itemsData.Models[i].Title;
                        newTile.Data.title = itemsData.Models[i].Title;
                    }

                    newTile.Data.content_detail.linkType = MakeLinkType(itemsData.Models[i].Preferred_action, providerType);
                    // The payload depends on the provider type. An unknown type or an empty
                    // deeplink gives an empty string and the tile is dropped. Only LIVETV sets
                    // chnum.
                    string action_play_url = MakePayload(providerType, itemsData.Models[i], out string chnum);
                    if(string.IsNullOrEmpty(action_play_url))
                    {
                        FSLogger.InfoC("[CBHome] action_play_url is empty !! not add this tile");
                        continue;
                    }
                    newTile.Data.action_play_url = action_play_url;
                    newTile.Data.deeplink_id = itemsData.Models[i].DeeplinkID;
                    newTile.Data.content_detail.app_id = itemsData.Models[i].App_id;
                    // This is the only point that clears isLiveTVInItems, so it is cleared only by
                    // LIVETV tiles that also got a payload.
                    if (providerType == "LIVETV")
                    {
                        TuneMgr.TUNE_TYPE tuneType = TuneMgr.Instance.GetTuneType();
                        newTile.Data.action_type = TuneMgr.Instance.GetRequestType(tuneType);
                        newTile.Data.source = TuneMgr.Instance.GetSourceID(tuneType);
                        isLiveTVInItems = false;
                        newTile.Data.subtitle = itemsData.Models[i].Channel_name;
                        // Each entry of List_of_apps adds its logo and app name to the tile when
                        // those fields are non-empty.
                        if (itemsData.Models[i].List_of_apps?.Count > 0)
                        {
                            for (var j = 0; j < itemsData.Models[i].List_of_apps?.Count; j++)
                            {
                                if (!string.IsNullOrEmpty((string)itemsData.Models[i].List_of_apps?[j]["provider_image_url"]))
                                {
                                    var urlData = (string)itemsData.Models[i].List_of_apps?[j]["provider_image_url"];
                                    newTile.Data.content_detail.logo_icon_list.Add(urlData);
                                }
                                if (!string.IsNullOrEmpty((string)itemsData.Models[i].List_of_apps?[j]["name"]))
                                {
                                    var appNameData = (string)itemsData.Models[i].List_of_apps?[j]["name"];
                                    newTile.Data.content_detail.app_name_list.Add(appNameData);
                                }
                            }
                        }
                    } else if (providerType == "TVPLUS")
                    {
                        newTile.Data.content_detail.provider_id = itemsData.Models[i].Provider_id;
                        newTile.Data.content_detail.service_id = itemsData.Models[i].Service_id;
                        // In ONNOW the TV Plus tile tunes like a tuner request and the row is not
                        // marked as TV Plus. Elsewhere it uses TVPLUS_TUNE, and the row id is
                        // added to ViewModel.tvplusRowList once.
                        if (GroupID == CommonDefines.GROUP_ID_ONNOW) {
                            newTile.Data.action_type = "TUNER_REQUEST";
                            Data.is_tvplus_row = "false";
                        } else {
                            newTile.Data.action_type = "TVPLUS_TUNE";
                            Data.is_tvplus_row = "true";
                            if(!ViewModel.tvplusRowList.Contains(GroupID))
                            {
                                FSLogger.InfoC("[CBHome] ViewModel.tvplusRowList is = %s" + 1, s1: GroupID);
                                ViewModel.tvplusRowList.Add(GroupID);
                            }
                            if (itemsData.Models[i].List_of_apps?.Count > 0)
                            {
                                for (var j = 0; j < itemsData.Models[i].List_of_apps?.Count; j++)
                                {
                                    if (!string.IsNullOrEmpty((string)itemsData.Models[i].List_of_apps?[j]["provider_image_url"]))
                                    {
                                        var urlData = (string)itemsData.Models[i].List_of_apps?[j]["provider_image_url"];
                                        newTile.Data.content_detail.logo_icon_list.Add(urlData);
                                    }
                                    if (!string.IsNullOrEmpty((string)itemsData.Models[i].List_of_apps?[j]["name"]))
                                    {
                                        // TV Plus rows show the fixed name "TV Plus" for every app
                                        // entry that has a name, not the feed's name.
                                        newTile.Data.content_detail.app_name_list.Add("TV Plus");
                                    }
                                }
                            }
                            // Relies on MakePayload having run earlier in this same iteration,
                            // since MakeTVPlusPayload sets tvplusChannelNumber.
                            newTile.Data.content_detail.year = tvplusChannelNumber;
                        }
                    }

                    // Only TVPLUS and LIVETV items can reach this with real times. They get a
                    // progress bar and a display window from start to end, each passed through
                    // IntegerMaxValueChecker. The validity check is evaluated only for the log.
                    if(startTime != ((long)-1).ToString() && endTime != ((long)-1).ToString()) {
                        FSLogger.InfoC("[CBHome] Item Title = %s" + 1 + "  start time : %s" + 2 + "  end time : %s" + 3 + " isValidTime === %s" + 4, s1: itemsData.Models[i].Title, s2: startTime, s3: endTime, s4: Utility.Instance.CheckValieContentsWithTime(startTime, endTime)? "TRUE": "FALSE");
                        newTile.Data.extension.is_progress = "1";
                        newTile.Data.extension.action_type = "pause";
                        newTile.Data.extension.display_from = Utility.Instance.IntegerMaxValueChecker(startTime);
                        newTile.Data.extension.display_until = Utility.Instance.IntegerMaxValueChecker(endTime);
                        newTile.Data.extension.progress_start_time = Utility.Instance.IntegerMaxValueChecker(startTime);
                        newTile.Data.extension.progress_end_time = Utility.Instance.IntegerMaxValueChecker(endTime);
                    }

                    // Lock data is built before the title check below, so tiles that are not added
                    // still have their lock fields filled.
                    MakeLockDataForEden(newTile, itemsData, i, action_play_url, providerType);

                    if (!string.IsNullOrEmpty(newTile.Data.content_detail.content_title))
                    {
                        SectionList[sectionListIndex].TileList.Add(newTile);
                    }
                }
                // Reached for ONNOW when no LIVETV tile got past the skips and the payload check,
                // so the whole row is treated as a TV Plus row.
                if(GroupID == CommonDefines.GROUP_ID_ONNOW && isLiveTVInItems) {
                    FSLogger.InfoC("[CBHome] onnow row all tvplus item");
                    Data.is_tvplus_row = "true";
                    ViewModel.tvplusRowList.Add(GroupID);
                } else if(isLiveTVInItems) {
                    Data.is_tvplus_row = "true";
                    ViewModel.tvplusRowList.Add(GroupID);
                }

                // PM is updated only when CheckDataChanged reports a difference, so unchanged
                // feeds do not republish the row.
                if (CheckDataChanged())
                {
                    SetDataToPM();
                }

                // Reads the row and each child section back from PM to log what was actually
                // stored.
                string categoryData = PMWrapper.Instance.Data(CommonDefines.PM_CATEGORY + "_" + GroupID);
                FSLogger.InfoC("[CBHome]LiveContent Category  = %s" + 1, s1: categoryData);

                var secs = PMWrapper.Instance.Childs(CommonDefines.PM_CATEGORY + "_" + GroupID);
                for(int j = 0; j < secs?.Length; j++) {
                    FSLogger.InfoC("[CBHome] LiveContent Category section[%d" + 1 + "] = %s" + 1, d1: j, s1: secs[j]);
                    string sectionData = PMWrapper.Instance.Data(secs[j]);
                    FSLogger.InfoC("[CBHome] LiveContent Category  [%d" + 1 + "].Data = %s" + 1, d1: j, s1: sectionData);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// For non-MBR devices, live TV counts as available only when the device channel list has
        /// at least one entry.
        /// </summary>
        private bool CheckRFCaseChannelCount() {
            if(DeviceInfo.Instance.ChannelListCount <= 0) {
                FSLogger.InfoC("[CBHome] RF OR NOT SET THE PROVIDER Case DeviceInfo.Instance.ChannelList.Count is 0 LIVETV Contnets skip");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks the check by device type: MBR devices need the external source, all others need a
        /// non-empty channel list.
        /// </summary>
        private bool IsLiveTVAvailable() {
            if(!DeviceInfo.Instance.IsMbrDeviceType) //not MBR
            {
                return CheckRFCaseChannelCount();
            }

            return CheckMBRCase();
        }

        /// <summary>
        /// Both conditions must hold: CheckSourceIn must report a source, and MbrManager must
        /// report the device's ETvSource, cast to SourceType, as available.
        /// </summary>
        private bool CheckMBRCase() {
            bool isSourceExist = CommonFunctions.Instance.CheckSourceIn();
            int mbrSource = DeviceInfo.Instance.ETvSource;
            bool isHDMIAvailable = Singleton<MbrManager>.GetInstance().IsAvailable((Tizen.TV.Service.CoBA.Common.SourceType)mbrSource);
            if(!isHDMIAvailable || !isSourceExist) {
                FSLogger.InfoC("[CBHome] MBR Case LIVETV Contnets skip !! isHDMIAvailable = %s" + 1 + " isSourceExist = %s" + 2, s1: isHDMIAvailable? "TRUE": "FALSE", s2: isSourceExist? "TRUE": "FALSE");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Content validity is checked first and the device TV Plus setting second. Either one
        /// failing skips the item.
        /// </summary>
        private bool CheckAvailableTVPlusChannel(string providerId, string serviceId, bool isTVPlusEnabled) {
            bool isValidTVPlusContents = Utility.Instance.IsValidTVPlusContents(providerId, serviceId);
            if(!isValidTVPlusContents) {
                FSLogger.InfoC("[CBHome] IsValidTVPlusContents ? Invalid contents = ");
                return false;
            }
            if(!isTVPlusEnabled) {
                FSLogger.InfoC("[CBHome] isTVPlusEnabled ? Invalid contents = ");
                return false;
            }
            return true;
        }

        /// <summary>
        /// linkType "Tune" means LIVETV and "CH" means TVPLUS. OTT and LIVEOTT tiles save only
        /// their current icon and type as lock defaults, and SetLockState runs for them too.
        /// </summary>
        private void MakeLockDataForEden(TileBase newTile, CBColleciton itemsData, int tileIndex, string action_play_url, string providerType) {
            if(newTile.Data.content_detail.linkType == "Tune") {
                UpdateOnnowLock(newTile);
            }else if(newTile.Data.content_detail.linkType == "CH") {
                UpdateTVPlusLock(newTile, itemsData, tileIndex, action_play_url, providerType);
            }else if(newTile.Data.content_detail.linkType == "Detail" || newTile.Data.content_detail.linkType == "DirectDeeplink") {
                newTile.Data.additionalDataForLock.default_focused_icon = newTile.Data.focused_icon;
                newTile.Data.additionalDataForLock.default_type = newTile.Data.type;
            }
            SetLockState(newTile.Data);
        }

        /// <summary>
        /// Locked tiles show the saved default icon with the lock svg size, and is_lock is set only
        /// in ONNOW. Unlocked tiles also get their saved default type back and a zero svg size.
        /// Every tile reaching this has one of the four link types, since unknown providers were
        /// dropped for having no payload.
        /// </summary>
        private void SetLockState(TileBase.TileData tileData) {
            if(ParentLockWrapper.Instance.CheckLock(tileData.content_detail.parental_rating)) {
                tileData.focused_icon = tileData.additionalDataForLock.default_focused_icon;
                tileData.extension.svg_width = tileData.additionalDataForLock.lock_svg_width;
                tileData.extension.svg_height = tileData.additionalDataForLock.lock_svg_height;
                if(GroupID == CommonDefines.GROUP_ID_ONNOW) {
                    tileData.extension.is_lock = true;
                }
            }else {
                tileData.focused_icon = tileData.additionalDataForLock.default_focused_icon;
                tileData.extension.svg_width = 0;
                tileData.extension.svg_height = 0;
                tileData.type = tileData.additionalDataForLock.default_type;
                tileData.extension.is_lock = false;
                if(GroupID == CommonDefines.GROUP_ID_ONNOW) {
                    tileData.extension.is_lock = false;
                }
            }
        }
        /// <summary>
        /// Maps the provider type to the tile's link type, ignoring case: OTT to Detail, LIVEOTT to
        /// DirectDeeplink, LIVETV to Tune, TVPLUS to CH. Any other type gives an empty string.
        /// </summary>
        private string MakeLinkType(string type, string providerType) {
            string ret = string.Empty;
            if(providerType.Equals(OTT, StringComparison.OrdinalIgnoreCase)) {
                ret = "Detail";
            }else if(providerType.Equals(LIVEOTT, StringComparison.OrdinalIgnoreCase)) {
                ret = "DirectDeeplink";
            }else if(providerType.Equals(LIVETV, StringComparison.OrdinalIgnoreCase)) {
                ret = "Tune";
            }else if(providerType.Equals(TVPLUS, StringComparison.OrdinalIgnoreCase)) {
                ret = "CH";
            }
            return ret;
        }

        /// <summary>
        /// Chooses the payload builder by provider type, ignoring case. chnum is empty unless the
        /// LIVETV builder fills it.
        /// </summary>
        private string MakePayload(string providerType, CBModel model, out string chnum) {
            string payload = string.Empty;
            chnum = string.Empty;
            if(providerType.Equals(TVPLUS, StringComparison.OrdinalIgnoreCase)) {
                payload = MakeTVPlusPayload(model);
            }else if(providerType.Equals(LIVETV, StringComparison.OrdinalIgnoreCase)) {
                payload = MakeOnnowPayload(model, out chnum);
            }else if(providerType.Equals(LIVEOTT, StringComparison.OrdinalIgnoreCase)) {
                payload = MakeLiveOTTPayload(model);
            }else if(providerType.Equals(OTT, StringComparison.OrdinalIgnoreCase)) {
                payload = MakeOTTPayload(model);
            }else {
                FSLogger.ErrorC("[CBHome] type error !!!");
            }
            FSLogger.InfoC("[CBHome] action_play_url = %s" + 1, s1: payload);
            return payload;
        }

        /// <summary>
        /// A mapping such as "1001_12" gives the payload "1001" and sets tvplusChannelNumber to
        /// "12". With no mapping, or an empty first part, the service id comes from TuneWrapper and
        /// is turned into a string.
        /// </summary>
        private string MakeTVPlusPayload(CBModel itemModel) {
            string result;
            var serviceIdKeyInMap = itemModel.Service_id;
            var providerIdKeyInMap = itemModel.Provider_id;
            var mapValue = Utility.Instance.GetTCServiceIdInTVPlusDictionary(serviceIdKeyInMap, providerIdKeyInMap);
            string mapValueServiceId = string.Empty;
            if(!string.IsNullOrEmpty(mapValue)) {
                if (mapValue.Split('_').Length >= 1)
                {
                    mapValueServiceId = mapValue.Split('_')[0];
                }
                if (mapValue.Split('_').Length >= 2)
                {
                    tvplusChannelNumber = mapValue.Split('_')[1];
                }
                if(string.IsNullOrEmpty(mapValueServiceId)) {
                    result = TuneWrapper.Instance.GetServiceIDForTVPLUS(itemModel.Service_id, itemModel.Provider_id).ToString();
                }
                else {
                    result = mapValueServiceId;
                }
            }else {
                result = TuneWrapper.Instance.GetServiceIDForTVPLUS(itemModel.Service_id, itemModel.Provider_id).ToString();
            }
            return result;
        }

        /// <summary>
        /// A virtual channel number is used only when the country uses channel lists or the device
        /// type is "X". Otherwise an empty number goes to MakeActionUrl along with the source id.
        /// </summary>
        private string MakeOnnowPayload(CBModel itemModel, out string chnum) {
            string channelNum = string.Empty;
            string deviceType = DeviceInfo.Instance.DeviceType;

            if(Utility.IsCountryUsingListofChannels() || deviceType == "X"){
                FSLogger.InfoC("[CBHome] Country is US or  deviceType is X.");
                channelNum = itemModel.Virtual_channel;
                FSLogger.InfoC("[CBHome] channelNum = %s" + 1, s1: channelNum);
            }
            chnum = channelNum;
            TuneMgr.TUNE_TYPE tuneType = TuneMgr.Instance.GetTuneType();
            return TuneMgr.Instance.MakeActionUrl(tuneType, chnum, itemModel.Source_id);
        }

        /// <summary>
        /// The deeplink id is used as is, so an empty id makes ParseData drop the tile.
        /// </summary>
        private string MakeLiveOTTPayload(CBModel itemModel) {
            return itemModel.DeeplinkID;
        }

        /// <summary>
        /// Builds a detail deeplink as a JSON string. The same values dictionary sits under both
        /// Value and PAYLOAD. row_identifier and PM_ID are read from the row, so ParseData must
        /// have set them first, which it does before the tile loop.
        /// </summary>
        private string MakeOTTPayload(CBModel itemModel) {
            Dictionary<string, object> deeplinkValue = new Dictionary<string, object>();
            deeplinkValue["type"] = "detail";
            deeplinkValue["program_id"] = itemModel.Program_id;
            deeplinkValue["layout_id"] = "";
            deeplinkValue["rel_id"] = "";
            deeplinkValue["group_type"] = "";
            deeplinkValue["group_id"] = "";
            deeplinkValue["row_identifier"] = Data.row_identifier;
            deeplinkValue["last_focus"] = "d/dhcategory.layer.tile@" + PM_ID;

            Dictionary<string, object> jobj = new Dictionary<string, object>
            {
                ["DeepLink_Type"] = "Detail",
                ["callerid"] = "com.quavilor.tv.ContentsBrowser",
                ["content_rating"] = itemModel.Parental_rating,
                ["Value"] = new Dictionary<string, object> { ["values"] = deeplinkValue },
                ["PAYLOAD"] = new Dictionary<string, object> { ["values"] = deeplinkValue },
                ["last_focus_info"] = "d/dhcategory.layer.tile@" + PM_ID,
                ["isLock"] = "true"
            };
            return jobj.ToJsonString();
        }

        /// <summary>
        /// Used for link type CH. It saves the current type as the unlocked default before any
        /// change, and it stores the same payload as both the lock and unlock URL.
        /// </summary>
        private void UpdateTVPlusLock(TileBase newTile, CBColleciton itemCollection, int tileIndex, string action_play_url, string providerType) {
            newTile.Data.additionalDataForLock.default_type = newTile.Data.type;
            newTile.Data.additionalDataForLock.lock_action_play_url = action_play_url;
            newTile.Data.additionalDataForLock.unlock_action_play_url = action_play_url;

            newTile.Data.action_play_url = action_play_url;
            if(providerType == LIVETV) {
                TuneMgr.TUNE_TYPE tuneType = TuneMgr.Instance.GetTuneType();
                newTile.Data.action_type = TuneMgr.Instance.GetRequestType(tuneType);
                newTile.Data.source = TuneMgr.Instance.GetSourceID(tuneType);
            } else if(GroupID == CommonDefines.GROUP_ID_ONNOW && providerType == TVPLUS) {
                newTile.Data.action_type = "TUNER_REQUEST";
            } else if(providerType == TVPLUS) {
                newTile.Data.action_type = "TVPLUS_TUNE";
                newTile.Data.type = CommonDefines.TILE_TYPE_LIVE_CONTENT;

            }
            FSLogger.InfoC("[CBHome] action_type = %s" + 1, s1: newTile.Data.action_type);
            // The icon is saved as the lock default after the type and action handling, and
            // SetLockState restores it in both its branches.
            newTile.Data.additionalDataForLock.default_focused_icon = newTile.Data.focused_icon;

            newTile.Data.CalculateAspectRatio();
        }

        /// <summary>
        /// Used for link type Tune. It saves the current icon and type so SetLockState can restore
        /// them, then computes the aspect ratio.
        /// </summary>
        private void UpdateOnnowLock(TileBase newTile) {
            newTile.Data.additionalDataForLock.default_focused_icon = newTile.Data.focused_icon;
            newTile.Data.additionalDataForLock.default_type = newTile.Data.type;

            newTile.Data.CalculateAspectRatio();
        }

        // This is for OTT home, when row has ott and liveott, removing tvplus part from liveott
        public bool RemoveTVPlusResultInLIVEOTTRow() {
            bool isRemovedItem = false;
            foreach (TileBase item in SectionList[0].TileList)
            {
                var provider_id = item.Data.content_detail.provider_id;
                var service_id = item.Data.content_detail.service_id;
                if (!string.IsNullOrEmpty(provider_id) && !string.IsNullOrEmpty(service_id)
                    && !Utility.Instance.IsValidTVPlusContents(provider_id, service_id))
                {
                    SectionList[0].TileList.Remove(item);
                    isRemovedItem = true;
                    FSLogger.InfoC("[CBHome] Removed TVPlus Item : %s" + 1 + " | ProviderId : %s" + 2 + " | ServiceId : %s" + 3, s1: item.Data.title, s2: provider_id, s3: service_id);
                    // Stops right after one removal, so at most one tile goes per call. Continuing
                    // a foreach over a List after Remove would throw.
                    break;
                }
            }
            // The row is pushed to PM again only when a tile was actually removed. The return
            // value tells the caller whether that happened.
            if(isRemovedItem) {
                FSLogger.InfoC("[CBHome] Call SetDataToPM");
                SetDataToPM();
            }
            return isRemovedItem;
        }
    }
}
