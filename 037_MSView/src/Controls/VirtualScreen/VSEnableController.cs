/*
 * Turns the Default virtual screen on when multiview starts and off when it closes, and chooses
 * which app gets focus and which windows go back into the EdenAndFullOSD zone for each
 * MultiViewOffReason. Initialize turns the Default VS on and subscribes to the default VS conflict
 * event; a conflict stores the conflicting app as the off app id and asks Exiter to exit with
 * DEFAULT_VS_CONFLICT. CheckOffReason works out the off app id. DisableVirtualScreen sets focus,
 * turns the VS off and relocates the home app, and ReallocAppByOffReason allocates windows. These
 * steps share state through singletons: the off reason in Exiter, the off app id in
 * MVInfoController, VirtualScreenContext, and the launch-by-Eden app id held by the factory.
 */
using System;
using System.Collections.Generic;

using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.Common;
using MSView.Controls.ExternalRequest;
using MSView.Controls.Layout;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Models.Multiview;
using MSView.Models.VirtualScreeen.VSInfo;

using Tizen.TV.Application;
using Tizen.TV.FLUX;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.ScreenOnScreen.VirtualScreen.Events;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

using Window = Tizen.NUI.Window;

namespace MSView.Controls.VirtualScreen
{
    /// <summary>
    /// Keeps one per-instance flag for the cold boot timeout, plus a process-wide cached device
    /// check that chooses the window check timeout.
    /// </summary>
    internal class VSEnableController
    {
        /// <summary>
        /// True only until the first enable on a device where NeedToSetTimeoutTo5sec holds. It
        /// makes that first enable use 10000 ms instead of 5000 ms. On other devices it is never
        /// cleared, and it is never read there either.
        /// </summary>
        private bool isFirstRunAfterColdBoot = false;

        /// <summary>
        /// Source and sink of the launch-by-Eden app id. CheckOffReason and AllocLaunchByEdenApp
        /// read it, and SetFocusByOffReason clears it.
        /// </summary>
        private ExternalRequestControlFactory externalRequestControlFactory;
        private VSCommonController commonController;

        /// <summary>
        /// Static cache shared by every instance. Null means the device check has not yet
        /// succeeded. After the first successful read it holds the result for the life of the
        /// process.
        /// </summary>
        private static bool? needToSetTimeoutTo5sec = null;

        public VSEnableController(ExternalRequestControlFactory externalRequestControlFactory)
        {
            this.externalRequestControlFactory = externalRequestControlFactory;
            commonController = new VSCommonController();
            // The constructor sets this again, so each new controller gets the longer first
            // timeout once.
            isFirstRunAfterColdBoot = true;
        }

        /// <summary>
        /// Turns the VS on before subscribing, so the conflict handler is attached only after
        /// VirtualScreenOn and the timeout call have returned. Calling this twice attaches the
        /// handler twice.
        /// </summary>
        public void Initialize()
        {
            EnableVirtualScreen();
            RegisterCallback();
        }

        /// <summary>
        /// Only detaches the conflict handler. Turning the VS off is done separately by
        /// DisableVirtualScreen. One call removes one subscription, so a second Initialize would
        /// leave a handler attached.
        /// </summary>
        public void Terminate()
        {
            UnregisterCallback();
        }

        #region Register & UnRegister Callback

        /// <summary>
        /// Register Callback for VS Conflict
        /// </summary>
        private void RegisterCallback()
        {
            FSLogger.Info();
            // The handler turns a conflict into an exit request with reason DEFAULT_VS_CONFLICT.
            Singleton<VirtualScreenControl>.GetInstance().OnDefaultVSConflict += OnDefaultVSConflictEvent;
        }

        /// <summary>
        /// UnRegister Callback for VS Conflict
        /// </summary>
        private void UnregisterCallback()
        {
            FSLogger.Info();
            Singleton<VirtualScreenControl>.GetInstance().OnDefaultVSConflict -= OnDefaultVSConflictEvent;
        }
        #endregion

        #region VS ON / OFF

        /// <summary>
        /// Enable VS on Default Domain
        /// </summary>
        private void EnableVirtualScreen()
        {
            FSLogger.Error("MSprofileMajor0 EnableVirtualScreen START");
            // Converts the Default VS name to its index through VirtualScreenMap. The on branch of
            // VirtualScreenOnOff also sets the window check timeout.
            VirtualScreenOnOff(true, Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(EnumVSName.Default.ToString()));
            FSLogger.Error("MSprofileMajor0 EnableVirtualScreen END");
        }

        /// <summary>
        /// 1. Set focus by off reason
        /// 2. VirtualScreen Off
        /// 3. Send relocatefullhome request
        /// </summary>
        public void DisableVirtualScreen()
        {
            // The order is fixed. Focus is moved while the VS is still on. Then the VS is switched
            // off synchronously. Finally the relocate request uses the off app id, which must
            // already be stored in MVInfoController, and the off reason, which must already be set
            // in Exiter.
            MVLogger.Error(MVLogger.MVScenario.MM, "DisableVirtualScreen START");

            // 1. Set Focus target window to make other window kbd invalid
            SetFocusByOffReason();

            // 2. VirtualScreen OFF ---------------
            VirtualScreenOnOff(false, Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(EnumVSName.Default.ToString()));

            // 3. Send relocatefullhome request
            SendRelocateFullHomeRequest();

            MVLogger.Error(MVLogger.MVScenario.MM, "DisableVirtualScreen END");
        }
        #endregion

