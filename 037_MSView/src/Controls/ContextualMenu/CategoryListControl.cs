/*
 * Works out which contextual menu categories to hide for the selected multi-view screen, and
 * offers the menu's actions on that screen. Callers first record the layout state and the selected
 * screen through the two update methods. GetCategoryToRemoveList then clears the removal list and
 * rebuilds it with a fixed chain of checks, and each check can only add category ids. The checks
 * read layout state, screen contents, top apps, speaker state and configuration flags from other
 * singletons. The remaining public methods launch guide or audio apps, switch control mode or
 * remove the selected screen, all using the stored screen.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Common;
using MSView.Controls.Common;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Controls.Sound;
using MSView.Controls.System;
using MSView.Controls.SourceInfo;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Views.MVLayout;
using MSView.Models.Screen;

namespace MSView.Controls.ContextualMenu
{
    class CategoryListControl : Singleton<CategoryListControl>
    {
        /// <summary>
        /// Category ids to hide. The list is cleared and rebuilt on each GetCategoryToRemoveList
        /// call, and AddCategoryToRemoveList keeps it free of duplicates.
        /// </summary>
        private List<string> categoryToRemoveList = new List<string>();
        private MVScreenPosition currentScreen = MVScreenPosition.MV_SCREEN_POSITION_UNKNOWN;
        /// <summary>
        /// Screen seen by the last IsScreenChanged call. It starts as unknown, so the first check
        /// against any known screen reports a change.
        /// </summary>
        private MVScreenPosition lastScreen = MVScreenPosition.MV_SCREEN_POSITION_UNKNOWN;
        /// <summary>
        /// Layout state set by UpdateCurrentState. Most checks use it without a null test, so it
        /// must be set before the list is built, unless function-limited mode returns early.
        /// </summary>
        private MVState currentState;

        public void UpdateCurrentState(MVState currentState)
        {
            this.currentState = currentState;
        }

        public void UpdateCurrentScreen(MVScreenPosition currentScreen)
        {
            this.currentScreen = currentScreen;
        }

        private void ResetCategoryToRemoveList()
        {
            categoryToRemoveList.Clear();
        }

        /// <summary>
        /// Rebuilds the list and then returns the internal list itself, not a copy, so a caller
        /// that holds it sees it cleared and refilled on the next call.
        /// </summary>
        public List<string> GetCategoryToRemoveList()
        {
            FSLogger.Error("GetCategoryList");
            UpdateCategoryList();
            return categoryToRemoveList;
        }

        /// <summary>
        /// Skips ids that are already present, so several checks can ask for the same removal. For
        /// example, SoundDistribution requested by both the dual-sound and dual-speaker checks
        /// still gets one entry.
        /// </summary>
        private void AddCategoryToRemoveList(string categoryId)
        {
            if (!categoryToRemoveList.Contains(categoryId))
            {
                categoryToRemoveList.Add(categoryId);
            }
        }

        /// <summary>
        /// Hides every category in the image map except Exit, which leaves Exit as the only visible
        /// category.
        /// </summary>
        private void ShowOnlyExitWhenDisclamierNotAgreed()
        {
            foreach (string categoryId in ContextualMenuCategoryConstants.CategoryIdToImageMap.Keys)
            {
                if (categoryId == "Exit")
                {
                    continue;
                }
                else
                {
                    AddCategoryToRemoveList(categoryId);
                }
            }
        }

        /// <summary>
        /// No step removes an id, so the result is the union of every reason found. Order matters
        /// only for the early return.
        /// </summary>
        private void UpdateCategoryList()
        {
            FSLogger.Error("UpdateCategoryList");
            ResetCategoryToRemoveList();
            // In limited mode none of the later checks run, so no layout state is read.
            if (CommonConfig.IsFunctionLimited)
            {
                FSLogger.Error("disclaimer is not agreed. remove all category except for exit button.");
                ShowOnlyExitWhenDisclamierNotAgreed();
                return;
            }

            UpdateCategoryScreenSize();
            UpdateCategoryPIP();
            UpdateCategoryScreenSwitch();
            // Picks one of two rule sets for the selected screen; UpdateCategoryForOtherReasons
            // runs after either one.
            if (IsShouldCheckCurrentScreenNotEmpty())
            {
                UpdateCategoryOnlyWhenScreenIsNotEmpty();
            }
            else
            {
                UpdateCategoryOnlyWhenScreenIsEmpty();
            }
            UpdateCategoryForOtherReasons();
        }

        /// <summary>
        /// True when the screen has content. It is also true when the screen is empty but is the
        /// non-mobile sub window in PIP mode, so an empty PIP sub screen gets the not-empty rules
        /// and keeps Exit.
        /// </summary>
        private bool IsShouldCheckCurrentScreenNotEmpty()
        {
            return !IsCurrentScreenEmpty() || ((currentState.IsPIPMode()) && !IsCurrentScreenMobile() && currentState.GetPIPSubPosition() == currentScreen);
        }

        private void UpdateCategoryScreenSize()
        {
            ScreenSizeAction left;
            ScreenSizeAction right;
            // The size category stays only when a two-step size action pair is reported for this
            // screen. The out values are not used here.
            if (!ContentActionListControl.GetInstance().GetTwoStepScreenSizeActions(currentScreen, out left, out right))
            {
                AddCategoryToRemoveList("s/mvscreensize@Left");
            }
        }

        private void UpdateCategoryPIP()
        {
            // Hides PIP when the content action control returns no PIP actions.
            if (ContentActionListControl.GetInstance().GetPIPActionList().Count == 0)
            {
                AddCategoryToRemoveList("s/mvpictureinpicture@Left");
            }
        }

        private void UpdateCategoryScreenSwitch()
        {
            if (!IsSupportScreenSwitchVertialCase())
            {
                AddCategoryToRemoveList("ScreenSwitchVertical");
            }
            if (!IsSupportScreenSwitchHorizontalCase())
            {
                AddCategoryToRemoveList("ScreenSwitchHorizontal");
            }
        }

        /// <summary>
        /// Vertical switching is never offered with two views. Otherwise it is offered in portrait
        /// rotation, on the ultra-wide screen of a three-screen layout, or in any two-screen
        /// ultra-wide layout.
        /// </summary>
        private bool IsSupportScreenSwitchVertialCase()
        {
            if (CommonConfig.NumOfViews == 2)
            {
                return false;
            }
            if (AutoRotationControl.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                return true;
            }
            if (IsCurrentScreenUltraWide() && currentState.GetScreenCount() == 3)
            {
                return true;
            }
            if (currentState.IsUltraWideMode() && currentState.GetScreenCount() == 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Horizontal switching needs a view count other than two, a rotation other than portrait,
        /// switch support from the content action control, and a screen other than the ultra-wide
        /// one. Each failed test returns false in that order.
        /// </summary>
        private bool IsSupportScreenSwitchHorizontalCase()
        {
            if (CommonConfig.NumOfViews == 2)
            {
                return false;
            }
            if (AutoRotationControl.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                return false;
            }
            if (!ContentActionListControl.GetInstance().IsSupportScreenSwitch())
            {
                return false;
            }
            if (IsCurrentScreenUltraWide())
            {
                return false;
            }
            return true;
        }

        private bool IsCurrentScreenUltraWide()
        {
            return this.currentScreen == currentState.GetUltraWideScreenPosition();
        }

        private bool IsCurrentScreenEmpty()
        {
            return ScreenListManager.GetInstance().IsScreenEmpty(currentScreen);
        }

        /// <summary>
        /// An empty screen loses selection, Exit, PIP, both sound items and both switch items. A
        /// mobile-type screen also loses contents, and keeps MacPC only when it is a PC and AirPlay
        /// app support is on. Any other screen loses both PC guide items.
        /// </summary>
        private void UpdateCategoryOnlyWhenScreenIsEmpty()
        {
            AddCategoryToRemoveList("SelectionMode");
            AddCategoryToRemoveList("Exit");
            AddCategoryToRemoveList("s/mvpictureinpicture@Left");
            AddCategoryToRemoveList("SoundDistribution");
            AddCategoryToRemoveList("s/mvsound@Left");
            AddCategoryToRemoveList("ScreenSwitchVertical");
            AddCategoryToRemoveList("ScreenSwitchHorizontal");
            if (IsCurrentScreenMobile())
            {
                AddCategoryToRemoveList("s/mvcontents@Left");
                if (!IsCurrentScreenPC() || !CommonConfig.IsSupportAirplayApp)
                {
                    AddCategoryToRemoveList("MacPC");
                }
            }
            else
            {
                AddCategoryToRemoveList("WindowPC");
                AddCategoryToRemoveList("MacPC");
            }
        }

        private void UpdateCategoryOnlyWhenScreenIsNotEmpty()
        {
            // In PIP mode both switch items are always hidden. With two views, Remove is hidden
            // for a screen with content and sound is hidden for the left screen. The sub window
            // also loses selection, contents and both sound items.
            if (currentState.IsPIPMode())
            {
                if (CommonConfig.NumOfViews == 2)
                {
                    if (!IsCurrentScreenEmpty())
                    {
                        AddCategoryToRemoveList("Remove");
                    }
                    if (currentScreen == MVScreenPosition.MV_SCREEN_POSITION_LEFT)
                    {
                        AddCategoryToRemoveList("s/mvsound@Left");
                    }
                }
                if (currentState.GetPIPSubPosition() == currentScreen)
                {
                    AddCategoryToRemoveList("SelectionMode");
                    AddCategoryToRemoveList("s/mvcontents@Left");
                    AddCategoryToRemoveList("SoundDistribution");
                    AddCategoryToRemoveList("s/mvsound@Left");
                }
                AddCategoryToRemoveList("ScreenSwitchVertical");
                AddCategoryToRemoveList("ScreenSwitchHorizontal");
            }
            else
            {
                // Outside PIP, a two-screen layout hides PIP and SoundDistribution when either
                // half is empty, and layouts with more screens hide PIP outright. Other screen
                // types add nothing here.
                if (currentState.GetScreenType() == ScreenType.Screen2)
                {
                    if (CommonConfig.NumOfViews == 2)
                    {
                        if (!IsCurrentScreenEmpty())
                        {
                            AddCategoryToRemoveList("Remove");
                        }
                        if (currentScreen == MVScreenPosition.MV_SCREEN_POSITION_LEFT && CommonConfig.GetViewComposition == 2)
                        {
                            AddCategoryToRemoveList("s/mvsound@Left");
                        }
                    }

                    if (IsTwoScreenHasEmptyScreen())
                    {
                        AddCategoryToRemoveList("s/mvpictureinpicture@Left");
                        AddCategoryToRemoveList("SoundDistribution");
                    }
                }
                else if (currentState.GetScreenType() > ScreenType.Screen2)
                {
                    AddCategoryToRemoveList("s/mvpictureinpicture@Left");
                }
            }

            // These three checks run on every not-empty path, after the layout rules.
            CheckShowSoundDistribution();
            CheckMobileCategoryState();
            CheckGraphicCategory();
        }

        private void UpdateCategoryForOtherReasons()
        {
            // Each check below adds ids independently, so the contents item, for example, can be
            // hidden by any of several conditions.
            if (ContentEntityDataListControl.GetInstance().GetEntityDataList().Count == 0 && !IsCurrentScreenMobile())
            {
                FSLogger.Error("There is currently no content available for selection.");
                AddCategoryToRemoveList("s/mvcontents@Left");
            }
            if (CommonConfig.IsEnterpriseModel() && IsCurrentScreenMobile())
            {
                FSLogger.Error("Delete mobile icon for EP model.");
                AddCategoryToRemoveList("s/mvcontents@Left");
            }
            if (CommonConfig.IsProductb2bOptionSupport && IsCurrentScreenMobile())
            {
                FSLogger.Error("Hotel TV does not provide init mirrorng.");
                AddCategoryToRemoveList("s/mvcontents@Left");
            }
            if (IsCurrentScreenUltraWide())
            {
                FSLogger.Error("It's ultra wide screen so delete content category.");
                AddCategoryToRemoveList("s/mvcontents@Left");
            }
            // The sound items follow device state. No dual sound support, unavailable
            // distribution, a no-sound model or PBP mode hides both. A dual speaker hides only
            // distribution. Mixing mode, IsLastConnectedBtSpeakerMax, a USB speaker or Auracast
            // hides only the per-screen sound item.
            if (!CommonConfig.IsDualSoundSupport)
            {
                AddCategoryToRemoveList("SoundDistribution");
                AddCategoryToRemoveList("s/mvsound@Left");
            }
            if (SpeakerManager.GetInstance().IsDualSpeakerEnabled())
            {
                AddCategoryToRemoveList("SoundDistribution");
            }
            if (SpeakerManager.GetInstance().IsMultiviewMixingModeOn() || SpeakerManager.GetInstance().IsLastConnectedBtSpeakerMax())
            {
                AddCategoryToRemoveList("s/mvsound@Left");
            }
            if (!SoundDistributionControl.GetInstance().IsDualSoundAvailable() || MSView.Common.CommonConfig.IsNoSoundModel())
            {
                AddCategoryToRemoveList("SoundDistribution");
                AddCategoryToRemoveList("s/mvsound@Left");
            }
            if (MVMultiHDMIController.GetInstance().IsPBPModeOn)
            {
                AddCategoryToRemoveList("SoundDistribution");
                AddCategoryToRemoveList("s/mvsound@Left");
            }
            if (SpeakerManager.GetInstance().IsCurrentUSBSpeaker())
            {
                AddCategoryToRemoveList("s/mvsound@Left");
            }
            if (CommonConfig.IsAuraCastOn)
            {
                AddCategoryToRemoveList("s/mvsound@Left");
            }
            // Selection is hidden when the screen shows the USB camera app and neither a USB
            // camera is connected nor mobile camera support is on.
            if (IsCurrentScreenCanNotLaunchCameraGuide())
            {
                AddCategoryToRemoveList("SelectionMode");
            }
        }

        /// <summary>
        /// A top app listed in MVConfig.MobileAppList hides selection and contents. Both PC guide
        /// items are hidden unconditionally on this path.
        /// </summary>
        private void CheckMobileCategoryState()
        {
            FSLogger.Error("CheckMobileCategoryState");
            string appId = ScreenListManager.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.AppID;
            if (MVConfig.MobileAppList.Contains(appId))
            {
                AddCategoryToRemoveList("SelectionMode");
                AddCategoryToRemoveList("s/mvcontents@Left");
            }
            AddCategoryToRemoveList("WindowPC");
            AddCategoryToRemoveList("MacPC");
        }

        private void CheckShowSoundDistribution()
        {
            string appId = string.Empty;
            // Scans positions from LEFT up to the one whose integer value equals the screen count.
            // Reaching any other non-empty screen with a known, non-graphic top app returns early
            // and keeps SoundDistribution. If every other screen is skipped, for instance when the
            // only other screen shows a graphic app, the item is removed.
            for (MVScreenPosition pos = MVScreenPosition.MV_SCREEN_POSITION_LEFT; (int)pos <= currentState.GetScreenCount(); ++pos)
            {
                appId = ScreenListManager.GetInstance().GetTopAppInfo(pos)?.CurTopApp.AppID;
                if (pos == currentScreen
                   || ScreenListManager.GetInstance().IsScreenEmpty(pos)
                   || appId == null
                   || VirtualScreenContext.GetInstance().GetGraphicAppList().Contains(appId))
                {
                    continue;
                }
                return;
            }
            AddCategoryToRemoveList("SoundDistribution");
        }

        /// <summary>
        /// A graphic app on the selected screen hides selection, both sound items and Exit.
        /// </summary>
        private void CheckGraphicCategory()
        {
            if (IsTopGraphicApp())
            {
                AddCategoryToRemoveList("SelectionMode");
                AddCategoryToRemoveList("SoundDistribution");
                AddCategoryToRemoveList("s/mvsound@Left");
                AddCategoryToRemoveList("Exit");
            }
        }

        private bool IsTopGraphicApp()
        {
            List<string> graphicAppList = VirtualScreenContext.GetInstance().GetGraphicAppList();
            string appId = ScreenListManager.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.AppID;
            return graphicAppList.Contains(appId);
        }

        private bool IsTwoScreenHasEmptyScreen()
        {
            return ScreenListManager.GetInstance().IsScreenEmpty(MVScreenPosition.MV_SCREEN_POSITION_LEFT) ||
                ScreenListManager.GetInstance().IsScreenEmpty(MVScreenPosition.MV_SCREEN_POSITION_RIGHT);
        }

        /// <summary>
        /// Has a side effect: a true result records the current screen, so a second call without
        /// another UpdateCurrentScreen returns false.
        /// </summary>
        public bool IsScreenChanged()
        {
            if (lastScreen != currentScreen)
            {
                lastScreen = currentScreen;
                return true;
            }
            return false;
        }

        public bool IsCurrentScreenMobile()
        {
            return ScreenManager.GetInstance().GetContentType(currentScreen) == MSView.Models.Screen.Screen.ScreenContentType.Mobile;
        }

        /// <summary>
        /// Reads the mobile detail type. The empty-screen rules consult it only after
        /// IsCurrentScreenMobile is true.
        /// </summary>
        public bool IsCurrentScreenPC()
        {
            return ScreenManager.GetInstance().GetMobileScreenContentType(currentScreen) == MSView.Models.Screen.Screen.MobileDetailType.PC;
        }

        public bool IsCurrentScreenUSBCamApp()
        {
            string currentAppID = ScreenListManager.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.AppID;
            // Uses an exact, case-sensitive match on the top app id; a screen with no top app info
            // gives a null id and so false.
            return currentAppID == "com.quavilor.tv.UsbCameraApp" ? true : false;
        }

        private bool IsCurrentScreenCanNotLaunchCameraGuide()
        {
            if (!IsCurrentScreenUSBCamApp())
            {
                return false;
            }
            if (CommonConfig.IsUSBCamConnected)
            {
                return false;
            }
            if (CommonConfig.IsMobileCameraSupport)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The three guide launchers start the same connection guide app and differ only in the
        /// deeplink value passed as extra data.
        /// </summary>
        public void LaunchMobileCameraConnectionGuide()
        {
            FSLogger.Error("LaunchMobileCameraConnectionGuide");
            var extraData = new Dictionary<string, string>() {{"deeplink", "smartphone_mobilecamera_1"} };
            Singleton<AppLauncher>.GetInstance().LaunchApp("org.tizen.connection-guide-app", AppLauncher.LaunchType.Normal, extraData);
        }

        public void LaunchWindowPCConnectionGuide()
        {
            FSLogger.Error("LaunchWindowPCConnectionGuide");

            var extraData = new Dictionary<string, string>() { { "deeplink", "pc_screensharing_1" } };
            Singleton<AppLauncher>.GetInstance().LaunchApp("org.tizen.connection-guide-app", AppLauncher.LaunchType.Normal, extraData);
        }

        public void LaunchMacPCConnectionGuide()
        {
            FSLogger.Error("LaunchMacPCConnectionGuide");

            var extraData = new Dictionary<string, string>() { { "deeplink", "pc_airplay_1"} };
            Singleton<AppLauncher>.GetInstance().LaunchApp("org.tizen.connection-guide-app", AppLauncher.LaunchType.Normal, extraData);
        }

        public void LaunchBTAudioListApp()
        {
            FSLogger.Error("LaunchBTAudioListApp");
            // Records the selected screen as the dual sound focus screen before the Bluetooth
            // audio list app is started.
            Singleton<FocusControl>.GetInstance().SetDualSoundFocusScreen(currentScreen);
            Singleton<AppLauncher>.GetInstance().LaunchApp("org.tizen.btaudiolist", AppLauncher.LaunchType.Normal);
        }

        public bool IsDualSoundAvailable()
        {
            return SoundDistributionControl.GetInstance().IsDualSoundAvailable();
        }

        /// <summary>
        /// Both actions pass the stored screen to the state change facade, so UpdateCurrentScreen
        /// must have set it first.
        /// </summary>
        public void ChangeToControlMode(bool byMouse)
        {
            Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOnByContextualMenu(currentScreen, byMouse);
        }

        public void RemoveCurrentScreen()
        {
            Singleton<StateChangeFacade>.GetInstance().RemoveScreen(currentScreen);
        }

        /// <summary>
        /// the functions for categoryboard to show HOME WORKOUT buttons
        /// </summary>
        public bool IsLaunchedByHomeWorkoutPreset()
        {
            // True only when the launch data has launchby PRESET and presetName WORKOUT.
            var launchData = MVInfoController.GetInstance().GetMVLaunchData();
            FSLogger.Error("IsLaunchedByHomeWorkoutPreset launchBy: " + launchData.launchby + ", presetName: " + launchData.presetName );
            return (launchData.launchby == "PRESET" && launchData.presetName == "WORKOUT");
        }

        public bool IsPIPSubPosition()
        {
            // Unlike the list-building checks, this one guards against a null state and returns
            // false in that case.
            return currentState != null && currentState.IsPIPMode() && currentState.GetPIPSubPosition() == currentScreen;
        }
    }
}
