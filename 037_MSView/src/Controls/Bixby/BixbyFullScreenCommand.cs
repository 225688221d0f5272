/*
 * Handles the voice request to make one multi-view screen full screen. The target screen is chosen
 * in order of priority: an app ID, then a source type, then a left/right position. The last of
 * these applies only in landscape two-screen layouts. The chosen zone is stored as the voice exit
 * zone, and multi-view is then asked to exit, so that screen is the one left showing.
 */
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.Bixby;
using MSView.Models.MVLayout;
using MSView.Controls.Screen;
using MSView.Models.Layout;
using MSView.Controls.StateChange;
using Newtonsoft.Json.Linq;
using MSView.Models.Multiview;
using MSView.Controls.VirtualScreen;
using Newtonsoft.Json;

namespace MSView.Controls.Bixby {
    class BixbyFullScreenCommand : BixbyCommandBase {

        public override string Execute(ActionRequestEventArgs e) {
            FSLogger.Error();

            string targetAppID = "";
            string targetSourceType = "";
            string screenPosition = "";

            e.Parameters?.TryGetItem(BixbyCommandBase.BIXBY_PARAM_SCREEN_APP_ID, out targetAppID);
            e.Parameters?.TryGetItem(BixbyCommandBase.BIXBY_PARAM_SCREEN_SOURCE_TYPE, out targetSourceType);
            e.Parameters?.TryGetItem(BixbyCommandBase.BIXBY_PARAM_SCREENPOSITION, out screenPosition);

            FSLogger.Error("m_ProcessSetFullScreen : screenApp[" + targetAppID + "], screenType[" + targetSourceType + "], screenPosition[" + screenPosition + "]");
            MVState nextState = StateMachineControl.GetInstance().GetCurMVState();
            
            // Reads only the current state, not a pending next state. Without it, the rotation and
            // screen-type checks below have nothing to test.
            if ( nextState == null ) {
                FSLogger.Error("curState is null");
                return MakeFailureJson("FAILURE");
            }

            MVScreenPosition desiredPosition = MVScreenPosition.MV_NONE;

            // An app ID takes priority: any source type or position sent with it is ignored.
            if ( !string.IsNullOrEmpty(targetAppID) ) {
                desiredPosition = ScreenListManager.GetInstance().GetTopAppScreenPosition(targetAppID);
            }
            else if ( !string.IsNullOrEmpty(targetSourceType) ) {
                desiredPosition = GetSourcePosition(nextState, targetSourceType);
            }
            else if ( nextState.GetDeviceRotationType() == DeviceRotationType.Landscape && nextState.GetScreenType() == ScreenType.Screen2 ) {
                if ( screenPosition == BixbyCommandBase.BIXBY_VALUE_LEFT ) {
                    desiredPosition = MVScreenPosition.MV_LEFT;
                }
                else if ( screenPosition == BixbyCommandBase.BIXBY_VALUE_RIGHT ) {
                    desiredPosition = MVScreenPosition.MV_RIGHT;
                }
            }
            else {
                return MakeFailureJson("FAILURE");
            }

            // MV_NONE means the app, source or position did not match a screen, for example when
            // the app is not on top of any screen.
            if ( desiredPosition != MVScreenPosition.MV_NONE ) {
                // Must be set before RequestExit so the exit path knows which zone to keep.
                VirtualScreenContext.GetInstance().VoiceExitZone = desiredPosition;
                Exiter.GetInstance().RequestExit(MultiViewOffReason.VOICE, false);
            }
            else {
                return MakeFailureJson("FAILURE");
            }
            return MakeSuccessJson();
        }
    }
}
