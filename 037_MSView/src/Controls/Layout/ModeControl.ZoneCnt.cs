/*
 * Turns changes in a zone's app count into mode requests. ModeControl.OnScreenCntChange first
 * calls CheckIfStateChanging, which absorbs the callback during a transition and can only reserve
 * nextMode for the state-machine steps. Otherwise IsValidScreenCntCallback drops non-changes,
 * ChangeToControlModeIfContentSelected may move a selected zone into control mode, and
 * ApplyChangedZoneCnt picks a handler from the before and after counts. The handlers read curMode
 * and the state machine's current state, and they end in RequestChangeMode or a screen removal.
 */
using static Tizen.TV.ScreenOnScreen.Common.MVInfo; using Tizen.TV.ScreenOnScreen.MVLaunchData; using Tizen.TV.ScreenOnScreen.StateMachine; using Tizen.TV.Service.CoBA.Common; using MSView.Controls.AppInfo; using MSView.Controls.Common; using MSView.Controls.Screen; using MSView.Controls.StateChange; using MSView.Controls.VirtualScreen; using MSView.Controls.Voice;               using MSView.Models.Layout; using MSView.Models.Multiview; using MSView.Models.Screen;   using MSView.Models.VirtualScreeen.VSInfo;   
using ScreenContentType = MSView.Models.Screen.Screen.ScreenContentType;

using System;
using System.Collections.Generic;

namespace MSView.Controls.Layout
{
    public partial class ModeControl
    {
        #region ScreenCnt Check and Update

