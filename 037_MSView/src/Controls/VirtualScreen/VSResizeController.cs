/*
 * Keeps the multiview layout in step with window resize events from virtual screens. OnResize is
 * the main entry point: it drops or defers events (before initialization, during a state change,
 * from excluded apps, with zero sizes), then adds a screen for mobile-list apps, holds back the
 * fixed-ID app's resize behind a 4-second timer, or hands the size to RequestResize. RequestResize
 * stores the zone size and switches the zone between landscape and portrait by its width/height
 * ratio, writing the old size back when the switch is refused. Initialize and Terminate attach and
 * detach the handlers, and CheckResizeCallback may attach the virtual-screen handler early.
 * Screen-count and rotation-sensor changes feed the same resize path and timer.
 */
using MSView.Models.VirtualScreeen.VSInfo;
using System;
using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.KPI;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Models.AppInfo;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;
using MSView.Models.Screen;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.ScreenOnScreen.VirtualScreen.Events;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.NUI;

using MVScreenPosition = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;
using MVLayoutChangeAction = MSView.Models.MVLayout.LayoutChangeAction;

namespace MSView.Controls.VirtualScreen
{
    internal class VSResizeController
    {
        /// <summary>
        /// resizePosition, resizeWidth and resizeHeight hold the last size seen for the fixed-ID
        /// app so ResizeTimerCallback can apply it once the timer fires.
        /// </summary>
        private MVScreenPosition resizePosition;
        private int resizeWidth;
        private int resizeHeight;

        VirtualScreenControl vscontrol = null;
        VirtualScreenContext vscontext = null;
        StateMachineControl stateMachine = null;

        /// <summary>
        /// True between Initialize and Terminate; OnResize and OnScreenCntChange check it because
        /// their subscriptions can exist outside that window.
        /// </summary>
        private bool isInitDone = false;
        /// <summary>
        /// Set when CheckResizeCallback has already attached OnResize to vscontrol, so Initialize
        /// skips attaching it a second time.
        /// </summary>
        private bool isRegisterBeforeInit = false;

        /// <summary>
        /// Null means no delayed resize is pending; StartResizeTimer, ResizeTimerCallback and
        /// OnChangeRotationState use that null check to keep at most one timer.
        /// </summary>
        Tizen.NUI.Timer resizeTimer = null;

        public VSResizeController()
        {
            vscontrol = Singleton<VirtualScreenControl>.GetInstance();
            vscontrol.SetWindowResizeCallback(IntPtr.Zero);
            vscontext = Singleton<VirtualScreenContext>.GetInstance();
            stateMachine = Singleton<StateMachineControl>.GetInstance();

            // This subscription is made in the constructor and is not removed in Terminate, so
            // OnScreenCntChange guards itself with isInitDone.
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange += OnScreenCntChange;
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
            isInitDone = true;

            // If the handler was attached early, only the flag is cleared here. A later Terminate
            // then removes that single subscription.
            if (isRegisterBeforeInit)
            {
                isRegisterBeforeInit = false;
            }
            else
            {
                vscontrol.OnResize += OnResize;
            }

            // OnResize queues events on DelayJobControl while a state change is running, and the
            // same handler is subscribed to DelayJobControl's own OnResize event.
            Singleton<DelayJobControl>.GetInstance().OnResize += OnResize;
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");
            isInitDone = false;

            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;
            Singleton<DelayJobControl>.GetInstance().OnResize -= OnResize;
            // Removing with -= drops one subscription, whichever of CheckResizeCallback or
            // Initialize added it.
            vscontrol.OnResize -= OnResize;
        }

        public void CheckResizeCallback()
        {
            // Once Initialize has run, the handler is already attached, so this only acts before
            // initialization.
            if (!isInitDone)
            {
                FSLogger.Info("Set Resize Callback");
                isRegisterBeforeInit = true;
                vscontrol.OnResize += OnResize;
            }
        }

