/*
 * Decides which mode to request at each phase of a state-machine transition, with
 * ModeControl.OnChangeStatus sending the PreCondition, Ready-or-Done and PostCondition phases
 * here. The three steps share the nextMode reservation. The PreCondition step or a screen-count
 * callback can set it, the Ready-or-Done step uses it for non-launch transitions, and the
 * PostCondition step applies it and always clears it. Each decision ends in RequestChangeMode,
 * which records the mode and raises OnChangeMode, so a later call in the same transition becomes
 * the current mode.
 */
using System; using Tizen.NUI; using static Tizen.TV.ScreenOnScreen.Common.MVInfo; using Tizen.TV.ScreenOnScreen.MVLaunchData; using Tizen.TV.ScreenOnScreen.StateMachine; using Tizen.TV.Service.CoBA.Common; using MSView.Controls.Common; using MSView.Controls.Screen; using MSView.Controls.VirtualScreen; using MSView.Controls.StateChange; using MSView.Models.Layout; using MSView.Models.Multiview; using MSView.Models.MVLayout; using MSView.Models.Screen;  
using ScreenContentType = MSView.Models.Screen.Screen.ScreenContentType;

namespace MSView.Controls.Layout
{
    public partial class ModeControl
    {

        #region Inner StateMachine

        private void ProcessPreCondition(MVState dest, RequestInfo info)
        {
            // Only operation and launch requests have preconditions; any other reason returns
            // without requesting anything.
            switch (info.Reason)
            {
                case RequestReason.OPERATION:
                    // A PIP toggle from mobile switches straight to Viewing against the
                    // destination state before the transition goes on.
                    if (dest.IsPIPMode() && 
                        info.Action == "PIPToggleByMobile")
                    {
                        RequestChangeMode(MVMode.Viewing, dest);
                    }
                    break;

                case RequestReason.LAUNCH:
                    // Reserves a launch mode in nextMode; the Ready-or-Done step leaves a launch
                    // reservation alone, so ProcessPostCondition applies it.
                    CheckLaunchType();
                    break;
            }
        }

        /// <summary>
        /// Runs once per transition: on Ready when there is no animation, otherwise on Done. A
        /// control destination wins first, then a reserved nextMode, then the launch skip,
        /// rotation, reset, the setting modes that survive a rotation check, and the PIP rules;
        /// anything else falls back to Viewing.
        /// </summary>
        private void ProcessReadyOrDone(MVState src, MVState dest, RequestInfo info)
        {
            if (dest.IsControlMode())
            {
                RequestChangeMode(MVMode.Control, dest);
                return;
            }

            // For a launch the reservation stays intact and nothing is requested here. For other
            // reasons it is used once and cleared, and a transition leaving control mode lands in
            // Viewing instead of the reserved mode.
            if (nextMode != MVMode.Invalid)
            {
                if (info.Reason != RequestReason.LAUNCH)
                {
                    if (src.IsControlMode())
                    {
                        RequestChangeMode(MVMode.Viewing, dest);
                    }
                    else
                    {
                        RequestChangeMode(nextMode, dest);
                    }

                    nextMode = MVMode.Invalid;
                }

                return;
            }

            if (info.Reason == RequestReason.LAUNCH)
            {
                // Mobile and casting launches request no mode in this phase.
                if (MVInfoController.GetInstance().LaunchInfo.LaunchType == LaunchInfo.LaunchTypeEnum.Mobile ||
                    MVInfoController.GetInstance().LaunchInfo.LaunchType == LaunchInfo.LaunchTypeEnum.Casting)
                {
                    FSLogger.Error("skip mode change ==> after alloc app, mode will be changed");
                    return;
                }
            }

            if (info.Reason == RequestReason.DEVICE_ROTATION)
            {
                RequestChangeMode(MVMode.Viewing, dest);
            }
            else if (info.Reason == RequestReason.SCREEN_LAYOUT_RESET)
            {
                RequestChangeMode(MVMode.Viewing, dest);
            }
            else if(curMode == MVMode.ScreenPositionSetting && dest.GetDeviceRotationType() == DeviceRotationType.Portrait)
            {
                FSLogger.Error("Maintain ScreenPositionSetting mode.");
                // Called without a target state, so RequestChangeMode uses the state machine's
                // current state rather than dest; the same holds for the other two setting modes
                // below.
                RequestChangeMode(MVMode.ScreenPositionSetting);
            }
            else if(curMode == MVMode.ScreenSizeSetting && src.GetDeviceRotationType() == dest.GetDeviceRotationType())
            {
                FSLogger.Error("Maintain ScreenSizeSetting mode.");
                RequestChangeMode(MVMode.ScreenSizeSetting);
            }
            else if (curMode == MVMode.ScreenSwitchSetting && dest.GetDeviceRotationType() == DeviceRotationType.Landscape)
            {
                FSLogger.Error("Maintain ScreenSwitchSetting mode.");
                RequestChangeMode(MVMode.ScreenSwitchSetting);
            }
            else if (dest.IsPIPMode())
            {
                if (src.IsControlMode())
                {
                    RequestChangeMode(MVMode.Viewing, dest);
                }
                else if (src.IsPIPMode() && src.GetLayoutSizeType() != dest.GetLayoutSizeType())
                {
                    RequestChangeMode(MVMode.Viewing, dest);
                }
                else if ((curMode != MVMode.Viewing &&
                          curMode != MVMode.Invalid &&
                          src.GetDeviceRotationType() == dest.GetDeviceRotationType()) == false ||
                          (src.IsPIPMode() == true && curMode == MVMode.Edit ))
                {
                    // The condition is a negation. PIPSetting is reached only when curMode is
                    // neither Viewing nor Invalid, the rotation type is unchanged, and the source
                    // was not already PIP while in Edit. Example: curMode Edit, a non-PIP source
                    // and the same rotation give PIPSetting, while curMode Viewing gives Viewing.
                    RequestChangeMode(MVMode.Viewing, dest);
                }
                else
                {
                    RequestChangeMode(MVMode.PIPSetting, dest);
                }
            }
            else
            {
                RequestChangeMode(MVMode.Viewing, dest);
            }
        }