        #region Realloc App / Check OffReason
        /// <summary>
        /// Realloc Screen by OffReason before close MV.
        /// </summary>
        /// <param name="offReason"></param>
        public void ReallocAppByOffReason(MultiViewOffReason offReason)
        {
            // Puts the windows that should stay visible after multiview closes into
            // EdenAndFullOSD. Most branches depend on the off app id stored in MVInfoController,
            // so CheckOffReason's result has to be stored first.
            FSLogger.Error($"ReallocAppByOffReason offReason:[{offReason}]");

            switch (offReason)
            {
                // A conflict means another process has taken the Default VS, so the windows are
                // left as they are.
                case MultiViewOffReason.DEFAULT_VS_CONFLICT:
                    FSLogger.Error("MV terminated by Default VS Conflict. Don't need to realloc.");
                    break;

                case MultiViewOffReason.NOT_SUPPORTED_APP:
                    AllocNotSupportedApp();
                    break;

                case MultiViewOffReason.LAUNCH_BY_EDEN:
                    AllocLaunchByEdenApp();
                    break;

                case MultiViewOffReason.POWER_OFF:
                    AllocTVViewerToEdenAndFullOSDZone();
                    break;

                // If the screen mirroring app is no longer the top app on any screen, a window is
                // allocated only when it was the last not-supported app. Otherwise nothing is
                // placed. While it is still on a screen, the off app id decides, as in the default
                // branch.
                case MultiViewOffReason.MOBILE_TERMINATE:
                    var pos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition("org.tizen.ScreenMirroring-app-tv");
                    if (pos == MVInfo.MVScreenPosition.INVAILD_SCREEN)
                    {
                        if (Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo != null
                            && Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.AppID == "org.tizen.ScreenMirroring-app-tv")
                        {
                            AllocNotSupportedApp();
                        }
                    }
                    else if (MVConfig.TvViewerList.Contains(Singleton<MVInfoController>.GetInstance().GetOffAppId()))
                    {
                        AllocTVViewerToEdenAndFullOSDZone();
                    }
                    else
                    {
                        AllocOffAppToEdenAndFullOSDZone();
                    }
                    break;

                // Off app ids in TvViewerList restore the TV viewer. Any other id moves the off
                // app's current top window into EdenAndFullOSD.
                default:
                    string appId = Singleton<MVInfoController>.GetInstance().GetOffAppId();
                    FSLogger.Error($"offAppId : [{appId}]");

                    if (MVConfig.TvViewerList.Contains(appId))
                    {
                        AllocTVViewerToEdenAndFullOSDZone();
                    }
                    else
                    {
                        AllocOffAppToEdenAndFullOSDZone();
                    }
                    break;
            }
        }

        /// <summary>
        /// Set allocated window to Root VirtualScreen when initializeSequence.
        /// </summary>
        public void AllocMVWindowOnInitialize()
        {
            // Puts the window from ContainerControl.WindowResId into the Root VS. It passes -1 and
            // an empty app id where a process id and app id would go.
            commonController.AllocWindowToVirtualScreen(EnumVSName.Root, Singleton<ContainerControl>.GetInstance().WindowResId, -1, string.Empty, true, false);
        }

        /// <summary>
        /// Set allocated window to Full VirtualScreen when LaunchInternalSequence.
        /// </summary>
        public void AllocMVWindowOnInternalStart()
        {
            // Puts the NUI main window, looked up by its TV resource id, into the Full VS.
            commonController.AllocWindowToVirtualScreen(EnumVSName.Full, TVWindow.GetResourceID(Window.Instance), -1, string.Empty, true, false);
        }

        /// <summary>
        /// Set allocated window to Default VirtuaScreen when terminate.
        /// </summary>
        public void AllocMVWindowOnTerminate()
        {
            // Makes two allocations to the Default VS: first the ContainerControl window, then the
            // NUI main window, whose resource id is read separately.
            commonController.AllocWindowToVirtualScreen(EnumVSName.Default, Singleton<ContainerControl>.GetInstance().GetWindowResID(), -1, string.Empty, true, false);

            int resId = 0;
            // CheckTime wraps only the resource id lookup, so the timing covers that call and not
            // the allocation after it.
            using (new CheckTime("Call Window.Instance.GetResourceID()"))
            {
                resId = TVWindow.GetResourceID(Window.Instance);
            }
            commonController.AllocWindowToVirtualScreen(EnumVSName.Default, resId, -1, string.Empty, true, false);
        }
        #endregion

        #region Others
        public void SetMVWindowShowOnInitialize()
        {
            FSLogger.Error($"SetMVWindowShowOnInitialize START");

            // Shows the main window straight away by resource id, without allocating it to a VS.
            commonController.ShowWindowDirectly(TVWindow.GetResourceID(Window.Instance));

            FSLogger.Error($"SetMVWindowShowOnInitialize END");
        }

