/*
 * Builds the Continue Watching row for the home screen from the platform's continue-watching JSON,
 * which it reads itself rather than taking it from the caller. ParseData resets the row to one
 * section, then walks the payload entries alongside the models that CBColleciton parsed from it,
 * and keeps only entries for supported apps that have not expired and have an image and a title.
 * Each kept entry becomes a TileBase; MakeLockDataForEden and SetLockState then choose its launch
 * URL, app id and icon from the parental lock state. When the base class reports changed data, the
 * row is pushed to PM, and it is removed from PM if no tile survived.
 */
using ContentsBrowser.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.System;
using Tizen.TV.Service.Flux.SAF._22Y.CB;
using static Tizen.TV.Service.Flux.SAF._22Y.CB.SAF;
using Tizen.TV.Service.CoBA.Common;

using LitJson;
using CBTextResources;
using Tizen.TV.Logger;

namespace ContentsBrowser
{
    public class CWCategory : CategoryBase
    {
        /// <summary>
        /// Kept so each call can stamp it into row_identifier and the per-tile KPI data.
        /// </summary>
        string groupTag = "";
        /// <summary>
        /// The group id and type are fixed, so every instance maps to the same PM category id and
        /// only the tag varies.
        /// </summary>
        public CWCategory(string groupTag) : base(CommonDefines.GROUP_ID_CW, GROUP_TYPE.CONTINUEWATCHING, groupTag)
        {
            this.groupTag = groupTag;
        }