        /// <summary>
        /// Handles three cases. A zero width or height is only logged. If the zone is the one
        /// waiting on a launch size, an exact size match clears the launch size; any other size is
        /// only logged, and the layout is left unchanged either way. All other sizes go to the
        /// ratio-based rotation below.
        /// </summary>
        private void RequestResize(MVScreenPosition target, int w, int h)
        {
            if (w == 0 || h == 0)
            {
                FSLogger.Error($"something wrong. width[{w}] height[{h}]");
            }
            else if(Singleton<ScreenSizeManager>.GetInstance().LaunchSizeState != MVScreenPosition.ScreenPositionEmpty &&
                    Singleton<ScreenSizeManager>.GetInstance().LaunchSizeState == target)
            {
                if (Singleton<ScreenSizeManager>.GetInstance().LaunchSizeWidth == w &&
                    Singleton<ScreenSizeManager>.GetInstance().LaunchSizeHeight == h)
                {
                    Singleton<ScreenSizeManager>.GetInstance().InitLaunchAppSize();
                }
                else
                {
                    FSLogger.Error($"something wrong. width[{w}] height[{h}]");
                }
            }
            else
            {
                // Example: 1920x1080 gives about 1.78 (landscape), 1080x1920 gives 0.5625
                // (portrait), and a square 1000x1000 gives exactly 1.0, which the >= tests below
                // count as landscape.
                double ratio = (double)w / h;
                //원래 크기의 리퀘스트 들어오면 관리하지 않는다.
                int x, y;
                // x and y are the currently stored size for the zone, kept so they can be written
                // back if the rotation request fails.
                Singleton<ScreenSizeManager>.GetInstance().GetReceiveZoneSize(target, out x, out y);
                // A size equal to the stored one is ignored, unless it is landscape-shaped while
                // the zone is portrait. In that case Landscape is requested here, and the steps
                // below store the same size and request Landscape again.
                if(x == w && y == h)
                {
                    MVState state = stateMachine.GetCurMVState();
                    if(ratio >= 1.0 && state.GetScreenRotationType(target) == ScreenRotationType.Portrait)
                    {
                        Singleton<StateChangeFacade>.GetInstance().ChangeRatioType(target, ScreenRotationType.Landscape);
                    }
                    else
                    {
                        FSLogger.Error("Same Size Do Nothing");
                        return;
                    }
                }
                //원래 크기로 되돌리는 리퀘스트가 아닌경우 관리한다.
                FSLogger.Error($"width[{w}] height[{h}]");
                // The new size is stored before ChangeRatioType is called; when the facade returns
                // false, x and y are restored so the stored size matches the layout that stayed in
                // place.
                Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(target, w, h);

                if (ratio >= 1.0)
                {
                    if (!Singleton<StateChangeFacade>.GetInstance().ChangeRatioType(target, ScreenRotationType.Landscape))
                    {
                        Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(target, x, y);
                    }
                }
                else
                {
                    if (!Singleton<StateChangeFacade>.GetInstance().ChangeRatioType(target, ScreenRotationType.Portrait))
                    {
                        Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(target, x, y);
                    }
                }
            }
        }

