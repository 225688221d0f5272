/*
 * Holds the current and previous multiview mode and broadcasts each change through OnChangeMode.
 * Initialize subscribes to state-machine phase and completion events and to the screen-list count,
 * EDEN-and-full-OSD and source events; Terminate removes them, and PreInitialize resets the modes.
 * Phase events go to the partial-class transition steps and count events go to the zone-count
 * handlers, and all of them converge on RequestChangeMode, the only place besides the resets where
 * preMode and curMode change. nextMode carries a reserved mode between count callbacks, launch
 * checks and the transition steps, and two timers defer launch work.
 */
using System; using System.Collections.Generic; using System.Diagnostics; using System.IO; using System.Linq; using System.Runtime.InteropServices; using Tizen.NUI; using Tizen.NUI.BaseComponents; using Tizen.TV.FLUX; using static Tizen.TV.ScreenOnScreen.Common.MVInfo; using Tizen.TV.ScreenOnScreen; using Tizen.TV.ScreenOnScreen.MVLaunchData; using Tizen.TV.ScreenOnScreen.StateMachine; using Tizen.TV.Service.CoBA.Common; using MSView.Controls.Common; using MSView.Controls.Layout; using MSView.Controls.Screen; using MSView.Controls.StateChange; using MSView.Controls.VirtualScreen; using MSView.Models.Layout; using MSView.Models.Multiview; using MSView.Models.MVLayout; using MSView.Models.Screen; using MSView.Models.VirtualScreeen.VSInfo;
using ScreenContentType = MSView.Models.Screen.Screen.ScreenContentType;

namespace MSView.Controls.Layout
{
    /// <summary>
    /// ModeControl
    /// </summary>
    public partial class ModeControl : Tizen.TV.Service.CoBA.Common.Singleton<ModeControl>
    {
        /// <summary>
        /// The interval is in milliseconds, so key reception starts about 1 ms after the launch
        /// PostCondition. Its handler returns false, so each start ticks once.
        /// </summary>
        private Timer firstLaunchTimer = new Tizen.NUI.Timer(Convert.ToUInt32(1));
        /// <summary>
        /// Created lazily on the first rendered-frame callback after a launch with an empty
        /// full-screen focus; Terminate disposes it.
        /// </summary>
        private Timer initMultiScreenMode = null;
        /// <summary>
        /// A mode reserved for a later step, where MVMode.Invalid means none; ProcessPostCondition
        /// clears it after every transition.
        /// </summary>
        private MVMode nextMode = MVMode.Invalid;
        /// <summary>
        /// DelegateOnChangeMode
        /// </summary>
        /// <param name="pre"></param>
        /// <param name="cur"></param>
        /// <param name="curState"></param>
        /// <param name="curZone"></param>
        /// <param name="soundDistributionPos"></param>
        public delegate void DelegateOnChangeMode(
            MVMode pre, MVMode cur, MVState curState, MVScreenPosition curZone, MVScreenPosition soundDistributionPos);
        /// <summary>
        /// Raised by each RequestChangeMode call that finds a target state, including calls that
        /// repeat the current mode.
        /// </summary>
        public event DelegateOnChangeMode OnChangeMode;

        /// <summary>
        /// Both modes start and end as Invalid through PreInitialize and Terminate.
        /// </summary>
        private MVMode preMode;
        private MVMode curMode;

        /// <summary>
        /// Entry point for zone count changes. A true result from CheckIfStateChanging ends
        /// handling, because any reservation it needed is already stored in nextMode.
        /// </summary>
        private void OnScreenCntChange(MVScreenPosition pos, int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            FSLogger.Error(string.Format("OnScreenCntChange MVScreenPosition:{0}, pre:{1}, cur:{2}, preTop:{3}, curTop:{4}", pos, preCount, curCount, preTopApp?.AppID, curTopApp?.AppID));
            MVScreenPosition curFocus = FocusControl.Instance.GetCurrentFocus();

            if (CheckIfStateChanging(pos, preCount, curCount, curFocus))
            { }
            else if (IsValidScreenCntCallback(preCount, curCount, preTopApp, curTopApp))
            {
                // A matching content-selected check replaces the normal count handling.
                if (ChangeToControlModeIfContentSelected(pos, curTopApp) == false)
                    ApplyChangedZoneCnt(pos, preCount, curCount, curTopApp, curFocus);
            }
        }