        public override bool ParseData(int categoryIndex, SafeJsonElement data = null)
        {
            try
            {
                FSLogger.InfoC("[CBHome] GroupID = %s1 GroupTag = %s2,categoryIndex = %d1", d1: categoryIndex, s1: this.GroupID, s2: groupTag);

                // Holds the parsed models, which the loop below reads by the same index i as the
                // raw payload entries.
                CBColleciton collection = new CBColleciton();
                JsonData extendPayload = SealWrapper.GetContinueWatchingData();
                bool resValidation = false; 
                if (extendPayload != null)
                {
                    FSLogger.InfoC("[CBHome] CWData is not null");
                    resValidation = extendPayload.IsArray;
                    FSLogger.InfoC("[CBHome] resValidation = %s1", s1: resValidation ? "TRUE" : "FALSE");
                    // Starts as an empty array, so the collection is still parsed when the payload
                    // exists but is not a JSON array.
                    SafeJsonElement collectionElem = SafeJsonElement.Parse("[]");
                    if (resValidation)
                    {
                        collectionElem = ContentsBrowser.Common.JsonMapper.ToObject(extendPayload.ToJson()); // the JSON text (the platform LitJson's ToString)
                    }
                    // Models are built from the caller's data plus the array, and Models[i] is
                    // later assumed to line up with extendPayload[i]; a shorter Models list
                    // throws, and the catch turns that into false.
                    collection.ParseData(data, collectionElem);                       
                }
                else
                {
                    FSLogger.InfoC("[CBHome] CWData is null");
                    // A string JsonData with empty text makes the emptiness check below skip the
                    // count, so ItemCount stays 0 and the method returns false.
                    extendPayload = "";
                }
                PM_ID = CommonDefines.PM_CATEGORY + "_" + GroupID;
                Data.title = CBTextResources.Resources.TV_SID_TVPLUS_CAJUN_CONTINUE_WATCHING?.ToString();
                ItemCount = 0;
                Data.group_type = GROUP_TYPE.CONTINUEWATCHING;
                if (!String.IsNullOrEmpty(extendPayload != null ? extendPayload.ToString() : null))
                {
                    // Caps the loop at MAX_ITEM_COUNT; for example, if the cap were 10, a 25-entry
                    // payload would still give ItemCount 10.
                    ItemCount = extendPayload.Count > CommonDefines.MAX_ITEM_COUNT ? CommonDefines.MAX_ITEM_COUNT : extendPayload.Count;
                }
                FSLogger.InfoC("[CBHome] itemCount = %d1",this.ItemCount);

                Data.row_identifier = groupTag;
                // One-based position among all categories; for example, categoryIndex 2 with
                // categoryCount 7 gives "(3/7)".
                Data.row_position = "("+(categoryIndex+1).ToString()+"/"+ViewModel.categoryCount+")";
                Data.extension.force_update = true;
                // The section is rebuilt on every call, so tiles from an earlier parse never carry
                // over.
                SectionList.Clear();
                SectionList.Add(new SectionBase());
                SectionList[0].Data.title = Data.title;
                SectionList[0].PM_ID = CommonDefines.PM_SECTION + "_"+GroupID+"_"+"0";
                // Both conditions are required: resValidation false means the payload is not an
                // array, and indexing it by i would not reach items.
                if (ItemCount > 0 & resValidation)
                {
                    FSLogger.InfoC("[CBHome] Set PM in");
                    int position = 0;

                    // Whole seconds since the Unix epoch, compared below against each item's
                    // Expiry.
                    int currentTime = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
                    FSLogger.InfoC("[CBHome] currentTime = %d1",currentTime);

                    int tvplusState = 0;
                    Vconf.GetInt("db/mw/number_of_virtualservices", out tvplusState);

                    for (int i = 0; i < ItemCount; i++)
                    {
                        if (!String.IsNullOrEmpty(extendPayload[i]?.ToString()))
                        {
                            bool isCWAppSupport = Utility.Instance.CheckCWValidByAppId(collection.Models[i].App_id);
                            FSLogger.ErrorC("[CBHome] AppID = %s1, bSupport = %s2", s1: collection.Models[i].App_id, s2: isCWAppSupport ? "TRUE" : "FALSE");
                            // The test flag overrides the per-app support check, so every app's
                            // items pass.
                            if (ContinueWatchingMgr.continueWatchingTestFlag)
                            {
                                FSLogger.ErrorC("Set ContinueWatchingFlag True !!!");
                                isCWAppSupport = true;
                            }

                            // Supported items are then dropped if they are TV Plus items while TV
                            // Plus is disabled, if they have expired, or if they have no image.
                            if (isCWAppSupport)
                            {
                                //Check only enabled tvplus app on feed
                                if (tvplusState == CommonDefines.VALUE_TVPLUS_DISABLED && collection.Models[i].App_id == CommonDefines.APP_ID_TVPLUS_DEEPLINKER)
                                {
                                    FSLogger.InfoC("[CBHome] tvplus item, but tvplus disable.");
                                    continue;
                                }

                                if (!String.IsNullOrEmpty(collection.Models[i].Expiry))
                                {
                                    // Expiry must be a number in invariant format; text that does
                                    // not parse throws, and the whole row fails through the catch.
                                    double endTime = Double.Parse(collection.Models[i].Expiry.ToString(), CultureInfo.InvariantCulture);
                                    FSLogger.InfoC("[CBHome] endTime = %f1", f1: endTime);
                                    if (endTime < currentTime)
                                    {
                                        FSLogger.InfoC("[CBHome] expired !!");
                                        continue; // Don't show expired items.
                                    }
                                }
                                // Items without an image are logged and skipped, so they produce
                                // no tile.
                                if (String.IsNullOrEmpty(collection.Models[i].Image_url))
                                {
                                    FSLogger.InfoC("[CBHome] image url is null!");
                                }
                                else
                                {
                                    TileBase cw_extendedTile = new TileBase();
                                    cw_extendedTile.Data.type = CommonDefines.TILE_TYPE_CONTINUE_WATCHING;
                                    cw_extendedTile.SetTilePMID(this.GroupID, position.ToString(), i.ToString(), collection.Models[i].Content_id, DeviceInfo.Instance.LineupID);
                                    cw_extendedTile.Data.content_detail.content_title = collection.Models[i].Content_title;
                                    cw_extendedTile.Data.extension.duration = collection.Models[i].Duration;
                                    cw_extendedTile.Data.extension.playback = collection.Models[i].Playback;
                                    // A 16:9 ratio for the tile image.
                                    cw_extendedTile.Data.image_width = 16;
                                    cw_extendedTile.Data.image_height = 9;
                                    cw_extendedTile.Data.focused_icon = collection.Models[i].Image_url;
                                    cw_extendedTile.Data.action_play_url = collection.Models[i].Payload;
                                    // Uses the raw index i and the pre-filter count, so with
                                    // skipped items positions can read "(1/5)", "(3/5)".
                                    string tile_position = "(" + (i+1).ToString() + "/" + ItemCount.ToString() + ")";
                                    string row_position = "(" + (categoryIndex + 1).ToString() + "/" + ViewModel.categoryCount + ")";
                                    cw_extendedTile.Data.ParseTileKPIData(Data.title,GroupID,groupTag,tile_position,row_position,collection.Models[i].Track_id,"","");
                                    cw_extendedTile.Data.content_detail.program_title = collection.Models[i].Content_title;
                                    cw_extendedTile.Data.content_detail.program_id = collection.Models[i].App_id;
                                    cw_extendedTile.Data.content_detail.hdr = collection.Models[i].Quality;
                                    // A release value of "0" means no year, and the year is sent
                                    // as null.
                                    cw_extendedTile.Data.content_detail.year = (collection.Models[i].Release.Equals("0")) ? null : collection.Models[i].Release;
                                    cw_extendedTile.Data.content_detail.logo_icon_list.Add(collection.Models[i].App_icon);
                                    cw_extendedTile.Data.age = collection.Models[i].Rate;
                                    cw_extendedTile.Data.content_detail.parental_rating = collection.Models[i].Rate;
                                    // Tiles still using the default image are shown as image-title
                                    // previews instead of continue-watching tiles.
                                    if(cw_extendedTile.Data.focused_icon.Contains(CommonDefines.DEFAULT_IMAGE_FLAG))
                                    {
                                        cw_extendedTile.Data.type = CommonDefines.TILE_TYPE_IMAGE_TITLE_PREVIEW;
                                        cw_extendedTile.Data.extension.title_display_mode = CommonDefines.TILE_TYPE_DISPLAY_MODE_UNFOCUSED;
                                    }
                                    // SetLockState runs inside this call and overwrites
                                    // action_play_url, focused_icon and extra_app_id, so the
                                    // values assigned above are replaced and the log lines below
                                    // show the final ones.
                                    MakeLockDataForEden(cw_extendedTile, collection, i);
                                    FSLogger.InfoC("[CBHome] duration = %d1",cw_extendedTile.Data.extension.duration);
                                    FSLogger.InfoC("[CBHome] playback = %d1",cw_extendedTile.Data.extension.playback);
                                    FSLogger.InfoC("[CBHome] action_play_url = %s1", s1: cw_extendedTile.Data.action_play_url);
                                    // A tile without a title is built but dropped here.
                                    if (!String.IsNullOrEmpty(cw_extendedTile.Data.content_detail.content_title))
                                    {
                                        SectionList[0].TileList.Add(cw_extendedTile);
                                    }

                                }
                            }
                        }
                    }
                    // ItemCount now counts the tiles actually kept, not the payload entries.
                    ItemCount = SectionList[0].TileList.Count;
                    FSLogger.InfoC("[CBHome] check done, this.ItemCount = %d1",ItemCount);
                    // PM is updated only when the base class reports a change, so reparsing
                    // identical data sends nothing.
                    if (CheckDataChanged())
                    {
                        FSLogger.InfoC("[CBHome] Data changed for %s1, title = %s2", s1: PM_ID, s2: Data.title);
                        SetDataToPM();

                        var categoryID1 = CommonDefines.PM_CATEGORY + "_" + GroupID;
                        // If every item was filtered out, the category is removed from PM and
                        // listeners are notified, which hides the row.
                        if (IsCWDataEmpty())
                        {
                            FSLogger.ErrorC("[CBHome]IsCWDataEmpty = true.");
                            PMWrapper.Instance.Remove(categoryID1, true);
                            PMWrapper.Instance.Notify(categoryID1);
                        }
                        else
                        {
                            FSLogger.ErrorC("[CBHome] IsCWDataEmpty = false.");
                        }

                        FSLogger.ErrorC("[CBHome] [%s1]", s1: "3.23.05121");
                    }
                }
                else
                {
                    // Reached when nothing was counted or the payload was not an array; the
                    // section list has already been reset to one empty section.
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] error message is %s1", s1: e.Message);
                return false;
            }
            // Returns true even when no tile survived filtering, as long as items were counted and
            // no exception occurred.
            return true;
        }