        /// <summary>
        /// Returns true whenever the state machine is mid-transition, and the caller then does
        /// nothing more; false means normal handling.
        /// </summary>
        private bool CheckIfStateChanging(MVScreenPosition zoneType, int preCount, int curCount, MVScreenPosition curFocus)
        {
            if (StateMachine.GetInstance().IsChangingStatus)
            {
                FSLogger.Error("Ignore. Because State Changing.....");
                // state machine 정보에 따라 다음 모드를 예약....
                if (zoneType == curFocus && preCount >= 1 && curCount == 0)
                {
                    FSLogger.Error(string.Format("[{0}] is empty.", zoneType));
                    switch (zoneType)
                    {
                        case MVScreenPosition.Main:
                            nextMode = MVMode.Edit;
                            break;
                        case MVScreenPosition.Full:
                            if (ScreenManager.GetInstance().GetContentType(zoneType) == ScreenContentType.Mobile)
                                nextMode = MVMode.Viewing;
                            else
                                nextMode = MVMode.Edit;
                            break;
                    }
                    FSLogger.Error(string.Format("[{0}] Set nextMode:[{1}]", zoneType, nextMode));
                }

                RequestInfo requestInfo = StateMachine.GetInstance().ChangeRequestInfo;
                // Outside a launch nothing further is reserved, but the callback is still
                // absorbed.
                if (requestInfo.Reason != RequestReason.LAUNCH)
                {
                    return true;
                }

                LaunchInfo.LaunchTypeEnum launchType = MVInfoController.GetInstance().LaunchInfo.LaunchType;
                if (launchType != LaunchInfo.LaunchTypeEnum.AppBooting && launchType != LaunchInfo.LaunchTypeEnum.Eden)
                    return true;
                // During a boot or EDEN launch, Full gaining its first app reserves Viewing and
                // overwrites whatever was reserved before.
                if (zoneType == MVScreenPosition.Full && preCount == 0 && curCount >= 1)
                {
                    nextMode = MVMode.Viewing;
                    FSLogger.Error(string.Format("[{0}] Set nextMode = Viewing", zoneType));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rejects callbacks with no change: both counts zero, no current top app, or the same
        /// count with the same top app id. Example: 1 to 1 with a different top app passes, but
        /// ApplyChangedZoneCnt has no branch for it, so only the content-selected check can act.
        /// The null check lets the later handlers read curTopApp.AppID.
        /// </summary>
        private bool IsValidScreenCntCallback(int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            if (preCount == 0 && curCount == 0)
            {
                FSLogger.Error("Invalid ZoneCnt");
                return false;
            }

            if (curTopApp == null)
            {
                FSLogger.Error("curTopApp should not be null!");
                return false;
            }

            // preTopApp may be null; its id then compares as null, so a non-null current id counts
            // as a change.
            if (preCount == curCount && preTopApp?.AppID == curTopApp.AppID)
            {
                FSLogger.Error("Invalid Callback");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Acts only when the changed zone is both the content-selected zone and the focused zone,
        /// its new top app is not in the graphic app list, and it holds app content. It returns
        /// true in that case even if the control switch fails, which keeps ApplyChangedZoneCnt from
        /// running.
        /// </summary>
        private bool ChangeToControlModeIfContentSelected(MVScreenPosition screenPosition, VSScreenInfo curTopApp)
        {

            if (VirtualScreenContext.GetInstance().IsContentSelectedZone == screenPosition &&
                VirtualScreenContext.GetInstance().IsContentSelectedZone == FocusControl.GetInstance().GetCurrentFocus() &&
                !VirtualScreenContext.GetInstance().GetGraphicAppList().Contains(curTopApp.AppID) &&
                 ScreenManager.GetInstance().GetContentType(screenPosition) == ScreenContentType.App)
            {
                FSLogger.Error(string.Format("MVScreenPosition:{0}, IsContentSelectedZone:{1}", screenPosition, VirtualScreenContext.GetInstance().IsContentSelectedZone));
                if (!StateChangeFacade.Instance.ChangeControlModeOnByContextualMenu(screenPosition, false))
                {
                    // A failed switch clears the selection, so later count changes in this zone no
                    // longer match.
                    VirtualScreenContext.GetInstance().IsContentSelectedZone = MVScreenPosition.Invalid;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Zone 추가, 삭제 및 앱 추가에 따른 동작 분기
        /// </summary>
        /// <param name="pos">화면 위치</param>
        /// <param name="preCount">이전 가상화면수</param>
        /// <param name="curCount">현재 가상화면수</param>
        /// <param name="curTopApp">화면 전환된 앱</param>
        /// <param name="curFocus">현재 포커스 위치</param>
        private void ApplyChangedZoneCnt(MVScreenPosition pos, int preCount, int curCount, VSScreenInfo curTopApp, MVScreenPosition curFocus)
        {
            // Only crossings of the zero and one boundaries matter. Examples: 0 to 2 adds, 3 to 0
            // empties, 1 to 3 increases and 3 to 1 decreases, while 2 to 3 or 3 to 2 change
            // nothing.
            if (preCount == 0 && curCount >= 1)
            {
                AddApp(pos, curTopApp);
            }
            else if (preCount >= 1 && curCount == 0)
            {
                EmptyApp(pos, curFocus);
            }
            else if (preCount == 1 && curCount >= 2)
            {
                IncreaseApp();
            }
            else if (preCount >= 2 && curCount == 1)
            {
                DecreaseApp(curFocus);
            }
        }

        #endregion ScreenCnt Check and Update

        #region Zone Count Control
        /// <summary>
        /// A newly filled zone re-requests Control when the current state is a control state. It
        /// keeps ReversedMirroring unless the zone shows mobile content, and otherwise goes to
        /// Viewing. A null current state requests nothing.
        /// </summary>
        private void AddApp(MVScreenPosition pos, VSScreenInfo curTopApp)
        {
            FSLogger.Error(string.Format("[{0}] {1} app is added", pos, curTopApp.AppID));
            MVState curMSStats = (MVState)StateMachine.GetInstance().CurState;
            if (curMSStats == null)
            {
                FSLogger.Error("CurState is null");
            }
            else if (curMSStats.IsControlMode())
            {
                FSLogger.Error("curMSStats is control mode.");
                RequestChangeMode(MVMode.Control);

            }
            else if (pos == MVScreenPosition.Main && curTopApp.AppID == "org.tizen.tv-viewer")
            {
                // For the Main zone with this app id the same ReversedMirroring rule applies, but
                // its Viewing path skips the first-entry notification given below.
                if (curMode == MVMode.ReversedMirroring &&
                   ScreenManager.GetInstance().GetContentType(pos) != ScreenContentType.Mobile)
                {
                    FSLogger.Error("Maintain ReversedMirroring mode");
                    RequestChangeMode(MVMode.ReversedMirroring);
                }
                else
                RequestChangeMode(MVMode.Viewing);
            }
            else if(curMode == MVMode.ReversedMirroring && 
                    ScreenManager.GetInstance().GetContentType(pos) != ScreenContentType.Mobile)
            {
                FSLogger.Error("Maintain ReversedMirroring mode");
                RequestChangeMode(MVMode.ReversedMirroring);
            }
            else
            {
                // Only this path calls TTSControl.NotifyFirstEntered, and it passes an empty
                // string.
                RequestChangeMode(MVMode.Viewing);

                // zone이 늘어났을 때 notify first entry
                TTSControl.GetInstance().NotifyFirstEntered(string.Empty);
            }
        }

        /// <summary>
        /// Only an emptied focused zone acts on its own state. Control mode removes the screen, a
        /// locked app keeps the mode, and anything else goes to Edit.
        /// </summary>
        private void EmptyApp(MVScreenPosition zoneType, MVScreenPosition curFocus)
        {
            FSLogger.Error(string.Format("[{0}] is empty.", zoneType));
            if (zoneType == curFocus)
            {
                MVState curMSStats = (MVState)StateMachine.GetInstance().CurState;
                if (curMSStats == null)
                {
                    FSLogger.Error("CurState is null");
                }
                else if (curMSStats.IsControlMode())
                {
                    StateChangeFacade.Instance.RemoveScreen(curFocus, false);
                }
                else if (ScreenManager.GetInstance().GetContentType(curFocus) != ScreenContentType.LockedApp)
                {
                    RequestChangeMode(MVMode.Edit);
                }
            }
            else
            {
                // An unfocused zone re-requests the current mode, so OnChangeMode fires with
                // previous and current both equal to it, and listeners can refresh without a mode
                // change.
                RequestChangeMode(curMode);
            }
        }

        private void IncreaseApp()
        {
            // Re-requests the current mode so listeners hear of the added app, except in
            // SoundDistributionView, where nothing is requested.
            if (curMode != MVMode.SoundDistributionView)
            {
                RequestChangeMode(curMode);
            }
        }

        /// <summary>
        /// ZoneCnt 감소에 따른 mode change 로직
        /// </summary>
        /// <param name="curFocus">현재 포커스 위치</param>
        private void DecreaseApp(MVScreenPosition curFocus)
        {
            // Only control mode acts; other modes and a null current state do nothing.
            MVState curMSStats = (MVState)StateMachine.GetInstance().CurState;
            if (curMSStats == null)
            {
                FSLogger.Error("CurState is null");
            }
            else if (curMSStats.IsControlMode())
            {
                // Edit mode 에서는 Top App 의 Window depth 가 24bit가 넘을 시 NimBus widget 은 content removed 및 Zone Empty 로 이어지지 않는다
                // Control mode 에서는 Top App 의 Window depth에 관계없이 content removed 상태를 수행 하여 overlap 을 해소
                List<VSScreenInfo> appList = ScreenListManager.GetInstance().GetScreenInfoListOnZone(curFocus);
                // The focused zone, which need not be the zone whose count dropped, is removed
                // when none of its windows counts as a full app window. A null list skips the
                // removal.
                if (appList != null && !ExistFullAppWindow(appList))
                {
                    FSLogger.Error(string.Format("CurrentTopApp is 32bit window. Remove {0}", curFocus));
                    StateChangeFacade.Instance.RemoveScreen(curFocus, false);
                }
            }
        }

        private bool ExistFullAppWindow(List<VSScreenInfo> appList)
        {
            // True if any listed window has depth 24 or IsAndroidApp returns true for its app id;
            // an empty list gives false.
            return (appList.Find(item => item.Depth == 24) != null ||
                    appList.Find(item => AppInformationDataManager.GetInstance().IsAndroidApp(item.AppID)) != null);
        }

        #endregion Zone Count Control
    }
}