        #region Overriden Funcs - StateMachine
        /// <summary>
        /// Routes each phase of a transition to its step; source and destination must both be
        /// MVState, or the event is only logged.
        /// </summary>
        private void OnChangeStatus(Tizen.TV.ScreenOnScreen.StateMachine.State source,
                                    Tizen.TV.ScreenOnScreen.StateMachine.State destination,
                                    Tizen.TV.ScreenOnScreen.StateMachine.Status status,
                                    Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo info)
        {
            MVState src = source as MVState;
            MVState dest = destination as MVState;
            if (src == null || dest == null)
            {
                FSLogger.Error("src or dest is null");
                return;
            }

            FSLogger.Error("[OnChangeStatus] START " + src.Name + ", " + dest.Name + ", " + status.ToString());
            switch (status)
            {
                case Status.PreCondition:
                    ProcessPreCondition(dest, info);
                    break;

                case Status.Ready:
                    // ProcessReadyOrDone runs for one of Ready or Done per transition: Ready
                    // without animation, Done with it.
                    if (info.WithAnimation == false)
                        ProcessReadyOrDone(src, dest, info);
                    else
                        FSLogger.Error("Animation is playing. Process on Done status");
                    break;

                case Status.Done:
                    if (info.WithAnimation)
                        ProcessReadyOrDone(src, dest, info);
                    break;

                case Status.PostCondition:
                    ProcessPostCondition(src, dest, info);
                    break;
            }
            FSLogger.Error("[m_OnChangeStatus] END " + src.Name.ToString() + ", " + dest.Name.ToString() + ", " + status.ToString());
        }

        /// <summary>
        /// Acts only for voice-control launches, after the PostCondition of a launch or rotation.
        /// An empty focused zone is marked as content-selected, so an app arriving there later
        /// triggers ChangeToControlModeIfContentSelected. A focused non-graphic app with app
        /// content switches to control mode at once.
        /// </summary>
        private void OnCompleteStatus(Tizen.TV.ScreenOnScreen.StateMachine.State src,
                                      Tizen.TV.ScreenOnScreen.StateMachine.State dest,
                                      Tizen.TV.ScreenOnScreen.StateMachine.Status status,
                                      Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo)
        {
            if ((requestInfo.Reason == Tizen.TV.ScreenOnScreen.StateMachine.RequestReason.LAUNCH ||
                requestInfo.Reason == Tizen.TV.ScreenOnScreen.StateMachine.RequestReason.DEVICE_ROTATION) &&
                status == Status.PostCondition &&
                MVInfoController.GetInstance().LaunchInfo.LaunchBy == MVLaunchBy.VOICE_CONTROL)
            {
                FSLogger.Error(string.Format("{0}", requestInfo.Reason));

                MVScreenPosition curFocus = FocusControl.Instance.GetCurrentFocus();
                if (ScreenListManager.GetInstance().IsScreenEmpty(curFocus))
                {
                    VirtualScreenContext.GetInstance().IsContentSelectedZone = curFocus;
                }
                else if (VirtualScreenContext.GetInstance().GetGraphicAppList().Contains(ScreenListManager.GetInstance().GetTopAppInfo(curFocus).CurTopApp.AppID) == false &&
                         //Graphic App입력시 목적어 인식실패 토스트팝업을 띄우기 위해 ContentSelected상태로만들지 않음
                         ScreenManager.GetInstance().GetContentType(curFocus) == ScreenContentType.App)
                {
                    //Graphic App이 아닌경우 Content Selected상태가 됨
                    StateChangeFacade.Instance.ChangeControlModeOnByAuto(curFocus, false);
                }
            }
        }
        #endregion Overriden Funcs - StateMachine

        #region Init Call Back

        /// <summary>
        /// The timer is created once and restarted on each call, so the mode check runs 400 ms
        /// after the latest frame callback.
        /// </summary>
        private void InitFrameRenderedCallback(int frameId)
        {
            FSLogger.Error(string.Format("InitFrameRenderedCallback : {0}", frameId));

            if (initMultiScreenMode == null)
            {
                initMultiScreenMode = new Tizen.NUI.Timer(Convert.ToUInt32(400));
                initMultiScreenMode.Tick += InitMultiScreenMode_Tick;
            }
            initMultiScreenMode.Start();
        }