        /// <summary>
        /// Check Off Reaseon and return Off App ID for releasation
        /// </summary>
        /// <param name="reason"></param>
        /// <returns></returns>
        public string CheckOffReason(MultiViewOffReason reason)
        {
            // Picks the app id that should be in front once multiview is off. Example: for
            // MOBILE_DISCONNECT with focus on SCREEN_2, if SCREEN_2's top app is in MobileAppList,
            // SCREEN_1's top app is returned. The fixed ids and the final exit-app check below can
            // replace the result with the TV viewer id.
            FSLogger.Error($"CheckOffReason reason:[{reason}]");

            // Stays empty when LANDSCAPE_ONLY_APP finds the focused screen outside the
            // landscape-only map, unless the final check below changes it.
            string appId = string.Empty;
            // Read once, before the switch, so every branch sees the same focused position.
            var curFocus = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
            switch (reason)
            {
                // when casting connection set off by smartthings.
                case MultiViewOffReason.CASTING_DISCONNECT:
                    // Returns the top app of the screen that is not the casting zone. Any other
                    // zone value gives the TV viewer id.
                    appId = GetRemainScreenTopAppID(Singleton<VirtualScreenContext>.GetInstance().CurrentCastingZone);
                    break;

                // When MobileDisConnect, we should check which screen is focused on.
                // if mobile app in focused screen, take the top app of the other screen
                case MultiViewOffReason.MOBILE_DISCONNECT:
                    // GetDefaultTopAppId already falls back to SCREEN_1 when the focused zone is
                    // empty.
                    appId = GetDefaultTopAppId(curFocus);
                    if (MVConfig.MobileAppList.Contains(appId))
                    {
                        FSLogger.Error($"Current focus app is {appId}");
                        // Focus on SCREEN_2 maps to SCREEN_1. Any other focus, including SCREEN_1,
                        // maps to SCREEN_2.
                        appId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo((curFocus == MVInfo.MVScreenPosition.SCREEN_2) ? MVInfo.MVScreenPosition.SCREEN_1 : MVInfo.MVScreenPosition.SCREEN_2).CurTopApp.AppID;
                    }
                    break;

                case MultiViewOffReason.MOBILE_TERMINATE:
                    appId = "org.tizen.ScreenMirroring-app-tv";
                    break;

                case MultiViewOffReason.USBCAM:
                    // If the USB camera is the focused zone's top app but is unplugged,
                    // GetDefaultTopAppId has already returned SCREEN_1's top app.
                    appId = GetDefaultTopAppId(curFocus);
                    // When the camera app is still the result, the off app becomes SCREEN_1's top
                    // app instead.
                    if (appId.Equals("com.quavilor.tv.UsbCameraApp"))
                    {
                        FSLogger.Error($"Current focus app is {appId}");
                        appId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(MVInfo.MVScreenPosition.SCREEN_1).CurTopApp.AppID;
                    }
                    break;

                case MultiViewOffReason.AMBIENT:
                    appId = "ambientmode";
                    break;

                case MultiViewOffReason.NOT_SUPPORTED_APP:
                    // Expects LastNotSupportAppInfo to be set for this reason.
                    appId = Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.AppID;
                    // When Depth equals 32 and the app is not in NeedToAllocTVViewerBelowAppList,
                    // the focused zone's top app is used instead. Any other depth keeps the
                    // not-supported app id.
                    if (Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.Depth == 32)
                    {
                        if (!MVConfig.NeedToAllocTVViewerBelowAppList.Contains(appId))
                        {
                            appId = GetDefaultTopAppId(curFocus);
                        }
                    }
                    break;

                case MultiViewOffReason.REMOVE_SCREEN:
                    // A stored remove position wins over focus, and the other screen's top app is
                    // returned. SetFocusByOffReason resets the stored position to INVAILD_SCREEN,
                    // so this read sees it only if it runs before DisableVirtualScreen.
                    var screenPos = (Singleton<VirtualScreenContext>.GetInstance().RemoveScreenPosition == MVInfo.MVScreenPosition.INVAILD_SCREEN) ? curFocus : Singleton<VirtualScreenContext>.GetInstance().RemoveScreenPosition;
                    appId = GetRemainScreenTopAppID(screenPos);
                    break;

                case MultiViewOffReason.VOICE:
                    FSLogger.Error($"VOICE : {Singleton<VirtualScreenContext>.GetInstance().VoiceExitZone}");

                    // The zone that voice chose to exit to supplies the top app, with the same
                    // empty-zone and camera fallbacks as GetDefaultTopAppId.
                    appId = GetDefaultTopAppId(Singleton<VirtualScreenContext>.GetInstance().VoiceExitZone);
                    break;

                case MultiViewOffReason.LAUNCH_BY_EDEN:
                    // SetFocusByOffReason clears this id, so it is only available before
                    // DisableVirtualScreen runs.
                    appId = externalRequestControlFactory.GetLaunchByEdenAppID();
                    break;

                case MultiViewOffReason.LANDSCAPE_ONLY_APP:
                    // ContainsValue checks whether the focused screen is one of the positions
                    // stored in the landscape-only map. If it is, the other screen's top app is
                    // used.
                    if (Singleton<VirtualScreenContext>.GetInstance().GetLandScapeOnlyList().ContainsValue(curFocus))
                    {
                        appId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo((curFocus == MVInfo.MVScreenPosition.SCREEN_2) ? MVInfo.MVScreenPosition.SCREEN_1 : MVInfo.MVScreenPosition.SCREEN_2).CurTopApp.AppID;
                    }
                    break;

                case MultiViewOffReason.POWER_OFF:
                    appId = "org.tizen.tv-viewer";
                    break;

                default:
                    appId = GetDefaultTopAppId(curFocus);
                    break;
            }

            // Runs for every reason, including the fixed ids. An app that is marked to exit when
            // multiview ends is replaced by the TV viewer id.
            if (Singleton<VirtualScreenContext>.GetInstance().IsTerminateExitMetaApp(appId) || MVConfig.ExitWhenMultiviewTerminatedAppList.Contains(appId))
            {
                FSLogger.Error("Exitmeta is terminate. Set OffAppId to org.tizen.tv-viewer");
                appId = "org.tizen.tv-viewer";
            }

            return appId;
        }

