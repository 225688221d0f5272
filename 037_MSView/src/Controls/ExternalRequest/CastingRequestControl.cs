/*
 * Handles app controls sent for casting: a disconnect request removes the casting app's screen or
 * exits multiview, while a casting launch stores the reply target plus the app's native id and
 * lock status. Initialize subscribes OnCompleteStatus to the state machine's completion event, and
 * Terminate unsubscribes it and clears both stored properties. The stored reply is answered at
 * once when the request is not a launch, or later when an app-control-driven state change fails.
 */
using MSView.Common;
using MSView.Controls.Common;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using MSView.Models.VirtualScreeen.VSInfo;
using System;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.System.Boost;
using Tizen.TV.System.Mbr;
using MSView.Models.Multiview;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.ScreenOnScreen.StateMachine;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;


namespace MSView.Controls.ExternalRequest
{
    class CastingRequestControl : Interface.IExternalRequestControl
    {
        private const string CASTING_CONTROL_DISCONNECT_VALUE = "CASTING_SENT_DISCONNECT";
        private const string CASTING_CONTROL_DISCONNECT_APPID_VALUE = "AppID";


        /// <summary>
        /// Holds the casting app's native id, launch flag and optional lock status; reset only by
        /// Terminate.
        /// </summary>
        public VSCastingInfo CastingAppInfo { get; private set; } = new VSCastingInfo();

        /// <summary>
        /// Pending reply to the casting caller; after a non-launch request it is cleared straight
        /// away, otherwise it stays set until a failed transition answers it.
        /// </summary>
        public ReplyAppControlInfo CastingAppControl { get; private set; } = new ReplyAppControlInfo();

        public CastingRequestControl()
        {
        }

        public void Initialize()
        {
            FSLogger.Info();
            RegisterCallback();
        }

        public void Terminate()
        {
            FSLogger.Info();
            UnregisterCallback();
            ClearProperties();
        }

        private void RegisterCallback()
        {
            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus += OnCompleteStatus;
        }

        private void UnregisterCallback()
        {
            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus -= OnCompleteStatus;
        }

        private void ClearProperties()
        {
            CastingAppControl.Clear();
            CastingAppInfo.Clear();
        }

        public void ProcessAppControl(AppControlReceivedEventArgs e, bool isLaunchCase, bool isRelaunch, MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, String.Format("ProcessCastingAppControl : {0} isLaunchCase:[{1}]", e.ReceivedAppControl.CallerApplicationId, isLaunchCase));
            string caseString = null;
            // A CastingControl key takes precedence: such a request is treated only as a
            // disconnect, and its casting key is never read.
            if (e.ReceivedAppControl.ExtraData.TryGet("CastingControl", out caseString))
            {
                ProcessCastingDisconnect(e.ReceivedAppControl.ExtraData, caseString);
                return;
            }

            string extraValue = null;
            if (e.ReceivedAppControl.ExtraData.TryGet("casting", out extraValue) == false)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get key:[casting]");
                return;
            }

            // Stored before the launch check so both the immediate reply and the later
            // OnCompleteStatus reply have a caller to answer.
            CastingAppControl.SetReplyAppControlInfo(e.ReceivedAppControl);

            // Outside a launch the caller gets Succeeded and the info is cleared, so
            // OnCompleteStatus cannot answer twice; processing still goes on to record the app
            // info.
            if (isLaunchCase == false)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "This is not Launch case. Direct reply");
                CastingAppControl.ReplyToLaunchRequest(AppControlReplyResult.Succeeded);
                CastingAppControl.Clear();
            }

            // The casting value is looked up as either a store id or an app id; if nothing is
            // found, CastingAppInfo keeps its earlier contents.
            DownloadableApp appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(extraValue);
            if (appInfo == null)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "WasAppInfo is null");

                return;
            }
            MVLogger.Error(MVLogger.MVScenario.AC, "AppId:[" + appInfo.AppId + "] Nativeid:[" + appInfo.NativeID + "]");

            CastingAppInfo.SetCastingInfo(appInfo.NativeID, isLaunchCase);

            string status;
            if (e.ReceivedAppControl.ExtraData.TryGet("lockStatus", out status))
            {
                // Boolean.Parse accepts "true" or "false" in any letter case and throws
                // FormatException on anything else, such as "1".
                CastingAppInfo.SetCastingLockStatus(Boolean.Parse(status));
            }
        }

        public void ProcessAppControlWithExtraData(AppControlReceivedEventArgs e, string key, string value, bool isLaunchCase, bool isRelaunch, MVLaunchBy launchBy)
        {
            FSLogger.Error("Noting to do yet.");
        }

        private void ProcessCastingDisconnect(AppControl.ExtraDataCollection extraDatas, string value)
        {
            string reasonStatus;
            // The AppID extra names the app whose screen is removed; when it is absent, an empty
            // string is passed on to the screen lookup.
            string reason = extraDatas.TryGet(CASTING_CONTROL_DISCONNECT_APPID_VALUE, out reasonStatus) ? reasonStatus : String.Empty;
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessCastingDisconnect ReasonID:[" + reason + "] Value:[" + value + "]");

            // Disconnects only matter while multiview is on; the value is checked after this mode
            // test.
            if (Singleton<MVInfoController>.GetInstance().GetMode() == MultiViewMode.off)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "MultiviewMode is off. Ignore this request");
                return;
            }

            if (value != CASTING_CONTROL_DISCONNECT_VALUE)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Value is invalid.");
                return;
            }

            MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            if (curState == null)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "curState is null");
                return;
            }

            // In control mode the layout is read from the state that control mode returns to, not
            // from the control state itself.
            if (curState.IsControlMode() == true)
            {
                curState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
            }

            // mv_none means no screen shows the named app, so there is nothing to remove.
            MVScreenPosition targetZone = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(reason);
            if (targetZone == MVScreenPosition.mv_none)
            {
                FSLogger.Error("Fail to find " + reason + " screen. Ignore this request.");
                return;
            }

            // Screen types without a case here ignore the disconnect.
            switch (curState.GetScreenType())
            {
                case ScreenType.Screen2:
                    {
                        // With two screens, the casting zone is recorded on the virtual screen
                        // context before the exit request, which uses the CASTING_DISCONNECT
                        // reason.
                        Singleton<VirtualScreenContext>.GetInstance().CurrentCastingZone = targetZone;
                        Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.CASTING_DISCONNECT, false);
                        return;
                    }

                case ScreenType.Screen3:
                case ScreenType.BottomLeftScreen3:
                case ScreenType.BottomRightScreen3:
                    {
                        // Three-screen layouts, including both bottom variants, remove only the
                        // target zone's screen instead of exiting multiview.
                        Singleton<StateChangeFacade>.GetInstance().RemoveScreen(targetZone, false);
                        return;
                    }
            }
        }

        private void OnCompleteStatus(MVState src, MVState dest, Status status, RequestInfo requestInfo)
        {
            // Only failed transitions started by an app control are answered here, and the caller
            // is still told Succeeded; success and other reasons leave the pending reply
            // untouched.
            if (status == Status.Fail && requestInfo.Reason == RequestReason.AppControl)
            {
                if (CastingAppControl.IsSet)
                {
                    CastingAppControl.ReplyToLaunchRequest(AppControlReplyResult.Succeeded);
                    CastingAppControl.Clear();
                }
            }
        }
    }
}