        /// <summary>
        /// Always returns false, so each start gives one tick, and a check skipped while the init
        /// UI shows is not retried. App, voice and mobile-control launches keep their mode.
        /// Otherwise an empty full-screen focus with a non-null, empty EDEN and full-OSD list goes
        /// to Edit.
        /// </summary>
        private bool InitMultiScreenMode_Tick(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("InitMultiScreenMode_Tick");

            if (UIControl.Instance.IsShowInit())
            {
                return false;
            }

            switch (MVInfoController.GetInstance().LaunchInfo.LaunchBy)
            {
                case MVLaunchBy.APP:
                case MVLaunchBy.VOICE_CONTROL:
                case MVLaunchBy.MOBILE_CONTROL:
                    FSLogger.Error("Don't need to change to EditMode");

                    return false;
            }
            //EDEN 버튼으로 실행됐다면 Edit모드로!
            if (FocusControl.Instance.GetCurrentFocus() == MVScreenPosition.Full &&
                ScreenListManager.GetInstance().IsScreenEmpty(MVScreenPosition.Full))
            {
                List<VSScreenInfo> edenList = ScreenListManager.GetInstance().GetEdenAndFullOSDInfoList();
                if (edenList != null && edenList.Count == 0)
                {
                    RequestChangeMode(MVMode.Edit);
                }
            }
            return false;
        }
        #endregion Init Call Back


        /// <summary>
        /// Enables key event reception on the main window; returning false stops the timer after
        /// this one tick.
        /// </summary>
        private bool OnFirstLaunchTime(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("MSprofileMajor0 ReceiveKeyEvent Start");
            TVWindow.ReceiveKeyEvent(Window.Instance);
            FSLogger.Error("MSprofileMajor0 ReceiveKeyEvent Start");
            return false;
        }
        /// <summary>
        /// Reserves Viewing for EDEN, boot and casting launches and Edit for voice or invalid
        /// launch types; any other type leaves nextMode as it was.
        /// </summary>
        private void CheckLaunchType()
        {
            switch (MVInfoController.GetInstance().LaunchInfo.LaunchType)
            {
                case LaunchInfo.LaunchTypeEnum.Eden:
                case LaunchInfo.LaunchTypeEnum.AppBooting:
                case LaunchInfo.LaunchTypeEnum.Casting:
                    nextMode = MVMode.Viewing;
                    break;

                case LaunchInfo.LaunchTypeEnum.Voice:
                case LaunchInfo.LaunchTypeEnum.Invalid:
                    FSLogger.Error(string.Format("nextMode:{0}", MVMode.Edit));
                    nextMode = MVMode.Edit;
                    break;
            }
        }
 

        #region Overriden Funcs - Singleton
        /// <summary>
        /// PreInitialize
        /// </summary>
        public void PreInitialize()
        {
            // After this reset, the first RequestChangeMode reports Invalid as the previous mode.
            FSLogger.Info("PreInitialize");
            preMode = MVMode.Invalid;
            curMode = MVMode.Invalid;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public bool Initialize()
        {
            FSLogger.Info("Initialize");
            //Add handler
            StateMachine.GetInstance().OnChangeStatus += OnChangeStatus;
            StateMachine.GetInstance().OnCompleteStatus += OnCompleteStatus;

            // Screen-list events feed the zone-count and EDEN handlers; Terminate unsubscribes all
            // five handlers added here.
            ScreenListManager.GetInstance().OnScreenCountChange += OnScreenCntChange;
            ScreenListManager.GetInstance().OnEdenAndFullOSDVSChange += OnEdenAndFullOSDCntChange;
            ScreenListManager.GetInstance().OnCurrentSourceChange += OnCurrentSourceChange;

            return true;
        }

        /// <summary>
        /// While no transition runs, the org.tizen.btaudiolist app becoming top moves Edit to
        /// Viewing and focuses the dual sound screen; a null top app matches no case. The exit key
        /// is then grabbed while an app shows on this layer outside control mode, left alone when
        /// both counts are zero, and released otherwise, including in control mode.
        /// </summary>
        private void OnEdenAndFullOSDCntChange(int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            FSLogger.Error(string.Format("OnEdenAndFullOSDCntChange curTopAppID : {0}, curMode : {1}", curTopApp?.AppID, curMode));

            if (StateMachine.GetInstance().IsChangingStatus == false)
            {
                switch (curTopApp?.AppID)
                {
                    case "org.tizen.btaudiolist":
                        if (curMode == MVMode.Edit)
                        {
                            RequestChangeMode(MVMode.Viewing);
                        }

                        FocusControl.GetInstance().SetFocusToDualSoundScreen();
                        break;
                }
            }

            if (ScreenListManager.GetInstance().IsAppShownOnEdenAndFullOSD() == true &&
                curMode != MVMode.Control)
            {
                FSLogger.Error("App is shown on VS400 ExitKey Grab!");
                KeyMonitor.GetInstance().GrabExitKeyForMainWindow();
            }
            else if (preCount == 0 && curCount == 0)
            {
                FSLogger.Error("Don't need to ungrab key event.");
            }
            else
            {
                FSLogger.Error("App is hidden on VS400 ExitKey UnGrab!");
                KeyMonitor.GetInstance().UnGrabExitKeyForMainWindow();
            }
        }

        /// <summary>
        /// Terminate
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");
            // The init timer loses its handler and is disposed, so a later frame callback builds a
            // new one.
            if (initMultiScreenMode != null)
            {
                initMultiScreenMode.Tick -= InitMultiScreenMode_Tick;
                initMultiScreenMode.Dispose();
                initMultiScreenMode = null;
            }

            //Rmove handler
            ScreenListManager.GetInstance().OnCurrentSourceChange -= OnCurrentSourceChange;
            ScreenListManager.GetInstance().OnEdenAndFullOSDVSChange -= OnEdenAndFullOSDCntChange;
            ScreenListManager.GetInstance().OnScreenCountChange -= OnScreenCntChange;

            StateMachine.GetInstance().OnCompleteStatus -= OnCompleteStatus;
            StateMachine.GetInstance().OnChangeStatus -= OnChangeStatus;

            preMode = MVMode.Invalid;
            curMode = MVMode.Invalid;
        }
        #endregion Overriden Funcs - Singleton