        /// <summary>
        /// Maps SCREEN_1 to SCREEN_2's top app and SCREEN_2 to SCREEN_1's. Every other position,
        /// such as SCREEN_3, SCREEN_4 or INVAILD_SCREEN, falls through to the TV viewer id.
        /// </summary>
        private string GetRemainScreenTopAppID(MVInfo.MVScreenPosition pos)
        {
            FSLogger.Error($"GetRemainScreenTopAppID pos:[{pos}]");

            switch (pos)
            {
                case MVInfo.MVScreenPosition.SCREEN_1:
                    return Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(MVInfo.MVScreenPosition.SCREEN_2).CurTopApp.AppID;

                case MVInfo.MVScreenPosition.SCREEN_2:
                    return Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(MVInfo.MVScreenPosition.SCREEN_1).CurTopApp.AppID;
            }

            FSLogger.Error("Pos is invalid. Return TV-Viewer AppID");
            return "org.tizen.tv-viewer";
        }
        #endregion

        #region Set Focus
        /// <summary>
        /// SetFocus by OffReason
        /// </summary>
        private void SetFocusByOffReason()
        {
            // Sends a focus request chosen by the Exiter off reason. It also tracks upZone, which
            // starts as SCREEN_1 and becomes SCREEN_2 only when REMOVE_SCREEN removes SCREEN_1 or
            // voice exits to SCREEN_2. upZone is handed to the audio focus check at the end.
            FSLogger.Error($"SetFocusByOffReason START");

            var offReason = Singleton<Exiter>.GetInstance().GetOffReason();
            MVInfo.MVScreenPosition focusPos = MVInfo.MVScreenPosition.INVAILD_SCREEN;

            FSLogger.Error($"MultiViewOffReason:[{offReason}]");

            MVInfo.MVScreenPosition upZone = MVInfo.MVScreenPosition.SCREEN_1;
            switch (offReason)
            {
                case MultiViewOffReason.MOBILE_TERMINATE:
                    // The VS name of the screen that holds screen mirroring is Invalid when no
                    // screen holds it.
                    MVInfo.MVScreenPosition pos = Singleton<ScreenListManager>.GetInstance().GetScreenMirroringExist();
                    var vsName = Singleton<ScreenManager>.GetInstance().GetVSName(pos);

                    // Without a mirroring screen, focus goes to EdenAndFullOSD if mirroring was
                    // the last not-supported app. Otherwise it goes to the zone that is focused
                    // now.
                    if (vsName == EnumVSName.Invalid)
                    {
                        if (Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo != null
                            && Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.AppID == "org.tizen.ScreenMirroring-app-tv")
                        {
                            FSLogger.Error($"This is Dex launch case");
                            SetFocus(EnumVSName.EdenAndFullOSD);
                        }
                        else
                        {
                            FSLogger.Error($"Probably ScreenMirroring is terminated before initialized");
                            SetFocusToCurrentFocusedZone();
                        }
                    }
                    else
                    {
                        SetFocus(vsName);
                    }
                    break;

                case MultiViewOffReason.MOBILE_DISCONNECT:
                    // Same test as in CheckOffReason, but on the focused screen's raw top app. A
                    // mobile app there moves focus to the other screen, where SCREEN_2 maps to
                    // SCREEN_1 and anything else maps to SCREEN_2.
                    focusPos = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
                    var curTopAppId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(focusPos).CurTopApp.AppID;
                    if (MVConfig.MobileAppList.Contains(curTopAppId))
                    {
                        SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName((focusPos == MVInfo.MVScreenPosition.SCREEN_2) ? MVInfo.MVScreenPosition.SCREEN_1 : MVInfo.MVScreenPosition.SCREEN_2));
                    }
                    else
                    {
                        SetFocusToCurrentFocusedZone();
                    }
                    break;

                case MultiViewOffReason.USBCAM:
                    focusPos = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
                    // If the camera app tops the focused zone, focus moves to SCREEN_1's VS.
                    // Otherwise it stays on the focused zone.
                    if (Singleton<ScreenListManager>.GetInstance().ExistTopAppOnScreen(focusPos, "com.quavilor.tv.UsbCameraApp"))
                    {
                        SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName(MVInfo.MVScreenPosition.SCREEN_1));
                    }
                    else
                    {
                        SetFocusToCurrentFocusedZone();
                    }
                    break;

