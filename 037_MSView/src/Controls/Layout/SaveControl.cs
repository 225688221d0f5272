/*
 * Captures the multiview screen arrangement on show as a saved-composition record and manages the
 * stored list of compositions through the shared SaveDataManager. MakeCurrentMMOSaveData walks the
 * screens of the chosen state and builds one item per savable screen. It also builds a string with
 * one orientation letter per kept screen, then derives the style, layout id and rotation layout id
 * from the state and that string. SaveRecentComposition and SaveLastComposition both capture
 * through it and differ only in whether empty screens are excluded and which save call gets the
 * record. Initialize loads the file and subscribes so the in-memory list reloads on every file
 * change, and Terminate unsubscribes. The KPI status field records how far the last capture got.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.Common;
using MSView.Controls.KPI;
using static MSView.Controls.KPI.KPIData;
using MSView.Controls.MVLayout;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Controls.SourceInfo;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Models.AppInfo;
using MSView.Models.MVLayout;
using MSView.Models.Screen;
using MSView.Models.VirtualScreeen.VSInfo;
using MSView.TextResource;
using MSView.Views.PopupState;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using MSView.Models.Layout;

namespace MSView.Controls.Layout
{
    internal class SaveControl : Singleton<SaveControl>
    {
        /// <summary>
        /// Starts at NOT_SAVE. MakeCurrentMMOSaveData sets it to COMPOSITION_NOT_COMPLETE once it
        /// has picked the state to save, and to SAVE only when the capture succeeds. A capture that
        /// fails after that point leaves it at COMPOSITION_NOT_COMPLETE. GetKPISaveStatusType
        /// reports the value as it stands.
        /// </summary>
        KPISaveStatusType KPISaveStatusType = KPISaveStatusType.NOT_SAVE;

        public SaveControl()
        {
        }
        
        /// <summary>
        /// Loads the stored data once before subscribing, so the list is filled even if no change
        /// event ever arrives. Calling this twice adds the handler twice, and a single Terminate
        /// removes only one of them.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Error("Initialize");
            SaveDataManager.GetInstance().LoadFromFile();
            SaveDataManager.GetInstance().OnFileChanged += OnSaveFileChanged;            
        }

        public void Terminate()
        {
            FSLogger.Error("Terminate");
            SaveDataManager.GetInstance().OnFileChanged -= OnSaveFileChanged;            
        }

        /// <summary>
        /// Every file change triggers a full reload. The event arguments are not read.
        /// </summary>
        private void OnSaveFileChanged(FileSystemEventArgs e)
        {
            FSLogger.Error("OnSaveFileChanged");
            SaveDataManager.GetInstance().LoadFromFile();            
        }

        /// <summary>
        /// Callers never get null. When the manager has no list, a reload is started and a new
        /// empty list is returned, so the reloaded data is only seen on the next call.
        /// </summary>
        public List<MMOSaveData> GetSavedList()
        {
            List<MMOSaveData> savedDataList = SaveDataManager.GetInstance().GetSaveList();
            if (savedDataList != null)
            {
                FSLogger.Error(string.Format("SaveDataManager.GetInstance().GetSaveList() {0}", savedDataList.Count));
                return savedDataList;
            }
            else
            {
                FSLogger.Error("SaveDataManager.GetInstance().GetSaveList() fail!!!!!");
                SaveDataManager.GetInstance().LoadFromFile();
                return new List<MMOSaveData>();
            }
        }

        /// <summary>
        /// Duplicates are judged only by GetHashCode, so how MMOSaveData computes its hash decides
        /// what counts as the same composition. An empty saved list gives true, and the first
        /// matching hash gives false.
        /// </summary>
        private bool IsNewComposition(MMOSaveData newdata)
        {
            List<MMOSaveData> saveList = GetSavedList();
            if (saveList == null)
            {
                FSLogger.Error("SaveData is null.");
                return false;
            }

            var tmpNewDataHash = newdata.GetHashCode();
            FSLogger.Error(string.Format("Item Compare : newdataHash : {0}", tmpNewDataHash));
            foreach (var savedata in saveList)
            {
                var oldDataHash = savedata.GetHashCode();
                FSLogger.Error(string.Format("Item Compare : oldDataHash : {0}", oldDataHash));
                if (oldDataHash == tmpNewDataHash)
                {
                    newdata = null;
                    FSLogger.Error("Already exist Composition!!!!!!!");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the record for the state on show and returns false with no usable record when it
        /// cannot. With exceptEmptyScreen true, screens that yield no item add no letter, so the
        /// letter string has as many letters as there are items. With false, every screen adds
        /// exactly one letter, so its length equals the screen count. The order of the final steps
        /// matters: LayoutId is read by GetRotationLayoutId, whose result GetRotationStyle then
        /// reads.
        /// </summary>
        private bool MakeCurrentMMOSaveData(bool exceptEmptyScreen, out MMOSaveData data)
        {
            data = new MMOSaveData();
            data.applist = new List<MMOSaveItem>();
            
            VSScreenInfo topAppInfo = null;
            MMOSaveItem item = null;

            CurrentSourceInfo CurrentSourceInfo = new CurrentSourceInfo();

            // A full-screen layout is not saved as such; the state that was active before it is
            // saved instead, and capture fails if there is none.
            var curState = StateMachineControl.GetInstance().GetCurMVState();
            if (curState.Name.Equals(MVLayoutFactory.LayoutDataManager.GetMVFullScreenLayout().LayoutID))
            {
                FSLogger.Error("This is FullScreen Layout. Get PreMVState");
                curState = StateMachineControl.GetInstance().GetPreMVState();
                if (curState == null)
                {
                    FSLogger.Error("PreMVState is null.");
                    return false;
                }
            }

            // In control mode, the state to return to after control mode is the one captured.
            curState = curState.IsControlMode() ? StateMachineControl.GetInstance().ReturnStateFromControl : curState;            
            string screenOrder = "";
            KPISaveStatusType = KPISaveStatusType.COMPOSITION_NOT_COMPLETE;

            // The screen count is cast to a screen position so that the loop below can walk
            // positions from Main up to the last screen.
            MVScreenPosition screenCount = (MVScreenPosition)curState.GetScreenCount();

            // A count that maps to None or Main means there is no multiview to save, so the
            // capture fails with data set to null.
            if(screenCount == MVScreenPosition.None || screenCount == MVScreenPosition.Main)
            {
                FSLogger.Error(string.Format("Current State is Invalid. Return. {0}", screenCount));
                data = null;
                return false;
            }

            // Each position adds at most one item to applist and at most one letter to
            // screenOrder.
            for (MVScreenPosition i = MVScreenPosition.Main; i <= screenCount; i++)
            {
                topAppInfo = ScreenListManager.GetInstance().GetTopAppInfo(i).CurTopApp;
                // An empty top app or the waiting screen has nothing running to save. A locked app
                // on that screen is still saved from its locked-app information, using NativeId
                // when it is set and WebAppId otherwise. Any other empty screen adds only an "L",
                // and only when empty screens are kept.
                if (string.IsNullOrEmpty(topAppInfo.AppID) || topAppInfo.AppID == "waiting-screen")
                {
                    if (ScreenManager.GetInstance().GetContentType(i) == Models.Screen.Screen.ScreenContentType.LockedApp &&
                        ScreenListManager.GetInstance().GetLockedAppInformation(i, out AppInformation lockedAppInformation))
                    {
                        item = new MMOSaveItem();
                        item.appid = string.IsNullOrEmpty(lockedAppInformation.NativeId) ? lockedAppInformation.WebAppId : lockedAppInformation.NativeId;
                        item.storeid = lockedAppInformation.StoreId;
                        item.appname = lockedAppInformation.Name;
                        item.sourcetype = string.Empty;
                        item.iconurl = lockedAppInformation.IconPath;
                        screenOrder += "L";
                        data.applist.Add(item);
                        FSLogger.Error(string.Format("{0}: {1}, {2}, {3}, {4}", i, item.appid, item.storeid, item.appname, item.iconurl));
                    }
                    else
                    {
                        FSLogger.Error(string.Format("{0} : TopApp is Empty. Return.", i));
                        if (!exceptEmptyScreen) { screenOrder += "L"; }
                    }
                }
                else
                {
                    item = new MMOSaveItem();
                    item.appid = topAppInfo.AppID;
                    item.storeid = topAppInfo.StoreID;
                    item.appname = topAppInfo.AppName;
                    item.sourcetype = topAppInfo.SourceType;
                    item.iconurl = topAppInfo.AppLauncherIconPath;

                    // The digital butler app is saved with launch parameters taken from the
                    // last-used camera JSON in vconf. If that JSON deserializes to null,
                    // launchParam is set to null and the item is still saved.
                    if (item.appid == "com.quavilor.tv.digitalbutler-app")
                    {
                        var iotCamData = Vconf.GetString("db/digitalbutler/iotcam/lastUsed");
                        FSLogger.Error("lastIotCamData: " + iotCamData);
                        try
                        {
                            var iotCamInfo = JsonConvert.DeserializeObject<MVLaunchIoTCamInfo>(iotCamData);
                            item.launchParam = iotCamInfo?.ToDictionary();
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error("iotCamInfo is not exist: " + e.ToString() + ". Return.");
                            // A digital butler screen whose last-used camera data cannot be parsed
                            // is dropped with no item. As with an empty screen, the last-used entry
                            // still gets an "L". The app list then comes out shorter than the
                            // screen count.
                            if (!exceptEmptyScreen) { screenOrder += "L"; }
                            continue;
                        }
                    }
                    else if(MVConfig.TvViewerList.Contains(item.appid) && string.IsNullOrEmpty(topAppInfo.AppLauncherIconPath))
                    {
                        FSLogger.Error("["+item.appid+"]["+topAppInfo.SourceType+"] This source is unplugged. Do not save this screen.");
                        // A TV viewer source with no launcher icon is dropped the same way.
                        if (!exceptEmptyScreen) { screenOrder += "L"; }
                        continue;
                    }

                    // Every mobile app is saved as the screen-mirroring app, with a PC icon when
                    // PC mirroring is involved and the mobile preset icon otherwise. The icon file
                    // is a PNG on Tizen Lite and an SVG elsewhere.
                    if (MVConfig.MobileAppList.Contains(item.appid))
                    {
                        FSLogger.Error("TopApp is MobileApp "+item.appid+". Will be change to the representative app.");

                        item.appid = "org.tizen.ScreenMirroring-app-tv";
                        item.iconurl = ResourceUtility.GetResourcePath(
                            "com.quavilor.tv.multiscreen", "multiview_img_preset_mobile" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));

                        if (CommonConfig.IsPCMirroringConnected || topAppInfo.IsPCMirroring)
                        {
                            item.iconurl = ResourceUtility.GetResourcePath(
                                "com.quavilor.tv.multiscreen", "contextual_menu/multiview_icon_contents_notepc" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                            item.launchParam?.Add("MirroringType", "PC");
                        }
                        else
                        {
                            item.iconurl = ResourceUtility.GetResourcePath(
                                "com.quavilor.tv.multiscreen", "multiview_img_preset_mobile" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                        }

                        // The connected device id is stored only when it is not an empty string,
                        // and only if launchParam already exists.
                        if (ReversedMirroringControl.GetInstance().GetConnectedDeviceID() != "") // tmp save connected mobile ID
                        {
                            item.launchParam?.Add("UniqueId", ReversedMirroringControl.GetInstance().GetConnectedDeviceID());
                        }

                        // Letter choice for a mobile screen works like this. Outside a two-screen
                        // state, any screen other than Main gets "L". Otherwise it gets "L" when
                        // the screen is not portrait and PC mirroring is connected, and "P" in all
                        // other cases. For example, a mobile app in Main of a two-screen state,
                        // portrait and with no PC mirroring, gives "P".
                        if (curState.GetScreenType() != ScreenType.Screen2 && i != MVScreenPosition.Main)
                        {
                            screenOrder += "L"; 
                        }
                        else if (curState.GetScreenRotationType(i) != ScreenRotationType.Portrait && CommonConfig.IsPCMirroringConnected) // to support PC mirroring
                        {
                            screenOrder += "L";
                        }
                        else
                        {
                            screenOrder += "P";
                        }
                    }
                    else if(curState.IsMaximizationMode() && AppInformationDataManager.GetInstance().GetAppInformation(item.appid).AppMeta.MultiviewScreenMaximizationType != AppMetadata.ScreenMaximizationType.DEFAULT)
                    {
                        // In maximization mode, an app whose metadata asks for a non-DEFAULT
                        // maximization type is recorded as portrait.
                        screenOrder += "P";
                    }
                    else
                    {
                        screenOrder += "L";
                    }

                    FSLogger.Error(string.Format("{0}: {1}, {2}, {3}, {4}, {5}", i, topAppInfo.AppID, topAppInfo.StoreID, topAppInfo.AppName, topAppInfo.SourceType, topAppInfo.AppLauncherIconPath));

                    data.applist.Add(item);
                }
            }
            // isUsingRotationLayoutId is the inverse of the auto-rotation setting at capture time.
            data.isVerticalState = curState.GetDeviceRotationType() == DeviceRotationType.Portrait;
            data.isUsingRotationLayoutId = !AutoRotationControl.GetInstance().IsAutoRotaionEnabled();
            
            // When every screen produced an item, the style comes from the state itself; otherwise
            // it comes only from how many items were kept. For example, if one screen of a
            // four-screen state is excluded as empty, three items remain and the style is
            // STYLE_NONE_3_CUSTOM. With two items, the style is LP when the second one is a mobile
            // app.
            if (data.applist.Count == (int)screenCount)
            {
                data.style = ConvertFromMVState(curState);
            }
            else
            {
                switch (data.applist.Count)
                {
                    case 2: data.style = MVConfig.MobileAppList.Contains(data.applist[1].appid) ? MMOStyle.STYLE_NONE_2_LP : MMOStyle.STYLE_NONE_2_LL; break;
                    case 3: data.style = MMOStyle.STYLE_NONE_3_CUSTOM; break;
                    case 4: data.style = MMOStyle.STYLE_NONE_4_INSTAVIEW; break;
                    case 5: data.style = MMOStyle.STYLE_NONE_5_CUSTOM; break;
                    default:
                        FSLogger.Error(string.Format("Available app count . {0}", data.applist.Count));
                        // Zero, one or more than five items match no case. The capture fails if
                        // empty screens were being excluded or nothing was kept. Otherwise the
                        // record goes on with the style a new MMOSaveData has.
                        if (exceptEmptyScreen || data.applist.Count == 0)
                        {
                            data = null;
                            return false;
                        }
                        break;
                }
            }

            // Common
            data.name = "Recent";
            data.LayoutId = ConvertSavedMVState(curState, data, screenOrder, exceptEmptyScreen);
            data.RotationLayoutId = GetRotationLayoutId(data);
            data.RotationStyle = GetRotationStyle(data);

            KPISaveStatusType = KPISaveStatusType.SAVE;
            FSLogger.Error("CurrentData: " + data.ToString());
            return true;
        }

        /// <summary>
        /// Two cases. When every screen has an item, it reuses the state's own name. PIP names have
        /// their two-letter suffix forced to "_LL"; other names have the text of their last
        /// underscore segment replaced by the letter string, so "L_Screen3_DEFAULT_LLL" with
        /// letters "LPL" becomes "L_Screen3_DEFAULT_LPL". Otherwise it builds a new id from
        /// orientation, screen count, size type and letters.
        /// </summary>
        private string ConvertSavedMVState(MVState curState, MMOSaveData data, string screensType, bool exceptEmptyScreen)
        {
            if (curState.GetScreenCount() == data.applist.Count)
            {
                var convertedMVStateStr = curState.Name;
                if (curState.IsPIPMode())
                {
                    convertedMVStateStr = convertedMVStateStr.Replace("_LP", "_LL");
                    convertedMVStateStr = convertedMVStateStr.Replace("_PL", "_LL");
                    convertedMVStateStr = convertedMVStateStr.Replace("_PP", "_LL");
                }
                else 
                {
                    string[] curNameArray = convertedMVStateStr.Split('_');
                    convertedMVStateStr = convertedMVStateStr.Replace(curNameArray[curNameArray.Length-1], screensType);
                    FSLogger.Error("savedMVState:[" + convertedMVStateStr + "]");
                }
                return convertedMVStateStr;
            }
            else
            {
                string layoutId = "";

                // Orientation
                int screenCount = exceptEmptyScreen ? data.applist.Count : curState.GetScreenCount();
                layoutId += (curState.GetDeviceRotationType() == DeviceRotationType.Portrait ? "P_" : "L_");
                
                // ScreenCount
                layoutId += string.Format("Screen{0}_", screenCount);

                // Layout
                switch (screenCount)
                {
                    case 3:
                    case 4:
                        // Only three- and four-screen ids distinguish size type. For example, a
                        // portrait device with three kept items, a non-DEFAULT size and letters
                        // "LLP" gives "P_Screen3_EVEN_LLP".
                        layoutId += (curState.GetLayoutSizeType() == LayoutSizeType.DEFAULT ? "DEFAULT_" : "EVEN_");
                        break;
                    case 2:
                    case 5:
                    default:
                        layoutId += "DEFAULT_";
                        break;
                }

                // Zone
                layoutId += screensType;

                FSLogger.Error("ConvertSavedMVState " + layoutId);
                return layoutId;
            }
        }

        /// <summary>
        /// Maps the state to a style by screen type. Two-screen PIP styles depend on the PIP corner
        /// and on whether the PIP's main position is Main; the top-right corner with Main gives
        /// STYLE_1MAIN_PIP. Non-PIP two-screen states map by SL, LS or otherwise LL. Three- and
        /// four-screen states split on DEFAULT size, and five screens have one style. An unknown
        /// screen type keeps STYLE_NONE_2_LL.
        /// </summary>
        private MMOStyle ConvertFromMVState(MVState curState)
        {
            MMOStyle  convertedStyle = MMOStyle.STYLE_NONE_2_LL;
            if (curState.GetScreenType() == ScreenType.Screen2)
            {
                if (curState.IsPIPMode())
                {
                    if (curState.GetPIPPositionType() == PIPPositionType.TopLeft)
                    {
                        convertedStyle = curState.GetPIPMainPosition() == MVScreenPosition.Main ?
                            MMOStyle.STYLE_FLOATINGPIP_TL_LP : MMOStyle.STYLE_FLOATINGPIP_TL_PL;
                    }
                    else if (curState.GetPIPPositionType() == PIPPositionType.BottomLeft)
                    {
                        convertedStyle = curState.GetPIPMainPosition() == MVScreenPosition.Main ?
                            MMOStyle.STYLE_FLOATINGPIP_BL_LP : MMOStyle.STYLE_FLOATINGPIP_BL_PL;
                    }
                    else if (curState.GetPIPPositionType() == PIPPositionType.BottomRight)
                    {
                        convertedStyle = curState.GetPIPMainPosition() == MVScreenPosition.Main ?
                            MMOStyle.STYLE_FLOATINGPIP_BR_LP : MMOStyle.STYLE_FLOATINGPIP_BR_PL;
                    }
                    else if (curState.GetPIPPositionType() == PIPPositionType.TopRight)
                    {
                        convertedStyle = curState.GetPIPMainPosition() == MVScreenPosition.Main ?
                            MMOStyle.STYLE_1MAIN_PIP : MMOStyle.STYLE_FLOATINGPIP_TR_PL;
                    }
                    else
                    {
                        FSLogger.Error("Invalid");
                    }
                }
                else
                {
                    if (curState.GetLayoutSizeType() == LayoutSizeType.SL)
                    {
                        convertedStyle = MMOStyle.STYLE_NONE_2_SL;
                    }
                    else if (curState.GetLayoutSizeType() == LayoutSizeType.LS)
                    {
                        convertedStyle = MMOStyle.STYLE_NONE_2_LS;
                    }
                    else
                    {
                        convertedStyle = MMOStyle.STYLE_NONE_2_LL;
                    }
                }
            }
            else if (curState.GetScreenType() == ScreenType.Screen3)
            {
                convertedStyle = curState.GetLayoutSizeType() == LayoutSizeType.DEFAULT ?
                    MMOStyle.STYLE_NONE_3_CUSTOM : MMOStyle.STYLE_3_CUSTOMLS;
            }
            else if (curState.GetScreenType() == ScreenType.Screen4)
            {
                convertedStyle = curState.GetLayoutSizeType() == LayoutSizeType.DEFAULT ?
                    MMOStyle.STYLE_NONE_4_INSTAVIEW : MMOStyle.STYLE_4_SPLIT;
            }
            else if (curState.GetScreenType() == ScreenType.Screen5)
            {
                convertedStyle = MMOStyle.STYLE_NONE_5_CUSTOM;
            }
            FSLogger.Error(string.Format("ConvertFromMVState {0} -> {1}", curState.ToString(), convertedStyle));
            return convertedStyle;
        }

        /// <summary>
        /// The screen type is cast to a position to reach the last zone. A mobile app there gives
        /// LS_MOBILE when the size type is LS and LP otherwise. Any other app gives LL.
        /// </summary>
        private MMOStyle ConvertToVirticalMMOStyle(MVState curState)
        {
            MVScreenPosition MaxZone = (MVScreenPosition)curState.GetScreenType();
            string appID = ScreenListManager.GetInstance().GetTopAppInfo(MaxZone).CurTopApp.AppID;
            FSLogger.Error(string.Format("MaxZone:{0}, AppID:{1}", MaxZone, appID));

            if (MVConfig.MobileAppList.Contains(appID))
            {
                return curState.GetLayoutSizeType() == LayoutSizeType.LS ? MMOStyle.STYLE_NONE_2_LS_MOBILE : MMOStyle.STYLE_NONE_2_LP;
            }

            return MMOStyle.STYLE_NONE_2_LL;
        }

        /// <summary>
        /// The last zone is read from the state machine's state on show, not from the argument. A
        /// PIP state returns a style from its corner. A PIP corner outside the four cases falls
        /// through to the mobile or default choice made by the last zone's app.
        /// </summary>
        private MMOStyle ConvertToMMOStyle(MVState curState)
        {
            MVScreenPosition MaxZone = (MVScreenPosition)StateMachineControl.GetInstance().GetCurMVState().GetScreenCount();
            string appID = ScreenListManager.GetInstance().GetTopAppInfo(MaxZone).CurTopApp.AppID;
            FSLogger.Error(string.Format("MaxZone:{0}, AppID:{1}", MaxZone, appID));

            if (curState.IsPIPMode())
            {
                switch (curState.GetPIPPositionType())
                {
                    case PIPPositionType.TopLeft: return curState.GetPIPMainPosition() == MVScreenPosition.Main ? MMOStyle.STYLE_FLOATINGPIP_TL_LP: MMOStyle.STYLE_FLOATINGPIP_TL_PL;
                    case PIPPositionType.BottomLeft: return curState.GetPIPMainPosition() == MVScreenPosition.Main ? MMOStyle.STYLE_FLOATINGPIP_BL_LP: MMOStyle.STYLE_FLOATINGPIP_BL_PL;
                    case PIPPositionType.BottomRight: return curState.GetPIPMainPosition() == MVScreenPosition.Main ? MMOStyle.STYLE_FLOATINGPIP_BR_LP: MMOStyle.STYLE_FLOATINGPIP_BR_PL;
                    case PIPPositionType.TopRight: return curState.GetPIPMainPosition() == MVScreenPosition.Main ? MMOStyle.STYLE_1MAIN_PIP : MMOStyle.STYLE_FLOATINGPIP_TR_PL;
                }
            }
            if (MVConfig.MobileAppList.Contains(appID))
            {
                return GetMobileDefaultLayout(curState);
            }

            return GetDefaultLayout(curState);
        }

        /// <summary>
        /// Gives the non-mobile default style for each screen type. Any other type is logged and
        /// falls back to STYLE_NONE_2_LL.
        /// </summary>
        private MMOStyle GetDefaultLayout(MVState MVState)
        {
            switch (MVState.GetScreenType())
            {
                case ScreenType.Screen2: return MMOStyle.STYLE_NONE_2_LL;
                case ScreenType.Screen3: return MMOStyle.STYLE_NONE_3_CUSTOM;
                case ScreenType.Screen4: return MMOStyle.STYLE_NONE_4_INSTAVIEW;
                case ScreenType.Screen5: return MMOStyle.STYLE_NONE_5_CUSTOM;
            }
            FSLogger.Error("Impossible logic : " + MVState.Name);
            return MMOStyle.STYLE_NONE_2_LL;
        }

        /// <summary>
        /// Same mapping as GetDefaultLayout, but three- and four-screen states get their mobile
        /// variants and two screens get LP.
        /// </summary>
        private MMOStyle GetMobileDefaultLayout(MVState MVState)
        {
            switch (MVState.GetScreenType())
            {
                case ScreenType.Screen2: return MMOStyle.STYLE_NONE_2_LP;
                case ScreenType.Screen3: return MMOStyle.STYLE_NONE_3_CUSTOM_MOBILE;
                case ScreenType.Screen4: return MMOStyle.STYLE_NONE_4_INSTAVIEW_MOBILE;
                case ScreenType.Screen5: return MMOStyle.STYLE_NONE_5_CUSTOM;
            }
            FSLogger.Error("Impossible logic : " + MVState.Name);
            return MMOStyle.STYLE_NONE_2_LL;
        }

        /// <summary>
        /// Looks up the rotated layout by RotationLayoutId and picks a default style from its
        /// screen count. In the two-screen case, LP is chosen when a second item exists and is a
        /// mobile app. A failed lookup or an unlisted count gives STYLE_NONE_2_LL.
        /// </summary>
        private MMOStyle GetRotationStyle(MMOSaveData data)
        {
            var rotationLayoutID = MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(data.RotationLayoutId);
            if (rotationLayoutID != null)
            {
                FSLogger.Error("RotationLayoutID:[" + rotationLayoutID.LayoutID + "]");
                switch (rotationLayoutID.ScreenCount)
                {
                    case ScreenType.Screen2:
                        return data.applist.Count > 1 ? (MVConfig.MobileAppList.Contains(data.applist[1].appid) ?
                            MMOStyle.STYLE_NONE_2_LP : MMOStyle.STYLE_NONE_2_LL) : MMOStyle.STYLE_NONE_2_LL;
                    case ScreenType.Screen3: return MMOStyle.STYLE_NONE_3_CUSTOM;
                    case ScreenType.Screen4: return MMOStyle.STYLE_NONE_4_INSTAVIEW;
                    case ScreenType.Screen5: return MMOStyle.STYLE_NONE_5_CUSTOM;
                }
            }
            FSLogger.Error("Fail to get RotationLayout");
            return MMOStyle.STYLE_NONE_2_LL;
        }

        private string GetRotationLayoutId(MMOSaveData data)
        {
            // Asks the layout manager which layout a device rotation leads to from the saved
            // LayoutId.
            if (MVLayoutFactory.LayoutDataManager.GetNextLayout(data.LayoutId, LayoutChangeAction.Device_Rotate, out MVLayoutStyleJson nextStyle) == ChangeLayoutResult.Success)
            {
                FSLogger.Error("RotationLayoutID:[" + nextStyle.LayoutID + "]");
                return nextStyle.LayoutID;
            }
            else if(data.applist.Count > 3)
            {
                FSLogger.Error("Fail to get RotationLayoutID");
                var virticalStyle = MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle("P_Screen3_DEFAULT_LLL");
                return virticalStyle.LayoutID;
            }
            else
            {
                FSLogger.Error("Fail to get RotationLayoutID");
                return data.LayoutId;
            }
        }

        /// <summary>
        /// Returns the first numbered default name not already used by a saved item. For example,
        /// if names numbered 1 and 2 exist, the calls recurse from 1 to 3 and return the name with
        /// 3. The saved list goes through OrEmptyIfNull before the loop.
        /// </summary>
        private string GetDefaultText(int number = 1)
        {
            string root = string.Format(TextResource.TextResource.Resources.COM_TV_SID_MLED_MIX_JUN_MY_MULTI_VIEW, number);
            List<MMOSaveData> saveList = SaveDataManager.GetInstance().GetSaveList();
            foreach (MMOSaveData item in saveList.OrEmptyIfNull())
            {
                if (item.name.Equals(root))
                {
                    return GetDefaultText(number = number + 1);
                }
            }
            FSLogger.Error("Saved Name : " + root);
            return root;
        }
        
        /// <summary>
        /// Does nothing while functions are limited. Empty screens are excluded from the record,
        /// and the record goes to SaveRecentData.
        /// </summary>
        public void SaveRecentComposition()
        {
            FSLogger.Error("SaveRecentComposition");
            bool funcLimit = CommonConfig.IsFunctionLimited;
            if (funcLimit)
            {
                FSLogger.Error(string.Format("Skip. limit: [{0}]", funcLimit)); 
                return;
            }

            if (!MakeCurrentMMOSaveData(true, out MMOSaveData data))
            {
                FSLogger.Error("MakeCurrentMMOSaveData fail.");
                return;
            }
            SaveDataManager.GetInstance().SaveRecentData(data);
        }

        /// <summary>
        /// Does nothing while functions are limited. Empty screens are kept as "L" letters, so the
        /// layout id covers every screen, and the record goes to SaveLastCompositionData.
        /// </summary>
        public void SaveLastComposition()
        {
            FSLogger.Error("SaveLastComposition");
            bool funcLimit = CommonConfig.IsFunctionLimited;
            if (funcLimit)
            {
                FSLogger.Error(string.Format("Skip. limit: [{0}]", funcLimit));
                return;
            }

            if (!MakeCurrentMMOSaveData(false, out MMOSaveData data))
            {
                FSLogger.Error("MakeCurrentMMOSaveData fail.");
                return;
            }
            SaveDataManager.GetInstance().SaveLastCompositionData(data);
        }

        public KPISaveStatusType GetKPISaveStatusType()
        {
            return KPISaveStatusType;
        }
        
        /// <summary>
        /// Three stored compositions is the limit; the saved list is fetched twice, once for the
        /// log and once for the check.
        /// </summary>
        private bool IsMaxSavedCountReached()
        {
            FSLogger.Error(string.Format("IsMaxSavedCountReached {0}", GetSavedList().Count));
            return GetSavedList().Count >= 3;
        }

        public bool IsAutoSaveEnabled()
        {
            return SaveDataManager.GetInstance().IsAutoSaveEnabled();
        }

        /// <summary>
        /// At the limit, it shows the delete popup for the new data and returns false without
        /// saving. Otherwise it returns true even when AddData fails, and an empty name is only
        /// logged.
        /// </summary>
        public bool SaveShortcutData(MMOSaveData saveData)
        {
            FSLogger.Error("SaveShortcutData " + saveData.name);
            if (IsMaxSavedCountReached())
            {
                PopupControl.GetInstance().ShowDeletePopup(saveData);
                return false;
            }

            if (string.IsNullOrEmpty(saveData.name))
            {
                FSLogger.Error("DataName is null. Return");
            }
            // Reloading just before AddData bases the write on the file's current contents, so the
            // save does not write back a list older than the file.
            SaveDataManager.GetInstance().LoadFromFile();
            if (SaveDataManager.GetInstance().AddData(saveData)) SaveDataManager.GetInstance().SaveToFile();
            else
            {
                FSLogger.Error("AddData() Fail. Return");
            }
            return true;
        }

        /// <summary>
        /// Indexes refer to positions in the list GetSavedList returns. The matching items are all
        /// collected before any are removed, so removing one does not shift the positions used for
        /// the later lookups. The file is saved and the success toast shown whatever the number of
        /// items removed.
        /// </summary>
        public void DeleteSavedData(List<int> indexList)
        {
            List<MMOSaveData> savedList = GetSavedList();
            List<MMOSaveData> deleteDataList = new List<MMOSaveData>();

            for (int i = 0; i < indexList.Count; i++)
            {
                if(savedList[indexList[i]] != null)
                {
                    FSLogger.Error(string.Format("DeleteGridItem[{0}] : {1}", i, savedList[indexList[i]].name));
                    deleteDataList.Add(savedList[indexList[i]]);
                }
            }

            foreach (var item in deleteDataList)
            {
                SaveDataManager.GetInstance().RemoveData(item);
            }

            SaveDataManager.GetInstance().SaveToFile();
            ToastPopupControl.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.COM_TV_SID_DELETED_SUCCESSFULLY_KR_ED, ToastPopupControl.ToastVisibleTime.ShortTime);
        }

        /// <summary>
        /// Reloads before setting the value so that the save writes the file's current data with
        /// only the auto-save value changed.
        /// </summary>
        public void SetAutoSaveValue(bool autoSaveValue)
        {
            FSLogger.Error(string.Format("SetAutoSaveValue : {0}", autoSaveValue));
            SaveDataManager.GetInstance().LoadFromFile();
            SaveDataManager.GetInstance().SetAutoSaveValue(autoSaveValue);
            SaveDataManager.GetInstance().SaveToFile();
        }
        /// <summary>
        /// Refreshes the rotation fields of a given record in place without saving it. LayoutId and
        /// applist must already be set, and RotationLayoutId must be computed before RotationStyle,
        /// which reads it.
        /// </summary>
        public void UpdateSaveData(MMOSaveData data)
        {
            FSLogger.Error("UpdateSaveData");
            data.isUsingRotationLayoutId = !AutoRotationControl.GetInstance().IsAutoRotaionEnabled();
            data.RotationLayoutId = GetRotationLayoutId(data);
            data.RotationStyle = GetRotationStyle(data);
        }
    }
}