        #region Public Funcs

        /// <summary>
        /// GetPreviousMode
        /// </summary>
        /// <returns>MVMode</returns>
        public MVMode GetPreviousMode()
        {
            // Returns the mode active before the last successful RequestChangeMode.
            FSLogger.Error(string.Format("preMode : {0}, curMode : {1}", preMode, curMode));
            return this.preMode;
        }

        /// <summary>
        /// GetCurrentMode
        /// </summary>
        /// <returns>MVMode</returns>
        public MVMode GetCurrentMode()
        {
            FSLogger.Error(string.Format("preMode : {0}, curMode : {1}", preMode, curMode));
            return this.curMode;
        }

        #endregion Public Funcs

        #region Private Funcs

        private void OnCurrentSourceChange(MVState curState, MVScreenPosition curZonePositon, string sourceType)
        {
            FSLogger.Error("ContentsSelectionModeView_OnCurrentSourceChange sourceType:[" + sourceType + "]");
            // Re-requests Control so listeners learn of the new source while the state is a
            // control state; the source type is only logged. The call is skipped during a
            // transition, when the transition steps choose the mode.
            if (curState.IsControlMode() && !StateMachine.GetInstance().IsChangingStatus)
            {
                RequestChangeMode(MVMode.Control);
            }
        }

        /// <summary>
        /// Records the mode and notifies OnChangeMode subscribers; nothing here calls the state
        /// machine. Without a target it uses the current state, and if that is null it returns
        /// before touching the modes. Example: starting from X, requesting Viewing and then Edit
        /// leaves preMode Viewing and curMode Edit.
        /// </summary>
        public void RequestChangeMode(MVMode mode, MVState targetState = null,
                                             MVScreenPosition soundDistributionPos = MVScreenPosition.Invalid)
        {
            if (targetState == null)
            {
                if ((MVState)StateMachine.GetInstance().CurState == null)
                {
                    return;
                }
                targetState = (MVState)StateMachine.GetInstance().CurState;
            }

            preMode = curMode;
            curMode = mode;
            // The focus is read here and passed to listeners as the current zone.
            var curZone = FocusControl.Instance.GetCurrentFocus();
            FSLogger.Error(string.Format("{0} [[[ChangeMode]]] START pre:{1} cur:{2} target:{3} cur:{4} soundDistributionPos:{5}",
                                         "MSprofileMajor0", 
                                         preMode, curMode, targetState, FocusControl.Instance.GetCurrentFocus(),
                                         soundDistributionPos));

            // 애니메이션 Start 정보 전달
            OnChangeMode?.Invoke(preMode, curMode, targetState, curZone, soundDistributionPos);

            FSLogger.Error("MSprofileMajor0 [[[ChangeMode]]] END");
        }

        #endregion Private Funcs
    }
}