                case MultiViewOffReason.REMOVE_SCREEN:
                    // Focus goes to the screen that remains. Example: if SCREEN_1 is removed,
                    // SCREEN_2 gets focus and becomes upZone. Any other position gives focus to
                    // SCREEN_1.
                    focusPos = (Singleton<VirtualScreenContext>.GetInstance().RemoveScreenPosition == MVInfo.MVScreenPosition.INVAILD_SCREEN) ? Singleton<FocusControl>.GetInstance().GetCurrentFocus() : Singleton<VirtualScreenContext>.GetInstance().RemoveScreenPosition;
                    if (focusPos == MVInfo.MVScreenPosition.SCREEN_1)
                    {
                        SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName(MVInfo.MVScreenPosition.SCREEN_2));
                        upZone = MVInfo.MVScreenPosition.SCREEN_2;
                    }
                    else
                    {
                        SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName(MVInfo.MVScreenPosition.SCREEN_1));
                    }
                    // Reset so a later REMOVE_SCREEN exit does not reuse this position.
                    Singleton<VirtualScreenContext>.GetInstance().RemoveScreenPosition = MVInfo.MVScreenPosition.INVAILD_SCREEN;
                    break;

                case MultiViewOffReason.VOICE:
                    var appScreenZone = Singleton<VirtualScreenContext>.GetInstance().VoiceExitZone;
                    // Only SCREEN_1 and SCREEN_2 are handled. Any other exit zone sends no focus
                    // request and leaves upZone at SCREEN_1.
                    switch (appScreenZone)
                    {
                        case MVInfo.MVScreenPosition.SCREEN_1:
                            SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName(MVInfo.MVScreenPosition.SCREEN_1));
                            break;

                        case MVInfo.MVScreenPosition.SCREEN_2:
                            SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName(MVInfo.MVScreenPosition.SCREEN_2));
                            upZone = MVInfo.MVScreenPosition.SCREEN_2;
                            break;
                    }
                    break;

                case MultiViewOffReason.LAUNCH_BY_EDEN:
                    SetFocus(EnumVSName.EdenAndFullOSD);
                    // AppID Initialization after focus process
                    externalRequestControlFactory.SetLaunchByEdenAppID(string.Empty);
                    break;

                case MultiViewOffReason.NOT_SUPPORTED_APP:
                    // With some apps, the NotSupported popup is shown without a NotSupported packet,
                    // so the off app id stays the CSFS app id.
                    if (Singleton<MVInfoController>.GetInstance().GetOffAppId().Equals(CommonConfig.CSFSAppID))
                    {
                        FSLogger.Error($"OffAppID is {CommonConfig.CSFSAppID}. Set focus to current focused screen.");
                        SetFocusToCurrentFocusedZone();
                    }

                    if (MVConfig.NotSupportedPartialAppKeepCurrentPlayingAppList.Contains(Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.AppID))
                    {
                        SetFocusToCurrentFocusedZone();
                    }
                    SetFocus(EnumVSName.EdenAndFullOSD);
                    break;

                case MultiViewOffReason.POWER_OFF:
                    SetFocus(EnumVSName.EdenAndFullOSD);
                    break;

                case MultiViewOffReason.AUTO_ROTATION:
                    // Focus follows the screen where the TV viewer is the top app. If no screen
                    // has it on top, no focus request is sent. A null top info is only logged
                    // before focusing.
                    var focusScreenPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition("org.tizen.tv-viewer");
                    if (focusScreenPosition != MVInfo.MVScreenPosition.INVAILD_SCREEN)
                    {
                        var screenTopInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(focusScreenPosition);
                        if (screenTopInfo == null)
                        {
                            FSLogger.Error("TopAppInfo is null");
                        }

                        SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName(focusScreenPosition));
                    }
                    break;

                default:
                    SetFocusToCurrentFocusedZone();
                    break;
            }

            // Runs for every reason, with SCREEN_1 unless a branch above changed upZone.
            Singleton<ResourceCenterControl>.GetInstance().CheckDefaultAudioFocus(upZone);
            FSLogger.Error($"SetFocusByOffReason END");
        }

        /// <summary>
        /// Converts the VS name to its index and asks VirtualScreenControl to focus it. The
        /// returned result is ignored by every caller here.
        /// </summary>
        private bool SetFocus(EnumVSName vsName)
        {
            FSLogger.Error($"SetFocus VSName:[{vsName}]");
            return Singleton<VirtualScreenControl>.GetInstance().SetFocusToVirtualScreen(Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString()));
        }

        /// <summary>
        /// SCREEN_1 is focused directly. SCREEN_2 to SCREEN_4 and EDEN_AND_FULL_OSD keep focus only
        /// if apps are counted in that zone and it maps to a valid VS name. Otherwise SCREEN_1 gets
        /// focus. Any other position sends no request.
        /// </summary>
        private void SetFocusToCurrentFocusedZone()
        {
            var curFocus = Singleton<FocusControl>.GetInstance().GetCurrentFocus();

            FSLogger.Error($"SetFocusToCurrentFocusedZone curFocus:[{curFocus}]");

            switch (curFocus)
            {
                case MVInfo.MVScreenPosition.SCREEN_1:
                    SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName(curFocus));
                    break;

                case MVInfo.MVScreenPosition.SCREEN_2:
                case MVInfo.MVScreenPosition.SCREEN_3:
                case MVInfo.MVScreenPosition.SCREEN_4:
                case MVInfo.MVScreenPosition.EDEN_AND_FULL_OSD:
                    // If top app of current focused is changed as tv viwer.
                    // follow focused screen
                    if (Singleton<ScreenListManager>.GetInstance().GetCurrentCnt(curFocus) != 0)
                    {
                        var curVs = Singleton<ScreenManager>.GetInstance().GetVSName(curFocus);
                        if (curVs == EnumVSName.Invalid)
                        {
                            FSLogger.Error("VSName is invalid");
                            SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName(MVInfo.MVScreenPosition.SCREEN_1));
                            return;
                        }

                        SetFocus(curVs);
                    }
                    // Focused screen doesn't have any app alloced. set focue to main screen
                    else
                    {
                        SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName(MVInfo.MVScreenPosition.SCREEN_1));
                    }
                    break;

                default:
                    FSLogger.Error($"MVScreenPosition is invalid");
                    break;
            }
        }
        #endregion

        #region Alloc Screen

        private void AllocNotSupportedApp()
        {
            FSLogger.Error($"AllocNotSupportedApp");

            // With no recorded not-supported app there is nothing to place, so even the TV viewer
            // is not restored.
            if (Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo == null)
            {
                return;
            }

            // If the app is not on a screen, and is not covered by the TV viewer or the
            // keep-playing list, the resource audio focus is set with -1.
            if (CheckIfLastNotSupportedAppIsPlaced() == false)
            {
                Singleton<ResourceCenterControl>.GetInstance().SetRscAudioFocus(-1);
            }

            // Apps that are not TV viewers get the TV viewer allocated first, then the
            // not-supported app's own window below.
            if (!MVConfig.TvViewerList.Contains(Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.AppID))
            {
                AllocTVViewerToEdenAndFullOSDZone();
            }

            FSLogger.Error($"LastNotSupportApp: [{Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.AppID}|{Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.ResID}]");
            // Alloc NotSupportedApp.
            AllocWindowToEdenAndFullOSDZone(Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.ResID, Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.AppID);
        }

        /// <summary>
        /// Moves the app launched by Eden from its screen into EdenAndFullOSD. It does nothing if
        /// the id is empty, the app is not a top app anywhere, or its top info is null.
        /// </summary>
        private void AllocLaunchByEdenApp()
        {
            FSLogger.Error($"AllocLaunchByEdenApp");

            var appid = externalRequestControlFactory.GetLaunchByEdenAppID();
            if (string.IsNullOrEmpty(appid) == false)
            {
                FSLogger.Error($"LaunchByEdenAppId:[{appid}]");

                var screenPos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(appid);
                if (screenPos != MVInfo.MVScreenPosition.INVAILD_SCREEN)
                {
                    var topAppInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(screenPos);
                    if (topAppInfo == null)
                    {
                        FSLogger.Error("TopAppInfo is null");
                        return;
                    }

                    // The TV viewer is allocated before the launched app, so for non-viewer apps
                    // both windows end up in the zone.
                    if (false == MVConfig.TvViewerList.Contains(appid))
                    {
                        AllocTVViewerToEdenAndFullOSDZone();
                    }

                    AllocWindowToEdenAndFullOSDZone(topAppInfo.CurTopApp.ResID, appid);
                }
            }
        }

        /// <summary>
        /// Uses the process id and app id of the off app's top entry. The shared helper below
        /// passes -1 instead. An unknown position or missing top info leaves the zone unchanged.
        /// </summary>
        private void AllocOffAppToEdenAndFullOSDZone()
        {
            var offAppId = Singleton<MVInfoController>.GetInstance().GetOffAppId();

            FSLogger.Error("AllocOffAppToEdenAndFullOSDZone offAppId:[" + offAppId + "]");

            var screenPos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(offAppId);
            if (screenPos == MVInfo.MVScreenPosition.INVAILD_SCREEN)
            {
                FSLogger.Error("Fail to get off app position");
            }
            else
            {
                var topAppInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(screenPos);
                if (topAppInfo != null && topAppInfo.CurTopApp != null)
                {
                    commonController.AllocWindowToVirtualScreen(EnumVSName.EdenAndFullOSD, topAppInfo.CurTopApp.ResID, topAppInfo.CurTopApp.PID, topAppInfo.CurTopApp.AppID, true, true);
                }
            }
        }

        /// <summary>
        /// The result depends on the off app id. For the TV viewer itself or apps in
        /// NeedToAllocTVViewerBelowAppList, only the viewer window is allocated. For
        /// TvViewerSubAppList apps, the viewer and then the sub app's window are allocated. Any
        /// other id, including other TvViewerList entries, allocates nothing.
        /// </summary>
        private void AllocTVViewerToEdenAndFullOSDZone()
        {
            if (Singleton<VirtualScreenContext>.GetInstance().TVViewerAppInfo == null)
            {
                FSLogger.Error("TVViewerAppInfo is null");
                return;
            }

            var offAppId = Singleton<MVInfoController>.GetInstance().GetOffAppId();
            if ("org.tizen.tv-viewer".Equals(offAppId) || MVConfig.NeedToAllocTVViewerBelowAppList.Contains(offAppId))
            {
                // Task swtich to TVViwer
                FSLogger.Error("AllocTVViewerToEdenAndFullOSDZone");
                AllocWindowToEdenAndFullOSDZone(Singleton<VirtualScreenContext>.GetInstance().TVViewerAppInfo.ResID, Singleton<VirtualScreenContext>.GetInstance().TVViewerAppInfo.AppID);
            }
            else if (MVConfig.TvViewerSubAppList.Contains(offAppId))
            {
                FSLogger.Error("AllocTVViewerSub1ToEdenAndFullOSDZone");
                AllocWindowToEdenAndFullOSDZone(Singleton<VirtualScreenContext>.GetInstance().TVViewerAppInfo.ResID, Singleton<VirtualScreenContext>.GetInstance().TVViewerAppInfo.AppID);

                // The sub app's window is added only if it is still a top app on some screen.
                var pos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(offAppId);
                if (pos == MVInfo.MVScreenPosition.INVAILD_SCREEN)
                {
                    FSLogger.Error("Could not find sub app zone. appID:[" + offAppId + "]");
                }
                else
                {
                    var topAppInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(pos);
                    if (topAppInfo != null)
                    {
                        AllocWindowToEdenAndFullOSDZone(topAppInfo.CurTopApp.ResID, topAppInfo.CurTopApp.AppID);
                    }
                }
            }
        }

        /// <summary>
        /// Allocates to EdenAndFullOSD with process id -1. The app id defaults to null when a
        /// caller leaves it out.
        /// </summary>
        private void AllocWindowToEdenAndFullOSDZone(int resID, string appid = null)
        {
            FSLogger.Error($"AllocWindowForVS Zone:[{EnumVSName.EdenAndFullOSD}] ResID:[{resID}] START");
            commonController.AllocWindowToVirtualScreen(EnumVSName.EdenAndFullOSD, resID, -1, appid, true, true);
            FSLogger.Error($"AllocWindowForVS Zone:[{EnumVSName.EdenAndFullOSD}] ResID:[{resID}] END");
        }
        #endregion

        #region Others
        /// <summary>
        /// On uses VirtualScreenOn and then sets the window check timeout. On a device where
        /// NeedToSetTimeoutTo5sec holds, the first enable on this instance uses 10000 ms and later
        /// ones use 5000 ms. Other devices use 3000 ms. Off uses VirtualScreenOnSync and then sets
        /// the timeout to 0.
        /// </summary>
        private void VirtualScreenOnOff(bool isOn, int defaultVS)
        {
            FSLogger.Error($"VirtualScreenOnOff isOn:[{isOn}] defaultVS:[{defaultVS}]");
            if (isOn)
            {
                Singleton<VirtualScreenControl>.GetInstance().VirtualScreenOn(isOn, defaultVS);

                // Only Default VS will call VirtualScreenOn, so that Timeout can be belong to each different devices
                if (NeedToSetTimeoutTo5sec)
                {
                    if (isFirstRunAfterColdBoot)
                    {
                        //notice : It's W/A for window map missing issue when cold boot. 

                        FSLogger.Error("Set window timeout to 10sec");
                        Singleton<VirtualScreenControl>.GetInstance().SetWindowCheckTimeout(10000);
                        isFirstRunAfterColdBoot = false;
                    }
                    else
                    {
                        FSLogger.Error("Set window timeout to 5sec");
                        Singleton<VirtualScreenControl>.GetInstance().SetWindowCheckTimeout(5000);
                    }
                }
                else
                {
                    Singleton<VirtualScreenControl>.GetInstance().SetWindowCheckTimeout(3000);
                }
            }
            else
            {
                Singleton<VirtualScreenControl>.GetInstance().VirtualScreenOnSync(isOn, defaultVS);
                // After a Default VS conflict the timeout is left as it was. Every other off
                // reason resets it to 0.
                if (Singleton<Exiter>.GetInstance().GetOffReason() != MultiViewOffReason.DEFAULT_VS_CONFLICT)
                {
                    Singleton<VirtualScreenControl>.GetInstance().SetWindowCheckTimeout(0);
                }
            }
        }

        /// <summary>
        /// Send Request to Relocate Full home app.
        /// AppLaunch request --> Relocate Below (Current Focused Zone - 1 Below FSAPP)
        /// </summary>
        private void SendRelocateFullHomeRequest()
        {
            // Skips the request when the off app id is empty or "ambientmode". The third test
            // reduces to: skip if the id is in TvViewerList, equals the CSFS app id, or is in
            // NeedToAllocTVViewerBelowAppList. Any other app is relocated below the CSFS app.
            var offAppId = Singleton<MVInfoController>.GetInstance().GetOffAppId();

            MVLogger.Error(MVLogger.MVScenario.MM, "SendRelocateFullHomeRequest START offAppId:[" + offAppId + "]");

            if (String.IsNullOrEmpty(offAppId))
            {
                FSLogger.Error("OffAppId is empty");
                return;
            }
            else if (offAppId.Equals("ambientmode"))
            {
                FSLogger.Error("Change to Ambient mode. Skip to relocate full home app.");
                return;
            }
            else if ((MVConfig.TvViewerList.Contains(offAppId) == false && CommonConfig.CSFSAppID.Equals(offAppId) == false) == false ||
                      MVConfig.NeedToAllocTVViewerBelowAppList.Contains(offAppId))
            {
                FSLogger.Error("Don't need to Send Request. Skip!");
                return;
            }

            // The launch extras ask for relocation below the CSFS app. They are used only on the
            // LaunchApp path.
            var dic = new Dictionary<string, string>();
            dic.Add("__K_RELOCATE_BELOW", CommonConfig.CSFSAppID);

            if (Singleton<AppInformationDataManager>.GetInstance().IsAndroidApp(offAppId))
            {
                dic.Add("SkipLaunchAndroidApp", "true");
            }

            // For NOT_SUPPORTED_APP and LAUNCH_BY_EDEN, RelocateBelow is called directly. Any
            // exception is logged and not rethrown, so DisableVirtualScreen still finishes.
            if (Singleton<Exiter>.GetInstance().GetOffReason() == MultiViewOffReason.NOT_SUPPORTED_APP
                || Singleton<Exiter>.GetInstance().GetOffReason() == MultiViewOffReason.LAUNCH_BY_EDEN
                )
            {
                MVLogger.Error(MVLogger.MVScenario.MM, "Use RelocateBelow C# API.");

                try
                {
                    AppManagerExtension.RelocateBelow(offAppId, CommonConfig.CSFSAppID);
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception: " + e.Message);
                }
            }
            else
            {
                Singleton<AppLauncher>.GetInstance().LaunchApp(offAppId, AppLauncher.LaunchType.Normal, dic, true);
            }

            MVLogger.Error(MVLogger.MVScenario.MM, "SendRelocateFullHomeRequest END");
        }

        /// <summary>
        /// An empty zone gives SCREEN_1's top app. A zone topped by the USB camera app whose camera
        /// reports disconnected also gives SCREEN_1's top app. Otherwise the zone's own top app is
        /// returned.
        /// </summary>
        private string GetDefaultTopAppId(MVInfo.MVScreenPosition curZone)
        {
            if (Singleton<ScreenListManager>.GetInstance().GetCurrentCnt(curZone) == 0)
            {
                return Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(MVInfo.MVScreenPosition.SCREEN_1).CurTopApp.AppID;
            }
            else
            {
                var curFocusedAppID = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(curZone).CurTopApp.AppID;
                if ("com.quavilor.tv.UsbCameraApp".Equals(curFocusedAppID) && CheckIfUSBCamIsConnected() == false)
                {
                    return Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(MVInfo.MVScreenPosition.SCREEN_1).CurTopApp.AppID;
                }
                else
                    return curFocusedAppID;
            }
        }

        /// <summary>
        /// Counts the app as placed when it is a top app on some screen, when it is in
        /// NeedToAllocTVViewerBelowAppList and the TV viewer is a top app somewhere, or when it is
        /// in the keep-playing list. Only called after LastNotSupportAppInfo has been checked for
        /// null.
        /// </summary>
        private bool CheckIfLastNotSupportedAppIsPlaced()
        {
            var id = Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo.AppID;
            if (Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(id) != MVInfo.MVScreenPosition.INVAILD_SCREEN)
            {
                return true;
            }

            if (MVConfig.NeedToAllocTVViewerBelowAppList.Contains(id) &&
                Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition("org.tizen.tv-viewer") != MVInfo.MVScreenPosition.INVAILD_SCREEN)
            {
                return true;
            }

            if (MVConfig.NotSupportedPartialAppKeepCurrentPlayingAppList.Contains(id))
            {
                return true;
            }

            return false;
        }
        #endregion

        private void OnDefaultVSConflictEvent(object sender, EventArgs args)
        {
            FSLogger.Error("OnDefaultVSConflictEvent");

            // Args of any other type are ignored, so no exit is requested.
            DefaultVSConflictEventArgs DefaultVSConflictEventargs = args as DefaultVSConflictEventArgs;

            if (null != DefaultVSConflictEventargs)
            {
                FSLogger.Error(String.Format("PID:[{0}]", DefaultVSConflictEventargs.json.vsConflictData.processID));
                string appId = CommonExtension.GetAppIDByPID(DefaultVSConflictEventargs.json.vsConflictData.processID);
                // If the process id cannot be resolved, its decimal text is stored as the off app
                // id, which matches no app list.
                if (string.IsNullOrEmpty(appId))
                {
                    FSLogger.Error("Fail to get AppID by PID. Set OffAppID to PID");
                    appId = DefaultVSConflictEventargs.json.vsConflictData.processID.ToString();   // If fail to get appid, set processID as appid
                }

                // The off app id is stored before the exit request with reason
                // DEFAULT_VS_CONFLICT. That reason later makes ReallocAppByOffReason skip
                // allocation and VirtualScreenOnOff keep the timeout.
                Singleton<MVInfoController>.GetInstance().SetOffAppId(appId);
                Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.DEFAULT_VS_CONFLICT, false);
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads as (IsFrameTV &amp;&amp;
        /// !IsSupportArtModeOnly) || IsProductSeroSupport. Example: a frame TV that is not
        /// art-mode-only gives true, and an art-mode-only frame TV without Sero support gives
        /// false.
        /// </summary>
        private static bool NeedToSetTimeoutTo5sec
        {
            get
            {
                if (needToSetTimeoutTo5sec == null)
                {
                    try
                    {
                        needToSetTimeoutTo5sec = CommonConfig.IsFrameTV && !CommonConfig.IsSupportArtModeOnly || CommonConfig.IsProductSeroSupport;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to check. error " + e.Message);
                        // A failed check returns false without caching, so the next read tries
                        // again.
                        return false;
                    }
                }
                return needToSetTimeoutTo5sec.Value;
            }
        }

        /// <summary>
        /// Reads the camera connect status from vconf. 0 means disconnected, any other value means
        /// connected, and a read exception is treated as disconnected.
        /// </summary>
        private bool CheckIfUSBCamIsConnected()
        {
            FSLogger.Error();
            try
            {
                int isConnected;
                Vconf.GetInt("memory/camera/camera_connect_status", out isConnected);

                if (isConnected == 0)
                {
                    FSLogger.Error($"USB Cam is disconnected. isConnected:[{isConnected}]");
                    return false;
                }
                FSLogger.Error($"USB Cam is connected. isConnected:[{isConnected}]");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get memory/camera/camera_connect_status. error " + e.Message);
            }

            return false;
        }
    }
}