        /// <summary>
        /// A pending nextMode is requested first, and then the request reason may request another
        /// mode on top of it, in which case the last request becomes curMode.
        /// </summary>
        private void ProcessPostCondition(MVState src, MVState dest, RequestInfo info)
        {
            MVScreenPosition curFocus = FocusControl.GetInstance().GetCurrentFocus();
            if (nextMode != MVMode.Invalid)
            {
                // 원터치 실행된 앱이 모바일인 경우 뷰잉모드로 전환
                if (nextMode == MVMode.Edit &&
                    ScreenManager.GetInstance().GetContentType(curFocus) == ScreenContentType.Mobile)
                {
                    // A reserved Edit becomes Viewing when the focused screen holds mobile
                    // content.
                    nextMode = MVMode.Viewing;
                }
                RequestChangeMode(nextMode, dest);
            }

            switch (info.Reason)
            {
                case RequestReason.LAUNCH:
                    if (VirtualScreenContext.GetInstance().SkipReceiveKeyEvent)
                    {
                        FSLogger.Error("This is Init state");

                        // The flag limits this block to the launch after it was set. Key reception
                        // is enabled through the 1 ms one-shot timer, and clearing the flag keeps
                        // later launches from starting it again.
                        firstLaunchTimer.Tick += OnFirstLaunchTime;
                        firstLaunchTimer.Start();

                        VirtualScreenContext.GetInstance().SkipReceiveKeyEvent = false;
                    }

                    if (FocusControl.GetInstance().GetCurrentFocus() == MVScreenPosition.Full &&
                        ScreenListManager.GetInstance().IsScreenEmpty(MVScreenPosition.Full))
                    {
                        FSLogger.Error("AddFrameRenderedCallback");
                        // With an empty full-screen focus the mode choice waits for the first
                        // rendered frame. That frame starts a 400 ms timer that may request Edit.
                        Window.Instance.AddFrameRenderedCallback(InitFrameRenderedCallback, 0);
                    }
                    else if (nextMode == MVMode.Invalid)
                    {
                        // A launch with no reservation still ends in Viewing; a reserved mode was
                        // already requested above, because nextMode is only cleared at the end.
                        FSLogger.Error("nextMode is Invalid");
                        RequestChangeMode(MVMode.Viewing, dest);
                    }
                    break;

                case RequestReason.DEVICE_ROTATION:
                    MVLaunchBy launcheBy = MVInfoController.GetInstance().LaunchInfo.LaunchBy;
                    ScreenContentType screenContentType = ScreenManager.GetInstance().GetContentType(curFocus);

                    // After a rotation, Edit is requested for EDEN launches. Remote-control
                    // launches get Edit too, unless the focused screen shows the add-screen or a
                    // locked app.
                    if ((launcheBy == MVLaunchBy.REMOTE_CONTROL && screenContentType != ScreenContentType.AddScreen && screenContentType != ScreenContentType.LockedApp) ||
                         launcheBy == MVLaunchBy.EDEN)
                    {
                        RequestChangeMode(MVMode.Edit, dest);
                    }
                    break;

                case RequestReason.OPERATION:
                    // An operation that leaves a focused mobile screen empty goes to Edit;
                    // otherwise a control destination re-requests Control.
                    if (ScreenManager.GetInstance().GetContentType(curFocus) == ScreenContentType.Mobile &&
                        ScreenListManager.GetInstance().IsScreenEmpty(curFocus))
                    {
                        RequestChangeMode(MVMode.Edit, dest);
                    }
                    else if (dest.IsControlMode())
                    {
                        RequestChangeMode(MVMode.Control, dest);
                    }
                    break;
            }

            // The reservation lasts for one transition only, whatever was requested above.
            nextMode = MVMode.Invalid;
        }

        #endregion Inner StateMachine

    }
}
