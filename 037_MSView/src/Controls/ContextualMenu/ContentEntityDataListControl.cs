/*
 * Builds the list of content entries a contextual menu offers for the focused screen of a
 * multiview layout, and answers related queries for that menu. Callers must set the layout state,
 * focused screen and list manager through the three setters first, because the screen loops and
 * item fetch read them directly. GetEntityDataList rebuilds the locked-app ids, fetches either the
 * graphic or the mvcontents item list, and runs one of three per-model filters. Each filter relies
 * on IsContentShouldShow, which checks the item against every occupied screen using source or app
 * rules. Locked apps are removed last, and a tooltip flag set during filtering is read back
 * through CheckIfContainTooltipCase.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Android.Utils;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

using MVScreenPosition = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;
using EntityData = MSView.Models.CoBAComponent.EntityData;
using MVState = MSView.Models.Layout.MVState;
using MSView.Common;
using MSView.Controls.Common;
using MSView.Controls.Screen;
using MSView.Controls.VirtualScreen;
using MSView.Controls.Sound;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ScreenModel = MSView.Models.Screen.Screen;
using MSView.Views.MVLayout;

namespace MSView.Controls.ContextualMenu
{
    /// <summary>
    /// Single shared instance whose state persists between menu builds, so each GetEntityDataList
    /// call reads whatever screen, state and manager were last set.
    /// </summary>
    class ContentEntityDataListControl : Singleton<ContentEntityDataListControl>
    {
        /// <summary>
        /// Focused screen whose menu is being built; the filters compare it against each checked
        /// zone and pass it to resource, HDMI and sound checks.
        /// </summary>
        private MVScreenPosition currentScreen;
        /// <summary>
        /// Layout state; its GetScreenCount bounds every loop over screens in this class.
        /// </summary>
        private MVState currentState;
        /// <summary>
        /// Supplies the raw item lists by list name; must be set before GetEntityDataList is
        /// called.
        /// </summary>
        private ContentEntityDataListManager contentDataListManager;
        /// <summary>
        /// Raw items from the latest fetch; GetItemList's out parameter replaces this list object
        /// on every GetEntityDataList call.
        /// </summary>
        private List<EntityData> currentEntityDataList = new List<EntityData>();

        /// <summary>
        /// Store ids of apps running on screens whose content type is LockedApp, rebuilt at the
        /// start of each GetEntityDataList.
        /// </summary>
        private List<string> lockedAppStoreIdList = new List<string>();

        /// <summary>
        /// Becomes true once any processed item has a class id in ToolTipCaseClassIdList; reset at
        /// the start of each GetEntityDataList.
        /// </summary>
        private bool tooltipCase = false;

        public void UpdateCurrentState(MVState currentState)
        {
            this.currentState = currentState;
        }

        public void UpdateCurrentScreen(MVScreenPosition currentScreen)
        {
            this.currentScreen = currentScreen;
        }

        public void SetContentDataListManager(ContentEntityDataListManager contentDataListManager)
        {
            this.contentDataListManager = contentDataListManager;
        }

        private void MakeLockedAppList()
        {
            lockedAppStoreIdList.Clear();
            // The loop compares the enum's integer value with the screen count. The && order means
            // locked-app information is only requested for screens whose content type is
            // LockedApp, and appInformation is only read when both calls return true.
            for (MVScreenPosition screen = MVScreenPosition.SCREEN_1; (int)screen <= currentState.GetScreenCount(); screen++)
            {
                if (IsLockedApp(screen) == true &&
                    Singleton<ScreenListManager>.GetInstance().GetLockedAppInformation(screen, out Models.AppInfo.AppInformation appInformation) == true)
                {
                    lockedAppStoreIdList.Add(appInformation.StoreId);
                }
            }
            lockedAppStoreIdList.ForEach((storeId) => FSLogger.Error("locked app list : " + storeId));
        }
            
        /// <summary>
        /// For each locked store id, removes only the first item whose InstanceID matches. Example:
        /// items [A, B, A] with locked [A] become [B, A].
        /// </summary>
        private void FilterLockedAppList(ref List<Models.CoBAComponent.EntityData> dataList)
        {
            foreach (var storeId in lockedAppStoreIdList)
            {
                int dataIndex = dataList.FindIndex((data) => data.Entity.InstanceID == storeId);
                if (dataIndex != -1)
                {
                    FSLogger.Error("remove " + storeId);
                    dataList.RemoveAt(dataIndex);
                }
            }
        }

        private bool IsLockedApp(MVScreenPosition screen)
        {
            return Singleton<ScreenManager>.GetInstance().GetContentType(screen) == ScreenModel.ScreenContentType.LockedApp;
        }
        /// <summary>
        /// Order matters here: the locked-app list must exist before the final filter, and
        /// tooltipCase must be cleared before the per-model filters set it again.
        /// </summary>
        public List<EntityData> GetEntityDataList()
        {
            MakeLockedAppList();
            currentEntityDataList.Clear();
            tooltipCase = false;
            List<EntityData> dataList = new List<EntityData>();

            // Takes the graphic list only when the graphic-only condition holds and the focused
            // screen's top app id is in the graphic app list. Otherwise it takes the mvcontents
            // list.
            if(CheckIfNeedToCheckOnlyGraphicAppAvailable() == true &&
                Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList().Contains(Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.AppID))
            {
                contentDataListManager.GetItemList("graphic", out currentEntityDataList);
                FSLogger.Error(string.Format("{0}", currentEntityDataList.Count));
            }
            else
            {
                contentDataListManager.GetItemList("s/mvcontents@Left", out currentEntityDataList);
            }

            // A two-view model picks the left or right filter by whether the focused screen is
            // SCREEN_1. Any other view count uses the five-view filter.
            if (CommonConfig.NumOfViews == 2)
            {
                if (currentScreen == MVScreenPosition.SCREEN_1)
                {
                    CheckTwoViewModelLeftScreen(out dataList);
                } else
                {
                    CheckTwoViewModelRightScreen(out dataList);
                }
            }
            else
            {
                CheckFiveViewModelScreen(out dataList);
            }

            // Runs after whichever filter was chosen, so locked apps are removed on all three
            // paths.
            FilterLockedAppList(ref dataList);

            return dataList;
        }
        /// <summary>
        /// True when the state has exactly 5 screens or the focus is on SCREEN_5. For example, a
        /// 3-screen state focused on SCREEN_2 gives false.
        /// </summary>
        private bool CheckIfNeedToCheckOnlyGraphicAppAvailable()
        {
            if(currentState.GetScreenCount() == 5)
            {
                return true;
            }

            if(currentScreen == MVScreenPosition.SCREEN_5)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps items that are visible and pass IsContentShouldShow. Source-layer items are always
        /// kept. Other items must also pass the launch-resource check, and are then kept only if
        /// they are app tiles (unless apps are limited to NONE or RIGHT) or mobile or USB camera
        /// tiles.
        /// </summary>
        private void CheckTwoViewModelLeftScreen(out List<EntityData> dataList)
        {
            dataList = new List<EntityData>();
            foreach (var eachData in currentEntityDataList)
            {
                if (eachData.Entity.Visible == false || IsContentShouldShow(eachData) == false)
                {
                    continue;
                }
                else
                {
                    if (IsSourceLayer(eachData))
                    {
                        dataList.Add(eachData);
                    }
                    else
                    {
                        if (IsAppShouldShowComparingResource(eachData) == false)
                        {
                            continue;
                        }

                        if (eachData.Entity.ClassID == "s/mvcontentsapp.tile")
                        {
                            if (CommonConfig.AppsSupportPosition == MVConfig.AppsSupportPosition.NONE ||
                                CommonConfig.AppsSupportPosition == MVConfig.AppsSupportPosition.RIGHT)
                            {
                                continue;
                            }
                            dataList.Add(eachData);
                        }
                        else if (eachData.Entity.ClassID == "s/mvmobile.tile" ||
                            (eachData.Entity.ClassID == "s/usbcam.tile"))
                        {
                            dataList.Add(eachData);
                        }
                    }

                    // Reached for kept items and for non-source items of other class ids that were
                    // not added. Items dropped by continue never update the tooltip flag.
                    UpdateToolTipStatus(eachData.Entity.ClassID);
                }
            }
        }

        /// <summary>
        /// Mirrors the left filter. Source layers are dropped when apps are limited to NONE or
        /// LEFT, except the USB camera source. App tiles are dropped under the same limits. Any
        /// other non-source item that passes the resource check is kept.
        /// </summary>
        private void CheckTwoViewModelRightScreen(out List<EntityData> dataList)
        {
            dataList = new List<EntityData>();
            foreach (var eachData in currentEntityDataList)
            {
                if (eachData.Entity.Visible == false || IsContentShouldShow(eachData) == false)
                {
                    continue;
                }
                else
                {
                    if (IsSourceLayer(eachData))
                    {
                        if ((CommonConfig.AppsSupportPosition == MVConfig.AppsSupportPosition.NONE ||
                                CommonConfig.AppsSupportPosition == MVConfig.AppsSupportPosition.LEFT) && eachData.Entity.ClassID != "s/source.layer.usbcam")
                        {
                            continue;
                        }
                        dataList.Add(eachData);
                    }
                    else
                    {
                        if (IsAppShouldShowComparingResource(eachData) == false)
                        {
                            continue;
                        }

                        if (eachData.Entity.ClassID == "s/mvcontentsapp.tile")
                        {
                            if (CommonConfig.AppsSupportPosition == MVConfig.AppsSupportPosition.NONE ||
                                CommonConfig.AppsSupportPosition == MVConfig.AppsSupportPosition.LEFT)
                            {
                                continue;
                            }
                            dataList.Add(eachData);
                        }
                        else
                        {
                            dataList.Add(eachData);
                        }
                    }
                    UpdateToolTipStatus(eachData.Entity.ClassID);
                }
            }
        }

        private void CheckFiveViewModelScreen(out List<EntityData> dataList)
        {
            dataList = new List<EntityData>();

            // PBP status is refreshed once before the loop rather than for each item.
            if (Singleton<ContentMultiHDMIListControl>.GetInstance().IsDevicePBPSupport()) {
                Singleton<ContentMultiHDMIListControl>.GetInstance().UpdateCurrentPBPStatus();
            }
            foreach (var eachData in currentEntityDataList)
            {
                if (eachData.Entity.Visible == false || IsContentShouldShow(eachData) == false)
                {
                    continue;
                }
                else
                {
                    // If the graphic-only condition holds while the focused screen is empty and no
                    // graphic app is launched, only items under the graphic layer are kept. In
                    // that case continue also skips the tooltip update. In every other case, each
                    // item that passed the visibility checks is kept.
                    if (CheckIfNeedToCheckOnlyGraphicAppAvailable() == true)
                    {
                        if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(currentScreen) &&
                            Singleton<ScreenListManager>.GetInstance().CheckGraphicAppLaunched(currentState) == false)
                        {
                           if (eachData.Parent.Entity.ID == "s/mvcontents.layer@graphic")
                            {
                                dataList.Add(eachData);
                            }
                            continue;
                        }
                        dataList.Add(eachData);
                    }
                    else
                    {
                        dataList.Add(eachData);
                    }
                    UpdateToolTipStatus(eachData.Entity.ClassID);
                }
            }
        }

        /// <summary>
        /// Only meaningful after GetEntityDataList, since that call resets and recomputes the flag.
        /// </summary>
        public bool CheckIfContainTooltipCase()
        {
            return tooltipCase;
        }
        /// <summary>
        /// The flag is sticky within one build; once set, later items cannot clear it.
        /// </summary>
        private void UpdateToolTipStatus(string classId)
        {
            if (tooltipCase)
            {
                return;
            }

            if (ContextualMenuContentConstants.ToolTipCaseClassIdList.Contains(classId))
            {
                FSLogger.Error("tooltip case");
                tooltipCase = true;
            }
        }
        /// <summary>
        /// Source-ness is decided by the parent entity's class id, not the item's own.
        /// </summary>
        private bool IsSourceLayer(EntityData entityData)
        {
            return entityData.Parent.Entity.ClassID == "s/source.layer";
        }

        /// <summary>
        /// An item is shown only if it passes against every screen that is not skipped; a single
        /// failing zone hides it. Zones run from SCREEN_1 to SCREEN_1 plus count minus 1, so a
        /// count of 3 checks three zones. If every zone is skipped, the result is true.
        /// </summary>
        public bool IsContentShouldShow(EntityData entityData)
        {
            string zoneTopAppID = "";

            for (MVScreenPosition checkZone = MVScreenPosition.SCREEN_1; checkZone <= MVScreenPosition.SCREEN_1 + (currentState.GetScreenCount() - 1); checkZone++)
            {
                if (IsAvailableToSkipCheckTopApp(checkZone))
                {
                    continue;
                }

                zoneTopAppID = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(checkZone)?.CurTopApp.AppID;
                FSLogger.Error(string.Format("MVScreenPosition : {0}, ZoneTopAppID : {1}", currentScreen, zoneTopAppID));
                FSLogger.Error("Entity.InstanceID : " + entityData.Entity.InstanceID);
                FSLogger.Error("Entity.ClassID : " + entityData.Entity.ClassID);
                if (IsSourceLayer(entityData))
                {
                    if (IsSourceShouldShow(entityData, checkZone, zoneTopAppID) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    if (IsAppShouldShow(entityData, checkZone, zoneTopAppID) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Empty zones are skipped unless their content type is Mobile, so a mobile screen is still
        /// checked even when it reports empty.
        /// </summary>
        private bool IsAvailableToSkipCheckTopApp(MVScreenPosition zonePosition)
        {
            return Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(zonePosition) && Singleton<ScreenManager>.GetInstance().GetContentType(zonePosition) != ScreenModel.ScreenContentType.Mobile;
        }

        private bool IsSourceShouldShow(EntityData entityData, MVScreenPosition checkZone, string zoneTopAppID)
        {
            // Hides a source already shown in this zone. The part of InstanceID before the first
            // '/' is compared with the zone top app's SourceType, upper-cased with the invariant
            // culture. For example, "HDMI1/x" against "hdmi1" matches and returns false.
            if (entityData.Entity.InstanceID.Split('/')?[0] == Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(checkZone)?.CurTopApp.SourceType.ToUpper(CultureInfo.InvariantCulture))
            {
                return false;
            }

            switch (entityData.Entity.ClassID)
            {
                // When this zone runs the TV viewer, the TV source is offered only on that same
                // screen. In a two-view model it is never offered on SCREEN_2.
                case "s/source.layer.tv":
                   if (zoneTopAppID == "org.tizen.tv-viewer")
                    {
                        if(currentScreen != checkZone)
                        {
                            return false;
                        }
                    }
                    if (CommonConfig.NumOfViews == 2 && currentScreen == MVScreenPosition.SCREEN_2)
                    {
                        return false;
                    }
                    break;
                case "s/source.layer.usbcam":
                    if (zoneTopAppID == "com.quavilor.tv.UsbCameraApp")
                    {
                        return false;
                    }
                    break;
                // PBP support takes precedence and its answer decides this zone outright;
                // multi-HDMI support comes next. Either way, the TV-viewer rule below is not
                // reached.
                default:
                    if (Singleton<ContentMultiHDMIListControl>.GetInstance().IsDevicePBPSupport()) {
                        return Singleton<ContentMultiHDMIListControl>.GetInstance().IsPBPShouldShow(entityData, checkZone, currentScreen);
                    }

                    if (Singleton<ContentMultiHDMIListControl>.GetInstance().IsMultiHDMISupport()) {
                        return Singleton<ContentMultiHDMIListControl>.GetInstance().IsHDMISourceCanBeAdded(entityData, currentScreen);
                    }

                    // When the zone runs an app from TvViewerList, other sources are offered only
                    // on that zone's own screen. With TV/HDMI separation, a zone running
                    // org.tizen.tv-viewer itself imposes no limit. For example, a different viewer
                    // on another zone hides the source.
                    if (MVConfig.TvViewerList.Contains(zoneTopAppID))
                    {
                        if (CommonConfig.IsTvHdmiSeparationSupport)
                        {
                            if (zoneTopAppID != "org.tizen.tv-viewer" && currentScreen != checkZone)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (currentScreen != checkZone)
                            {
                                return false;
                            }
                        }
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Decides for a single zone. Returning true only ends this zone's check;
        /// IsContentShouldShow still checks the remaining zones.
        /// </summary>
        private bool IsAppShouldShow(EntityData entityData, MVScreenPosition checkZone, string zoneTopAppID)
        {
            string appId;
            string nativeId;
            JObject jObject;
            switch (entityData.Entity.ClassID)
            {
                case "s/mvcontentsapp.tile":
                    // App tiles carry their ids in UIJson under extension.nativeId and
                    // extension.appId; an absent key yields null through the ?. call.
                    jObject = JObject.Parse(entityData.Entity.CurrentElement?.UIJson);
                    nativeId = jObject["extension"]["nativeId"]?.ToString();
                    appId = jObject["extension"]["appId"]?.ToString();
                    FSLogger.Error("zoneTopAppID : " + zoneTopAppID + ", nativeIdId : " + nativeId + ", appId : " + appId);

                    // Multiview Android apps need the service-provider pass. If the zone also runs
                    // such an app, the tile is offered only on that same screen and only when it
                    // is a different app. A zone running a non-Android app allows it.
                    if (ConfigManager.IsMultiviewSupportAndroidApp(appId))
                    {
                        if (CommonConfig.IsAndroidServiceProviderPass == false)
                            return false;

                        if (ConfigManager.IsMultiviewSupportAndroidApp(zoneTopAppID))
                        {
                            if (currentScreen != checkZone)
                                return false;
                            if (zoneTopAppID == appId)
                                return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // When a graphic app is launched, graphic-layer tiles are allowed freely
                        // against zones not running a graphic app. Otherwise they are allowed only
                        // on the same screen and only for a different app. Other tiles are hidden
                        // when the zone's top app matches their native or app id.
                        if (Singleton<ScreenListManager>.GetInstance().CheckGraphicAppLaunched(currentState))
                        {
                            if (entityData.Parent.Entity.ID == "s/mvcontents.layer@graphic")
                            {
                                if (Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList().Contains(zoneTopAppID) == false)
                                    return true;
                                if (currentScreen != checkZone || zoneTopAppID == appId)
                                    return false;
                            }
                            else
                            {
                                if (zoneTopAppID == nativeId || zoneTopAppID == appId)
                                    return false;
                            }
                        }
                        else
                        {
                            if (zoneTopAppID == nativeId || zoneTopAppID == appId)
                                return false;
                        }
                    }
                    break;
                case "s/mvmobile.tile":
                    // Depends only on global state, not on checkZone, so the result is the same
                    // for every zone. The tile is hidden if any screen already holds mobile
                    // content or the focus is SCREEN_1 of a two-view model.
                    if (IsMobileScreenExist())
                    {
                        FSLogger.Error("There is other mobile screen. So don't show mobile content icon.");
                        return false;
                    }
                    if (CommonConfig.NumOfViews == 2 && currentScreen == MVScreenPosition.SCREEN_1)
                    {
                        FSLogger.Error("it's two view model and screen1. So don't show mobile content icon.");
                        return false;
                    }
                    break;
                // Only restricted when the zone runs the digital butler app. In that case the tile
                // is offered only on that screen, and hidden when the last-used IoT camera's
                // deviceID equals the item's InstanceID.
                case "d/smartthings.preview":
                    if (zoneTopAppID != "com.quavilor.tv.digitalbutler-app") {
                        return true;
                    }
                    if (currentScreen != checkZone) {
                        return false;
                    }

                    string lastIotCamData = Vconf.GetString("db/digitalbutler/iotcam/lastUsed");
                    FSLogger.Error("lastIotCamData: " + lastIotCamData);
                    try
                    {
                        MVLaunchIoTCamInfo iotCamInfo = JsonConvert.DeserializeObject<MVLaunchIoTCamInfo>(lastIotCamData);

                        if (iotCamInfo != null && iotCamInfo.deviceID == entityData.Entity.InstanceID)
                        {
                            return false;
                        }
                    } catch(Exception e)
                    {
                        FSLogger.Error("iotCamInfo is not exist: " + e.ToString() + ".");
                    }
                    break;
                case "s/usbcam.tile":
                    if (zoneTopAppID == "com.quavilor.tv.UsbCameraApp") {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// False whenever the focused screen is empty. True only on SCREEN_1 of a two-screen state,
        /// for the TV source or an app tile. This uses the state's screen count, not NumOfViews.
        /// </summary>
        public bool IsContentDataAdded(string classId)
        {
            FSLogger.Error("CheckEmptyZone");
            if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(currentScreen))
            {
                return false;
            }

            if (currentState.GetScreenCount() == 2 && currentScreen == MVScreenPosition.SCREEN_1)
            {
                if (classId == "s/source.layer.tv" || classId == "s/mvcontentsapp.tile")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts empty screens among the state's screens, using the same zone range as
        /// IsContentShouldShow.
        /// </summary>
        private int CheckEmptyZoneCount()
        {
            int emptyCount = 0;
            for (MVScreenPosition checkZone = MVScreenPosition.SCREEN_1; checkZone <= MVScreenPosition.SCREEN_1 + (currentState.GetScreenCount() - 1); checkZone++)
            {
                if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(checkZone))
                {
                    emptyCount++;
                }
            }

            return emptyCount;
        }

        public bool IsDualSoundAvailable()
        {
            return Singleton<SoundDistributionControl>.GetInstance().IsDualSoundAvailable();
        }

        public bool IsMixingMode()
        {
            return Singleton<SoundDistributionControl>.GetInstance().IsMixingMode();
        }

        public MVScreenPosition GetSoundDistributionPosition()
        {
            // Sound position is resolved for the focused screen.
            return Singleton<SoundDistributionControl>.GetInstance().GetSoundDistributionPosition(currentScreen);
        }

        public bool IsMobileScreen(MVScreenPosition screen)
        {
            return Singleton<ScreenManager>.GetInstance().GetContentType(screen) == ScreenModel.ScreenContentType.Mobile;
        }

        private bool IsMobileScreenExist()
        {
            // Stops at the first screen whose content type is Mobile; a count of 0 runs no
            // iterations and returns false.
            for (MVScreenPosition screen = MVScreenPosition.SCREEN_1; (int)screen <= currentState.GetScreenCount(); screen++)
            {
                if (IsMobileScreen(screen))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsMultiviewMixingModeOn()
        {
            return Singleton<SpeakerManager>.GetInstance().IsMultiviewMixingModeOn();
        }

        /// <summary>
        /// Returns null when extension has no appId key.
        /// </summary>
        private string GetAppIdFromEntityData(EntityData entityData)
        {
            var jObject = JObject.Parse(entityData.Entity.CurrentElement?.UIJson);
            return jObject["extension"]["appId"]?.ToString();
        }

        /// <summary>
        /// When the tile's JSON gives no appId, the id mapped from its class id in
        /// ClassIdToAppIdMap is used instead. ScreenResourceControl then decides whether that app
        /// can launch on the focused screen.
        /// </summary>
        private bool IsAppShouldShowComparingResource(EntityData entityData)
        {
            var appId = GetAppIdFromEntityData(entityData);
            if (string.IsNullOrEmpty(appId) && ContentEntityDataConstants.ClassIdToAppIdMap.TryGetValue(entityData.Entity.ClassID, out var matchingId))
                appId = matchingId;
            return Singleton<ScreenResourceControl>.GetInstance().IsAppCanBeLaunchedOnScreen(currentScreen, appId);
        }
    }
}