        private void OnResize(object sender, EventArgs args)
        {
            using (CheckTime checkTime = new CheckTime("OnResize Test"))
            {
                FSLogger.Error($"OnResize [{args}]");
                var e = args as WindowResizeEventArgs;
                // Arguments of any other type are logged and otherwise ignored.
                if (e != null)
                {
                    FSLogger.Error($"OnResize [{e.width}][{e.height}] [{e.resid}] [{e.vsid.ToString()}]");
                    // Before Initialize, the only effect is clearing the pending launch size when
                    // the event's zone and exact size match it. Nothing changes the layout at this
                    // stage.
                    if (!isInitDone)
                    {
                        if (Singleton<ScreenSizeManager>.GetInstance().LaunchSizeState != MVScreenPosition.ScreenPositionEmpty &&
                            Singleton<ScreenSizeManager>.GetInstance().LaunchSizeState == Singleton<ScreenManager>.GetInstance().GetZonePosition(e.vsid))
                        {
                            if (Singleton<ScreenSizeManager>.GetInstance().LaunchSizeWidth == e.width &&
                                Singleton<ScreenSizeManager>.GetInstance().LaunchSizeHeight == e.height)
                            {
                                Singleton<ScreenSizeManager>.GetInstance().InitLaunchAppSize();
                            }
                        }
                        return;
                    }
                    MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
                    if (curState == null)
                    {
                        FSLogger.Error("curState is null");
                        return;
                    }
                    MVScreenPosition pos = Singleton<ScreenManager>.GetInstance().GetZonePosition(e.vsid);
                    // Virtual screens that map to no zone are ignored.
                    if (pos == MVScreenPosition.ScreenPositionEmpty)
                    {
                        FSLogger.Error("ignore this resize");
                        return;
                    }
                    if (e.width == 0 || e.height == 0)
                    {
                        return;
                    }
                    else if (Singleton<StateMachineControl>.GetInstance().IsChangingStatus())
                    {
                        FSLogger.Error("********************************************************************");
                        FSLogger.Error("Current[" + Singleton<StateMachineControl>.GetInstance().GetCurStatus() + "] it is not PostCondition or Init. Delay this request");
                        FSLogger.Error("********************************************************************");
                        Singleton<DelayJobControl>.GetInstance().AddDelayJob(DelayJobControl.DelayJobType.WindowResize, sender, args, MultiViewOffReason.OTHERS);
                        return;
                    }
                    try
                    {
                        // Any exception from the app lookup or from the layout calls below is
                        // caught and logged, so a failed event leaves the layout as it was.
                        string appId = CommonExtension.GetAppIDByPID(e.pid);
                        FSLogger.Error($"appid[{appId}] e.pid[{e.pid}] e.width[{e.width}] e.height[{e.height}]");
                        // Windows of these three fixed app IDs never change the layout.
                        if (appId == "com.quavilor.tv.sboard-app" || appId == "ise-default-tv" || appId == "com.quavilor.tizen.autofill-app")
                            return;
                        // The screen count is cast to a position so that comparing its number with
                        // pos tells whether pos lies beyond the screens currently in use.
                        MVScreenPosition newScreenPos = (MVScreenPosition)curState.GetScreenCount();
                        AppInformation appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appId);
                        // A landscape-only app reporting a portrait-shaped size is dropped
                        // outright, before any rotation or add logic.
                        if (appInfo != null &&
                            appInfo.AppMeta.IsLandscapeOnly && ((double)e.width / e.height < 1.0))
                        {
                            //이 앱은 가로앱인데 세로로 들어왔음. 이 경우 무조건 무시해야함
                            //세로앱이 가로로 변경되는 경우는 resize편 참고
                            return;
                        }

                        // Apps with a non-default maximization type continue only when
                        // CheckNeedsToResized approves.
                        if (appInfo != null &&
                            (appInfo.AppMeta.MultiviewScreenMaximizationType != Models.AppInfo.AppMetadata.ScreenMaximizationType.DEFAULT))
                        {
                            FSLogger.Error($"appid[{appId}]appInfo.AppMeta.MultiviewScreenMaximizationType [{appInfo.AppMeta.MultiviewScreenMaximizationType}]");
                            if (!CheckNeedsToResized(curState))
                            {
                                return;
                            }
                        }
                        double ratio = (double)e.width / e.height;
                        if (curState.IsControlMode())
                        {
                            // Two-view control mode with a mobile-list app, when Screen2 is empty
                            // or holds non-mobile content: fix the saved return states, store the
                            // size and leave control mode, skipping every later branch.
                            if ((CommonConfig.NumOfViews == 2)
                                && MVConfig.MobileAppList.Contains(appId)
                                && (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(MVScreenPosition.Screen2)
                                || Singleton<ScreenManager>.GetInstance().GetContentType(MVScreenPosition.Screen2) != Models.Screen.Screen.ScreenContentType.Mobile))
                            {
                                MVLayoutChangeAction layoutAction = MVLayoutChangeAction.Screen2_Rotate;

                                // Each saved return state is rotated only if its Screen2
                                // orientation differs from the new shape. Here ratio > 1 is used,
                                // so an exact 1.0 counts as portrait, unlike the >= 1.0 used in
                                // RequestResize.
                                if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.GetScreenRotationType(MVScreenPosition.Screen2)
                                    != (ratio > 1 ? ScreenRotationType.Landscape : ScreenRotationType.Portrait))
                                {
                                    Singleton<StateMachineControl>.GetInstance().SetReturnStateOfControl(layoutAction);
                                }

                                if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetScreenRotationType(MVScreenPosition.Screen2)
                                    != (ratio > 1 ? ScreenRotationType.Landscape : ScreenRotationType.Portrait))
                                {
                                    Singleton<StateMachineControl>.GetInstance().SetReturnStateOfPIP(layoutAction);
                                }
                                Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(pos, e.width, e.height);
                                Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOffByChangingViewing();
                                return;
                            }
                            else
                            {
                                // Otherwise the count is taken from the state that control mode
                                // will return to, not from the control-mode state itself.
                                newScreenPos = (MVScreenPosition)Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.GetScreenCount();
                            }
                            /*
                                이미 스크린이 다른 UHD가 등장해있고 컨트롤모드인 상황에서
                                새로운 크기로 넘어오는 UHD의 경우는
                                하위 분기로 가지않도록 막아야한다.
                            */
                            if ((int)newScreenPos >= (int)pos
                                && MVConfig.MobileAppList.Contains(appId)
                                && Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(pos))
                            {
                                // Control mode is left here, but the event still goes on to the
                                // branches below.
                                Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOffByChangingViewing();
                            }
                        }

                        // A mobile-list app on a zone beyond the screens in use adds a new screen
                        // oriented by the ratio. The second argument is always true in this branch
                        // because the condition already checked list membership.
                        if ((int)newScreenPos < (int)pos && MVConfig.MobileAppList.Contains(appId))
                        {
                            Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(pos, e.width, e.height);
                            if (ratio >= 1.0)
                            {
                                Singleton<StateChangeFacade>.GetInstance().AddScreen(MVLayoutChangeAction.LandScapeScreen_Add, MVConfig.MobileAppList.Contains(appId));
                            }
                            else
                            {
                                Singleton<StateChangeFacade>.GetInstance().AddScreen(MVLayoutChangeAction.PortraitScreen_Add, MVConfig.MobileAppList.Contains(appId));
                            }
                        }
                        else if (appId == "com.quavilor.tv.cobalt-yt" && Singleton<VirtualScreenContext>.GetInstance().IsYoutubeLaunchState == true)
                        {
                            // For the fixed-ID app during its launch state, the size is only saved
                            // and the timer started. The rotation itself is left to
                            // ResizeTimerCallback, and a later event before the timer fires
                            // overwrites the saved values.
                            resizeWidth = e.width;
                            resizeHeight = e.height;
                            resizePosition = pos;
                            StartResizeTimer();
                            if (Singleton<ScreenSizeManager>.GetInstance().LaunchSizeState != MVScreenPosition.ScreenPositionEmpty
                                && Singleton<ScreenSizeManager>.GetInstance().LaunchSizeState == pos
                                && Singleton<ScreenSizeManager>.GetInstance().LaunchSizeWidth == e.width
                                && Singleton<ScreenSizeManager>.GetInstance().LaunchSizeHeight == e.height)
                            {
                                Singleton<ScreenSizeManager>.GetInstance().InitLaunchAppSize();
                            }
                            // In PIP mode the saved PIP return state is rotated now if its
                            // orientation for this zone differs from the new shape.
                            if (curState.IsPIPMode())
                            {
                                if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetScreenRotationType(pos)
                                    != (ratio > 1 ? ScreenRotationType.Landscape : ScreenRotationType.Portrait))
                                {
                                    MVLayoutChangeAction pipAction = MVLayoutUtil.GetRotateActionByMVScreenPosition(pos);
                                    Singleton<StateMachineControl>.GetInstance().SetReturnStateOfPIP(pipAction);
                                }
                            }
                        }
                        else
                        {
                            // All remaining cases take the ratio-based path directly.
                            RequestResize(pos, e.width, e.height);
                        }
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error("Fail to get appId " + ex.Message);
                    }
                }
            }
        }

        void OnChangeRotationState(RotationState CurrentStateSensorAPI)
        {
            FSLogger.Error("OnChangeRotationState");
            // During the launch state, an existing timer is restarted so the 4-second wait begins
            // again from this sensor change.
            if (Singleton<VirtualScreenContext>.GetInstance().IsYoutubeLaunchState)
            {
                if (resizeTimer != null)
                {
                    resizeTimer.Stop();
                    resizeTimer.Start();
                }
            }
            else
            {
                // Outside the launch state, the state is switched on and any pending timer is
                // discarded without running its callback.
                Singleton<VirtualScreenContext>.GetInstance().IsYoutubeLaunchState = true;

                if (resizeTimer != null)
                {
                    resizeTimer.Stop();
                    resizeTimer = null;
                }
            }
        }

        private void StartResizeTimer()
        {
            // Only one timer exists at a time; repeated events while it is pending just update the
            // saved size and position.
            if (resizeTimer == null)
            {
                resizeTimer = new Tizen.NUI.Timer(4000);
                resizeTimer.Tick += ResizeTimerCallback;
                resizeTimer.Start();
            }
        }

        /// <summary>
        /// When the fixed-ID app is still on top in the saved zone and its orientation differs from
        /// the saved shape, the saved size goes through RequestResize. After that the zone's dim is
        /// removed and the launch state is cleared. Returning false stops the NUI timer, and
        /// resetting the field lets StartResizeTimer create a new one.
        /// </summary>
        private bool ResizeTimerCallback(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            FSLogger.Error("ResizeTimerCallback");
            var curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();

            //youtube resize timer 처리
            if ((Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(resizePosition).CurTopApp.AppID == "com.quavilor.tv.cobalt-yt"))
            {
                if (curState.GetScreenRotationType(resizePosition) !=
                    ((double)resizeWidth / resizeHeight >= 1.0 ? ScreenRotationType.Landscape : ScreenRotationType.Portrait))
                {
                    RequestResize(resizePosition, resizeWidth, resizeHeight);
                }
            }

            Singleton<VirtualScreenControl>.GetInstance().DisableVirtualScreenDim(Singleton<ScreenManager>.GetInstance().GetVSNum(resizePosition));

            Singleton<VirtualScreenContext>.GetInstance().IsYoutubeLaunchState = false;

            resizeTimer = null;
            return false;
        }

        /// <summary>
        /// Returns true only in the three-screen layout when a content-selected zone is set and
        /// that zone is portrait.
        /// </summary>
        private bool CheckNeedsToResized(MVState curState)
        {
            FSLogger.Error($"CheckNeedToResized {Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone}");
            if (Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone != MVScreenPosition.ScreenPositionEmpty
                    && curState.GetScreenType() == ScreenType.Screen3
                    )
            {
                if (curState.GetScreenRotationType(Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone)
                    == ScreenRotationType.Portrait
                    )
                {
                    FSLogger.Error("Need To Resized");
                    return true;
                }
            }
            return false;
        }

        private void OnScreenCntChange(MVScreenPosition pos, int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            FSLogger.Error($"OnScreenCntChange screenPos:[{pos}] [{preCount}][{preTopApp.AppID}] -> [{curCount}][{curTopApp.AppID}]");

            if (!isInitDone)
            {
                FSLogger.Error("VirtualScreenManager is not initialized");
                return;
            }

            // Runs only when no next state is pending, which means no transition is in progress.
            var opState = Singleton<StateMachineControl>.GetInstance().GetNextMVState() == null ? Singleton<StateMachineControl>.GetInstance().GetCurMVState() : null;
            if (opState == null)
                return;

            // Only a non-empty zone topped by a mobile-list app is handled, and the KPI report is
            // sent whenever it is.
            if (curCount != 0 && MVConfig.MobileAppList.Contains(curTopApp.AppID))
            {
                //(Add의 경우에 Resize는 안들어 옴....)
                int width, height;
                Singleton<ScreenSizeManager>.GetInstance().GetReceiveZoneSize(pos, out width, out height);
                //KPI : Connect Phone
                KPIManager.API.SendKPIConnectMobile(curTopApp.Width, curTopApp.Height);
                // When the top app's width equals the stored width and the height also matches,
                // RequestResize's same-size check makes this a no-op unless the zone is portrait
                // and the size is landscape-shaped.
                if (curTopApp.Width == width)
                {
                    // Resize에서 들어오기전에 Add에서 먼저 들어온 경우에는 여기서 추가 action을 넣어줘야 한다.
                    RequestResize(pos, curTopApp.Width, curTopApp.Height);
                }
            }
        }
    }
}