        /// <summary>
        /// True when there is no section or the first section holds no tiles; only section 0 is
        /// checked.
        /// </summary>
        public bool IsCWDataEmpty()
        {
            if(SectionList.Count > 0 && SectionList[0].TileList.Count > 0)
            {
                FSLogger.ErrorC("[CBHome] TileList.Count= %d1", SectionList[0].TileList.Count);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every tile gets the extra-app-launch action. A rating that CheckLock reports as locked
        /// takes the lock URL, app id and svg size; otherwise the unlock values are used and the
        /// svg size is zeroed. Both branches use the default focused icon.
        /// </summary>
        private void SetLockState(TileBase.TileData tileData)
        {
            FSLogger.InfoC("[CBHome]");

            tileData.action_type = CommonDefines.ACTION_TYPE_EXTRA_APP_LAUNCH;
            if(ParentLockWrapper.Instance.CheckLock(tileData.content_detail.parental_rating))
            {
                tileData.action_play_url = tileData.additionalDataForLock.lock_action_play_url;
                tileData.focused_icon = tileData.additionalDataForLock.default_focused_icon;
                tileData.extra_app_id = tileData.additionalDataForLock.lock_extra_app_id;
                tileData.extension.svg_height = tileData.additionalDataForLock.lock_svg_height;
                tileData.extension.svg_width = tileData.additionalDataForLock.lock_svg_width;
            }
            else
            {
                tileData.action_play_url = tileData.additionalDataForLock.unlock_action_play_url;
                tileData.extra_app_id = tileData.additionalDataForLock.unlock_extra_app_id;
                tileData.focused_icon = tileData.additionalDataForLock.default_focused_icon;
                tileData.extension.svg_width = 0;
                tileData.extension.svg_height = 0;
            }
        }

        /// <summary>
        /// Lock and unlock URLs and app ids come from the same model fields, so the two lock states
        /// differ here only in svg size. The lock data must be filled in before SetLockState reads
        /// it.
        /// </summary>
        private void MakeLockDataForEden(TileBase newTile, CBColleciton collection, int tileIndex)
        {
            newTile.Data.additionalDataForLock.unlock_action_play_url = collection.Models[tileIndex].Payload?.ToString();
            newTile.Data.additionalDataForLock.unlock_extra_app_id = collection.Models[tileIndex].App_id;
            newTile.Data.additionalDataForLock.lock_action_play_url = collection.Models[tileIndex].Payload?.ToString();
            newTile.Data.additionalDataForLock.lock_extra_app_id = collection.Models[tileIndex].App_id;
            newTile.Data.additionalDataForLock.default_focused_icon = collection.Models[tileIndex].Image_url;
            newTile.Data.CalculateAspectRatio();
            SetLockState(newTile.Data);
        }
    }
}
